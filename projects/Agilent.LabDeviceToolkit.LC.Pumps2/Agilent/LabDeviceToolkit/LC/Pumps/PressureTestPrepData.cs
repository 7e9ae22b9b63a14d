/*
 * Wraps the prep pressure test's XML data in four typed groups: limits, result values, signals and
 * steps. Each group holds the one TestXmlData reference and reads entries by key on every access.
 * It has the same limit, result and signal accessors as the NanoCapMicro wrapper, but no test
 * value group.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    using System.Xml.Serialization;
    using Agilent.LabDeviceToolkit.Xml;
    using Agilent.LabDeviceToolkit.LC.Data;

    public class PressureTestPrepData
    {
        /// <summary>
        /// Passed by reference to every group.
        /// </summary>
        private TestXmlData data;
        public PressureTestPrepLimits Limits;
        public PressureTestPrepResultValues ResultValues;
        public PressureTestPrepSignals Signals;
        public PressureTestPrepSteps Steps;

        /// <summary>
        /// The constructor is internal and creates four groups.
        /// </summary>
        internal PressureTestPrepData(TestXmlData data)
        {
            this.data = data;
            // No TestValues group is built, so this wrapper gives callers no test value accessors.
            Limits = new PressureTestPrepLimits(this.data);
            ResultValues = new PressureTestPrepResultValues(this.data);
            Signals = new PressureTestPrepSignals(this.data);
            Steps = new PressureTestPrepSteps(this.data);
            
        }

        /// <summary>
        /// One limit, looked up by key from the Limits collection.
        /// </summary>
        public class PressureTestPrepLimits
        {
            private TestXmlData data;
            internal PressureTestPrepLimits(TestXmlData data)
            {
                this.data = data;
            }

            public DataLimit MAX_FLOW_AVERAGE { get { return data.Limits["MAX_FLOW_AVERAGE"]; } }
        }

        public class PressureTestPrepResultValues
        {
            private TestXmlData data;
            internal PressureTestPrepResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Results are read from ResultValues on each access; FlowAverage is the measured
            /// counterpart of the single limit.
            /// </summary>
            public DataResultValue MODULETYPE { get { return data.ResultValues["MODULETYPE"]; } }
            public DataResultValue PUMPSTATE { get { return data.ResultValues["PUMPSTATE"]; } }
            public DataResultValue PlateauStartingOffset { get { return data.ResultValues["PlateauStartingOffset"]; } }
            public DataResultValue FlowAverage { get { return data.ResultValues["FlowAverage"]; } }
        }

        public class PressureTestPrepSignals
        {
            private TestXmlData data;
            internal PressureTestPrepSignals(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Signals are looked up by the same three names as elsewhere.
            /// </summary>
            public DataSignal Pressure { get { return data.Signals["Pressure"]; } }
            public DataSignal Flow { get { return data.Signals["Flow"]; } }
            public DataSignal FlowDerivation { get { return data.Signals["FlowDerivation"]; } }
        }

        /// <summary>
        /// Holds the data reference but exposes nothing.
        /// </summary>
        public class PressureTestPrepSteps
        {
            private TestXmlData data;
            internal PressureTestPrepSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
