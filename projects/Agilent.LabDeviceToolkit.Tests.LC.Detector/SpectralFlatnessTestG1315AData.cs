/*
 * Wraps one TestXmlData object for the G1315A spectral flatness test. It exposes that object
 * through five nested accessor classes, which the internal constructor creates around the same
 * reference. Every accessor property performs a string-keyed lookup into the matching collection
 * on each read, so values are never cached and always reflect the collection's current contents.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class SpectralFlatnessTestG1315AData
    {
        private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

        public class SpectralFlatnessTestG1315ATestValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// UnattendedFlag is the only test-value key here, and reads go straight to
            /// data.TestValues["UnattendedFlag"].
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue UnattendedFlag { get { return data.TestValues["UnattendedFlag"]; } }

            internal SpectralFlatnessTestG1315ATestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class SpectralFlatnessTestG1315ALimits
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// The single limit key for this test, read from data.Limits rather than the test
            /// values.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit SpectralFlatnessTestLimit { get { return data.Limits["SpectralFlatnessTestLimit"]; } }

            internal SpectralFlatnessTestG1315ALimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class SpectralFlatnessTestG1315AResultValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// Five result keys. Besides SpectralFlatnessTestResult, they are the same generic
            /// names (ActVis, ActLamp, CellRemovedFlag, Reply) that the slit test class reads, but
            /// each is resolved against this class's own data object.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SpectralFlatnessTestResult { get { return data.ResultValues["SpectralFlatnessTestResult"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActVis { get { return data.ResultValues["ActVis"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActLamp { get { return data.ResultValues["ActLamp"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellRemovedFlag { get { return data.ResultValues["CellRemovedFlag"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Reply { get { return data.ResultValues["Reply"]; } }

            internal SpectralFlatnessTestG1315AResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class SpectralFlatnessTestG1315ASignals
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// The one signal, ScanTestSpectrum, comes back as a DataSignal from data.Signals.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataSignal ScanTestSpectrum { get { return data.Signals["ScanTestSpectrum"]; } }

            internal SpectralFlatnessTestG1315ASignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// No accessors are defined here; the class only keeps the shared reference.
        /// </summary>
        public class SpectralFlatnessTestG1315ASteps
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            internal SpectralFlatnessTestG1315ASteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }


        /// <summary>
        /// All five accessors are built here, after data is stored, so they are non-null once the
        /// constructor returns. A null argument is accepted and fails only when a property is read.
        /// </summary>
        internal SpectralFlatnessTestG1315AData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
        {
            this.data = data;
            TestValues = new SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315ATestValues(this.data);
            Limits = new SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315ALimits(this.data);
            ResultValues = new SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315AResultValues(this.data);
            Signals = new SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315ASignals(this.data);
            Steps = new SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315ASteps(this.data);
        }


        /// <summary>
        /// Public, writable fields assigned only in the constructor.
        /// </summary>
        public SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315ATestValues TestValues;

        public SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315ALimits Limits;

        public SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315AResultValues ResultValues;

        public SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315ASignals Signals;

        public SpectralFlatnessTestG1315AData.SpectralFlatnessTestG1315ASteps Steps;
    }
}
