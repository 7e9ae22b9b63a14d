using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class HoudiniCheckLoopConfigDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Gets all messages dislayed in the dialog during the checks.
        /// </summary>
        /// <remarks>
        /// The message may result in a successful result or a failure.
        /// Each message also has the command response associated with it,
        /// which could be checked to ensure it did not succeed on the failure.
        /// </remarks>
        private List<LoopCommandReply> messages;

        /// <summary>
        /// True if anything returned an error during the command.
        /// This may not always mean a problem, for instance, if the station
        /// position is already down, then the command to move it down will
        /// naturally result in an error.
        /// </summary>
        private bool isErrorOccured;

        /// <summary>
        /// Once any command fails, this stays true for the rest of the dialog's lifetime.
        /// </summary>
        public bool IsErrorOccured
        {
            get { return isErrorOccured; }
        }

        public List<LoopCommandReply> Messages
        {
            get { return messages; }
        }

        private IxteVexDevDrv instrument;
        public IxteVexDevDrv Instrument
        {
            // Reads from the control, not the field, so this is null before the first show unless
            // it was set through this property.
            get { return houdiniLoopConfig.Instrument as IxteVexDevDrv; }
            set { this.instrument = null; houdiniLoopConfig.Instrument = value; }
        }

        public LC1100Module Module
        {
            get { return houdiniLoopConfig.Item as LC1100Module; }
            set { houdiniLoopConfig.Item = value; }
        }
        
        public HoudiniCheckLoopConfigDialog(IxteVexDevDrv instrument, LC1100Module module)
        {
            InitializeComponent();
            this.SetCorrectAutoScaleMode();

            hintLabel.Text = Strings.HoudiniMaintenancePositionsCheckLoopHint;

            this.messages = new List<LoopCommandReply>();

            this.instrument = instrument;
            houdiniLoopConfig.Item = module;

            // The icon sits left of the red text, and its tooltip carries the error message and
            // code.
            this.errorProvider.SetIconAlignment(replyLabel, ErrorIconAlignment.MiddleLeft);

            houdiniLoopConfig.CommandSent += new EventHandler<SetpointEventArgs>(houdiniLoopConfig_CommandSent);

            // The instrument passed to the constructor reaches the loop control only when the
            // dialog first becomes visible, unless the Instrument property was set before then.
            // The field is then cleared, so later hide and show
            // cycles never assign it again.
            this.VisibleChanged += delegate
            {
                if (this.Visible && this.instrument != null)
                {
                    houdiniLoopConfig.Instrument = this.instrument;
                    this.instrument = null;
                }
            };            
        }

        private void houdiniLoopConfig_CommandSent(object sender, SetpointEventArgs e)
        {
            // A reply that is not LCReplyData becomes null here and is recorded as not an error.
            LoopCommandReply loopCommandReply = new LoopCommandReply(e.InstructionUserFriendlyName, e.ReplyData as LCReplyData);
            messages.Add(loopCommandReply);

            // Cleared before every command so the label and icon show only the latest reply, while
            // isErrorOccured is never reset.
            replyLabel.Text = string.Empty;
            errorProvider.SetError(replyLabel, string.Empty);
            if (loopCommandReply.IsError)
            {
                isErrorOccured = true;
                replyLabel.Text = string.Format(Agilent.LabDeviceToolkit.LC.Samplers.Strings.ControlScreenStatusWithParam, e.InstructionUserFriendlyName, Agilent.LabDeviceToolkit.LC.Samplers.Strings.StatusError);

                if (loopCommandReply.ReplyData != null)
                {
                    errorProvider.SetError(replyLabel, string.Format(Agilent.LabDeviceToolkit.LC.Samplers.Strings.StatusErrorWithMessageAndErrorCode, loopCommandReply.ReplyData.CodeDescriptionLocalized, loopCommandReply.ReplyData.Code));
                }
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Represents a single command and reply.
        /// </summary>
        public class LoopCommandReply
        {
            private string userFriendlyName;
            public string UserFriendlyName
            {
                get { return userFriendlyName; }
            }

            private bool isError;
            public bool IsError
            {
                get { return isError; }
            }

            private LCReplyData replyData;
            public LCReplyData ReplyData
            {
                get { return replyData; }
            }

            public LoopCommandReply(string message, LCReplyData replyData)
            {
                this.userFriendlyName = message;
                this.replyData = replyData;
                
                // A missing reply counts as accepted, so it never sets IsError.
                if (replyData != null)
                {
                    this.isError = !this.replyData.IsAcceptedCommand;
                }
                else
                {
                    this.isError = false;
                }
            }
        }
    }
}
