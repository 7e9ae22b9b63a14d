using System;
using System.IO;
using System.Net;
using System.Xml.Serialization;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// A firmware set offered at a remote location (an http or https address): Load fetches its
    /// description (a firmware set XML, see <see cref="SetType"/>) and then its firmware files into
    /// LocalFolder, so the files provider can use that folder like any other.
    /// </summary>
    public class FirmwareRemoteData
    {
        public FirmwareRemoteData()
        {
            FirmwareSet = new FirmwareSetInformation();
        }

        public string LocalFolder { get; set; }
        public string TempFolder { get; set; }
        public string DownloadUserAgent { get; set; }
        public string Location { get; private set; }
        public FirmwareSetInformation FirmwareSet { get; private set; }

        /// <summary>
        /// True for an http or https address; any other text is a folder.
        /// </summary>
        public static bool IsRemoteLocation(string location)
        {
            Uri uri;
            return !string.IsNullOrEmpty(location) && Uri.TryCreate(location, UriKind.Absolute, out uri) &&
                   (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        public void Load(string location)
        {
            if (!IsRemoteLocation(location))
            {
                throw new ArgumentException(string.Format(Strings.RemoteDownloadErrorIllegalSetId, location));
            }

            Location = location;
            string localFolder = string.IsNullOrEmpty(LocalFolder) ? Path.Combine(Path.GetTempPath(), "FirmwareRemoteData") : LocalFolder;
            string tempFolder = string.IsNullOrEmpty(TempFolder) ? Path.GetTempPath() : TempFolder;
            Directory.CreateDirectory(localFolder);
            Directory.CreateDirectory(tempFolder);

            string setFile = Path.Combine(tempFolder, Path.GetFileName(new Uri(location).LocalPath));
            Download(location, setFile);
            SetType set;
            using (FileStream stream = File.OpenRead(setFile))
            {
                set = (SetType)new XmlSerializer(typeof(SetType)).Deserialize(stream);
            }
            FirmwareSet.Load(set);

            // The files of the set lie beside its description.
            foreach (FirmwareSetInformation.Mapping mapping in FirmwareSet.FileMapping.Values)
            {
                foreach (string fileName in new[] { mapping.FileNameMain, mapping.FileNameResident })
                {
                    DownloadFile(location, localFolder, fileName);
                }
                foreach (string fileName in mapping.AdditionalFiles)
                {
                    DownloadFile(location, localFolder, fileName);
                }
            }
            LocalFolder = localFolder;
        }

        private void DownloadFile(string location, string localFolder, string fileName)
        {
            string target = Path.Combine(localFolder, fileName ?? string.Empty);
            if (!string.IsNullOrEmpty(fileName) && !File.Exists(target))
            {
                Download(new Uri(new Uri(location), fileName).ToString(), target);
            }
        }

        private void Download(string address, string fileName)
        {
            using (WebClient client = new WebClient())
            {
                if (!string.IsNullOrEmpty(DownloadUserAgent))
                {
                    client.Headers.Add(HttpRequestHeader.UserAgent, DownloadUserAgent);
                }
                client.DownloadFile(address, fileName);
            }
        }
    }
}
