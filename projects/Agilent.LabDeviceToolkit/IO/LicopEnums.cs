namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// The Not-Ready sub finite state-machine of the 1100 module: STM_READY
    /// </summary>
    public enum LC1100ReadySTM
    {
        /// <summary>unknown</summary>
        Unknown,

        /// <summary>not ready</summary>
        NotReady,

        /// <summary>ready</summary>
        Ready
    }

    /// <summary>
    /// The Run sub finite state-machine of the 1100 module: STM_RUN
    /// </summary>
    public enum LC1100RunSTM
    {
        /// <summary>unknown</summary>
        Unknown,

        /// <summary>prerun</summary>
        PreRun,

        /// <summary>run</summary>
        Run,

        /// <summary>postrun</summary>
        PostRun,

        /// <summary>leak</summary>
        Leak,

        /// <summary>shutdown</summary>
        Shutdown
    }

    /// <summary>
    /// The Test sub finite state-machine of the 1100 module: STM_TEST
    /// </summary>
    public enum LC1100TestSTM
    {
        /// <summary>unknown</summary>
        Unknown,

        /// <summary>no test</summary>
        NoTest,

        /// <summary>test</summary>
        Test
    }

    /// <summary>
    /// The Error sub finite state-machine of the 1100 module: STM_ERROR
    /// </summary>
    public enum LC1100ErrorSTM
    {
        /// <summary>unknown</summary>
        Unknown,

        /// <summary>no error</summary>
        NoError,

        /// <summary>error</summary>
        Error
    }

    /// <summary>
    /// The Analysis sub finite state-machine of the 1100 module: STM_ANALYSIS
    /// </summary>
    public enum LC1100AnalysisSTM
    {
        /// <summary>unknown</summary>
        Unknown,

        /// <summary>no analysis</summary>
        NoAnalysis,

        /// <summary>analysis pending</summary>
        AnalysisPending,

        /// <summary>analysis</summary>
        Analysis
    }

    /// <summary>
    /// The state of the 1100 module
    /// </summary>
    public enum LC1100ModuleState
    {
        /// <summary>unknown</summary>
        Unknown,

        /// <summary>Resident mode</summary>
        Resident,

        /// <summary>Error state</summary>
        Error,

        /// <summary>Not-Ready state</summary>
        NotReady,

        /// <summary>Measurement state</summary>
        Measurement,

        /// <summary>Test state</summary>
        Test,

        /// <summary>Idle state</summary>
        Idle
    }
}
