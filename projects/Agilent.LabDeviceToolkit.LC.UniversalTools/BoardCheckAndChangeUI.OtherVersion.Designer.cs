namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
    using global::System.ComponentModel.Design;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Drawing.Design;
    using global::System.Windows.Forms.Design;
    using global::System.Drawing;
    using global::System;
    using global::System.Windows.Forms;
    using global::System.Reflection;
    using global::System.Diagnostics;
    using global::System.Drawing.Imaging;
    using global::System.Collections.Generic;
    using global::System.Runtime.InteropServices;
    using global::System.Data;
    using global::System.Collections;
    using global::System.Xml;
    using Agilent.LabDeviceToolkit.LC.UniversalTools;
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.LC.Common;

    public partial class BoardCheckAndChangeUI : global::System.Windows.Forms.UserControl
    {
        private Panel panel2;
        private GroupBox groupBox1;
        private Panel panel1;
        private GroupBox groupBox2;
        private TextBox txtSerial;
        private TextBox txtType;
        private Label label2;
        private Label label1;
        private Button btnSend;
        private Label lblReply;
        private TextBox txtCommand;
        private Button btnApplyUID;
        private Button btnRevertToOTYP;
        private Label label3;
        private ListBox listBox1;
        private Label label4;
        private Label lblMFGD;
        private Label lblRevertToOTYP;
        private Label label5;
        private Label lblOTYP;
        private PictureBox pngModuleIDPlate;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(BoardCheckAndChangeUI));
            this.panel2 = new Panel();
            this.groupBox1 = new GroupBox();
            this.panel1 = new Panel();
            this.groupBox2 = new GroupBox();
            this.pngModuleIDPlate = new PictureBox();
            this.lblOTYP = new Label();
            this.label5 = new Label();
            this.lblRevertToOTYP = new Label();
            this.label3 = new Label();
            this.listBox1 = new ListBox();
            this.txtSerial = new TextBox();
            this.txtType = new TextBox();
            this.label4 = new Label();
            this.lblMFGD = new Label();
            this.label2 = new Label();
            this.label1 = new Label();
            this.btnApplyUID = new Button();
            this.btnRevertToOTYP = new Button();
            this.btnSend = new Button();
            this.lblReply = new Label();
            this.txtCommand = new TextBox();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.pngModuleIDPlate)).BeginInit();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.ForeColor = global::System.Drawing.SystemColors.ControlText;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.pngModuleIDPlate);
            this.groupBox2.Controls.Add(this.lblOTYP);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.lblRevertToOTYP);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.listBox1);
            this.groupBox2.Controls.Add(this.txtSerial);
            this.groupBox2.Controls.Add(this.txtType);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.lblMFGD);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.btnApplyUID);
            this.groupBox2.Controls.Add(this.btnRevertToOTYP);
            this.groupBox2.Controls.Add(this.btnSend);
            this.groupBox2.Controls.Add(this.lblReply);
            this.groupBox2.Controls.Add(this.txtCommand);
            this.groupBox2.ForeColor = global::System.Drawing.SystemColors.ControlText;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // pngModuleIDPlate
            // 
            resources.ApplyResources(this.pngModuleIDPlate, "pngModuleIDPlate");
            this.pngModuleIDPlate.Name = "pngModuleIDPlate";
            this.pngModuleIDPlate.TabStop = false;
            // 
            // lblOTYP
            // 
            resources.ApplyResources(this.lblOTYP, "lblOTYP");
            this.lblOTYP.ForeColor = global::System.Drawing.SystemColors.ControlText;
            this.lblOTYP.Name = "lblOTYP";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // lblRevertToOTYP
            // 
            resources.ApplyResources(this.lblRevertToOTYP, "lblRevertToOTYP");
            this.lblRevertToOTYP.ForeColor = global::System.Drawing.SystemColors.ControlText;
            this.lblRevertToOTYP.Name = "lblRevertToOTYP";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // listBox1
            // 
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Name = "listBox1";
            // 
            // txtSerial
            // 
            resources.ApplyResources(this.txtSerial, "txtSerial");
            this.txtSerial.Name = "txtSerial";
            // 
            // txtType
            // 
            resources.ApplyResources(this.txtType, "txtType");
            this.txtType.Name = "txtType";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lblMFGD
            // 
            resources.ApplyResources(this.lblMFGD, "lblMFGD");
            this.lblMFGD.Name = "lblMFGD";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnApplyUID
            // 
            resources.ApplyResources(this.btnApplyUID, "btnApplyUID");
            this.btnApplyUID.MinimumSize = new global::System.Drawing.Size(75, 23);
            this.btnApplyUID.Name = "btnApplyUID";
            this.btnApplyUID.UseVisualStyleBackColor = true;
            this.btnApplyUID.Click += new global::System.EventHandler(this.btnApplyType_Click);
            // 
            // btnRevertToOTYP
            // 
            resources.ApplyResources(this.btnRevertToOTYP, "btnRevertToOTYP");
            this.btnRevertToOTYP.MinimumSize = new global::System.Drawing.Size(75, 23);
            this.btnRevertToOTYP.Name = "btnRevertToOTYP";
            this.btnRevertToOTYP.UseVisualStyleBackColor = true;
            this.btnRevertToOTYP.Click += new global::System.EventHandler(this.btnRevertToOTYP_Click);
            // 
            // btnSend
            // 
            resources.ApplyResources(this.btnSend, "btnSend");
            this.btnSend.MinimumSize = new global::System.Drawing.Size(75, 23);
            this.btnSend.Name = "btnSend";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new global::System.EventHandler(this.btnSend_Click);
            // 
            // lblReply
            // 
            resources.ApplyResources(this.lblReply, "lblReply");
            this.lblReply.Name = "lblReply";
            // 
            // txtCommand
            // 
            resources.ApplyResources(this.txtCommand, "txtCommand");
            this.txtCommand.Name = "txtCommand";
            this.txtCommand.KeyPress += new KeyPressEventHandler(this.txtCommand_KeyPress);
            // 
            // BoardCheckAndChangeUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "BoardCheckAndChangeUI";
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.pngModuleIDPlate)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
