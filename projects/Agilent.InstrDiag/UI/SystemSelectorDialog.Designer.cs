using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    public class SystemSelectorDialog : Form
    {
        private SystemSelector systemSelector;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.ComponentModel.IContainer components = null;

        public SystemSelectorDialog()
        {
            this.InitializeComponent();
            this.systemSelector.IsAllowedSelection += (sender, e) => e.IsAllowedSelection = e.TreeNode.Kind == SystemSelector.LabTreeNode.KindType.System || e.TreeNode.Kind == SystemSelector.LabTreeNode.KindType.Instrument;
            this.systemSelector.SelectedNodeChanged += (a, b) => this.okButton.Enabled = this.systemSelector.SelectedNode != null;

            this.okButton.Click += (a, b) => this.DialogResult = DialogResult.OK;
            this.cancelButton.Click += (a, b) => this.DialogResult = DialogResult.Cancel;
            this.okButton.Enabled = this.systemSelector.SelectedNode != null;
        }
        public SystemSelector Selector { get { return this.systemSelector; } }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemSelectorDialog));
            this.panel1 = new System.Windows.Forms.Panel();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.systemSelector = new SystemSelector();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.cancelButton);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // systemSelector
            // 
            resources.ApplyResources(this.systemSelector, "systemSelector");
            this.systemSelector.ImageSize = new System.Drawing.Size(16, 16);
            this.systemSelector.Name = "systemSelector";
            // 
            // SystemSelectorDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.systemSelector);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SystemSelectorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
