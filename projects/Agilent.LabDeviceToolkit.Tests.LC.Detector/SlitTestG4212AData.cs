/*
 * Gives typed, named access to the entries of one shared TestXmlData object for the G4212A slit
 * test. The internal constructor takes that object and hands the same value to five nested
 * accessor classes, which it exposes as public fields grouped by kind: test values, limits, result
 * values, signals and steps. Each accessor property does a fresh string-keyed lookup into the
 * matching collection of the shared object on every read. Nothing is cached, so any change to the
 * underlying collections shows up at once through every accessor.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    /// <summary>
    /// Callers reach entries through the five fields; for example, Limits.SlitTestLimitB resolves
    /// to data.Limits["SlitTestLimitB"]. The constructor is internal, so instances come only from
    /// code in this assembly or one granted internal access.
    /// </summary>
    public class SlitTestG4212AData
    {
        /// <summary>
        /// Shared source object. The constructor passes this same field to each nested accessor, so
        /// all five read from it.
        /// </summary>
        private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

        /// <summary>
        /// View over data.TestValues. Each property maps a C# name to the string key of one entry,
        /// and the key string, not the property name, decides which entry is returned.
        /// </summary>
        public class SlitTestG4212ATestValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// The getter runs on each access. If data is null, this throws a
            /// NullReferenceException here rather than at construction, because no constructor
            /// checks its argument.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue UnattendedFlag { get { return data.TestValues["UnattendedFlag"]; } }

            /// <summary>
            /// The product-number keys use the same Dummy, A and B labels as the factor keys below.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue DummyCellProductNo { get { return data.TestValues["DummyCellProductNo"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SupportedCellProductNoA { get { return data.TestValues["SupportedCellProductNoA"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SupportedCellProductNoB { get { return data.TestValues["SupportedCellProductNoB"]; } }

            /// <summary>
            /// Twelve factor keys follow, numbered 1 to 4 for each of the Dummy, A and B sets. For
            /// example, SlitTestFactor3B reads data.TestValues["SlitTestFactor3B"]. Adding a fifth
            /// factor needs both a new property and a matching key string.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor1Dummy { get { return data.TestValues["SlitTestFactor1Dummy"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor2Dummy { get { return data.TestValues["SlitTestFactor2Dummy"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor3Dummy { get { return data.TestValues["SlitTestFactor3Dummy"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor4Dummy { get { return data.TestValues["SlitTestFactor4Dummy"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor1A { get { return data.TestValues["SlitTestFactor1A"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor2A { get { return data.TestValues["SlitTestFactor2A"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor3A { get { return data.TestValues["SlitTestFactor3A"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor4A { get { return data.TestValues["SlitTestFactor4A"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor1B { get { return data.TestValues["SlitTestFactor1B"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor2B { get { return data.TestValues["SlitTestFactor2B"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor3B { get { return data.TestValues["SlitTestFactor3B"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue SlitTestFactor4B { get { return data.TestValues["SlitTestFactor4B"]; } }

            /// <summary>
            /// Internal, so only code in this assembly creates it. It stores the reference without
            /// validation.
            /// </summary>
            internal SlitTestG4212ATestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// Two limit keys are exposed, SlitTestLimit and SlitTestLimitB, and both are read from
        /// data.Limits rather than data.TestValues.
        /// </summary>
        public class SlitTestG4212ALimits
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            public Agilent.LabDeviceToolkit.LC.Data.DataLimit SlitTestLimit { get { return data.Limits["SlitTestLimit"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataLimit SlitTestLimitB { get { return data.Limits["SlitTestLimitB"]; } }

            internal SlitTestG4212ALimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// The largest accessor group, all read from data.ResultValues. It covers an unlabelled
        /// SlitTestResult plus numbered results 1 to 4, general keys such as ActVis, ActLamp and
        /// Reply, two cell flags, and the CellTag and LampTag families.
        /// </summary>
        public class SlitTestG4212AResultValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SlitTestResult { get { return data.ResultValues["SlitTestResult"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SlitTestResult1 { get { return data.ResultValues["SlitTestResult1"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SlitTestResult2 { get { return data.ResultValues["SlitTestResult2"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SlitTestResult3 { get { return data.ResultValues["SlitTestResult3"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SlitTestResult4 { get { return data.ResultValues["SlitTestResult4"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActVis { get { return data.ResultValues["ActVis"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActLamp { get { return data.ResultValues["ActLamp"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue Reply { get { return data.ResultValues["Reply"]; } }

            /// <summary>
            /// CellRemovedFlag and CellInsertedFlag are separate keys, so each resolves to its own
            /// entry.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellRemovedFlag { get { return data.ResultValues["CellRemovedFlag"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellInsertedFlag { get { return data.ResultValues["CellInsertedFlag"]; } }

            /// <summary>
            /// CellTag keys, from CellTagMonitoring to CellTagTestDate, form one prefixed family of
            /// eleven entries. CellName below sits outside that prefix.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagMonitoring { get { return data.ResultValues["CellTagMonitoring"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagAvailable { get { return data.ResultValues["CellTagAvailable"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagDescription { get { return data.ResultValues["CellTagDescription"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagProductNo { get { return data.ResultValues["CellTagProductNo"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagSerialNo { get { return data.ResultValues["CellTagSerialNo"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagProductionDate { get { return data.ResultValues["CellTagProductionDate"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagOperationalParameter { get { return data.ResultValues["CellTagOperationalParameter"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagPathLength { get { return data.ResultValues["CellTagPathLength"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagVolume { get { return data.ResultValues["CellTagVolume"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagMaxPressure { get { return data.ResultValues["CellTagMaxPressure"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellTagTestDate { get { return data.ResultValues["CellTagTestDate"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue CellName { get { return data.ResultValues["CellName"]; } }

            /// <summary>
            /// LampTag keys run from LampTagMonitoring to LampTagTestValue, eleven entries in all.
            /// LampType and LampTypeReply after them are separate keys without the prefix.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagMonitoring { get { return data.ResultValues["LampTagMonitoring"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagAvailable { get { return data.ResultValues["LampTagAvailable"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagProductNo { get { return data.ResultValues["LampTagProductNo"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagSerialNo { get { return data.ResultValues["LampTagSerialNo"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagProductionDate { get { return data.ResultValues["LampTagProductionDate"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagOperationalParameter { get { return data.ResultValues["LampTagOperationalParameter"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagMinLifetime { get { return data.ResultValues["LampTagMinLifetime"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagIgnitions { get { return data.ResultValues["LampTagIgnitions"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagBurnTime { get { return data.ResultValues["LampTagBurnTime"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagTestDate { get { return data.ResultValues["LampTagTestDate"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTagTestValue { get { return data.ResultValues["LampTagTestValue"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampType { get { return data.ResultValues["LampType"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue LampTypeReply { get { return data.ResultValues["LampTypeReply"]; } }

            internal SlitTestG4212AResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// Signal accessors read data.Signals and return DataSignal objects rather than the value
        /// types used by the other groups. The three keys differ only by their numeric suffix.
        /// </summary>
        public class SlitTestG4212ASignals
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal SlitSignal300 { get { return data.Signals["SlitSignal300"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal SlitSignal600 { get { return data.Signals["SlitSignal600"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataSignal SlitSignal800 { get { return data.Signals["SlitSignal800"]; } }

            internal SlitTestG4212ASignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// Keeps the shared reference like the other accessors but defines no properties, so Steps
        /// offers callers nothing to read beyond the object itself.
        /// </summary>
        public class SlitTestG4212ASteps
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            internal SlitTestG4212ASteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }


        /// <summary>
        /// Builds all five accessors eagerly, so every public field is non-null once construction
        /// returns, even when data is null. The accessors then fail only when a property is read.
        /// </summary>
        internal SlitTestG4212AData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
        {
            // Assigning this.data first matters: the five calls below pass this.data, and moving
            // this line after them would give every accessor a null reference.
            this.data = data;
            TestValues = new SlitTestG4212AData.SlitTestG4212ATestValues(this.data);
            Limits = new SlitTestG4212AData.SlitTestG4212ALimits(this.data);
            ResultValues = new SlitTestG4212AData.SlitTestG4212AResultValues(this.data);
            Signals = new SlitTestG4212AData.SlitTestG4212ASignals(this.data);
            Steps = new SlitTestG4212AData.SlitTestG4212ASteps(this.data);
        }


        /// <summary>
        /// Public, writable fields set once by the constructor. Reassigning one changes only that
        /// field; the other four keep reading the original data.
        /// </summary>
        public SlitTestG4212AData.SlitTestG4212ATestValues TestValues;

        public SlitTestG4212AData.SlitTestG4212ALimits Limits;

        public SlitTestG4212AData.SlitTestG4212AResultValues ResultValues;

        public SlitTestG4212AData.SlitTestG4212ASignals Signals;

        public SlitTestG4212AData.SlitTestG4212ASteps Steps;
    }
}
