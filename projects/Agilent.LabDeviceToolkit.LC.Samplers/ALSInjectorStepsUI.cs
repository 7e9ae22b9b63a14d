/*
 * A Windows Forms control, derived from InjectorStepsUI, that runs a sampler one step at a time:
 * homing the plunger, drawing, moving needle and vials, and switching the valve. Each step becomes
 * an instrument command string, with one command set for modules where IsMosquito() is true and
 * another for the rest. Initialize subscribes to instrument events and stores them newest-first in
 * deviceEvents. SendCommand clears that list, sends, then looks for an expected event code before
 * it falls back to waiting. mCurrentVialPos and mVialInSeat are shared by the move, sample, seat
 * and vial-to-tray handlers, so a vial already fetched can be returned before the next one is
 * fetched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using static Agilent.LabDeviceToolkit.Automation;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	public class ALSInjectorStepsUI : InjectorStepsUI
	{
		/// <summary>
		/// Default expected event codes passed to SendCommand and SendAndWaitForEvent; in
		/// SendCommand a match on any one of them ends the search.
		/// </summary>
		string[] defaultEventsToWaitFor = new[] { "4016", "34016", "34218", "34212", "10180"};
		/// <summary>
		/// Filled by the Instrument.OnEvent handler with the newest event at index 0, and cleared
		/// at the start of every SendCommand.
		/// </summary>
		List<LCEventData> deviceEvents = new List<LCEventData>();
		/// <summary>
		/// The numeric value is written as the first field of the SRNG command, so renumbering
		/// changes what is sent. The IsMosquito branch has no command for ServicePosition and
		/// returns an internal-error reply.
		/// </summary>
		protected enum SyringeCommandFunction
		{
			Draw = 0,
			Eject = 1,
			Mix = 2,
			PlungerHome = 3,
			ServicePosition = 4
		}
		/// <summary>
		/// Vial number as text; "-1" means no known position. It is set from APosToVialPos and used
		/// in the VFRI and NDLE command strings.
		/// </summary>
		string mCurrentVialPos;
		protected Button mVialToTrayButton;
		/// <summary>
		/// True after an accepted VTOI or needle-into-sample command. OnMoveToLocation checks it to
		/// return the previous vial before fetching the next one.
		/// </summary>
		protected bool mVialInSeat = false;
		/// <summary>
		/// A non-empty error on mLocationTextBox is the flag that EnableButtons reads to disable
		/// mMoveButton.
		/// </summary>
		ErrorProvider errorProvider;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Builds the controls with no test attached, so Initialize must be called later before any
		/// instrument command can work.
		/// </summary>
		public ALSInjectorStepsUI():base()
		{
			this.mCurrentVialPos = "-1";
			this.InitializeComponent();
			Utilities.SetAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
			LocalizeComponent();
		}
		/// <summary>
		/// Calls Initialize right after building the controls; Initialize returns at once if Test
		/// is already set.
		/// </summary>
		public ALSInjectorStepsUI(LCBase test) : base(test)
		{
			this.InitializeComponent();
			Utilities.SetAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
			LocalizeComponent();
			Initialize(test);
		}
		/// <summary>
		/// Runs at most once: a set Test makes it return immediately, and it also stops if
		/// base.Initialize leaves Test null. It then reads the volume, sets up the IsMosquito
		/// layout, sends the start-up homing sequence unless IsInitializing() is true, and wires
		/// location validation.
		/// </summary>
		public override void Initialize(LCBase test)
		{
			if (this.Test != null)
				return;

			base.Initialize(test);

			if (this.Test == null)
			    return;
			
			if (this.Instrument != null)
			{
				// Events that are not LCEventData are ignored. Inserting at 0 makes SendCommand
				// check the most recent event first.
				this.Instrument.OnEvent += (sender, e) => {
                    LCEventData eventData = e.Data as LCEventData;
                    if (eventData == null)
                        return;
					deviceEvents.Insert(0, eventData);				
				};
			}

			// The reply is parsed with the invariant culture and shown with two decimals in the
			// current culture; for example, "5" shows as "5.00". A rejected or unparsable reply
			// falls back to 1.
			LCReplyData reply = this.Instrument.SendCommand(this.ModuleUnderTest, "IVOL?");

			if (reply.IsAcceptedCommand)
			{
				double result = 0;
				if (double.TryParse(reply.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
				{
					this.mVolumeTextBox.Text = result.ToString("0.00", CultureInfo.CurrentCulture);
				}
				else
				{
					double defaultVolume = 1;
					this.mVolumeTextBox.Text = defaultVolume.ToString("0.00", CultureInfo.CurrentCulture);
				}
			}
			else
			{
				double defaultVolume = 1;
				this.mVolumeTextBox.Text = defaultVolume.ToString("0.00", CultureInfo.CurrentCulture);
			}

			this.mLocationTextBox.Text = "1";

			// The grid grows by the status box height plus 5 and gets a fixed width of 270. The
			// activity bar sits 5 below it and is re-sized to the grid width on every Resize, with
			// any exception ignored.
			if (IsMosquito())
			{
				this.deviceStatusBox.Visible = true;
				this.deviceStatusBox.DeviceDriver = this.Instrument.DeviceDriver;
				this.deviceStatusBox.Module = this.ModuleUnderTest;

				mGrid.Height = mGrid.Height + deviceStatusBox.Height + 5;
				mGrid.Width = 270;

				showActivityBar.Top = mGrid.Bottom + 5;
				showActivityBar.Width = mGrid.Width;

			    this.Resize += (a, b) =>
			    {
			        try
			        {
                        if (IsDisposed || !IsHandleCreated)
			                return;
                        Invoke((MethodInvoker)(() => { showActivityBar.Width = mGrid.Width; }));
                    }
			        catch
			        {}
			    };

				Instrument.DeviceDriver.Send(this.ModuleUnderTest, "VIAL:RELEASE");
			}

			mCurrentVialPos = mLocationTextBox.Text;
			SetSamplerImage(null, Color.Teal);
			
			// Homes the plunger at speed 9, then sends NDLE 1,0,0 and VLVE 0,0,1, each waiting up
			// to 15000 ms for a default event.
			if (!IsInitializing())
			{
				this.SendSyringeCommand(SyringeCommandFunction.PlungerHome, 0, 9, 1, 15000);
				this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "NDLE 1,0,0", 15000, false, defaultEventsToWaitFor);
				this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "VLVE 0,0,1", 15000, false, defaultEventsToWaitFor);
			}
			// Clears the error, strips one leading "V" in either case, and flags the number only
			// if it parses; for example, "v105" is checked as 105. Text that does not parse leaves
			// no error. Each parsable change sends TRAY:TYPE? through IsValidVialNumber.
			mLocationTextBox.TextChanged += (a, b) =>
				{
					errorProvider.SetError(mLocationTextBox, string.Empty);
					string pos = this.mLocationTextBox.Text;
					if (pos.ToUpper().StartsWith("V"))
					{
						pos = pos.Remove(0, 1);
					}
					int vialNumber = 0;
					if (int.TryParse(pos, out vialNumber))
					{
						if (!this.IsValidVialNumber(vialNumber))
						{
							errorProvider.SetError(mLocationTextBox, Strings.StatusInvalidLocation);
						}
					}
					EnableButtons();
				};
		}

		/// <summary>
		/// A null module passes an empty module type.
		/// </summary>
		private bool IsMosquito()
		{
			return SamplerUtilities.IsMosquito(ModuleUnderTest == null ? string.Empty : ModuleUnderTest.ModuleType);
		}

		/// <summary>
		/// A timeout below 1 is derived from the volume: 20000 ms per unit plus 400000, so volume 5
		/// gives 500000. Convert.ToInt32 rounds halves to even, so 2.5 counts as 2. With volume 0
		/// the method starts from 100000 ms and recomputes from an ACT:IVOL? reply if that reply
		/// parses.
		/// </summary>
		private LCReplyData SendSyringeCommand(SyringeCommandFunction function, double volume, int speed, int repetition, int timeout) 
		{ 
            ClearError();
			if (timeout < 1)
			{
				if (volume > 0)
				{
					timeout = 20000 * Convert.ToInt32(volume) + 400000;
				}
				else
				{
					timeout = 100000;
					LCReplyData r = this.Instrument.SendCommand(this.ModuleUnderTest, "ACT:IVOL?");
					if (r.IsAcceptedCommand)
					{
						if (double.TryParse(r.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
						{
							timeout = 20000 * Convert.ToInt32(volume) + 400000;
						}
					}
				}
			}                        
			 
			// In every IsMosquito command, speed 9 is written as -0.1 rather than 9. SMIX repeats
			// the volume in its first two fields and ends with 3.
			if (this.IsMosquito())
			{
				LCReplyData r;
				switch (function)
				{
					case SyringeCommandFunction.PlungerHome:
						r = this.SendCommand("METER:HOME", timeout, new[] { "34200" });
						if (r == null)
							return new LCReplyData();
						if (!r.IsAcceptedCommand)
							return r;
						return r;
					case SyringeCommandFunction.Draw:
						string apos = "";
						// Draw needs a valid location. GetPosition fills apos, and on failure the
						// user is told, the location box gets focus, and an error reply is
						// returned.
						if (!this.GetPosition(ref apos))
						{
							this.Test.ShowMessageBox(Strings.MessageInvalidLocation, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
							this.mLocationTextBox.Focus();
							r = new LCReplyData();
							r.Type = LCReplyData.ReplyType.ReplyError;
							r.CodeDescription = Strings.StatusInvalidLocation;
							r.CodeDescriptionLocalized = Strings.StatusInvalidLocation;
							return r;
						}
						this.mCurrentVialPos = this.APosToVialPos(apos);
						TrayInformation trayInformation;
						this.mSamplerUtilities.GetTrayInformation(out trayInformation);
						string mosqitoPos;

						trayInformation.MakeMosquitoVialPositionString(Convert.ToInt32(mCurrentVialPos), false, out mosqitoPos);
						// Passing null events makes SendCommand return without waiting, and this
						// reply is not checked.
						this.SendCommand(string.Format(CultureInfo.InvariantCulture, "VIAL {0}", mosqitoPos), timeout, null);
						if (speed == 9)
						{
							return this.SendCommand(string.Format(CultureInfo.InvariantCulture, "DRAW {0},-0.1,0", volume), timeout, new[] { "34203", "34204", "34205" });
						}
						else
						{
							return this.SendCommand(string.Format(CultureInfo.InvariantCulture, "DRAW {0},{1},0", volume, speed), timeout, new[] { "34203", "34204", "34205" });
						}
					case SyringeCommandFunction.Eject:
						if (speed == 9)
						{
							return this.SendCommand(string.Format(CultureInfo.InvariantCulture, "EJCT {0},-0.1,0", volume), timeout, new[] { "34373", "34374" });
						}
						else
						{
							return this.SendCommand(string.Format(CultureInfo.InvariantCulture, "EJCT {0},{1},0", volume, speed), timeout, new[] { "34373", "34374" });
						}
					case SyringeCommandFunction.Mix:
						if (speed == 9)
						{
							return this.SendCommand(string.Format(CultureInfo.InvariantCulture, "SMIX {0},{0},-0.1,3", volume), timeout, new[] { "34373", "34374" });
						}
						else
						{
							return this.SendCommand(string.Format(CultureInfo.InvariantCulture, "SMIX {0},{0},{1},3", volume, speed), timeout, new[] { "34373", "34374" });
						}
					case SyringeCommandFunction.ServicePosition:
					default:
						r = new LCReplyData();
						r.Type = LCReplyData.ReplyType.ReplyError;
						r.CodeDescription = Strings.StatusInternalError;
						r.CodeDescriptionLocalized = Strings.StatusInternalError;
						return r;
				}
			}

			// For example, Draw with volume 5, speed 9 and repetition 1 sends "SRNG 0,5.00,9,1". A
			// null result, meaning no connection, becomes an empty LCReplyData.
			LCReplyData result = this.SendCommand(string.Format( CultureInfo.InvariantCulture,"SRNG {0},{1:0.00},{2},{3}", (int)function, volume, speed, repetition), timeout, defaultEventsToWaitFor);
			if (result == null)
				return new LCReplyData();
			else
				return result;
		}
		/// <summary>
		/// Returns null when there is no instrument, driver, live connection or module, so callers
		/// must check for null. Waiting happens only for an accepted reply with expected codes.
		/// </summary>
		protected LCReplyData SendCommand(string command, int timeoutMS, params string[] events)
		{
            if (Instrument == null || Instrument.DeviceDriver == null || !Instrument.DeviceDriver.Connection.Connected || ModuleUnderTest == null )
                return null;
			
			deviceEvents.Clear();

			LCReplyData reply = this.Instrument.DeviceDriver.Send(this.ModuleUnderTest, command);
            if (reply.IsAcceptedCommand && events != null && events.Length > 0)
			{
				List<LCEventData> eventList = new List<LCEventData>();

				// Candidates are checked in this order: the event attached to the reply, recorded
				// events, the feedback list, the state-machine list, then the feedback list again.
				// The first candidate whose CodeNumber equals any numeric code wins and is
				// attached to the reply.
				if (reply.AdditionalLabDeviceData != null && reply.AdditionalLabDeviceData is LCEventData)
				{
					eventList.Add(reply.AdditionalLabDeviceData as LCEventData);
				}
				eventList.AddRange(deviceEvents);
				eventList.AddRange(this.Instrument.DeviceDriver.GetFeedbackEventList(this.ModuleUnderTest));
				eventList.AddRange(this.Instrument.DeviceDriver.GetStateMachineList(this.ModuleUnderTest));
				eventList.AddRange(this.Instrument.DeviceDriver.GetFeedbackEventList(this.ModuleUnderTest));

				bool found = false;
				foreach (LCEventData eventData in eventList)
				{
					foreach (string eventCode in events)
					{
						int eventCodeInt;
						if (int.TryParse(eventCode, out eventCodeInt))
						{
							if (eventCodeInt == eventData.CodeNumber)
							{
								reply.AdditionalLabDeviceData = eventData;
								found = true;
								break;
							}
						}
					}
					if (found)
					{
						break;
					}
				}
				// Codes that are not numeric are skipped in the search above but are still passed
				// here to WaitForEvent, whose result replaces AdditionalLabDeviceData.
				if (!found)
				{
					reply.AdditionalLabDeviceData = this.Instrument.DeviceDriver.WaitForEvent(this.ModuleUnderTest, timeoutMS, false, events);
				}
			}

            return reply;
		}

		/// <summary>
		/// Runs SendCommand through PerformIOAsync and passes the reply, which may be null, to the
		/// callback if one is given.
		/// </summary>
		protected void SendCommandAsynchronous(string command, int timeoutMS, string[] events, Action<ReplyEventArgs> callback)
		{
			this.PerformIOAsync(() =>
				{
					LCReplyData reply = SendCommand(command, timeoutMS, events);
					if (callback != null)
					{
						callback(new ReplyEventArgs(reply));
					}
				});
		}

		private void LocalizeComponent()
		{
		}

		/// <summary>
		/// When mIgnoreDoors is set, it returns false without a message. Otherwise the base check
		/// runs silently; if that finds nothing, front-door state 4350 or side-door state 4353 also
		/// counts as open. The message box is shown at most once, at the end.
		/// </summary>
		protected override bool IsDoorOpen(bool showMessageBox)
		{
            if (this.mIgnoreDoors)
                return false;

			bool doorOpen = base.IsDoorOpen(false);

			if (!doorOpen)
			{
				LCEventData doorState = this.Instrument.LookupStateMachine(this.ModuleUnderTest, "ALSFrontDoor");

				if (doorState != null && doorState.CodeNumber == 4350)
				{
					doorOpen = true;
				}

				else
				{
					doorState = this.Instrument.LookupStateMachine(this.ModuleUnderTest, "ALSSideDoor");
					if (doorState != null && doorState.CodeNumber == 4353)
					{
						doorOpen = true;
					}

				}
			}

			if (doorOpen && showMessageBox)
			{
				this.Test.ShowMessageBox(Strings.MessageDoorOpen, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
			}

			return doorOpen;
		}

		/// <summary>
		/// The base decides the other buttons. mMoveButton is enabled only when the location box
		/// carries no error.
		/// </summary>
		protected override void EnableButtons()
		{
			base.EnableButtons();
			bool locationOk = string.IsNullOrEmpty(errorProvider.GetError(this.mLocationTextBox));
			this.mMoveButton.Enabled = locationOk;
		}

		/// <summary>
		/// The MONA:NMV? reply is split on commas. A first field containing 1, 2 or 5 selects a
		/// needle-in-seat image; one containing 3 or 4 selects needle-in-vial, and it wins if both
		/// match because it runs second. A third field of "2" picks the bypassed variant; for
		/// example, "3,x,2" shows bypassed needle in vial.
		/// </summary>
		protected override void ShowDeviceActualsAndType()
		{
			if (this.Test == null || this.ModuleUnderTest == null || this.Test.Instrument == null || mDeviceNameLabel==null)
				return;

			base.ShowDeviceActualsAndType();
			if (IsMosquito())
			{
				Image moduleImage = this.ModuleUnderTest.ModuleImage;
				SetSamplerImage(moduleImage as Bitmap, Color.Teal);
			}
			else
			{
				LCReplyData r = this.Instrument.SendCommand(this.ModuleUnderTest, "MONA:NMV?");
				if (!r.IsAcceptedCommand)
				{
					SetSamplerImage(null, Color.Teal);
				}
				else
				{
					string[] monaLines = r.Reply.Split(',');
					if (-1 < monaLines[0].IndexOfAny(new []{'1', '2', '5'}))
					{
						if(monaLines[2] != "2")
							SetSamplerImage(Images.als_mainpassed_needle_in_seat, Color.Teal);
						else
							SetSamplerImage(Images.als_bypassed_needle_in_seat, Color.Teal);
					}

					if (-1 < monaLines[0].IndexOfAny(new []{'3', '4'}))
					{
						if(monaLines[2] != "2")
							SetSamplerImage(Images.als_mainpassed_needle_in_vial, Color.Teal);
						else
							SetSamplerImage(Images.als_bypassed_needle_in_vial, Color.Teal);
					}
				}
			}
		}

		protected override LCReplyData OnValveBypass(object sender, System.EventArgs e)
		{
			return this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "VLVE 2,0,1", 15000, false, defaultEventsToWaitFor);
		}

		/// <summary>
		/// Timeout 0 makes SendSyringeCommand derive it. With volume 0 it uses ACT:IVOL?; a reply
		/// of 8, for example, gives 560000 ms.
		/// </summary>
		protected override LCReplyData OnPlungerHome(object sender, System.EventArgs e)
		{
			return this.SendSyringeCommand(SyringeCommandFunction.PlungerHome, 0, 8, 1, 0);
		}

		protected override LCReplyData OnNeedleUp(object sender, System.EventArgs e)
		{
            ClearError();
			return this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "NDLE 0,0,2,1", 15000, false, defaultEventsToWaitFor);
		}

		/// <summary>
		/// Reads the comma-separated fields t, x, r, c in that order; a missing or non-numeric
		/// field becomes 0. With tray config and known row and column counts, t below 2 selects the
		/// left tray, and the result is 100*(t-1) plus the calculator's vial number, or "-1" if it
		/// returns -1. Otherwise the result is 100*(t-1)+10*(c-1)+r; for example, "2,0,3,4" gives
		/// 133.
		/// </summary>
		protected string APosToVialPos(string apos)
		{
			int t = 0;
			try
			{
				t = Convert.ToInt32(apos.Split(',')[0], CultureInfo.InvariantCulture);
			}
			catch
			{
				t = 0;
			}
			int x = 0;
			try
			{
				x = Convert.ToInt32(apos.Split(',')[1], CultureInfo.InvariantCulture);
			}
			catch
			{
				x = 0;
			}
			int r = 0;
			try
			{
				r = Convert.ToInt32(apos.Split(',')[2], CultureInfo.InvariantCulture);
			}
			catch
			{
				r = 0;
			}
			int c = 0;
			try
			{
				c = Convert.ToInt32(apos.Split(',')[3], CultureInfo.InvariantCulture);
			}
			catch
			{
				c = 0;
			}
			if (this.mTrayConfig != null)
			{
				var trayType = t < 2 ? this.mTrayConfig.LeftTray : this.mTrayConfig.RightTray;
				int nRows;
				int nColumns;
				TrayPosCalculator.TrayRotation rotation = TrayInformation.IsColumnAndRowInversed(this.mTrayConfig.IsLeonardo, trayType, x) ? TrayPosCalculator.TrayRotation.rotate0 : TrayPosCalculator.TrayRotation.rotate90;
				if (TrayInformation.GetNumberOfVialRowsAndColumns(this.mTrayConfig.IsLeonardo, trayType, out nRows, out nColumns))
				{
					TrayPosCalculator trayPosCalc = new TrayPosCalculator(nColumns, nRows, rotation);
					int vialPos = trayPosCalc.GetVialNumber(c, r);
					return vialPos == -1 ? "-1" : Convert.ToString(100 * (t - 1) + (vialPos));
				}
			}

			return Convert.ToString(100 * (t - 1) + 10 * (c - 1) + r);
		}

		/// <summary>
		/// A vial still in the seat is first returned with VFRI at its old position, on
		/// non-IsMosquito modules only. The flag is cleared in both cases.
		/// </summary>
		protected override LCReplyData OnMoveToLocation(object sender, System.EventArgs e, string apos)
		{
            ClearError();
			if (this.mVialInSeat && !this.mCurrentVialPos.Equals("-1"))
			{
				if(!IsMosquito())
					this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "VFRI " + mCurrentVialPos, 30000, false, defaultEventsToWaitFor);
				this.mVialInSeat = false;
			}
			this.mCurrentVialPos = APosToVialPos(apos);
			LCReplyData reply;
			if (this.IsMosquito())
			{
				TrayInformation trayInformation;
				this.mSamplerUtilities.GetTrayInformation(out trayInformation);
				string mosqitoPos;

				trayInformation.MakeMosquitoVialPositionString(Convert.ToInt32(mCurrentVialPos), false, out mosqitoPos);
				// This call writes mosqitoPos again, so the string derived from apos is the one
				// sent with VIAL:FETCH.
				trayInformation.APosToMosquitoVialPositionString(apos, out mosqitoPos);
				reply = this.SendCommand(string.Format(CultureInfo.InvariantCulture, "VIAL:FETCH {0}", mosqitoPos), 30000, new[] { "34215", "34216", "34217" });
				if (reply == null)
					return new LCReplyData();
				// TOI is sent only after the fetch is accepted with a matching event. If TOI's
				// matched event has code "34216", the reply is turned into an error carrying that
				// event's code and descriptions.
				if (reply.IsAcceptedCommand && reply.AdditionalLabDeviceData != null)
				{
					reply = this.SendCommand("TOI", 30000, new[] { "34215", "34216", "34217" });
					if (reply.IsAcceptedCommand && reply.AdditionalLabDeviceData != null)
					{
						LCEventData lcEventData = reply.AdditionalLabDeviceData as LCEventData;
						if (lcEventData != null && lcEventData.Code == "34216")
						{
							reply.Type = LCReplyData.ReplyType.ReplyError;
							reply.Code = lcEventData.Code;
							reply.CodeDescription = lcEventData.CodeDescription;
							reply.CodeDescriptionLocalized = lcEventData.CodeDescriptionLocalized;
						}
					}
				}
			}
			else
			{
				reply = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "VTOI " + mCurrentVialPos, 30000, false, defaultEventsToWaitFor);
				this.mVialInSeat = reply.IsAcceptedCommand;
			}
			return reply;
		}

		/// <summary>
		/// Both branches send NDLE 2,0,2 followed by a position: the tray position string when
		/// IsMosquito() is true, the vial number otherwise. Both wait on an extended event list,
		/// and mVialInSeat follows acceptance.
		/// </summary>
		protected override LCReplyData OnNeedleIntoSample(object sender, System.EventArgs e, string apos)
		{
            ClearError();
			this.mCurrentVialPos = this.APosToVialPos(apos);
			LCReplyData reply;
			if (this.IsMosquito())
			{
				TrayInformation trayInformation;
				this.mSamplerUtilities.GetTrayInformation(out trayInformation);
				string mosqitoPos;

				trayInformation.MakeMosquitoVialPositionString(Convert.ToInt32(mCurrentVialPos), false, out mosqitoPos);

				reply = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "NDLE 2,0,2," + mosqitoPos, 30000, false, new[] { "4016", "34016", "34218", "34212", "34214", "34216" });
			}
			else
			{
				reply = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "NDLE 2,0,2," + mCurrentVialPos, 30000, false, new[] { "4016", "34016", "34218", "34212", "34214", "34216" });
			}
			this.mVialInSeat = reply.IsAcceptedCommand;
			return reply;
		}

		/// <summary>
		/// The timeout is 60000 ms per volume unit plus 40000, so volume 5 gives 340000 ms. Because
		/// it is positive, SendSyringeCommand keeps it.
		/// </summary>
		protected override LCReplyData OnDraw(object sender, System.EventArgs e, double volume)
		{
			return this.SendSyringeCommand(SyringeCommandFunction.Draw, volume, 9, 1, 60000 * Convert.ToInt32(volume) + 40000);
		}

		/// <summary>
		/// The flag is cleared before sending, so a failed seat command still leaves mVialInSeat
		/// false. The command uses the last mCurrentVialPos.
		/// </summary>
		protected override LCReplyData OnNeedleIntoSeat(object sender, System.EventArgs e)
		{
            ClearError();
			this.mVialInSeat = false;
			if (this.IsMosquito())
			{
				TrayInformation trayInformation;
				this.mSamplerUtilities.GetTrayInformation(out trayInformation);
				string mosqitoPos;

				trayInformation.MakeMosquitoVialPositionString(Convert.ToInt32(mCurrentVialPos), false, out mosqitoPos);
				return this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "NDLE 1,0,0," + mosqitoPos, 30000, false, defaultEventsToWaitFor);
			}
			else
			{
				return this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "NDLE 1,0,0," + mCurrentVialPos, 30000, false, defaultEventsToWaitFor);
			}
			
		}

		/// <summary>
		/// An open door shows a message and cancels the action. Otherwise buttons are disabled, an
		/// in-progress log step is added and closing is blocked while the command runs in
		/// PerformIOAsync. The UI updates are marshalled back through DoInvoke and clear
		/// mVialInSeat whatever the reply.
		/// </summary>
		private void mVialToTrayButton_Click(object sender, EventArgs e)
		{
            if (IsDoorOpen(true)) return;
            ClearError();
			DisableButtons();
			this.AddStep(String.Format(CultureInfo.CurrentUICulture, Strings.LogbookEntryGeneric, this.mVialToTrayButton.Text, ""), Strings.StatusInProgress);
			this.mCanClose = false;
			this.PerformIOAsync(() =>
				{
					LCReplyData reply;
					if (IsMosquito())
					{
						reply = SendCommand("VIAL:RELEASE", 30000, new[] { "34215", "34216", "34217" });
					}
					else
					{
						reply = this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "VFRI " + this.mCurrentVialPos, 30000, false, defaultEventsToWaitFor);
					}

					DoInvoke(new Action(() =>
						{
							mVialInSeat = false;
							this.DisplayReplyTypeInLog(reply);
							ShowDeviceActualsAndType();
							this.EnableButtons();
						}));
				});
		}

		/// <summary>
		/// Switching to mainpass also resets mVialInSeat.
		/// </summary>
		protected override LCReplyData OnValveMainpass(object sender, System.EventArgs e)
		{
			this.ClearError();
			this.mVialInSeat = false;
			return this.Instrument.SendAndWaitForEvent(this.ModuleUnderTest, "VLVE 0,0,1", 30000, false, defaultEventsToWaitFor);
		}

		/// <summary>
		/// Reads TRAY:TYPE?, and a reply with two fields builds TrayInformation, marked IsLeonardo
		/// for non-1200 modules. With a V50R right tray, numbers from 101 to 199 are checked 50
		/// lower with the second flag false; for example, 120 is checked as 70. A rejected reply, a
		/// wrong field count or an exception all return true, so the location is not flagged.
		/// </summary>
		protected bool IsValidVialNumber(int vialNumber)
		{
			LCReplyData reply = this.Instrument.SendCommand(this.ModuleUnderTest, "TRAY:TYPE?");
			if (reply.IsAcceptedCommand)
			{
				string[] data = reply.Reply.Split(new []{','}, StringSplitOptions.RemoveEmptyEntries);
				if (data.Length == 2)
				{
					try
					{
						TrayInformation information = new TrayInformation(Convert.ToInt32(data[0]), Convert.ToInt32(data[1]));
						if (this.ModuleUnderTest != null)
						{
							information.IsLeonardo = !this.ModuleUnderTest.Is1200Module;
						}

						TrayPosition position;
						bool isValid;
						if (vialNumber > 100 && vialNumber < 200 && information.RightTray == TrayType.V50R)
						{
							vialNumber -= 50;
							isValid = information.IsValidVialNumber(vialNumber, false, out position);
							vialNumber += 50;
						}
						else
						{
							isValid = information.IsValidVialNumber(vialNumber, true, out position);
						}
						// When the number is invalid and IsMosquito() is true, an EXTTRAY? reply
						// of exactly "1" also accepts numbers from 201 to 205.
						if (!isValid && IsMosquito())
						{
							reply = this.Instrument.SendCommand(this.ModuleUnderTest,"EXTTRAY?");
							if (reply.IsAcceptedCommand)
							{
								if ("1".Equals(reply.Reply, StringComparison.Ordinal))
								{
									if (vialNumber > 200 && vialNumber < 206)
										return true;
								}
							}
							return isValid;
						}
						return isValid;
					}
					catch
					{
					}
				}

			}

			return true;
		}

		/// <summary>
		/// Sends one semicolon-joined COSY command string for sequence 9. When IsMosquito() is true
		/// it lists VIAL:RELEASE and METER:HOME; otherwise it lists SRNG 3,0,9, which is function
		/// 3, PlungerHome. Both versions then list NDLE 1,0,0, VLVE 0,0,1 and CLER before STRT. The
		/// base release handler runs afterwards.
		/// </summary>
		private void ALSInjectorStepsUI_UIReleasing(object sender, System.EventArgs e)
		{
			string cosyCommand;
			if (IsMosquito())
			{
				cosyCommand = "COSY:NEW 9;COSY:ISEQ 9, \"VIAL:RELEASE\";COSY:ISEQ 9, \"METER:HOME\";COSY:ISEQ 9, \"NDLE 1,0,0\";COSY:ISEQ 9, \"VLVE 0,0,1\";COSY:ISEQ 9, \"CLER\";COSY:STRT 9;";
			}
			else
			{
				cosyCommand = "COSY:NEW 9;COSY:ISEQ 9, \"SRNG 3,0,9\";COSY:ISEQ 9, \"NDLE 1,0,0\";COSY:ISEQ 9, \"VLVE 0,0,1\";COSY:ISEQ 9, \"CLER\";COSY:STRT 9;";
			}
			this.Instrument.SendCommand(this.ModuleUnderTest, cosyCommand);
			this.InjectorStepsUI_UIReleasing(sender, e);
		}

		/// <summary>
		/// The code number is copied because a ref parameter cannot be used inside the anonymous
		/// method. DoBeginInvoke queues the switch, so base handling, EnableButtons and mCanClose =
		/// true run here without waiting for the queued message boxes.
		/// </summary>
		protected override void HandleErrorEvent(ref LCEventData e)
		{
			int codeNumber = e.CodeNumber;
			this.DoBeginInvoke(new MethodInvoker(delegate
				{
					switch (codeNumber)
					{
					case 4019: //Missing Vial
					case 34305:
						this.Test.ShowMessageBox(Strings.MessageMissingVial, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
						this.Instrument.SendCommand(this.ModuleUnderTest, "CLER");
						this.EnableButtons();
						this.mCanClose = true;
						break;
					case 4706: //Missing vessel
						this.Test.ShowMessageBox(Strings.MessageMissingVessel, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
						this.Instrument.SendCommand(this.ModuleUnderTest, "CLER");
						this.EnableButtons();
						this.mCanClose = true;
						break;
					case 4705:
					case 34309:
					case 34402:
					case 34404:
						this.ClearError();
						this.EnableButtons();
						this.mCanClose = true;
						break;
					default:
						break;
					}
				}));
			base.HandleErrorEvent(ref e);
			this.EnableButtons();
			this.mCanClose = true;
		}

		/// <summary>
		/// components owns errorProvider, so disposing it here releases the provider.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the vial-to-tray button and error provider, adds the button to mMainPanel, and
		/// applies localized resources to the inherited controls. Each SetChildIndex(…, 0) moves a
		/// control to the front, so the last one, mVialToTrayButton, ends up frontmost. The button
		/// Click and UIReleasing handlers are also wired here.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ALSInjectorStepsUI));
			this.mVialToTrayButton = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.mMainPanel.SuspendLayout();
			this.mProgressPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.samplerPicture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// mMainPanel
			// 
			this.mMainPanel.Controls.Add(this.mVialToTrayButton);
			resources.ApplyResources(this.mMainPanel, "mMainPanel");
			this.mMainPanel.Controls.SetChildIndex(this.showActivityBar, 0);
			this.mMainPanel.Controls.SetChildIndex(this.deviceStatusBox, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mDeviceTypeLabel, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mDeviceNameLabel, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mDeviceSerialNumberLabel, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mBypassButton, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mHomeButton, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mNeedleUpButton, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mMoveButton, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mSampleButton, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mDrawButton, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mNeedleUpButton2, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mSeatButton, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mMainpassButton, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mResetButton, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mVolumeTextBox, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mVolumeLabel, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mLocationLabel, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mVolumeUnitLabel, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mLocationTextBox, 0);
			this.mMainPanel.Controls.SetChildIndex(this.samplerPicture, 0);
			this.mMainPanel.Controls.SetChildIndex(this.mVialToTrayButton, 0);
			// 
			// mProgressPanel
			// 
			resources.ApplyResources(this.mProgressPanel, "mProgressPanel");
			// 
			// mLocationTextBox
			// 
			resources.ApplyResources(this.mLocationTextBox, "mLocationTextBox");
			// 
			// mLocationLabel
			// 
			resources.ApplyResources(this.mLocationLabel, "mLocationLabel");
			// 
			// mVolumeLabel
			// 
			resources.ApplyResources(this.mVolumeLabel, "mVolumeLabel");
			// 
			// mVolumeTextBox
			// 
			resources.ApplyResources(this.mVolumeTextBox, "mVolumeTextBox");
			// 
			// mMainpassButton
			// 
			resources.ApplyResources(this.mMainpassButton, "mMainpassButton");
			// 
			// mSeatButton
			// 
			resources.ApplyResources(this.mSeatButton, "mSeatButton");
			// 
			// mMoveButton
			// 
			resources.ApplyResources(this.mMoveButton, "mMoveButton");
			// 
			// samplerPicture
			// 
			this.samplerPicture.Image = Images.als_bypassed_needle_in_seat;
			resources.ApplyResources(this.samplerPicture, "samplerPicture");
			// 
			// mDeviceNameLabel
			// 
			resources.ApplyResources(this.mDeviceNameLabel, "mDeviceNameLabel");
			// 
			// mDeviceSerialNumberLabel
			// 
			resources.ApplyResources(this.mDeviceSerialNumberLabel, "mDeviceSerialNumberLabel");
			// 
			// mDeviceTypeLabel
			// 
			resources.ApplyResources(this.mDeviceTypeLabel, "mDeviceTypeLabel");
			// 
			// deviceStatusBox
			// 
			resources.ApplyResources(this.deviceStatusBox, "deviceStatusBox");
			// 
			// showActivityBar
			// 
			resources.ApplyResources(this.showActivityBar, "showActivityBar");
			// 
			// mVialToTrayButton
			// 
			resources.ApplyResources(this.mVialToTrayButton, "mVialToTrayButton");
			this.mVialToTrayButton.Name = "mVialToTrayButton";
			this.mVialToTrayButton.UseVisualStyleBackColor = true;
			this.mVialToTrayButton.Click += new System.EventHandler(this.mVialToTrayButton_Click);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// ALSInjectorStepsUI
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "ALSInjectorStepsUI";
			this.UIReleasing += new System.EventHandler(this.ALSInjectorStepsUI_UIReleasing);
			this.mMainPanel.ResumeLayout(false);
			this.mMainPanel.PerformLayout();
			this.mProgressPanel.ResumeLayout(false);
			this.mProgressPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.samplerPicture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
