using System.ComponentModel;

namespace Agilent.InstrDiag.Common
{
  /// <summary>
  /// Values display through LocalizedEnumConverter. Values from Offline (100) up mean not connected
  /// and values below it mean connected, so range checks depend on this gap. New values must keep
  /// to that split, and the numbers must not be renumbered.
  /// </summary>
  [TypeConverter(typeof(LocalizedEnumConverter))]
  public enum Status
  {
    /// <summary>
    /// Instrument or Module is connected and sends information about his status
    /// </summary>
    Online = 10,

    /// <summary>
    /// No other application is using the Instrument or Module and it is available
    /// </summary>
    Idle = 20,

    /// <summary>
    /// Module or instrument is opened but actions are not finished
    /// </summary>
    NotReady = 30,

    /// <summary>
    /// Module or Instrument is blocked because of instrument calibration or a communication or hardware error occoured.
    /// Instrument could be opened, but not ready
    /// </summary>
    Error = 40,

    /// <summary>
    /// Module is connected to an instrument and is bassicly ready for using.
    /// </summary>
    Resident = 50,

    /// <summary>
    /// Module or instrument is open and a measurement or operation is performed.
    /// </summary>
    Analysis = 60,

    /// <summary>
    /// Module or instrument is not connected noramlly to the application
    /// </summary>
    Offline = 100,

    /// <summary>
    /// The request to open the module or instrument is send to the server and we wait for server response
    /// </summary>
    Connecting = 110,

    /// <summary>
    /// A connected module or instrument should be disconnected, but it is still blocked by another application.
    /// </summary>
    Disconnnecting = 120,

    /// <summary>
    /// The state of the module or instrument is not known
    /// </summary>
    Normal = 12, Done = 22, Warning = 32, FatalError = 42, Used = 70, Insufficient_EMFs = 80, ExpiredEMFs = 81, Removed = 101, NotAvailable = 102, Missing = 103, RE_CONNECTING = 111,
    UNKNOWN = 130
  }
}
