/*
 * Hosts a ReportOptions control above a button panel in a fixed-size dialog; OK and Cancel close
 * it through the DialogResult values set on those buttons. Any PropertyChanged raised by the
 * options control enables Apply and sets Edited. Pressing Apply calls the ApplyButtonPressed
 * subscribers with a fresh argument object, and Apply is disabled again only when one of them sets
 * Handled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Xml.Properties;
using static System.Windows.Forms.AutoScaleMode;
using static System.Windows.Forms.DockStyle;
using static System.Windows.Forms.MessageBoxIcon;
using static System.Windows.Forms.MessageBoxButtons;
using static System.Math;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    public partial class ReportOptionsDialog : Form
    {
        public EventHandler<ApplyButtonPressedEventArgs> ApplyButtonPressed;

        private bool _edited;

        public bool Edited { get { return _edited; } set { _edited = value; } }

        public ReportOptionsDialog()
        {
            InitializeComponent();
            // Sizes the client area so the two controls fit stacked: the width is the wider of the
            // two and the height is their sum, e.g. a 300×200 options control over a 280×40 panel
            // gives 300×240.
            ClientSize = new Size(Max(reportOptions.Width,buttonPanel.Width),reportOptions.Height+buttonPanel.Height); 
            CurrentVisualStyle.VisualStyle.ApplyVisualStyle(this);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Settings.Default.Save();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            if (ApplyButtonPressed != null)
            {
                ApplyButtonPressedEventArgs args = new ApplyButtonPressedEventArgs();

                ApplyButtonPressed(this, args);
                // Handled starts false, so Apply stays enabled unless a subscriber sets it.
                if (args.Handled)
                {
                    buttonApply.Enabled = false;
                }
            }
        }

        private void reportOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            buttonApply.Enabled = true;
            Edited = true;
        }
    }

    public class ApplyButtonPressedEventArgs : EventArgs
    {
        private bool _handled;

        public bool Handled { get { return _handled; } set { _handled = value; } }


    }
}
