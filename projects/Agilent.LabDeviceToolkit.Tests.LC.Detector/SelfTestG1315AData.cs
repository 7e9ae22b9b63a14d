/*
 * Exposes the stored data of a self-test as named properties over one TestXmlData instance. The
 * constructor saves the instance and builds five section objects that all share it. Every section
 * property does a single string-keyed lookup, with no caching, in the matching collection
 * (TestValues, Limits, ResultValues or Signals) each time it is read. Many keys come in numbered
 * series, so the suffix digits are part of the key and must match the stored names exactly. The
 * last block of lamp, noise and cell entries uses the same keys as the G1315C quick noise wrapper,
 * and Steps exposes nothing.
 */
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    public class SelfTestG1315AData
    {
        /// <summary>
        /// Passed to every section and not read again by the outer class after construction.
        /// </summary>
        private TestXmlData data;

        /// <summary>
        /// Public writable fields; reassigning one replaces only that section while the others keep
        /// the original data reference.
        /// </summary>
        public SelfTestG1315ATestValues TestValues;

        public SelfTestG1315ALimits Limits;

        public SelfTestG1315AResultValues ResultValues;

        public SelfTestG1315ASignals Signals;

        public SelfTestG1315ASteps Steps;

        /// <summary>
        /// Internal constructor with no null check; a null argument is accepted and only fails when
        /// a section property dereferences it.
        /// </summary>
        internal SelfTestG1315AData(TestXmlData data)
        {
            // Set before the sections are created because each section constructor receives
            // this.data; the reverse order would pass null to all five.
            this.data = data;
            this.TestValues = new SelfTestG1315ATestValues(this.data);
            this.Limits = new SelfTestG1315ALimits(this.data);
            this.ResultValues = new SelfTestG1315AResultValues(this.data);
            this.Signals = new SelfTestG1315ASignals(this.data);
            this.Steps = new SelfTestG1315ASteps(this.data);
        }

        public class SelfTestG1315ATestValues
        {
            private TestXmlData data;

            internal SelfTestG1315ATestValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// UnattendedFlag uses the same key in all three wrappers, so one stored name serves
            /// each of them.
            /// </summary>
            public DataTestValue UnattendedFlag
            {
                get { return this.data.TestValues["UnattendedFlag"]; }
            }

            /// <summary>
            /// Four numbered factors sit beside a single SlitTestLimit key in the Limits section.
            /// This class holds each as a separate entry and does no arithmetic with them.
            /// </summary>
            public DataTestValue SlitTestFactor1
            {
                get { return this.data.TestValues["SlitTestFactor1"]; }
            }

            public DataTestValue SlitTestFactor2
            {
                get { return this.data.TestValues["SlitTestFactor2"]; }
            }

            public DataTestValue SlitTestFactor3
            {
                get { return this.data.TestValues["SlitTestFactor3"]; }
            }

            public DataTestValue SlitTestFactor4
            {
                get { return this.data.TestValues["SlitTestFactor4"]; }
            }
        }

        public class SelfTestG1315ALimits
        {
            private TestXmlData data;

            internal SelfTestG1315ALimits(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Each limit property returns the stored DataLimit object as is; nothing in this class
            /// compares a result against it.
            /// </summary>
            public DataLimit FilterTestLimit
            {
                get { return this.data.Limits["FilterTestLimit"]; }
            }

            public DataLimit SlitTestLimit
            {
                get { return this.data.Limits["SlitTestLimit"]; }
            }

            public DataLimit DarkCurrentTestLimit
            {
                get { return this.data.Limits["DarkCurrentTestLimit"]; }
            }

            /// <summary>
            /// Minimum limits use four numbered keys and maximum limits three. Each has a
            /// ResultValues property of the same name without the Limit suffix, for example
            /// IntensityTestMin4Limit and IntensityTestMin4.
            /// </summary>
            public DataLimit IntensityTestMin1Limit
            {
                get { return this.data.Limits["IntensityTestMin1Limit"]; }
            }

            public DataLimit IntensityTestMin2Limit
            {
                get { return this.data.Limits["IntensityTestMin2Limit"]; }
            }

            public DataLimit IntensityTestMin3Limit
            {
                get { return this.data.Limits["IntensityTestMin3Limit"]; }
            }

            public DataLimit IntensityTestMin4Limit
            {
                get { return this.data.Limits["IntensityTestMin4Limit"]; }
            }

            public DataLimit IntensityTestMax1Limit
            {
                get { return this.data.Limits["IntensityTestMax1Limit"]; }
            }

            public DataLimit IntensityTestMax2Limit
            {
                get { return this.data.Limits["IntensityTestMax2Limit"]; }
            }

            public DataLimit IntensityTestMax3Limit
            {
                get { return this.data.Limits["IntensityTestMax3Limit"]; }
            }

            /// <summary>
            /// WLCalibrationALimit and WLCalibrationBLimit are two independent keys; no result
            /// property in this class shares their names.
            /// </summary>
            public DataLimit WLCalibrationALimit
            {
                get { return this.data.Limits["WLCalibrationALimit"]; }
            }

            public DataLimit WLCalibrationBLimit
            {
                get { return this.data.Limits["WLCalibrationBLimit"]; }
            }

            public DataLimit HolmiumOxideTestLimit
            {
                get { return this.data.Limits["HolmiumOxideTestLimit"]; }
            }

            public DataLimit SpectralFlatnessTestLimit
            {
                get { return this.data.Limits["SpectralFlatnessTestLimit"]; }
            }

            /// <summary>
            /// These two limits repeat the key names of the quick noise wrappers, so the same
            /// stored names serve both kinds of test data.
            /// </summary>
            public DataLimit NoiseTestLimit
            {
                get { return this.data.Limits["NoiseTestLimit"]; }
            }

            public DataLimit LampOnTimeLimit
            {
                get { return this.data.Limits["LampOnTimeLimit"]; }
            }
        }

        public class SelfTestG1315AResultValues
        {
            private TestXmlData data;

            internal SelfTestG1315AResultValues(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// ActVis and ActLamp are read like every other entry here: one lookup per property
            /// read, returning the stored object.
            /// </summary>
            public DataResultValue ActVis
            {
                get { return this.data.ResultValues["ActVis"]; }
            }

            public DataResultValue ActLamp
            {
                get { return this.data.ResultValues["ActLamp"]; }
            }

            /// <summary>
            /// FilterTestResult sits beside a FilterTestLimit key and the FilterTestSpectrum and
            /// FilterTestSignal signal keys, all looked up separately.
            /// </summary>
            public DataResultValue FilterTestResult
            {
                get { return this.data.ResultValues["FilterTestResult"]; }
            }

            /// <summary>
            /// SlitTestResult and the numbered SlitTestResult1 to SlitTestResult4 are five separate
            /// keys; the unnumbered one is not derived from the others in this class.
            /// </summary>
            public DataResultValue SlitTestResult
            {
                get { return this.data.ResultValues["SlitTestResult"]; }
            }

            public DataResultValue SlitTestResult1
            {
                get { return this.data.ResultValues["SlitTestResult1"]; }
            }

            public DataResultValue SlitTestResult2
            {
                get { return this.data.ResultValues["SlitTestResult2"]; }
            }

            public DataResultValue SlitTestResult3
            {
                get { return this.data.ResultValues["SlitTestResult3"]; }
            }

            public DataResultValue SlitTestResult4
            {
                get { return this.data.ResultValues["SlitTestResult4"]; }
            }

            /// <summary>
            /// Six dark current keys are exposed side by side. Slope, intercept and MSE are only
            /// read here, not computed from the average, minimum or maximum.
            /// </summary>
            public DataResultValue DarkCurrentAvg
            {
                get { return this.data.ResultValues["DarkCurrentAvg"]; }
            }

            public DataResultValue DarkCurrentMin
            {
                get { return this.data.ResultValues["DarkCurrentMin"]; }
            }

            public DataResultValue DarkCurrentMax
            {
                get { return this.data.ResultValues["DarkCurrentMax"]; }
            }

            public DataResultValue DarkCurrentSlope
            {
                get { return this.data.ResultValues["DarkCurrentSlope"]; }
            }

            public DataResultValue DarkCurrentIntercept
            {
                get { return this.data.ResultValues["DarkCurrentIntercept"]; }
            }

            public DataResultValue DarkCurrentMSE
            {
                get { return this.data.ResultValues["DarkCurrentMSE"]; }
            }

            /// <summary>
            /// SpecIntegral and UVIntegral are independent keys with no limit of matching name in
            /// the Limits section.
            /// </summary>
            public DataResultValue SpecIntegral
            {
                get { return this.data.ResultValues["SpecIntegral"]; }
            }

            public DataResultValue UVIntegral
            {
                get { return this.data.ResultValues["UVIntegral"]; }
            }

            /// <summary>
            /// Intensity results follow the limit numbering: four minimum and three maximum keys.
            /// </summary>
            public DataResultValue IntensityTestMin1
            {
                get { return this.data.ResultValues["IntensityTestMin1"]; }
            }

            public DataResultValue IntensityTestMin2
            {
                get { return this.data.ResultValues["IntensityTestMin2"]; }
            }

            public DataResultValue IntensityTestMin3
            {
                get { return this.data.ResultValues["IntensityTestMin3"]; }
            }

            public DataResultValue IntensityTestMin4
            {
                get { return this.data.ResultValues["IntensityTestMin4"]; }
            }

            public DataResultValue IntensityTestMax1
            {
                get { return this.data.ResultValues["IntensityTestMax1"]; }
            }

            public DataResultValue IntensityTestMax2
            {
                get { return this.data.ResultValues["IntensityTestMax2"]; }
            }

            public DataResultValue IntensityTestMax3
            {
                get { return this.data.ResultValues["IntensityTestMax3"]; }
            }

            /// <summary>
            /// The Prev-prefixed deviation keys are distinct entries from AbsAlphaDev and
            /// AbsBetaDev below; the wrapper does not relate the current and previous values.
            /// </summary>
            public DataResultValue PrevAbsAlphaDev
            {
                get { return this.data.ResultValues["PrevAbsAlphaDev"]; }
            }

            public DataResultValue PrevAbsBetaDev
            {
                get { return this.data.ResultValues["PrevAbsBetaDev"]; }
            }

            /// <summary>
            /// AlphaDev, AbsAlphaDev and AlphaLine, and their Beta counterparts, are each stored
            /// under their own key. An absolute value is therefore read as stored rather than taken
            /// from the signed one.
            /// </summary>
            public DataResultValue AlphaDev
            {
                get { return this.data.ResultValues["AlphaDev"]; }
            }

            public DataResultValue BetaDev
            {
                get { return this.data.ResultValues["BetaDev"]; }
            }

            public DataResultValue AbsAlphaDev
            {
                get { return this.data.ResultValues["AbsAlphaDev"]; }
            }

            public DataResultValue AbsBetaDev
            {
                get { return this.data.ResultValues["AbsBetaDev"]; }
            }

            public DataResultValue AlphaLine
            {
                get { return this.data.ResultValues["AlphaLine"]; }
            }

            public DataResultValue BetaLine
            {
                get { return this.data.ResultValues["BetaLine"]; }
            }

            /// <summary>
            /// Four numbered holmium deviation keys exist alongside a single HolmiumOxideTestLimit
            /// key in the Limits section.
            /// </summary>
            public DataResultValue HolmiumDev1
            {
                get { return this.data.ResultValues["HolmiumDev1"]; }
            }

            public DataResultValue HolmiumDev2
            {
                get { return this.data.ResultValues["HolmiumDev2"]; }
            }

            public DataResultValue HolmiumDev3
            {
                get { return this.data.ResultValues["HolmiumDev3"]; }
            }

            public DataResultValue HolmiumDev4
            {
                get { return this.data.ResultValues["HolmiumDev4"]; }
            }

            /// <summary>
            /// SpectralFlatnessTestResult is read by its own key; ScanTestSpectrum in the signals
            /// is a separate entry.
            /// </summary>
            public DataResultValue SpectralFlatnessTestResult
            {
                get { return this.data.ResultValues["SpectralFlatnessTestResult"]; }
            }

            /// <summary>
            /// From here to CellRemovedFlag the keys and their order match the result section of
            /// the G1315C quick noise wrapper.
            /// </summary>
            public DataResultValue UVLampTotalTime
            {
                get { return this.data.ResultValues["UVLampTotalTime"]; }
            }

            public DataResultValue MaxUVLampTotalTime
            {
                get { return this.data.ResultValues["MaxUVLampTotalTime"]; }
            }

            public DataResultValue VisLampTotalTime
            {
                get { return this.data.ResultValues["VisLampTotalTime"]; }
            }

            public DataResultValue MaxVisLampTotalTime
            {
                get { return this.data.ResultValues["MaxVisLampTotalTime"]; }
            }

            public DataResultValue UVLampOnTime
            {
                get { return this.data.ResultValues["UVLampOnTime"]; }
            }

            public DataResultValue VisLampOnTime
            {
                get { return this.data.ResultValues["VisLampOnTime"]; }
            }

            public DataResultValue NoiseTest_UV_Signal_Noise
            {
                get { return this.data.ResultValues["NoiseTest_UV_Signal_Noise"]; }
            }

            public DataResultValue NoiseTest_Vis_Signal_Noise
            {
                get { return this.data.ResultValues["NoiseTest_Vis_Signal_Noise"]; }
            }

            /// <summary>
            /// Cell status uses CellRemovedFlag, as in the G1315C wrapper, rather than the
            /// CellInsertedFlag key of the G4212A wrapper.
            /// </summary>
            public DataResultValue CellRemovedFlag
            {
                get { return this.data.ResultValues["CellRemovedFlag"]; }
            }
        }

        /// <summary>
        /// Like the other sections, keeps only the shared reference and reads Signals on each
        /// property access.
        /// </summary>
        public class SelfTestG1315ASignals
        {
            private TestXmlData data;

            internal SelfTestG1315ASignals(TestXmlData data)
            {
                this.data = data;
            }

            /// <summary>
            /// Signal properties return stored DataSignal objects; this class neither builds nor
            /// transforms any signal.
            /// </summary>
            public DataSignal FilterTestSpectrum
            {
                get { return this.data.Signals["FilterTestSpectrum"]; }
            }

            public DataSignal FilterTestSignal
            {
                get { return this.data.Signals["FilterTestSignal"]; }
            }

            /// <summary>
            /// The numeric suffixes of the slit and interpolated signal keys are literal parts of
            /// the stored names and are not parsed or computed here.
            /// </summary>
            public DataSignal SlitSignal300
            {
                get { return this.data.Signals["SlitSignal300"]; }
            }

            public DataSignal SlitSignal600
            {
                get { return this.data.Signals["SlitSignal600"]; }
            }

            public DataSignal SlitSignal800
            {
                get { return this.data.Signals["SlitSignal800"]; }
            }

            public DataSignal DarkCurrentSpectrum
            {
                get { return this.data.Signals["DarkCurrentSpectrum"]; }
            }

            /// <summary>
            /// The literal here is the key that is looked up, and its spelling must match the
            /// stored name. Renaming only the property leaves the lookup unchanged.
            /// </summary>
            public DataSignal InsityTestSpectrum
            {
                get { return this.data.Signals["InsityTestSpectrum"]; }
            }

            public DataSignal Interpolated361
            {
                get { return this.data.Signals["Interpolated361"]; }
            }

            public DataSignal Interpolated418
            {
                get { return this.data.Signals["Interpolated418"]; }
            }

            public DataSignal Interpolated453
            {
                get { return this.data.Signals["Interpolated453"]; }
            }

            public DataSignal Interpolated536
            {
                get { return this.data.Signals["Interpolated536"]; }
            }

            public DataSignal ScanTestSpectrum
            {
                get { return this.data.Signals["ScanTestSpectrum"]; }
            }

            /// <summary>
            /// The two noise signal keys match those of the G1315C quick noise wrapper; the G4212A
            /// wrapper has only the UV one.
            /// </summary>
            public DataSignal NoiseTest_UV_Signal
            {
                get { return this.data.Signals["NoiseTest_UV_Signal"]; }
            }

            public DataSignal NoiseTest_Vis_Signal
            {
                get { return this.data.Signals["NoiseTest_Vis_Signal"]; }
            }
        }

        /// <summary>
        /// Keeps the shared reference yet declares no properties, so callers get no step entries
        /// through it.
        /// </summary>
        public class SelfTestG1315ASteps
        {
            private TestXmlData data;

            internal SelfTestG1315ASteps(TestXmlData data)
            {
                this.data = data;
            }
        }
    }
}
