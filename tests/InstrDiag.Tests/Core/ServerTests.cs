/*
 * Tests that download update packages, upload a bundle and send an exception report to a
 * StandInWebServer. Each test instance starts its own server under a fresh temporary root. The
 * constructor publishes the server's host in RemoteServerHostname, and Dispose clears the variable
 * and removes the root. Trust comes from resource strings that ResourceOverride swaps inside using
 * blocks, replacing them with this class's RSA key or the server's certificate hash. Publish
 * writes files and optional detached signatures into the web root, Download turns the asynchronous
 * callback into a blocking call, and OpenUpload takes apart what reached the server's upload
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Data;
using Agilent.InstrDiag.NetServices;
using WebServerStandIn;
using DownloadFailReason = Agilent.InstrDiag.Ctrl.UpdateController.DownloadFailReason;
using WebRequestStatus = Agilent.InstrDiag.Ctrl.UpdateController.WebRequestStatus;
using Xunit;

namespace InstrDiag.Tests.Core
{
    /// <summary>
    /// Download, update and upload against this machine's web server stand-in. The program trusts
    /// the vendor's signing key and server certificate only; these tests hand it their own key and
    /// the stand-in's certificate instead (the resources the code reads them from).
    /// </summary>
    [Collection(AppDataCollection.Name)]
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own web root under a
        /// random name.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "webroot-" + Guid.NewGuid().ToString("N"));
        private readonly StandInWebServer server;
        /// <summary>
        /// The public half goes to the code under test through resource overrides. The private half
        /// signs packages and decrypts the wrapped AES key of uploads.
        /// </summary>
        private readonly RSACryptoServiceProvider key = new RSACryptoServiceProvider(2048);

        public ServerTests()
        {
            // Uploads land in a sibling folder named after the root with "-uploads", not inside
            // the root; UploadFolder must build the same path.
            server = new StandInWebServer(root, Path.Combine(root, "..", Path.GetFileName(root) + "-uploads"));
            server.Start();
            // The variable is set after Start, so it carries the host of a running server.
            Environment.SetEnvironmentVariable("RemoteServerHostname", server.Host);
        }

        public void Dispose()
        {
            // Cleared first so that no later test in the process sees the host of a server that is
            // being disposed.
            Environment.SetEnvironmentVariable("RemoteServerHostname", null);
            server.Dispose();
            Directory.Delete(root, true);
        }

        private string UploadFolder => Path.Combine(root, "..", Path.GetFileName(root) + "-uploads");

        /// <summary>
        /// The resources class is looked up by full name in the assembly of UploadController, and
        /// ResourceOverride replaces entries in it.
        /// </summary>
        private static Type NetServicesResources => typeof(UploadController).Assembly.GetType("Agilent.InstrDiag.NetServices.Properties.Resources");

        private static Type CoreResources => typeof(UpdateController).Assembly.GetType("Agilent.InstrDiag.Properties.Resources");

        private void Publish(string path, byte[] content, RSA signer)
        {
            // The path is given with forward slashes, as in a URL, and mapped to the local
            // separator under the root.
            string file = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, content);
            // Passing null publishes the file unsigned, as is done for the repository XML.
            if (signer != null)
            {
                byte[] hash = SHA256.Create().ComputeHash(content);
                // SignData hashes its input again with SHA-256, so the .sha256.sig file signs the
                // digest of the content's digest.
                File.WriteAllBytes(file + ".sha256.sig", ((RSACryptoServiceProvider)signer).SignData(hash, CryptoConfig.MapNameToOID("SHA256")));
            }
        }

        private static (WebRequestStatus, string, DownloadFailReason) Download(RepoPackage package)
        {
            var done = new ManualResetEvent(false);
            (WebRequestStatus, string, DownloadFailReason) result = default;
            // The callback may run on another thread. The result is written before done.Set, and
            // WaitOne orders that write before the return.
            UpdateController.Instance.DownloadUpdateAsync(package, null, (ctx, status, path, reason) =>
            {
                result = (status, path, reason);
                done.Set();
            });
            // Waiting at most 30 seconds turns a callback that never comes into a failed assert
            // rather than a hung test.
            Assert.True(done.WaitOne(30000));
            return result;
        }

        [Fact]
        public void UpdateRepositoryIsReadAndOnlyASignedPackageIsKept()
        {
            byte[] good = Encoding.UTF8.GetBytes("package 1.2");
            byte[] bad = Encoding.UTF8.GetBytes("package 1.3");
            Publish("repository/packages/addon-1.2.lax", good, key);
            // This package is signed with a throwaway key, so its signature cannot verify against
            // the key handed to the code.
            Publish("repository/packages/addon-1.3.lax", bad, new RSACryptoServiceProvider(2048));
            // Both packages share one random GUID, so the repository groups them into a single
            // component.
            string component = Guid.NewGuid().ToString();
            string xml = "<repository><nicename>Updates</nicename><packages>"
                + "<package Guid='" + component + "' Version='1.2.0' VersionFormat='1.2'><type>lax</type><name>Add-on</name><file>packages/addon-1.2.lax</file><dependencies /></package>"
                + "<package Guid='" + component + "' Version='1.3.0' VersionFormat='1.3'><type>lax</type><name>Add-on</name><file>packages/addon-1.3.lax</file><dependencies /></package>"
                + "</packages></repository>";
            // The repository file sits under the name of the current UI culture and has no
            // signature.
            Publish("repository/" + CultureInfo.CurrentUICulture + "/stable-update.xml", Encoding.UTF8.GetBytes(xml), null);

            // Only inside this block does the code verify package signatures against this class's
            // key.
            using (new ResourceOverride(CoreResources, new Dictionary<string, string> { { "RepositoryPublicSigRSAKey", key.ToXmlString(false) } }))
            {
                Repository repo = UpdateController.Instance.GetRepo("update", true);
                RepoComponent addon = repo.Components.Single();
                // Version 1.3 is reported as latest even though its signature is bad; the listing
                // is read without checking package signatures.
                Assert.Equal(new Version(1, 3, 0, 0), addon.LatestPackage.Version);

                // RepoPackages[0] is the 1.2 package, as the byte comparison that follows shows.
                var (status, path, reason) = Download(addon.RepoPackages[0]);
                Assert.Equal(WebRequestStatus.OK, status);
                Assert.Equal(good, File.ReadAllBytes(path));

                (status, path, reason) = Download(addon.LatestPackage);
                Assert.Equal(WebRequestStatus.FAILED, status);
                Assert.Equal(DownloadFailReason.SIGNATURE_WRONG, reason);
                Assert.Null(path);
                // A refused download leaves no file starting with the package GUID in
                // Internal/Downloads under RootPath.
                Assert.Empty(Directory.GetFiles(Path.Combine(Agilent.InstrDiag.AppSet.Settings.RootPath, "Internal", "Downloads"), addon.LatestPackage.GUID + "*"));
            }
            // with the vendor's key the package signed here is refused too
            var (vendorStatus, _, vendorReason) = Download(UpdateController.Instance.GetRepo("update", true).Components.Single().RepoPackages[0]);
            // Only the reason is checked here; the resource override has ended, so verification
            // uses the built-in key.
            Assert.Equal(DownloadFailReason.SIGNATURE_WRONG, vendorReason);
        }

        /// <summary>
        /// Pins the server's certificate hash and supplies the RSA key that wraps the upload's AES
        /// key, so OpenUpload can unwrap it with the private half.
        /// </summary>
        private Dictionary<string, string> StandInTrusted()
        {
            return new Dictionary<string, string>
            {
                { "ValidHermesServerCertHash", server.CertificateHash },
                { "RSAPublicEncryptionKey", key.ToXmlString(false) }
            };
        }

        /// <summary>
        /// Opens an upload the way the server would: magic, wrapped AES key and IV, then the
        /// encrypted upload type and gzip-compressed data.
        /// </summary>
        private (uint, byte[]) OpenUpload(byte[] upload)
        {
            // The first six bytes must equal a fixed header.
            Assert.Equal(new byte[] { 0x13, 0x37, 0xa4, 0x17, 0xe3, 0x78 }, upload.Take(6).ToArray());
            // Bytes 6 and 7 hold the length of the wrapped key block; with a 2048-bit key it is
            // 256, so the ciphertext starts at offset 8 + 256 = 264.
            int keyLength = BitConverter.ToUInt16(upload, 6);
            // Decrypting with true uses OAEP padding. The result holds a 32-byte AES key followed
            // by the IV.
            byte[] keys = key.Decrypt(upload.Skip(8).Take(keyLength).ToArray(), true);
            using (var aes = new AesManaged())
            using (var plain = new CryptoStream(new MemoryStream(upload, 8 + keyLength, upload.Length - 8 - keyLength), aes.CreateDecryptor(keys.Take(32).ToArray(), keys.Skip(32).ToArray()), CryptoStreamMode.Read))
            {
                // The first four decrypted bytes are the upload type as a 32-bit integer;
                // everything after them is a gzip stream.
                byte[] type = new byte[4];
                Assert.Equal(4, plain.Read(type, 0, 4));
                var data = new MemoryStream();
                using (var unzip = new GZipStream(plain, CompressionMode.Decompress))
                    unzip.CopyTo(data);
                return (BitConverter.ToUInt32(type, 0), data.ToArray());
            }
        }

        [Fact]
        public void BundleIsUploadedEncryptedToThePinnedServerOnly()
        {
            string log = Path.Combine(root, "trace.log");
            File.WriteAllText(log, "trace line");
            var bundle = new UploadBundle(log);

            // Without the overrides, Upload must throw WebException and leave the upload folder
            // absent or empty.
            Assert.Throws<WebException>(() => UploadController.Instance.Upload(578, bundle));
            Assert.False(Directory.Exists(UploadFolder) && Directory.GetFiles(UploadFolder).Length > 0);

            using (new ResourceOverride(NetServicesResources, StandInTrusted()))
            {
                UploadController.Instance.Upload(578, bundle);
            }
            // Exactly one file must have arrived. It is opened with the private key that matches
            // the overridden public key.
            var (type, data) = OpenUpload(File.ReadAllBytes(Directory.GetFiles(UploadFolder).Single()));
            Assert.Equal(578u, type);
            // The decompressed data is a zip archive whose trace.log entry holds the log file's
            // text.
            using (var zip = new ZipArchive(new MemoryStream(data)))
            using (var reader = new StreamReader(zip.GetEntry("trace.log").Open()))
            {
                Assert.Equal("trace line", reader.ReadToEnd());
            }
        }

        [Fact]
        public void ExceptionReportCarriesErrorPropertiesAndStack()
        {
            Exception error;
            // The exception is thrown and caught so that it carries a stack trace naming this test
            // method, which the last assert looks for.
            try { throw new InvalidOperationException("pump pressure lost"); }
            catch (Exception ex) { error = ex; }

            using (new ResourceOverride(NetServicesResources, StandInTrusted()))
            {
                // Code 100 and one extra property are passed; the report writes them as error=100
                // and Version=2.19.
                new ExceptionReporter().ReportException(100, error, new Dictionary<string, string> { { "Version", "2.19" } });
            }
            var (type, data) = OpenUpload(File.ReadAllBytes(Directory.GetFiles(UploadFolder).Single()));
            string report = Encoding.UTF8.GetString(data);
            // Exception reports arrive with upload type 577, while the bundle upload used the 578
            // passed to it, and their data is UTF-8 text.
            Assert.Equal(577u, type);
            Assert.Contains("error=100", report);
            Assert.Contains("Version=2.19", report);
            Assert.Contains("InvalidOperationException: pump pressure lost", report);
            Assert.Contains(nameof(ExceptionReportCarriesErrorPropertiesAndStack), report);
        }
    }
}
