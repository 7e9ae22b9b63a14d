/*
 * Tests of the toolkit's data and tracing helpers. CsvDataHandler is checked for writing and
 * rereading quoted fields, keeping an empty first column, and append mode. Other tests cover
 * loading a result file that is not XML, the /xcode command-line conversion, and Tracer level
 * filtering through a capturing TraceListener. The rest cover formatting with missing resources
 * and saving and reloading UserSettingsManager values. File tests work in a folder from
 * PlugInBuilder.NewFolder.
 */
using System;
using System.Diagnostics;
using System.IO;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Data;
using Agilent.LabDeviceToolkit.Diagnostics;
using Agilent.LabDeviceToolkit.Globalization;
using Xunit;

namespace InstrDiag.Tests.TestSet
{
    public class DataAndTracingTests
    {
        [Fact]
        public void CsvHandlerWritesRowsAndReadsThemBackAfterReopening()
        {
            string file = Path.Combine(PlugInBuilder.NewFolder(), "data.csv");
            using (var csv = new CsvDataHandler())
            {
                // Opened with false, as a new file. The header is set before the rows, so it reads
                // back as row 0. The two rows hold a comma and double quotes, which must survive
                // the round trip.
                csv.Open(file, false);
                csv.Header = "Time,Text";
                csv.WriteAsColumns("1", "a,b");
                csv.WriteAsColumns("2", "say \"hi\"");
            }

            using (var csv = new CsvDataHandler())
            {
                csv.Open(file);
                // With column matching on, writing fewer columns than the header throws. Reading
                // row 3 throws because only rows 0 to 2 exist.
                csv.ForceColumnMatching = true;
                Assert.Equal(new[] { "Time", "Text" }, csv.ReadAsColumns(0));
                Assert.Equal(new[] { "1", "a,b" }, csv.ReadAsColumns(1));
                Assert.Equal(new[] { "2", "say \"hi\"" }, csv.ReadAsColumns(2));
                Assert.Throws<CsvInvalidColumnCountException>(() => csv.WriteAsColumns("3"));
                Assert.Throws<CsvRowNotFoundException>(() => csv.Read(3));
            }
        }

        [Fact]
        public void CsvHandlerKeepsAnEmptyFirstColumnInItsPlace()
        {
            string file = Path.Combine(PlugInBuilder.NewFolder(), "data.csv");
            using (var csv = new CsvDataHandler())
            {
                csv.Open(file, false);
                csv.Header = "Time,Text";
                csv.ForceColumnMatching = true;
                // An empty first value must stay a column of its own; row 1 reads back as two
                // columns, the first one empty.
                csv.WriteAsColumns("", "no time");
            }

            using (var csv = new CsvDataHandler())
            {
                csv.Open(file);
                Assert.Equal(new[] { "", "no time" }, csv.ReadAsColumns(1));
            }
        }

        [Fact]
        public void CsvHandlerOpenedToAppendTakesItsOwnHeaderAgainWithoutWritingIt()
        {
            string file = Path.Combine(PlugInBuilder.NewFolder(), "data.csv");
            using (var csv = new CsvDataHandler())
            {
                csv.Open(file, false);
                csv.Header = "Time,Text";
                csv.WriteAsColumns("1", "a");
            }

            using (var csv = new CsvDataHandler())
            {
                // Opened with true, to append. Setting the same header again adds no row, so Read
                // returns the first data row "1,a".
                csv.Open(file, true);
                csv.Header = "Time,Text";
                Assert.Equal("1,a", csv.Read());
            }
        }

        [Fact]
        public void AResultFileThatIsNeitherXmlNorCompressedLoadsAsNoTestSet()
        {
            string file = Path.Combine(PlugInBuilder.NewFolder(), "notes.lrs");
            File.WriteAllText(file, "Leak test passed on Monday.");
            // Plain text is neither XML nor compressed, so deserialising yields null rather than
            // throwing.
            Assert.Null(Agilent.LabDeviceToolkit.Xml.TESTSET.DeSerializeTestsetXML(file));
        }

        [Fact]
        public void ConvertingAResultFileWithAnUpperCaseExtensionWritesItsXmlBesideItAndKeepsIt()
        {
            string folder = PlugInBuilder.NewFolder();
            string file = Path.Combine(folder, "RUN.LRS");
            // Writes a test set named Sample as RUN.LRS. Its bytes are kept to show that the
            // conversion leaves the source file unchanged.
            new Agilent.LabDeviceToolkit.Xml.TESTSET { NAME = "Sample" }.SerializeToFile(folder, "RUN.LRS");
            byte[] stored = File.ReadAllBytes(file);

            // The /xcode argument is parsed on a UI thread; the test expects RUN.xml beside the
            // file despite the upper-case extension.
            UIThread.Run(() => new AppConfiguration().ParseCommandLineArgs(new System.Collections.ObjectModel.ReadOnlyCollection<string>(new[] { "/xcode", file })));

            Assert.Equal(stored, File.ReadAllBytes(file));
            Assert.Equal("Sample", Agilent.LabDeviceToolkit.Xml.TESTSET.DeSerializeTestsetXML(Path.Combine(folder, "RUN.xml")).NAME);
        }

        /// <summary>
        /// Keeps each WriteLine message and ignores Write, so only whole lines are checked.
        /// </summary>
        private class Capture : TraceListener
        {
            public readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();
            public override void Write(string message) { }
            public override void WriteLine(string message) { Lines.Add(message); }
        }

        [Fact]
        public void TracerWritesToItsListenersWithinTheirLevel()
        {
            // The tracer's Framework level starts at Warning, as the assertion below shows.
            // Raising it to Verbose lets the later Info message through, even though the listener
            // was created with a Warning filter.
            var capture = new Capture { Name = "LabDeviceToolkit_TestCapture", Filter = new FrameworkTracerFilter(TraceLevel.Warning) };
            Trace.Listeners.Add(capture);
            try
            {
                var tracer = new Tracer();
                tracer.WriteLine(TracerMessageSource.Framework, TraceLevel.Warning, "low pressure");
                tracer.WriteLine(TracerMessageSource.Framework, TraceLevel.Info, "pump on");
                Assert.Equal(TraceLevel.Warning, tracer.GetTraceLevel(TracerMessageSource.Framework));

                tracer.SetTraceLevel(TracerMessageSource.Framework, TraceLevel.Verbose);
                tracer.WriteLine(TracerMessageSource.Framework, TraceLevel.Info, "pump off");

                string written = string.Join("|", capture.Lines);
                Assert.Contains("low pressure", written);
                Assert.DoesNotContain("pump on", written);
                Assert.Contains("pump off", written);
            }
            finally
            {
                Trace.Listeners.Remove(capture);
                new Tracer();
            }
        }

        [Fact]
        public void TracerWritesAMessageWithAnUnmatchedBrace()
        {
            var capture = new Capture { Name = "LabDeviceToolkit_TestCapture", Filter = new FrameworkTracerFilter(TraceLevel.Warning) };
            Trace.Listeners.Add(capture);
            try
            {
                // A lone opening brace is invalid in a composite format string, yet the message
                // must come out unchanged.
                new Tracer().WriteLine(TracerMessageSource.Framework, TraceLevel.Warning, "reply {A1");
                Assert.Contains("reply {A1", string.Join("|", capture.Lines));
            }
            finally
            {
                Trace.Listeners.Remove(capture);
                new Tracer();
            }
        }

        [Fact]
        public void AFormattedTextFromMissingResourcesIsNull()
        {
            // A ResourceManager for the default base name over this test assembly, which has no
            // such resources. Formatting then gives null instead of throwing.
            var resources = new System.Resources.ResourceManager(TestSetGlobalization.ResourceBaseNameDefault, typeof(DataAndTracingTests).Assembly);
            Assert.Null(TestSetGlobalization.LoadAndFormatString("PumpOn", resources, System.Globalization.CultureInfo.InvariantCulture, 1));
        }

        [Fact]
        public void UserSettingsAreSavedAndLoadedAgain()
        {
            // A unique context name keeps this test's values apart from others in the same
            // settings store.
            string context = "Test" + Guid.NewGuid().ToString("N");
            var settings = new UserSettingsManager();
            settings.Set(context, "Port", 5);
            settings.Set(context, "Host", "lab-pc");
            settings.Save();

            var again = new UserSettingsManager();
            Assert.Equal(5, again.Get(context, "Port", 0));
            Assert.Equal("lab-pc", again.Get(context, "Host", ""));
            // A key that was never set returns the default passed in, here 7.
            Assert.Equal(7, again.Get(context, "Missing", 7));
        }
    }
}
