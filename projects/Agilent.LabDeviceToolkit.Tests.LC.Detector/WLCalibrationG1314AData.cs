/*
 * Gives named access to a TestXmlData object for the G1314A wavelength calibration through four
 * nested accessors. The internal constructor creates them around the same reference: test values,
 * limits, result values and steps, with no signals. Every property reads its entry by string key
 * at the moment it is accessed, so nothing is cached.
 */
namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class WLCalibrationG1314AData
    {
        private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

        public class WLCalibrationG1314ATestValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// The only test-value key, read from data.TestValues on each access.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataTestValue UnattendedFlag { get { return data.TestValues["UnattendedFlag"]; } }

            internal WLCalibrationG1314ATestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class WLCalibrationG1314ALimits
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// CALR is the one limit key, and its name is used exactly as stored in data.Limits.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataLimit CALR { get { return data.Limits["CALR"]; } }

            internal WLCalibrationG1314ALimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        public class WLCalibrationG1314AResultValues
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            /// <summary>
            /// Every result key below is read from data.ResultValues when its property is accessed.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue TimeToWaitBeforeCalibration { get { return data.ResultValues["TimeToWaitBeforeCalibration"]; } }

            /// <summary>
            /// Three Prev-prefixed keys pair with the unprefixed WLGap0, WLGap6 and WLGapMax below.
            /// Each of the six is a separate entry looked up by its own key.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PrevWLGap0 { get { return data.ResultValues["PrevWLGap0"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PrevWLGap6 { get { return data.ResultValues["PrevWLGap6"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PrevWLGapMax { get { return data.ResultValues["PrevWLGapMax"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue WLGap0 { get { return data.ResultValues["WLGap0"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue WLGap6 { get { return data.ResultValues["WLGap6"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue WLGapMax { get { return data.ResultValues["WLGapMax"]; } }

            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActLamp { get { return data.ResultValues["ActLamp"]; } }

            /// <summary>
            /// ApplyWLCalibrationFlag is a distinct key; reading it does not touch any of the gap
            /// entries.
            /// </summary>
            public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ApplyWLCalibrationFlag { get { return data.ResultValues["ApplyWLCalibrationFlag"]; } }

            internal WLCalibrationG1314AResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// Keeps the shared reference but defines no readable members.
        /// </summary>
        public class WLCalibrationG1314ASteps
        {
            private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

            internal WLCalibrationG1314ASteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
            {
                this.data = data;
            }
        }


        /// <summary>
        /// Stores data before building the four accessors so that each of them is handed the same
        /// object. The argument is not checked, so a null value surfaces only on the first property
        /// read.
        /// </summary>
        internal WLCalibrationG1314AData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
        {
            this.data = data;
            TestValues = new WLCalibrationG1314AData.WLCalibrationG1314ATestValues(this.data);
            Limits = new WLCalibrationG1314AData.WLCalibrationG1314ALimits(this.data);
            ResultValues = new WLCalibrationG1314AData.WLCalibrationG1314AResultValues(this.data);
            Steps = new WLCalibrationG1314AData.WLCalibrationG1314ASteps(this.data);
        }


        /// <summary>
        /// Public fields written once by the constructor and otherwise left to callers.
        /// </summary>
        public WLCalibrationG1314AData.WLCalibrationG1314ATestValues TestValues;

        public WLCalibrationG1314AData.WLCalibrationG1314ALimits Limits;

        public WLCalibrationG1314AData.WLCalibrationG1314AResultValues ResultValues;

        public WLCalibrationG1314AData.WLCalibrationG1314ASteps Steps;
    }
}
