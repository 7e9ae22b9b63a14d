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
    public class DACTestG1315CData
    {
        private TestXmlData data;

        public DACTestG1315CResultValues ResultValues;
        public DACTestG1315CSteps Steps;

        /// <summary>
        /// No null check is made. A null argument is stored and fails only when a result property
        /// first reads through it.
        /// </summary>
        internal DACTestG1315CData(TestXmlData data)
        {
            this.data = data;

            ResultValues = new DACTestG1315CResultValues(this.data);
            Steps = new DACTestG1315CSteps(this.data);
        }

        /// <summary>
        /// Uses the same four key strings as the other DAC data wrappers, so the stored entries
        /// must carry exactly these names.
        /// </summary>
        public class DACTestG1315CResultValues
        {
            private TestXmlData data;

            internal DACTestG1315CResultValues(TestXmlData data)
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

        public class DACTestG1315CSteps
        {
            private TestXmlData data;

            internal DACTestG1315CSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
