/*
 * Gives named access to tables stored in one TestXmlData instance. The constructor keeps that
 * instance and shares it with a table proxy and a step proxy. Each table getter indexes
 * data.Tables by a fixed key on every read.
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
    public class WLCalibrationHistoryG1321AData
    {
        // Global test data instance.
        private TestXmlData data;

        // Table proxy class: Specific properties to access data.Tables["..."]
        public WLCalibrationHistoryG1321ATables Tables;
        /// <summary>
        /// Three keys: WLCalib, WLCalib1 and WLCalib2. Each is a separate entry, so reading one
        /// never loads the others.
        /// </summary>
        public class WLCalibrationHistoryG1321ATables
        {
            private TestXmlData data;
            internal WLCalibrationHistoryG1321ATables(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// DataTable resolves through the imported namespaces; System.Data is not imported
            /// here, so it is not that library's table type unless one of those namespaces supplies
            /// it.
            /// </summary>
            public DataTable WLCalib {
                get { return data.Tables["WLCalib"]; }
            }
            public DataTable WLCalib1 {
                get { return data.Tables["WLCalib1"]; }
            }
            public DataTable WLCalib2 {
                get { return data.Tables["WLCalib2"]; }
            }
        }
        // Step proxy class: Specific properties to access data.Steps["..."]
        public WLCalibrationHistoryG1321ASteps Steps;
        public class WLCalibrationHistoryG1321ASteps
        {
            private TestXmlData data;
            internal WLCalibrationHistoryG1321ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        
        // Class initialization
        internal WLCalibrationHistoryG1321AData(TestXmlData data)
        {
            this.data = data;

            // The proxies are created after the assignment above, so both hold the stored,
            // non-null instance.
            Tables = new WLCalibrationHistoryG1321ATables(this.data);
            Steps = new WLCalibrationHistoryG1321ASteps(this.data);
        }
    }
}
