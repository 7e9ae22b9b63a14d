/*
 * Runs an IAction on a BackgroundWorker while keeping dialogs and host notifications on the thread
 * that called Run. Run copies the instrument, test and module references from the InstrumentInfo
 * into the action, checks that the action is initialized and ready, subscribes to its progress,
 * dialog and message-box events, and starts the worker with the action as its argument. Every
 * action event is funneled through ReportProgress: negative percentages carry a message-box or
 * dialog request, others carry a ProgressInfo, and ProgressChanged dispatches them. ActionRunning
 * reports true when work begins and false when it ends, and RunWorkerCompleted unsubscribes the
 * handlers and clears m_Action.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Threading;

using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.CE.Common.Actions
{
    public class ActionProcessing : System.IDisposable
    {
        #region Nested Types
        /// <summary>
        /// Bundles the three message-box arguments into one value so they fit through the single
        /// UserState object that ReportProgress carries to ProgressChanged.
        /// </summary>
        public struct MessageBoxDataContainer
        {
            public string Message;
            public System.Windows.Forms.MessageBoxIcon Icons;
            public System.Windows.Forms.MessageBoxButtons Buttons;

            public MessageBoxDataContainer(string message, System.Windows.Forms.MessageBoxIcon icons, System.Windows.Forms.MessageBoxButtons buttons)
            {
                Message = message;
                Icons = icons;
                Buttons = buttons;
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// Created with the object and given its required modules in the constructor; Run reads its
        /// Instrument, Test, CEModule and DetectorModule into each action.
        /// </summary>
        InstrumentInfo m_Instrument = new InstrumentInfo();

        /// <summary>
        /// The action currently running; set by Run and cleared when the worker completes or setup
        /// fails, which is what Abort checks.
        /// </summary>
        IAction m_Action;
        BackgroundWorker m_Worker;
        /// <summary>
        /// Initial values come from the constructing thread; Run recaptures both just before
        /// starting the worker, and DoWork applies them to the worker thread.
        /// </summary>
        System.Globalization.CultureInfo m_Culture = Thread.CurrentThread.CurrentCulture;
        System.Globalization.CultureInfo m_UICulture = Thread.CurrentThread.CurrentUICulture;
        Form m_HostingApplication = null;

        public event OnActionRunning ActionRunning;
        public event ReportProgressEventHandler ProgressEvent;
        #endregion

        #region Constructor
        public ActionProcessing()
        {
            m_Instrument.RequiredModules = InstrumentModule.CE | InstrumentModule.DAD;
        }
        #endregion

        #region Properties

        public InstrumentInfo Instrument
        {
            get { return m_Instrument; }
            set { m_Instrument = value; }
        }

        public System.Windows.Forms.Form HostingApplication
        {
            set { m_HostingApplication = value; }
            get { return m_HostingApplication; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Setup runs synchronously on the caller's thread, while the action itself runs later on
        /// the worker; any exception during setup is caught below.
        /// </summary>
        public void Run(IAction action)
        {
            try
            {
                m_Action = action;
                m_Action.Instrument = m_Instrument.Instrument;
                m_Action.Test = m_Instrument.Test;
                m_Action.CEModule = m_Instrument.CEModule;
                m_Action.DetectorModule = m_Instrument.DetectorModule;

                if (!m_Action.IsInitialized())
                {
                    throw new CEException(Resources.Error_ActionNotInitialized);
                }

                string message = string.Empty;
                // Disable ui controls
                if (null != ActionRunning)
                {
                    // Raised with true before the readiness check, so the host disables its
                    // controls while IsReadyToRun is evaluated.
                    ActionRunning(this, true, m_Action.DisplayProgress);
                }
                // When the action is not ready, the host is told the run is off, an error box
                // shows the reason from IsReadyToRun, and no worker is started.
                if (!m_Action.IsReadyToRun(out message))
                {
                    if (null != ActionRunning)
                    {
                        ActionRunning(this, false, m_Action.DisplayProgress);
                    }
                    m_Instrument.ShowLDTMessageBox(string.Format(Resources.Action_NotReadyToRun, Resources.Module_CE, m_Action.ActionName, message), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                    if (null != ActionRunning)
                    {
                        ActionRunning(this, false, m_Action.DisplayProgress);
                    }
                }
                else
                {
                    // Called before the event subscriptions and before the worker exists, so
                    // anything it raises is not relayed through ReportProgress.
                    m_Action.PreOccupy();
                    m_Action.ProgressEvent += new ReportProgressEventHandler(SendProgressUpdateFromAlgorithmToWorker);
                    m_Action.DisplayUserDialog += new RequestUserDialog(m_Action_DisplayUserDialog);
                    m_Action.DisplayMessageBox += new RequestMessageBox(m_Action_DisplayMessageBox);
                    // Recaptured here so the worker uses the culture in effect when the run
                    // starts, not when this object was built.
                    m_Culture = Thread.CurrentThread.CurrentCulture;
                    m_UICulture = Thread.CurrentThread.CurrentUICulture;
                    if (null != ActionRunning)
                    {
                        ActionRunning(this, true, m_Action.DisplayProgress);
                    }

                    m_Worker = new BackgroundWorker();
                    m_Worker.WorkerReportsProgress = true;
                    m_Worker.WorkerSupportsCancellation = true;
                    m_Worker.ProgressChanged += new ProgressChangedEventHandler(m_Worker_ProgressChanged);
                    m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_Worker_RunWorkerCompleted);
                    m_Worker.DoWork += new DoWorkEventHandler(m_Worker_DoWork);
                    // The action travels as the DoWork argument; DoWork reads it from e.Argument
                    // rather than m_Action.
                    m_Worker.RunWorkerAsync(m_Action);
                }
            }
            catch (Exception ex)
            {
                // Reached for any setup failure, including the not-initialized case; only the
                // progress handler is removed here and the action is dropped before telling the
                // host that nothing is running.
                CEException.LogError(ex);
                m_Instrument.ShowLDTMessageBox(ex.Message, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                if (null != m_Action)
                {
                    m_Action.ProgressEvent -= new ReportProgressEventHandler(SendProgressUpdateFromAlgorithmToWorker);
                    m_Action = null;
                }
                if (null != ActionRunning)
                {
                    ActionRunning(this, false, false);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, which does not take the caller's culture, so the captured
        /// cultures are applied first. Exceptions from the action are logged and swallowed, so
        /// RunWorkerCompleted sees no Error in that case.
        /// </summary>
        private void m_Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                Thread.CurrentThread.CurrentCulture = m_Culture;
                Thread.CurrentThread.CurrentUICulture = m_UICulture;
                IAction action = (IAction)e.Argument;
                action.Run();
                // CancellationPending is set by Abort through CancelAsync; it is only checked
                // after action.Run returns, so cancellation cannot interrupt Run itself.
                if (m_Worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
            }
        }

        // Handler for the Action.DisplayMessageBox event.
        private void m_Action_DisplayMessageBox(string message, System.Windows.Forms.MessageBoxIcon icons, System.Windows.Forms.MessageBoxButtons buttons)
        {
            // Any negative percentage marks a UI request; ProgressChanged picks the request kind
            // from the action's ProgressingState, not from this value.
            m_Worker.ReportProgress(-100, new MessageBoxDataContainer(message, icons, buttons));
        }

        // Handler for the Action.DisplayUserDialog event.
        private void m_Action_DisplayUserDialog(System.Windows.Forms.Form userDialog)
        {
            // Negative like the message-box request; the Form itself is passed as UserState for
            // ProgressChanged to show.
            m_Worker.ReportProgress(-1, userDialog);
        }

        // Handler for the Action.ProgressEvent event.
        private void SendProgressUpdateFromAlgorithmToWorker(object sender, ProgressInfo progInfo)
        {
            // PercentComplete must not be negative, since negative values are routed to the dialog
            // branch and the ProgressInfo would be cast to the wrong type.
            m_Worker.ReportProgress(progInfo.PercentComplete, progInfo);
        }

        // Handler for the BackgroundWorker.ProgressChanged event.
        private void m_Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // If ProgressingState matches neither case, a negative report is ignored and nothing
            // is shown.
            if (e.ProgressPercentage < 0)
            {
                switch (m_Action.ProgressingState)
                {
                    case ActionState.DisplayMessageBox:
                        MessageBoxDataContainer request = (MessageBoxDataContainer)e.UserState;
                        m_Action.ShowMessageBox(m_HostingApplication, request.Message, request.Icons, request.Buttons);
                        break;
                    case ActionState.WaitingForUserInput:
                        Form msgDialog = (Form)e.UserState;
                        m_Action.ShowUserDialog(m_HostingApplication, msgDialog);
                        break;
                }
            }
            else
            {
                // ProgressEvent is forwarded for every non-negative report; the switch below acts
                // only when the report carries a non-empty Message.
                ProgressInfo progInfo = (ProgressInfo)e.UserState;
                if (null != ProgressEvent)
                {
                    ProgressEvent(this, progInfo);
                }
                if (!string.IsNullOrEmpty(progInfo.Message))
                {
                    switch (progInfo.State)
                    {
                        case ActionState.Starting:
                            if (null != ActionRunning)
                            {
                                ActionRunning(this, true, m_Action.DisplayProgress);
                            }
                            break; // Starting...

                        case ActionState.Completed:
                            // ShowRunCompletionDialog is tested as a flag set; for example, with
                            // Completed and Error set, an aborted run shows no box while a
                            // completed one shows an information box.
                            if ((m_Action.ShowRunCompletionDialog & ActionState.Completed) == ActionState.Completed)
                            {
                                m_Action.ShowMessageBox(m_HostingApplication, progInfo.Message, MessageBoxIcon.Information, MessageBoxButtons.OK);
                            }
                            break; // Completed.. .	

                        case ActionState.Aborted:
                            if ((m_Action.ShowRunCompletionDialog & ActionState.Aborted) == ActionState.Aborted)
                            {
                                m_Action.ShowMessageBox(m_HostingApplication, progInfo.Message, MessageBoxIcon.Warning, MessageBoxButtons.OK);
                            }
                            break; // Aborted.. .	

                        case ActionState.Error:
                            if ((m_Action.ShowRunCompletionDialog & ActionState.Error) == ActionState.Error)
                            {
                                m_Action.ShowMessageBox(m_HostingApplication, progInfo.Message, MessageBoxIcon.Error, MessageBoxButtons.OK);
                            }
                            break; // Error.. .							
                    }
                }
            }
        }

        // Handler for the BackgroundWorker.RunWorkerCompleted event.
        private void m_Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Cancellation needs no action here and errors are only logged; the finally block does
            // the cleanup in every case.
            try
            {
                if (e.Cancelled)
                {
                }
                else if (e.Error != null)
                {
                    CEException.LogError(e.Error);
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
                m_Action.ShowMessageBox(m_HostingApplication, ex.Message, MessageBoxIcon.Hand, MessageBoxButtons.OK);
            }
            finally
            {
                // Enable ui controls
                if (null != ActionRunning)
                {
                    ActionRunning(this, false, false);
                }
                // Unregister event handlers
                m_Action.DisplayMessageBox -= new RequestMessageBox(m_Action_DisplayMessageBox);
                m_Action.DisplayUserDialog -= new RequestUserDialog(m_Action_DisplayUserDialog);
                m_Action.ProgressEvent -= new ReportProgressEventHandler(SendProgressUpdateFromAlgorithmToWorker);
                m_Action = null;
            }
        }

        /// <summary>
        /// Asks the action to stop, then requests cooperative cancellation; the worker only marks
        /// itself cancelled after action.Run returns, and nothing happens when no action is
        /// running.
        /// </summary>
        public void Abort()
        {
            if (null != m_Action)
            {
                m_Action.Abort();
                if (m_Worker != null)
                {
                    if (m_Worker.IsBusy)
                    {
                        m_Worker.CancelAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Releases only the InstrumentInfo; exceptions are swallowed, and a second call does
        /// nothing because the field is cleared.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (m_Instrument != null)
                {
                    m_Instrument.Dispose();
                    m_Instrument = null;
                }
            }
            catch
            {
                // ignore the exception: don't want exception during Dispose
            }
        }
        #endregion
    }
}
