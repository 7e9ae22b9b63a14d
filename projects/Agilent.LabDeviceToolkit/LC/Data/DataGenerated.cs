namespace Agilent.LabDeviceToolkit.LC.Data
{
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    public enum StatesStateType
    {
        
        /// <remarks/>
        RawDataReady,
        
        /// <remarks/>
        AnalysisDone,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum OnErrorAction
    {
        
        /// <remarks/>
        UseStandardError,
        
        /// <remarks/>
        Ignore,
        
        /// <remarks/>
        InformUser,
        
        /// <remarks/>
        AbortTest,
        
        /// <remarks/>
        RestartTest,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ConditionIsModuleFamilyModuleFamily
    {
        
        /// <remarks/>
        Leonardo,
        
        /// <remarks/>
        Nucleus,
        
        /// <remarks/>
        CanSlaveLeo,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum EventsMode
    {
        
        /// <remarks/>
        WaitForOneOf,
        
        /// <remarks/>
        WaitForAll,
        
        /// <remarks/>
        AddToGlobal,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum ChoiceParameterOutputType
    {
        
        /// <remarks/>
        SelectedIndex,
        
        /// <remarks/>
        SelectedText,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum StringValueTypeDataType
    {
        
        /// <remarks/>
        Default,
        
        /// <remarks/>
        SecondsSince1970,
        
        /// <remarks/>
        Integer,
        
        /// <remarks/>
        Double,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum StepInteraction
    {
        
        /// <remarks/>
        NoInteraction,
        
        /// <remarks/>
        AllowSkip,
        
        /// <remarks/>
        UserConfirmation,
        
        /// <remarks/>
        UserInput,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum UserInteractionIcon
    {
        
        /// <remarks/>
        Notification,
        
        /// <remarks/>
        Warning,
        
        /// <remarks/>
        Error,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum ScriptTiming
    {
        
        /// <remarks/>
        BeforeUserInteraction,
        
        /// <remarks/>
        AfterUserInteraction,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum TestResultStatus
    {
        
        /// <remarks/>
        Passed,
        
        /// <remarks/>
        Failed,
        
        /// <remarks/>
        Done,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum ShowToUserWhen
    {
        
        /// <remarks/>
        Always,
        
        /// <remarks/>
        TestStarts,
        
        /// <remarks/>
        Assigned,
        
        /// <remarks/>
        AssignedDifferentFromDefault,
        
        /// <remarks/>
        ScriptStepItemDone,
        
        /// <remarks/>
        ScriptStepDone,
        
        /// <remarks/>
        TestDone,
        
        /// <remarks/>
        OneChildToShow,
        
        /// <remarks/>
        AllChildsToShow,
        
        /// <remarks/>
        Never,
        
        /// <remarks/>
        NeverAndDontPersist,

        /// <remarks/>
        OnDemand,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum ValidWhenEnum
    {
        
        /// <remarks/>
        Always,
        
        /// <remarks/>
        WithinLimit,
        
        /// <remarks/>
        OneChildValid,
        
        /// <remarks/>
        AllChildsValid,
        
        /// <remarks/>
        Never,
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum ParameterOutputType
    {
        
        /// <remarks/>
        ResultXML,
        
        /// <remarks/>
        UIControl,
        
        /// <remarks/>
        StatusReport,
        
        /// <remarks/>
        Trace,
        
        /// <remarks/>
        DebugOutput,
        
        /// <remarks/>
        Discard,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum StepStatus
    {
        
        /// <remarks/>
        Open,
        
        /// <remarks/>
        Done,
        
        /// <remarks/>
        Skipped,
        
        /// <remarks/>
        Failed,
        
        /// <remarks/>
        Running,
        
        /// <remarks/>
        Aborted,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum LimitRangeType
    {
        
        /// <remarks/>
        Absolute,
        
        /// <remarks/>
        Percentage,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum DisplayLevel
    {
        
        /// <remarks/>
        All,
        
        /// <remarks/>
        Standard,
        
        /// <remarks/>
        Advanced,
    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum AxisUnit
    {
        
        /// <remarks/>
        Centuries,
        
        /// <remarks/>
        Decades,
        
        /// <remarks/>
        Years,
        
        /// <remarks/>
        Months,
        
        /// <remarks/>
        Weeks,
        
        /// <remarks/>
        Days,
        
        /// <remarks/>
        Hours,
        
        /// <remarks/>
        Minutes,
        
        /// <remarks/>
        Seconds,
        
        /// <remarks/>
        Milliseconds,
        
        /// <remarks/>
        Microseconds,
        
        /// <remarks/>
        Nanoseconds,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    public enum ModulesToClear
    {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        ModuleUnderTest,
        
        /// <remarks/>
        AllModules,
    }

    /// <remarks/>
    public enum LimitType
    {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        LimitValue,
        
        /// <remarks/>
        LowerLimit,
        
        /// <remarks/>
        UpperLimit,
        
        /// <remarks/>
        LimitRange,
        
        /// <remarks/>
        LimitRelative,
    }
}
