/*
 * Hosts a generic capillary editor inside a group box with a Send button, and forwards the
 * editor's data to the instrument. The editor is bound to the driver and module once both are
 * present. The button is enabled only while the editor reports itself both active and valid. Send
 * writes the editor's capillary data and reports the reply through RaiseCommandSent, while
 * querying does nothing for this control. A small static helper maps signal numbers onto a
 * repeating palette of 16 colors.
 */
using Agilent.LabDeviceToolkit.UIControls2;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class ControlScreenGenericCapillaryControl : Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.LCCustomControlBase
    {
        #region Members

        private GroupBox groupBox3;
        private Button sendButton;
        private TwoDLCGenericCapillariesEditor capillariesEditor;
        private bool isDoHideCommands = true;
        private System.ComponentModel.IContainer components = null;

        #endregion Members

        #region Constructor

        public ControlScreenGenericCapillaryControl()
        {
            InitializeComponent();

            Utilities.SetCorrectAutoScaleMode(this);
            this.PropertyChanged += this.ControlScreenGenericCapillaryControl_PropertyChanged;

            this.sendButton.Click += sendButton_Click;

            // These keys and templates overwrite the empty values assigned in InitializeComponent,
            // so they must stay after that call.
            this.capillariesEditor.OdfNameKeySampleLoop = "Generic Sample Loop";
            this.capillariesEditor.OdfNameKeyTransferCapillary = "Generic Transfer Capillary";
            this.capillariesEditor.OdfNameKeyAsmCapillary = "Generic ASM Capillary";
            this.capillariesEditor.OdfUserStringTemplateSampleLoop = "{0}x{1} ({2} uL)";
            this.capillariesEditor.OdfUserStringTemplateTransferCapillary = "{0}x{1} ({2} uL)";
            this.capillariesEditor.OdfUserStringTemplateAsmCapillary = "{0}x{1} ({2} uL)";
            this.capillariesEditor.TitleTemplateSampleLoop = "{0}: {1}";
            this.capillariesEditor.TitleTemplateTransferCapillary = "{0}: {1}";
            this.capillariesEditor.TitleTemplateAsmCapillary = "{0}: {1}";
            this.capillariesEditor.PropertyChanged += CapillariesEditor_PropertyChanged;
        }

        private void CapillariesEditor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(TwoDLCGenericCapillariesEditor.IsValid):
                case nameof(TwoDLCGenericCapillariesEditor.IsActive):
                    // Recomputed from both flags whenever either one changes. The designer starts
                    // the button disabled, so it stays off until the editor raises one of these
                    // notifications.
                    this.sendButton.Enabled = this.capillariesEditor.IsActive && this.capillariesEditor.IsValid;
                    return;
            }
        }

        #endregion Constructor

        #region Methods

        private void ControlScreenGenericCapillaryControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Instrument":
                case "Item":
                    // The editor is bound only when both driver and module are known; the title is
                    // refreshed on every Instrument or Item change regardless.
                    if (_deviceDriver != null && _module != null)
                    {
                        this.capillariesEditor.SetInstrument(_deviceDriver, _module);
                    }

                    this.InstructionUserFriendlyName = _Title;
                    this.groupBox3.Text = _Title;
                    break;
                case "CurrentProductLevel":
                    // Commands count as hidden unless the current product level satisfies either
                    // the "IS" or the "DEV" level.
                    bool isSufficientLevel = IsSufficientProductLevel("IS") || IsSufficientProductLevel("DEV");
                    isDoHideCommands = !isSufficientLevel;
                    break;
            }
        }

        private void sendButton_Click(object sender, EventArgs e)
        {
            PerformSendSetpoint();
        }

        protected override InstrumentControlScreen.SetpointEventArgs PerformSendSetpoint()
        {
            // The instruction is empty because the data goes out through the editor's write call;
            // the title labels the result.
            var args = new InstrumentControlScreen.SetpointEventArgs(string.Empty, _Title);
            IO.LCReplyData reply = this.capillariesEditor.WriteCapillaryDataToOdf();
            args.ReplyData = reply;
            // The localized code description becomes the user-visible reply text, and the same
            // reply is passed on to RaiseCommandSent.
            args.Reply = reply.CodeDescriptionLocalized;
            RaiseCommandSent(reply);
            return args;
        }

        /// <summary>
        /// Left empty so that the base query behavior does not run for this control.
        /// </summary>
        public override void PerformQuerySetpoint()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            groupBox3 = new GroupBox();
            sendButton = new Button();
            capillariesEditor = new TwoDLCGenericCapillariesEditor();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(sendButton);
            groupBox3.Controls.Add(capillariesEditor);
            groupBox3.Dock = DockStyle.Left;
            groupBox3.Location = new System.Drawing.Point(0, 0);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(753, 258);
            groupBox3.TabIndex = 16;
            groupBox3.TabStop = false;
            // 
            // sendButton
            // 
            sendButton.Enabled = false;
            sendButton.ImeMode = ImeMode.NoControl;
            sendButton.Location = new System.Drawing.Point(662, 220);
            sendButton.Name = "sendButton";
            sendButton.Size = new System.Drawing.Size(75, 23);
            sendButton.TabIndex = 40;
            sendButton.Text = "Send";
            sendButton.UseVisualStyleBackColor = true;
            // 
            // capillariesEditor
            // 
            capillariesEditor.Dock = DockStyle.Left;
            capillariesEditor.Location = new System.Drawing.Point(3, 16);
            capillariesEditor.Name = "capillariesEditor";
            capillariesEditor.OdfDBVolumeAsmCapillary = "user";
            capillariesEditor.OdfDBVolumeSampleLoop = "user";
            capillariesEditor.OdfDBVolumeTransferCapillary = "user";
            capillariesEditor.OdfNameKeyAsmCapillary = "";
            capillariesEditor.OdfNameKeySampleLoop = "";
            capillariesEditor.OdfNameKeyTransferCapillary = "";
            capillariesEditor.Size = new System.Drawing.Size(738, 239);
            capillariesEditor.TabIndex = 41;
            // 
            // ControlScreenGenericCapillaryControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox3);
            Name = "ControlScreenGenericCapillaryControl";
            Size = new System.Drawing.Size(755, 258);
            groupBox3.ResumeLayout(false);
            ResumeLayout(false);

        }
        #endregion
        #endregion
    }

    internal static class Helper
    {
        public static System.Drawing.Color GetColor(int signalNumber)
        {
            // Only the remainder matters, so colors repeat every 16 numbers: 1 and 17 give the
            // same color, and 16 maps to case 0. A negative number yields a negative remainder in
            // C# and falls through to default.
            switch (signalNumber % 16)
            {
                case 1: return System.Drawing.Color.FromArgb(0x0, 0x0, 0xff);
                case 2: return System.Drawing.Color.FromArgb(0xff, 0x0, 0x0);
                case 3: return System.Drawing.Color.FromArgb(0x0, 0x80, 0x0);
                case 4: return System.Drawing.Color.FromArgb(0xff, 0x0, 0xff);
                case 5: return System.Drawing.Color.FromArgb(0x80, 0x80, 0x0);
                case 6: return System.Drawing.Color.FromArgb(0x80, 0x0, 0x80);
                case 7: return System.Drawing.Color.FromArgb(0x0, 0x40, 0x0);
                case 8: return System.Drawing.Color.FromArgb(0x80, 0x40, 0x0);
                case 9: return System.Drawing.Color.FromArgb(0x0, 0xc4, 0x40);
                case 10: return System.Drawing.Color.FromArgb(0x0, 0x40, 0x80);
                case 11: return System.Drawing.Color.FromArgb(0xbf, 0x40, 0x0);
                case 12: return System.Drawing.Color.FromArgb(0x0, 0x0, 0x80);
                case 13: return System.Drawing.Color.FromArgb(0x0, 0xbf, 0x40);
                case 14: return System.Drawing.Color.FromArgb(0xff, 0x8c, 0x0);
                case 15: return System.Drawing.Color.FromArgb(0x40, 0x80, 0xff);
                case 0: return System.Drawing.Color.FromArgb(0x40, 0x80, 0x80);
                default: return System.Drawing.Color.FromArgb(0x0, 0x0, 0xff);
            }
        }
    }
}
