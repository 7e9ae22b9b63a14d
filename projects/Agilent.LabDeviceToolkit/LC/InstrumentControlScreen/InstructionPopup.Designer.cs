#region

using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    partial class InstructionPopup
    {
        #region properties

        private MessageBoxButtons buttons;
        private RichTextBox rtbMessage;
        private Button btnOk;
        private Button btnCancel;

        #endregion

        #region initializing

        private void InitializeComponent( )
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof (InstructionPopup));
            this.rtbMessage = new System.Windows.Forms.RichTextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rtbMessage
            // 
            resources.ApplyResources(this.rtbMessage, "rtbMessage");
            this.rtbMessage.Name = "rtbMessage";
            this.rtbMessage.ReadOnly = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // InstructionPopup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.rtbMessage);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InstructionPopup";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
