namespace Agilent.IQ.MELDANOInvoker
{
    partial class ProductQualified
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProductQualified));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelStatus = new System.Windows.Forms.Label();
            this.linkReport = new System.Windows.Forms.LinkLabel();
            this.btnQualify = new System.Windows.Forms.Button();
            this.chkProductName = new System.Windows.Forms.CheckBox();
            this.imgReports = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgReports)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelStatus, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.linkReport, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.btnQualify, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.chkProductName, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.imgReports, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelStatus
            // 
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.Name = "labelStatus";
            // 
            // linkReport
            // 
            resources.ApplyResources(this.linkReport, "linkReport");
            this.tableLayoutPanel1.SetColumnSpan(this.linkReport, 3);
            this.linkReport.Name = "linkReport";
            this.linkReport.TabStop = true;
            this.linkReport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkReport_LinkClicked);
            // 
            // btnQualify
            // 
            resources.ApplyResources(this.btnQualify, "btnQualify");
            this.btnQualify.Name = "btnQualify";
            this.btnQualify.UseVisualStyleBackColor = true;
            this.btnQualify.Click += new System.EventHandler(this.btnQualify_Click);
            // 
            // chkProductName
            // 
            resources.ApplyResources(this.chkProductName, "chkProductName");
            this.tableLayoutPanel1.SetColumnSpan(this.chkProductName, 2);
            this.chkProductName.Name = "chkProductName";
            this.chkProductName.UseVisualStyleBackColor = true;
            // 
            // imgReports
            // 
            resources.ApplyResources(this.imgReports, "imgReports");
            this.imgReports.Cursor = System.Windows.Forms.Cursors.Hand;
            this.imgReports.Name = "imgReports";
            this.imgReports.TabStop = false;
            this.imgReports.Click += new System.EventHandler(this.imgReports_Click);
            // 
            // ProductQualified
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ProductQualified";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgReports)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button btnQualify;
        private System.Windows.Forms.LinkLabel linkReport;
        private System.Windows.Forms.CheckBox chkProductName;
        private System.Windows.Forms.PictureBox imgReports;
    }
}
