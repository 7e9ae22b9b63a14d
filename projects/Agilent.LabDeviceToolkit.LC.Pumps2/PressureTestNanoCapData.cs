/*
 * Gives typed, named access to one TestXmlData object for the nano-cap pressure test. The
 * constructor hands the same data reference to five nested view objects: test values, limits,
 * result values, signals and steps. Each getter indexes the shared data by a fixed string key
 * every time it is read, so it reflects whatever that data currently holds. Limits and result
 * values use the same key names for the ramp slope and plateau entries, so a measured value can be
 * paired with its limit by name.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    #region TestData For TestNanoCap
    public class PressureTestNanoCapData
    {
        /// <summary>
        /// Shared with every nested view; nothing here replaces it after construction, so all views
        /// keep reading from the same object.
        /// </summary>
        private TestXmlData data;
        /// <summary>
        /// These public fields are set once by the constructor, but they are not readonly, so
        /// callers could reassign them independently of the data field.
        /// </summary>
        public PressureTestNanoCapTestValues TestValues;
        public PressureTestNanoCapLimits Limits;
        public PressureTestNanoCapResultValues ResultValues;
        public PressureTestNanoCapSignals Signals;
        public PressureTestNanoCapSteps Steps;

        /// <summary>
        /// Constructor that should only be used by the test plug-in module.
        /// </summary>
        internal PressureTestNanoCapData(TestXmlData data)
        {
            this.data = data;
            // The five views do not depend on one another, so their construction order has no
            // effect; each receives the identical reference.
            TestValues = new PressureTestNanoCapTestValues(this.data);
            Limits = new PressureTestNanoCapLimits(this.data);
            ResultValues = new PressureTestNanoCapResultValues(this.data);
            Signals = new PressureTestNanoCapSignals(this.data);
            Steps = new PressureTestNanoCapSteps(this.data);
        }

        #region PressureTestNanoCapTestValues
        public class PressureTestNanoCapTestValues
        {
            private TestXmlData data;
            internal PressureTestNanoCapTestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Each getter indexes the test values by its exact key, so a rename on either side
            /// must be made in the data and here together.
            /// </summary>
            public DataTestValue PressureRamps
            {
                get { return data.TestValues["PressureRamps"]; }
            }

            public DataTestValue PressurePlateaus
            {
                get { return data.TestValues["PressurePlateaus"]; }
            }

            public DataTestValue TestChannelSelectionDialogPrompt
            {
                get { return data.TestValues["TestChannelSelectionDialogPrompt"]; }
            }
        }
        #endregion

        #region PressureTestNanoCapLimits
        public class PressureTestNanoCapLimits
        {
            private TestXmlData data;
            internal PressureTestNanoCapLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The key matches the result value PRESSURE_RAMP_1_SLOPE, so the limit and the
            /// measured slope are looked up under the same name in different collections.
            /// </summary>
            public DataLimit PRESSURE_RAMP_1_SLOPE
            {
                get { return data.Limits["PRESSURE_RAMP_1_SLOPE"]; }
            }

            public DataLimit PRESSURE_PLATEAU_1
            {
                get { return data.Limits["PRESSURE_PLATEAU_1"]; }
            }

            public DataLimit PRESSURE_PLATEAU_1_SLOPE
            {
                get { return data.Limits["PRESSURE_PLATEAU_1_SLOPE"]; }
            }
        }
        #endregion

        #region PressureTestNanoCapResultValues
        public class PressureTestNanoCapResultValues
        {
            private TestXmlData data;
            internal PressureTestNanoCapResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// MODULETYPE and PUMPSTATE are looked up under the same keys as in the prep test's
            /// result values.
            /// </summary>
            public DataResultValue MODULETYPE
            {
                get { return data.ResultValues["MODULETYPE"]; }
            }

            public DataResultValue PUMPSTATE
            {
                get { return data.ResultValues["PUMPSTATE"]; }
            }

            public DataResultValue PRESSURE_RAMP_1_SLOPE
            {
                get { return data.ResultValues["PRESSURE_RAMP_1_SLOPE"]; }
            }

            public DataResultValue PRESSURE_PLATEAU_1
            {
                get { return data.ResultValues["PRESSURE_PLATEAU_1"]; }
            }

            public DataResultValue PRESSURE_PLATEAU_1_SLOPE
            {
                get { return data.ResultValues["PRESSURE_PLATEAU_1_SLOPE"]; }
            }

            public DataResultValue PlateauStartingOffset
            {
                get { return data.ResultValues["PlateauStartingOffset"]; }
            }

            public DataResultValue PerformPurge
            {
                get { return data.ResultValues["PerformPurge"]; }
            }
        }
        #endregion

        #region PressureTestNanoCapSignals
        public class PressureTestNanoCapSignals
        {
            private TestXmlData data;
            internal PressureTestNanoCapSignals(TestXmlData data)
            {
                this.data = data;
            }

            public DataSignal Pressure
            {
                get { return data.Signals["Pressure"]; }
            }

            public DataSignal Flow
            {
                get { return data.Signals["Flow"]; }
            }
            /// <summary>
            /// The key is the exact string FlowDerivation; the getter does not alter or translate
            /// it.
            /// </summary>
            public DataSignal FlowDerivation
            {
                get { return data.Signals["FlowDerivation"]; }
            }
        }
        #endregion

        #region PressureTestNanoCapSteps
        /// <summary>
        /// Keeps the data reference like the other views but exposes no named steps, so it offers
        /// callers nothing to read yet.
        /// </summary>
        public class PressureTestNanoCapSteps
        {
            private TestXmlData data;
            internal PressureTestNanoCapSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        #endregion
    }
    #endregion
}
