/*
 * Gives typed access to one test's XML data for the compact LC pressure test, in five groups: test
 * values, limits, result values, signals and steps. The outer constructor passes the same
 * TestXmlData to five nested wrappers. Each property reads its entry by a fixed string key on
 * every access, so nothing is cached and every read reflects the current contents of that data.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    using System.Xml.Serialization;
    using Agilent.LabDeviceToolkit.Xml;
    using Agilent.LabDeviceToolkit.LC.Data;

    public class PressureTestCompactLCData
    {
        /// <summary>
        /// Every nested group gets this same reference, not a copy.
        /// </summary>
        private TestXmlData data;
        public PressureTestCompactLCTestValues TestValues;
        public PressureTestCompactLCLimits Limits;
        public PressureTestCompactLCResultValues ResultValues;
        public PressureTestCompactLCSignals Signals;
        public PressureTestCompactLCSteps Steps;

        /// <summary>
        /// The constructor is internal, so only code in this assembly can build the wrapper. All
        /// five groups are created here, so no public field is null after construction unless it is
        /// reassigned later.
        /// </summary>
        internal PressureTestCompactLCData(TestXmlData data)
        {
            this.data = data;
            TestValues = new PressureTestCompactLCTestValues(this.data);
            Limits = new PressureTestCompactLCLimits(this.data);
            ResultValues = new PressureTestCompactLCResultValues(this.data);
            Signals = new PressureTestCompactLCSignals(this.data);
            Steps = new PressureTestCompactLCSteps(this.data);
            
        }

        /// <summary>
        /// Test inputs, read from the TestValues collection of the data.
        /// </summary>
        public class PressureTestCompactLCTestValues
        {
            private TestXmlData data;
                        internal PressureTestCompactLCTestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The literal key must match the entry name in the data; renaming either side breaks
            /// the lookup.
            /// </summary>
            public DataTestValue PressureRamps { get { return data.TestValues["PressureRamps"]; } }
            public DataTestValue PressurePlateaus { get { return data.TestValues["PressurePlateaus"]; } }
            public DataTestValue TestChannelSelectionDialogPrompt { get { return data.TestValues["TestChannelSelectionDialogPrompt"]; } }
            /// <summary>
            /// Of the pressure test wrappers here, only this one exposes these two test values.
            /// </summary>
            public DataTestValue MinPointPerSegment { get { return data.TestValues["MinPointPerSegment"]; } }
            public DataTestValue DelayedSignalOffset { get { return data.TestValues["DelayedSignalOffset"]; } }
            
        }

        /// <summary>
        /// Limits and result values use the same three key strings. Each property reads its own
        /// collection, though, so a limit and its measured result are separate entries.
        /// </summary>
        public class PressureTestCompactLCLimits
        {
            private TestXmlData data;
            internal PressureTestCompactLCLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// No value is kept in the wrapper; each get repeats the lookup in the Limits
            /// collection.
            /// </summary>
            public DataLimit PRESSURE_RAMP_1_SLOPE { get { return data.Limits["PRESSURE_RAMP_1_SLOPE"]; } }
            public DataLimit PRESSURE_PLATEAU_1 { get { return data.Limits["PRESSURE_PLATEAU_1"]; } }
            public DataLimit PRESSURE_PLATEAU_1_SLOPE { get { return data.Limits["PRESSURE_PLATEAU_1_SLOPE"]; } }
        }

        public class PressureTestCompactLCResultValues
        {
            private TestXmlData data;
            internal PressureTestCompactLCResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Module type, pump state and the plateau start offset are kept as results next to the
            /// three measured values.
            /// </summary>
            public DataResultValue MODULETYPE { get { return data.ResultValues["MODULETYPE"]; } }
            public DataResultValue PUMPSTATE { get { return data.ResultValues["PUMPSTATE"]; } }
            public DataResultValue PRESSURE_RAMP_1_SLOPE { get { return data.ResultValues["PRESSURE_RAMP_1_SLOPE"]; } }
            public DataResultValue PRESSURE_PLATEAU_1 { get { return data.ResultValues["PRESSURE_PLATEAU_1"]; } }
            public DataResultValue PRESSURE_PLATEAU_1_SLOPE { get { return data.ResultValues["PRESSURE_PLATEAU_1_SLOPE"]; } }
            public DataResultValue PlateauStartingOffset { get { return data.ResultValues["PlateauStartingOffset"]; } }
        }

        /// <summary>
        /// Signals are looked up by name. The same three names appear in every pressure test
        /// wrapper in this namespace.
        /// </summary>
        public class PressureTestCompactLCSignals
        {
            private TestXmlData data;
            internal PressureTestCompactLCSignals(TestXmlData data)
            {
                this.data = data;
            }

            public DataSignal Pressure { get { return data.Signals["Pressure"]; } }
            public DataSignal Flow { get { return data.Signals["Flow"]; } }
            public DataSignal FlowDerivation { get { return data.Signals["FlowDerivation"]; } }
        }

        /// <summary>
        /// Keeps the data reference but exposes no step accessors.
        /// </summary>
        public class PressureTestCompactLCSteps
        {
            private TestXmlData data;
            internal PressureTestCompactLCSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
