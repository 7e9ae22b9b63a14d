/*
 * Exposes a DAC test's stored result values through a typed group that reads from a shared
 * TestXmlData instance. The constructor gives its reference to a result group and a steps group.
 * Each result property looks up data.ResultValues by a literal key on every read, without caching,
 * so values reflect the shared data when read.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Tests.LC.Detector.SignalDefinition;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class DACTestG1362AData
    {
        private TestXmlData data;

        public DACTestG1362AResultValues ResultValues;
        public DACTestG1362ASteps Steps;

        /// <summary>
        /// The argument is stored without a null check; a null shows up as a NullReferenceException
        /// at the first result property read.
        /// </summary>
        internal DACTestG1362AData(TestXmlData data)
        {
            this.data = data;

            ResultValues = new DACTestG1362AResultValues(this.data);
            Steps = new DACTestG1362ASteps(this.data);
        }

        /// <summary>
        /// The getters use the literal keys "DacTestStatusBefore", "DacTestStatusAfter",
        /// "DacTestOnReply" and "DacTestOffReply". Each read is a fresh lookup of one of these.
        /// </summary>
        public class DACTestG1362AResultValues
        {
            private TestXmlData data;

            internal DACTestG1362AResultValues(TestXmlData data)
            {
                this.data = data;
            }

            public DataResultValue DacTestStatusBefore
            {
                get{return data.ResultValues["DacTestStatusBefore"];}
            }

            public DataResultValue DacTestStatusAfter
            {
                get{return data.ResultValues["DacTestStatusAfter"];}
            }

            public DataResultValue DacTestOnReply
            {
                get{return data.ResultValues["DacTestOnReply"];}
            }

            public DataResultValue DacTestOffReply
            {
                get{return data.ResultValues["DacTestOffReply"];}
            }
        }

        public class DACTestG1362ASteps
        {
            private TestXmlData data;

            internal DACTestG1362ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
