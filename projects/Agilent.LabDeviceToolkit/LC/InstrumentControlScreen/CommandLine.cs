/*
 * Lets a user type a raw command and send it to one chosen module through the driver, then reports
 * the reply to listeners. The owner sets DeviceDriver and the target module with SetFilter; until
 * both are set, Send does nothing. Each sent command goes to the top of the combo box's history
 * and CommandSend is raised with the reply. Errors are passed to the ButtonPanel given to the
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UI.LC;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    internal partial class CommandLine : UserControl
    {
        private IxteVexDevDrv mLCDriver = null;

        // Can be null!
        private LC1100Module mModuleFilter = null;

        /// <summary>
        /// The catch blocks in btnSend_Click call this without a null check.
        /// </summary>
        private ButtonPanel buttonPanel = null;

        /// <summary>
        /// event reporting, that a command had been sent to the
        /// LC system.
        /// </summary>
        public event EventHandler<CommandSendEventArgs> CommandSend;

        public CommandLine(ButtonPanel buttonPanel)
        {
            this.buttonPanel = buttonPanel;
            this.InitializeComponent();
        }

        public IxteVexDevDrv DeviceDriver
        {
            set
            {
                this.mLCDriver = value;
            }
        }
        /// <summary>
        /// Selects the module commands go to; null disables sending.
        /// </summary>
        public void SetFilter(LC1100Module module)
        {
            this.mModuleFilter = module;
        }

        /// <summary>
        /// If Send throws, the history entry and the event are skipped. ArgumentNullException is
        /// swallowed with no notice, InstrumentInvalidException gives a device-gone error, and
        /// anything else goes to OnError.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            if (mModuleFilter != null && mLCDriver != null)
            {
                try
                {
                    LCReplyData reply = this.mLCDriver.Send(mModuleFilter, this.cbCommand.Text);

                    // Inserted even when already listed, so a repeated command appears more than
                    // once.
                    this.cbCommand.Items.Insert(0, this.cbCommand.Text);

                    // fire event indicating that a command had been send
                    // so that log list can be updated
                    if (CommandSend != null)
                    {
                        CommandSend(this, new CommandSendEventArgs(reply, ""));
                    }

                }
                catch (InstrumentInvalidException)
                {
                    buttonPanel.OnNotification(ButtonPanel.NotificationLevel.ERROR, Strings.DeviceOrInstrumentGone);
                }
                catch (ArgumentNullException)
                {
                    // do nothing in this case                    
                }
                catch (Exception ex)
                {
                    buttonPanel.OnError(ex);
                }
            }
        }

        /// <summary>
        /// Enter takes the same path as a click; PerformClick does nothing while the button is
        /// disabled by empty text.
        /// </summary>
        private void cbCommand_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                btnSend.PerformClick();
            }
        }

        private void cbCommand_TextChanged(object sender, EventArgs e)
        {
            // Keeps Send disabled while there is no text.
            btnSend.Enabled = !string.IsNullOrEmpty(cbCommand.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private ComboBox cbCommand;
        private Button btnSend;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandLine));
            this.cbCommand = new System.Windows.Forms.ComboBox();
            this.btnSend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cbCommand
            // 
            resources.ApplyResources(this.cbCommand, "cbCommand");
            this.cbCommand.FormattingEnabled = true;
            this.cbCommand.Name = "cbCommand";
            this.cbCommand.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cbCommand_KeyUp);
            this.cbCommand.TextChanged += new System.EventHandler(this.cbCommand_TextChanged);
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.Name = "btnSend";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // CommandLine
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.cbCommand);
            this.Controls.Add(this.btnSend);
            this.MinimumSize = new System.Drawing.Size(200, 28);
            this.Name = "CommandLine";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
