// Stand-in for the qualification core, a COM server that this machine lacks. CreateObject-style
// activation finds it by its ProgId (QuasaDex.MELDANOCheck) in the program's folder.
// QualifyProduct reads the <File Name="..." Checksum="..."/> entries of the main reference file and
// of each patch reference file added before, checks that each file exists and has the CRC-16
// checksum (Agilent.IQ.MELDANOHelper) given, and tells its progress and verdict through SendStatus
// and Finished on its connection point. GenerateSingleReport writes the HTML report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Xml;
using Agilent.IQ.MELDANOHelper;
using QuasaDex;

namespace QualificationCore
{
    /// <summary>
    /// Checks files against reference lists and tells listeners how the check went. Listeners
    /// register through FindConnectionPoint and Advise, and Raise copies the listener list under
    /// its lock before calling each one outside it. The patch setters must run in order:
    /// AddPatchReferenceFile starts an entry, and AddPatchDescription and AddPatchID fill in the
    /// newest one. Patches are never cleared, so they carry over to later QualifyProduct calls.
    /// QualifyProduct gathers one path, expected, actual and PASS/FAIL row per file, and always
    /// ends by raising Finished. It keeps the report path only when the main reference file loaded
    /// as XML, and GenerateSingleReport does nothing until then.
    /// </summary>
    [ComVisible(true), ProgId(MELDANOCheckClass.ProgId), ClassInterface(ClassInterfaceType.None)]
    public class MELDANOCheck : IMELDANOCheck, IConnectionPointContainer, IConnectionPoint
    {
        private const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);

        private readonly Dictionary<int, _IIQTCheckEvents> sinks = new Dictionary<int, _IIQTCheckEvents>();
        private readonly List<string[]> patches = new List<string[]>();
        private readonly List<string[]> results = new List<string[]>();
        private int nextCookie = 1;
        private volatile bool abort;
        private bool printOkFiles = true;
        private string mainFile;
        private string reportFile;
        private string verdict;

        public bool AbortQualification
        {
            set { this.abort = value; }
        }

        /// <summary>Starts a patch: its reference file. Description and ID follow.</summary>
        public string AddPatchReferenceFile
        {
            set { this.patches.Add(new string[] { value, string.Empty, string.Empty }); }
        }

        public string AddPatchDescription
        {
            set { this.patches[this.patches.Count - 1][1] = value; }
        }

        public string AddPatchID
        {
            set { this.patches[this.patches.Count - 1][2] = value; }
        }

        public bool PrintOKFiles
        {
            set { this.printOkFiles = value; }
        }

        public void QualifyProduct(string mainReferenceFile, string reportFile, ref int count)
        {
            this.mainFile = mainReferenceFile;
            this.reportFile = null;
            this.verdict = null;
            this.results.Clear();
            this.Send("ParsingXML");
            if (!File.Exists(mainReferenceFile))
            {
                this.Send("InvalidRefFilePath");
            }
            else if (string.IsNullOrEmpty(reportFile) || !Directory.Exists(Path.GetDirectoryName(reportFile)))
            {
                this.Send("InvalidOutputFilePath");
            }
            else if (this.Check(mainReferenceFile))
            {
                this.reportFile = reportFile;
                foreach (string[] patch in this.patches)
                {
                    if (this.abort)
                    {
                        break;
                    }
                    this.Send("patch_" + patch[2]);
                    this.Check(patch[0]);
                }
                count = this.results.Count;
                this.verdict = this.results.Exists(r => r[3] != "PASS") ? "FAIL" : "PASS";
                this.Send(this.abort ? "Canceling task" : this.verdict);
            }
            this.Raise(sink => sink.Finished());
        }

        public void GenerateSingleReport()
        {
            if (this.reportFile == null)
            {
                return;
            }
            StringBuilder html = new StringBuilder();
            html.AppendLine("<html><head><title>Installation qualification report</title></head><body>");
            html.AppendLine("<h1>Installation qualification report</h1>");
            html.AppendLine("<p>Reference file: " + WebUtility.HtmlEncode(this.mainFile) + "<br/>");
            html.AppendLine("Date (UTC): " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + "<br/>");
            html.AppendLine("Files checked: " + this.results.Count + ", failed: " + this.results.FindAll(r => r[3] != "PASS").Count + "<br/>");
            html.AppendLine("Result: " + (this.abort ? "ABORTED" : this.verdict) + "</p>");
            html.AppendLine("<table border=\"1\"><tr><th>File</th><th>Expected checksum</th><th>Actual checksum</th><th>Result</th></tr>");
            foreach (string[] result in this.results)
            {
                if (this.printOkFiles || result[3] != "PASS")
                {
                    html.AppendLine("<tr><td>" + WebUtility.HtmlEncode(result[0]) + "</td><td>" + result[1] + "</td><td>" + result[2] + "</td><td>" + result[3] + "</td></tr>");
                }
            }
            html.AppendLine("</table></body></html>");
            File.WriteAllText(this.reportFile, html.ToString());
            this.Send("hrReportGen");
        }

        /// <summary>Checks the files that a reference file lists; false when it is no valid XML.</summary>
        private bool Check(string referenceFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(referenceFile);
            }
            catch (XmlException)
            {
                this.Send("InvalidXMLFile");
                return false;
            }
            XmlNodeList files = doc.SelectNodes("//File[@Name]");
            string folder = Path.GetDirectoryName(Path.GetFullPath(referenceFile));
            for (int i = 0; i < files.Count && !this.abort; i++)
            {
                string path = Path.GetFullPath(Path.Combine(folder, files[i].Attributes["Name"].Value.Replace('\\', Path.DirectorySeparatorChar)));
                XmlAttribute expected = files[i].Attributes["Checksum"];
                string actual = File.Exists(path) ? MELDANOHelper.CalculateFileChecksum(path) : "missing";
                bool pass = expected != null && string.Equals(expected.Value, actual, StringComparison.OrdinalIgnoreCase);
                this.results.Add(new string[] { path, expected == null ? string.Empty : expected.Value, actual, pass ? "PASS" : "FAIL" });
                this.Send("RefAndSystemFiles," + (i + 1) + "," + files.Count);
            }
            return true;
        }

        private void Send(string status)
        {
            this.Raise(sink => sink.SendStatus(status));
        }

        private void Raise(Action<_IIQTCheckEvents> call)
        {
            List<_IIQTCheckEvents> current;
            lock (this.sinks)
            {
                current = new List<_IIQTCheckEvents>(this.sinks.Values);
            }
            foreach (_IIQTCheckEvents sink in current)
            {
                call(sink);
            }
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IIQTCheckEvents).GUID)
            {
                throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            }
            ppCP = this;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotImplementedException();
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(_IIQTCheckEvents).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (this.sinks)
            {
                pdwCookie = this.nextCookie++;
                this.sinks.Add(pdwCookie, (_IIQTCheckEvents)pUnkSink);
            }
        }

        public void Unadvise(int dwCookie)
        {
            lock (this.sinks)
            {
                this.sinks.Remove(dwCookie);
            }
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }
    }
}
