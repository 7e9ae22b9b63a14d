/*
 * Runs the system pressure test for a further pump family, raising the SystemLeak limit to 15.0
 * when the pump's maximum pressure is above 1000. Configuration opens RDSIGMON and writes the
 * selected channel ID into the results. It then blocks the system or prompts for the blank nut,
 * and monitors a pressure column chosen by pump type. RunPressureTest first calls ReleasePressure,
 * which stops back pressure, purges, waits for an event and unblocks. It then blocks again and
 * measures the leak.
 */
using System;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;

namespace Agilent.LabDeviceToolkit.LC.Pumps2 
{
	public class SysPressure1290 : PumpTestBase
	{
		#region Constructors and destructor

		public SysPressure1290() 
		{
			// Each module pattern has its own minimum firmware revision, noted in the trailing
			// comment.
			_FwCheck.AddModule("4220[AB]|7120A", "4220[AB]|7120A", new ICL_FWRevision(6, 40), new ICL_FWRevision(99, 99)); // 0.6.40
			_FwCheck.AddModule("4204A|7104A", "4204A|7104A", new ICL_FWRevision(6, 50), new ICL_FWRevision(99, 99));		// 0.6.50
			_ChannelConfig = SelectionRule.CHANNEL_SINGLE;
		}

		#endregion

		#region Public methods

		public void ConfigureSysPressureTest() 
		{
			this.AutoPrepareRun();
	
			if(!ConfigurePumpTest(true)) 
				return;

			// The limit changes only for pumps above 1000; at exactly 1000 it stays as configured.
			if(this._MaxPressure > 1000.0)
			{
				PluginData.Limits["SystemLeak"].XmlItemAsValue.LIMITVAL = 15.0;
			}

			if(!CheckPumpReady())
                return;

			if(!Instrument.OpenChannel(mICLPump.LcModule, "RDSIGMON")) 
			{
				ErrorAction(this, TESTSTATUS.AbortedbySystem, Strings.ErrorOpenRdChannel);
				return;
			}

			// Store selected purge channel in result output
			if(mChannels != null)
			{
				// If several channels are selected, the last one's ID is stored; if none is,
				// Channel is left unchanged.
				foreach(ChannelStruct ch in mChannels)
				{
					if(ch.Selected)
					{
						PluginData.ResultValues["Channel"].ValueStr = ch.ID.ToString();
					}
				}
			}

			if(mUnattendedFlag)
			{
				AutoBlockSystem();
			} 
			else
			{
			    DialogResult wDR = MessageDlg.ShowDialog(Strings.MessagePreparePressureTest, Strings.PressureTestStepDescInsertBlankNut);
                if (wDR == DialogResult.Cancel)
                {
                    TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                    return;
                }
			}
			// An ICL_Pump_CougarB uses column 3, and every other pump uses column 4.
			int pumpColumn = (mICLPump is ICL_Pump_CougarB ? 3 : 4);	// CAP or DR

			// RCD:SIGMON Set 0=Raw-0, 1=Raw-1, 2=Pressure, 3=Conditioned
			mICLPump.SendCommand(string.Format("RAWD:SIGMON:TIME 10;RAWD:CSIGMON:SET 2,{0};RAWD:SIGMON 1", pumpColumn.ToString()));
		
			_PressureSignal = new SignalContainer();
			// A new container is recorded from signal index 2 on each configuration.
			mICLPump.RecordSignal(2, _PressureSignal);
		}

        public void RunPressureTest()
        {
            try
            {
                // Pressure is released and the system unblocked before blocking again, so the
                // measurement starts from a freshly blocked system.
                ReleasePressure();

                this.AutoBlockSystem();

                PluginData.ResultValues["ResultingFlowValue"].Value = MeasureSysLeak();
            }
            catch (Exception e)
            {
                EPTrace.Info("Measure Leak: " + e.Message);
                ErrorAction(this, TESTSTATUS.AbortedbySystem, e.Message);
            }
        }

        public void ReleasePressure()
        {
            EPTrace.Method();

            mICLPump.SendCommand("BKPR:STOP");		// Avoid feedback oscillation during pressure release

            mICLPump.SendCommand("PFLW 0; PTME 0.01; PURG 1");		// Could take several seconds, continue anyway
            // Waits for either event, with a limit of 10000; configuration goes on after that.
            mICLPump.WaitForEvent(false, new string[] { "22131", "29128" }, 10000);

            // Unblocking here lets RunPressureTest block the system again before MeasureSysLeak.
            this.AutoUnblockSystem();        
        }

		#endregion
    }
}
