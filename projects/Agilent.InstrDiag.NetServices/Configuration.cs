using System.Configuration;

namespace Agilent.InstrDiag.NetServices
{
    public static class Configuration
    {
        /// <summary>
        /// Host (and port) of the download and upload server: the setting RemoteServerHostname
        /// (appSettings of the program's config, or the environment variable of that name).
        /// </summary>
        public static string REMOTE_SERVER_HOSTNAME
        {
            get
            {
                return System.Environment.GetEnvironmentVariable("RemoteServerHostname")
                    ?? ConfigurationManager.AppSettings["RemoteServerHostname"]
                    ?? "downloads.instrdiag.example";
            }
        }
    }
}
