/*
 * Sends a free-text command to the ChipCube device and shows the raw reply, its localized code
 * description and, in an optional property grid, the parsed reply object. The send button follows
 * the base class events: it is disabled while any command runs, and afterwards it is re-enabled
 * only if a device is set. The property grid is toggled through ShowDetailsLinkLabel and the
 * PropertyGridVisible property, which resizes the control and puts mReply, the last successful
 * reply, back into the grid. Load starts the control with the grid hidden.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.ChipCube;

namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    public partial class ChipCubeCommandLine : ChipCubeUserControl
    {
        /// <summary>
        /// Extra height the control grows by when details are shown. It is measured once after
        /// InitializeComponent as the grid height plus the separator panel height, so a 150 pixel
        /// grid and a 3 pixel separator give 153.
        /// </summary>
        int PropertyGridHeight;

        /// <summary>
        /// Last reply that came back without an exception. A failed send leaves the earlier reply
        /// here, and it is loaded into the grid again whenever details are shown.
        /// </summary>
        private LCReplyData mReply = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChipCubeCommandLine()
        {
            InitializeComponent();
            PropertyGridHeight = PropertyGrid.Height + panel2.Height;

            OnChipCubeSet += new EventHandler(ChipCubeCommandLine_OnChipCubeSet);
            OnChipCubeCommandExecutionStarted += new EventHandler(ChipCubeCommandLine_OnChipCubeCommandExecutionStarted);
            OnChipCubeCommandExecutionFinished += new EventHandler<LCDeviceBase.CommandReplyEventArgs>(ChipCubeCommandLine_OnChipCubeCommandExecutionFinished);
        }

        /// <summary>
        /// Sets or gets if the property grid is visible.
        /// </summary>
        public bool PropertyGridVisible
        {
            get { return PropertyGrid.Visible; }
            set
            {
                panel2.Visible = value;
                PropertyGrid.Visible = value;
                if (value)
                {
                    // Adds PropertyGridHeight to the current height, so each assignment of true
                    // grows the control by that amount.
                    Size = new Size(Width, Height + PropertyGridHeight);
                    PropertyGrid.BringToFront();
                    PropertyGrid.SelectedObject = mReply;
                }
                else
                {
                    PropertyGrid.SelectedObject = null;
                    // Shrinks the client area to the command panel alone, dropping the grid and
                    // separator height.
                    ClientSize = new Size(Width, panel1.Height);
                }
            }
        }

        /// <summary>
        /// Sets or gets if the show details link is visible.
        /// </summary>
        public bool ShowDetailsVisible
        {
            get { return ShowDetailsLinkLabel.Visible; }
            set { ShowDetailsLinkLabel.Visible = value; }
        }

        #region private methods
        /// <summary>
        /// ChipCubeSet Event
        /// </summary>
        private void ChipCubeCommandLine_OnChipCubeSet(object sender, EventArgs e)
        {
            SendButton.Enabled = (null != mChipCube);
        }

        /// <summary>
        /// ChipCubeCommandExecutionFinished Event
        /// </summary>
        private void ChipCubeCommandLine_OnChipCubeCommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
        {
            SendButton.Enabled = (null != mChipCube);
        }

        /// <summary>
        /// ChipCubeCommandExecutionStarted Event
        /// </summary>
        private void ChipCubeCommandLine_OnChipCubeCommandExecutionStarted(object sender, EventArgs e)
        {
            // Stops a second command from being started from this control until the finished event
            // arrives.
            SendButton.Enabled = false;
        }

        /// <summary>
        /// Be sure, the code written here is not executed in a different than the UI Thread
        /// </summary>
        private void SendButton_Click(object sender, EventArgs e)
        {
            // Clears the previous reply first, so after a failure the grid and message label stay
            // empty and only the exception text shows.
            PropertyGrid.SelectedObject = null;
            ReplyLabel.Text = "";
            ReplyMessageLabel.Text = "";
            try
            {
                // Any exception raised here, including one caused by no device being set, ends up
                // as text in ReplyLabel instead of propagating.
                LCReplyData reply = mChipCube.SendCommand(CommandTextBox.Text);
                ReplyLabel.Text = reply.UnParsed;
                ReplyMessageLabel.Text = reply.CodeDescriptionLocalized;
                PropertyGrid.SelectedObject = reply;
                mReply = reply;
            }
            catch (Exception ex)
            {
                ReplyLabel.Text = ex.Message;
            }
        }

        /// <summary>
        /// Executes the SendButton_Click method if return key pressed
        /// </summary>
        private void CommandTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is carriage return, so pressing Enter in the command box sends the
            // command just as clicking the button would.
            if (e.KeyChar == (char)13)
            {
                SendButton.PerformClick();
            }
        }

        /// <summary>
        /// Show detail information
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Toggles through the property so the resizing and grid selection happen, then labels
            // the link with the action the next click will perform.
            PropertyGridVisible = !PropertyGridVisible;
            if (PropertyGrid.Visible)
            {
                ShowDetailsLinkLabel.Text = Strings.ChipCubeCmdLineHideDetails;
            }
            else
            {
                ShowDetailsLinkLabel.Text = Strings.ChipCubeCmdLineShowDetails;
            }
        }

        /// <summary>
        /// Loads the control
        /// </summary>
        private void ChipCubeCommandLine_Load(object sender, EventArgs e)
        {
            PropertyGridVisible = false;
        }
        #endregion
    }
}
