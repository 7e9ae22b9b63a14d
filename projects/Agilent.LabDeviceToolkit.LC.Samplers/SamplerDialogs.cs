/*
 * Provides the dialogs and input controls for the delay volume calibration settings.
 * CreateInLDTStyle builds a styled message box. ConfigUIForm wraps any control passed to
 * SetContent with OK and Cancel buttons and sizes itself around it. PurgePumpChannelConfigUI reads
 * a purge pump flow checked against a range and a purge time picked from a fixed list.
 * DelayVolCalibConfigPumpClusterDlg takes the cluster composition as free text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>The message box the delay volume calibration shows its settings in.</summary>
    public class DelayVolCalibConfigMessageBox : UICustomMessageBox
    {
        /// <summary>A message box in the program's visual style, owned by the active form.</summary>
        public static DelayVolCalibConfigMessageBox CreateInLDTStyle()
        {
            DelayVolCalibConfigMessageBox dlg = new DelayVolCalibConfigMessageBox();
            // Form.ActiveForm is null when no form of the application is active, so the box may
            // have no owner.
            dlg.Owner = Form.ActiveForm;
            // The style is applied here, so callers receive a box that is already styled.
            Windows.Forms.VisualStyles.CurrentVisualStyle.VisualStyle.ApplyVisualStyle(dlg);
            return dlg;
        }
    }

    /// <summary>A dialog that shows one control with OK (and Cancel) below it.</summary>
    public class ConfigUIForm : Form
    {
        private readonly Panel contentPanel;
        internal readonly Button okButton;
        internal readonly Button cancelButton;

        public ConfigUIForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // The fill panel is added before the bottom button strip, so docking places the strip
            // at the bottom first and the panel fills only the space above it.
            contentPanel = new Panel { AutoSize = true, Dock = DockStyle.Fill };
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            cancelButton = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel };
            okButton = new Button { Text = Strings.Ok, DialogResult = DialogResult.OK };
            // With right-to-left flow, the first button added sits rightmost, so Cancel appears to
            // the right of OK.
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            Controls.Add(contentPanel);
            Controls.Add(buttons);
            // Enter clicks OK and Esc clicks Cancel; the buttons' DialogResult values close the
            // dialog with that result.
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        [DefaultValue(true)]
        public bool ShowCancelButton
        {
            get { return cancelButton.Visible; }
            set { cancelButton.Visible = value; }
        }

        /// <summary>Shows the control in the dialog.</summary>
        public void SetContent(Control content)
        {
            // Only one content control is hosted at a time; a second call replaces the first.
            contentPanel.Controls.Clear();
            content.Location = new Point(0, 0);
            contentPanel.Controls.Add(content);
            // The width is at least 200, and the height leaves room for the button row plus 16
            // pixels. For example, content of 240x60 with a 23-pixel button gives 240x99.
            ClientSize = new Size(Math.Max(content.Width, 200), content.Height + okButton.Height + 16);
        }
    }

    /// <summary>The pump flow and time the delay volume calibration purges the pump with.</summary>
    public class PurgePumpChannelConfigUI : UserControl
    {
        public PurgePumpChannelConfigUI()
        {
            PumpFlowTextbox = new NumericTextBox { Width = 80, Location = new Point(150, 4) };
            // DropDownList allows only the listed minute values, and no item is selected until one
            // is chosen.
            PurgeTimeCheckBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 80, Location = new Point(150, 32) };
            PurgeTimeCheckBox.Items.AddRange(new object[] { "1", "2", "3", "5", "10", "15", "20" });
            // The labels sit 3 pixels lower than their boxes so the text lines up with them.
            Controls.Add(new Label { Text = Strings.DVCPurgePumpFlow, Location = new Point(0, 7), AutoSize = true });
            Controls.Add(new Label { Text = Strings.DVCPurgeTime, Location = new Point(0, 35), AutoSize = true });
            Controls.Add(PumpFlowTextbox);
            Controls.Add(PurgeTimeCheckBox);
            Size = new Size(240, 60);
        }

        public NumericTextBox PumpFlowTextbox { get; private set; }

        /// <summary>The purge time in minutes to choose from.</summary>
        public ComboBox PurgeTimeCheckBox { get; private set; }

        public double MinPumpFlow { get; set; }

        public double MaxPumpFlow { get; set; }

        public double PumpFlow
        {
            get
            {
                double flow;
                // Text that is empty or cannot be parsed gives 0.0. In a culture with a comma
                // separator, "1,5" gives 1.5.
                return double.TryParse(PumpFlowTextbox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out flow) ? flow : 0.0;
            }
            // Writing with the current culture keeps the value readable by the getter.
            set { PumpFlowTextbox.Text = value.ToString(CultureInfo.CurrentCulture); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The range is built when the control loads, so MinPumpFlow and MaxPumpFlow must be
            // set before then; if they are left unset, the range is 0 to 0. Clearing first keeps
            // ranges from piling up if the control loads again.
            PumpFlowTextbox.NumberRanges.Clear();
            PumpFlowTextbox.NumberRanges.Add(new NumericValue.Range(MinPumpFlow, MaxPumpFlow));
        }
    }

    /// <summary>
    /// Asks for the composition of a pump cluster: the channel of each clustered pump and its
    /// share, as the master pump takes it (ACT:CCMP).
    /// </summary>
    public class DelayVolCalibConfigPumpClusterDlg : Form
    {
        private readonly TextBox compositionTextBox;

        public DelayVolCalibConfigPumpClusterDlg()
        {
            Text = Application.ProductName;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            // The layout is fixed, with absolute positions for the text box and both buttons.
            ClientSize = new Size(360, 90);
            compositionTextBox = new TextBox { Location = new Point(10, 10), Width = 340 };
            Button ok = new Button { Text = Strings.Ok, DialogResult = DialogResult.OK, Location = new Point(190, 50) };
            Button cancel = new Button { Text = Strings.Cancel, DialogResult = DialogResult.Cancel, Location = new Point(275, 50) };
            Controls.AddRange(new Control[] { compositionTextBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The driver of the instrument the cluster belongs to.</summary>
        public IxteVexDevDrv DeviceDriver { get; set; }

        /// <summary>The cluster composition (the text ACT:CCMP? gives).</summary>
        public string Composition
        {
            // Surrounding whitespace is removed, so "  A " reads as "A".
            get { return compositionTextBox.Text.Trim(); }
            set { compositionTextBox.Text = value; }
        }
    }
}
