/*
 * A modal dialog hosts a capillary configuration control for one instrument and module. It records
 * the reply to every command that control sends, and shows only the latest failure in a red label
 * with an error icon. The caller passes the instrument and module to the constructor, shows the
 * dialog, and afterwards reads IsErrorOccured and Messages. The close button first asks the
 * control to restore its previous setting, then closes the dialog.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class MosquitoCheckLoopConfigDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// One entry is added per CommandSent event, in arrival order, and the list is never
        /// cleared. The Messages property returns this same list, not a copy.
        /// </summary>
        private List<LoopCommandReply> messages;

        /// <summary>
        /// Sticky flag: it is set on the first error reply and never reset, so it reports whether
        /// any command failed while the dialog was open.
        /// </summary>
        private bool isErrorOccured;

        private string undoCommand;

        private System.Windows.Forms.Label hintLabel;

        private System.Windows.Forms.Button closeButton;

        private System.Windows.Forms.ErrorProvider errorProvider;

        private System.Windows.Forms.Label replyLabel;

        private ControlScreenMosquitoCapillaryConfig mosquitoCapillaryConfig;

        private System.Windows.Forms.Button button1;

        public bool IsErrorOccured
        {
            get
            {
                return this.isErrorOccured;
            }
        }

        public List<LoopCommandReply> Messages
        {
            get
            {
                return this.messages;
            }
        }

        /// <summary>
        /// The getter casts with "as", so it returns null when the control holds an instrument of
        /// another type. The setter passes the value straight through.
        /// </summary>
        public IxteVexDevDrv Instrument
        {
            get
            {
                return this.mosquitoCapillaryConfig.Instrument as IxteVexDevDrv;
            }

            set
            {
                this.mosquitoCapillaryConfig.Instrument = value;
            }
        }

        /// <summary>
        /// The getter uses the same "as" cast, so it returns null when the control's item is not an
        /// LC1100Module.
        /// </summary>
        public LC1100Module Module
        {
            get
            {
                return this.mosquitoCapillaryConfig.Item as LC1100Module;
            }

            set
            {
                this.mosquitoCapillaryConfig.Item = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first, because it creates the label, the error provider and
        /// the control that the following lines use.
        /// </summary>
        public MosquitoCheckLoopConfigDialog(IxteVexDevDrv instrument, LC1100Module module)
        {
            this.InitializeComponent();
            this.hintLabel.Text = Strings.MosquitoMaintenancePositionsCheckLoopHint;
            this.undoCommand = string.Empty;
            this.messages = new List<LoopCommandReply>();
            this.mosquitoCapillaryConfig.Instrument = instrument;
            this.mosquitoCapillaryConfig.Item = module;
            this.errorProvider.SetIconAlignment(this.replyLabel, ErrorIconAlignment.MiddleLeft);
            this.mosquitoCapillaryConfig.CommandSent += new EventHandler<SetpointEventArgs>(this.houdiniLoopConfig_CommandSent);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MosquitoCheckLoopConfigDialog));
            this.hintLabel = new System.Windows.Forms.Label();
            this.closeButton = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.replyLabel = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.mosquitoCapillaryConfig = new ControlScreenMosquitoCapillaryConfig();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // hintLabel
            // 
            this.hintLabel.BackColor = System.Drawing.SystemColors.Info;
            this.hintLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.hintLabel.ForeColor = System.Drawing.SystemColors.InfoText;
            resources.ApplyResources(this.hintLabel, "hintLabel");
            this.hintLabel.Name = "hintLabel";
            // 
            // closeButton
            // 
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.closeButton, "closeButton");
            this.closeButton.Name = "closeButton";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // replyLabel
            // 
            this.replyLabel.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.replyLabel, "replyLabel");
            this.replyLabel.Name = "replyLabel";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // mosquitoCapillaryConfig
            // 
            this.mosquitoCapillaryConfig.CurrentProductLevel = "";
            this.mosquitoCapillaryConfig.Format = "0";
            this.mosquitoCapillaryConfig.HasBeenUpdated = false;
            this.mosquitoCapillaryConfig.Instruction = "";
            this.mosquitoCapillaryConfig.InstructionUserFriendlyName = "";
            this.mosquitoCapillaryConfig.Instrument = null;
            this.mosquitoCapillaryConfig.Item = null;
            resources.ApplyResources(this.mosquitoCapillaryConfig, "mosquitoCapillaryConfig");
            this.mosquitoCapillaryConfig.Name = "mosquitoCapillaryConfig";
            this.mosquitoCapillaryConfig.PollingEnabled = false;
            this.mosquitoCapillaryConfig.PollingInterval = 0;
            this.mosquitoCapillaryConfig.PostPopup = "";
            this.mosquitoCapillaryConfig.PostPopupIfNoError = "";
            this.mosquitoCapillaryConfig.PostPopupIfError = "";
            this.mosquitoCapillaryConfig.PrePopup = "";
            this.mosquitoCapillaryConfig.Query = "";
            this.mosquitoCapillaryConfig.Setpoints = "";
            this.mosquitoCapillaryConfig.Title = "";
            this.mosquitoCapillaryConfig.Tooltip = "";
            this.mosquitoCapillaryConfig.UpdateEventCodes = "";
            // 
            // MosquitoCheckLoopConfigDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.button1);
            this.Controls.Add(this.mosquitoCapillaryConfig);
            this.Controls.Add(this.replyLabel);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.hintLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MosquitoCheckLoopConfigDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Each reply is wrapped and stored. The label and error text are cleared every time, so a
        /// later success removes the earlier error display while isErrorOccured stays true.
        /// </summary>
        private void houdiniLoopConfig_CommandSent(object sender, SetpointEventArgs e)
        {
            // ReplyData is cast with "as", so a reply of another type becomes null and is recorded
            // as not an error.
            LoopCommandReply loopCommandReply = new LoopCommandReply(e.InstructionUserFriendlyName, e.ReplyData as LCReplyData);
            this.messages.Add(loopCommandReply);

            this.replyLabel.Text = string.Empty;
            this.errorProvider.SetError(this.replyLabel, string.Empty);

            if (loopCommandReply.IsError)
            {
                this.isErrorOccured = true;
                this.replyLabel.Text = string.Format(Strings.ControlScreenStatusWithParam, e.InstructionUserFriendlyName, Strings.StatusError);

                if (loopCommandReply.ReplyData != null)
                {
                    this.errorProvider.SetError(this.replyLabel, string.Format(Strings.StatusErrorWithMessageAndErrorCode, loopCommandReply.ReplyData.CodeDescriptionLocalized, loopCommandReply.ReplyData.Code));
                }
            }
        }

        /// <summary>
        /// The button's DialogResult is Cancel. The message box appears only when
        /// RestorePreviousSetting reports that something was restored.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            if (this.mosquitoCapillaryConfig.RestorePreviousSetting())
            {
                MessageBox.Show(this, Strings.OldSettingsHaveBeenRestored, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            this.Close();
        }

        #region HelperClasses

        /// <summary>
        /// Class used to store command and its result
        /// </summary>
        public class LoopCommandReply
        {
            private string userFriendlyName;

            private bool isError;

            private LCReplyData replyData;

            public string UserFriendlyName
            {
                get
                {
                    return this.userFriendlyName;
                }
            }

            public bool IsError
            {
                get
                {
                    return this.isError;
                }
            }

            public LCReplyData ReplyData
            {
                get
                {
                    return this.replyData;
                }
            }

            /// <summary>
            /// A null reply counts as no error. For example, a reply whose IsAcceptedCommand is
            /// false gives IsError true.
            /// </summary>
            public LoopCommandReply(string message, LCReplyData replyData)
            {
                this.userFriendlyName = message;
                this.replyData = replyData;

                if (replyData != null)
                {
                    this.isError = !replyData.IsAcceptedCommand;
                }
                else
                {
                    this.isError = false;
                }
            }
        }
        #endregion HelperClasses
    }
}
