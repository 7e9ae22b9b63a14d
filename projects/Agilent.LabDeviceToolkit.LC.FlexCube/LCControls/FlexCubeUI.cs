/*
 * Builds a two-column form for one FlexCube module that shows and sets its two valve positions and
 * its purge pump's flow and on/off state. Initialize must run first: it finds the module through
 * the test's instrument, sets the input ranges from the module's limits and reads the current
 * values. Before that, or when no instrument or module is under test, ReadValues and Apply do
 * nothing. Refresh reads the values again; Apply writes every field and shows a refused pump
 * command or an exception's message in the message label.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves;
using FlexCubeStrings = Agilent.LabDeviceToolkit.LC.FlexCube.Strings;

namespace LCControls
{
    /// <summary>
    /// The FlexCube tool's screen: the positions of the module's two valves and its purge pump
    /// (on or off, flow), read from the module and set on it.
    /// </summary>
    public class FlexCubeUI : LCCustomUIBase
    {
        private readonly NumericUpDown mValve1 = new NumericUpDown();
        private readonly NumericUpDown mValve2 = new NumericUpDown();
        private readonly NumericUpDown mPurgeFlow = new NumericUpDown { DecimalPlaces = 3, Increment = 0.1M };
        private readonly CheckBox mPurgePumpOn = new CheckBox { Text = FlexCubeStrings.PurgePumpOn, AutoSize = true };
        private readonly Button mApply = new Button { Text = FlexCubeStrings.Apply };
        private readonly Button mRefresh = new Button { Text = FlexCubeStrings.Refresh };
        private readonly Label mMessage = new Label { AutoSize = true };
        /// <summary>
        /// Null until Initialize finds the module, and both handlers check it before use.
        /// </summary>
        private ICL_Flexcube mFlexCube;

        public FlexCubeUI()
        {
            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoSize = true };
            AddRow(table, FlexCubeStrings.Valve1Position, mValve1);
            AddRow(table, FlexCubeStrings.Valve2Position, mValve2);
            AddRow(table, FlexCubeStrings.PurgePumpFlow, mPurgeFlow);
            AddRow(table, "", mPurgePumpOn);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.Add(mApply);
            buttons.Controls.Add(mRefresh);
            AddRow(table, "", buttons);
            AddRow(table, "", mMessage);
            Controls.Add(table);
            mApply.Click += (s, e) => Apply();
            mRefresh.Click += (s, e) => ReadValues();
        }

        public override void Initialize(LCBase test)
        {
            base.Initialize(test);
            // Returning here leaves mFlexCube null, so Apply and Refresh do nothing.
            if (Instrument == null || ModuleUnderTest == null)
                return;
            mFlexCube = new ICL_Instrument(Instrument.DeviceDriver).GetModule<ICL_Flexcube>(ModuleUnderTest.ModuleUniqueIdentifier);
            // The ranges are set before ReadValues because SetValue clamps into them.
            mValve1.Minimum = mValve2.Minimum = mFlexCube.Valve1.PositionMin;
            mValve1.Maximum = mValve2.Maximum = mFlexCube.Valve1.PositionMax;
            mPurgeFlow.Minimum = (decimal)mFlexCube.PurgePump.FlowMin;
            mPurgeFlow.Maximum = (decimal)mFlexCube.PurgePump.FlowMax;
            ReadValues();
        }

        /// <summary>Shows the module's valve positions and purge pump state.</summary>
        private void ReadValues()
        {
            if (mFlexCube == null)
                return;
            SetValue(mValve1, mFlexCube.Valve1.Position);
            SetValue(mValve2, mFlexCube.Valve2.Position);
            double flow = mFlexCube.PurgePump.Flow;
            // A NaN flow is skipped and the box keeps its previous value, since casting NaN to
            // decimal would throw.
            if (!double.IsNaN(flow))
                SetValue(mPurgeFlow, flow);
            mPurgePumpOn.Checked = mFlexCube.PurgePump.State == FlexCubePurgePump.PurgePumpState.On;
            // Clears any message left by an earlier Apply.
            mMessage.Text = "";
        }

        /// <summary>Sets the valves and the purge pump as shown; a rejected command is shown.</summary>
        private void Apply()
        {
            if (mFlexCube == null)
                return;
            try
            {
                mFlexCube.Valve1.Position = (int)mValve1.Value;
                mFlexCube.Valve2.Position = (int)mValve2.Value;
                mFlexCube.PurgePump.Flow = (double)mPurgeFlow.Value;
                // The pump is switched after the valves and the flow are sent. Only the reply to
                // this on/off command is examined, and a null or accepted reply clears the
                // message.
                LCReplyData reply = mPurgePumpOn.Checked ? mFlexCube.PurgePump.TurnOn() : mFlexCube.PurgePump.TurnOff();
                mMessage.Text = reply != null && !reply.IsAcceptedCommand ? reply.CodeDescriptionLocalized : "";
            }
            catch (Exception ex)
            {
                mMessage.Text = ex.Message;
            }
        }

        /// <summary>
        /// Clamps because setting a NumericUpDown value outside Minimum..Maximum throws; for
        /// example, with a range of 0 to 5, a value of 7.2 is shown as 5.
        /// </summary>
        private static void SetValue(NumericUpDown box, double value)
        {
            box.Value = Math.Max(box.Minimum, Math.Min(box.Maximum, (decimal)value));
        }

        /// <summary>
        /// Adds a label and then the control, so with two columns each pair fills one row. An empty
        /// label leaves the left cell blank.
        /// </summary>
        private static void AddRow(TableLayoutPanel table, string label, Control control)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }
    }
}
