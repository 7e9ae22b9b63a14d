/*
 * Gives test code named, typed access to entries of one TestXmlData instance. The constructor
 * stores that instance and wraps the same reference in a test-value proxy, a result-value proxy
 * and a step proxy, so all three read from one shared store. Each proxy property is a getter that
 * indexes its collection with a fixed string key on every read. No value is cached, so a read
 * returns what the collection holds at that moment. Only the key string decides which entry comes
 * back: renaming a property changes nothing, while editing its string changes the lookup.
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
    public class WLCalibrationG1315AData
    {
        // Global test data instance.
        private TestXmlData data;

        // Test Values proxy class: Specific properties to access data.TestValues["..."]
        public WLCalibrationG1315ATestValues TestValues;
        /// <summary>
        /// The type is public so callers can use it through the TestValues field, but its
        /// constructor is internal, so only code in this assembly can create instances.
        /// </summary>
        public class WLCalibrationG1315ATestValues
        {
            private TestXmlData data;
            internal WLCalibrationG1315ATestValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Returns whatever data.TestValues yields for "UnattendedFlag"; what happens when that
            /// key is absent is decided by the indexer, not here.
            /// </summary>
            public DataTestValue UnattendedFlag {
                get { return data.TestValues["UnattendedFlag"]; }
            }
        }

        // Result proxy class: Specific properties to access data.ResultValue["..."]
        public WLCalibrationG1315AResultValues ResultValues;
        public class WLCalibrationG1315AResultValues
        {
            private TestXmlData data;
            internal WLCalibrationG1315AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Previous and current deviations are separate keys, so comparing them means two
            /// independent reads from the same result collection.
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
            public DataResultValue CellRemovedFlag {
                get { return data.ResultValues["CellRemovedFlag"]; }
            }
        }

        // Step proxy class: Specific properties to access data.Steps["..."]
        public WLCalibrationG1315ASteps Steps;
        /// <summary>
        /// Holds the shared reference but declares no properties, so no step can be reached by name
        /// through this proxy.
        /// </summary>
        public class WLCalibrationG1315ASteps
        {
            private TestXmlData data;
            internal WLCalibrationG1315ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        
        // Class initialization
        internal WLCalibrationG1315AData(TestXmlData data)
        {
            this.data = data;

            // These constructions must follow the assignment above. A proxy built first would
            // capture a null reference and throw NullReferenceException on its first property
            // read.
            TestValues = new WLCalibrationG1315ATestValues(this.data);
            ResultValues = new WLCalibrationG1315AResultValues(this.data);
            Steps = new WLCalibrationG1315ASteps(this.data);
        }
    }
}
