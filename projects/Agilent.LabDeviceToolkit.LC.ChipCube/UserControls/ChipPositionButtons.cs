/*
 * Shows the chip position as three checkboxes that act as a radio group: the box for the current
 * position is checked and disabled, and the other two are unchecked and enabled. Checking an
 * enabled box sends a load command through SetChipPosition. Position changes on the device arrive
 * as "Chip.Position" property events and are mirrored back with CheckChipPositionButton.
 * mWaitForPosition connects the two paths: while a move is pending, position events other than the
 * target are ignored, so intermediate reports do not flip the buttons. While a command runs, the
 * cursor shows a busy state.
 */
using System;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.ChipCube;

namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    public partial class ChipPositionButtons : ChipCubeUserControl
    {
        /// <summary>
        /// Target of a pending move, or Unknown when no move is pending, so Unknown also means "not
        /// waiting".
        /// </summary>
        private Chip.Positions mWaitForPosition = Chip.Positions.Unknown;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChipPositionButtons()
        {
            InitializeComponent();
            
            // set inital button state for demo mode 
            EjectButton.Enabled = false; // currently Unloaded
            // All three boxes stay disabled until a device is set and its known position is
            // marked, which also enables the other two boxes.
            StandbyButton.Enabled = false; // currently unloaded
            OperateButton.Enabled = false; // currently unloaded

            OnChipCubeSet += new EventHandler(ChipPositionButtons_OnChipCubeSet);
            OnChipCubeDevicePropertyChanged += new EventHandler<System.ComponentModel.PropertyChangedEventArgs>(ChipPositionButtons_OnChipCubeDevicePropertyChanged);
            OnChipCubeCommandExecutionStarted += new EventHandler(ChipPositionButtons_OnChipCubeCommandExecutionStarted);
            OnChipCubeCommandExecutionFinished += new EventHandler<LCDeviceBase.CommandReplyEventArgs>(ChipPositionButtons_OnChipCubeCommandExecutionFinished);
        }

        /// <summary>
        /// ChipCubeCommandExecutionFinished Event
        /// </summary>
        void ChipPositionButtons_OnChipCubeCommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// ChipCubeCommandExecutionStarted Event
        /// </summary>
        void ChipPositionButtons_OnChipCubeCommandExecutionStarted(object sender, EventArgs e)
        {
            this.Cursor = Cursors.AppStarting;
        }

        /// <summary>
        /// ChipCubeDevicePropertyChanged Event
        /// </summary>
        void ChipPositionButtons_OnChipCubeDevicePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Chip.Position"))
            {
                if (Chip.Positions.Unknown != mWaitForPosition)
                {
                    if (mWaitForPosition == mChipCube.Chip.Position)
                    {
                        mWaitForPosition = Chip.Positions.Unknown;
                        // Until the awaited position is reported, the wait stays set and other
                        // reported positions are not shown.
                        CheckChipPositionButton(mChipCube.Chip.Position);
                    }
                }
                else
                {
                    CheckChipPositionButton(mChipCube.Chip.Position);
                }
            }
        }

        /// <summary>
        /// ChipCubeSet Event
        /// </summary>
        void ChipPositionButtons_OnChipCubeSet(object sender, EventArgs e)
        {
            if (null != mChipCube)
            {
                // An Unknown position marks nothing, so the boxes keep their current state, which
                // at startup means all disabled.
                CheckChipPositionButton(mChipCube.Chip.Position);
            }
        }

        /// <summary>
        /// unchecks all checkboxes, except the one passed
        /// </summary>
        void UncheckAllCheckboxes(Control parent, CheckBox exceptOf)
        {
            if(null == parent) { return; }

            // Walks only the direct children of parent, so checkboxes nested in other containers
            // are not touched.
            foreach (Control item in parent.Controls)
            {
                CheckBox checkbox = item as CheckBox;
                if((null != checkbox) && (checkbox != exceptOf))
                {
                    checkbox.Enabled = false;       // bug in whidbey -> check changes also if disabled
                    checkbox.Checked = false;
                    // Each of the other boxes ends up unchecked and enabled, ready to be clicked.
                    checkbox.Enabled = true;
                }

            }
        }

        /// <summary>
        /// Sets the chip position
        /// </summary>
        LCReplyData SetChipPosition(CheckBox sender, Chip.Positions position)
        {
            if (null != sender)
            {
                // Sends no command when the box was just unchecked or the chip is already at the
                // target position.
                if (false == sender.Checked || position == mChipCube.Chip.Position)
                {
                    return null;
                }
                // Set before the load command so that every position event from this point on is
                // filtered against the target.
                mWaitForPosition = position;
                UncheckAllCheckboxes(sender.Parent, sender);
                
                LCReplyData reply = mChipCube.Chip.Load(position);
                if (reply.IsAcceptedCommand)
                {
                    // Marks the target box as the current position before the device reports that
                    // it has arrived there.
                    CheckChipPositionButton(position);
                }
                else
                {
                    // check back to old position
                    CheckChipPositionButton(mChipCube.Chip.Position);
                    // When the command is not accepted, the actual position is marked again and
                    // the wait is cleared so later position events are shown again.
                    mWaitForPosition = Chip.Positions.Unknown;
                }
                return reply;
            }
            return null;
        }

        /// <summary>
        /// Activates checkbox depending on position
        /// </summary>
        private void CheckChipPositionButton(Chip.Positions position)
        {
            switch (position)
            {
                case Chip.Positions.Unloaded:
                    UncheckAllCheckboxes(this, EjectButton);
                    // Disabling the box before checking it makes EjectButton_CheckedChanged see a
                    // disabled box and send no command. The two cases below use the same order.
                    EjectButton.Enabled = false;
                    EjectButton.Checked = true;
                    break;

                case Chip.Positions.Standby:
                    UncheckAllCheckboxes(this, StandbyButton);
                    StandbyButton.Enabled = false;
                    StandbyButton.Checked = true;
                    break;

                case Chip.Positions.Operate:
                    UncheckAllCheckboxes(this, OperateButton);
                    OperateButton.Enabled = false;
                    OperateButton.Checked = true;
                    break;

                case Chip.Positions.Unknown: // may happen if PC was rebooted, but chip is not inserted
                    break;
            }
        }

        /// <summary>
        /// Call ejects to chip
        /// </summary>
        private void EjectButton_CheckedChanged(object sender, EventArgs e)
        {
            // Requiring Enabled stops check changes made by CheckChipPositionButton from sending
            // commands, and requiring Checked ignores unchecking.
            if (EjectButton.Enabled && EjectButton.Checked)
            {
                SetChipPosition(sender as CheckBox, Chip.Positions.Unloaded);
            }
        }

        /// <summary>
        /// Call standby the chip
        /// </summary>
        private void StandbyButton_CheckedChanged(object sender, EventArgs e)
        {
            if (StandbyButton.Enabled && StandbyButton.Checked)
            {
                SetChipPosition(sender as CheckBox, Chip.Positions.Standby);
            }
        }

        /// <summary>
        /// Call operate the chip
        /// </summary>
        private void OperateButton_CheckedChanged(object sender, EventArgs e)
        {
            if (OperateButton.Enabled && OperateButton.Checked)
            {
                SetChipPosition(sender as CheckBox, Chip.Positions.Operate);
            }
        }
    }
}
