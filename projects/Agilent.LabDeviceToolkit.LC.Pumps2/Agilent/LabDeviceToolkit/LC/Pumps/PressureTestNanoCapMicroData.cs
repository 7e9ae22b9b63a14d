/*
 * Wraps the NanoCapMicro pressure test's XML data in typed groups for test values, limits, result
 * values, signals and steps. All groups share one TestXmlData reference and look each entry up by
 * key on every read. It differs from the ramp and plateau wrappers here: it exposes pressure
 * observation inputs, one flow-average limit and a FlowAverage result instead of slope and plateau
 * entries.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    using System.Xml.Serialization;
    using Agilent.LabDeviceToolkit.Xml;
    using Agilent.LabDeviceToolkit.LC.Data;

    public class PressureTestNanoCapMicroData
    {
        /// <summary>
        /// The single data source for all five groups.
        /// </summary>
        private TestXmlData data;
        public PressureTestNanoCapMicroTestValues TestValues;
        public PressureTestNanoCapMicroLimits Limits;
        public PressureTestNanoCapMicroResultValues ResultValues;
        public PressureTestNanoCapMicroSignals Signals;
        public PressureTestNanoCapMicroSteps Steps;

        /// <summary>
        /// Internal; creates every group from the same reference.
        /// </summary>
        internal PressureTestNanoCapMicroData(TestXmlData data)
        {
            this.data = data;
            TestValues = new PressureTestNanoCapMicroTestValues(this.data);
            Limits = new PressureTestNanoCapMicroLimits(this.data);
            ResultValues = new PressureTestNanoCapMicroResultValues(this.data);
            Signals = new PressureTestNanoCapMicroSignals(this.data);
            Steps = new PressureTestNanoCapMicroSteps(this.data);
            
        }

        /// <summary>
        /// The test inputs here are the channel prompt and the two pressure observation entries,
        /// not ramp or plateau counts.
        /// </summary>
        public class PressureTestNanoCapMicroTestValues
        {
            private TestXmlData data;
                        internal PressureTestNanoCapMicroTestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The getter returns whatever the TestValues indexer gives for this key.
            /// </summary>
            public DataTestValue TestChannelSelectionDialogPrompt { get { return data.TestValues["TestChannelSelectionDialogPrompt"]; } }
            public DataTestValue PressureObservationValue { get { return data.TestValues["PressureObservationValue"]; } }
            public DataTestValue PressureObservationTime { get { return data.TestValues["PressureObservationTime"]; } }
        }

        /// <summary>
        /// Holds only one limit accessor.
        /// </summary>
        public class PressureTestNanoCapMicroLimits
        {
            private TestXmlData data;
            internal PressureTestNanoCapMicroLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The limit key and the related result key differ in name here (MAX_FLOW_AVERAGE and
            /// FlowAverage), so they cannot be matched by key text.
            /// </summary>
            public DataLimit MAX_FLOW_AVERAGE { get { return data.Limits["MAX_FLOW_AVERAGE"]; } }
        }

        /// <summary>
        /// Results include FlowAverage; the slope and plateau results of the other wrappers are
        /// absent.
        /// </summary>
        public class PressureTestNanoCapMicroResultValues
        {
            private TestXmlData data;
            internal PressureTestNanoCapMicroResultValues(TestXmlData data)
            {
                this.data = data;
            }

            public DataResultValue MODULETYPE { get { return data.ResultValues["MODULETYPE"]; } }
            public DataResultValue PUMPSTATE { get { return data.ResultValues["PUMPSTATE"]; } }
            public DataResultValue PlateauStartingOffset { get { return data.ResultValues["PlateauStartingOffset"]; } }
            public DataResultValue FlowAverage { get { return data.ResultValues["FlowAverage"]; } }
        }

        /// <summary>
        /// The same three named signals as the other pressure test wrappers.
        /// </summary>
        public class PressureTestNanoCapMicroSignals
        {
            private TestXmlData data;
            internal PressureTestNanoCapMicroSignals(TestXmlData data)
            {
                this.data = data;
            }

            public DataSignal Pressure { get { return data.Signals["Pressure"]; } }
            public DataSignal Flow { get { return data.Signals["Flow"]; } }
            public DataSignal FlowDerivation { get { return data.Signals["FlowDerivation"]; } }
        }

        /// <summary>
        /// Keeps the data reference only.
        /// </summary>
        public class PressureTestNanoCapMicroSteps
        {
            private TestXmlData data;
            internal PressureTestNanoCapMicroSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
