/*
 * Maps fixed string keys in one TestXmlData instance to typed properties for test code. The
 * constructor stores the instance and shares it with a test-value proxy, a result-value proxy and
 * a step proxy. Getters look up their key in the matching collection on every read.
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
    public class WLCalibrationG1362AData
    {
        // Global test data instance.
        private TestXmlData data;

        // Test Values proxy class: Specific properties to access data.TestValues["..."]
        public WLCalibrationG1362ATestValues TestValues;
        public class WLCalibrationG1362ATestValues
        {
            private TestXmlData data;
            internal WLCalibrationG1362ATestValues(TestXmlData data)
            {
                this.data = data;
            }
            public DataTestValue UnattendedFlag {
                get { return data.TestValues["UnattendedFlag"]; }
            }
        }

        // Result proxy class: Specific properties to access data.ResultValue["..."]
        public WLCalibrationG1362AResultValues ResultValues;
        /// <summary>
        /// LowLimit and HighLimit here are read from data.ResultValues as DataResultValue entries,
        /// not from a limits collection. No Limits proxy is built in this class.
        /// </summary>
        public class WLCalibrationG1362AResultValues
        {
            private TestXmlData data;
            internal WLCalibrationG1362AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Each getter, this one included, uses its literal key. Changing the string, not the
            /// property name, decides which result entry is returned.
            /// </summary>
            public DataResultValue ActnRIU {
                get { return data.ResultValues["ActnRIU"]; }
            }
            public DataResultValue LowLimit {
                get { return data.ResultValues["LowLimit"]; }
            }
            public DataResultValue HighLimit {
                get { return data.ResultValues["HighLimit"]; }
            }
            public DataResultValue CalibrationValue {
                get { return data.ResultValues["CalibrationValue"]; }
            }
            public DataResultValue ApplyWLCalibrationFlag {
                get { return data.ResultValues["ApplyWLCalibrationFlag"]; }
            }
        }

        // Step proxy class: Specific properties to access data.Steps["..."]
        public WLCalibrationG1362ASteps Steps;
        /// <summary>
        /// Keeps the shared reference but offers no step properties.
        /// </summary>
        public class WLCalibrationG1362ASteps
        {
            private TestXmlData data;
            internal WLCalibrationG1362ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        
        // Class initialization
        internal WLCalibrationG1362AData(TestXmlData data)
        {
            this.data = data;

            // Proxies are created after the reference is stored, so each one sees the same
            // non-null instance.
            TestValues = new WLCalibrationG1362ATestValues(this.data);
            ResultValues = new WLCalibrationG1362AResultValues(this.data);
            Steps = new WLCalibrationG1362ASteps(this.data);
        }
    }
}
