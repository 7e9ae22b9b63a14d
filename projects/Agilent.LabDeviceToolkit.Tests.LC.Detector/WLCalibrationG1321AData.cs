/*
 * Exposes one TestXmlData instance through four typed proxies: test values, limits, result values
 * and steps. The constructor stores the instance and hands that same reference to each proxy, so
 * all of them read one shared store. Getters index data.TestValues, data.Limits or
 * data.ResultValues with a fixed string key each time they are read and keep no copy. Limits come
 * back as DataLimit objects from their own collection, separate from the DataResultValue entries,
 * so a limit and a result never collide even if they have the same name.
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
    public class WLCalibrationG1321AData
    {
        // Global test data instance.
        private TestXmlData data;

        // Test Values proxy class: Specific properties to access data.TestValues["..."]
        public WLCalibrationG1321ATestValues TestValues;
        public class WLCalibrationG1321ATestValues
        {
            private TestXmlData data;
            internal WLCalibrationG1321ATestValues(TestXmlData data)
            {
                this.data = data;
            }
            public DataTestValue UnattendedFlag {
                get { return data.TestValues["UnattendedFlag"]; }
            }
        }

        // Limits proxy class: Specific properties to access data.Limits["..."]
        public WLCalibrationG1321ALimits Limits;
        /// <summary>
        /// Proxy over data.Limits with two keys. It holds the shared reference, like the other
        /// proxies, and is created in the constructor between the test-value and result-value
        /// proxies.
        /// </summary>
        public class WLCalibrationG1321ALimits
        {
            private TestXmlData data;
            internal WLCalibrationG1321ALimits(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Indexes data.Limits with "WLCalibrationExLimit" on every read. The Em limit below is
            /// a separate key, so each must exist in the test data to be found.
            /// </summary>
            public DataLimit WLCalibrationExLimit {
                get { return data.Limits["WLCalibrationExLimit"]; }
            }
            public DataLimit WLCalibrationEmLimit {
                get { return data.Limits["WLCalibrationEmLimit"]; }
            }
        }

        // Result proxy class: Specific properties to access data.ResultValue["..."]
        public WLCalibrationG1321AResultValues ResultValues;
        /// <summary>
        /// Result entries come in pairs: a Prev key and a current key for Ex and for Em. Each
        /// property reads only its own key.
        /// </summary>
        public class WLCalibrationG1321AResultValues
        {
            private TestXmlData data;
            internal WLCalibrationG1321AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            public DataResultValue PrevWCALEx {
                get { return data.ResultValues["PrevWCALEx"]; }
            }
            public DataResultValue PrevWCALEm {
                get { return data.ResultValues["PrevWCALEm"]; }
            }
            public DataResultValue WCALEx {
                get { return data.ResultValues["WCALEx"]; }
            }
            public DataResultValue WCALEm {
                get { return data.ResultValues["WCALEm"]; }
            }
            public DataResultValue ActLamp {
                get { return data.ResultValues["ActLamp"]; }
            }
            public DataResultValue ApplyWLCalibrationFlag {
                get { return data.ResultValues["ApplyWLCalibrationFlag"]; }
            }
            /// <summary>
            /// A flag like the others, returned as a DataResultValue and not as a bool.
            /// Interpreting its content is up to the caller.
            /// </summary>
            public DataResultValue CalibSampleInsertedFlag {
                get { return data.ResultValues["CalibSampleInsertedFlag"]; }
            }
        }

        // Step proxy class: Specific properties to access data.Steps["..."]
        public WLCalibrationG1321ASteps Steps;
        /// <summary>
        /// Declares no properties, so this proxy gives no named access to any step.
        /// </summary>
        public class WLCalibrationG1321ASteps
        {
            private TestXmlData data;
            internal WLCalibrationG1321ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        
        // Class initialization
        internal WLCalibrationG1321AData(TestXmlData data)
        {
            this.data = data;

            // The four proxies are built only after this.data is assigned; otherwise each would
            // hold null and fail on its first lookup.
            TestValues = new WLCalibrationG1321ATestValues(this.data);
            Limits = new WLCalibrationG1321ALimits(this.data);
            ResultValues = new WLCalibrationG1321AResultValues(this.data);
            Steps = new WLCalibrationG1321ASteps(this.data);
        }
    }
}
