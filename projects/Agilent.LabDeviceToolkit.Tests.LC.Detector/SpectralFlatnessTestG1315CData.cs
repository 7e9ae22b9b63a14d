/*
 * Wraps one TestXmlData object for the G1315C spectral flatness test. Its constructor builds five
 * nested accessors that all share that object. The keys match those used by the G1315A class key
 * for key, so both classes read identically named entries, each from its own data object. Lookups
 * happen on every property read and nothing is cached.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class SpectralFlatnessTestG1315CData
    {
        private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

        public class SpectralFlatnessTestG1315CTestValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// The sole test-value key, looked up in data.TestValues each time it is read.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue UnattendedFlag { get { return data.TestValues["UnattendedFlag"]; } }

            internal SpectralFlatnessTestG1315CTestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class SpectralFlatnessTestG1315CLimits
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// One limit key, read from data.Limits. The same name appears in the G1315A class but
            /// resolves only within this instance's data.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit SpectralFlatnessTestLimit { get { return data.Limits["SpectralFlatnessTestLimit"]; } }

            internal SpectralFlatnessTestG1315CLimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class SpectralFlatnessTestG1315CResultValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// SpectralFlatnessTestResult plus four generic result keys, all looked up in
            /// data.ResultValues on every access.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SpectralFlatnessTestResult { get { return data.ResultValues["SpectralFlatnessTestResult"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActVis { get { return data.ResultValues["ActVis"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActLamp { get { return data.ResultValues["ActLamp"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellRemovedFlag { get { return data.ResultValues["CellRemovedFlag"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Reply { get { return data.ResultValues["Reply"]; } }

            internal SpectralFlatnessTestG1315CResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class SpectralFlatnessTestG1315CSignals
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// The only signal exposed, fetched from data.Signals as a DataSignal.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataSignal ScanTestSpectrum { get { return data.Signals["ScanTestSpectrum"]; } }

            internal SpectralFlatnessTestG1315CSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// Holds the shared reference and exposes nothing else.
        /// </summary>
        public class SpectralFlatnessTestG1315CSteps
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            internal SpectralFlatnessTestG1315CSteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }


        /// <summary>
        /// Stores data before creating the accessors, because each accessor receives this.data.
        /// Reversing that order would leave every accessor holding null.
        /// </summary>
        internal SpectralFlatnessTestG1315CData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
        {
            this.data = data;
            TestValues = new SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CTestValues(this.data);
            Limits = new SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CLimits(this.data);
            ResultValues = new SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CResultValues(this.data);
            Signals = new SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CSignals(this.data);
            Steps = new SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CSteps(this.data);
        }


        /// <summary>
        /// Writable public fields, filled once by the constructor above.
        /// </summary>
        public SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CTestValues TestValues;

        public SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CLimits Limits;

        public SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CResultValues ResultValues;

        public SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CSignals Signals;

        public SpectralFlatnessTestG1315CData.SpectralFlatnessTestG1315CSteps Steps;
    }
}
