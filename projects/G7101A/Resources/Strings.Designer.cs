namespace G7101A.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("G7101A.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborted by user during opening bottles.
        /// </summary>
        internal static string AbortedByUserDuringOpeningBottles {
            get {
                return ResourceManager.GetString("AbortedByUserDuringOpeningBottles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborted by user installation high voltage cassette.
        /// </summary>
        internal static string AbortedByUserInstallationHighVoltageCassette {
            get {
                return ResourceManager.GetString("AbortedByUserInstallationHighVoltageCassette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborted by user install cassette with capillary.
        /// </summary>
        internal static string AbortedByUserInstallCassetteWithCapillary {
            get {
                return ResourceManager.GetString("AbortedByUserInstallCassetteWithCapillary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborted by user while door sensor test.
        /// </summary>
        internal static string AbortedByUserWhileDoorSensorTest {
            get {
                return ResourceManager.GetString("AbortedByUserWhileDoorSensorTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborted by user while filling tray.
        /// </summary>
        internal static string AbortedByUserWhileFillingTray {
            get {
                return ResourceManager.GetString("AbortedByUserWhileFillingTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborted by user while noise drift cassette installation.
        /// </summary>
        internal static string AbortedByUserWhileNoiseDriftCassetteInstallation {
            get {
                return ResourceManager.GetString("AbortedByUserWhileNoiseDriftCassetteInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Act ext pressure.
        /// </summary>
        internal static string ActExtPressure {
            get {
                return ResourceManager.GetString("ActExtPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Act sys press higher than limit.
        /// </summary>
        internal static string ActSysPressHigherThanLimit {
            get {
                return ResourceManager.GetString("ActSysPressHigherThanLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Act sys vac higher than limit.
        /// </summary>
        internal static string ActSysVacHigherThanLimit {
            get {
                return ResourceManager.GetString("ActSysVacHigherThanLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Act tray temp.
        /// </summary>
        internal static string ActTrayTemp {
            get {
                return ResourceManager.GetString("ActTrayTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual cassette temperature.
        /// </summary>
        internal static string ActualCassetteTemperature {
            get {
                return ResourceManager.GetString("ActualCassetteTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual external pressure.
        /// </summary>
        internal static string ActualExternalPressure {
            get {
                return ResourceManager.GetString("ActualExternalPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual external pressure within limit.
        /// </summary>
        internal static string ActualExternalPressureWithinLimit {
            get {
                return ResourceManager.GetString("ActualExternalPressureWithinLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual ext press not within limit.
        /// </summary>
        internal static string ActualExtPressNotWithinLimit {
            get {
                return ResourceManager.GetString("ActualExtPressNotWithinLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual injection pressure.
        /// </summary>
        internal static string ActualInjectionPressure {
            get {
                return ResourceManager.GetString("ActualInjectionPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual injection vacuum.
        /// </summary>
        internal static string ActualInjectionVacuum {
            get {
                return ResourceManager.GetString("ActualInjectionVacuum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual peltier cold side temp.
        /// </summary>
        internal static string ActualPeltierColdSideTemp {
            get {
                return ResourceManager.GetString("ActualPeltierColdSideTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual peltier hot side temp.
        /// </summary>
        internal static string ActualPeltierHotSideTemp {
            get {
                return ResourceManager.GetString("ActualPeltierHotSideTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual system pressure.
        /// </summary>
        internal static string ActualSystemPressure {
            get {
                return ResourceManager.GetString("ActualSystemPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Actual system vacuum.
        /// </summary>
        internal static string ActualSystemVacuum {
            get {
                return ResourceManager.GetString("ActualSystemVacuum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All bottles empty and without press vac.
        /// </summary>
        internal static string AllBottlesEmptyAndWithoutPressVac {
            get {
                return ResourceManager.GetString("AllBottlesEmptyAndWithoutPressVac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All cooling sys temp sensors OK.
        /// </summary>
        internal static string AllCoolingSysTempSensorsOK {
            get {
                return ResourceManager.GetString("AllCoolingSysTempSensorsOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All lifter current values OK.
        /// </summary>
        internal static string AllLifterCurrentValuesOK {
            get {
                return ResourceManager.GetString("AllLifterCurrentValuesOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All modules under test found.
        /// </summary>
        internal static string AllModulesUnderTestFound {
            get {
                return ResourceManager.GetString("AllModulesUnderTestFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All monitored values are within the limits.
        /// </summary>
        internal static string AllMonitoredValuesAreWithinTheLimits {
            get {
                return ResourceManager.GetString("AllMonitoredValuesAreWithinTheLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All voltages OK.
        /// </summary>
        internal static string AllVoltagesOK {
            get {
                return ResourceManager.GetString("AllVoltagesOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ambient temperature.
        /// </summary>
        internal static string AmbientTemperature {
            get {
                return ResourceManager.GetString("AmbientTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ambient temp in limit.
        /// </summary>
        internal static string AmbientTempInLimit {
            get {
                return ResourceManager.GetString("AmbientTempInLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ambient temp outside limit.
        /// </summary>
        internal static string AmbientTempOutsideLimit {
            get {
                return ResourceManager.GetString("AmbientTempOutsideLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Any problems during cassette installation.
        /// </summary>
        internal static string AnyProblemsDuringCassetteInstallation {
            get {
                return ResourceManager.GetString("AnyProblemsDuringCassetteInstallation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applying negative voltage completed.
        /// </summary>
        internal static string ApplyingNegativeVoltageCompleted {
            get {
                return ResourceManager.GetString("ApplyingNegativeVoltageCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applying positive voltage completed.
        /// </summary>
        internal static string ApplyingPositiveVoltageCompleted {
            get {
                return ResourceManager.GetString("ApplyingPositiveVoltageCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Arcing detected.
        /// </summary>
        internal static string ArcingDetected {
            get {
                return ResourceManager.GetString("ArcingDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one index could not be found.
        /// </summary>
        internal static string AtLeastOneIndexCouldNotBeFound {
            get {
                return ResourceManager.GetString("AtLeastOneIndexCouldNotBeFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Baseline deflection mech shock not OK.
        /// </summary>
        internal static string BaselineDeflectionMechShockNotOK {
            get {
                return ResourceManager.GetString("BaselineDeflectionMechShockNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Baseline deflection mech shock OK.
        /// </summary>
        internal static string BaselineDeflectionMechShockOK {
            get {
                return ResourceManager.GetString("BaselineDeflectionMechShockOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Borate buffer20m MPH93.
        /// </summary>
        internal static string BorateBuffer20mMPH93 {
            get {
                return ResourceManager.GetString("BorateBuffer20mMPH93", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculated fall time.
        /// </summary>
        internal static string CalculatedFallTime {
            get {
                return ResourceManager.GetString("CalculatedFallTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calculated rise time.
        /// </summary>
        internal static string CalculatedRiseTime {
            get {
                return ResourceManager.GetString("CalculatedRiseTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Capillary flush.
        /// </summary>
        internal static string CapillaryFlush {
            get {
                return ResourceManager.GetString("CapillaryFlush", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cassette temp cool down value OK.
        /// </summary>
        internal static string CassetteTempCoolDownValueOK {
            get {
                return ResourceManager.GetString("CassetteTempCoolDownValueOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cassette temperature drop.
        /// </summary>
        internal static string CassetteTemperatureDrop {
            get {
                return ResourceManager.GetString("CassetteTemperatureDrop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cassette temp reached ambient.
        /// </summary>
        internal static string CassetteTempReachedAmbient {
            get {
                return ResourceManager.GetString("CassetteTempReachedAmbient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cleaning tubes error.
        /// </summary>
        internal static string CleaningTubesError {
            get {
                return ResourceManager.GetString("CleaningTubesError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cleaning tubes failed release pressure.
        /// </summary>
        internal static string CleaningTubesFailedReleasePressure {
            get {
                return ResourceManager.GetString("CleaningTubesFailedReleasePressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cleaning tubes started.
        /// </summary>
        internal static string CleaningTubesStarted {
            get {
                return ResourceManager.GetString("CleaningTubesStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Content.
        /// </summary>
        internal static string Content {
            get {
                return ResourceManager.GetString("Content", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cooling system temperature signals.
        /// </summary>
        internal static string CoolingSystemTemperatureSignals {
            get {
                return ResourceManager.GetString("CoolingSystemTemperatureSignals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not reach ready state: {0}.
        /// </summary>
        internal static string CouldNotReachReadyState {
            get {
                return ResourceManager.GetString("CouldNotReachReadyState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create system pressure passed.
        /// </summary>
        internal static string CreateSystemPressurePassed {
            get {
                return ResourceManager.GetString("CreateSystemPressurePassed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create system vacuum passed.
        /// </summary>
        internal static string CreateSystemVacuumPassed {
            get {
                return ResourceManager.GetString("CreateSystemVacuumPassed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current in limits.
        /// </summary>
        internal static string CurrentInLimits {
            get {
                return ResourceManager.GetString("CurrentInLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current in UA.
        /// </summary>
        internal static string CurrentInUA {
            get {
                return ResourceManager.GetString("CurrentInUA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current out of limits.
        /// </summary>
        internal static string CurrentOutOfLimits {
            get {
                return ResourceManager.GetString("CurrentOutOfLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current units.
        /// </summary>
        internal static string CurrentUnits {
            get {
                return ResourceManager.GetString("CurrentUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to D2 lamp heated up.
        /// </summary>
        internal static string D2LampHeatedUp {
            get {
                return ResourceManager.GetString("D2LampHeatedUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to D2 lamp switched on OK.
        /// </summary>
        internal static string D2LampSwitchedOnOK {
            get {
                return ResourceManager.GetString("D2LampSwitchedOnOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAD signal1.
        /// </summary>
        internal static string DADSignal1 {
            get {
                return ResourceManager.GetString("DADSignal1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAD signal2.
        /// </summary>
        internal static string DADSignal2 {
            get {
                return ResourceManager.GetString("DADSignal2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Degree celsius.
        /// </summary>
        internal static string DegreeCelsius {
            get {
                return ResourceManager.GetString("DegreeCelsius", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Detector signals.
        /// </summary>
        internal static string DetectorSignals {
            get {
                return ResourceManager.GetString("DetectorSignals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev ambient tray temp.
        /// </summary>
        internal static string DevAmbientTrayTemp {
            get {
                return ResourceManager.GetString("DevAmbientTrayTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev ambient tray temp not OK.
        /// </summary>
        internal static string DevAmbientTrayTempNotOK {
            get {
                return ResourceManager.GetString("DevAmbientTrayTempNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev ambient tray temp OK.
        /// </summary>
        internal static string DevAmbientTrayTempOK {
            get {
                return ResourceManager.GetString("DevAmbientTrayTempOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev calc measure press not OK.
        /// </summary>
        internal static string DevCalcMeasurePressNotOK {
            get {
                return ResourceManager.GetString("DevCalcMeasurePressNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev calc measure press OK.
        /// </summary>
        internal static string DevCalcMeasurePressOK {
            get {
                return ResourceManager.GetString("DevCalcMeasurePressOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deviation negative voltage not OK.
        /// </summary>
        internal static string DeviationNegativeVoltageNotOK {
            get {
                return ResourceManager.GetString("DeviationNegativeVoltageNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deviation positive voltage not OK.
        /// </summary>
        internal static string DeviationPositiveVoltageNotOK {
            get {
                return ResourceManager.GetString("DeviationPositiveVoltageNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev measure calculate press.
        /// </summary>
        internal static string DevMeasureCalculatePress {
            get {
                return ResourceManager.GetString("DevMeasureCalculatePress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev mot current down move not OK.
        /// </summary>
        internal static string DevMotCurrentDownMoveNotOK {
            get {
                return ResourceManager.GetString("DevMotCurrentDownMoveNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev mot current down move OK.
        /// </summary>
        internal static string DevMotCurrentDownMoveOK {
            get {
                return ResourceManager.GetString("DevMotCurrentDownMoveOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev mot current up move not OK.
        /// </summary>
        internal static string DevMotCurrentUpMoveNotOK {
            get {
                return ResourceManager.GetString("DevMotCurrentUpMoveNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dev mot current up move OK.
        /// </summary>
        internal static string DevMotCurrentUpMoveOK {
            get {
                return ResourceManager.GetString("DevMotCurrentUpMoveOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Distilled water06ml.
        /// </summary>
        internal static string DistilledWater06ml {
            get {
                return ResourceManager.GetString("DistilledWater06ml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Down move current not OK.
        /// </summary>
        internal static string DownMoveCurrentNotOK {
            get {
                return ResourceManager.GetString("DownMoveCurrentNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Down move current OK.
        /// </summary>
        internal static string DownMoveCurrentOK {
            get {
                return ResourceManager.GetString("DownMoveCurrentOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drift sig1 not OK.
        /// </summary>
        internal static string DriftSig1NotOK {
            get {
                return ResourceManager.GetString("DriftSig1NotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Drift sig2 not OK.
        /// </summary>
        internal static string DriftSig2NotOK {
            get {
                return ResourceManager.GetString("DriftSig2NotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elapsed D2 warmup time.
        /// </summary>
        internal static string ElapsedD2WarmupTime {
            get {
                return ResourceManager.GetString("ElapsedD2WarmupTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elapsed time cool down cassette.
        /// </summary>
        internal static string ElapsedTimeCoolDownCassette {
            get {
                return ResourceManager.GetString("ElapsedTimeCoolDownCassette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elapsed time wait for stable ext press.
        /// </summary>
        internal static string ElapsedTimeWaitForStableExtPress {
            get {
                return ResourceManager.GetString("ElapsedTimeWaitForStableExtPress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elapsed time wait for stable inj press.
        /// </summary>
        internal static string ElapsedTimeWaitForStableInjPress {
            get {
                return ResourceManager.GetString("ElapsedTimeWaitForStableInjPress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elapsed time wait for stable inj vac.
        /// </summary>
        internal static string ElapsedTimeWaitForStableInjVac {
            get {
                return ResourceManager.GetString("ElapsedTimeWaitForStableInjVac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elapsed time wait for stable sys press.
        /// </summary>
        internal static string ElapsedTimeWaitForStableSysPress {
            get {
                return ResourceManager.GetString("ElapsedTimeWaitForStableSysPress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elapsed time wait for stable sys vac.
        /// </summary>
        internal static string ElapsedTimeWaitForStableSysVac {
            get {
                return ResourceManager.GetString("ElapsedTimeWaitForStableSysVac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elapsed time wait stable tray temp.
        /// </summary>
        internal static string ElapsedTimeWaitStableTrayTemp {
            get {
                return ResourceManager.GetString("ElapsedTimeWaitStableTrayTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty buffer with borate buffer20m MPH93.
        /// </summary>
        internal static string EmptyBufferWithBorateBuffer20mMPH93 {
            get {
                return ResourceManager.GetString("EmptyBufferWithBorateBuffer20mMPH93", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty tray at following positions.
        /// </summary>
        internal static string EmptyTrayAtFollowingPositions {
            get {
                return ResourceManager.GetString("EmptyTrayAtFollowingPositions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty tray cancelled.
        /// </summary>
        internal static string EmptyTrayCancelled {
            get {
                return ResourceManager.GetString("EmptyTrayCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty vial.
        /// </summary>
        internal static string EmptyVial {
            get {
                return ResourceManager.GetString("EmptyVial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder dev not within limit.
        /// </summary>
        internal static string EncoderDevNotWithinLimit {
            get {
                return ResourceManager.GetString("EncoderDevNotWithinLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder dev within limit.
        /// </summary>
        internal static string EncoderDevWithinLimit {
            get {
                return ResourceManager.GetString("EncoderDevWithinLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder end stop deviation.
        /// </summary>
        internal static string EncoderEndStopDeviation {
            get {
                return ResourceManager.GetString("EncoderEndStopDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder signal.
        /// </summary>
        internal static string EncoderSignal {
            get {
                return ResourceManager.GetString("EncoderSignal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder signal name.
        /// </summary>
        internal static string EncoderSignalName {
            get {
                return ResourceManager.GetString("EncoderSignalName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder step deviation.
        /// </summary>
        internal static string EncoderStepDeviation {
            get {
                return ResourceManager.GetString("EncoderStepDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder steps.
        /// </summary>
        internal static string EncoderSteps {
            get {
                return ResourceManager.GetString("EncoderSteps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error finding devices.
        /// </summary>
        internal static string ErrorFindingDevices {
            get {
                return ResourceManager.GetString("ErrorFindingDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External current.
        /// </summary>
        internal static string ExternalCurrent {
            get {
                return ResourceManager.GetString("ExternalCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External power.
        /// </summary>
        internal static string ExternalPower {
            get {
                return ResourceManager.GetString("ExternalPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External pressure drop rate.
        /// </summary>
        internal static string ExternalPressureDropRate {
            get {
                return ResourceManager.GetString("ExternalPressureDropRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to External pressure sensor.
        /// </summary>
        internal static string ExternalPressureSensor {
            get {
                return ResourceManager.GetString("ExternalPressureSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ext press leak rate.
        /// </summary>
        internal static string ExtPressLeakRate {
            get {
                return ResourceManager.GetString("ExtPressLeakRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ext press not reached switch off within time.
        /// </summary>
        internal static string ExtPressNotReachedSwitchOffWithinTime {
            get {
                return ResourceManager.GetString("ExtPressNotReachedSwitchOffWithinTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ext press reached switch off not within limit.
        /// </summary>
        internal static string ExtPressReachedSwitchOffNotWithinLimit {
            get {
                return ResourceManager.GetString("ExtPressReachedSwitchOffNotWithinLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ext press reached switch off within limit.
        /// </summary>
        internal static string ExtPressReachedSwitchOffWithinLimit {
            get {
                return ResourceManager.GetString("ExtPressReachedSwitchOffWithinLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed get ambient from external sensor.
        /// </summary>
        internal static string FailedGetAmbientFromExternalSensor {
            get {
                return ResourceManager.GetString("FailedGetAmbientFromExternalSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed switch on D2.
        /// </summary>
        internal static string FailedSwitchOnD2 {
            get {
                return ResourceManager.GetString("FailedSwitchOnD2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to configure the instrument.
        /// </summary>
        internal static string FailedToConfigureTheInstrument {
            get {
                return ResourceManager.GetString("FailedToConfigureTheInstrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to open channel to multimeter.
        /// </summary>
        internal static string FailedToOpenChannelToMultimeter {
            get {
                return ResourceManager.GetString("FailedToOpenChannelToMultimeter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to read peltier temperatures.
        /// </summary>
        internal static string FailedToReadPeltierTemperatures {
            get {
                return ResourceManager.GetString("FailedToReadPeltierTemperatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to start analysis.
        /// </summary>
        internal static string FailedToStartAnalysis {
            get {
                return ResourceManager.GetString("FailedToStartAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to start measurement.
        /// </summary>
        internal static string FailedToStartMeasurement {
            get {
                return ResourceManager.GetString("FailedToStartMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fall time out of limit.
        /// </summary>
        internal static string FallTimeOutOfLimit {
            get {
                return ResourceManager.GetString("FallTimeOutOfLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filling of tray completed.
        /// </summary>
        internal static string FillingOfTrayCompleted {
            get {
                return ResourceManager.GetString("FillingOfTrayCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fill tray acc to table.
        /// </summary>
        internal static string FillTrayAccToTable {
            get {
                return ResourceManager.GetString("FillTrayAccToTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High current move not OK.
        /// </summary>
        internal static string HighCurrentMoveNotOK {
            get {
                return ResourceManager.GetString("HighCurrentMoveNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High current move OK.
        /// </summary>
        internal static string HighCurrentMoveOK {
            get {
                return ResourceManager.GetString("HighCurrentMoveOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HV module data.
        /// </summary>
        internal static string HVModuleData {
            get {
                return ResourceManager.GetString("HVModuleData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hydroxy acetophenone test sample1m m.
        /// </summary>
        internal static string HydroxyAcetophenoneTestSample1mM {
            get {
                return ResourceManager.GetString("HydroxyAcetophenoneTestSample1mM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injection pressure drop rate.
        /// </summary>
        internal static string InjectionPressureDropRate {
            get {
                return ResourceManager.GetString("InjectionPressureDropRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injection pressure is stable now.
        /// </summary>
        internal static string InjectionPressureIsStableNow {
            get {
                return ResourceManager.GetString("InjectionPressureIsStableNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injection pressure leak rate.
        /// </summary>
        internal static string InjectionPressureLeakRate {
            get {
                return ResourceManager.GetString("InjectionPressureLeakRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injection pressure sensor.
        /// </summary>
        internal static string InjectionPressureSensor {
            get {
                return ResourceManager.GetString("InjectionPressureSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Injection vacuum is stable now.
        /// </summary>
        internal static string InjectionVacuumIsStableNow {
            get {
                return ResourceManager.GetString("InjectionVacuumIsStableNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inject pressure.
        /// </summary>
        internal static string InjectPressure {
            get {
                return ResourceManager.GetString("InjectPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press higher than limit.
        /// </summary>
        internal static string InjPressHigherThanLimit {
            get {
                return ResourceManager.GetString("InjPressHigherThanLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press not created within time.
        /// </summary>
        internal static string InjPressNotCreatedWithinTime {
            get {
                return ResourceManager.GetString("InjPressNotCreatedWithinTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press not reached switch off within time.
        /// </summary>
        internal static string InjPressNotReachedSwitchOffWithinTime {
            get {
                return ResourceManager.GetString("InjPressNotReachedSwitchOffWithinTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press not ready to evaluate.
        /// </summary>
        internal static string InjPressNotReadyToEvaluate {
            get {
                return ResourceManager.GetString("InjPressNotReadyToEvaluate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press not valid for tightness test.
        /// </summary>
        internal static string InjPressNotValidForTightnessTest {
            get {
                return ResourceManager.GetString("InjPressNotValidForTightnessTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press reached switch off press drop ambient not OK.
        /// </summary>
        internal static string InjPressReachedSwitchOffPressDropAmbientNotOK {
            get {
                return ResourceManager.GetString("InjPressReachedSwitchOffPressDropAmbientNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press reached switch off press drop ambient OK.
        /// </summary>
        internal static string InjPressReachedSwitchOffPressDropAmbientOK {
            get {
                return ResourceManager.GetString("InjPressReachedSwitchOffPressDropAmbientOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press reached switch off slope not OK.
        /// </summary>
        internal static string InjPressReachedSwitchOffSlopeNotOK {
            get {
                return ResourceManager.GetString("InjPressReachedSwitchOffSlopeNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press reached switch off slope OK.
        /// </summary>
        internal static string InjPressReachedSwitchOffSlopeOK {
            get {
                return ResourceManager.GetString("InjPressReachedSwitchOffSlopeOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press ready to evaluate.
        /// </summary>
        internal static string InjPressReadyToEvaluate {
            get {
                return ResourceManager.GetString("InjPressReadyToEvaluate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press start tightness test.
        /// </summary>
        internal static string InjPressStartTightnessTest {
            get {
                return ResourceManager.GetString("InjPressStartTightnessTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj pressure slope rate.
        /// </summary>
        internal static string InjPressureSlopeRate {
            get {
                return ResourceManager.GetString("InjPressureSlopeRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj press valid for tightness test.
        /// </summary>
        internal static string InjPressValidForTightnessTest {
            get {
                return ResourceManager.GetString("InjPressValidForTightnessTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj vac higher than limit.
        /// </summary>
        internal static string InjVacHigherThanLimit {
            get {
                return ResourceManager.GetString("InjVacHigherThanLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj vac not created within time.
        /// </summary>
        internal static string InjVacNotCreatedWithinTime {
            get {
                return ResourceManager.GetString("InjVacNotCreatedWithinTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj vac not ready to evaluate.
        /// </summary>
        internal static string InjVacNotReadyToEvaluate {
            get {
                return ResourceManager.GetString("InjVacNotReadyToEvaluate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj vac reached switch off slope not OK.
        /// </summary>
        internal static string InjVacReachedSwitchOffSlopeNotOK {
            get {
                return ResourceManager.GetString("InjVacReachedSwitchOffSlopeNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj vac reached switch off slope OK.
        /// </summary>
        internal static string InjVacReachedSwitchOffSlopeOK {
            get {
                return ResourceManager.GetString("InjVacReachedSwitchOffSlopeOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inj vac ready to evaluate.
        /// </summary>
        internal static string InjVacReadyToEvaluate {
            get {
                return ResourceManager.GetString("InjVacReadyToEvaluate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inlet lifter encoder.
        /// </summary>
        internal static string InletLifterEncoder {
            get {
                return ResourceManager.GetString("InletLifterEncoder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instrument preparation completed.
        /// </summary>
        internal static string InstrumentPreparationCompleted {
            get {
                return ResourceManager.GetString("InstrumentPreparationCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal current.
        /// </summary>
        internal static string InternalCurrent {
            get {
                return ResourceManager.GetString("InternalCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal power.
        /// </summary>
        internal static string InternalPower {
            get {
                return ResourceManager.GetString("InternalPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal pressure sensor.
        /// </summary>
        internal static string InternalPressureSensor {
            get {
                return ResourceManager.GetString("InternalPressureSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Internal vacuum sensor.
        /// </summary>
        internal static string InternalVacuumSensor {
            get {
                return ResourceManager.GetString("InternalVacuumSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IRP level sensing needed time.
        /// </summary>
        internal static string IRPLevelSensingNeededTime {
            get {
                return ResourceManager.GetString("IRPLevelSensingNeededTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Kilo volt.
        /// </summary>
        internal static string KiloVolt {
            get {
                return ResourceManager.GetString("KiloVolt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lamp is switched on warming up.
        /// </summary>
        internal static string LampIsSwitchedOnWarmingUp {
            get {
                return ResourceManager.GetString("LampIsSwitchedOnWarmingUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak current.
        /// </summary>
        internal static string LeakCurrent {
            get {
                return ResourceManager.GetString("LeakCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak current is out of limit.
        /// </summary>
        internal static string LeakCurrentIsOutOfLimit {
            get {
                return ResourceManager.GetString("LeakCurrentIsOutOfLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak current is within the limit.
        /// </summary>
        internal static string LeakCurrentIsWithinTheLimit {
            get {
                return ResourceManager.GetString("LeakCurrentIsWithinTheLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak is higher than the limit.
        /// </summary>
        internal static string LeakIsHigherThanTheLimit {
            get {
                return ResourceManager.GetString("LeakIsHigherThanTheLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Leak is within the limit.
        /// </summary>
        internal static string LeakIsWithinTheLimit {
            get {
                return ResourceManager.GetString("LeakIsWithinTheLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lifter current.
        /// </summary>
        internal static string LifterCurrent {
            get {
                return ResourceManager.GetString("LifterCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lifter current mean val down move.
        /// </summary>
        internal static string LifterCurrentMeanValDownMove {
            get {
                return ResourceManager.GetString("LifterCurrentMeanValDownMove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lifter current mean val up move.
        /// </summary>
        internal static string LifterCurrentMeanValUpMove {
            get {
                return ResourceManager.GetString("LifterCurrentMeanValUpMove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lifter move range not OK.
        /// </summary>
        internal static string LifterMoveRangeNotOK {
            get {
                return ResourceManager.GetString("LifterMoveRangeNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lifter move range OK.
        /// </summary>
        internal static string LifterMoveRangeOK {
            get {
                return ResourceManager.GetString("LifterMoveRangeOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lifter moving range.
        /// </summary>
        internal static string LifterMovingRange {
            get {
                return ResourceManager.GetString("LifterMovingRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lift finger clearance.
        /// </summary>
        internal static string LiftFingerClearance {
            get {
                return ResourceManager.GetString("LiftFingerClearance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lift finger clearance not OK.
        /// </summary>
        internal static string LiftFingerClearanceNotOK {
            get {
                return ResourceManager.GetString("LiftFingerClearanceNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lift finger clearance OK.
        /// </summary>
        internal static string LiftFingerClearanceOK {
            get {
                return ResourceManager.GetString("LiftFingerClearanceOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lift finger deviation.
        /// </summary>
        internal static string LiftFingerDeviation {
            get {
                return ResourceManager.GetString("LiftFingerDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lift finger deviation in limit.
        /// </summary>
        internal static string LiftFingerDeviationInLimit {
            get {
                return ResourceManager.GetString("LiftFingerDeviationInLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lift finger deviation out of limit.
        /// </summary>
        internal static string LiftFingerDeviationOutOfLimit {
            get {
                return ResourceManager.GetString("LiftFingerDeviationOutOfLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Limit start greater stop index.
        /// </summary>
        internal static string LimitStartGreaterStopIndex {
            get {
                return ResourceManager.GetString("LimitStartGreaterStopIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Low current move not OK.
        /// </summary>
        internal static string LowCurrentMoveNotOK {
            get {
                return ResourceManager.GetString("LowCurrentMoveNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Low current move OK.
        /// </summary>
        internal static string LowCurrentMoveOK {
            get {
                return ResourceManager.GetString("LowCurrentMoveOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure the top cover is closed.
        /// </summary>
        internal static string MakeSureTheTopCoverIsClosed {
            get {
                return ResourceManager.GetString("MakeSureTheTopCoverIsClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Make sure the tray door is closed.
        /// </summary>
        internal static string MakeSureTheTrayDoorIsClosed {
            get {
                return ResourceManager.GetString("MakeSureTheTrayDoorIsClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MAU.
        /// </summary>
        internal static string MAU {
            get {
                return ResourceManager.GetString("MAU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MAU per hour.
        /// </summary>
        internal static string MAUPerHour {
            get {
                return ResourceManager.GetString("MAUPerHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum measured injection pressure.
        /// </summary>
        internal static string MaximumMeasuredInjectionPressure {
            get {
                return ResourceManager.GetString("MaximumMeasuredInjectionPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum measured injection vacuum.
        /// </summary>
        internal static string MaximumMeasuredInjectionVacuum {
            get {
                return ResourceManager.GetString("MaximumMeasuredInjectionVacuum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum measured system pressure.
        /// </summary>
        internal static string MaximumMeasuredSystemPressure {
            get {
                return ResourceManager.GetString("MaximumMeasuredSystemPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximum measured system vacuum.
        /// </summary>
        internal static string MaximumMeasuredSystemVacuum {
            get {
                return ResourceManager.GetString("MaximumMeasuredSystemVacuum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mbar.
        /// </summary>
        internal static string Mbar {
            get {
                return ResourceManager.GetString("Mbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mbar per second.
        /// </summary>
        internal static string MbarPerSecond {
            get {
                return ResourceManager.GetString("MbarPerSecond", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured ambient temperature.
        /// </summary>
        internal static string MeasuredAmbientTemperature {
            get {
                return ResourceManager.GetString("MeasuredAmbientTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured baseline deflection.
        /// </summary>
        internal static string MeasuredBaselineDeflection {
            get {
                return ResourceManager.GetString("MeasuredBaselineDeflection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured current stability.
        /// </summary>
        internal static string MeasuredCurrentStability {
            get {
                return ResourceManager.GetString("MeasuredCurrentStability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured intensity level vacuum.
        /// </summary>
        internal static string MeasuredIntensityLevelVacuum {
            get {
                return ResourceManager.GetString("MeasuredIntensityLevelVacuum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured maximum leak current.
        /// </summary>
        internal static string MeasuredMaximumLeakCurrent {
            get {
                return ResourceManager.GetString("MeasuredMaximumLeakCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured mean current.
        /// </summary>
        internal static string MeasuredMeanCurrent {
            get {
                return ResourceManager.GetString("MeasuredMeanCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured mean power.
        /// </summary>
        internal static string MeasuredMeanPower {
            get {
                return ResourceManager.GetString("MeasuredMeanPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured minimum leak current.
        /// </summary>
        internal static string MeasuredMinimumLeakCurrent {
            get {
                return ResourceManager.GetString("MeasuredMinimumLeakCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured power stability.
        /// </summary>
        internal static string MeasuredPowerStability {
            get {
                return ResourceManager.GetString("MeasuredPowerStability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measured ref pin width.
        /// </summary>
        internal static string MeasuredRefPinWidth {
            get {
                return ResourceManager.GetString("MeasuredRefPinWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minutes.
        /// </summary>
        internal static string Minutes {
            get {
                return ResourceManager.GetString("Minutes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor current dev down move.
        /// </summary>
        internal static string MotorCurrentDevDownMove {
            get {
                return ResourceManager.GetString("MotorCurrentDevDownMove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Motor current dev up move.
        /// </summary>
        internal static string MotorCurrentDevUpMove {
            get {
                return ResourceManager.GetString("MotorCurrentDevUpMove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Moved encoder steps.
        /// </summary>
        internal static string MovedEncoderSteps {
            get {
                return ResourceManager.GetString("MovedEncoderSteps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Needed time.
        /// </summary>
        internal static string NeededTime {
            get {
                return ResourceManager.GetString("NeededTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Negative voltage deviation.
        /// </summary>
        internal static string NegativeVoltageDeviation {
            get {
                return ResourceManager.GetString("NegativeVoltageDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Noise drift cassette installation not OK.
        /// </summary>
        internal static string NoiseDriftCassetteInstallationNotOK {
            get {
                return ResourceManager.GetString("NoiseDriftCassetteInstallationNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Noise drift cassette installation OK.
        /// </summary>
        internal static string NoiseDriftCassetteInstallationOK {
            get {
                return ResourceManager.GetString("NoiseDriftCassetteInstallationOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Noise drift temp stab OK.
        /// </summary>
        internal static string NoiseDriftTempStabOK {
            get {
                return ResourceManager.GetString("NoiseDriftTempStabOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Noise drift user confirmed installation of correct cassette.
        /// </summary>
        internal static string NoiseDriftUserConfirmedInstallationOfCorrectCassette {
            get {
                return ResourceManager.GetString("NoiseDriftUserConfirmedInstallationOfCorrectCassette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Noise sig1 not OK.
        /// </summary>
        internal static string NoiseSig1NotOK {
            get {
                return ResourceManager.GetString("NoiseSig1NotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Noise sig2 not OK.
        /// </summary>
        internal static string NoiseSig2NotOK {
            get {
                return ResourceManager.GetString("NoiseSig2NotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Outlet lifter encoder.
        /// </summary>
        internal static string OutletLifterEncoder {
            get {
                return ResourceManager.GetString("OutletLifterEncoder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Peak area.
        /// </summary>
        internal static string PeakArea {
            get {
                return ResourceManager.GetString("PeakArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Peak migration time.
        /// </summary>
        internal static string PeakMigrationTime {
            get {
                return ResourceManager.GetString("PeakMigrationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please close top cover.
        /// </summary>
        internal static string PleaseCloseTopCover {
            get {
                return ResourceManager.GetString("PleaseCloseTopCover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please close tray door.
        /// </summary>
        internal static string PleaseCloseTrayDoor {
            get {
                return ResourceManager.GetString("PleaseCloseTrayDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please close tray door short.
        /// </summary>
        internal static string PleaseCloseTrayDoorShort {
            get {
                return ResourceManager.GetString("PleaseCloseTrayDoorShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please close waste and electrolyte bottle.
        /// </summary>
        internal static string PleaseCloseWasteAndElectrolyteBottle {
            get {
                return ResourceManager.GetString("PleaseCloseWasteAndElectrolyteBottle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please empty waste and electrolyte bottle.
        /// </summary>
        internal static string PleaseEmptyWasteAndElectrolyteBottle {
            get {
                return ResourceManager.GetString("PleaseEmptyWasteAndElectrolyteBottle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please insert high voltage cassette.
        /// </summary>
        internal static string PleaseInsertHighVoltageCassette {
            get {
                return ResourceManager.GetString("PleaseInsertHighVoltageCassette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please install noise drift cassette.
        /// </summary>
        internal static string PleaseInstallNoiseDriftCassette {
            get {
                return ResourceManager.GetString("PleaseInstallNoiseDriftCassette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please install noise drift cassette green.
        /// </summary>
        internal static string PleaseInstallNoiseDriftCassetteGreen {
            get {
                return ResourceManager.GetString("PleaseInstallNoiseDriftCassetteGreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please install the test cassette with capillary.
        /// </summary>
        internal static string PleaseInstallTheTestCassetteWithCapillary {
            get {
                return ResourceManager.GetString("PleaseInstallTheTestCassetteWithCapillary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please make sure external pressure.
        /// </summary>
        internal static string PleaseMakeSureExternalPressure {
            get {
                return ResourceManager.GetString("PleaseMakeSureExternalPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please open the waste and electrolyte bottle.
        /// </summary>
        internal static string PleaseOpenTheWasteAndElectrolyteBottle {
            get {
                return ResourceManager.GetString("PleaseOpenTheWasteAndElectrolyteBottle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please open top cover.
        /// </summary>
        internal static string PleaseOpenTopCover {
            get {
                return ResourceManager.GetString("PleaseOpenTopCover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please open tray door.
        /// </summary>
        internal static string PleaseOpenTrayDoor {
            get {
                return ResourceManager.GetString("PleaseOpenTrayDoor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Position.
        /// </summary>
        internal static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Positioning tray pos finished.
        /// </summary>
        internal static string PositioningTrayPosFinished {
            get {
                return ResourceManager.GetString("PositioningTrayPosFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Positive voltage deviation.
        /// </summary>
        internal static string PositiveVoltageDeviation {
            get {
                return ResourceManager.GetString("PositiveVoltageDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Postrun completed.
        /// </summary>
        internal static string PostrunCompleted {
            get {
                return ResourceManager.GetString("PostrunCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power in limits.
        /// </summary>
        internal static string PowerInLimits {
            get {
                return ResourceManager.GetString("PowerInLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power in watt.
        /// </summary>
        internal static string PowerInWatt {
            get {
                return ResourceManager.GetString("PowerInWatt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Power out of limits.
        /// </summary>
        internal static string PowerOutOfLimits {
            get {
                return ResourceManager.GetString("PowerOutOfLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preconditioning flush completed.
        /// </summary>
        internal static string PreconditioningFlushCompleted {
            get {
                return ResourceManager.GetString("PreconditioningFlushCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pressure drop rate.
        /// </summary>
        internal static string PressureDropRate {
            get {
                return ResourceManager.GetString("PressureDropRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pressure in mbar.
        /// </summary>
        internal static string PressureInMbar {
            get {
                return ResourceManager.GetString("PressureInMbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pressure leak rate.
        /// </summary>
        internal static string PressureLeakRate {
            get {
                return ResourceManager.GetString("PressureLeakRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference pin position deviation.
        /// </summary>
        internal static string ReferencePinPositionDeviation {
            get {
                return ResourceManager.GetString("ReferencePinPositionDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ref pin pos dev clockw not OK.
        /// </summary>
        internal static string RefPinPosDevClockwNotOK {
            get {
                return ResourceManager.GetString("RefPinPosDevClockwNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ref pin pos dev clockw OK.
        /// </summary>
        internal static string RefPinPosDevClockwOK {
            get {
                return ResourceManager.GetString("RefPinPosDevClockwOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ref pin pos dev counter clockw not OK.
        /// </summary>
        internal static string RefPinPosDevCounterClockwNotOK {
            get {
                return ResourceManager.GetString("RefPinPosDevCounterClockwNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ref pin pos dev counter clockw OK.
        /// </summary>
        internal static string RefPinPosDevCounterClockwOK {
            get {
                return ResourceManager.GetString("RefPinPosDevCounterClockwOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove unknown vial.
        /// </summary>
        internal static string RemoveUnknownVial {
            get {
                return ResourceManager.GetString("RemoveUnknownVial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenish level sensor.
        /// </summary>
        internal static string ReplenishLevelSensor {
            get {
                return ResourceManager.GetString("ReplenishLevelSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenish level sensor stability timed out.
        /// </summary>
        internal static string ReplenishLevelSensorStabilityTimedOut {
            get {
                return ResourceManager.GetString("ReplenishLevelSensorStabilityTimedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenish level sensor vacuum in limits.
        /// </summary>
        internal static string ReplenishLevelSensorVacuumInLimits {
            get {
                return ResourceManager.GetString("ReplenishLevelSensorVacuumInLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenish level sensor vacuum out of limits.
        /// </summary>
        internal static string ReplenishLevelSensorVacuumOutOfLimits {
            get {
                return ResourceManager.GetString("ReplenishLevelSensorVacuumOutOfLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenish level vacuum.
        /// </summary>
        internal static string ReplenishLevelVacuum {
            get {
                return ResourceManager.GetString("ReplenishLevelVacuum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenish level vacuum active in limits.
        /// </summary>
        internal static string ReplenishLevelVacuumActiveInLimits {
            get {
                return ResourceManager.GetString("ReplenishLevelVacuumActiveInLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenish level vacuum active out of limits.
        /// </summary>
        internal static string ReplenishLevelVacuumActiveOutOfLimits {
            get {
                return ResourceManager.GetString("ReplenishLevelVacuumActiveOutOfLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenish level vacuum actual.
        /// </summary>
        internal static string ReplenishLevelVacuumActual {
            get {
                return ResourceManager.GetString("ReplenishLevelVacuumActual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenish lifter encoder.
        /// </summary>
        internal static string ReplenishLifterEncoder {
            get {
                return ResourceManager.GetString("ReplenishLifterEncoder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenishment.
        /// </summary>
        internal static string Replenishment {
            get {
                return ResourceManager.GetString("Replenishment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replenishment check completed.
        /// </summary>
        internal static string ReplenishmentCheckCompleted {
            get {
                return ResourceManager.GetString("ReplenishmentCheckCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rise time out of limit.
        /// </summary>
        internal static string RiseTimeOutOfLimit {
            get {
                return ResourceManager.GetString("RiseTimeOutOfLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RSD of migration time.
        /// </summary>
        internal static string RSDOfMigrationTime {
            get {
                return ResourceManager.GetString("RSDOfMigrationTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RSD of peak area.
        /// </summary>
        internal static string RSDOfPeakArea {
            get {
                return ResourceManager.GetString("RSDOfPeakArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Seconds.
        /// </summary>
        internal static string Seconds {
            get {
                return ResourceManager.GetString("Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected tests stored.
        /// </summary>
        internal static string SelectedTestsStored {
            get {
                return ResourceManager.GetString("SelectedTestsStored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor calibration finished.
        /// </summary>
        internal static string SensorCalibrationFinished {
            get {
                return ResourceManager.GetString("SensorCalibrationFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sensor data.
        /// </summary>
        internal static string SensorData {
            get {
                return ResourceManager.GetString("SensorData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal1 drift.
        /// </summary>
        internal static string Signal1Drift {
            get {
                return ResourceManager.GetString("Signal1Drift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal1 noise.
        /// </summary>
        internal static string Signal1Noise {
            get {
                return ResourceManager.GetString("Signal1Noise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal2 drift.
        /// </summary>
        internal static string Signal2Drift {
            get {
                return ResourceManager.GetString("Signal2Drift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal2 noise.
        /// </summary>
        internal static string Signal2Noise {
            get {
                return ResourceManager.GetString("Signal2Noise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal range too short.
        /// </summary>
        internal static string SignalRangeTooShort {
            get {
                return ResourceManager.GetString("SignalRangeTooShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sodium hydroxide solution10 n06ml.
        /// </summary>
        internal static string SodiumHydroxideSolution10N06ml {
            get {
                return ResourceManager.GetString("SodiumHydroxideSolution10N06ml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard vial for inlet lifter.
        /// </summary>
        internal static string StandardVialForInletLifter {
            get {
                return ResourceManager.GetString("StandardVialForInletLifter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard vial for outlet lifter.
        /// </summary>
        internal static string StandardVialForOutletLifter {
            get {
                return ResourceManager.GetString("StandardVialForOutletLifter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard vial for replenish lifter.
        /// </summary>
        internal static string StandardVialForReplenishLifter {
            get {
                return ResourceManager.GetString("StandardVialForReplenishLifter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start condition cooling test reached.
        /// </summary>
        internal static string StartConditionCoolingTestReached {
            get {
                return ResourceManager.GetString("StartConditionCoolingTestReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start temperature.
        /// </summary>
        internal static string StartTemperature {
            get {
                return ResourceManager.GetString("StartTemperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press not created within time.
        /// </summary>
        internal static string SysPressNotCreatedWithinTime {
            get {
                return ResourceManager.GetString("SysPressNotCreatedWithinTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press not reached switch off within time.
        /// </summary>
        internal static string SysPressNotReachedSwitchOffWithinTime {
            get {
                return ResourceManager.GetString("SysPressNotReachedSwitchOffWithinTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press not valid for tightness test.
        /// </summary>
        internal static string SysPressNotValidForTightnessTest {
            get {
                return ResourceManager.GetString("SysPressNotValidForTightnessTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press reached switch off press drop ambient not OK.
        /// </summary>
        internal static string SysPressReachedSwitchOffPressDropAmbientNotOK {
            get {
                return ResourceManager.GetString("SysPressReachedSwitchOffPressDropAmbientNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press reached switch off press drop ambient OK.
        /// </summary>
        internal static string SysPressReachedSwitchOffPressDropAmbientOK {
            get {
                return ResourceManager.GetString("SysPressReachedSwitchOffPressDropAmbientOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press reached switch off press drop fill not OK.
        /// </summary>
        internal static string SysPressReachedSwitchOffPressDropFillNotOK {
            get {
                return ResourceManager.GetString("SysPressReachedSwitchOffPressDropFillNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press reached switch off press drop fill OK.
        /// </summary>
        internal static string SysPressReachedSwitchOffPressDropFillOK {
            get {
                return ResourceManager.GetString("SysPressReachedSwitchOffPressDropFillOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press reached switch off press drop flush not OK.
        /// </summary>
        internal static string SysPressReachedSwitchOffPressDropFlushNotOK {
            get {
                return ResourceManager.GetString("SysPressReachedSwitchOffPressDropFlushNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press reached switch off press drop flush OK.
        /// </summary>
        internal static string SysPressReachedSwitchOffPressDropFlushOK {
            get {
                return ResourceManager.GetString("SysPressReachedSwitchOffPressDropFlushOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press reached value within time.
        /// </summary>
        internal static string SysPressReachedValueWithinTime {
            get {
                return ResourceManager.GetString("SysPressReachedValueWithinTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press start tightness test.
        /// </summary>
        internal static string SysPressStartTightnessTest {
            get {
                return ResourceManager.GetString("SysPressStartTightnessTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press valid for tightness test.
        /// </summary>
        internal static string SysPressValidForTightnessTest {
            get {
                return ResourceManager.GetString("SysPressValidForTightnessTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys press value after press release.
        /// </summary>
        internal static string SysPressValueAfterPressRelease {
            get {
                return ResourceManager.GetString("SysPressValueAfterPressRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System press and vac ready.
        /// </summary>
        internal static string SystemPressAndVacReady {
            get {
                return ResourceManager.GetString("SystemPressAndVacReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System pressure.
        /// </summary>
        internal static string SystemPressure {
            get {
                return ResourceManager.GetString("SystemPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System vacuum.
        /// </summary>
        internal static string SystemVacuum {
            get {
                return ResourceManager.GetString("SystemVacuum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys vac not reached switch off within time.
        /// </summary>
        internal static string SysVacNotReachedSwitchOffWithinTime {
            get {
                return ResourceManager.GetString("SysVacNotReachedSwitchOffWithinTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys vac not valid for tightness test.
        /// </summary>
        internal static string SysVacNotValidForTightnessTest {
            get {
                return ResourceManager.GetString("SysVacNotValidForTightnessTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys vac reached value within time.
        /// </summary>
        internal static string SysVacReachedValueWithinTime {
            get {
                return ResourceManager.GetString("SysVacReachedValueWithinTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys vac start tightness test.
        /// </summary>
        internal static string SysVacStartTightnessTest {
            get {
                return ResourceManager.GetString("SysVacStartTightnessTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys vac valid for tightness test.
        /// </summary>
        internal static string SysVacValidForTightnessTest {
            get {
                return ResourceManager.GetString("SysVacValidForTightnessTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sys vac value after vac release.
        /// </summary>
        internal static string SysVacValueAfterVacRelease {
            get {
                return ResourceManager.GetString("SysVacValueAfterVacRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature signals.
        /// </summary>
        internal static string TemperatureSignals {
            get {
                return ResourceManager.GetString("TemperatureSignals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temp in deg c.
        /// </summary>
        internal static string TempInDegC {
            get {
                return ResourceManager.GetString("TempInDegC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temp sensor cassette not OK.
        /// </summary>
        internal static string TempSensorCassetteNotOK {
            get {
                return ResourceManager.GetString("TempSensorCassetteNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temp sensor peltier cold not OK.
        /// </summary>
        internal static string TempSensorPeltierColdNotOK {
            get {
                return ResourceManager.GetString("TempSensorPeltierColdNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temp sensor peltier hot not OK.
        /// </summary>
        internal static string TempSensorPeltierHotNotOK {
            get {
                return ResourceManager.GetString("TempSensorPeltierHotNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test aborted.
        /// </summary>
        internal static string TestAborted {
            get {
                return ResourceManager.GetString("TestAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test aborted by user.
        /// </summary>
        internal static string TestAbortedByUser {
            get {
                return ResourceManager.GetString("TestAbortedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Test comment no cassette required.
        /// </summary>
        internal static string TestCommentNoCassetteRequired {
            get {
                return ResourceManager.GetString("TestCommentNoCassetteRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time in seconds.
        /// </summary>
        internal static string TimeInSeconds {
            get {
                return ResourceManager.GetString("TimeInSeconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout activate fill valve.
        /// </summary>
        internal static string TimeoutActivateFillValve {
            get {
                return ResourceManager.GetString("TimeoutActivateFillValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout activate junction valve.
        /// </summary>
        internal static string TimeoutActivateJunctionValve {
            get {
                return ResourceManager.GetString("TimeoutActivateJunctionValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout cooling down cassette.
        /// </summary>
        internal static string TimeoutCoolingDownCassette {
            get {
                return ResourceManager.GetString("TimeoutCoolingDownCassette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout create ext press.
        /// </summary>
        internal static string TimeoutCreateExtPress {
            get {
                return ResourceManager.GetString("TimeoutCreateExtPress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout create sys press vac.
        /// </summary>
        internal static string TimeoutCreateSysPressVac {
            get {
                return ResourceManager.GetString("TimeoutCreateSysPressVac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout deactivate junction valve.
        /// </summary>
        internal static string TimeoutDeactivateJunctionValve {
            get {
                return ResourceManager.GetString("TimeoutDeactivateJunctionValve", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout deactivate valves.
        /// </summary>
        internal static string TimeoutDeactivateValves {
            get {
                return ResourceManager.GetString("TimeoutDeactivateValves", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout get lift finger clearance inlet.
        /// </summary>
        internal static string TimeoutGetLiftFingerClearanceInlet {
            get {
                return ResourceManager.GetString("TimeoutGetLiftFingerClearanceInlet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout get lift finger dev inlet.
        /// </summary>
        internal static string TimeoutGetLiftFingerDevInlet {
            get {
                return ResourceManager.GetString("TimeoutGetLiftFingerDevInlet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout get lift finger dev outlet.
        /// </summary>
        internal static string TimeoutGetLiftFingerDevOutlet {
            get {
                return ResourceManager.GetString("TimeoutGetLiftFingerDevOutlet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout get lift finger dev replenish.
        /// </summary>
        internal static string TimeoutGetLiftFingerDevReplenish {
            get {
                return ResourceManager.GetString("TimeoutGetLiftFingerDevReplenish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout init vialhandler.
        /// </summary>
        internal static string TimeoutInitVialhandler {
            get {
                return ResourceManager.GetString("TimeoutInitVialhandler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout loading replenish vial.
        /// </summary>
        internal static string TimeoutLoadingReplenishVial {
            get {
                return ResourceManager.GetString("TimeoutLoadingReplenishVial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout moving tray.
        /// </summary>
        internal static string TimeoutMovingTray {
            get {
                return ResourceManager.GetString("TimeoutMovingTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout occured during test run.
        /// </summary>
        internal static string TimeoutOccuredDuringTestRun {
            get {
                return ResourceManager.GetString("TimeoutOccuredDuringTestRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout occured wait stable tray temp.
        /// </summary>
        internal static string TimeoutOccuredWaitStableTrayTemp {
            get {
                return ResourceManager.GetString("TimeoutOccuredWaitStableTrayTemp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout occured while aborting analysis.
        /// </summary>
        internal static string TimeoutOccuredWhileAbortingAnalysis {
            get {
                return ResourceManager.GetString("TimeoutOccuredWhileAbortingAnalysis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout occured while preparing detector.
        /// </summary>
        internal static string TimeoutOccuredWhilePreparingDetector {
            get {
                return ResourceManager.GetString("TimeoutOccuredWhilePreparingDetector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout occured while preparing instrument.
        /// </summary>
        internal static string TimeoutOccuredWhilePreparingInstrument {
            get {
                return ResourceManager.GetString("TimeoutOccuredWhilePreparingInstrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout occured while removing the vial from the replenish lifter.
        /// </summary>
        internal static string TimeoutOccuredWhileRemovingTheVialFromTheReplenishLifter {
            get {
                return ResourceManager.GetString("TimeoutOccuredWhileRemovingTheVialFromTheReplenishLifter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout release sys press vac.
        /// </summary>
        internal static string TimeoutReleaseSysPressVac {
            get {
                return ResourceManager.GetString("TimeoutReleaseSysPressVac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout remove vial from inlet lifter.
        /// </summary>
        internal static string TimeoutRemoveVialFromInletLifter {
            get {
                return ResourceManager.GetString("TimeoutRemoveVialFromInletLifter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout remove vial from outlet lifter.
        /// </summary>
        internal static string TimeoutRemoveVialFromOutletLifter {
            get {
                return ResourceManager.GetString("TimeoutRemoveVialFromOutletLifter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout remove vial from replenish lifter.
        /// </summary>
        internal static string TimeoutRemoveVialFromReplenishLifter {
            get {
                return ResourceManager.GetString("TimeoutRemoveVialFromReplenishLifter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout sealing inlet lifter.
        /// </summary>
        internal static string TimeoutSealingInletLifter {
            get {
                return ResourceManager.GetString("TimeoutSealingInletLifter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout sealing outlet lifter.
        /// </summary>
        internal static string TimeoutSealingOutletLifter {
            get {
                return ResourceManager.GetString("TimeoutSealingOutletLifter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout sensor calibration.
        /// </summary>
        internal static string TimeoutSensorCalibration {
            get {
                return ResourceManager.GetString("TimeoutSensorCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout starting cooling test.
        /// </summary>
        internal static string TimeoutStartingCoolingTest {
            get {
                return ResourceManager.GetString("TimeoutStartingCoolingTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout sys press release.
        /// </summary>
        internal static string TimeoutSysPressRelease {
            get {
                return ResourceManager.GetString("TimeoutSysPressRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout sys vac release.
        /// </summary>
        internal static string TimeoutSysVacRelease {
            get {
                return ResourceManager.GetString("TimeoutSysVacRelease", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout wait for stable noise drift.
        /// </summary>
        internal static string TimeoutWaitForStableNoiseDrift {
            get {
                return ResourceManager.GetString("TimeoutWaitForStableNoiseDrift", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout waiting for stable inj press.
        /// </summary>
        internal static string TimeoutWaitingForStableInjPress {
            get {
                return ResourceManager.GetString("TimeoutWaitingForStableInjPress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout waiting for stable inj vac.
        /// </summary>
        internal static string TimeoutWaitingForStableInjVac {
            get {
                return ResourceManager.GetString("TimeoutWaitingForStableInjVac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout waiting for stable sys press.
        /// </summary>
        internal static string TimeoutWaitingForStableSysPress {
            get {
                return ResourceManager.GetString("TimeoutWaitingForStableSysPress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout waiting for stable sys vac.
        /// </summary>
        internal static string TimeoutWaitingForStableSysVac {
            get {
                return ResourceManager.GetString("TimeoutWaitingForStableSysVac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout while running cosylist.
        /// </summary>
        internal static string TimeoutWhileRunningCosylist {
            get {
                return ResourceManager.GetString("TimeoutWhileRunningCosylist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Timeout while stopping prepare run.
        /// </summary>
        internal static string TimeoutWhileStoppingPrepareRun {
            get {
                return ResourceManager.GetString("TimeoutWhileStoppingPrepareRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time reach sys operating press.
        /// </summary>
        internal static string TimeReachSysOperatingPress {
            get {
                return ResourceManager.GetString("TimeReachSysOperatingPress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time reach sys operating vac.
        /// </summary>
        internal static string TimeReachSysOperatingVac {
            get {
                return ResourceManager.GetString("TimeReachSysOperatingVac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top cover and tray sensor OK.
        /// </summary>
        internal static string TopCoverAndTraySensorOK {
            get {
                return ResourceManager.GetString("TopCoverAndTraySensorOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Top cover is open.
        /// </summary>
        internal static string TopCoverIsOpen {
            get {
                return ResourceManager.GetString("TopCoverIsOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray door is open.
        /// </summary>
        internal static string TrayDoorIsOpen {
            get {
                return ResourceManager.GetString("TrayDoorIsOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray temperature sensor.
        /// </summary>
        internal static string TrayTemperatureSensor {
            get {
                return ResourceManager.GetString("TrayTemperatureSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tray temp sens not connect.
        /// </summary>
        internal static string TrayTempSensNotConnect {
            get {
                return ResourceManager.GetString("TrayTempSensNotConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable open monitor channel.
        /// </summary>
        internal static string UnableOpenMonitorChannel {
            get {
                return ResourceManager.GetString("UnableOpenMonitorChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable open raw data channel.
        /// </summary>
        internal static string UnableOpenRawDataChannel {
            get {
                return ResourceManager.GetString("UnableOpenRawDataChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable open trace channel.
        /// </summary>
        internal static string UnableOpenTraceChannel {
            get {
                return ResourceManager.GetString("UnableOpenTraceChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable start monitoring.
        /// </summary>
        internal static string UnableStartMonitoring {
            get {
                return ResourceManager.GetString("UnableStartMonitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown vial in tray.
        /// </summary>
        internal static string UnknownVialInTray {
            get {
                return ResourceManager.GetString("UnknownVialInTray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up move current not OK.
        /// </summary>
        internal static string UpMoveCurrentNotOK {
            get {
                return ResourceManager.GetString("UpMoveCurrentNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up move current OK.
        /// </summary>
        internal static string UpMoveCurrentOK {
            get {
                return ResourceManager.GetString("UpMoveCurrentOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use500ml bottles are waste and electrolyte bottles empty.
        /// </summary>
        internal static string Use500mlBottlesAreWasteAndElectrolyteBottlesEmpty {
            get {
                return ResourceManager.GetString("Use500mlBottlesAreWasteAndElectrolyteBottlesEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User canceled request for external pressure.
        /// </summary>
        internal static string UserCanceledRequestForExternalPressure {
            get {
                return ResourceManager.GetString("UserCanceledRequestForExternalPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User confirmed external pressure applied.
        /// </summary>
        internal static string UserConfirmedExternalPressureApplied {
            get {
                return ResourceManager.GetString("UserConfirmedExternalPressureApplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User confirmed installation of correct cassette.
        /// </summary>
        internal static string UserConfirmedInstallationOfCorrectCassette {
            get {
                return ResourceManager.GetString("UserConfirmedInstallationOfCorrectCassette", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User confirmed test cassette with capillary install OK.
        /// </summary>
        internal static string UserConfirmedTestCassetteWithCapillaryInstallOK {
            get {
                return ResourceManager.GetString("UserConfirmedTestCassetteWithCapillaryInstallOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vac reached switch off vac drop not OK.
        /// </summary>
        internal static string VacReachedSwitchOffVacDropNotOK {
            get {
                return ResourceManager.GetString("VacReachedSwitchOffVacDropNotOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vac reached switch off vac drop OK.
        /// </summary>
        internal static string VacReachedSwitchOffVacDropOK {
            get {
                return ResourceManager.GetString("VacReachedSwitchOffVacDropOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vacuum and pressure in mbar.
        /// </summary>
        internal static string VacuumAndPressureInMbar {
            get {
                return ResourceManager.GetString("VacuumAndPressureInMbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vacuum drop rate.
        /// </summary>
        internal static string VacuumDropRate {
            get {
                return ResourceManager.GetString("VacuumDropRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vacuum in mbar.
        /// </summary>
        internal static string VacuumInMbar {
            get {
                return ResourceManager.GetString("VacuumInMbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vacuum leak rate.
        /// </summary>
        internal static string VacuumLeakRate {
            get {
                return ResourceManager.GetString("VacuumLeakRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vacuum not be within time limit.
        /// </summary>
        internal static string VacuumNotBeWithinTimeLimit {
            get {
                return ResourceManager.GetString("VacuumNotBeWithinTimeLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vacuum slope rate.
        /// </summary>
        internal static string VacuumSlopeRate {
            get {
                return ResourceManager.GetString("VacuumSlopeRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vial.
        /// </summary>
        internal static string Vial {
            get {
                return ResourceManager.GetString("Vial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vial sensor check OK.
        /// </summary>
        internal static string VialSensorCheckOK {
            get {
                return ResourceManager.GetString("VialSensorCheckOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vial sensor check out of limit.
        /// </summary>
        internal static string VialSensorCheckOutOfLimit {
            get {
                return ResourceManager.GetString("VialSensorCheckOutOfLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vial sensor check time out.
        /// </summary>
        internal static string VialSensorCheckTimeOut {
            get {
                return ResourceManager.GetString("VialSensorCheckTimeOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Voltage in KV.
        /// </summary>
        internal static string VoltageInKV {
            get {
                return ResourceManager.GetString("VoltageInKV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting cassette ambient.
        /// </summary>
        internal static string WaitingCassetteAmbient {
            get {
                return ResourceManager.GetString("WaitingCassetteAmbient", resourceCulture);
            }
        }
    }
}
