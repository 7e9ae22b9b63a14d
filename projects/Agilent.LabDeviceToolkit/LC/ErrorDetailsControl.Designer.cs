namespace Agilent.LabDeviceToolkit.LC
{
    partial class ErrorDetailsControl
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorDetailsControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.errorLabel = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.suggestedActionTextBox = new System.Windows.Forms.RichTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.possibleCauseTextBox = new System.Windows.Forms.RichTextBox();
            this.possibleCauseHelpIcon = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.suggestedActionHelpIcon = new System.Windows.Forms.PictureBox();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel6.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.possibleCauseHelpIcon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.suggestedActionHelpIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.DimGray;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.Controls.Add(this.errorLabel);
            this.panel4.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // errorLabel
            // 
            this.errorLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.errorLabel, "errorLabel");
            this.errorLabel.Name = "errorLabel";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.tableLayoutPanel2);
            this.panel6.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.suggestedActionTextBox, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.label5, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.suggestedActionHelpIcon, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // suggestedActionTextBox
            // 
            this.suggestedActionTextBox.BackColor = System.Drawing.Color.White;
            this.suggestedActionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.suggestedActionTextBox, "suggestedActionTextBox");
            this.suggestedActionTextBox.Name = "suggestedActionTextBox";
            this.suggestedActionTextBox.ReadOnly = true;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.possibleCauseTextBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.possibleCauseHelpIcon, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // possibleCauseTextBox
            // 
            this.possibleCauseTextBox.BackColor = System.Drawing.Color.White;
            this.possibleCauseTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.possibleCauseTextBox, "possibleCauseTextBox");
            this.possibleCauseTextBox.Name = "possibleCauseTextBox";
            this.possibleCauseTextBox.ReadOnly = true;
            // 
            // possibleCauseHelpIcon
            // 
            this.possibleCauseHelpIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.possibleCauseHelpIcon, "possibleCauseHelpIcon");
            this.possibleCauseHelpIcon.Name = "possibleCauseHelpIcon";
            this.possibleCauseHelpIcon.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // suggestedActionHelpIcon
            // 
            this.suggestedActionHelpIcon.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.suggestedActionHelpIcon, "suggestedActionHelpIcon");
            this.suggestedActionHelpIcon.Name = "suggestedActionHelpIcon";
            this.suggestedActionHelpIcon.TabStop = false;
            // 
            // ErrorDetailsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel4);
            this.Name = "ErrorDetailsControl";
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel6.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.possibleCauseHelpIcon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.suggestedActionHelpIcon)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label errorLabel;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.RichTextBox suggestedActionTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.RichTextBox possibleCauseTextBox;
        private System.Windows.Forms.PictureBox suggestedActionHelpIcon;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox possibleCauseHelpIcon;
    }
}
