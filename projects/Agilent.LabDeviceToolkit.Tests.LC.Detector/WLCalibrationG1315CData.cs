/*
 * Wraps a single TestXmlData instance in typed proxies so tests can read entries by property name
 * instead of string keys. The constructor keeps the instance and passes that same reference to a
 * test-value proxy, a result-value proxy and a step proxy. A value added to the underlying
 * collections is therefore visible through every proxy. Each getter performs a fresh keyed lookup
 * on every call and stores nothing itself. The literal string in each getter is the real key, and
 * it must match an entry name in the test data.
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
    public class WLCalibrationG1315CData
    {
        // Global test data instance.
        private TestXmlData data;

        // Test Values proxy class: Specific properties to access data.TestValues["..."]
        public WLCalibrationG1315CTestValues TestValues;
        /// <summary>
        /// Only UnattendedFlag is exposed. Any other test value must be read from data.TestValues
        /// directly, and this class does not allow that because its field is private.
        /// </summary>
        public class WLCalibrationG1315CTestValues
        {
            private TestXmlData data;
            internal WLCalibrationG1315CTestValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// Each read indexes data.TestValues again, so a change made to that entry between two
            /// reads shows up on the second read.
            /// </summary>
            public DataTestValue UnattendedFlag {
                get { return data.TestValues["UnattendedFlag"]; }
            }
        }

        // Result proxy class: Specific properties to access data.ResultValue["..."]
        public WLCalibrationG1315CResultValues ResultValues;
        /// <summary>
        /// Every property returns a DataResultValue from data.ResultValues. Flags, lamp values and
        /// deviations all share this one type, and the key alone tells them apart.
        /// </summary>
        public class WLCalibrationG1315CResultValues
        {
            private TestXmlData data;
            internal WLCalibrationG1315CResultValues(TestXmlData data)
            {
                this.data = data;
            }
            /// <summary>
            /// The Prev and current deviation keys are looked up independently. Reading one never
            /// reads or changes the other.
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
        public WLCalibrationG1315CSteps Steps;
        /// <summary>
        /// Declares no step properties, so it only carries the shared reference.
        /// </summary>
        public class WLCalibrationG1315CSteps
        {
            private TestXmlData data;
            internal WLCalibrationG1315CSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        
        // Class initialization
        internal WLCalibrationG1315CData(TestXmlData data)
        {
            this.data = data;

            // Runs after this.data is set, so every proxy receives the non-null instance.
            // Reversing the order would hand each proxy a null reference.
            TestValues = new WLCalibrationG1315CTestValues(this.data);
            ResultValues = new WLCalibrationG1315CResultValues(this.data);
            Steps = new WLCalibrationG1315CSteps(this.data);
        }
    }
}
