/*
 * Wraps one TestXmlData instance in typed proxies for test values, limits, result values and
 * steps. The constructor stores the instance and gives the same reference to each proxy, so they
 * all read one shared store. Each getter performs a keyed lookup in data.TestValues, data.Limits
 * or data.ResultValues on every read and caches nothing. The literal key inside each getter, not
 * the property name, selects the entry.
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
    public class WLCalibrationG4284AData
    {
        // Global test data instance.
        private TestXmlData data;

        // Test Values proxy class: Specific properties to access data.TestValues["..."]
        public WLCalibrationG4284ATestValues TestValues;
        public class WLCalibrationG4284ATestValues
        {
            private TestXmlData data;
            internal WLCalibrationG4284ATestValues(TestXmlData data)
            {
                this.data = data;
            }
            public DataTestValue UnattendedFlag {
                get { return data.TestValues["UnattendedFlag"]; }
            }
        }

        // Limits proxy class: Specific properties to access data.Limits["..."]
        public WLCalibrationG4284ALimits Limits;
        /// <summary>
        /// Exposes a single limit. Its key "CALR" is used as it stands, and the property name
        /// matches it exactly.
        /// </summary>
        public class WLCalibrationG4284ALimits
        {
            private TestXmlData data;
            internal WLCalibrationG4284ALimits(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Returns the DataLimit stored under "CALR" in data.Limits, a collection separate from
            /// the result values.
            /// </summary>
            public DataLimit CALR {
                get { return data.Limits["CALR"]; }
            }
        }

        // Result proxy class: Specific properties to access data.ResultValue["..."]
        public WLCalibrationG4284AResultValues ResultValues;
        /// <summary>
        /// Holds a timing entry and then Prev and current WLGap values for 0, 6 and Max, each read
        /// by its own key.
        /// </summary>
        public class WLCalibrationG4284AResultValues
        {
            private TestXmlData data;
            internal WLCalibrationG4284AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Kept among the result values, not the test values, so it is read from
            /// data.ResultValues like the gap entries below it.
            /// </summary>
            public DataResultValue TimeToWaitBeforeCalibration {
                get { return data.ResultValues["TimeToWaitBeforeCalibration"]; }
            }
            /// <summary>
            /// The three Prev keys and the three current keys are six independent lookups. Reading
            /// one pair member never touches the other.
            /// </summary>
            public DataResultValue PrevWLGap0 {
                get { return data.ResultValues["PrevWLGap0"]; }
            }
            public DataResultValue PrevWLGap6 {
                get { return data.ResultValues["PrevWLGap6"]; }
            }
            public DataResultValue PrevWLGapMax {
                get { return data.ResultValues["PrevWLGapMax"]; }
            }
            public DataResultValue WLGap0 {
                get { return data.ResultValues["WLGap0"]; }
            }
            public DataResultValue WLGap6 {
                get { return data.ResultValues["WLGap6"]; }
            }
            public DataResultValue WLGapMax {
                get { return data.ResultValues["WLGapMax"]; }
            }
            public DataResultValue ApplyWLCalibrationFlag {
                get { return data.ResultValues["ApplyWLCalibrationFlag"]; }
            }
            public DataResultValue ActLamp {
                get { return data.ResultValues["ActLamp"]; }
            }
        }

        // Step proxy class: Specific properties to access data.Steps["..."]
        public WLCalibrationG4284ASteps Steps;
        /// <summary>
        /// No properties are declared, so this proxy only carries the shared reference.
        /// </summary>
        public class WLCalibrationG4284ASteps
        {
            private TestXmlData data;
            internal WLCalibrationG4284ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        
        // Class initialization
        internal WLCalibrationG4284AData(TestXmlData data)
        {
            this.data = data;

            // Runs after this.data is set, so all four proxies receive the same non-null instance.
            // In the reverse order each would hold null.
            TestValues = new WLCalibrationG4284ATestValues(this.data);
            Limits = new WLCalibrationG4284ALimits(this.data);
            ResultValues = new WLCalibrationG4284AResultValues(this.data);
            Steps = new WLCalibrationG4284ASteps(this.data);
        }
    }
}
