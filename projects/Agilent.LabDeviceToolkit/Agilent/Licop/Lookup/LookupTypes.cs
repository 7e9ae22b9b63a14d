namespace Agilent.Licop.Lookup
{
  /// <summary>
  /// Available lookup types
  /// </summary>
  public enum LookupTypes
  {
    /// <summary> reply lookup </summary>
    Replies,
    /// <summary> replyInfos lookup </summary>
    ReplyInfos,
    /// <summary> events lookup </summary>
    Events,
    /// <summary> eventInfos lookup </summary>
    EventInfos,
    /// <summary> stateMachines lookup </summary>
    StateMachines,
    /// <summary> Listbuffers lookup </summary>
    ListBuffers,
    /// <summary> ListBufferInfos lookup </summary>
    ListBufferInfos,
    /// <summary> DiagBuffers lookup </summary>
    DiagBuffers,
    /// <summary> DiagBufferInfos lookup </summary>
    DiagBufferInfos,
    /// <summary> Counters lookup </summary>
    Counters,
    /// <summary> CounterInfos lookup </summary>
    CounterInfos,
    /// <summary> CounterUnits lookup </summary>
    CounterUnits,
    /// <summary> Counterscalings lookup </summary>
    CounterScalings,
    /// <summary> CounterScaledUnits lookup </summary>
    CounterScaledUnits,
    /// <summary> Options lookup </summary>
    Options,
    /// <summary> OptionInfos lookup </summary>
    OptionInfos,
    /// <summary> ModuleNames lookup </summary>
    ModuleNames,
    /// <summary> ModuleInfos lookup </summary>
    ModuleInfos,
    /// <summary> ModuleLabelNames lookup </summary>
    ModuleLabelNames,
    /// <summary> ModuleClasses lookup </summary>
    ModuleClasses,
    /// <summary> ModuleInfoPictureID lookup </summary>
    ModulePictureID,
    /// <summary> ModuleInfoGenericPictureID lookup </summary>
    ModuleGenericPictureID,
    /// <summary> SetpointNames lookup </summary>
    SetpointNames,
    /// <summary> SetpointInfos lookup </summary>
    SetpointInfos,
    /// <summary> SetpointUnits lookup </summary>
    SetpointUnits,
    /// <summary> SetpointMappings lookup </summary>
    SetpointMappings,
    /// <summary> NotReadyNames lookup </summary>
    NotReadyNames,
    /// <summary> NotReadyNames1 lookup </summary>
    NotReadyNames1,
    /// <summary> NotReadyNames2 lookup </summary>
    NotReadyNames2,
    /// <summary> NotReadyNames3 lookup </summary>
    NotReadyNames3,
    /// <summary> EventSymbolicNames lookup </summary>
    EventSymbolicNames,
    /// <summary> SetpointPriority lookup </summary>
    SetpointPriority,
    /// <summary> CounterScaledFormat lookup </summary>
    CounterScaledFormat,
    /// <summary> CounterScaledLimitProposal lookup </summary>
    CounterScaledLimitProposal,
    /// <summary> CounterFeedbackEvents lookup </summary>
    CounterFeedbackEvents,
    /// <summary> CounterProductLevel lookup </summary>
    CounterProductLevel,
    /// <summary> CounterAllowValueReset lookup </summary>
    CounterAllowValueReset,
    /// <summary> CounterTagCommand lookup </summary>
    CounterTagCommand,
    /// <summary> CounterTagCommandPos lookup </summary>
    CounterTagCommandPos,
    /// <summary> CounterIsResource lookup </summary>
    CounterIsResource,
    /// <summary> FeedbackEventCounter lookup </summary>
    FeedbackEventCounter,
    /// <summary> ProductNumbers lookup </summary>
    ProductNumbers,
    /// <summary> OptionIsModuleType lookup </summary>
    OptionIsModuleType,
    /// <summary> CounterAllowLimitChange lookup </summary>
    CounterAllowLimitChange,
    SBSPlateType, ODFOBJECT, NameKeys, FriendlyNameOfObservableKey,
  }
}
