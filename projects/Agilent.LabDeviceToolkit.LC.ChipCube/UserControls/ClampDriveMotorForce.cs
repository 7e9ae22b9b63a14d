/*
 * Lets the user choose the clamp drive motor force on a track bar and write it to the device,
 * either with the Set button or by pressing Enter in the track bar's text box. When a device is
 * set, the track bar takes the device's minimum, maximum and current force, and the button is
 * enabled. If the device refuses a value, the track bar is reset to the device's current force and
 * the error is reported through mTest when mTest is present.
 */
using System;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC.ChipCube;


namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    public partial class ClampDriveMotorForce : ChipCubeUserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ClampDriveMotorForce()
        {
            InitializeComponent();

            BackColorChanged += new EventHandler(ClampDriveMotorForce_BackColorChanged);
            SetButton.Enabled = false;   // enable in OnChipCubeSet event

            OnChipCubeSet += new EventHandler(ClampDriveMotorForce_OnChipCubeSet);
            TrackBarEdit.TextBox.KeyPress += new KeyPressEventHandler(TextBox_KeyPress);
        }

        private void ClampDriveMotorForce_BackColorChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// ChipCubeSet Event
        /// </summary>
        void ClampDriveMotorForce_OnChipCubeSet(object sender, EventArgs e)
        {
            SetButton.Enabled = (null != mChipCube);
            if(null != mChipCube)
            {
                // The range is set before Value so the device's current force is applied within
                // the device's own bounds rather than the designer's 200 to 800.
                TrackBarEdit.Minimum = mChipCube.ClampDrive.MotorForceMin;
                TrackBarEdit.Maximum = mChipCube.ClampDrive.MotorForceMax;
                TrackBarEdit.Value = mChipCube.ClampDrive.MotorForce;
            }
        }

        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Character 13 is carriage return, so pressing Enter in the value box acts like
            // clicking Set.
            if (e.KeyChar == (char)13)
            {
                SetButton.PerformClick();
            }
        }

        #region GUI Behavior
        private void mChipCube_DevicePropertyChanged(object sender, EventArgs e)
        {
            // Copies the device's current force into the track bar.
            TrackBarEdit.Value = mChipCube.ClampDrive.MotorForce;
        }

        /// <summary>
        /// Sets the motor force; a rejected value restores the device's current force
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                mChipCube.ClampDrive.MotorForce = TrackBarEdit.Value;
            }
            catch (Exception ex)
            {
                // Reads the force back from the device so the track bar shows the value that is
                // actually in effect.
                TrackBarEdit.Value = mChipCube.ClampDrive.MotorForce;
                if (null != mTest)
                {
                    ChipCubeCommon.DisplayMessage(mTest, String.Format(Strings.ClampDriveForceValueNotAccepted, ex.Message, System.Globalization.CultureInfo.CurrentUICulture), true);
                }
            }
        }
        #endregion
    }
}
