/*
 * Exposes a DAC test's stored result values through a typed group that reads from a shared
 * TestXmlData instance. The constructor passes its reference to a result group and a steps group.
 * Each result property looks up data.ResultValues by a literal key on every read, with no caching,
 * so values reflect the shared data when read.
 */
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Tests.LC.Detector.SignalDefinition;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class DACTestG1315AData
    {
        private TestXmlData data;

        public DACTestG1315AResultValues ResultValues;
        public DACTestG1315ASteps Steps;

        /// <summary>
        /// The argument is not checked; a null only fails at the first result property read.
        /// </summary>
        internal DACTestG1315AData(TestXmlData data)
        {
            this.data = data;

            ResultValues = new DACTestG1315AResultValues(this.data);
            Steps = new DACTestG1315ASteps(this.data);
        }

        /// <summary>
        /// The four keys come in pairs: a status before and after, and a reply for on and for off.
        /// Each is an independent lookup in data.ResultValues.
        /// </summary>
        public class DACTestG1315AResultValues
        {
            private TestXmlData data;

            internal DACTestG1315AResultValues(TestXmlData data)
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

        public class DACTestG1315ASteps
        {
            private TestXmlData data;

            internal DACTestG1315ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
