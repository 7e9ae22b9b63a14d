namespace Agilent.InstrDiag.UI
{
    partial class AddReviewDlg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddReviewDlg));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
            this.btnAdd = new Agilent.LabDeviceToolkit.UI.LC.TippedButton(this.components);
            this.fileExplorer1 = new FileExplorer();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnAdd);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.Add_Click);
            // 
            // fileExplorer1
            // 
            resources.ApplyResources(this.fileExplorer1, "fileExplorer1");
            this.fileExplorer1.Name = "fileExplorer1";
            // 
            // AddReviewDlg
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fileExplorer1);
            this.Controls.Add(this.panel1);
            this.Name = "AddReviewDlg";
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private FileExplorer fileExplorer1;
        private System.Windows.Forms.Panel panel1;
        private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnCancel;
        private Agilent.LabDeviceToolkit.UI.LC.TippedButton btnAdd;
    }
}
