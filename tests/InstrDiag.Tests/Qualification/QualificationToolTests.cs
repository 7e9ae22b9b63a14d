using System;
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
    /// IQProducts), which for these tests is the parent of the test output folder.
    /// </summary>
    public class QualificationToolTests : IDisposable
    {
        private static readonly string AppBase = Path.GetDirectoryName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));
        private readonly string files = Path.Combine(AppBase, "IqTestFiles");

        public QualificationToolTests()
        {
            Directory.CreateDirectory(Path.Combine(AppBase, "IQConfigFiles"));
            Directory.CreateDirectory(Path.Combine(AppBase, "IQProducts"));
            Directory.CreateDirectory(files);
        }

        public void Dispose()
        {
            foreach (string dir in new[] { files, Path.Combine(AppBase, "IQProducts", "IqTestDemo"), Path.Combine(AppBase, "IQProducts", "IqTestNoRef") })
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            foreach (string ini in Directory.GetFiles(Path.Combine(AppBase, "IQConfigFiles"), "config_IqTest*.ini"))
            {
                File.Delete(ini);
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
            Write(Path.Combine(files, "intact.txt"), "123456789");
            Write(Path.Combine(files, "changed.txt"), "changed");
            Write(Path.Combine(AppBase, "IQConfigFiles", "config_IqTestDemo.ini"), "[Product]\nName=IQ Test Demo\nReferenceFile=..\\IQProducts\\IqTestDemo\\Demo.xml\n");
            Write(Path.Combine(AppBase, "IQConfigFiles", "config_IqTestGone.ini"), "[Product]\nName=IQ Test Gone\nReferenceFile=..\\IQProducts\\IqTestDemo\\Demo.xml\nRegistryKey=Software\\IqTest\\NotInstalled\n");
            Write(Path.Combine(AppBase, "IQProducts", "IqTestDemo", "Demo.xml"),
                "<Reference><BASE>" +
                "<File Name=\"..\\..\\IqTestFiles\\intact.txt\" Checksum=\"BB3D\"/>" +
                "<File Name=\"..\\..\\IqTestFiles\\changed.txt\" Checksum=\"1234\"/>" +
                "<File Name=\"..\\..\\IqTestFiles\\missing.txt\" Checksum=\"1234\"/>" +
                "</BASE></Reference>");

            string[] installed = ProductHelper.GetInstalledProducts().Select(p => p.Name).ToArray();
            Assert.Contains("IQ Test Demo", installed);
            Assert.DoesNotContain("IQ Test Gone", installed);

            Exception failure = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    typeof(ProductQualified).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-p:IqTestDemo", "-ok", "-qt" } });
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            string reports = Path.Combine(AppBase, "IQProducts", "IqTestDemo", "Reports");
            for (int i = 0; i < 600 && !(Directory.Exists(reports) && Directory.GetFiles(reports, "IQReport_*.html").Length > 0); i++)
            {
                Thread.Sleep(100);
            }
            // With -qt the form closes after handing the report to the browser; where the desktop
            // opens no browser it stays, and is closed here.
            Thread.Sleep(500);
            Form form = Application.OpenForms.OfType<ProductQualificationForm>().FirstOrDefault();
            if (form != null)
            {
                form.Invoke(new MethodInvoker(form.Close));
            }
            Assert.True(ui.Join(30000));
            Assert.Null(failure);

            string report = File.ReadAllText(Directory.GetFiles(reports, "IQReport_*.html").Single());
            Assert.Contains("intact.txt</td><td>BB3D</td><td>BB3D</td><td>PASS", report);
            Assert.Contains("changed.txt</td><td>1234</td><td>" + MELDANOHelper.CalculateFileChecksum(Path.Combine(files, "changed.txt")) + "</td><td>FAIL", report);
            Assert.Contains("missing.txt</td><td>1234</td><td>missing</td><td>FAIL", report);
            Assert.Contains("Result: FAIL", report);
        }

        [Fact]
        public void MissingProductOrReferenceFileIsNotFound()
        {
            ProductNotFoundException noProduct = Assert.Throws<ProductNotFoundException>(() => Product.NewInstance("IqTestNoSuch"));
            Assert.StartsWith("IQ product dir not found", noProduct.Message);

            Write(Path.Combine(AppBase, "IQConfigFiles", "config_IqTestNoRef.ini"), "[Product]\nName=IQ Test No Ref\nReferenceFile=..\\IQProducts\\IqTestNoRef\\gone.xml\n");
            Write(Path.Combine(AppBase, "IQProducts", "IqTestNoRef", "notes.xml"), "<Notes/>");
            ProductNotFoundException noReference = Assert.Throws<ProductNotFoundException>(() => Product.NewInstance("IqTestNoRef"));
            Assert.StartsWith("Reference file (PDF) is not found", noReference.Message);
        }
    }
}
