/*
 * Runs a leak test on pumps matched as 4220A/B or 7120A (firmware 6.40 up) or 4204A or 7104A (6.50
 * up), delegating each piston measurement to the pump driver. PrepareLeakTest chooses one or two
 * channels from the module type, SetSelectedChannel turns the channel selection into TestChannelA
 * and TestChannelB flags, and MeasurePrimary and MeasureSecondary read those flags to skip or
 * measure a channel. Measured values go into named result entries, and EvaluateResultValues marks
 * the test failed if any result is flagged invalid.
 */
using System;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class LeakRate1290 : PumpTestBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LeakRate1290"/> class.
        /// </summary>
        public LeakRate1290()
        {
            _FwCheck.AddModule("4220[AB]|7120A", "4220[AB]|7120A",
                               new ICL_FWRevision(6, 40),
                               new ICL_FWRevision(99, 99));

            _FwCheck.AddModule("4204A|7104A", "4204A|7104A",
                               new ICL_FWRevision(6, 50),
                               new ICL_FWRevision(99, 99));
        }

        /// <summary>
        /// Does the leak test preparation.
        /// </summary>
        public void PrepareLeakTest()
        {
            AutoPrepareRun();
            // Module types containing 4204 or 7104 are tested on a single channel; all others
            // allow up to two.
            CheckPumpReady();

            //If module is a 4204 or 7104 define channel config as single, else both channels.
            if (ModuleUnderTest.ModuleType.Contains("4204") || ModuleUnderTest.ModuleType.Contains("7104"))
            {
                _ChannelConfig = SelectionRule.CHANNEL_SINGLE;
            }
            else
            {
                _ChannelConfig = SelectionRule.CHANNEL_MAX_TWO;
            }

            // setup tst mode
            if (!ConfigurePumpTest(false))
                return;

            // Working pressure is the maximum system pressure less 100, e.g. 600 gives 500.
            PluginData.ResultValues["WorkingPressure"].Value = PluginData.ResultValues["MaxSystemPressure"].Value - 100;

            //Not needed channel is not taken form result section for Cougar.
            if (mICLPump is ICL_Pump_CougarB) 
            {
                // Both flags are reset to 0 for a CougarB pump, so each channel stays skipped
                // until SetSelectedChannel sets it.
                PluginData.ResultValues["TestChannelA"].Value = 0;
                PluginData.ResultValues["TestChannelB"].Value = 0;
            }
        }
        /// <summary>
        /// Sets the channels that shall be tested
        /// </summary>
        public void SetSelectedChannel()
        {
            // Unattended runs test both channels; attended runs set channel A if selection entry 0
            // or 1 is chosen and channel B if entry 2 or 3 is chosen, so mChannels needs at least
            // four entries.
            if (mUnattendedFlag)
            {
                PluginData.ResultValues["TestChannelA"].Value = 1.0;
                PluginData.ResultValues["TestChannelB"].Value = 1.0;
            }
            else
            {   
                // Channel Selection
                if (mChannels[0].Selected || mChannels[1].Selected)
                {
                    PluginData.ResultValues["TestChannelA"].Value = 1.0;
                }
                else
                {
                    PluginData.ResultValues["TestChannelA"].Value = 0;
                }

                if (mChannels[2].Selected || mChannels[3].Selected )
                {
                    PluginData.ResultValues["TestChannelB"].Value = 1.0;
                }
                else
                {
                    PluginData.ResultValues["TestChannelB"].Value = 0;
                }

            } 
        }
        /// <summary>
        /// Evaluates the failed result values against the PR settings and (if applicable) sets the test to failed.
        /// </summary>
        public void EvaluateResultValues()
        {
            foreach (LC.Data.DataResultValue v in PluginData.ResultValues.Values)
            {
                // Only results whose validity is specified and false count; the status is never
                // set back to passed here.
                if (!v.TestXmlItem.ISVALID && v.TestXmlItem.ISVALIDSpecified)
                {
                    TestStatus = TESTSTATUS.Failed;
                }
            }
        }

        /// <summary>
        /// Channel "A" or "B" uses the CougarB driver and is skipped when its flag is 0; any other
        /// string uses the Wildcat driver. The pump must be of the matching type, otherwise the
        /// cast throws.
        /// </summary>
        public void MeasurePrimary(string channel)
        {
            //Get system pressure from result pane
            double sysPressure = PluginData.ResultValues["PrimarySystemPressure"].Value;

            ICL_ReplyLoad<double> result;
            string resNode;

            //Get Channel that shall be checked
            switch (channel)
            {
                case "A":
                    if (PluginData.ResultValues["TestChannelA"].Value == 0.0)
                    {
                        return;
                    }
                    else
                    {
                        result = ((ICL_Pump_CougarB)mICLPump).LeakPrimaryPiston(channel, sysPressure);
                        resNode = "RVLeftPumpheadPrimary";
                    }
                    break;

                case "B":
                    if (PluginData.ResultValues["TestChannelB"].Value == 0.0)
                    {
                        return;
                    }
                    else
                    {
                        result = ((ICL_Pump_CougarB)mICLPump).LeakPrimaryPiston(channel, sysPressure);
                        resNode = "RVRightPumpheadPrimary";
                    }
                    break;

                default:
                    result = ((ICL_Pump_Wildcat)mICLPump).LeakPrimaryPiston(sysPressure);
                    resNode = "PrimaryLeakVal";
                    break;

            }
            // A failed reply aborts the test and leaves the result entry unchanged.
            if (!result.Succeeded)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, result.ErrorMessage);
                return;
            }
            PluginData.ResultValues[resNode].Value = result.ReturnValue;
        }

        /// <summary>
        /// Same scheme as MeasurePrimary, with SecondarySystemPressure as input and the secondary
        /// piston result names.
        /// </summary>
        public void MeasureSecondary(string channel)
        {
            //Get system pressure from result pane
            double sysPressure = PluginData.ResultValues["SecondarySystemPressure"].Value;

            ICL_ReplyLoad<double> result;
            string resNode;

            //Get Channel that shall be checked
            switch (channel)
            {
                case "A":
                    if (PluginData.ResultValues["TestChannelA"].Value == 0.0)
                    {
                        return;
                    }
                    else
                    {
                        result = ((ICL_Pump_CougarB)mICLPump).LeakSecondaryPiston(channel, sysPressure);
                        resNode = "RVLeftPumphead";
                    }
                    break;

                case "B":
                    if (PluginData.ResultValues["TestChannelB"].Value == 0.0)
                    {
                        return;
                    }
                    else
                    {
                        result = ((ICL_Pump_CougarB)mICLPump).LeakSecondaryPiston(channel, sysPressure);
                        resNode = "RVRightPumphead";
                    }
                    break;

                default:
                    result = ((ICL_Pump_Wildcat)mICLPump).LeakSecondaryPiston(sysPressure);
                    resNode = "SecondaryLeakVal";
                    break;

            }
            // A failed reply aborts the test and leaves the result entry unchanged.
            if (!result.Succeeded)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, result.ErrorMessage);
                return;
            }
            PluginData.ResultValues[resNode].Value = result.ReturnValue;
        }
    }
}
