/*
 * Zips the listed files into an in-memory stream, each stored under its bare file name, so they
 * upload as one piece.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Agilent.InstrDiag.NetServices
{
    /// <summary>
    /// Files uploaded together: GetContent packs them into one zip.
    /// </summary>
    public class UploadBundle
    {
        private readonly List<string> files;

        public UploadBundle(params string[] files)
        {
            this.files = new List<string>(files);
        }

        public Stream GetContent()
        {
            MemoryStream content = new MemoryStream();
            // Passing leaveOpen true keeps the MemoryStream usable after the archive is disposed
            // and its directory written; Seek then rewinds it for the reader.
            using (ZipArchive zip = new ZipArchive(content, ZipArchiveMode.Create, true))
            {
                foreach (string file in files)
                {
                    zip.CreateEntryFromFile(file, Path.GetFileName(file));
                }
            }
            content.Seek(0, SeekOrigin.Begin);
            return content;
        }
    }
}
