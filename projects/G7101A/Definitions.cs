namespace G7101A
{
    /// <summary>
    /// The tests of the final-test set, by the ids the test selection publishes as the global
    /// information "SelectedTests".
    /// </summary>
    public enum PerformanceTest
    {
        BasicSetupT7101A, BubbleTest, CEAndLifterDetection, CETray, CleanTubes, ColumnTemperaturePerformance, Confirmation,
        ElectrospraySystem, IRP, IRPAirDetection, IRPCapabilityTest, IRPInRepeat, LifterHolderAndRampsCalibration, LifterOneVial,
        LifterVialAndHolderCalibration, ReleaseSysPressAndVacuum, StackingOneVial, StackingTwoVialsMethod1, StackingTwoVialsMethod2,
        StackingTwoVialsMethod3, StackingTwoVialsMethod4, StackingTwoVialsMethod5, StackingTwoVialsMethod6, StackingTwoVialsWithoutStop,
        TestTubingRun, VacuumPressCalibration
    }

    /// <summary>
    /// The CE module's pressure monitor signals (RAWD:SIGMON).
    /// </summary>
    public enum MonitorChannels
    {
        InternalPressure = 11, InternalVacuum = 12, ReplenishLevel = 13, InjectionPressure = 14, ExternalPressure = 15
    }

    /// <summary>
    /// The cassette temperature signals of the CE module.
    /// </summary>
    public enum SignalID
    {
        ACTUAL_CASSETTE_TEMPERATURE = 25, ACTUAL_PELTIER_COLD_SIDE_TEMP = 26, ACTUAL_PELTIER_HOT_SIDE_TEMP = 27
    }

    /// <summary>
    /// Where a tray position's vial is (TRAY:GETVIALSTATE?): in the tray, on a lifter, or none
    /// (the module's numbers, as the CE plug-in's VialState has them).
    /// </summary>
    public enum TrayVialState
    {
        Tv_InTray, Tv_InInlet, Tv_InOutlet, Tv_InReplenish, Tv_Empty
    }

    /// <summary>
    /// The lifters of the CE module's vial handler.
    /// </summary>
    public enum PhysicalPositionTypes
    {
        InletLifter = 1, OutletLifter = 2, ReplenishLifter = 3
    }
}
