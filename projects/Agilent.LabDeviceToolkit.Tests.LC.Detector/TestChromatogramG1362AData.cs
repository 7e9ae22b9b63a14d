/*
 * Gives named access to a TestXmlData object for the G1362A test chromatogram through just two
 * accessors, result values and steps. Reads perform a fresh string-keyed lookup each time.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class TestChromatogramG1362AData
    {
        private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

        public class TestChromatogramG1362AResultValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// The single result key, ReplyTestChrom, which has the same name as one read by the
            /// G1315A chromatogram class.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ReplyTestChrom { get { return data.ResultValues["ReplyTestChrom"]; } }

            internal TestChromatogramG1362AResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class TestChromatogramG1362ASteps
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            internal TestChromatogramG1362ASteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }


        /// <summary>
        /// Only two accessors are created, so this class has no Limits, TestValues or Signals field
        /// to read.
        /// </summary>
        internal TestChromatogramG1362AData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
        {
            this.data = data;
            ResultValues = new TestChromatogramG1362AData.TestChromatogramG1362AResultValues(this.data);
            Steps = new TestChromatogramG1362AData.TestChromatogramG1362ASteps(this.data);
        }


        public TestChromatogramG1362AData.TestChromatogramG1362AResultValues ResultValues;

        public TestChromatogramG1362AData.TestChromatogramG1362ASteps Steps;
    }
}
