namespace Agilent.LabDeviceToolkit.Tests.LC.Detector
{
    using Agilent.LabDeviceToolkit.LC.Data;
    
    
    /// <summary>
    /// Provides data values for the G4212A self test
    /// </summary>
	public class SelfTestG4212AData
	{
	    #region private members

        /// <summary>
        /// The one TestXmlData instance shared with every nested accessor below. Each accessor
        /// keeps the same reference, so all of them read from the same stored data.
        /// </summary>
        private TestXmlData data;

	    #endregion

        #region public properties

        /// <summary>
        /// Provides access to all parameters with type TestValue
        /// </summary>
        public SelfTestG4212ATestValues TestValues;

        /// <summary>
        /// Provides access to all parameters with type TestLimit
        /// </summary>
        public SelfTestG4212ALimits Limits;

        /// <summary>
        /// Provides access to all parameters with type ResultValue
        /// </summary>
        public SelfTestG4212AResultValues ResultValues;

        /// <summary>
        /// Provides access to all parameters with type Signal
        /// </summary>
        public SelfTestG4212ASignals Signals;

        /// <summary>
        /// Provides access to all parameters with type Step
        /// </summary>
        public SelfTestG4212ASteps Steps;
        #endregion

	    #region methods
        /// <summary>
        /// Internal, so only code in this assembly can build the accessor tree. The caller decides
        /// which procedure's TestXmlData is passed in. The nested accessors keep no copies of
        /// values, so the object passed here stays the single source for every property.
        /// </summary>
        internal SelfTestG4212AData(TestXmlData data)
        {
            // This must be stored before the nested accessors are built, because each of them is
            // handed this.data rather than the parameter. If the order changed, they would all
            // receive null.
            this.data = data;

            // Each group gets the same reference. A value changed in the test data later is
            // therefore seen through every group, with no refresh step.
            this.TestValues = new SelfTestG4212ATestValues(this.data);
            // Limits are looked up by the same key scheme as the test values, but from
            // data.Limits. The same key text can exist in both collections without conflict.
            this.Limits = new SelfTestG4212ALimits(this.data);
            // Result values are read from data.ResultValues at call time. Reading one before the
            // procedure has stored it returns whatever the collection holds for that key at that
            // moment.
            this.ResultValues = new SelfTestG4212AResultValues(this.data);
            // Signals are recorded traces. They are also fetched fresh on each property access
            // rather than captured here.
            this.Signals = new SelfTestG4212ASignals(this.data);
            // Steps is built like the other groups. It exposes no members, so it only holds the
            // shared reference.
            this.Steps = new SelfTestG4212ASteps(this.data);
        }
	    #endregion

        /// <summary>
        /// Provides access to all TestValues for G4212A self test
        /// </summary>
        public class SelfTestG4212ATestValues
        {
            #region private members
            
            /// <summary>
            /// The reference handed down by SelfTestG4212AData. It is not copied, so every getter
            /// in this class sees the current stored values.
            /// </summary>
            private TestXmlData data;

            #endregion

            #region public properties

            /// <summary>
            /// Returns DataTestValue for TestValue 'UnattendedFlag'
            /// </summary>
            public DataTestValue UnattendedFlag
            {
                // Every getter here indexes by a literal key on each call and caches nothing. The
                // key text must match the stored entry exactly, because a renamed property keeps
                // working only while its string stays the same.
                get { return data.TestValues["UnattendedFlag"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'DummyCellProductNo'
            /// </summary>
            public DataTestValue DummyCellProductNo
            {
                // The key is matched as written. Renaming the property is harmless, but editing
                // the string changes which stored entry is read.
                get { return data.TestValues["DummyCellProductNo"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SupportedCellProductNoA'
            /// </summary>
            public DataTestValue SupportedCellProductNoA
            {
                // The A and B product numbers are separate keys. Adding another supported variant
                // means adding both a stored entry and a new getter with its key.
                get { return data.TestValues["SupportedCellProductNoA"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SupportedCellProductNoB'
            /// </summary>
            public DataTestValue SupportedCellProductNoB
            {
                get { return data.TestValues["SupportedCellProductNoB"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor1Dummy'
            /// </summary>
            public DataTestValue SlitTestFactor1Dummy
            {
                // The four Dummy factors, and the A and B sets that follow, each form a numbered
                // series 1 to 4. Code that picks a factor by index has to keep all three sets the
                // same length.
                get { return data.TestValues["SlitTestFactor1Dummy"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor2Dummy'
            /// </summary>
            public DataTestValue SlitTestFactor2Dummy
            {
                get { return data.TestValues["SlitTestFactor2Dummy"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor3Dummy'
            /// </summary>
            public DataTestValue SlitTestFactor3Dummy
            {
                get { return data.TestValues["SlitTestFactor3Dummy"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor4Dummy'
            /// </summary>
            public DataTestValue SlitTestFactor4Dummy
            {
                get { return data.TestValues["SlitTestFactor4Dummy"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor1A'
            /// </summary>
            public DataTestValue SlitTestFactor1A
            {
                // Same numbering as the Dummy factors, read under keys with the A suffix.
                get { return data.TestValues["SlitTestFactor1A"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor2A'
            /// </summary>
            public DataTestValue SlitTestFactor2A
            {
                get { return data.TestValues["SlitTestFactor2A"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor3A'
            /// </summary>
            public DataTestValue SlitTestFactor3A
            {
                get { return data.TestValues["SlitTestFactor3A"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor4A'
            /// </summary>
            public DataTestValue SlitTestFactor4A
            {
                get { return data.TestValues["SlitTestFactor4A"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor1B'
            /// </summary>
            public DataTestValue SlitTestFactor1B
            {
                // Same numbering again, under keys with the B suffix. Only the suffix in the key
                // distinguishes the three sets.
                get { return data.TestValues["SlitTestFactor1B"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor2B'
            /// </summary>
            public DataTestValue SlitTestFactor2B
            {
                get { return data.TestValues["SlitTestFactor2B"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor3B'
            /// </summary>
            public DataTestValue SlitTestFactor3B
            {
                get { return data.TestValues["SlitTestFactor3B"]; }
            }

            /// <summary>
            /// Returns DataTestValue for TestValue 'SlitTestFactor4B'
            /// </summary>
            public DataTestValue SlitTestFactor4B
            {
                get { return data.TestValues["SlitTestFactor4B"]; }
            }
            #endregion

            #region methods
            /// <summary>
            /// Internal, so only the owning data object creates this. The given reference is kept
            /// as is, and a null here would surface only when a getter is first called.
            /// </summary>
            internal SelfTestG4212ATestValues(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }

        /// <summary>
        /// Provides access to all TestLimits for G4212A self test
        /// </summary>
        public class SelfTestG4212ALimits
        {
            #region private members
            
            /// <summary>
            /// The shared reference, used only to reach data.Limits.
            /// </summary>
            private TestXmlData data;

            #endregion

            #region public properties

            /// <summary>
            /// Returns DataLimit for TestLimit 'SlitTestLimit'
            /// </summary>
            public DataLimit SlitTestLimit
            {
                // The key has no A suffix, while the next one has a B suffix. Both are distinct
                // keys, so lookups must use the exact text shown.
                get { return data.Limits["SlitTestLimit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'SlitTestLimitB'
            /// </summary>
            public DataLimit SlitTestLimitB
            {
                get { return data.Limits["SlitTestLimitB"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'DarkCurrentTestLimit'
            /// </summary>
            public DataLimit DarkCurrentTestLimit
            {
                get { return data.Limits["DarkCurrentTestLimit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'IntensityTestMin1Limit'
            /// </summary>
            public DataLimit IntensityTestMin1Limit
            {
                // Four Min limits are exposed here but only three Max limits. Matching Min and Max
                // by number works for 1 to 3 only, because no Max4 key is read here.
                get { return data.Limits["IntensityTestMin1Limit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'IntensityTestMin2Limit'
            /// </summary>
            public DataLimit IntensityTestMin2Limit
            {
                get { return data.Limits["IntensityTestMin2Limit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'IntensityTestMin3Limit'
            /// </summary>
            public DataLimit IntensityTestMin3Limit
            {
                get { return data.Limits["IntensityTestMin3Limit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'IntensityTestMin4Limit'
            /// </summary>
            public DataLimit IntensityTestMin4Limit
            {
                get { return data.Limits["IntensityTestMin4Limit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'IntensityTestMax1Limit'
            /// </summary>
            public DataLimit IntensityTestMax1Limit
            {
                // Only Max1 to Max3 have getters. A Max4 lookup would need a new getter and a
                // stored entry under that key.
                get { return data.Limits["IntensityTestMax1Limit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'IntensityTestMax2Limit'
            /// </summary>
            public DataLimit IntensityTestMax2Limit
            {
                get { return data.Limits["IntensityTestMax2Limit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'IntensityTestMax3Limit'
            /// </summary>
            public DataLimit IntensityTestMax3Limit
            {
                get { return data.Limits["IntensityTestMax3Limit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'WLCalibrationALimit'
            /// </summary>
            public DataLimit WLCalibrationALimit
            {
                // The A and B calibration limits are separate keys. Each lookup happens at call
                // time.
                get { return data.Limits["WLCalibrationALimit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'WLCalibrationBLimit'
            /// </summary>
            public DataLimit WLCalibrationBLimit
            {
                get { return data.Limits["WLCalibrationBLimit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'SpectralFlatnessTestLimit'
            /// </summary>
            public DataLimit SpectralFlatnessTestLimit
            {
                get { return data.Limits["SpectralFlatnessTestLimit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'NoiseTestLimit'
            /// </summary>
            public DataLimit NoiseTestLimit
            {
                get { return data.Limits["NoiseTestLimit"]; }
            }

            /// <summary>
            /// Returns DataLimit for TestLimit 'LampOnTimeLimit'
            /// </summary>
            public DataLimit LampOnTimeLimit
            {
                get { return data.Limits["LampOnTimeLimit"]; }
            }
            #endregion

            #region methods
            /// <summary>
            /// Internal constructor. It stores the shared reference without checking it.
            /// </summary>
            internal SelfTestG4212ALimits(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }
        /// <summary>
        /// Provides access to all ResultValues for G4212A self test
        /// </summary>
        public class SelfTestG4212AResultValues
        {
            #region private members
            
            /// <summary>
            /// The shared reference, used only to reach data.ResultValues.
            /// </summary>
            private TestXmlData data;

            #endregion

            #region public properties

            /// <summary>
            /// Returns DataResultValue for Variable 'ActLamp'
            /// </summary>
            public DataResultValue ActLamp
            {
                // Result values are fetched on every access. Two reads may differ if the procedure
                // stores a new value between them.
                get { return data.ResultValues["ActLamp"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult'
            /// </summary>
            public DataResultValue SlitTestResult
            {
                // SlitTestResult has no number and is a key distinct from the numbered results 1
                // to 4 below.
                get { return data.ResultValues["SlitTestResult"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult1'
            /// </summary>
            public DataResultValue SlitTestResult1
            {
                // Numbered 1 to 4, matching the four slit test factor series in the test values.
                get { return data.ResultValues["SlitTestResult1"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult2'
            /// </summary>
            public DataResultValue SlitTestResult2
            {
                get { return data.ResultValues["SlitTestResult2"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult3'
            /// </summary>
            public DataResultValue SlitTestResult3
            {
                get { return data.ResultValues["SlitTestResult3"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SlitTestResult4'
            /// </summary>
            public DataResultValue SlitTestResult4
            {
                get { return data.ResultValues["SlitTestResult4"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'DarkCurrentAvg'
            /// </summary>
            public DataResultValue DarkCurrentAvg
            {
                // The dark current results are separate keys for Avg, Min, Max, Slope, Intercept
                // and MSE. Each is read independently, so nothing here guarantees they come from
                // the same run.
                get { return data.ResultValues["DarkCurrentAvg"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'DarkCurrentMin'
            /// </summary>
            public DataResultValue DarkCurrentMin
            {
                get { return data.ResultValues["DarkCurrentMin"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'DarkCurrentMax'
            /// </summary>
            public DataResultValue DarkCurrentMax
            {
                get { return data.ResultValues["DarkCurrentMax"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'DarkCurrentSlope'
            /// </summary>
            public DataResultValue DarkCurrentSlope
            {
                get { return data.ResultValues["DarkCurrentSlope"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'DarkCurrentIntercept'
            /// </summary>
            public DataResultValue DarkCurrentIntercept
            {
                get { return data.ResultValues["DarkCurrentIntercept"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'DarkCurrentMSE'
            /// </summary>
            public DataResultValue DarkCurrentMSE
            {
                get { return data.ResultValues["DarkCurrentMSE"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SpecIntegral'
            /// </summary>
            public DataResultValue SpecIntegral
            {
                get { return data.ResultValues["SpecIntegral"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'UVIntegral'
            /// </summary>
            public DataResultValue UVIntegral
            {
                get { return data.ResultValues["UVIntegral"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'IntensityTestMin1'
            /// </summary>
            public DataResultValue IntensityTestMin1
            {
                // The Min results run 1 to 4, while the Max results below stop at 3. This mirrors
                // the limits class.
                get { return data.ResultValues["IntensityTestMin1"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'IntensityTestMin2'
            /// </summary>
            public DataResultValue IntensityTestMin2
            {
                get { return data.ResultValues["IntensityTestMin2"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'IntensityTestMin3'
            /// </summary>
            public DataResultValue IntensityTestMin3
            {
                get { return data.ResultValues["IntensityTestMin3"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'IntensityTestMin4'
            /// </summary>
            public DataResultValue IntensityTestMin4
            {
                get { return data.ResultValues["IntensityTestMin4"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'IntensityTestMax1'
            /// </summary>
            public DataResultValue IntensityTestMax1
            {
                get { return data.ResultValues["IntensityTestMax1"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'IntensityTestMax2'
            /// </summary>
            public DataResultValue IntensityTestMax2
            {
                get { return data.ResultValues["IntensityTestMax2"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'IntensityTestMax3'
            /// </summary>
            public DataResultValue IntensityTestMax3
            {
                get { return data.ResultValues["IntensityTestMax3"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'PrevAbsAlphaDev'
            /// </summary>
            public DataResultValue PrevAbsAlphaDev
            {
                // The Prev keys are distinct from AbsAlphaDev and AbsBetaDev. Both pairs can be
                // read side by side for comparison.
                get { return data.ResultValues["PrevAbsAlphaDev"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'PrevAbsBetaDev'
            /// </summary>
            public DataResultValue PrevAbsBetaDev
            {
                get { return data.ResultValues["PrevAbsBetaDev"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'AlphaDev'
            /// </summary>
            public DataResultValue AlphaDev
            {
                get { return data.ResultValues["AlphaDev"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'BetaDev'
            /// </summary>
            public DataResultValue BetaDev
            {
                get { return data.ResultValues["BetaDev"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'AbsAlphaDev'
            /// </summary>
            public DataResultValue AbsAlphaDev
            {
                get { return data.ResultValues["AbsAlphaDev"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'AbsBetaDev'
            /// </summary>
            public DataResultValue AbsBetaDev
            {
                get { return data.ResultValues["AbsBetaDev"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'AlphaLine'
            /// </summary>
            public DataResultValue AlphaLine
            {
                get { return data.ResultValues["AlphaLine"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'BetaLine'
            /// </summary>
            public DataResultValue BetaLine
            {
                get { return data.ResultValues["BetaLine"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'ScanTestReply'
            /// </summary>
            public DataResultValue ScanTestReply
            {
                get { return data.ResultValues["ScanTestReply"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'SpectralFlatnessTestResult'
            /// </summary>
            public DataResultValue SpectralFlatnessTestResult
            {
                get { return data.ResultValues["SpectralFlatnessTestResult"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'UVLampTotalTime'
            /// </summary>
            public DataResultValue UVLampTotalTime
            {
                // Total time and its maximum are separate keys. Any comparison between them is
                // done by the caller.
                get { return data.ResultValues["UVLampTotalTime"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'MaxUVLampTotalTime'
            /// </summary>
            public DataResultValue MaxUVLampTotalTime
            {
                get { return data.ResultValues["MaxUVLampTotalTime"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'UVLampOnTime'
            /// </summary>
            public DataResultValue UVLampOnTime
            {
                get { return data.ResultValues["UVLampOnTime"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'NoiseTest_UV_Signal_Noise'
            /// </summary>
            public DataResultValue NoiseTest_UV_Signal_Noise
            {
                // The key contains underscores exactly as shown and is matched literally.
                get { return data.ResultValues["NoiseTest_UV_Signal_Noise"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellInsertedFlag'
            /// </summary>
            public DataResultValue CellInsertedFlag
            {
                // The CellTag keys from here on form one group read from the same collection. Each
                // key is still looked up separately.
                get { return data.ResultValues["CellInsertedFlag"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagMonitoring'
            /// </summary>
            public DataResultValue CellTagMonitoring
            {
                get { return data.ResultValues["CellTagMonitoring"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagAvailable'
            /// </summary>
            public DataResultValue CellTagAvailable
            {
                get { return data.ResultValues["CellTagAvailable"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagDescription'
            /// </summary>
            public DataResultValue CellTagDescription
            {
                get { return data.ResultValues["CellTagDescription"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagProductNo'
            /// </summary>
            public DataResultValue CellTagProductNo
            {
                get { return data.ResultValues["CellTagProductNo"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagSerialNo'
            /// </summary>
            public DataResultValue CellTagSerialNo
            {
                get { return data.ResultValues["CellTagSerialNo"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagProductionDate'
            /// </summary>
            public DataResultValue CellTagProductionDate
            {
                get { return data.ResultValues["CellTagProductionDate"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagOperationalParameter'
            /// </summary>
            public DataResultValue CellTagOperationalParameter
            {
                get { return data.ResultValues["CellTagOperationalParameter"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagPathLength'
            /// </summary>
            public DataResultValue CellTagPathLength
            {
                get { return data.ResultValues["CellTagPathLength"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagVolume'
            /// </summary>
            public DataResultValue CellTagVolume
            {
                get { return data.ResultValues["CellTagVolume"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagMaxPressure'
            /// </summary>
            public DataResultValue CellTagMaxPressure
            {
                get { return data.ResultValues["CellTagMaxPressure"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellTagTestDate'
            /// </summary>
            public DataResultValue CellTagTestDate
            {
                get { return data.ResultValues["CellTagTestDate"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'CellName'
            /// </summary>
            public DataResultValue CellName
            {
                get { return data.ResultValues["CellName"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagMonitoring'
            /// </summary>
            public DataResultValue LampTagMonitoring
            {
                // The LampTag keys form a parallel group to the CellTag keys. They use their own
                // distinct key texts.
                get { return data.ResultValues["LampTagMonitoring"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagAvailable'
            /// </summary>
            public DataResultValue LampTagAvailable
            {
                get { return data.ResultValues["LampTagAvailable"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagProductNo'
            /// </summary>
            public DataResultValue LampTagProductNo
            {
                get { return data.ResultValues["LampTagProductNo"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagSerialNo'
            /// </summary>
            public DataResultValue LampTagSerialNo
            {
                get { return data.ResultValues["LampTagSerialNo"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagProductionDate'
            /// </summary>
            public DataResultValue LampTagProductionDate
            {
                get { return data.ResultValues["LampTagProductionDate"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagOperationalParameter'
            /// </summary>
            public DataResultValue LampTagOperationalParameter
            {
                get { return data.ResultValues["LampTagOperationalParameter"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagMinLifetime'
            /// </summary>
            public DataResultValue LampTagMinLifetime
            {
                get { return data.ResultValues["LampTagMinLifetime"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagIgnitions'
            /// </summary>
            public DataResultValue LampTagIgnitions
            {
                get { return data.ResultValues["LampTagIgnitions"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagBurnTime'
            /// </summary>
            public DataResultValue LampTagBurnTime
            {
                get { return data.ResultValues["LampTagBurnTime"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagTestDate'
            /// </summary>
            public DataResultValue LampTagTestDate
            {
                get { return data.ResultValues["LampTagTestDate"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTagTestValue'
            /// </summary>
            public DataResultValue LampTagTestValue
            {
                get { return data.ResultValues["LampTagTestValue"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampType'
            /// </summary>
            public DataResultValue LampType
            {
                get { return data.ResultValues["LampType"]; }
            }

            /// <summary>
            /// Returns DataResultValue for Variable 'LampTypeReply'
            /// </summary>
            public DataResultValue LampTypeReply
            {
                // LampType and LampTypeReply are separate keys, and each is read independently.
                get { return data.ResultValues["LampTypeReply"]; }
            }
            #endregion

            #region methods
            /// <summary>
            /// Internal constructor. It stores the shared reference without checking it.
            /// </summary>
            internal SelfTestG4212AResultValues(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }

        /// <summary>
        /// Provides access to all Signals for G4212A self test
        /// </summary>
        public class SelfTestG4212ASignals
        {
            #region private members
            
            /// <summary>
            /// The shared reference, used only to reach data.Signals.
            /// </summary>
            private TestXmlData data;

            #endregion

            #region public properties

            /// <summary>
            /// Returns DataSignal for Signal 'SlitSignal300'
            /// </summary>
            public DataSignal SlitSignal300
            {
                // The number in the key is part of the literal key text. Each of the three slit
                // signals is a separate stored entry.
                get { return data.Signals["SlitSignal300"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'SlitSignal600'
            /// </summary>
            public DataSignal SlitSignal600
            {
                get { return data.Signals["SlitSignal600"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'SlitSignal800'
            /// </summary>
            public DataSignal SlitSignal800
            {
                get { return data.Signals["SlitSignal800"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'DarkCurrentSpectrum'
            /// </summary>
            public DataSignal DarkCurrentSpectrum
            {
                get { return data.Signals["DarkCurrentSpectrum"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'InsityTestSpectrum'
            /// </summary>
            public DataSignal InsityTestSpectrum
            {
                // The key text is used exactly as spelled. Changing it to match another spelling
                // would point the lookup at a different entry.
                get { return data.Signals["InsityTestSpectrum"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'Interpolated361'
            /// </summary>
            public DataSignal Interpolated361
            {
                // The Interpolated keys are four separate entries, each named by its number.
                get { return data.Signals["Interpolated361"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'Interpolated418'
            /// </summary>
            public DataSignal Interpolated418
            {
                get { return data.Signals["Interpolated418"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'Interpolated453'
            /// </summary>
            public DataSignal Interpolated453
            {
                get { return data.Signals["Interpolated453"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'Interpolated536'
            /// </summary>
            public DataSignal Interpolated536
            {
                get { return data.Signals["Interpolated536"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'ScanTestSpectrum'
            /// </summary>
            public DataSignal ScanTestSpectrum
            {
                get { return data.Signals["ScanTestSpectrum"]; }
            }

            /// <summary>
            /// Returns DataSignal for Signal 'NoiseTest_UV_Signal'
            /// </summary>
            public DataSignal NoiseTest_UV_Signal
            {
                get { return data.Signals["NoiseTest_UV_Signal"]; }
            }
            #endregion

            #region methods
            /// <summary>
            /// Internal constructor. It stores the shared reference without checking it.
            /// </summary>
            internal SelfTestG4212ASignals(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }

        /// <summary>
        /// Provides access to all Steps for G4212A self test
        /// </summary>
        public class SelfTestG4212ASteps
        {
            #region private members
            /// <summary>
            /// Kept like the other groups, though this class exposes no getters that use it.
            /// </summary>
            private TestXmlData data;
            #endregion

            #region methods
            /// <summary>
            /// Created by the owning data object so that Steps is never null after construction. It
            /// offers no members.
            /// </summary>
            internal SelfTestG4212ASteps(TestXmlData data)
            {
                this.data = data;
            }
            #endregion
        }
    }
}
