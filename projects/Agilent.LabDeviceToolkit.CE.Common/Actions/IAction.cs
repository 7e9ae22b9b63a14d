/*
 * Declares the contract for a runnable instrument action: the ActionState values it reports, the
 * delegate types for its progress, message-box and user-dialog requests, and the IAction
 * interface. The interface adds naming, readiness checks, module pre-occupation, run and abort
 * control and UI helpers to the instrument information of IInstrumentInfo.
 */
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    /// <summary>
    /// Every named member other than Undefined has its own single bit, from 0x1 to 0x80, so values
    /// can be OR-ed and tested with a mask even though the enum carries no Flags attribute.
    /// </summary>
    public enum ActionState
    {
        Undefined = 0,
        Scheduled = 0x1,            
        Starting = 0x2,
        Running = 0x4,
        DisplayMessageBox = 0x8,
        WaitingForUserInput = 0x10,
        Completed = 0x20,
        Aborted = 0x40,
        Error = 0x80
    }
    public delegate void OnActionRunning(object sender, bool running, bool displayProgress);
    public delegate void ReportProgressEventHandler(object sender, ProgressInfo info);
    public delegate void RequestMessageBox(string message, MessageBoxIcon icons, MessageBoxButtons buttons);
    public delegate void RequestUserDialog(Form userDialog);

    public interface IAction : IInstrumentInfo
    {
        string ActionName
        {
            get;
            set;
        }
        string ActionDescription
        {
            get;
            set;
        }
        event ReportProgressEventHandler ProgressEvent;
        event RequestUserDialog DisplayUserDialog;
        event RequestMessageBox DisplayMessageBox;

        bool DisplayProgress
        {
            get;
        }

        int GetEstimatedDuration();
        bool IsInitialized();
        /// <summary>
        /// InstrumentModule is a Flags enum, so one value can name several modules, e.g. CE | DAD =
        /// 3.
        /// </summary>
        InstrumentModule PreOccupyModules { get; }
        void PreOccupy();
        bool IsReadyToRun(out string localizedMessage);
        void Abort();
        int CurrentProgress
        {
            get;
        }

        ActionState ProgressingState
        {
            get;
        }

        void Run();
        ActionState ShowRunCompletionDialog
        {
            get;
            set;
        }
        DialogResult ShowLDTMessageBox(string message, UIMessageDialog.Icons icons, UIMessageDialog.Buttons buttons);
        DialogResult ShowMessageBox(Form parent, string message, MessageBoxIcon icons, MessageBoxButtons buttons);
        void ShowUserDialog(Form parent, Form dialog);
    }
}
