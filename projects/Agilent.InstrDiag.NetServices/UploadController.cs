using System;
using System.Text;
using System.IO;
using System.Net;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Agilent.InstrDiag.NetServices
{
    /// <summary>
    /// Obsolete:
    /// This controller interface is obsolete and will be removed in
    /// the future. Please use the HermesClient class instead.
    /// </summary>
    [Obsolete("This interface is obsolete and will be removed in future versions, please use the HermesClient class!!")]
    public class UploadController
    {
        /// <summary>
        /// Obsolete:
        /// </summary>
        [Obsolete("This interface is obsolete and will be removed in future versions, please use the HermesClient class!!")]
        public delegate void UploadProgressEventHandler(UploadState state, int percent);
        [Obsolete("This interface is obsolete and will be removed in future versions, please use the HermesClient class!!")]
        public event UploadProgressEventHandler UploadTransferProgress;

        private static UploadController instance;

        private string REMOTE_SERVER_UPLOAD_URL
        {
            // The URL is rebuilt on every access, so a change to the configured hostname applies
            // to the next upload.
            get { return "https://" + Configuration.REMOTE_SERVER_HOSTNAME + "/receive.php"; }
        }

        /// <summary>
        /// Obsolete:
        /// </summary>
        [Obsolete("This interface is obsolete and will be removed in future versions, please use the HermesClient class!!")]
        public static UploadController Instance
        {
            get {
                // Taking the lock on every get makes creation of the single instance thread-safe.
                lock (typeof(UploadController))
                {
                    if (instance == null) instance = new UploadController();
                    return instance;
                }
            }
        }

        private UploadController()
        {

        }

        /// <summary>
        /// Obsolete:
        /// </summary>
        [Obsolete("This interface is obsolete and will be removed in future versions, please use the HermesClient class!!")]
        public void Upload(UInt32 uploadType, Stream data, UploadTransferMode transferMode = UploadTransferMode.FOREGROUND)
        {
            Stream outputStream;

            /*
             * Open output stream.
            */
            switch (transferMode)
            {
                default:
                    throw new InvalidOperationException("Unknown transferMode!");
                case UploadTransferMode.FOREGROUND:
                    //Direct upload
                    //Construct the WebClient to upload to the server
                    WebClient httpClient = new WebClient();
                    // This replaces the process-wide validation callback, so it affects every
                    // HTTPS request in the AppDomain, not just this upload. Requests to other hosts
                    // get the default validation result. For the upload host a certificate is
                    // accepted only when its hash string matches the stored resource exactly, with
                    // a case-sensitive comparison.
                    ServicePointManager.ServerCertificateValidationCallback = (obj, X509certificate, chain, errors) =>
                     {
                          HttpWebRequest request = obj as HttpWebRequest;
                          if (request != null && !String.Equals(request.RequestUri.Host, new Uri(REMOTE_SERVER_UPLOAD_URL).Host, StringComparison.OrdinalIgnoreCase))
                          {
                               return errors == SslPolicyErrors.None;
                          }
                          string hash = X509certificate.GetCertHashString();
                          if( hash == Agilent.InstrDiag.NetServices.Properties.Resources.ValidHermesServerCertHash)
                          {
                               return true;
                          }
                          else
                          {
                               return false;
                          }
                     };
                    // With WebClient the POST body is buffered into this stream, and the request
                    // completes only when the stream is closed.
                    outputStream = httpClient.OpenWrite(REMOTE_SERVER_UPLOAD_URL, "POST"); // use the POST HTTP protocol
                    break;
                case UploadTransferMode.BACKGROUND_BITS:
                    //BITS Transfer
                    //Generate the random transfer name
                    Guid guid = Guid.NewGuid();

                    //Create the path for the upload file
                    String outboxPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Agilent"), "Outbox");
                    // This is a no-op when the folder already exists. The GUID name keeps
                    // concurrent uploads from sharing a file.
                    Directory.CreateDirectory(outboxPath);

                    //And create the stream to the upload directory
                    outputStream = File.Create(Path.Combine(outboxPath, guid.ToString() + ".bin"));
                    break;
            }

            try
            {
            //Write magic value for uploads
            outputStream.Write(new byte[] { 0x13, 0x37, 0xa4, 0x17, 0xe3, 0x78 }, 0, 6);

            // now we generate the random keys.
            byte[] key = new byte[32];
            byte[] iv = new byte[16];

            //& we make sure that the values are really random by using a cryptographic random number generator
            RandomNumberGenerator CryptoRand = RandomNumberGenerator.Create();
            byte[] noise = new byte[1];
            for (int i = 0; i < 32; i++)
            {
                CryptoRand.GetBytes(noise);
                noise[0] = (byte)(noise[0] ^ 0x13 ^ (byte)DateTime.Now.Ticks);
                key[i] = noise[0];
                if (i < 16)
                {
                    noise[0] = (byte)(noise[0] ^ 0xaf ^ (byte)DateTime.Now.Ticks);
                    CryptoRand.GetBytes(noise);
                    iv[i] = noise[0];
                }
            }

            // The wrapped blob has this layout: bytes 0-31 are the AES key and bytes 32-47 are the
            // IV. The receiver has to split it at the same offsets.
            byte[] keys = new byte[48];
            Array.Copy(key, 0, keys, 0, 32);
            Array.Copy(iv, 0, keys, 32, 16);

            // The true argument selects OAEP padding. The output length equals the RSA modulus
            // size, for example 256 bytes for a 2048-bit key.
            RSACryptoServiceProvider RSAcrypto = new RSACryptoServiceProvider();
            RSAcrypto.FromXmlString(Agilent.InstrDiag.NetServices.Properties.Resources.RSAPublicEncryptionKey);

            // encrypted with the public RSA key   
            byte[] encrypted_Key = RSAcrypto.Encrypt(keys, true);

            // write encrypted length, 2 bytes
            byte[] encryptedDataLength = BitConverter.GetBytes((UInt16)encrypted_Key.Length);
            // The file header is 6 magic bytes, a 2-byte length in machine byte order, the RSA
            // blob, then the AES ciphertext. With a 256-byte blob, the ciphertext starts at offset
            // 264.
            outputStream.Write(encryptedDataLength, 0, 2);

            //Write encrypted key material
            outputStream.Write(encrypted_Key, 0, encrypted_Key.Length);

            // Create our AESManaged object
            AesManaged aesAlg = new AesManaged();

            //Then we initalize the encryptor
            ICryptoTransform encryptor = aesAlg.CreateEncryptor(key, iv);

            // Wrap our output stream in a crypo stream
            CryptoStream encryptedWriteStream = new CryptoStream(outputStream, encryptor,
                                                                    CryptoStreamMode.Write);

            //Write upload type
            byte[] typeBytes = BitConverter.GetBytes(uploadType);
            // The upload type is written before the GZip stream exists, so it is encrypted but not
            // compressed. It occupies the first 4 plaintext bytes.
            encryptedWriteStream.Write(typeBytes, 0, 4);

            //Create a GZip stream, on the encrypted stream
            Stream compressedWriteStream = new GZipStream(encryptedWriteStream, CompressionMode.Compress, true);

            //Write data into the stream
            data.Seek(0, SeekOrigin.Begin);
            // Seek requires a seekable input stream and throws otherwise. The whole stream is sent
            // from position 0 whatever its current position.
            CopyStream(data, compressedWriteStream);

            //Flush and close the streams
            compressedWriteStream.Close();
            // Closing order matters. The GZip stream must flush its trailer first, then the
            // CryptoStream writes the last padded block and also closes outputStream.
            encryptedWriteStream.Close();
            // For a foreground upload, the close is what sends the request to the server.
            outputStream.Close();

            //Cleanup
            encryptor.Dispose();
            compressedWriteStream.Dispose();
            encryptedWriteStream.Dispose();
            aesAlg.Clear();

            //Zero out the keys
            for (int i = 0; i < 48; i++)
            {
                // Zeroing shortens the time the plaintext key material stays in memory. It does
                // not reach copies held inside the AES or RSA objects.
                keys[i] = 0;
            }

            for (int i = 0; i < 32; i++)
            {
                key[i] = 0;

                if (i < 16)
                {
                    iv[i] = 0;
                }
            }

            //Zero out the encrypted key material
            for (int i = 0; i < encrypted_Key.Length; i++)
            {
                encrypted_Key[i] = 0;
            }
            }
            catch
            {
                outputStream.Close();
                throw;
            }
        }

        /// <summary>
        /// Obsolete:
        /// </summary>
        [Obsolete("This interface is obsolete and will be removed in future versions, please use the HermesClient class!!")]
        public void Upload(UInt32 uploadType, UploadBundle data, UploadTransferMode transferMode = UploadTransferMode.FOREGROUND)
        {
            Upload(uploadType, data.GetContent(), transferMode);
        }

        [Obsolete("This interface is obsolete and will be removed in future versions, please use the HermesClient class!!")]
        private static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[32768];
            int read;
            // The loop copies until Read returns 0, so a source already at its end produces an
            // empty gzip body.
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }
    }
}
