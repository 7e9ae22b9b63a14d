/// <remarks/>
[global::System.SerializableAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
public enum MappingKindType {
    
    /// <remarks/>
    MappingsOnly,
    
    /// <remarks/>
    MappingsOrModuleType,
}

namespace Agilent.Licop.FWUpdate {
    
    /// <summary>
    /// Members take implicit values counting up from 0 in the order written, so CanSlave is 0 and
    /// the default value of this enum; inserting or reordering members changes the integer of every
    /// member after that point.
    /// </summary>
    public enum FirmwareDownloadKind {
        
        CanSlave,
        
        ResidentCanSlave,
        
        RegularMain,
        
        RegularResident,
        
        RegularResidentAfterMain,
        
        CAPMain,
        
        CAPResident,
        
        BootIntoMain,
        
        BootIntoMainAfterDownload,
        
        DeviceNotUpdatable,
        
        SpecificAfterMain
    }
    
    /// <summary>
    /// Pending is 0, so a field of this type that is never assigned reads as Pending rather than
    /// Initialized.
    /// </summary>
    public enum FirmwareDownloadTaskDataState {
        
        Pending,
        
        Executing,
        
        Aborted,
        
        Done,
        
        Initialized,
        
        Dummy
    }
    
    /// <summary>
    /// NothingToDo is 0 and so the default; DownloadSpecific is 15, the last implicit value.
    /// </summary>
    public enum FirmwareUpdateStepType {
        
        NothingToDo,
        
        Pending,
        
        DeviceNotUpdatable,
        
        RebootMainBeforeDownloadResident,
        
        DownloadResident,
        
        RebootResident,
        
        RebootResidentBeforeDownloadMain,
        
        DownloadMain,
        
        RebootMain,
        
        Finished,
        
        FinishedWithError,
        
        ConnectionLost,
        
        RebootResidentSkipped,
        
        RebootMainSkipped,
        
        Started,
        
        DownloadSpecific
    }
    
    /// <summary>
    /// StayConnected is 0, so an unset value means no automatic disconnect.
    /// </summary>
    public enum AutoDisconnectType {
        
        StayConnected,
        
        AlwaysAfterUpdate,
        
        AfterSuccessfulUpdate
    }
    
    /// <summary>
    /// Connecting is 0 and thus the default value.
    /// </summary>
    public enum LicopFirmwareUpdateConnectionState {
        
        Connecting,
        
        ConnectionFailed,
        
        Connected,
        
        Disconnecting,
        
        Disconnected
    }
    
    /// <summary>
    /// Offline is 0, so an unset state reads as Offline.
    /// </summary>
    public enum LicopFirmwareUpdateState {
        
        Offline,
        
        Idle,
        
        ReadyForUpdate,
        
        Busy
    }
    
    /// <summary>
    /// None is 0 and so the default bracket.
    /// </summary>
    public enum ModuleViewerGroupBracket {
        
        None,
        
        Begin,
        
        BeginLong,
        
        VerticalLine,
        
        Middle,
        
        End,
        
        EndLong
    }
    
    /// <summary>
    /// Each value is a distinct power of two, so values combined with bitwise OR stay separable; no
    /// member is 0, so default(OtherControllerState) names no member.
    /// </summary>
    public enum OtherControllerState {
        
        NoOtherController = 1,
        
        OtherControllerConnected = 2,
        
        LockedByAnotherController = 4,
        
        TestOrAnalysisRunning = 8
    }
}
