using System;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class CmdSimpleRangeCtrl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ToolTip toolTip1;
        private Label label1;
        protected Agilent.LabDeviceToolkit.UI.LC.TippedButton btnSend;
        private NumberRangeTextBox numberBox;

        private void numericTextBox1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                btnSend.PerformClick();
            }
        }

        private void CmdSimpleCtrl_Leave(object sender, EventArgs e)
        {
            if (btnSend.Enabled == true)
            {
                numberBox.Text = this._DeviceSetpointsValue;
                btnSend.Enabled = false;
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            btnSend.Enabled = false;
            PerformSendSetpoint();
            PerformQuerySetpoint();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
