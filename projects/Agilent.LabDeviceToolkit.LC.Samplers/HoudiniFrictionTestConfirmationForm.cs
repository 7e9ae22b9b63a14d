namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Agilent.LabDeviceToolkit.IO;
    using KnownErrorEvent = HoudiniSampleHandlerFunctionTest.KnownErrorEvent;

    /// <summary>
    /// Tells the operator of the sample handler function test about an instrument error (or an
    /// invalid result) that is known to the test, with the reasons known for it, and asks him how
    /// to go on (the buttons given).
    /// </summary>
    internal class HoudiniFrictionTestConfirmationForm : Form
    {
        private readonly Label instrumentErrorLabel;
        private readonly TextBox reasonsTextBox;
        private readonly FlowLayoutPanel buttonsPanel;

        public HoudiniFrictionTestConfirmationForm()
        {
            this.Text = Application.ProductName;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.instrumentErrorLabel = new Label { Name = "instrumentErrorLabel", Location = new Point(12, 12), Size = new Size(420, 50), ForeColor = Color.Red };
            this.reasonsTextBox = new TextBox { Name = "reasonsTextBox", Location = new Point(12, 68), Size = new Size(420, 120), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            this.buttonsPanel = new FlowLayoutPanel { Name = "buttonsPanel", FlowDirection = FlowDirection.RightToLeft, Location = new Point(12, 196), Size = new Size(420, 32) };
            this.Controls.AddRange(new Control[] { this.instrumentErrorLabel, this.reasonsTextBox, this.buttonsPanel });
            this.ClientSize = new Size(444, 236);
            this.KnownErrorEvents = new List<KnownErrorEvent>();
            this.WellKnownErrorsHeader = Strings.FrictionTestWellKnownErrorReasonsAre;
            this.WellKnownText = string.Empty;
            this.InstrumentError = string.Empty;
            this.SetButtons(MessageBoxButtons.OK);
        }

        public IxteVexDevDrv DeviceDriver { get; set; }

        public LC1100Module ModuleUnderTest { get; set; }

        /// <summary>The phase of the test the error came in.</summary>
        public KnownErrorEvent.TestPhaseType TestPhase { get; set; }

        /// <summary>When the module began the test.</summary>
        public DateTime DeviceTestStartTime { get; set; }

        /// <summary>The errors the test knows, those that occurred holding their event.</summary>
        public List<KnownErrorEvent> KnownErrorEvents { get; private set; }

        /// <summary>What the instrument reported.</summary>
        public string InstrumentError { get; private set; }

        public string WellKnownErrorsHeader { get; private set; }

        /// <summary>The reasons known for the error, one a line.</summary>
        public string WellKnownText { get; private set; }

        /// <summary>
        /// The known errors that occurred (in the current phase, if it has one) with the highest
        /// priority (lowest number); shown to the operator unless there are none.
        /// </summary>
        public List<KnownErrorEvent> SearchAndShowKnownErrorEvent()
        {
            List<KnownErrorEvent> occurred = this.KnownErrorEvents.Where(known => known.HasOccurred
                && (this.TestPhase == KnownErrorEvent.TestPhaseType.NotApplicable || known.TestPhase == KnownErrorEvent.TestPhaseType.NotApplicable || known.TestPhase == this.TestPhase)).ToList();
            if (occurred.Count > 0)
            {
                int priority = occurred.Min(known => known.Priority);
                occurred = occurred.Where(known => known.Priority == priority).ToList();
                this.ApplyKnownErrorEvent(occurred, MessageBoxButtons.OK);
            }

            return occurred;
        }

        /// <summary>Shows the instrument error of the first event and the reasons of all.</summary>
        public void ApplyKnownErrorEvent(List<KnownErrorEvent> knownErrorEvents, MessageBoxButtons buttons)
        {
            this.Apply(knownErrorEvents.Count > 0 ? knownErrorEvents[0].GetFormattedEventDescription() : Strings.MessageErrorEventNoHint, knownErrorEvents, buttons);
        }

        /// <summary>Shows an invalid result (errorMessage) and the reasons known for it.</summary>
        public void ApplyKnownInvalidResultValueError(string errorMessage, List<KnownErrorEvent> knownErrorEvents, MessageBoxButtons buttons)
        {
            this.Apply(errorMessage, knownErrorEvents, buttons);
        }

        private void Apply(string instrumentError, List<KnownErrorEvent> knownErrorEvents, MessageBoxButtons buttons)
        {
            this.InstrumentError = instrumentError;
            this.WellKnownText = string.Join(Environment.NewLine, knownErrorEvents.Select(known => known.Message).Where(message => !string.IsNullOrEmpty(message)).Distinct());
            this.instrumentErrorLabel.Text = this.InstrumentError;
            this.reasonsTextBox.Text = this.WellKnownErrorsHeader + Environment.NewLine + this.WellKnownText;
            this.SetButtons(buttons);
        }

        private void SetButtons(MessageBoxButtons buttons)
        {
            DialogResult[] results;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel: results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.YesNoCancel: results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.RetryCancel: results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                default: results = new[] { DialogResult.OK }; break;
            }

            this.buttonsPanel.Controls.Clear();
            foreach (DialogResult result in results.Reverse())
            {
                this.buttonsPanel.Controls.Add(new Button { Name = result + "Button", Text = result.ToString(), DialogResult = result });
            }
        }
    }
}
