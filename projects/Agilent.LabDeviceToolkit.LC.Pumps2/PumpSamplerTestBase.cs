/*
 * Drives an attached sampler into valve and needle positions for pump tests built on PumpTestBase.
 * Each switching method returns at once when mICLSampler is null. Otherwise it waits for a defined
 * sampler state and pauses 200 ms. It then sends text commands to an ICL_Houdini sampler, or one
 * VLVE command to any other sampler. Replies go through HandleReply, and awaited events go through
 * HandleEvent or ErrorAction, which report failures to the test.
 */
using System;
using System.Threading;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;



namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
	/// <summary>
	/// Base class for pump tests that also control a sampler. 
	/// </summary>
	public class PumpSamplerTestBase : PumpTestBase
	{
		/// <summary>
		/// Stays null until a derived test assigns it; while null, every method here does nothing.
		/// </summary>
		protected ICL_Sampler mICLSampler; 


		/// <summary>
		/// Constructor of the class.
		/// </summary>
		public PumpSamplerTestBase()
		{
			mICLSampler = null; 
		}

		#region TestBase Members

		/// <summary>
		/// Release present pressure.
		/// </summary>
		protected virtual void ReleasePressure()
		{
			// The needle goes to the waste position first and only then to the blind seat.
			if (mICLSampler != null)
			{
				SwitchSamplerToMainpassNeedleInWaste();
                SwitchSamplerToMainpassNeedleInBlindseat();
			}
		}

		/// <summary>
		/// Switches the sampler into mainpass and needle is already in the waste position
		/// </summary>
		protected virtual void SwitchSamplerToMainpassNeedleInWaste()
		{
			if (mICLSampler == null)
			{
				return;
			}

			mICLSampler.WaitForDefinedState(129, 15); //SSTATE_UNINITIALIZED,SSTATE_ERROR, SSTATE_READY

			Thread.Sleep(200);

			if (mICLSampler is ICL_Houdini)
			{
				// The valve is switched only when the query is accepted and its reply is not "2".
				// A rejected query leaves the valve unchanged and goes straight on to the needle
				// move.
				LCReplyData actReply = mICLSampler.SendCommand("ACT:VALVE?");
				if (actReply.IsAcceptedCommand)
				{
					if (actReply.Reply != "2")
					{
						HandleReply(mICLSampler.SendCommand("VALVE:RIGHT"));
						HandleEvent(mICLSampler.WaitForEvent(true, new string[] { "25068" }, 10000), Strings.ErrSamplerMainpass);

					}
				}

				// Captures the current usemode before forcing mode 2 so it can be restored
				// afterwards. For example, a reply of 1 yields "NEEDLE:USEMODE 1".
				string oldUsemode = string.Format("NEEDLE:USEMODE {0}", GetHoudiniUsemode());

				// Set Usemode to normal
				HandleReply(mICLSampler.SendCommand("NEEDLE:USEMODE 2"));

				// Now move to IPosition 2
				HandleReply(mICLSampler.SendCommand("NEEDLE:TO:IPOS 0, 2, 0, 0, 2"));
				// Waits up to 10000 for one of three codes. A null result goes to HandleEvent with
				// the mainpass message. Codes 25021 and 25022 fail the test with the device's
				// localized text, and 25020 lets the method continue.
				LCEventData eventData = mICLSampler.WaitForEvent(false, new string[] { "25020", "25021", "25022" }, 10000);

				if (eventData == null)
				{
					HandleEvent(eventData, Strings.ErrSamplerMainpass);
				}
				else
				{
					switch (eventData.Code)
					{
						case "25021":
						case "25022":
							this.ErrorAction(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed, eventData.CodeDescriptionLocalized);
							break;
					}
				}

				// The reply to the restore is not passed to HandleReply, so its outcome never
				// affects the test.
				mICLSampler.SendCommand(oldUsemode);
			}

			else
			{
				// The VLVE calls in this class differ only in two arguments: 3/4 here, 3/3 for the
				// seat, 3/11 for the blind seat and 2/3 for bypass.
				HandleReply(mICLSampler.SendCommand("VLVE 3, -0.1, 4"));
				HandleEvent(mICLSampler.WaitForEvent(true, new string[] { "4260" }, 10000), Strings.ErrSamplerWastePosition);
			}
		}

		/// <summary>
		/// Switches the sampler into mainpass and needle is already in the seat
		/// </summary>
		protected virtual void SwitchSamplerToMainpassNeedleInSeat(bool doHandleEvent)
		{
			if (mICLSampler == null)
			{
				return;
			}

			mICLSampler.WaitForDefinedState(129, 15); //SSTATE_UNINITIALIZED,SSTATE_ERROR, SSTATE_READY

			Thread.Sleep(200);

			if (mICLSampler is ICL_Houdini)
			{
				LCReplyData actReply = mICLSampler.SendCommand("ACT:VALVE?");
				if (actReply.IsAcceptedCommand)
				{
					if (actReply.Reply != "2")
					{
						HandleReply(mICLSampler.SendCommand("VALVE:RIGHT"));
						// When doHandleEvent is false, the same waits still run and block up to
						// 10000 each. Timeouts and codes 25021/25022 are then ignored, and only
						// HandleReply can still flag a rejected command.
						if (doHandleEvent)
						{
							HandleEvent(mICLSampler.WaitForEvent(true, new string[] { "25068" }, 10000), Strings.ErrSamplerMainpass);
						}
						else
						{
							mICLSampler.WaitForEvent(true, new string[] { "25068" }, 10000);
						}
				
					}
				}

				// Move needle to home
				HandleReply(mICLSampler.SendCommand("NEEDLE:HOME"));
				LCEventData eventData = mICLSampler.WaitForEvent(false, new string[] { "25020", "25021", "25022" }, 10000);
				if (eventData == null)
				{
					if (doHandleEvent)
					{
						HandleEvent(eventData, Strings.ErrSamplerMainpass);
					}
				}
				else
					switch (eventData.Code)
					{
						case "25021":
						case "25022":
							if (doHandleEvent)
							{
								this.ErrorAction(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed, eventData.CodeDescriptionLocalized);
							}
							break;
					}
				}
				else
				{
					HandleReply(mICLSampler.SendCommand("VLVE 3, -0.1, 3"));
					if (doHandleEvent)
					{
						HandleEvent(mICLSampler.WaitForEvent(true, new string[] { "4260" }, 10000), Strings.ErrSamplerSeatPosition);
					}
					else
					{
						mICLSampler.WaitForEvent(true, new string[] { "4260" }, 10000);
					}
				}
		}

		/// <summary>
		/// Switches the sampler into mainpass and needle is already in the blindposition
		/// </summary>
		protected virtual void SwitchSamplerToMainpassNeedleInBlindseat()
		{
			if (mICLSampler == null)
			{
				return;
			}

			mICLSampler.WaitForDefinedState(129, 15); //SSTATE_UNINITIALIZED,SSTATE_ERROR, SSTATE_READY

			Thread.Sleep(200);

			if (mICLSampler is ICL_Houdini)
			{
				LCReplyData actReply = mICLSampler.SendCommand("ACT:VALVE?");
				if (actReply.IsAcceptedCommand)
				{
					if (actReply.Reply != "2")
					{
						HandleReply(mICLSampler.SendCommand("VALVE:RIGHT"));
						HandleEvent(mICLSampler.WaitForEvent(true, new string[] { "25068" }, 10000), Strings.ErrSamplerMainpass);

					}
				}

				// The blind-seat move is checked against the same three event codes as the needle
				// move in SwitchSamplerToMainpassNeedleInWaste.
				HandleReply(mICLSampler.SendCommand("NEEDLE:TEST:BLINDSEAT 2,1"));
				LCEventData eventData = mICLSampler.WaitForEvent(false, new string[] { "25020", "25021", "25022" }, 10000);

				if (eventData == null)
				{
					HandleEvent(eventData, Strings.ErrSamplerMainpass);
				}
				else
				{
					switch (eventData.Code)
					{
						case "25021":
						case "25022":
							this.ErrorAction(Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed, eventData.CodeDescriptionLocalized);
							break;
					}
				}
			}
			else
			{
				HandleReply(mICLSampler.SendCommand("VLVE 3, -0.1, 11"));
				HandleEvent(mICLSampler.WaitForEvent(false, new string[] { "4260" }, 10000), Strings.ErrSamplerBlock);
			}
		}

		/// <summary>
		/// Switches the sampler into bypass
		/// </summary>
		protected virtual void SwitchSamplerToBypass()
		{
			if (mICLSampler == null)
			{
				return;
			}

			mICLSampler.WaitForDefinedState(129, 15); //SSTATE_UNINITIALIZED,SSTATE_ERROR, SSTATE_READY

			Thread.Sleep(200);

			if (mICLSampler is ICL_Houdini)
			{
				LCReplyData actReply = mICLSampler.SendCommand("ACT:VALVE?");
				if (actReply.IsAcceptedCommand)
				{
					// Mirrors the mainpass check with reply "1", VALVE:LEFT and event code 25067
					// in place of "2", VALVE:RIGHT and 25068.
					if (actReply.Reply != "1")
					{
						HandleReply(mICLSampler.SendCommand("VALVE:LEFT"));
						HandleEvent(mICLSampler.WaitForEvent(true, new string[] { "25067" }, 10000), Strings.ErrSamplerBypass);
					}
				}
			}
			else
			{
				mICLSampler.WaitForDefinedState(129, 15); //SSTATE_UNINITIALIZED,SSTATE_ERROR, SSTATE_READY
				Thread.Sleep(200);

				HandleReply(mICLSampler.SendCommand("VLVE 2, -0.1, 3"));
				HandleEvent(mICLSampler.WaitForEvent(true, new string[] { "4260" }, 10000), Strings.ErrSamplerBypass);
			}
		}

		
		/// <summary>
		/// Returns -1 for samplers that are not ICL_Houdini or when the query is rejected.
		/// Convert.ToInt32 returns 0 for a null reply and throws FormatException for a non-numeric
		/// one.
		/// </summary>
		protected virtual int GetHoudiniUsemode()
		{
			if (mICLSampler is ICL_Houdini)
			{
				LCReplyData usemodeReply = mICLSampler.SendCommand("NEEDLE:USEMODE?");
				if (usemodeReply.IsAcceptedCommand)
				{
					return Convert.ToInt32(usemodeReply.Reply);
				}
			}

			return -1;
		}

		#endregion
	}
}
