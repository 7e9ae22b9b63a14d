/*
 * Wraps the XML data of the IsoQuat pressure test in typed, grouped accessors for test values,
 * limits, result values, signals and steps. The constructor passes one TestXmlData reference to
 * each nested group, and each property does a keyed lookup on every read. The layout matches
 * PressureTestCompactLCData, except that only three test values are exposed.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    using System.Xml.Serialization;
    using Agilent.LabDeviceToolkit.Xml;
    using Agilent.LabDeviceToolkit.LC.Data;

    public class PressureTestIsoQuatData
    {
        /// <summary>
        /// Every lookup in every group goes through this one object.
        /// </summary>
        private TestXmlData data;
        public PressureTestIsoQuatTestValues TestValues;
        public PressureTestIsoQuatLimits Limits;
        public PressureTestIsoQuatResultValues ResultValues;
        public PressureTestIsoQuatSignals Signals;
        public PressureTestIsoQuatSteps Steps;

        /// <summary>
        /// Every group is built up front, Steps included, even though Steps has no members.
        /// </summary>
        internal PressureTestIsoQuatData(TestXmlData data)
        {
            this.data = data;
            TestValues = new PressureTestIsoQuatTestValues(this.data);
            Limits = new PressureTestIsoQuatLimits(this.data);
            ResultValues = new PressureTestIsoQuatResultValues(this.data);
            Signals = new PressureTestIsoQuatSignals(this.data);
            Steps = new PressureTestIsoQuatSteps(this.data);
            
        }

        /// <summary>
        /// Three test inputs, each fetched by name from the TestValues collection when it is read.
        /// </summary>
        public class PressureTestIsoQuatTestValues
        {
            private TestXmlData data;
                        internal PressureTestIsoQuatTestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Nothing is stored in the wrapper, so each get repeats the indexer lookup with this
            /// key.
            /// </summary>
            public DataTestValue PressureRamps { get { return data.TestValues["PressureRamps"]; } }
            public DataTestValue PressurePlateaus { get { return data.TestValues["PressurePlateaus"]; } }
            public DataTestValue TestChannelSelectionDialogPrompt { get { return data.TestValues["TestChannelSelectionDialogPrompt"]; } }
        }

        /// <summary>
        /// The limit keys have the same names as the matching result values below but are read from
        /// a separate collection.
        /// </summary>
        public class PressureTestIsoQuatLimits
        {
            private TestXmlData data;
            internal PressureTestIsoQuatLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The key text must match the limit entry in the data exactly, or the lookup fails.
            /// </summary>
            public DataLimit PRESSURE_RAMP_1_SLOPE { get { return data.Limits["PRESSURE_RAMP_1_SLOPE"]; } }
            public DataLimit PRESSURE_PLATEAU_1 { get { return data.Limits["PRESSURE_PLATEAU_1"]; } }
            public DataLimit PRESSURE_PLATEAU_1_SLOPE { get { return data.Limits["PRESSURE_PLATEAU_1_SLOPE"]; } }
        }

        public class PressureTestIsoQuatResultValues
        {
            private TestXmlData data;
            internal PressureTestIsoQuatResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// MODULETYPE and PUMPSTATE are result entries, so they are read from ResultValues, not
            /// from TestValues.
            /// </summary>
            public DataResultValue MODULETYPE { get { return data.ResultValues["MODULETYPE"]; } }
            public DataResultValue PUMPSTATE { get { return data.ResultValues["PUMPSTATE"]; } }
            public DataResultValue PRESSURE_RAMP_1_SLOPE { get { return data.ResultValues["PRESSURE_RAMP_1_SLOPE"]; } }
            public DataResultValue PRESSURE_PLATEAU_1 { get { return data.ResultValues["PRESSURE_PLATEAU_1"]; } }
            public DataResultValue PRESSURE_PLATEAU_1_SLOPE { get { return data.ResultValues["PRESSURE_PLATEAU_1_SLOPE"]; } }
            /// <summary>
            /// The plateau start offset is also stored as a result, next to the measured slope and
            /// plateau values.
            /// </summary>
            public DataResultValue PlateauStartingOffset { get { return data.ResultValues["PlateauStartingOffset"]; } }
        }

        /// <summary>
        /// Three named signals, read from the Signals collection.
        /// </summary>
        public class PressureTestIsoQuatSignals
        {
            private TestXmlData data;
            internal PressureTestIsoQuatSignals(TestXmlData data)
            {
                this.data = data;
            }

            public DataSignal Pressure { get { return data.Signals["Pressure"]; } }
            public DataSignal Flow { get { return data.Signals["Flow"]; } }
            public DataSignal FlowDerivation { get { return data.Signals["FlowDerivation"]; } }
        }

        /// <summary>
        /// Keeps the data reference only; no accessors are defined.
        /// </summary>
        public class PressureTestIsoQuatSteps
        {
            private TestXmlData data;
            internal PressureTestIsoQuatSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
