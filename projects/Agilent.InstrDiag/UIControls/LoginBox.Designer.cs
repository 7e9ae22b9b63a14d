namespace Agilent.InstrDiag.UIControls
{
    partial class LoginBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox authProviderSelector;
        private System.Windows.Forms.Panel authActionPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button loginBtn;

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
        private System.Windows.Forms.PictureBox pictureBox1;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginBox));
            this.authProviderSelector = new System.Windows.Forms.ComboBox();
            this.authActionPanel = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.loginBtn = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // authProviderSelector
            // 
            resources.ApplyResources(this.authProviderSelector, "authProviderSelector");
            this.authProviderSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.authProviderSelector.FormattingEnabled = true;
            this.authProviderSelector.Name = "authProviderSelector";
            this.authProviderSelector.SelectedIndexChanged += new System.EventHandler(this.authProviderSelector_SelectedIndexChanged);
            // 
            // authActionPanel
            // 
            resources.ApplyResources(this.authActionPanel, "authActionPanel");
            this.authActionPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.authActionPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.authActionPanel.Name = "authActionPanel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // loginBtn
            // 
            resources.ApplyResources(this.loginBtn, "loginBtn");
            this.loginBtn.Name = "loginBtn";
            this.loginBtn.UseVisualStyleBackColor = true;
            this.loginBtn.Click += new System.EventHandler(this.loginBtn_Click);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // LoginBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.loginBtn);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.authActionPanel);
            this.Controls.Add(this.authProviderSelector);
            this.Name = "LoginBox";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
