/*
 * Gives typed, named access to the result values of a test's XML data. The outer class holds the
 * data and builds one nested accessor that shares the same data. Each accessor property looks its
 * value up by a fixed key in the data's ResultValues on every read. Nothing is cached, so a value
 * changed in the data shows on the next read.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Typed access to the result values of the transport alignment procedure (WPSTransportAlignment),
    /// by the names its procedure definition gives them.
    /// </summary>
    public class WPSTransportAlignmentData
    {
        private TestXmlData data;

        /// <summary>
        /// Set only by the constructor, but it is a public field, so callers can replace it.
        /// </summary>
        public WPSTransportAlignmentResultValues ResultValues;

        internal WPSTransportAlignmentData(TestXmlData data)
        {
            this.data = data;
            this.ResultValues = new WPSTransportAlignmentResultValues(this.data);

            // This check runs last, after ResultValues has been assigned, so it gets a fully built
            // object.
            LC_EnhancedProcedure.CheckGeneratedDataClass(this);
        }

        public class WPSTransportAlignmentResultValues
        {
            private TestXmlData data;

            internal WPSTransportAlignmentResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Each key must match the name exactly as it is stored in the data's result values.
            /// </summary>
            public DataResultValue CurrentAlignX { get { return this.data.ResultValues["CurrentAlignX"]; } }
            public DataResultValue CurrentAlignY { get { return this.data.ResultValues["CurrentAlignY"]; } }
            public DataResultValue CurrentAlignTheta { get { return this.data.ResultValues["CurrentAlignTheta"]; } }
            public DataResultValue PreviousAlignX { get { return this.data.ResultValues["PreviousAlignX"]; } }
            public DataResultValue PreviousAlignY { get { return this.data.ResultValues["PreviousAlignY"]; } }
            public DataResultValue PreviousAlignTheta { get { return this.data.ResultValues["PreviousAlignTheta"]; } }
            public DataResultValue BeforeCalibrationValues { get { return this.data.ResultValues["BeforeCalibrationValues"]; } }
            public DataResultValue AfterCalibrationValues { get { return this.data.ResultValues["AfterCalibrationValues"]; } }
        }
    }
}
