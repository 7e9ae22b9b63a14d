using System;
using System.Globalization;
using System.Threading;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps
{
	/// <summary>
	/// Implementation for Compact LC specifics
	/// </summary>
	[ReflectionModule2ClassMapping(@"[GK]428[01][AB]")]
	public class ICL_Pump_CompactLC : ICL_Pump_IsoQuat, IHaveADegasser
	{
		#region IHaveADegasser members
		/// <summary>
		/// Created lazily by the Degasser getter and reused after that.
		/// </summary>
		private IDegasser _Degasser = null;
		public bool DegasserInstalled => LcModule.ModuleOptions.Contains("DGAS");
		public IDegasser Degasser
		{
			get
			{
				if (DegasserInstalled)
				{
					// Built on first use and then reused, so every caller shares one degasser
					// object.
					if (_Degasser == null) _Degasser = new Pump.characterisitics.Degasser(this, 2);
					return _Degasser;
				}
				throw new Exception("Check .DegasserInstalled first to make sure Degasser is available!");
			}
		}

		public ICL_Reply WaitForVacuumReady(TimeSpan timeout, CancellationToken token)
		{
			// Without a degasser there is no vacuum to wait for.
			if (!DegasserInstalled)
				return new ICL_Reply();
			return WaitForNotReadyBitCleared(13, timeout, token);
		}
		#endregion

		#region Ctor
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="devDrv">The device driver</param>
		/// <param name="module">The module</param>
		/// <remarks>
		/// no api
		/// </remarks>
		internal ICL_Pump_CompactLC(IIxteVexDevDrv devDrv, LC1100Module module) : base(devDrv, module) { }
		#endregion
		
		#region Common
		public override ICL_Reply IsSystemLeakSupported
		{
			get
			{
								ICL_Reply result = new ICL_Reply();

				// Only the A variants report the system leak as unsupported; B variants get an
				// empty, successful reply.
				if (MatchesType(@"[GK]428[01]A"))
					result.AddError(string.Format(Strings.ErrSystemLeakNotImplemented, LcModule.ModuleType));

				return result;
			}
		}

		/// <summary>
		/// Purges the solvents for channel. Use it after installing a new one into pump
		/// </summary>
		/// <param name="channel">The channel to purge</param>
		/// <param name="flow">The flow to use</param>
		/// <param name="timeInMin">The purge time in minutes</param>
		/// <remarks>
		/// api:Availability=AddedIn610
		/// </remarks>
		[Obsolete("Obsolete: use ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin, CancellationToken token) instead!")]
		public override ICL_Reply PurgePump(PumpChannel channel, double flow, int timeInMin) => PurgePump(channel, flow, TimeSpan.FromMinutes(timeInMin), CancellationToken.None);

		/// <summary>
		/// Purges the solvents for channel. Use it after installing a new one into pump
		/// </summary>
		/// <param name="channel">The channel to purge</param>
		/// <param name="flow">The flow to use</param>
		/// <param name="purgeTime">The purge time</param>
		/// <param name="token">The cancellation token</param>
		/// <remarks>
		/// api:Availability=AddedIn630
		/// </remarks>
		public override ICL_Reply PurgePump(PumpChannel channel, double flow, TimeSpan purgeTime, CancellationToken token)
		{
			var result = SetChannel(channel);
			if (result)
			{
				result.AddReply(SendCommand($"FLOW {SendCommandPrepare(flow)}"));

				// Sleeps in one-second steps so cancellation is seen within about a second; a
				// fractional purge time rounds up to the next whole second.
				for (int t = 0; t < purgeTime.TotalSeconds; t++)
				{
					System.Threading.Thread.Sleep(1000);
					// On cancellation the loop ends early and the FLOW 0 below still stops the
					// flow.
					if (token.IsCancellationRequested)
						break;
				}

				result.AddReply(SendCommand("FLOW 0"));
			}
			return result;
		}

		/// <summary>
		/// API for Online short leak query in compact pump
		/// </summary>
		/// <param name="maxPressure">The maximum pressure</param>
		/// <returns>ICL_ReplyLoad</returns>
		/// <remarks>
		/// api:Availability=AddedIn641
		/// </remarks>
		public override ICL_ReplyLoad<double> SystemLeak(double maxPressure)
		{
			var result = new ICL_ReplyLoad<double>();
			var sl = IsSystemLeakSupported;
			if (!sl)
			{
				result.AddError(sl.ErrorMessage);
				return result;
			}
			var sigP = new SignalContainer();
			var sigF = new SignalContainer();
			var waitFor = new WaitPressure(sigP, maxPressure);

			try
			{
				RecordSignal(0, sigP);
				RecordSignal(1, sigF);

				//Firstly pressurize to about 97% of maximum pressure, waiting up to 180s
				double purgePressure = maxPressure - (maxPressure * 20 / 600);
				double SpeedInMLperMin = (maxPressure * 0.2) / 600;

				SendCommand(string.Format(CultureInfo.InvariantCulture, "KPRS:STRT {0:0.000},{1:0.000},{2}", purgePressure, SpeedInMLperMin, 99999));
				waitFor.WaitForPressure(purgePressure, 180);

				//step 2: start high pressure mode to maximum pressure and wait
				double Speed = 0.006;

				// The second stage climbs slowly at a fixed 0.006 to the full maxPressure, and the
				// wait accepts 2 bar below it so small overshoot or noise still counts as reached.
				SendCommand(string.Format(CultureInfo.InvariantCulture, "KPRS:STRT {0:0.000},{1:0.000},{2}", maxPressure, Speed, 9999));
				waitFor.WaitForPressure(maxPressure - 2, 240);

				//step 3: wait for constant pressure
				waitFor.WaitForConstantPressure(maxPressure, 15, 3, 75, 150);

				//Calculate value
				int count = (int)(30 * (1000 / sigF.Interval));
				double[] data = sigF.GetLastPoints(count);

				double avr = 0;
				Array.ForEach(data, i => avr += i);
				avr = avr / data.Length;

				// The averaged flow is multiplied by 1000, so 0.0012 becomes 1.2 for the caller.
				result.SetReturnValue(avr * 1000);
			}
			catch (Exception ex)
			{
				result.AddError(ex.Message);
			}
			finally
			{
				// Runs on success, error and exception alike, so the pressure run is always
				// stopped and both recordings end.
				SendCommand("KPRS:STOP");
				sigP.Recording = false;
				sigF.Recording = false;
			}
			return result;
		}
		#endregion

	}
}
