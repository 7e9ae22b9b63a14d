using System.Configuration;

namespace Agilent.InstrDiag.NetServices
{
    public static class Configuration
    {
        public static string REMOTE_SERVER_HOSTNAME
        {
            get
            {
                return "downloads.instrdiag.example";
            }
        }
    }
}
