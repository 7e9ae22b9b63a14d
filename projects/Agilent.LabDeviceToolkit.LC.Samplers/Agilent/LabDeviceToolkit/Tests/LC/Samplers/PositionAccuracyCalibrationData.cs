using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Samplers
{
    /// <summary>
    /// Class that has the data types and data
    /// </summary>
    public class PositionAccuracyCalibrationData
    {
        #region Result container class

        /// <summary>
        /// The test data this instance points to.
        /// </summary>
        private TestXmlData data;

        /// <summary>
        /// Provides access to some of the data
        /// </summary>
        public PositionAccuracyCalibrationTestValues TestValues;

        /// <summary>
        /// Provides access to some of the data
        /// </summary>
        public PositionAccuracyCalibrationLimits Limits;

        /// <summary>
        /// Provides access to some of the data
        /// </summary>
        public PositionAccuracyCalibrationResultValues ResultValues;

        /// <summary>
        /// Provides access to some of the data
        /// </summary>
        public PositionAccuracyCalibrationSteps Steps;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"><see cref="TestXmlData"/> that this should point to.</param>
        internal PositionAccuracyCalibrationData(TestXmlData data)
        {
            // data must be assigned first, because each of the four views below is built from
            // this.data.
            this.data = data;
            this.TestValues = new PositionAccuracyCalibrationData.PositionAccuracyCalibrationTestValues(this.data);
            this.Limits = new PositionAccuracyCalibrationData.PositionAccuracyCalibrationLimits(this.data);
            this.ResultValues = new PositionAccuracyCalibrationData.PositionAccuracyCalibrationResultValues(this.data);
            this.Steps = new PositionAccuracyCalibrationData.PositionAccuracyCalibrationSteps(this.data);
        }

        /// <summary>
        /// Convenience class that points to the data residing in the test.
        /// </summary>
        public class PositionAccuracyCalibrationTestValues
        {
            private TestXmlData data;

            /// <summary>
            /// This holds the test data but exposes no values yet. New members would read through
            /// data, the same way the other views do.
            /// </summary>
            internal PositionAccuracyCalibrationTestValues(TestXmlData data)
            {
                this.data = data;
            }
        }

        /// <summary>
        /// Convenience class that points to the data residing in the data class.
        /// </summary>
        public class PositionAccuracyCalibrationLimits
        {
            private TestXmlData data;

            /// <summary>
            /// This holds the same test data as the other three views.
            /// </summary>
            internal PositionAccuracyCalibrationLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// MyLimit limit
            /// </summary>
            public DataLimit MyLimit
            {
                get
                {
                    // The string key must match the limit's name in the test data exactly.
                    // Renaming the property does not rename the key.
                    return this.data.Limits["MyLimit"];
                }
            }
        }

        /// <summary>
        /// Exposes 13 result values: CorrValPlate{n}PosA1{axis} for plates 1 to 4 and axes X, Y and
        /// Z, plus Temperature. Each getter looks the value up again on every read and caches
        /// nothing. Each key string equals its property name, so change both together.
        /// </summary>
        public class PositionAccuracyCalibrationResultValues
        {
            private TestXmlData data;

            internal PositionAccuracyCalibrationResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Key "CorrValPlate1PosA1X" is plate 1, position A1, X. The other keys follow the same
            /// pattern.
            /// </summary>
            public DataResultValue CorrValPlate1PosA1X
            {
                get { return data.ResultValues["CorrValPlate1PosA1X"]; }
            }

            public DataResultValue CorrValPlate1PosA1Y
            {
                get { return data.ResultValues["CorrValPlate1PosA1Y"]; }
            }

            public DataResultValue CorrValPlate1PosA1Z
            {
                get { return data.ResultValues["CorrValPlate1PosA1Z"]; }
            }

            public DataResultValue CorrValPlate2PosA1X
            {
                get { return data.ResultValues["CorrValPlate2PosA1X"]; }
            }

            public DataResultValue CorrValPlate2PosA1Y
            {
                get { return data.ResultValues["CorrValPlate2PosA1Y"]; }
            }

            public DataResultValue CorrValPlate2PosA1Z
            {
                get { return data.ResultValues["CorrValPlate2PosA1Z"]; }
            }

            public DataResultValue CorrValPlate3PosA1X
            {
                get { return data.ResultValues["CorrValPlate3PosA1X"]; }
            }

            public DataResultValue CorrValPlate3PosA1Y
            {
                get { return data.ResultValues["CorrValPlate3PosA1Y"]; }
            }

            public DataResultValue CorrValPlate3PosA1Z
            {
                get { return data.ResultValues["CorrValPlate3PosA1Z"]; }
            }

            public DataResultValue CorrValPlate4PosA1X
            {
                get { return data.ResultValues["CorrValPlate4PosA1X"]; }
            }

            public DataResultValue CorrValPlate4PosA1Y
            {
                get { return data.ResultValues["CorrValPlate4PosA1Y"]; }
            }

            public DataResultValue CorrValPlate4PosA1Z
            {
                get { return data.ResultValues["CorrValPlate4PosA1Z"]; }
            }

            public DataResultValue Temperature
            {
                get { return data.ResultValues["Temperature"]; }
            }

        }

        /// <summary>
        /// Convenience class that points to the data residing in the data class.
        /// </summary>
        public class PositionAccuracyCalibrationSteps
        {
            private TestXmlData data;

            /// <summary>
            /// This holds the data but exposes no steps yet.
            /// </summary>
            internal PositionAccuracyCalibrationSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
        #endregion

    }
}
