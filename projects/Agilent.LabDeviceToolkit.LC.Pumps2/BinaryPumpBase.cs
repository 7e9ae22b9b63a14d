using System;
using System.Globalization;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>The two flow channels of a binary pump.</summary>
    public enum FlowChannel
    {
        ChannelA,
        ChannelB
    }

    /// <summary>The two solvent inputs of a channel's solvent selection valve (SSV).</summary>
    public enum SolventInput
    {
        Input1,
        Input2
    }

    /// <summary>
    /// Base of the calibrations of a binary pump (elasticity, solvent). At the start it keeps the
    /// pump's settings the calibrations change (pressure limits, closed-loop bandwidth, solvent
    /// selection valves) so that they can send them back at the end; it selects the channel that
    /// delivers, sets the solvent input, switches the pump on and counts the calibration steps in
    /// the result value CalibrationStepValue.
    /// </summary>
    public class BinaryPumpBase : LCProcedureBase
    {
        /// <summary>Test value: number of the COSY list that runs the calibration.</summary>
        protected const string CALIBRATION_COSY_LIST = "CalibrationCosyList";
        /// <summary>Test value: number of the COSY list that conditions the solvent.</summary>
        protected const string CONDITIONING_COSY_LIST = "ConditioningCosyList";
        /// <summary>Test value: true to record the raw data (RD channel) instead of the actual values.</summary>
        protected const string PLOT_RAWDATA = "PlotRawData";

        private int mCalibrationStep;

        public BinaryPumpBase()
        {
            TestAutomation.Starting += BinaryPumpBase_Starting;
        }

        /// <summary>The number of steps the calibration runs through.</summary>
        protected int NumCalibrationSteps { get; set; }

        /// <summary>The result value that shows the calibration step running.</summary>
        protected NAMEDVALUE CalibrationStepValue { get; set; }

        /// <summary>The pump has solvent selection valves (option SSV).</summary>
        protected bool OptionSSV
        {
            get { return ModuleUnderTest != null && ModuleUnderTest.ModuleOptions.Contains("SSV"); }
        }

        /// <summary>The pump's upper and lower pressure limits at the start (bar).</summary>
        protected double HIPR { get; private set; }
        protected double LOPR { get; private set; }

        /// <summary>The closed-loop bandwidths of channels A and B at the start.</summary>
        protected string CCBLA { get; private set; }
        protected string CCBLB { get; private set; }

        /// <summary>The solvent selection valve positions of channels A and B at the start.</summary>
        protected string SSVA { get; private set; }
        protected string SSVB { get; private set; }

        private void BinaryPumpBase_Starting(object sender, TestStartEventArgs e)
        {
            HIPR = ReadDouble("HIPR?", 400);
            LOPR = ReadDouble("LOPR?", 0);
            LCReplyData ccbl = Instrument.SendCommand(ModuleUnderTest, "CCBL?");
            CCBLA = ccbl.IsAcceptedCommand ? ccbl.GetStringParam(0).Trim() : "-1";
            CCBLB = ccbl.IsAcceptedCommand ? ccbl.GetStringParam(1).Trim() : "-1";
            if (OptionSSV)
            {
                SSVA = Instrument.SendCommand(ModuleUnderTest, "SSVA?").Reply.Trim();
                SSVB = Instrument.SendCommand(ModuleUnderTest, "SSVB?").Reply.Trim();
            }
        }

        private double ReadDouble(string query, double fallback)
        {
            LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, query);
            double value;
            return reply.IsAcceptedCommand && double.TryParse(reply.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        /// <summary>Lets only the channel deliver: composition 0 % B for channel A, 100 % B for channel B.</summary>
        protected bool SetChannel(FlowChannel channel)
        {
            return Instrument.SendCommand(ModuleUnderTest, channel == FlowChannel.ChannelA ? "COMP 0" : "COMP 100").IsAcceptedCommand;
        }

        /// <summary>Sets the channel's solvent selection valve to the input.</summary>
        protected bool SetSolvent(FlowChannel channel, SolventInput input)
        {
            string command = string.Format(CultureInfo.InvariantCulture, "{0} {1}",
                channel == FlowChannel.ChannelA ? "SSVA" : "SSVB", input == SolventInput.Input1 ? 0 : 1);
            return Instrument.SendCommand(ModuleUnderTest, command).IsAcceptedCommand;
        }

        /// <summary>Switches the pump on and waits until it runs; false when it does not.</summary>
        protected bool SwitchPumpOn()
        {
            LCReplyData reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "PUMP 1", 60000, false, "2104");
            return reply != null && reply.IsAcceptedCommand;
        }

        /// <summary>Starts counting the calibration steps at the first one.</summary>
        protected void InitCalibrationStep()
        {
            mCalibrationStep = 1;
            ShowCalibrationStep();
        }

        /// <summary>Counts the next calibration step.</summary>
        protected void SetNextCalibrationStep()
        {
            if (mCalibrationStep < NumCalibrationSteps)
                mCalibrationStep++;
            ShowCalibrationStep();
        }

        private void ShowCalibrationStep()
        {
            if (CalibrationStepValue == null)
                return;
            CalibrationStepValue.SET_VALUE = string.Format(CultureInfo.CurrentCulture, "{0} / {1}", mCalibrationStep, NumCalibrationSteps);
            CalibrationStepValue.Show();
        }
    }
}
