/*
 * Gives named access to the stored data of one quick noise test on top of a TestXmlData instance.
 * The constructor keeps the instance and creates five section objects that share it. Each property
 * in a section performs one string-keyed lookup in the corresponding collection of that instance
 * whenever it is read. Compared with the G1315C wrapper, this one exposes three more test values,
 * a single signal, and a larger set of result values covering cell and lamp tag entries. The Steps
 * section again exposes nothing.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class QuickNoiseTestG4212AData
    {
        /// <summary>
        /// Read only while building the sections; afterwards each section reaches the data through
        /// its own copy of this reference.
        /// </summary>
        private TestXmlData data;

        public QuickNoiseTestG4212ATestValues TestValues;

        public QuickNoiseTestG4212ALimits Limits;

        public QuickNoiseTestG4212AResultValues ResultValues;

        public QuickNoiseTestG4212ASignals Signals;

        public QuickNoiseTestG4212ASteps Steps;

        /// <summary>
        /// No null check: passing null succeeds here and fails later, on the first property read in
        /// any section.
        /// </summary>
        internal QuickNoiseTestG4212AData(TestXmlData data)
        {
            // Has to come before the section constructors, which all receive this.data; moving it
            // after them would give every section a null reference.
            this.data = data;
            this.TestValues = new QuickNoiseTestG4212ATestValues(this.data);
            this.Limits = new QuickNoiseTestG4212ALimits(this.data);
            this.ResultValues = new QuickNoiseTestG4212AResultValues(this.data);
            this.Signals = new QuickNoiseTestG4212ASignals(this.data);
            this.Steps = new QuickNoiseTestG4212ASteps(this.data);
        }

        public class QuickNoiseTestG4212ATestValues
        {
            private TestXmlData data;

            internal QuickNoiseTestG4212ATestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Same key as UnattendedFlag in the other test wrappers, so all of them read an entry
            /// stored under one name.
            /// </summary>
            public DataTestValue UnattendedFlag
            {
                get { return this.data.TestValues["UnattendedFlag"]; }
            }

            public DataTestValue DummyCellProductNo
            {
                get { return this.data.TestValues["DummyCellProductNo"]; }
            }

            /// <summary>
            /// The A and B keys are read independently; the wrapper does not combine or compare
            /// them with DummyCellProductNo.
            /// </summary>
            public DataTestValue SupportedCellProductNoA
            {
                get { return this.data.TestValues["SupportedCellProductNoA"]; }
            }

            public DataTestValue SupportedCellProductNoB
            {
                get { return this.data.TestValues["SupportedCellProductNoB"]; }
            }
        }

        public class QuickNoiseTestG4212ALimits
        {
            private TestXmlData data;

            internal QuickNoiseTestG4212ALimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Both limits use the same key names as the G1315C and G1315A wrappers.
            /// </summary>
            public DataLimit NoiseTestLimit
            {
                get { return this.data.Limits["NoiseTestLimit"]; }
            }

            public DataLimit LampOnTimeLimit
            {
                get { return this.data.Limits["LampOnTimeLimit"]; }
            }
        }

        public class QuickNoiseTestG4212AResultValues
        {
            private TestXmlData data;

            internal QuickNoiseTestG4212AResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Only UV lamp times are exposed here; unlike the G1315C wrapper there are no Vis lamp
            /// or Vis noise result keys.
            /// </summary>
            public DataResultValue UVLampTotalTime
            {
                get { return this.data.ResultValues["UVLampTotalTime"]; }
            }

            public DataResultValue MaxUVLampTotalTime
            {
                get { return this.data.ResultValues["MaxUVLampTotalTime"]; }
            }

            public DataResultValue UVLampOnTime
            {
                get { return this.data.ResultValues["UVLampOnTime"]; }
            }

            public DataResultValue NoiseTest_UV_Signal_Noise
            {
                get { return this.data.ResultValues["NoiseTest_UV_Signal_Noise"]; }
            }

            /// <summary>
            /// Cell status is read from CellInsertedFlag here, where the G1315C wrapper reads
            /// CellRemovedFlag instead.
            /// </summary>
            public DataResultValue CellInsertedFlag
            {
                get { return this.data.ResultValues["CellInsertedFlag"]; }
            }

            /// <summary>
            /// The cell tag properties from here through CellTagTestDate each look up their own
            /// key. Reading all of them performs one indexer call per property, and this class does
            /// not group them.
            /// </summary>
            public DataResultValue CellTagMonitoring
            {
                get { return this.data.ResultValues["CellTagMonitoring"]; }
            }

            public DataResultValue CellTagAvailable
            {
                get { return this.data.ResultValues["CellTagAvailable"]; }
            }

            public DataResultValue CellTagDescription
            {
                get { return this.data.ResultValues["CellTagDescription"]; }
            }

            public DataResultValue CellTagProductNo
            {
                get { return this.data.ResultValues["CellTagProductNo"]; }
            }

            public DataResultValue CellTagSerialNo
            {
                get { return this.data.ResultValues["CellTagSerialNo"]; }
            }

            public DataResultValue CellTagProductionDate
            {
                get { return this.data.ResultValues["CellTagProductionDate"]; }
            }

            public DataResultValue CellTagOperationalParameter
            {
                get { return this.data.ResultValues["CellTagOperationalParameter"]; }
            }

            public DataResultValue CellTagPathLength
            {
                get { return this.data.ResultValues["CellTagPathLength"]; }
            }

            public DataResultValue CellTagVolume
            {
                get { return this.data.ResultValues["CellTagVolume"]; }
            }

            public DataResultValue CellTagMaxPressure
            {
                get { return this.data.ResultValues["CellTagMaxPressure"]; }
            }

            public DataResultValue CellTagTestDate
            {
                get { return this.data.ResultValues["CellTagTestDate"]; }
            }

            /// <summary>
            /// CellName is a separate key from the tag entries above it and is read independently.
            /// </summary>
            public DataResultValue CellName
            {
                get { return this.data.ResultValues["CellName"]; }
            }

            /// <summary>
            /// The lamp tag block follows the cell tag pattern but not its keys. It has no
            /// description, path length, volume or pressure entries, and adds lifetime, ignition,
            /// burn time and test value entries.
            /// </summary>
            public DataResultValue LampTagMonitoring
            {
                get { return this.data.ResultValues["LampTagMonitoring"]; }
            }

            public DataResultValue LampTagAvailable
            {
                get { return this.data.ResultValues["LampTagAvailable"]; }
            }

            public DataResultValue LampTagProductNo
            {
                get { return this.data.ResultValues["LampTagProductNo"]; }
            }

            public DataResultValue LampTagSerialNo
            {
                get { return this.data.ResultValues["LampTagSerialNo"]; }
            }

            public DataResultValue LampTagProductionDate
            {
                get { return this.data.ResultValues["LampTagProductionDate"]; }
            }

            public DataResultValue LampTagOperationalParameter
            {
                get { return this.data.ResultValues["LampTagOperationalParameter"]; }
            }

            public DataResultValue LampTagMinLifetime
            {
                get { return this.data.ResultValues["LampTagMinLifetime"]; }
            }

            public DataResultValue LampTagIgnitions
            {
                get { return this.data.ResultValues["LampTagIgnitions"]; }
            }

            public DataResultValue LampTagBurnTime
            {
                get { return this.data.ResultValues["LampTagBurnTime"]; }
            }

            public DataResultValue LampTagTestDate
            {
                get { return this.data.ResultValues["LampTagTestDate"]; }
            }

            public DataResultValue LampTagTestValue
            {
                get { return this.data.ResultValues["LampTagTestValue"]; }
            }

            /// <summary>
            /// LampType and LampTypeReply are two distinct keys; the wrapper returns each as stored
            /// without relating one to the other.
            /// </summary>
            public DataResultValue LampType
            {
                get { return this.data.ResultValues["LampType"]; }
            }

            public DataResultValue LampTypeReply
            {
                get { return this.data.ResultValues["LampTypeReply"]; }
            }
        }

        public class QuickNoiseTestG4212ASignals
        {
            private TestXmlData data;

            internal QuickNoiseTestG4212ASignals(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The only signal key this test exposes, shared by name with the other two wrappers.
            /// </summary>
            public DataSignal NoiseTest_UV_Signal
            {
                get { return this.data.Signals["NoiseTest_UV_Signal"]; }
            }
        }

        /// <summary>
        /// Stores the shared reference but declares no properties, so it provides no entries to
        /// callers.
        /// </summary>
        public class QuickNoiseTestG4212ASteps
        {
            private TestXmlData data;

            internal QuickNoiseTestG4212ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
