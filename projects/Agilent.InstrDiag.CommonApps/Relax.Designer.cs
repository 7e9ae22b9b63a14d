namespace Agilent.InstrDiag.CommonApps
{
    partial class Relax
    {
        private System.Windows.Forms.Panel panelUser;
        private System.Windows.Forms.Panel panelGame;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.ComboBox comboBox1;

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

        private void InitializeComponent()
        {
            this.panelUser = new System.Windows.Forms.Panel();
            this.labelLevel = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.labelInfo = new System.Windows.Forms.Label();
            this.panelGame = new System.Windows.Forms.Panel();
            this.panelUser.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelUser
            // 
            this.panelUser.BackColor = System.Drawing.SystemColors.Info;
            this.panelUser.Controls.Add(this.labelLevel);
            this.panelUser.Controls.Add(this.comboBox1);
            this.panelUser.Controls.Add(this.labelInfo);
            this.panelUser.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelUser.Location = new System.Drawing.Point(0, 475);
            this.panelUser.Name = "panelUser";
            this.panelUser.Size = new System.Drawing.Size(880, 40);
            this.panelUser.TabIndex = 0;
            // 
            // labelLevel
            // 
            this.labelLevel.AutoSize = true;
            this.labelLevel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.labelLevel.Location = new System.Drawing.Point(10, 11);
            this.labelLevel.Name = "labelLevel";
            this.labelLevel.Size = new System.Drawing.Size(26, 17);
            this.labelLevel.TabIndex = 2;
            this.labelLevel.Text = "---";
            // 
            // comboBox1
            // 
            this.comboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(654, 8);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(200, 24);
            this.comboBox1.TabIndex = 1;
            this.comboBox1.Visible = false;
            // 
            // labelInfo
            // 
            this.labelInfo.AutoSize = true;
            this.labelInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.labelInfo.Location = new System.Drawing.Point(200, 11);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(26, 17);
            this.labelInfo.TabIndex = 0;
            this.labelInfo.Text = "---";
            // 
            // panelGame
            // 
            this.panelGame.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelGame.Location = new System.Drawing.Point(0, 0);
            this.panelGame.Name = "panelGame";
            this.panelGame.Size = new System.Drawing.Size(880, 475);
            this.panelGame.TabIndex = 1;
            this.panelGame.Resize += new System.EventHandler(this.panelGame_Resize);
            // 
            // Relax
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelGame);
            this.Controls.Add(this.panelUser);
            this.Name = "Relax";
            this.Size = new System.Drawing.Size(880, 515);
            this.panelUser.ResumeLayout(false);
            this.panelUser.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
