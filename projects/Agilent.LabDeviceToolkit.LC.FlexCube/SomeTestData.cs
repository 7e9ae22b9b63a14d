using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.FlexCube
{
    /// <summary>
    /// Groups typed views over one TestXmlData; each view shares the same instance, so values read
    /// through any of them reflect whatever that object holds at the time of the read, not a copy
    /// taken at construction.
    /// </summary>
    public class SomeTestData
    {
        private TestXmlData data;

        public SomeTestTestValues TestValues;
        public SomeTestLimits Limits;
        public SomeTestResultValues ResultValues;
        public SomeTestSignals Signals;
        public SomeTestSteps Steps;

        internal SomeTestData(TestXmlData data)
        {
            // The same reference is handed to every view below, so all five always read from one
            // loaded test.
            this.data = data;

            // Views are created eagerly and hold no state of their own besides the shared data, so
            // creation order does not matter.
            TestValues = new SomeTestTestValues(this.data);
            Limits = new SomeTestLimits(this.data);
            ResultValues = new SomeTestResultValues(this.data);
            Signals = new SomeTestSignals(this.data);
            // Steps is created even though it exposes no entries, keeping the set of views the
            // same shape as the other groups.
            Steps = new SomeTestSteps(this.data);
        }

        /// <summary>
        /// Input values set before the test runs; each property reads its entry by a fixed key on
        /// every access.
        /// </summary>
        public class SomeTestTestValues
        {
            private TestXmlData data;

            internal SomeTestTestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// 	                One of the calibration points set in the diagram.
            /// </summary>
            public DataTestValue FirstCalTemperature
            {
                // The key must match the entry name in the loaded data exactly; a renamed or
                // absent entry surfaces here at read time, not when the view is built.
                get
                {
                    return data.TestValues["FirstCalTemperature"];
                }
            }

            /// <summary>
            /// 	                One of the calibration points set in the diagram.
            /// </summary>
            public DataTestValue SecondCalTemperature
            {
                get
                {
                    return data.TestValues["SecondCalTemperature"];
                }
            }

            /// <summary>
            /// 	                Maximum time to wait until measured temperature from lower temperature limit to upper temperature limit.
            /// </summary>
            public DataTestValue ReachTemperatureTimeout
            {
                // Read on each access rather than cached, so a value replaced in the data is seen
                // by the next read.
                get
                {
                    return data.TestValues["ReachTemperatureTimeout"];
                }
            }

        }

        /// <summary>
        /// Limits the test results are judged against, looked up in the Limits collection rather
        /// than TestValues, so a key with the same name elsewhere is not picked up.
        /// </summary>
        public class SomeTestLimits
        {
            private TestXmlData data;

            internal SomeTestLimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// 	                Maximum Temperature
            /// </summary>
            public DataLimit MaximumTemperature
            {
                get
                {
                    return data.Limits["MaximumTemperature"];
                }
            }

            /// <summary>
            /// 	                Operation range around the set temperature.
            /// </summary>
            public DataLimit TemperatureRange
            {
                // Returned as a single DataLimit; how the range is applied around the set
                // temperature is left to the caller.
                get
                {
                    return data.Limits["TemperatureRange"];
                }
            }

        }

        /// <summary>
        /// Values produced by the test run; reading one before the run has filled it returns
        /// whatever the data holds for that key.
        /// </summary>
        public class SomeTestResultValues
        {
            private TestXmlData data;

            internal SomeTestResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// 	                Pressure of the Pump Inlet at the end of the diagram.
            /// </summary>
            public DataResultValue ResValPressure
            {
                get
                {
                    // Keys here are the literal property names, so renaming a property does not
                    // rename its key; both must change together.
                    return data.ResultValues["ResValPressure"];
                }
            }

            /// <summary>
            /// 	                Temperature of Heat Exchanger after a delay or after convergence of FirstCalTemperature.
            /// </summary>
            public DataResultValue ResValFirstCalTemperature
            {
                get
                {
                    return data.ResultValues["ResValFirstCalTemperature"];
                }
            }

            /// <summary>
            /// 	                Temperature of Heat Exchanger after a delay or after convergence of SecondCalTemperature.
            /// </summary>
            public DataResultValue ResValSecondCalTemperature
            {
                get
                {
                    return data.ResultValues["ResValSecondCalTemperature"];
                }
            }

            /// <summary>
            /// 	                Actual temperatue for low temperature at left side of heatexchanger.
            /// </summary>
            public DataResultValue LeftHeatExchangerMeasuredTemperature
            {
                get
                {
                    // Left and right entries are separate keys; swapping the two strings would
                    // silently mix up the sides.
                    return data.ResultValues["LeftHeatExchangerMeasuredTemperature"];
                }
            }

            /// <summary>
            /// 	                Actual temperatue for low temperature at right side of heatexchanger.
            /// </summary>
            public DataResultValue RightHeatExchangerMeasuredTemperature
            {
                get
                {
                    return data.ResultValues["RightHeatExchangerMeasuredTemperature"];
                }
            }

            /// <summary>
            /// 	                Temperature result logged from FlexCube DadC.
            /// </summary>
            public DataResultValue Temperature
            {
                get
                {
                    // Temperature has no "Left" suffix yet pairs with TemperatureRight; the key
                    // stays "Temperature" as written.
                    return data.ResultValues["Temperature"];
                }
            }

            /// <summary>
            /// 	                Temperature result logged from FlexCube DadC right of HeatExchange.
            /// </summary>
            public DataResultValue TemperatureRight
            {
                get
                {
                    return data.ResultValues["TemperatureRight"];
                }
            }

            /// <summary>
            /// 	                Actual temperature low result LowTemperature.
            /// </summary>
            public DataResultValue ActTempLowLeft
            {
                get
                {
                    // The Act/Meas and Low/High and Left/Right names form eight distinct keys;
                    // each property must keep its own exact string.
                    return data.ResultValues["ActTempLowLeft"];
                }
            }

            /// <summary>
            /// 	                Actual temperature low result LowTemperature right.
            /// </summary>
            public DataResultValue ActTempLowRight
            {
                get
                {
                    return data.ResultValues["ActTempLowRight"];
                }
            }

            /// <summary>
            /// 	                Actual temperature high result HighTemperature.
            /// </summary>
            public DataResultValue ActTempHighLeft
            {
                get
                {
                    return data.ResultValues["ActTempHighLeft"];
                }
            }

            /// <summary>
            /// 	                Actual temperature high result HighTemperature right.
            /// </summary>
            public DataResultValue ActTempHighRight
            {
                get
                {
                    return data.ResultValues["ActTempHighRight"];
                }
            }

            /// <summary>
            /// 	                Measured temperature low result LowTemperature.
            /// </summary>
            public DataResultValue MeasTempLowLeft
            {
                get
                {
                    return data.ResultValues["MeasTempLowLeft"];
                }
            }

            /// <summary>
            /// 	                Measured temperature low result LowTemperature right.
            /// </summary>
            public DataResultValue MeasTempLowRight
            {
                get
                {
                    return data.ResultValues["MeasTempLowRight"];
                }
            }

            /// <summary>
            /// 	                Measured temperature high result HighTemperature.
            /// </summary>
            public DataResultValue MeasTempHighLeft
            {
                get
                {
                    return data.ResultValues["MeasTempHighLeft"];
                }
            }

            /// <summary>
            /// 	                Measured temperature high result HighTemperature right.
            /// </summary>
            public DataResultValue MeasTempHighRight
            {
                get
                {
                    return data.ResultValues["MeasTempHighRight"];
                }
            }

        }

        /// <summary>
        /// Signals recorded during the test, read from the Signals collection by fixed key.
        /// </summary>
        public class SomeTestSignals
        {
            private TestXmlData data;

            internal SomeTestSignals(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// 	                Synchronization signal from different instruments.
            /// </summary>
            public DataSignal BTMLSignal
            {
                get
                {
                    return data.Signals["BTMLSignal"];
                }
            }

        }

        /// <summary>
        /// Holds only the shared data and exposes no step entries.
        /// </summary>
        public class SomeTestSteps
        {
            private TestXmlData data;

            internal SomeTestSteps(TestXmlData data)
            {
                this.data = data;
            }

        }

    }
}
