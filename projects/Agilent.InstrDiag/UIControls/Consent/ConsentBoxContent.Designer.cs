namespace Agilent.InstrDiag.UIControls.Consent
{
    partial class ConsentBoxContent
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
            this.continueBtn = new System.Windows.Forms.Button();
            this.questionLbl = new System.Windows.Forms.Label();
            this.answerOptionsPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.consentContent = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // continueBtn
            // 
            this.continueBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.continueBtn.Location = new System.Drawing.Point(805, 579);
            this.continueBtn.Name = "continueBtn";
            this.continueBtn.Size = new System.Drawing.Size(106, 50);
            this.continueBtn.TabIndex = 1;
            this.continueBtn.Text = "Continue";
            this.continueBtn.UseVisualStyleBackColor = true;
            this.continueBtn.Click += new System.EventHandler(this.continueBtn_Click);
            // 
            // questionLbl
            // 
            this.questionLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.questionLbl.AutoSize = true;
            this.questionLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.questionLbl.Location = new System.Drawing.Point(8, 555);
            this.questionLbl.Name = "questionLbl";
            this.questionLbl.Size = new System.Drawing.Size(69, 13);
            this.questionLbl.TabIndex = 2;
            this.questionLbl.Text = "Question...";
            // 
            // answerOptionsPanel
            // 
            this.answerOptionsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.answerOptionsPanel.BackColor = System.Drawing.Color.Transparent;
            this.answerOptionsPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.answerOptionsPanel.Location = new System.Drawing.Point(8, 571);
            this.answerOptionsPanel.Name = "answerOptionsPanel";
            this.answerOptionsPanel.Size = new System.Drawing.Size(791, 86);
            this.answerOptionsPanel.TabIndex = 3;
            // 
            // consentContent
            // 
            this.consentContent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.consentContent.Location = new System.Drawing.Point(0, 0);
            this.consentContent.MinimumSize = new System.Drawing.Size(20, 20);
            this.consentContent.Name = "consentContent";
            this.consentContent.ScrollBarsEnabled = false;
            this.consentContent.Size = new System.Drawing.Size(929, 538);
            this.consentContent.TabIndex = 4;
            // 
            // ConsentBoxContent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.consentContent);
            this.Controls.Add(this.answerOptionsPanel);
            this.Controls.Add(this.questionLbl);
            this.Controls.Add(this.continueBtn);
            this.Name = "ConsentBoxContent";
            this.Size = new System.Drawing.Size(929, 660);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button continueBtn;
        private System.Windows.Forms.Label questionLbl;
        private System.Windows.Forms.FlowLayoutPanel answerOptionsPanel;
        private System.Windows.Forms.WebBrowser consentContent;
    }
}
