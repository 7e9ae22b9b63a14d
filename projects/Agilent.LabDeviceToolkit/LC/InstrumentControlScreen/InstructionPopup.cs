/*
 * Shows a message in a dialog with OK and Cancel buttons, or OK alone. The message is tried as RTF
 * first and falls back to plain text when the rich text box rejects it. Buttons switches layouts
 * by hiding Cancel and moving OK 40 pixels sideways.
 */
using System.Windows.Forms;
using System;
using System.ComponentModel;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public partial class InstructionPopup : Form
    {
        public InstructionPopup(String message)
        {
            this.InitializeComponent();
            // Matches the designer layout with both buttons visible, which the Buttons setter
            // shifts from.
            this.buttons = MessageBoxButtons.OKCancel;

            // use RichTextBox for formatted messages
            try
            {
                // Setting Rtf throws ArgumentException for text that is not valid RTF.
                this.rtbMessage.Rtf = message;
            }
            catch (ArgumentException)
            {
                // set as simple text (if valid Rtf sting could not be found)
                this.rtbMessage.Text = message;
            }
        }

        #region Properties

        public MessageBoxButtons Buttons
        {
            get
            {
                return this.buttons;
            }
            set
            {
                // Each case moves OK by 40 pixels from where it is, so returning early keeps a
                // repeated value from shifting it twice.
                if (this.buttons == value)
                {
                    return;
                }
                // Example: OKCancel to OK moves OK right 40 pixels; back to OKCancel moves it left
                // 40, to its start. Any other value throws before the stored value changes.
                switch (value)
                {
                    case MessageBoxButtons.OK:
                        this.btnCancel.Visible = false;
                        this.btnOk.Location = new System.Drawing.Point(this.btnOk.Left + 40, this.btnOk.Top);
                        break;

                    case MessageBoxButtons.OKCancel:
                        this.btnCancel.Visible = true;
                        this.btnOk.Location = new System.Drawing.Point(this.btnOk.Left - 40, this.btnOk.Top);
                        break;

                    default:
                        throw new Exception("Buttons not supported");
                }
                this.buttons = value;
            }
        }
        #endregion

        #region Dispose

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
