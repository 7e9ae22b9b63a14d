/*
 * Hosts a ConfigExportTrace control inside an overlay box and runs the trace archive export when
 * that control's finish button is clicked. The finish handler locks the control, raises
 * ExportStarted and calls CreateZipFile with a progress callback that is marshalled onto the UI
 * thread with Invoke. In the FileCreation state the overlay closes through its OK path, an
 * "exporting" notification is shown and Closed is raised. In the Idle state earlier notifications
 * are cleared, success (with action buttons) or an error is shown, and ExportEnded is raised.
 * Cancel closes through the cancel path and raises Closed.
 */
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Properties;
using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.UIShared.NotificationBar;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    public partial class ConfigExportTraceDialog : OverlayBox
    {
        #region Properties
        /// <summary>
        /// The same ConfigExportTrace instance that the constructor installs as HostedControl, so
        /// the handlers below reach its configuration and zip creation through it.
        /// </summary>
        public ConfigExportTrace Control { get; set; }
        #endregion Properties

        #region Events
        /// <summary>
        /// Raised once the overlay has been dismissed, either when zip creation reaches
        /// FileCreation or when the user cancels.
        /// </summary>
        public event EventHandler Closed;
        #endregion Events

        #region Construction, destruction

        /// <summary>
        /// Builds the hosted control and wires its finish and cancel buttons. The export itself
        /// starts only from the finish handler.
        /// </summary>
        public ConfigExportTraceDialog(Control parent)
            : base(parent)
        {
            InitializeComponent();

            // Caps the hosted control at 1280 by 768 pixels inside the overlay.
            HostedControlMaximumSize = new Size(1280, 768);
            ShowNavigationPanel = false;
            // The overlay shows no headline of its own.
            Headline.Text = string.Empty;
            var exportTrace = new ConfigExportTrace();
            HostedControl = exportTrace;

            this.Control = exportTrace;
            exportTrace.FinishButtonClicked += (a, b) =>
            {
                // Navigation is disabled and the hourglass shown before export starts, so the user
                // cannot leave or finish a second time while it runs.
                exportTrace.IsNavigationEnabled = false;
                exportTrace.ShowHourglass = true;

                // save old file name path for later use because it is overwritten after
                // opening the dialog
                string fileName = Control.Configuration.TargetFileNamePath;

                // Subscribers learn that the export has begun before CreateZipFile is called.
                ExportStarted?.Invoke(this, new EventArgs());
                bool started = Control.CreateZipFile(progress =>
                {
                    // Invoke needs a live window handle, so progress reported after the dialog has
                    // lost its handle or been disposed is dropped without touching the UI.
                    if (!IsHandleCreated || IsDisposed) return;
                    // Invoke is synchronous, so the reporting thread waits until the UI thread has
                    // handled each state, and all control and notification calls below run on the
                    // UI thread.
                    Invoke((MethodInvoker)delegate
                    {
                        Cursor cursor = this.Cursor;
                        switch (progress.State)
                        {
                            // In the Preparation state only the wait cursor is set, and the dialog
                            // stays open.
                            case ExportTraceController.CreateZipProgressState.Preparation:
                                this.Cursor = Cursors.WaitCursor;
                                break;

                            case ExportTraceController.CreateZipProgressState.FileCreation:
                                exportTrace.ShowHourglass = false;
                                this.Cursor = cursor;
                                // Once the file is being written, the overlay is dismissed through
                                // its OK path, so the user can keep working while the archive is
                                // completed.
                                PerformOkButtonClick();

                                // Earlier export notifications are removed first, so at most one
                                // status notice from this export is visible at a time.
                                UIController.Instance.RemoveNotificationsById("traceExportSuccess");
                                UIController.Instance.RemoveNotificationsById("traceExportError");
                                UIController.Instance.RemoveNotificationsById("traceExporting");
                                UIController.Instance.ShowNotification(new NotificationMessage()
                                {
                                    Id = "traceExporting",
                                    Severity = MessageSeverity.Info,
                                    Message = Properties.Resources.TraceFileGeneration,
                                });
                                Closed?.Invoke(this, new EventArgs());
                                break;

                            // Idle is the final state. IsSucceeeded selects between the success
                            // notification and the error notification.
                            case ExportTraceController.CreateZipProgressState.Idle:
                                exportTrace.ShowHourglass = false;
                                // All four export notification ids are cleared, including any
                                // warning left over from a previous run.
                                UIController.Instance.RemoveNotificationsById("traceExporting");
                                UIController.Instance.RemoveNotificationsById("traceExportSuccess");
                                UIController.Instance.RemoveNotificationsById("traceExportError");
                                UIController.Instance.RemoveNotificationsById("traceExportWarning");
                                if (progress.IsSucceeeded)
                                {
                                    // action buttons to show after archive has been successfully created
                                    List<ActionButton> actionButtons = new List<ActionButton>();

                                    // show explorer as action button
                                    actionButtons.Add(new ActionButton()
                                    {
                                        Text = Properties.Resources.OpenContainingFolder,
                                        Callback = t =>
                                        {
                                            Process proc = new Process();
                                            proc.StartInfo.FileName = @"explorer.exe";
                                            // The explorer "/select," switch opens the folder with
                                            // the archive highlighted. The path is quoted so that
                                            // spaces in it survive.
                                            proc.StartInfo.Arguments = "/select, \"" + fileName + "\"";
                                            proc.Start();
                                        }
                                    });

                                    // show option to open archive in default mail client as
                                    // action button?
                                    if (MapiWrapper.IsDefaultMailClientInstalled())
                                    {
                                        // The mail button is offered only when a default mail
                                        // client is reported as installed.
                                        actionButtons.Add(new ActionButton()
                                        {
                                            Text = Strings.TraceExportSendMail,
                                            Callback = t =>
                                            {
                                                string body, subject;
                                                // When the mail interface cannot send Unicode, the
                                                // invariant-culture subject and body are used
                                                // instead of localized ones, which keeps the text
                                                // within what it can carry.
                                                if (MapiWrapper.CanSendUnicode())
                                                {
                                                    subject = exportTrace.Configuration.ReferenceFormatted;
                                                    body = string.Format(Strings.ExportTraceMessageBody, exportTrace.Configuration.TargetFileName);
                                                }
                                                else
                                                {
                                                    subject = exportTrace.Configuration.ReferenceFormattedInvariant;
                                                    body = string.Format(Strings.ResourceManager.GetString(@"ExportTraceMessageBody", CultureInfo.InvariantCulture), exportTrace.Configuration.TargetFileName);
                                                }
                                                var msg = new MapiWrapper.Message()
                                                {
                                                    Subject = subject,
                                                    Body = body,
                                                };
                                                // The archive is attached by the path saved before
                                                // the export began.
                                                msg.FileAttachments.Add(fileName);
                                                MapiWrapper.SendMailWithDefaultApplication(msg);
                                            }
                                        });
                                    }

                                    // The success notice sets no Timeout, unlike the warning and
                                    // error notices below, which set it to 0.
                                    UIController.Instance.ShowNotification(new NotificationMessage()
                                    {
                                        Id = "traceExportSuccess",
                                        Message = string.Format(Properties.Resources.TraceWritten, fileName),
                                        Severity = MessageSeverity.Success,
                                        ActionButtons = actionButtons.ToArray(),
                                    });

                                    // A non-empty message on a successful run is treated as a
                                    // warning, shown in addition to the success notice.
                                    if (!string.IsNullOrEmpty(progress.Message))
                                    {
                                        // if there is a warning message show a warning
                                        UIController.Instance.ShowNotification(new NotificationMessage()
                                        {
                                            Id = "traceExportWarning",
                                            Message = string.Format(Strings.ExportTraceFileCreationWarning, progress.Message),
                                            Severity = MessageSeverity.Warning,
                                            Timeout = 0
                                        });
                                    }
                                }
                                else
                                {
                                    // On failure, progress.Message is formatted into the error
                                    // text.
                                    UIController.Instance.ShowNotification(new NotificationMessage()
                                    {
                                        Id = "traceExportError",
                                        Message = string.Format(Strings.ExportTraceFileCreationError, progress.Message),
                                        Severity = MessageSeverity.Error,
                                        Timeout = 0
                                    });
                                }
                                // ExportEnded is raised after both success and failure, but only
                                // when the Idle state reaches the UI thread.
                                ExportEnded?.Invoke(this, new EventArgs());
                                break;
                        }
                    });
                });
            };

            // Cancel dismisses the overlay through its cancel path and then raises Closed,
            // mirroring the order used in FileCreation.
            exportTrace.CancelButtonClicked += (a, b) =>
            {
                PerformCancelButtonClick();
                Closed?.Invoke(this, new EventArgs());
            };
        }

        /// <summary>
        /// ExportStarted fires before zip creation begins. ExportEnded fires after the final Idle
        /// state has been handled.
        /// </summary>
        public event EventHandler ExportStarted;
        public event EventHandler ExportEnded;

        #endregion Construction, destruction
    }
}
