/*
 * Two checkboxes switch the ChipCube indoor light on and off, and both stay disabled until a
 * device is set. The handlers are wired to Click, so each click sends its command, unchecks the
 * opposite box and disables the clicked box until the other one is clicked.
 */
using System;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC.ChipCube;

namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    public partial class IndoorLightButtons : ChipCubeUserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public IndoorLightButtons()
        {
            InitializeComponent();

            OnButton.Enabled = false;   // enable in OnChipCubeSet event
            OffButton.Enabled = false;  // enable in OnChipCubeSet event 
            OnChipCubeSet += new EventHandler(IndoorLightButtons_OnChipCubeSet);
        }

        /// <summary>
        /// ChipCubeSet Event
        /// </summary>
        void IndoorLightButtons_OnChipCubeSet(object sender, EventArgs e)
        {
            OnButton.Enabled = (null != mChipCube);
            OffButton.Enabled = (null != mChipCube);
        }

        private void OnButton_CheckedChanged(object sender, EventArgs e)
        {
            OffButton.Checked = false;
            OffButton.Enabled = true;
            // Disabling the pressed button stops the same command from being sent twice in a row,
            // so the only way to change state is through the other button.
            OnButton.Enabled = false;
            mChipCube.IndoorLight.TurnOn();
        }

        private void OffButton_CheckedChanged(object sender, EventArgs e)
        {
            OnButton.Checked = false;
            OnButton.Enabled = true;
            OffButton.Enabled = false;
            mChipCube.IndoorLight.TurnOff();
        }
    }
}
