namespace Agilent.InstrDiag.Controller.AuthProvider.Legacy
{
    partial class LegacyLoginControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LegacyLoginControl));
            this.userDropDown = new System.Windows.Forms.ComboBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.userName = new System.Windows.Forms.TextBox();
            this.passwordConfirm = new System.Windows.Forms.TextBox();
            this.passwordConfirmLbl = new System.Windows.Forms.Label();
            this.password = new System.Windows.Forms.TextBox();
            this.passwordLbl = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // userDropDown
            // 
            this.userDropDown.FormattingEnabled = true;
            resources.ApplyResources(this.userDropDown, "userDropDown");
            this.userDropDown.Name = "userDropDown";
            this.userDropDown.KeyDown += new System.Windows.Forms.KeyEventHandler(this.inputField_KeyDown);
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.userDropDown);
            this.flowLayoutPanel1.Controls.Add(this.userName);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // userName
            // 
            this.userName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            resources.ApplyResources(this.userName, "userName");
            this.userName.Name = "userName";
            this.userName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.inputField_KeyDown);
            // 
            // passwordConfirm
            // 
            resources.ApplyResources(this.passwordConfirm, "passwordConfirm");
            this.passwordConfirm.Name = "passwordConfirm";
            this.passwordConfirm.UseSystemPasswordChar = true;
            // 
            // passwordConfirmLbl
            // 
            resources.ApplyResources(this.passwordConfirmLbl, "passwordConfirmLbl");
            this.passwordConfirmLbl.Name = "passwordConfirmLbl";
            // 
            // password
            // 
            resources.ApplyResources(this.password, "password");
            this.password.Name = "password";
            this.password.UseSystemPasswordChar = true;
            this.password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.inputField_KeyDown);
            // 
            // passwordLbl
            // 
            resources.ApplyResources(this.passwordLbl, "passwordLbl");
            this.passwordLbl.Name = "passwordLbl";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // LegacyLoginControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.passwordConfirmLbl);
            this.Controls.Add(this.passwordConfirm);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.passwordLbl);
            this.Controls.Add(this.password);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "LegacyLoginControl";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox userDropDown;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TextBox userName;
        private System.Windows.Forms.TextBox password;
        private System.Windows.Forms.Label passwordLbl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox passwordConfirm;
        private System.Windows.Forms.Label passwordConfirmLbl;
    }
}
