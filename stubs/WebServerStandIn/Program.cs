// Stand-in for the vendor web server (see StandInWebServer.cs). Start:
//   WebServerStandIn.exe <folder to serve> [--uploads <folder>] [--port N]
// (no port or 0: a free one). It prints the value to give the program's server host setting,
// RemoteServerHostname (an environment variable or an appSettings key of the program's config),
// and runs until Enter is pressed. Uploads go to <folder to serve>/uploads unless --uploads is given.
using System;
using System.IO;

namespace WebServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: WebServerStandIn.exe <folder to serve> [--uploads <folder>] [--port N]");
                return 1;
            }
            string root = args[0];
            string uploads = Path.Combine(root, "uploads");
            int port = 0;
            for (int i = 1; i + 1 < args.Length; i++)
            {
                if (args[i] == "--uploads")
                    uploads = args[++i];
                else if (args[i] == "--port")
                    port = int.Parse(args[++i]);
            }

            using (StandInWebServer server = new StandInWebServer(root, uploads, port))
            {
                server.RequestServed += line => Console.WriteLine(line);
                server.Start();
                Console.WriteLine("Serving " + Path.GetFullPath(root) + ", uploads to " + Path.GetFullPath(uploads));
                Console.WriteLine("RemoteServerHostname=" + server.Host);
                Console.WriteLine("Certificate hash: " + server.CertificateHash);
                Console.WriteLine("Press Enter to stop.");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
