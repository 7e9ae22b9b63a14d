/*
 * Runs the qualification tool end to end on throwaway products: product INI files in
 * IQConfigFiles, reference XML in IQProducts, and the files the XML lists in IqTestFiles. The
 * constructor makes both product folders under both roots, and Dispose removes only the IqTest
 * entries, leaving the folders and any other content in place. One test starts the program as a
 * separate mono process, waits for its HTML report and checks the expected checksum, actual
 * checksum and verdict for each file. The other checks the exceptions thrown when a product or its
 * reference file is missing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Agilent.IQ.MELDANO;
using Agilent.IQ.MELDANOHelper;
using Agilent.IQ.MELDANOInvoker;
using Xunit;

namespace InstrDiag.Tests.Qualification
{
    /// <summary>
    /// The qualification tool reads its products from the parent of its folder (IQConfigFiles,
    /// IQProducts): the program started as a process finds them beside the test output folder,
    /// the library inside this test host one folder further up (its base folder has no trailing
    /// separator), so the products are made in both places.
    /// </summary>
    public class QualificationToolTests : IDisposable
    {
        /// <summary>
        /// BaseDirectory usually ends in a separator, so the first call only drops it:
        /// "/a/bin/Debug/" gives "/a/bin/Debug", then "/a/bin". Without the separator, one more
        /// folder is removed.
        /// </summary>
        private static readonly string AppBase = Path.GetDirectoryName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));
        /// <summary>
        /// Location is a file path, so "/a/bin/Debug/X.exe" gives "/a/bin/Debug", then "/a/bin".
        /// </summary>
        private static readonly string ProgramBase = Path.GetDirectoryName(Path.GetDirectoryName(typeof(ProductQualified).Assembly.Location));
        /// <summary>
        /// Used only to compute the actual checksum the report should show for changed.txt.
        /// </summary>
        private readonly string files = Path.Combine(ProgramBase, "IqTestFiles");

        public QualificationToolTests()
        {
            foreach (string root in new[] { AppBase, ProgramBase })
            {
                Directory.CreateDirectory(Path.Combine(root, "IQConfigFiles"));
                Directory.CreateDirectory(Path.Combine(root, "IQProducts"));
            }
        }

        public void Dispose()
        {
            foreach (string root in new[] { AppBase, ProgramBase })
            {
                // Only these named folders are removed, and removing IqTestDemo also removes the
                // reports written inside it.
                foreach (string dir in new[] { Path.Combine(root, "IqTestFiles"), Path.Combine(root, "IQProducts", "IqTestDemo"), Path.Combine(root, "IQProducts", "IqTestNoRef") })
                {
                    if (Directory.Exists(dir))
                    {
                        Directory.Delete(dir, true);
                    }
                }
                // The pattern matches every config file these tests write: Demo, Gone and NoRef.
                foreach (string ini in Directory.GetFiles(Path.Combine(root, "IQConfigFiles"), "config_IqTest*.ini"))
                {
                    File.Delete(ini);
                }
            }
        }

        private static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        [Fact]
        public void ProgramQualifiesTheProductGivenAndReportsEachFile()
        {
            foreach (string root in new[] { AppBase, ProgramBase })
            {
                Write(Path.Combine(root, "IqTestFiles", "intact.txt"), "123456789");
                Write(Path.Combine(root, "IqTestFiles", "changed.txt"), "changed");
                Write(Path.Combine(root, "IQConfigFiles", "config_IqTestDemo.ini"), "[Product]\nName=IQ Test Demo\nReferenceFile=..\\IQProducts\\IqTestDemo\\Demo.xml\n");
                // This product names a registry key that is expected to be absent, so the
                // installed list must leave it out, while Demo, which has no key, is listed.
                Write(Path.Combine(root, "IQConfigFiles", "config_IqTestGone.ini"), "[Product]\nName=IQ Test Gone\nReferenceFile=..\\IQProducts\\IqTestDemo\\Demo.xml\nRegistryKey=Software\\IqTest\\NotInstalled\n");
                // File names are relative to the reference file's folder, and
                // IQProducts\IqTestDemo\..\.. is the root, so they reach the root's IqTestFiles.
                // intact matches BB3D, changed carries a wrong 1234, and missing does not exist.
                Write(Path.Combine(root, "IQProducts", "IqTestDemo", "Demo.xml"),
                    "<Reference><BASE>" +
                    "<File Name=\"..\\..\\IqTestFiles\\intact.txt\" Checksum=\"BB3D\"/>" +
                    "<File Name=\"..\\..\\IqTestFiles\\changed.txt\" Checksum=\"1234\"/>" +
                    "<File Name=\"..\\..\\IqTestFiles\\missing.txt\" Checksum=\"1234\"/>" +
                    "</BASE></Reference>");
            }

            string[] installed = ProductHelper.GetInstalledProducts().Select(p => p.Name).ToArray();
            Assert.Contains("IQ Test Demo", installed);
            Assert.DoesNotContain("IQ Test Gone", installed);

            // The program runs as the user starts it: its own process (a process has one WinForms
            // set-up, which other window tests in this one have already made).
            string exe = typeof(ProductQualified).Assembly.Location;
            using (Process program = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" -p:IqTestDemo -ok -qt") { UseShellExecute = false }))
            {
                string reports = Path.Combine(ProgramBase, "IQProducts", "IqTestDemo", "Reports");
                // Polls every 100 ms, at most 600 times or about 60 seconds, until a report
                // appears under the program's own product folder.
                for (int i = 0; i < 600 && !(Directory.Exists(reports) && Directory.GetFiles(reports, "IQReport_*.html").Length > 0); i++)
                {
                    Thread.Sleep(100);
                }
                // With -qt the form closes after handing the report to the browser; where the desktop
                // opens no browser it stays, and is ended here.
                if (!program.WaitForExit(3000))
                {
                    program.Kill();
                }
            }
            string reportsFolder = Path.Combine(ProgramBase, "IQProducts", "IqTestDemo", "Reports");
            // Single also requires that exactly one report exists.
            string report = File.ReadAllText(Directory.GetFiles(reportsFolder, "IQReport_*.html").Single());
            // Each row reads expected checksum, actual checksum, then verdict, and a missing file
            // shows "missing" as its actual value.
            Assert.Contains("intact.txt</td><td>BB3D</td><td>BB3D</td><td>PASS", report);
            Assert.Contains("changed.txt</td><td>1234</td><td>" + MELDANOHelper.CalculateFileChecksum(Path.Combine(files, "changed.txt")) + "</td><td>FAIL", report);
            Assert.Contains("missing.txt</td><td>1234</td><td>missing</td><td>FAIL", report);
            // With two failing rows, the overall result is FAIL.
            Assert.Contains("Result: FAIL", report);
        }

        [Fact]
        public void MissingProductOrReferenceFileIsNotFound()
        {
            // No config file or product folder exists under this name.
            ProductNotFoundException noProduct = Assert.Throws<ProductNotFoundException>(() => Product.NewInstance("IqTestNoSuch"));
            Assert.StartsWith("IQ product dir not found", noProduct.Message);

            // Written only under AppBase, the root the library in this process reads. The product
            // folder exists but holds notes.xml instead of the gone.xml the config names, so the
            // lookup passes the folder check and fails on the reference file.
            Write(Path.Combine(AppBase, "IQConfigFiles", "config_IqTestNoRef.ini"), "[Product]\nName=IQ Test No Ref\nReferenceFile=..\\IQProducts\\IqTestNoRef\\gone.xml\n");
            Write(Path.Combine(AppBase, "IQProducts", "IqTestNoRef", "notes.xml"), "<Notes/>");
            ProductNotFoundException noReference = Assert.Throws<ProductNotFoundException>(() => Product.NewInstance("IqTestNoRef"));
            Assert.StartsWith("Reference file (PDF) is not found", noReference.Message);
        }
    }
}
