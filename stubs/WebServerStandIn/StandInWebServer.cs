// Stand-in for the vendor web server that the program's download, update and upload code talks
// to (parts 004 and 044). It is no copy of that server: it serves the files of a folder (a
// package and its "<file>.sha256.sig" signature file are two files there), keeps every upload
// posted to /receive.php as a file, and answers a POST to any other path with the file of that
// path (such as the upload rules, "labadvisor_uploadrules"). It speaks HTTP/1.1, one request per
// connection, and HTTPS on the same port: a connection that opens with a TLS handshake is served
// with this stand-in's own certificate (standin-server.pfx, made for 127.0.0.1 only).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace WebServerStandIn
{
    /// <summary>
    /// Serves files from a folder over HTTP and HTTPS on one loopback port, and keeps uploaded data
    /// as files. Start creates both folders and runs an accept thread, which gives each connection
    /// its own background thread. Dispose stops the listener, and the blocked accept call then
    /// throws, which ends the loop. Serve reads the first byte to choose between plain and TLS, and
    /// ReplayStream hands that byte back so the request still starts whole. Handle reads the
    /// request line, the headers and any POST or PUT body, records the line, and answers with an
    /// upload, 405, 404, 416, 206 or 200. MapToFile keeps lookups inside the served folder.
    /// </summary>
    public sealed class StandInWebServer : IDisposable
    {
        public const string UploadPath = "/receive.php";

        private readonly string rootFolder;
        private readonly string uploadFolder;
        private readonly X509Certificate2 certificate;
        private readonly TcpListener listener;
        private Thread acceptThread;
        private volatile bool running;

        /// <param name="rootFolder">Folder whose files are served.</param>
        /// <param name="uploadFolder">Folder where uploads are kept.</param>
        /// <param name="port">Port on 127.0.0.1; 0 takes a free one.</param>
        public StandInWebServer(string rootFolder, string uploadFolder, int port = 0)
        {
            this.rootFolder = Path.GetFullPath(rootFolder);
            this.uploadFolder = Path.GetFullPath(uploadFolder);
            string pfx = Path.Combine(Path.GetDirectoryName(new Uri(typeof(StandInWebServer).Assembly.CodeBase).LocalPath), "standin-server.pfx");
            certificate = new X509Certificate2(pfx, string.Empty);
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        /// <summary>
        /// The request lines served so far ("GET /repository/...").
        /// </summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Raised with each request line.
        /// </summary>
        public event Action<string> RequestServed;

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// The value for the program's server host setting (RemoteServerHostname).
        /// </summary>
        public string Host
        {
            get { return "127.0.0.1:" + Port; }
        }

        /// <summary>
        /// Hash of the certificate the HTTPS side shows, as X509Certificate.GetCertHashString gives it.
        /// </summary>
        public string CertificateHash
        {
            get { return certificate.GetCertHashString(); }
        }

        public void Start()
        {
            Directory.CreateDirectory(rootFolder);
            Directory.CreateDirectory(uploadFolder);
            listener.Start();
            running = true;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "WebServerStandIn" };
            acceptThread.Start();
        }

        public void Dispose()
        {
            running = false;
            listener.Stop();
        }

        private void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    int first = stream.ReadByte();
                    if (first < 0)
                    {
                        return;
                    }
                    stream = new ReplayStream((byte)first, stream);
                    if (first == 0x16) // a TLS handshake record
                    {
                        SslStream ssl = new SslStream(stream, false);
                        ssl.AuthenticateAsServer(certificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                        stream = ssl;
                    }
                    Handle(stream);
                    stream.Flush();
                }
                catch (IOException)
                {
                }
                catch (AuthenticationException)
                {
                    // the client refused this stand-in's certificate
                }
            }
        }

        private void Handle(Stream stream)
        {
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
            {
                return;
            }
            Requests.Enqueue(requestLine);
            RequestServed?.Invoke(requestLine);
            string[] parts = requestLine.Split(' ');
            string method = parts[0].ToUpperInvariant();
            string path = parts.Length > 1 ? parts[1] : "/";
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }

            byte[] body = new byte[0];
            if (method == "POST" || method == "PUT")
            {
                string expect;
                if (headers.TryGetValue("Expect", out expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    WriteText(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                }
                body = ReadBody(stream, headers);
            }

            int query = path.IndexOf('?');
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            path = Uri.UnescapeDataString(path);

            if (method == "POST" && path.Equals(UploadPath, StringComparison.OrdinalIgnoreCase))
            {
                string name = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff", CultureInfo.InvariantCulture) + "-" + Guid.NewGuid().ToString("N") + ".bin";
                File.WriteAllBytes(Path.Combine(uploadFolder, name), body);
                Respond(stream, 200, "OK", "text/plain", Encoding.ASCII.GetBytes("OK"), 0, 2, null, method);
                return;
            }

            if (method != "GET" && method != "HEAD" && method != "POST")
            {
                Respond(stream, 405, "Method Not Allowed", "text/plain", new byte[0], 0, 0, null, method);
                return;
            }

            string file = MapToFile(path);
            if (file == null || !File.Exists(file))
            {
                Respond(stream, 404, "Not Found", "text/plain", new byte[0], 0, 0, null, method);
                return;
            }

            byte[] content = File.ReadAllBytes(file);
            string range;
            if (method != "POST" && headers.TryGetValue("Range", out range) && range.StartsWith("bytes=", StringComparison.OrdinalIgnoreCase))
            {
                string[] bounds = range.Substring(6).Split('-');
                long from = long.Parse(bounds[0], CultureInfo.InvariantCulture);
                long to = bounds.Length > 1 && bounds[1].Length > 0 ? Math.Min(long.Parse(bounds[1], CultureInfo.InvariantCulture), content.Length - 1) : content.Length - 1;
                if (from >= content.Length || from > to)
                {
                    Respond(stream, 416, "Range Not Satisfiable", "text/plain", new byte[0], 0, 0, "Content-Range: bytes */" + content.Length, method);
                    return;
                }
                Respond(stream, 206, "Partial Content", ContentType(file), content, (int)from, (int)(to - from + 1),
                    string.Format(CultureInfo.InvariantCulture, "Content-Range: bytes {0}-{1}/{2}", from, to, content.Length), method);
                return;
            }
            Respond(stream, 200, "OK", ContentType(file), content, 0, content.Length, null, method);
        }

        /// <summary>
        /// The file a URL path names inside the root folder; null for a path that leaves it.
        /// </summary>
        private string MapToFile(string path)
        {
            string relative = path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
            while (relative.Contains(new string(Path.DirectorySeparatorChar, 2)))
            {
                relative = relative.Replace(new string(Path.DirectorySeparatorChar, 2), Path.DirectorySeparatorChar.ToString());
            }
            string full = Path.GetFullPath(Path.Combine(rootFolder, relative));
            string root = rootFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) ? rootFolder : rootFolder + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.Ordinal) ? full : null;
        }

        private static string ContentType(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml": return "text/xml";
                case ".json": return "application/json";
                case ".png": return "image/png";
                default: return Path.HasExtension(file) ? "application/octet-stream" : "application/json";
            }
        }

        private static void Respond(Stream stream, int status, string reason, string contentType, byte[] content, int offset, int count, string extraHeader, string method)
        {
            StringBuilder head = new StringBuilder();
            head.AppendFormat(CultureInfo.InvariantCulture, "HTTP/1.1 {0} {1}\r\n", status, reason);
            head.Append("Content-Type: " + contentType + "\r\n");
            head.AppendFormat(CultureInfo.InvariantCulture, "Content-Length: {0}\r\n", count);
            head.Append("Accept-Ranges: bytes\r\n");
            if (extraHeader != null)
            {
                head.Append(extraHeader + "\r\n");
            }
            head.Append("Connection: close\r\n\r\n");
            WriteText(stream, head.ToString());
            if (method != "HEAD" && count > 0)
            {
                stream.Write(content, offset, count);
            }
        }

        private static void WriteText(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
        {
            MemoryStream body = new MemoryStream();
            string value;
            if (headers.TryGetValue("Transfer-Encoding", out value) && value.IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                for (int size = ParseChunkSize(ReadLine(stream)); size > 0; size = ParseChunkSize(ReadLine(stream)))
                {
                    CopyExactly(stream, body, size);
                    ReadLine(stream);
                }
                while (!string.IsNullOrEmpty(ReadLine(stream)))
                {
                }
            }
            else if (headers.TryGetValue("Content-Length", out value))
            {
                CopyExactly(stream, body, long.Parse(value, CultureInfo.InvariantCulture));
            }
            return body.ToArray();
        }

        private static int ParseChunkSize(string line)
        {
            int semicolon = line.IndexOf(';');
            return int.Parse(semicolon >= 0 ? line.Substring(0, semicolon) : line, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        private static void CopyExactly(Stream from, Stream to, long count)
        {
            byte[] buffer = new byte[8192];
            while (count > 0)
            {
                int read = from.Read(buffer, 0, (int)Math.Min(buffer.Length, count));
                if (read <= 0)
                {
                    throw new IOException("Connection closed inside the request body");
                }
                to.Write(buffer, 0, read);
                count -= read;
            }
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            return line.ToString();
        }

        /// <summary>
        /// Gives back the byte read to tell HTTP from HTTPS, then the rest of the connection.
        /// </summary>
        private sealed class ReplayStream : Stream
        {
            private readonly Stream inner;
            private int first;

            public ReplayStream(byte first, Stream inner)
            {
                this.first = first;
                this.inner = inner;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                if (first >= 0 && count > 0)
                {
                    buffer[offset] = (byte)first;
                    first = -1;
                    return 1;
                }
                return inner.Read(buffer, offset, count);
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                inner.Write(buffer, offset, count);
            }

            public override void Flush()
            {
                inner.Flush();
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
