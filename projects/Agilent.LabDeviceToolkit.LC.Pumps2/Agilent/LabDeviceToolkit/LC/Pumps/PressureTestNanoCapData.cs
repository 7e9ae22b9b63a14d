/*
 * Exposes the NanoCap pressure test's XML data through five typed groups. Each group holds the
 * same TestXmlData reference and looks entries up by name when a property is read. The constructor
 * creates every group from that one reference. The members match the IsoQuat wrapper, plus a
 * PerformPurge result value.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    using System.Xml.Serialization;
    using Agilent.LabDeviceToolkit.Xml;
    using Agilent.LabDeviceToolkit.LC.Data;

    public class PressureTestNanoCapData
    {
        /// <summary>
        /// Shared by reference with all nested groups; changes made to it are visible through every
        /// accessor.
        /// </summary>
        private TestXmlData data;
        public PressureTestNanoCapTestValues TestValues;
        public PressureTestNanoCapLimits Limits;
        public PressureTestNanoCapResultValues ResultValues;
        public PressureTestNanoCapSignals Signals;
        public PressureTestNanoCapSteps Steps;

        /// <summary>
        /// The constructor is internal, so only this assembly can create the wrapper. It fills all
        /// five public group fields.
        /// </summary>
        internal PressureTestNanoCapData(TestXmlData data)
        {
            this.data = data;
            TestValues = new PressureTestNanoCapTestValues(this.data);
            Limits = new PressureTestNanoCapLimits(this.data);
            ResultValues = new PressureTestNanoCapResultValues(this.data);
            Signals = new PressureTestNanoCapSignals(this.data);
            Steps = new PressureTestNanoCapSteps(this.data);
            
        }

        /// <summary>
        /// Test inputs looked up by name in the TestValues collection.
        /// </summary>
        public class PressureTestNanoCapTestValues
        {
            private TestXmlData data;
                        internal PressureTestNanoCapTestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Each read performs a fresh indexer call; no value is cached.
            /// </summary>
            public DataTestValue PressureRamps { get { return data.TestValues["PressureRamps"]; } }
            public DataTestValue PressurePlateaus { get { return data.TestValues["PressurePlateaus"]; } }
            public DataTestValue TestChannelSelectionDialogPrompt { get { return data.TestValues["TestChannelSelectionDialogPrompt"]; } }
        }

        /// <summary>
        /// Limit accessors, keyed with the same strings as the matching result values.
        /// </summary>
        public class PressureTestNanoCapLimits
        {
            private TestXmlData data;
            internal PressureTestNanoCapLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The key strings here must match the limit entries in the data.
            /// </summary>
            public DataLimit PRESSURE_RAMP_1_SLOPE { get { return data.Limits["PRESSURE_RAMP_1_SLOPE"]; } }
            public DataLimit PRESSURE_PLATEAU_1 { get { return data.Limits["PRESSURE_PLATEAU_1"]; } }
            public DataLimit PRESSURE_PLATEAU_1_SLOPE { get { return data.Limits["PRESSURE_PLATEAU_1_SLOPE"]; } }
        }

        /// <summary>
        /// Result accessors, read from the ResultValues collection.
        /// </summary>
        public class PressureTestNanoCapResultValues
        {
            private TestXmlData data;
            internal PressureTestNanoCapResultValues(TestXmlData data)
            {
                this.data = data;
            }

            public DataResultValue MODULETYPE { get { return data.ResultValues["MODULETYPE"]; } }
            public DataResultValue PUMPSTATE { get { return data.ResultValues["PUMPSTATE"]; } }
            public DataResultValue PRESSURE_RAMP_1_SLOPE { get { return data.ResultValues["PRESSURE_RAMP_1_SLOPE"]; } }
            public DataResultValue PRESSURE_PLATEAU_1 { get { return data.ResultValues["PRESSURE_PLATEAU_1"]; } }
            public DataResultValue PRESSURE_PLATEAU_1_SLOPE { get { return data.ResultValues["PRESSURE_PLATEAU_1_SLOPE"]; } }
            public DataResultValue PlateauStartingOffset { get { return data.ResultValues["PlateauStartingOffset"]; } }
            /// <summary>
            /// PerformPurge sits with the result values, so it is read from ResultValues like the
            /// measured slopes.
            /// </summary>
            public DataResultValue PerformPurge { get { return data.ResultValues["PerformPurge"]; } }
        }

        /// <summary>
        /// Named signal lookups, the same three as in the other pressure test wrappers.
        /// </summary>
        public class PressureTestNanoCapSignals
        {
            private TestXmlData data;
            internal PressureTestNanoCapSignals(TestXmlData data)
            {
                this.data = data;
            }

            public DataSignal Pressure { get { return data.Signals["Pressure"]; } }
            public DataSignal Flow { get { return data.Signals["Flow"]; } }
            public DataSignal FlowDerivation { get { return data.Signals["FlowDerivation"]; } }
        }

        /// <summary>
        /// Holds the data reference but defines no step accessors.
        /// </summary>
        public class PressureTestNanoCapSteps
        {
            private TestXmlData data;
            internal PressureTestNanoCapSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
