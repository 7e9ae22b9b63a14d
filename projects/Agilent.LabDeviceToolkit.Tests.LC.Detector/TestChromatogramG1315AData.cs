/*
 * Gives named access to a TestXmlData object for the G1315A test chromatogram. Unlike the spectral
 * and slit classes, it builds only three accessors: limits, result values and steps. There is no
 * TestValues or Signals field here. Each property performs a string-keyed lookup on every read.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class TestChromatogramG1315AData
    {
        private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

        public class TestChromatogramG1315ALimits
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// TestChrom is read from data.Limits, separate from the result keys below that share
            /// the same prefix.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit TestChrom { get { return data.Limits["TestChrom"]; } }

            internal TestChromatogramG1315ALimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class TestChromatogramG1315AResultValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// TestChromBefore and TestChromAfter are two distinct keys, each resolved on its own
            /// in data.ResultValues.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue TestChromBefore { get { return data.ResultValues["TestChromBefore"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue TestChromAfter { get { return data.ResultValues["TestChromAfter"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ReplyTestChrom { get { return data.ResultValues["ReplyTestChrom"]; } }

            internal TestChromatogramG1315AResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// Stores the shared reference and adds no accessors.
        /// </summary>
        public class TestChromatogramG1315ASteps
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            internal TestChromatogramG1315ASteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }


        /// <summary>
        /// Creates the three accessors after data is stored, so each of them receives the object
        /// passed in.
        /// </summary>
        internal TestChromatogramG1315AData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
        {
            this.data = data;
            Limits = new TestChromatogramG1315AData.TestChromatogramG1315ALimits(this.data);
            ResultValues = new TestChromatogramG1315AData.TestChromatogramG1315AResultValues(this.data);
            Steps = new TestChromatogramG1315AData.TestChromatogramG1315ASteps(this.data);
        }


        public TestChromatogramG1315AData.TestChromatogramG1315ALimits Limits;

        public TestChromatogramG1315AData.TestChromatogramG1315AResultValues ResultValues;

        public TestChromatogramG1315AData.TestChromatogramG1315ASteps Steps;
    }
}
