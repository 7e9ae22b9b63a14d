/*
 * Gives tests named, typed access to the entries of one TestXmlData object for a G1315C self test.
 * The outer constructor stores that object and passes the same reference to five nested group
 * classes: test values, limits, result values, signals and steps. Each group property is a getter
 * that indexes one of the data object's collections with a string key spelled exactly like the
 * property name. The groups keep no values of their own, so every read goes to the collection as
 * it is at that moment.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    /// <summary>
    /// Root object through which a test reaches the five groups. Every group is built from the
    /// single data reference this instance holds.
    /// </summary>
    public class SelfTestG1315CData
    {
        /// <summary>
        /// Only the constructor assigns this field, so the outer object and all five groups always
        /// read from the same TestXmlData instance.
        /// </summary>
        private TestXmlData data;
        /// <summary>
        /// Filled once by the constructor and never reassigned in this class. After construction,
        /// each of these five fields refers to a live view over the shared data object.
        /// </summary>
        public SelfTestG1315CTestValues TestValues;
        public SelfTestG1315CLimits Limits;
        public SelfTestG1315CResultValues ResultValues;
        public SelfTestG1315CSignals Signals;
        public SelfTestG1315CSteps Steps;

        /// <summary>
        /// Internal, so only code in the same assembly can create this object. The order of the
        /// five group constructions does not matter, because each group only stores the reference
        /// and reads nothing until a property is read. The data argument is not checked. A null is
        /// stored and only fails, with a NullReferenceException, when a group getter first
        /// dereferences it.
        /// </summary>
        internal SelfTestG1315CData(TestXmlData data)
        {
            this.data = data;
            TestValues = new SelfTestG1315CTestValues(this.data);
            Limits = new SelfTestG1315CLimits(this.data);
            ResultValues = new SelfTestG1315CResultValues(this.data);
            Signals = new SelfTestG1315CSignals(this.data);
            Steps = new SelfTestG1315CSteps(this.data);
        }

        /// <summary>
        /// Reads the data object's TestValues collection and returns DataTestValue entries, five in
        /// all.
        /// </summary>
        public class SelfTestG1315CTestValues
        {
            private TestXmlData data;

            internal SelfTestG1315CTestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// The key is a string literal, so renaming the property leaves the looked-up entry
            /// unchanged, and changing the literal changes which entry is read.
            /// </summary>
            public DataTestValue UnattendedFlag
            {
                get { return data.TestValues["UnattendedFlag"]; }
            }

            /// <summary>
            /// The four slit factors use keys numbered 1 to 4. Each getter is an independent lookup
            /// and none is derived from another.
            /// </summary>
            public DataTestValue SlitTestFactor1
            {
                get { return data.TestValues["SlitTestFactor1"]; }
            }

            public DataTestValue SlitTestFactor2
            {
                get { return data.TestValues["SlitTestFactor2"]; }
            }

            public DataTestValue SlitTestFactor3
            {
                get { return data.TestValues["SlitTestFactor3"]; }
            }

            public DataTestValue SlitTestFactor4
            {
                get { return data.TestValues["SlitTestFactor4"]; }
            }
        }

        /// <summary>
        /// Reads the data object's Limits collection and returns DataLimit entries, sixteen in all.
        /// </summary>
        public class SelfTestG1315CLimits
        {
            private TestXmlData data;

            internal SelfTestG1315CLimits(TestXmlData data)
            {
                this.data = data;
            }

            public DataLimit FilterTestLimit
            {
                get { return data.Limits["FilterTestLimit"]; }
            }

            public DataLimit SlitTestLimit
            {
                get { return data.Limits["SlitTestLimit"]; }
            }

            public DataLimit DarkCurrentTestLimit
            {
                get { return data.Limits["DarkCurrentTestLimit"]; }
            }

            /// <summary>
            /// There are four minimum intensity limits but only three maximum ones. The
            /// result-value group mirrors the same 4/3 split, so a new Max4 needs both a getter
            /// here and a matching entry in the data.
            /// </summary>
            public DataLimit IntensityTestMin1Limit
            {
                get { return data.Limits["IntensityTestMin1Limit"]; }
            }

            public DataLimit IntensityTestMin2Limit
            {
                get { return data.Limits["IntensityTestMin2Limit"]; }
            }

            public DataLimit IntensityTestMin3Limit
            {
                get { return data.Limits["IntensityTestMin3Limit"]; }
            }

            public DataLimit IntensityTestMin4Limit
            {
                get { return data.Limits["IntensityTestMin4Limit"]; }
            }

            public DataLimit IntensityTestMax1Limit
            {
                get { return data.Limits["IntensityTestMax1Limit"]; }
            }

            public DataLimit IntensityTestMax2Limit
            {
                get { return data.Limits["IntensityTestMax2Limit"]; }
            }

            public DataLimit IntensityTestMax3Limit
            {
                get { return data.Limits["IntensityTestMax3Limit"]; }
            }

            /// <summary>
            /// The A and B calibration limits are two separate keys. Nothing in this view combines
            /// them.
            /// </summary>
            public DataLimit WLCalibrationALimit
            {
                get { return data.Limits["WLCalibrationALimit"]; }
            }

            public DataLimit WLCalibrationBLimit
            {
                get { return data.Limits["WLCalibrationBLimit"]; }
            }

            public DataLimit HolmiumOxideTestLimit
            {
                get { return data.Limits["HolmiumOxideTestLimit"]; }
            }

            public DataLimit SpectralFlatnessTestLimit
            {
                get { return data.Limits["SpectralFlatnessTestLimit"]; }
            }

            public DataLimit NoiseTestLimit
            {
                get { return data.Limits["NoiseTestLimit"]; }
            }

            public DataLimit LampOnTimeLimit
            {
                get { return data.Limits["LampOnTimeLimit"]; }
            }
        }

        /// <summary>
        /// Reads the data object's ResultValues collection and returns DataResultValue entries. It
        /// is the largest group and is wrapped in a region.
        /// </summary>
        public class SelfTestG1315CResultValues
        {
            private TestXmlData data;

            internal SelfTestG1315CResultValues(TestXmlData data)
            {
                this.data = data;
            }

            #region ResultValues
            /// <summary>
            /// Both keys are read directly, with no default when an entry is absent. What a missing
            /// key does depends on the collection's indexer.
            /// </summary>
            public DataResultValue ActVis
            {
                get { return data.ResultValues["ActVis"]; }
            }

            public DataResultValue ActLamp
            {
                get { return data.ResultValues["ActLamp"]; }
            }

            public DataResultValue FilterTestResult
            {
                get { return data.ResultValues["FilterTestResult"]; }
            }

            /// <summary>
            /// The unnumbered SlitTestResult is its own key, separate from the numbered 1 to 4
            /// results below. Its value is not computed from them here.
            /// </summary>
            public DataResultValue SlitTestResult
            {
                get { return data.ResultValues["SlitTestResult"]; }
            }

            public DataResultValue SlitTestResult1
            {
                get { return data.ResultValues["SlitTestResult1"]; }
            }

            public DataResultValue SlitTestResult2
            {
                get { return data.ResultValues["SlitTestResult2"]; }
            }

            public DataResultValue SlitTestResult3
            {
                get { return data.ResultValues["SlitTestResult3"]; }
            }

            public DataResultValue SlitTestResult4
            {
                get { return data.ResultValues["SlitTestResult4"]; }
            }

            /// <summary>
            /// Average, minimum, maximum, slope, intercept and MSE are six stored results read one
            /// key at a time. This view performs no fitting or arithmetic on them.
            /// </summary>
            public DataResultValue DarkCurrentAvg
            {
                get { return data.ResultValues["DarkCurrentAvg"]; }
            }

            public DataResultValue DarkCurrentMin
            {
                get { return data.ResultValues["DarkCurrentMin"]; }
            }

            public DataResultValue DarkCurrentMax
            {
                get { return data.ResultValues["DarkCurrentMax"]; }
            }

            public DataResultValue DarkCurrentSlope
            {
                get { return data.ResultValues["DarkCurrentSlope"]; }
            }

            public DataResultValue DarkCurrentIntercept
            {
                get { return data.ResultValues["DarkCurrentIntercept"]; }
            }

            public DataResultValue DarkCurrentMSE
            {
                get { return data.ResultValues["DarkCurrentMSE"]; }
            }

            public DataResultValue SpecIntegral
            {
                get { return data.ResultValues["SpecIntegral"]; }
            }

            public DataResultValue UVIntegral
            {
                get { return data.ResultValues["UVIntegral"]; }
            }

            /// <summary>
            /// The result names match the intensity limit names without the Limit suffix, for
            /// example IntensityTestMin1 and IntensityTestMin1Limit. This lets a test pair a result
            /// with its limit by name.
            /// </summary>
            public DataResultValue IntensityTestMin1
            {
                get { return data.ResultValues["IntensityTestMin1"]; }
            }

            public DataResultValue IntensityTestMin2
            {
                get { return data.ResultValues["IntensityTestMin2"]; }
            }

            public DataResultValue IntensityTestMin3
            {
                get { return data.ResultValues["IntensityTestMin3"]; }
            }

            public DataResultValue IntensityTestMin4
            {
                get { return data.ResultValues["IntensityTestMin4"]; }
            }

            public DataResultValue IntensityTestMax1
            {
                get { return data.ResultValues["IntensityTestMax1"]; }
            }

            public DataResultValue IntensityTestMax2
            {
                get { return data.ResultValues["IntensityTestMax2"]; }
            }

            public DataResultValue IntensityTestMax3
            {
                get { return data.ResultValues["IntensityTestMax3"]; }
            }

            /// <summary>
            /// The previous absolute deviations, the signed deviations, the absolute deviations and
            /// the line values are all separate entries. Any link between them lies in the stored
            /// data, not in these getters.
            /// </summary>
            public DataResultValue PrevAbsAlphaDev
            {
                get { return data.ResultValues["PrevAbsAlphaDev"]; }
            }

            public DataResultValue PrevAbsBetaDev
            {
                get { return data.ResultValues["PrevAbsBetaDev"]; }
            }

            public DataResultValue AlphaDev
            {
                get { return data.ResultValues["AlphaDev"]; }
            }

            public DataResultValue BetaDev
            {
                get { return data.ResultValues["BetaDev"]; }
            }

            public DataResultValue AbsAlphaDev
            {
                get { return data.ResultValues["AbsAlphaDev"]; }
            }

            public DataResultValue AbsBetaDev
            {
                get { return data.ResultValues["AbsBetaDev"]; }
            }

            public DataResultValue AlphaLine
            {
                get { return data.ResultValues["AlphaLine"]; }
            }

            public DataResultValue BetaLine
            {
                get { return data.ResultValues["BetaLine"]; }
            }

            /// <summary>
            /// Four numbered holmium deviations, read by keys 1 to 4.
            /// </summary>
            public DataResultValue HolmiumDev1
            {
                get { return data.ResultValues["HolmiumDev1"]; }
            }

            public DataResultValue HolmiumDev2
            {
                get { return data.ResultValues["HolmiumDev2"]; }
            }

            public DataResultValue HolmiumDev3
            {
                get { return data.ResultValues["HolmiumDev3"]; }
            }

            public DataResultValue HolmiumDev4
            {
                get { return data.ResultValues["HolmiumDev4"]; }
            }

            public DataResultValue ScanTestReply
            {
                get { return data.ResultValues["ScanTestReply"]; }
            }

            public DataResultValue SpectralFlatnessTestResult
            {
                get { return data.ResultValues["SpectralFlatnessTestResult"]; }
            }

            /// <summary>
            /// Total and maximum total times are separate entries for each lamp. No comparison or
            /// ratio is computed here.
            /// </summary>
            public DataResultValue UVLampTotalTime
            {
                get { return data.ResultValues["UVLampTotalTime"]; }
            }

            public DataResultValue MaxUVLampTotalTime
            {
                get { return data.ResultValues["MaxUVLampTotalTime"]; }
            }

            public DataResultValue VisLampTotalTime
            {
                get { return data.ResultValues["VisLampTotalTime"]; }
            }

            public DataResultValue MaxVisLampTotalTime
            {
                get { return data.ResultValues["MaxVisLampTotalTime"]; }
            }

            public DataResultValue UVLampOnTime
            {
                get { return data.ResultValues["UVLampOnTime"]; }
            }

            public DataResultValue VisLampOnTime
            {
                get { return data.ResultValues["VisLampOnTime"]; }
            }

            /// <summary>
            /// The key keeps the underscores exactly as written, so it must match the stored entry
            /// name character for character.
            /// </summary>
            public DataResultValue NoiseTest_UV_Signal_Noise
            {
                get { return data.ResultValues["NoiseTest_UV_Signal_Noise"]; }
            }

            public DataResultValue NoiseTest_Vis_Signal_Noise
            {
                get { return data.ResultValues["NoiseTest_Vis_Signal_Noise"]; }
            }

            /// <summary>
            /// Read as a DataResultValue like every other result, even though its name suggests a
            /// flag.
            /// </summary>
            public DataResultValue CellRemovedFlag
            {
                get { return data.ResultValues["CellRemovedFlag"]; }
            }

            #endregion

        }

        /// <summary>
        /// Reads the data object's Signals collection and returns DataSignal entries, fourteen in
        /// all, inside an unnamed region.
        /// </summary>
        public class SelfTestG1315CSignals
        {
            private TestXmlData data;

            internal SelfTestG1315CSignals(TestXmlData data)
            {
                this.data = data;
            }

            #region

            public DataSignal FilterTestSpectrum
            {
                get { return data.Signals["FilterTestSpectrum"]; }
            }

            public DataSignal FilterTestSignal
            {
                get { return data.Signals["FilterTestSignal"]; }
            }

            /// <summary>
            /// Three slit signals whose keys end in 300, 600 and 800. The number is part of the key
            /// text, and nothing in this view parses it as a value.
            /// </summary>
            public DataSignal SlitSignal300
            {
                get { return data.Signals["SlitSignal300"]; }
            }

            public DataSignal SlitSignal600
            {
                get { return data.Signals["SlitSignal600"]; }
            }

            public DataSignal SlitSignal800
            {
                get { return data.Signals["SlitSignal800"]; }
            }

            public DataSignal DarkCurrentSpectrum
            {
                get { return data.Signals["DarkCurrentSpectrum"]; }
            }

            /// <summary>
            /// The key is spelled InsityTestSpectrum, identical to the property name. Correcting
            /// the spelling of only one of the two would read a different entry.
            /// </summary>
            public DataSignal InsityTestSpectrum
            {
                get { return data.Signals["InsityTestSpectrum"]; }
            }

            /// <summary>
            /// Four interpolated signals whose keys end in 361, 418, 453 and 536. Each is a plain
            /// lookup by that full name.
            /// </summary>
            public DataSignal Interpolated361
            {
                get { return data.Signals["Interpolated361"]; }
            }

            public DataSignal Interpolated418
            {
                get { return data.Signals["Interpolated418"]; }
            }

            public DataSignal Interpolated453
            {
                get { return data.Signals["Interpolated453"]; }
            }

            public DataSignal Interpolated536
            {
                get { return data.Signals["Interpolated536"]; }
            }

            public DataSignal ScanTestSpectrum
            {
                get { return data.Signals["ScanTestSpectrum"]; }
            }

            /// <summary>
            /// These two signals carry the same base names as the noise result values, which have a
            /// _Noise suffix. That lets a test find a signal and its result by name.
            /// </summary>
            public DataSignal NoiseTest_UV_Signal
            {
                get { return data.Signals["NoiseTest_UV_Signal"]; }
            }

            public DataSignal NoiseTest_Vis_Signal
            {
                get { return data.Signals["NoiseTest_Vis_Signal"]; }
            }
            #endregion
        }

        /// <summary>
        /// Holds the shared data reference but exposes no properties. The outer Steps field is
        /// still non-null after construction.
        /// </summary>
        public class SelfTestG1315CSteps
        {
            private TestXmlData data;

            /// <summary>
            /// Like the other group constructors, it only stores the reference and does not
            /// validate it.
            /// </summary>
            internal SelfTestG1315CSteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
