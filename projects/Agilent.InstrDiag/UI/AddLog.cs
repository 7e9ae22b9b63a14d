/*
 * Lets the user pick one device of the given lab system and write a maintenance log entry for it
 * through its instrument's control, when that control implements ILogProvider. Devices are matched
 * everywhere by the string from DeviceHelper.GetDevId, compared with the combo box text. Choosing
 * a device sets the shared logProvider and fills the template list. LogText_TextChanged then keeps
 * the text within the provider's limits and decides whether OK is enabled. On OK, btnOK_Click
 * finds the matching devices again and writes the entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.LabDeviceToolkit.UIControls;

namespace Agilent.InstrDiag.UI
{
    public partial class AddLog : Form
    {
        public AddLog(ILabSystem sys)
        {
            InitializeComponent();

            this.selectedSystem = sys;
            foreach (ILabInstrument instr in this.selectedSystem.SysInstruments)
            {
                foreach (ILabDevice dev in instr.InstrDevList)
                {
                    string model = DeviceHelper.GetDevId(dev.Type, dev.Serial);
                    this.cbDevices.Items.Add(model);
                }
            }
            
			// Moving from -1 to 0 raises Devices_SelectedIndexChanged, which InitializeComponent
			// has already wired, so logProvider is set here. With no devices the index stays -1,
			// no event fires and logProvider stays null, which keeps OK disabled.
			cbDevices.SelectedIndex = cbDevices.Items.Count > 0 ? 0 : -1;
            this.tbLogText.TextChanged += new System.EventHandler(this.LogText_TextChanged);
            // Runs once by hand so the OK state and the characters-left label match the first
            // device before any typing.
            LogText_TextChanged(this, new EventArgs());
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            errProvider.Clear();

            // Text made only of whitespace is rejected here, although LogText_TextChanged enables
            // OK for any non-empty text.
            if (String.IsNullOrEmpty(tbLogText.Text.Trim()))
            {
                errProvider.SetError(tbLogText, Properties.Resources.ErrAddLogText);
            }
            else
            {
                // Holds the message returned by WriteMaintenanceLog; null or empty counts as
                // success.
                string ex = String.Empty;
                bool written = false;
                // The loops do not stop at the first match, so every device whose id equals the
                // combo text is written to, and ex keeps only the last result.
                foreach (ILabInstrument instr in this.selectedSystem.SysInstruments)
                {
                    foreach (ILabDevice dev in instr.InstrDevList)
                    {
                        string model = DeviceHelper.GetDevId(dev.Type, dev.Serial);
                        if (model == this.cbDevices.Text && instr.Control is ILogProvider)
                        {
                            ex = (instr.Control as ILogProvider).WriteMaintenanceLog(dev.Type, dev.Serial, tbLogText.Text);
                            written = true;
                        }
                    }
                }
                // No device with that id had a log-providing control, so nothing was written.
                if (!written)
                {
                    this.errProvider.SetError(this.cbDevices, Properties.Resources.ErrAddLogModules);
                }
                else if (String.IsNullOrEmpty(ex))
                {
                    DialogResult = DialogResult.OK;
                    this.Close();
                }
                else
                {
                    // The form stays open and shows the provider's message on the text box.
                    this.errProvider.SetError(this.tbLogText, ex);
                }
            }
        }

        /// <summary>
        /// Rebuilds the template list for the chosen device and returns at the first device whose
        /// id matches the combo text.
        /// </summary>
        private void Devices_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.listBox1.Items.Clear();

            foreach (ILabInstrument instr in this.selectedSystem.SysInstruments)
            {
                foreach (ILabDevice dev in instr.InstrDevList)
                {
                    String model = Agilent.InstrDiag.Ctrl.DeviceHelper.GetDevId(dev.Type, dev.Serial);
                    if (model == this.cbDevices.Text)
                    {
                        if (instr.Control is ILogProvider)
                        {
                            logProvider = instr.Control as ILogProvider;
                            List<string> messages = logProvider.MaintenanceLogTemplates(dev.Type, dev.Serial);
                            if (messages != null)
                            {
                                messages.Insert(0, "<none>");
                                this.listBox1.Items.AddRange(messages.ToArray());
                            }
                            // When there are no templates, the list was cleared above and stays
                            // disabled.
                            this.listBox1.Enabled = (messages != null);
                            this.tbLogText.Enabled = true;
                        }
                        else
                        {
                            // Clearing logProvider disables OK on the next LogText_TextChanged
                            // call.
                            logProvider = null;
                            this.listBox1.Enabled = false;
                            this.tbLogText.Enabled = false;
                        }
                        this.LogText_TextChanged(this, new EventArgs());
                        return;
                    }
                }
            }
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.listBox1.SelectedItem == null || this.listBox1.SelectedIndex == 0)
                return;
            // Setting Text raises LogText_TextChanged; because the text now equals the selected
            // item, the selection is kept.
            tbLogText.Text = this.listBox1.SelectedItem.ToString();
        }

        private void LogText_TextChanged(object sender, EventArgs e)
        {
            errProvider.Clear();
            // OK needs a provider and some text.
            btnOK.Enabled = logProvider != null && !String.IsNullOrEmpty(tbLogText.Text);

            if (this.listBox1.Items.Count > 0 && this.listBox1.SelectedItem != null)
            {
                if (!this.tbLogText.Text.Equals(this.listBox1.SelectedItem.ToString()))
                {
                    this.listBox1.SelectedIndex = 0;
                }
            }

            // Zero for both limits means no limit, so the label is hidden.
            if (this.logProvider == null || ((logProvider.MaximumLogSize == 0) && (logProvider.MaximumLogLength == 0)))
                lblCharsLeft.Visible = false;
            else
            {
                if (logProvider.MaximumLogSize > 0)
                {
                    // The text is encoded with the default code page, decoded as UTF-8 and
                    // measured in UTF-8 bytes. For ASCII-only text the byte count equals the
                    // character count, so a size limit of 10 with "hello" leaves 5.
                    String strDevice = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Default.GetBytes(this.tbLogText.Text));
                    int strSize = System.Text.Encoding.UTF8.GetByteCount(strDevice);

                    int charsLeft = logProvider.MaximumLogSize - strSize;
                    lblCharsLeft.Visible = true;
                    lblCharsLeft.Text = String.Format(Properties.Resources.CharsLeft, charsLeft);

                    // The trimmed text is assigned to Text once; that assignment raises this
                    // handler again, which then finds the text within the limit.
                    String trimmed = this.tbLogText.Text;
                    while (charsLeft < 0)
                    {
                        // Removes one character from the end per pass until the measured size
                        // fits.
                        trimmed = trimmed.Substring(0, trimmed.Length - 1);
                        strDevice = System.Text.Encoding.UTF8.GetString(System.Text.Encoding.Default.GetBytes(trimmed));
                        strSize = System.Text.Encoding.UTF8.GetByteCount(strDevice);
                        charsLeft = logProvider.MaximumLogSize-strSize;
                        lblCharsLeft.Text = String.Format(Properties.Resources.CharsLeft, charsLeft);
                    }
                    if (trimmed.Length != tbLogText.Text.Length)
                    {
                        tbLogText.Text = trimmed;
                        // Puts the caret back at the end after the trim.
                        tbLogText.Select(tbLogText.Text.Length, 0);
                    }
                }

                // When both limits are set, this length count is written last, so it is the one
                // the label shows.
                if (logProvider.MaximumLogLength > 0)
                {
                    int charsLeft = logProvider.MaximumLogLength - tbLogText.Text.Length;
                    lblCharsLeft.Visible = true;
                    lblCharsLeft.Text = String.Format(Properties.Resources.CharsLeft, charsLeft);

                    // The text is cut to the limit at once: a limit of 5 with 7 characters gives
                    // -2, and the text is brought down to 5. Setting Text raises this handler again,
                    // which then finds the text within the limit.
                    if (charsLeft < 0)
                    {
                        tbLogText.Text = tbLogText.Text.Substring(0, logProvider.MaximumLogLength);
                        tbLogText.Select(tbLogText.Text.Length, 0);
                    }
                }
            }
        }
    }
}
