/*
 * A docked rich text box control that lists entries read from the current device, one per line.
 * The constructor hooks the base class's OnDeviceSet event to ShowDeviceState, so the list is
 * rebuilt from mDevice each time that event fires. ShowDeviceState sends a first query, then
 * indexed follow-up queries, until the device stops accepting them. Setting DeviceDriver also asks
 * every module for its options and stores a module whose reply mentions MIO in Module.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.DeviceControls
{
    public class MIOInformation : Agilent.LabDeviceToolkit.Windows.Forms.DeviceControlBase
    {
        public MIOInformation()
        {
            InitializeComponent();

            // Each OnDeviceSet raised by the base class re-runs ShowDeviceState against the newly
            // set device.
            OnDeviceSet += MIOInformation_OnDeviceSet;
        }

        private void MIOInformation_OnDeviceSet(object sender, EventArgs e)
        {
            ShowDeviceState();
        }

        void ShowDeviceState()
        {
            // The box is cleared before the null check, so a missing device leaves it empty rather
            // than showing the previous device's list.
            richTextBox1.Text = "";
            if (mDevice is null)
            {
                return;
            }

            richTextBox1.SuspendLayout();

            string fragment = "";

            // Reading starts with the first query, and later entries are fetched by index from 1
            // upward. The loop ends at the first reply that is not accepted, so the device's
            // refusal marks the end of the list; if the first query is refused, the box stays
            // empty.
            LCReplyData replyData = mDevice.SendCommandSynchronously("MIO:FIRS?");
            int idx = 0;

            while (replyData.IsAcceptedCommand)
            {
                if (replyData.IsAcceptedCommand)
                {
                    // This expects at least two comma-separated fields and keeps the second
                    // without its quotes. For example, the reply 3,"Flow" yields Flow.
                    fragment += replyData.Reply.Split(new char[] { ',' })[1].Trim(new char[] { '"' });
                    fragment += "\n";
                }

                idx++;
                replyData = mDevice.SendCommandSynchronously(string.Format("MIO:NEXT? {0}", idx));
            }

            // The text is assigned once, after the loop, rather than appended to the box for each
            // entry.
            richTextBox1.Text = fragment;
            richTextBox1.ResumeLayout();
        }

        void AddLine(string text)
        {
            richTextBox1.Text += "\n";
            richTextBox1.Text += text;
        }

        /// <summary>
        /// Device we would like to control
        /// </summary>
        [
        System.ComponentModel.Browsable(false),
        System.ComponentModel.DefaultValue(null)
        ]
        new public IxteVexDevDrv DeviceDriver
        {
            get => base.DeviceDriver;
            set
            {
                // The base property is set before the scan, so base-class handling of the new
                // driver runs first.
                base.DeviceDriver = value;
                if ((value != null) && (value.Modules != null))
                {
                    // Each module is sent OPT?, and any module whose accepted reply contains ",
                    // MIO" becomes Module. If several modules match, the last one wins. If none
                    // match, this setter leaves Module unchanged.
                    foreach (LC1100Module module in value.Modules)
                    {
                        LCReplyData replyData = value.Send(module, "OPT?");
                        if (replyData.IsAcceptedCommand == true)
                        {
                            if (replyData.Reply.Contains(", MIO"))
                            {
                                // This module has the notification
                                Module = module;
                            }
                        }
                    }
                }
            }
        }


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
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(465, 304);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // MIOInformation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.richTextBox1);
            this.Name = "MIOInformation";
            this.Size = new System.Drawing.Size(465, 304);
            this.ResumeLayout(false);
        }

        #region private variables
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
