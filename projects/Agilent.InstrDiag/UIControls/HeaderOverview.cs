/*
 * Header row for the system overview that puts a HeaderName next to a status label and a connect
 * button. One of the two SetDataSource overloads binds it to a whole system or to one instrument
 * of a system. Status changes are marshalled to the UI thread and refresh the label and the
 * button. The button connects or disconnects the system through InstrController. Unbind removes
 * this header's handlers before each rebinding and on Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Resources;

namespace Agilent.InstrDiag.UIControls
{
    using Strings = Agilent.InstrDiag.Resources.Strings;
    /// <summary>
    /// Header of a system node (or of an instrument node of a system with several instruments) in
    /// the system overview: name and picture, the status, and for a system the button that
    /// connects or disconnects it. Its context menu edits the system through the handler given.
    /// A system header keeps its system in Tag; an instrument header has its system as DataSource.
    /// </summary>
    public class HeaderOverview : HeaderBase
    {
        private readonly HeaderName headerName;
        private readonly Label lblStatus;
        private readonly Button btnConnect;
        private readonly EventHandler editHandler;
        private ILabSystem system;
        private ILabInstrument instrument;

        public HeaderOverview(EventHandler editHandler)
        {
            this.editHandler = editHandler;
            headerName = new HeaderName { Dock = DockStyle.Fill };
            lblStatus = new Label { Dock = DockStyle.Right, Width = 120, TextAlign = ContentAlignment.MiddleRight };
            btnConnect = new Button { Dock = DockStyle.Right, Width = 90 };
            btnConnect.Click += BtnConnect_Click;
            Controls.Add(headerName);
            Controls.Add(lblStatus);
            Controls.Add(btnConnect);
            ContextMenuStrip = new ContextMenuStrip();
            // The menu item raises the edit handler with this header as sender, so the handler can
            // read Tag or DataSource to find the system.
            ContextMenuStrip.Items.Add(Strings.contextMenuProperties, null, (s, e) => this.editHandler?.Invoke(this, EventArgs.Empty));
            // Only the name part shares the menu, so right-clicking the name opens it too; the
            // status label and the button do not get it.
            headerName.ContextMenuStrip = ContextMenuStrip;
        }

        /// <summary>
        /// The system of an instrument header; null for a system header.
        /// </summary>
        public ILabSystem DataSource { get; private set; }

        /// <summary>
        /// Shows a system.
        /// </summary>
        public void SetDataSource(ILabSystem sys)
        {
            // Handlers on the previous source are removed first, so a replaced source no longer
            // updates this header.
            Unbind();
            system = sys;
            Tag = sys;
            headerName.DataSource = sys;
            sys.PropertyChanged += Source_PropertyChanged;
            UpdateStatus();
        }

        /// <summary>
        /// Shows one instrument of a system.
        /// </summary>
        public void SetDataSource(ILabSystem sys, ILabInstrument instr)
        {
            Unbind();
            system = sys;
            instrument = instr;
            DataSource = sys;
            // The name part shows the instrument, while DataSource exposes its system.
            headerName.DataSource = instr;
            instr.PropertyChanged += Source_PropertyChanged;
            // The connect button is hidden for an instrument header; only the system header
            // connects.
            btnConnect.Visible = false;
            UpdateStatus();
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                // The HeaderBase constructor sets BackColor before headerName is assigned, so
                // headerName is still null on that first call.
                if (headerName != null)
                {
                    headerName.BackColor = value;
                }
            }
        }

        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SysStatus" || e.PropertyName == "InstrStatus")
            {
                if (InvokeRequired)
                {
                    // BeginInvoke queues the update without blocking the thread that raised the
                    // change.
                    BeginInvoke(new Action(UpdateStatus));
                }
                else
                {
                    UpdateStatus();
                }
            }
        }

        private void UpdateStatus()
        {
            // An instrument header shows the instrument's status, a system header the system's.
            Status status = instrument != null ? instrument.InstrStatus : system.SysStatus;
            lblStatus.Text = TypeDescriptor.GetConverter(typeof(Status)).ConvertToString(status);
            // Below Offline counts as connected; Offline itself offers Connect, and any status
            // above Offline disables the button.
            btnConnect.Text = status < Status.Offline ? Strings.BtnDisconnect : Strings.BtnConnect;
            btnConnect.Enabled = !Globals.ReviewMode && (status <= Status.Offline);
        }

        private void BtnConnect_Click(object sender, EventArgs e)
        {
            // Uses the same threshold as UpdateStatus, so the action matches the button text.
            if (system.SysStatus < Status.Offline)
            {
                FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Disconnect System: " + system.SysName);
                InstrController.Instance.DisconnectSystem(system.SysName, false);
            }
            else
            {
                FileLogger.Write(LogCategory.Pos, LogLevel.Information, "UI", "System Overview / Connect System: " + system.SysName);
                InstrController.Instance.ConnectSystem(system.SysName);
            }
        }

        private void Unbind()
        {
            if (system != null)
            {
                system.PropertyChanged -= Source_PropertyChanged;
            }
            if (instrument != null)
            {
                instrument.PropertyChanged -= Source_PropertyChanged;
            }
        }

        protected override void Dispose(bool disposing)
        {
            Unbind();
            base.Dispose(disposing);
        }
    }
}
