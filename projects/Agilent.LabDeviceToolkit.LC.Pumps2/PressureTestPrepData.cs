/*
 * Gives typed, named access to one TestXmlData object for the pressure prep test. It uses the same
 * pattern as the nano-cap data, but has four views and no test values view: limits, result values,
 * signals and steps. The constructor passes one shared data reference to each view. Every getter
 * indexes that data by a fixed key on each read, so it sees the data's current contents.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    #region TestData for TestPrep
    public class PressureTestPrepData
    {
        /// <summary>
        /// The single data object that every nested view reads from.
        /// </summary>
        private TestXmlData data;
        public PressureTestPrepLimits Limits;
        public PressureTestPrepResultValues ResultValues;
        public PressureTestPrepSignals Signals;
        public PressureTestPrepSteps Steps;

        /// <summary>
        /// Internal, so only code in this assembly can wrap a TestXmlData this way.
        /// </summary>
        internal PressureTestPrepData(TestXmlData data)
        {
            this.data = data;
            Limits = new PressureTestPrepLimits(this.data);
            ResultValues = new PressureTestPrepResultValues(this.data);
            Signals = new PressureTestPrepSignals(this.data);
            Steps = new PressureTestPrepSteps(this.data);
        }

        #region PressureTestPrepLimits
        public class PressureTestPrepLimits
        {
            private TestXmlData data;
            internal PressureTestPrepLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The limit key MAX_FLOW_AVERAGE differs from the result key FlowAverage, so pairing
            /// the limit with its result must be done by explicit mapping, not by matching names.
            /// </summary>
            public DataLimit MAX_FLOW_AVERAGE
            {
                get { return data.Limits["MAX_FLOW_AVERAGE"]; }
            }
        }
        #endregion

        #region PressureTestPrepResultValues
        public class PressureTestPrepResultValues
        {
            private TestXmlData data;
            internal PressureTestPrepResultValues(TestXmlData data)
            {
                this.data = data;
            }

            public DataResultValue MODULETYPE
            {
                get { return data.ResultValues["MODULETYPE"]; }
            }

            public DataResultValue PUMPSTATE
            {
                get { return data.ResultValues["PUMPSTATE"]; }
            }

            /// <summary>
            /// PlateauStartingOffset sits among the result values here, as it does in the nano-cap
            /// test, not among the limits.
            /// </summary>
            public DataResultValue PlateauStartingOffset
            {
                get { return data.ResultValues["PlateauStartingOffset"]; }
            }

            public DataResultValue FlowAverage
            {
                get { return data.ResultValues["FlowAverage"]; }
            }

        }
        #endregion

        #region PressureTestPrepSignals
        public class PressureTestPrepSignals
        {
            private TestXmlData data;
            internal PressureTestPrepSignals(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The prep test reads the same three signal keys as the nano-cap test: Pressure, Flow
            /// and FlowDerivation.
            /// </summary>
            public DataSignal Pressure
            {
                get { return data.Signals["Pressure"]; }
            }

            public DataSignal Flow
            {
                get { return data.Signals["Flow"]; }
            }

            public DataSignal FlowDerivation
            {
                get { return data.Signals["FlowDerivation"]; }
            }
        }
        #endregion

        #region PressureTestPrepSteps
        /// <summary>
        /// Holds the data reference but exposes no entries.
        /// </summary>
        public class PressureTestPrepSteps
        {
            private TestXmlData data;
            internal PressureTestPrepSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        #endregion
    }
    #endregion
}
