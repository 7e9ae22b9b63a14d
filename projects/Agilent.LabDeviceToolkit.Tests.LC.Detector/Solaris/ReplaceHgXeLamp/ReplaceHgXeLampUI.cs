/*
 * Guides a lamp replacement through four pages, one button for each step that talks to the module.
 * Initialize reads the installed lamp's data once and shows it on the first page. Each module step
 * goes through Run, which disables the control while the step awaits. On success Run shows the
 * step's message and moves to the page passed with it; on failure it stays on the page and shows
 * the exception's message. The replace-confirm button calls no module and moves to the data page
 * directly.
 */
using System;
using System.Globalization;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Detectors;

namespace Agilent.LabDeviceToolkit.Tests.LC.Detector.Solaris.ReplaceHgXeLamp
{
    /// <summary>
    /// The screen of <see cref="ReplaceHgXeLampTool"/>: guides the replacement of the Solaris
    /// detector's HgXe lamp page by page: switch the old lamp off, replace it, write the new lamp's
    /// serial number, burn time and ignitions to the module (LAMP:SET), switch the new lamp on.
    /// </summary>
    public class ReplaceHgXeLampUI : LCCustomUIBase
    {
        private readonly HiddenTabControl pages = new HiddenTabControl { Dock = DockStyle.Fill };
        private readonly Label lblStatus = new Label { Dock = DockStyle.Bottom, AutoSize = false, Height = 40 };
        private readonly Label lblOldLamp = new Label { AutoSize = true };
        private readonly Button btnSwitchOff = new Button { Text = "Switch lamp off", AutoSize = true };
        private readonly Button btnReplaced = new Button { Text = "New lamp installed", AutoSize = true };
        private readonly TextBox txtSerialNumber = new TextBox { Width = 200 };
        /// <summary>
        /// The burn time is entered in hours with one decimal and becomes a TimeSpan only when it
        /// is written.
        /// </summary>
        private readonly NumericUpDown numBurnTime = new NumericUpDown { Maximum = 100000, DecimalPlaces = 1, Width = 100 };
        private readonly NumericUpDown numIgnitions = new NumericUpDown { Maximum = 100000, Width = 100 };
        private readonly Button btnWriteLampData = new Button { Text = "Write lamp data", AutoSize = true };
        private readonly Button btnSwitchOn = new Button { Text = "Switch lamp on", AutoSize = true };

        public ReplaceHgXeLampUI()
        {
            // Pages are added in order, so this one is index 0, matching the numbers CurrentPage
            // reports.
            pages.TabPages.Add(Page("1. Switch the lamp off and let it cool down for 30 minutes.", lblOldLamp, btnSwitchOff));
            pages.TabPages.Add(Page("2. Replace the HgXe lamp, then confirm.", btnReplaced));
            pages.TabPages.Add(Page("3. Enter the data of the new lamp (serial number, burn time in hours, ignitions).",
                txtSerialNumber, numBurnTime, numIgnitions, btnWriteLampData));
            pages.TabPages.Add(Page("4. Switch the new lamp on.", btnSwitchOn));
            Controls.Add(pages);
            Controls.Add(lblStatus);

            // SwitchOff runs synchronously, so its message is wrapped in a finished task. An
            // exception it throws surfaces from step() inside Run's try and is shown like a failed
            // await; on success the page moves to index 1.
            btnSwitchOff.Click += (s, e) => Run(() =>
            {
                Solaris.SwitchOff();
                return Task.FromResult("The lamp is off.");
            }, 1);
            // No module call is needed here, so the page changes without Run and the status label
            // keeps the previous step's message.
            btnReplaced.Click += (s, e) => pages.SelectedIndex = 2;
            btnWriteLampData.Click += (s, e) => Run(async () =>
            {
                // NumericUpDown values are decimals and are converted here. The default minimum of
                // 0 keeps the uint cast from meeting a negative value.
                await Solaris.Lamp_SetInfoAsync(txtSerialNumber.Text, TimeSpan.FromHours((double)numBurnTime.Value), (uint)numIgnitions.Value);
                // Reached only after the write has completed, because an exception from the await
                // skips the rest of the lambda.
                AddOrSetResultValue("New lamp serial number", txtSerialNumber.Text);
                return "The lamp data was written.";
            }, 3);
            // The next page is 3, the page already shown, so a successful switch-on only updates
            // the status.
            btnSwitchOn.Click += (s, e) => Run(async () =>
            {
                await Solaris.Lamp_SwitchOnAsync();
                return "The lamp is on.";
            }, 3);
        }

        /// <summary>The page being shown (0: switch off, 1: replace, 2: lamp data, 3: switch on).</summary>
        public int CurrentPage => pages.SelectedIndex;

        /// <summary>The outcome of the last step, or its error.</summary>
        public string Status => lblStatus.Text;

        /// <summary>
        /// Casts Test.ICLModule again on each use; a module of another type makes the cast throw,
        /// and Run or Initialize shows that message.
        /// </summary>
        private ICL_Det_Solaris Solaris => (ICL_Det_Solaris)Test.ICLModule;

        public override void Initialize(LCBase test)
        {
            base.Initialize(test);
            try
            {
                // Takes the first value Lamp_Info produces, waiting at most 10 seconds and
                // blocking the calling thread meanwhile. A timeout or an error in the sequence
                // throws and is caught below.
                LampInfo lamp = Solaris.Lamp_Info.Timeout(TimeSpan.FromSeconds(10)).FirstAsync().Wait();
                // For example, a burn time of 1234.56 hours appears as 1234.6 h.
                lblOldLamp.Text = string.Format(CultureInfo.CurrentCulture, "Installed lamp: {0}, {1:0.0} h, {2} ignitions",
                    lamp.SerialNumber, lamp.BurnTime.TotalHours, lamp.Ignitions);
            }
            catch (Exception ex)
            {
                // Initialization still succeeds; the label shows the error in place of the lamp
                // data.
                lblOldLamp.Text = ex.Message;
            }
        }

        /// <summary>Runs a step; on success shows its outcome and the page that follows, else the error.</summary>
        private async void Run(Func<Task<string>> step, int nextPage)
        {
            // Disabling the whole control disables its buttons, so no second step can start while
            // one is awaited.
            Enabled = false;
            try
            {
                lblStatus.Text = await step();
                // Only reached when the step finished without an exception, so a failed step
                // leaves the current page shown.
                pages.SelectedIndex = nextPage;
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
            finally
            {
                // Runs on success and on failure alike, so the controls are never left disabled
                // after a step.
                Enabled = true;
            }
        }

        /// <summary>
        /// Builds one page: the instruction label on top, then the given controls stacked below it
        /// in order.
        /// </summary>
        private static TabPage Page(string instruction, params Control[] controls)
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.Add(new Label { Text = instruction, AutoSize = true });
            panel.Controls.AddRange(controls);
            TabPage page = new TabPage();
            page.Controls.Add(panel);
            return page;
        }
    }
}
