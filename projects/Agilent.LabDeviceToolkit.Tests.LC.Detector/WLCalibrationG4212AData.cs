/*
 * Lets test code read entries of one TestXmlData instance through typed properties instead of
 * string keys. The constructor stores the instance, then builds a test-value proxy, a result-value
 * proxy and a step proxy that all hold that same reference. Each getter indexes data.TestValues or
 * data.ResultValues with its literal key on every call and keeps nothing. Most of the result
 * properties fall into two groups, CellTag and LampTag, beside deviation, flag and lamp-type
 * entries. Every one of them is a DataResultValue, so dates, counts and text all arrive in the
 * same type and the caller reads them accordingly.
 */
using System.Xml.XPath;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.AWG.Automation;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.Common;
using Agilent.LabDeviceToolkit.LC.UIControls;
using Agilent.LabDeviceToolkit.LC.UIControls.Charts;
using Agilent.LabDeviceToolkit.Tests.LC.Detector;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    // ----- Test Data Class (generated file, do not modify) --
    public class WLCalibrationG4212AData
    {
        // Global test data instance.
        private TestXmlData data;

        // Test Values proxy class: Specific properties to access data.TestValues["..."]
        public WLCalibrationG4212ATestValues TestValues;
        /// <summary>
        /// Two test values are exposed here. Each is looked up by its own key in data.TestValues
        /// whenever it is read.
        /// </summary>
        public class WLCalibrationG4212ATestValues
        {
            private TestXmlData data;
            internal WLCalibrationG4212ATestValues(TestXmlData data)
            {
                this.data = data;
            }
            public DataTestValue UnattendedFlag {
                get { return data.TestValues["UnattendedFlag"]; }
            }
            /// <summary>
            /// Read from data.TestValues, not from the result values, so this entry is part of the
            /// test input rather than something written as a result.
            /// </summary>
            public DataTestValue DummyCellProductNo {
                get { return data.TestValues["DummyCellProductNo"]; }
            }
        }

        // Result proxy class: Specific properties to access data.ResultValue["..."]
        public WLCalibrationG4212AResultValues ResultValues;
        /// <summary>
        /// Large proxy over data.ResultValues. Adding a property here only adds a lookup; the key
        /// must still exist in the test data for the read to find anything.
        /// </summary>
        public class WLCalibrationG4212AResultValues
        {
            private TestXmlData data;
            internal WLCalibrationG4212AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Prev and current deviation values, and their Abs forms, are six distinct keys, each
            /// read on its own.
            /// </summary>
            public DataResultValue PrevAbsAlphaDev {
                get { return data.ResultValues["PrevAbsAlphaDev"]; }
            }
            public DataResultValue PrevAbsBetaDev {
                get { return data.ResultValues["PrevAbsBetaDev"]; }
            }
            public DataResultValue AlphaDev {
                get { return data.ResultValues["AlphaDev"]; }
            }
            public DataResultValue BetaDev {
                get { return data.ResultValues["BetaDev"]; }
            }
            public DataResultValue AbsAlphaDev {
                get { return data.ResultValues["AbsAlphaDev"]; }
            }
            public DataResultValue AbsBetaDev {
                get { return data.ResultValues["AbsBetaDev"]; }
            }
            public DataResultValue AlphaLine {
                get { return data.ResultValues["AlphaLine"]; }
            }
            public DataResultValue BetaLine {
                get { return data.ResultValues["BetaLine"]; }
            }
            public DataResultValue ApplyWLCalibrationFlag {
                get { return data.ResultValues["ApplyWLCalibrationFlag"]; }
            }
            public DataResultValue ActVis {
                get { return data.ResultValues["ActVis"]; }
            }
            public DataResultValue ActLamp {
                get { return data.ResultValues["ActLamp"]; }
            }
            /// <summary>
            /// This and the CellTag entries below are independent keys, so reading the flag does
            /// not load or check any tag value.
            /// </summary>
            public DataResultValue CellInsertedFlag {
                get { return data.ResultValues["CellInsertedFlag"]; }
            }
            public DataResultValue CellTagMonitoring {
                get { return data.ResultValues["CellTagMonitoring"]; }
            }
            public DataResultValue CellTagAvailable {
                get { return data.ResultValues["CellTagAvailable"]; }
            }
            public DataResultValue CellTagDescription {
                get { return data.ResultValues["CellTagDescription"]; }
            }
            public DataResultValue CellTagProductNo {
                get { return data.ResultValues["CellTagProductNo"]; }
            }
            public DataResultValue CellTagSerialNo {
                get { return data.ResultValues["CellTagSerialNo"]; }
            }
            /// <summary>
            /// Returned as a DataResultValue like every other entry here. No date parsing takes
            /// place in this class.
            /// </summary>
            public DataResultValue CellTagProductionDate {
                get { return data.ResultValues["CellTagProductionDate"]; }
            }
            public DataResultValue CellTagOperationalParameter {
                get { return data.ResultValues["CellTagOperationalParameter"]; }
            }
            public DataResultValue CellTagPathLength {
                get { return data.ResultValues["CellTagPathLength"]; }
            }
            public DataResultValue CellTagVolume {
                get { return data.ResultValues["CellTagVolume"]; }
            }
            public DataResultValue CellTagMaxPressure {
                get { return data.ResultValues["CellTagMaxPressure"]; }
            }
            public DataResultValue CellTagTestDate {
                get { return data.ResultValues["CellTagTestDate"]; }
            }
            /// <summary>
            /// CellName is its own key, separate from CellTagDescription and CellTagProductNo, so
            /// the two can hold different content.
            /// </summary>
            public DataResultValue CellName {
                get { return data.ResultValues["CellName"]; }
            }
            /// <summary>
            /// The LampTag entries mirror the cell tag set but use their own keys, among them
            /// MinLifetime, Ignitions and BurnTime, which have no cell counterpart.
            /// </summary>
            public DataResultValue LampTagMonitoring {
                get { return data.ResultValues["LampTagMonitoring"]; }
            }
            public DataResultValue LampTagAvailable {
                get { return data.ResultValues["LampTagAvailable"]; }
            }
            public DataResultValue LampTagProductNo {
                get { return data.ResultValues["LampTagProductNo"]; }
            }
            public DataResultValue LampTagSerialNo {
                get { return data.ResultValues["LampTagSerialNo"]; }
            }
            public DataResultValue LampTagProductionDate {
                get { return data.ResultValues["LampTagProductionDate"]; }
            }
            public DataResultValue LampTagOperationalParameter {
                get { return data.ResultValues["LampTagOperationalParameter"]; }
            }
            public DataResultValue LampTagMinLifetime {
                get { return data.ResultValues["LampTagMinLifetime"]; }
            }
            public DataResultValue LampTagIgnitions {
                get { return data.ResultValues["LampTagIgnitions"]; }
            }
            public DataResultValue LampTagBurnTime {
                get { return data.ResultValues["LampTagBurnTime"]; }
            }
            public DataResultValue LampTagTestDate {
                get { return data.ResultValues["LampTagTestDate"]; }
            }
            public DataResultValue LampTagTestValue {
                get { return data.ResultValues["LampTagTestValue"]; }
            }
            /// <summary>
            /// LampType and LampTypeReply are separate keys, so each must be read on its own.
            /// </summary>
            public DataResultValue LampType {
                get { return data.ResultValues["LampType"]; }
            }
            public DataResultValue LampTypeReply {
                get { return data.ResultValues["LampTypeReply"]; }
            }
        }

        // Step proxy class: Specific properties to access data.Steps["..."]
        public WLCalibrationG4212ASteps Steps;
        /// <summary>
        /// Declares no properties, so no step is exposed by name.
        /// </summary>
        public class WLCalibrationG4212ASteps
        {
            private TestXmlData data;
            internal WLCalibrationG4212ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        
        // Class initialization
        internal WLCalibrationG4212AData(TestXmlData data)
        {
            this.data = data;

            // The proxies are created only after this.data is assigned. Creating them first would
            // pass null, and every later property read would throw NullReferenceException.
            TestValues = new WLCalibrationG4212ATestValues(this.data);
            ResultValues = new WLCalibrationG4212AResultValues(this.data);
            Steps = new WLCalibrationG4212ASteps(this.data);
        }
    }
}
