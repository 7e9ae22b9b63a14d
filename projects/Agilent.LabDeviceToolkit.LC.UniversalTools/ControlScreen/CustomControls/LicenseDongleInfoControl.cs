/*
 * Shows a module's license dongle state and its installed licenses. Both are refreshed when the
 * Instrument or Item property changes (once the driver and module are set), when a setpoint query
 * runs, and when Refresh is clicked. Each refresh sends one or two firmware queries per supported
 * license through _deviceDriver to _module. The results are turned into localized text in two
 * labels. Firmware revision gates which queries are sent. Any exception stops only the part where
 * it occurred.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen.CustomControls
{
	public partial class LicenseDongleInfoControl : LCCustomControlBase
	{
		/// <summary>
		/// Creates a new instance of LicenseDongleInfoControl.
		/// </summary>
		public LicenseDongleInfoControl()
		{
			InitializeComponent();
			this.PropertyChanged += new PropertyChangedEventHandler(LicenseDongleInfoControl_PropertyChanged);
		}

		/// <summary>
		/// Each entry pairs a pattern tested against the module's option string with the numeric id
		/// used in firmware commands and a resource key for the display name. List order sets both
		/// the order of installed names and which connected dongle is reported.
		/// </summary>
		List<LicenseDongleType> SupportedLicensesTypes { get; set; } = new List<LicenseDongleType>()
		{
			new LicenseDongleType() {
				Option = new Regex("ISET|ISET"),
				FW_ID = 121,
				RessourceStringKey = "LicenseISET"
			},
			new LicenseDongleType() {
				Option = new Regex("HDR"),
				FW_ID = 123,
				RessourceStringKey = "LicenseHDR"
			},
			new LicenseDongleType() {
				Option = new Regex("LCCOMP"),
				FW_ID = 125,
				RessourceStringKey = "LicenseLCCompanion"
			},
			new LicenseDongleType() {
				Option = new Regex("2DLC"),
				FW_ID = 126,
				RessourceStringKey = "License2DLC"
			},
		};

		void LicenseDongleInfoControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Instrument":
				case "Item":
					// Both fields are dereferenced during the refresh, so it waits until each has
					// been set.
					if (_deviceDriver != null && _module != null)
					{
						RefreshDongleInfo();
					}
					break;
			}
		}

		/// <summary>
		/// See <see cref="LCCustomControlBase.PerformQuerySetpoint()"/>
		/// </summary>
		public override void PerformQuerySetpoint()
		{
			RefreshDongleInfo();
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			RefreshDongleInfo();
		}

		private void RefreshDongleInfo()
		{
			// Separate try blocks let the installed-license list update even if the dongle query
			// throws. A failed part leaves its label unchanged.
			try
			{
				GetConnectedDongleInformation();
			}
			catch { }

			try
			{
				GetInstalledLicensesInformation();
			}
			catch { }
		}
		
		private void GetInstalledLicensesInformation()
		{
			StringBuilder licenseList = new StringBuilder();
			foreach (var license in SupportedLicensesTypes)
			{
				// The pattern is unanchored, so it matches anywhere in the option string.
				if (!license.Option.IsMatch(_module.ModuleOptions))
				{
					// License not available for this module
					continue;
				}
								
				if (licenseList.Length > 0)
				{
					licenseList.Append(", ");
				}

				licenseList.Append(Strings.ResourceManager.GetString(license.RessourceStringKey));
				// Firmware below 7.25 gets only the license name, with no activation query.
				if (_module.IsFWRevisionAtLeast(7, 25))
				{
					// For firmware revisions >= 7.25, get the current activation state
					LCReplyData reply = _deviceDriver.Send(_module, String.Format("ACT:DONGLE:TRIAL? {0}", license.FW_ID));
					int step;
					// A rejected reply, a non-integer parameter, or a step of zero or less leaves
					// the name without a marker. Example: options containing HDR and 2DLC, with
					// 2DLC at step 2, gives the HDR name, a comma, then the 2DLC name followed by
					// the trial text.
					if (reply.IsAcceptedCommand && int.TryParse(reply.GetStringParam(1), out step))
					{
						if(step < 0)	
						{	// Failed or not installed
							// Nothing to do
						}
						else
						{						
							if (step == 0) 
							{	// Permanent trial => installed
							}
							else
							{	// Activation in progress step 1-3
								licenseList.Append(Strings.LicenseTrial);
							}
						}
					}
				}
			}

			// Empty means no option pattern matched the module.
			if (licenseList.Length < 1)
			{
				licenseList.Append(Strings.LicenseNoneInstalled);
			}
			lblInstalledLicenses.Text = licenseList.ToString();
		}

		private void GetConnectedDongleInformation()
		{
			// Older firmware gets a minimum-revision message and a disabled Refresh button, and no
			// dongle queries are sent.
			if ( ! _module.IsFWRevisionAtLeast(7, 20)  )
			{
				// only module firmware 7.20 and above are supporting this command
				lblConnectedDongleInfo.Text = String.Format(Strings.LicensesMinimumFW, 7, 20);
				btnRefresh.Enabled = false;
				return;
			}
				
			string result = "";
			// for each license check if dongle is connected
			foreach (LicenseDongleType license in SupportedLicensesTypes)
			{
				string info = ParseDongleReply(license);
				if (String.IsNullOrEmpty(result))
				{
					result = info;
				}
			}

			if (String.IsNullOrEmpty(result))
			{
				result = Strings.LicensesNoDongleConnected;
			}
			
			lblConnectedDongleInfo.Text = result;
		}

		private string ParseDongleReply(LicenseDongleType dongle)
		{
			string result = String.Empty;
			LCReplyData reply = _deviceDriver.Send(_module, String.Format("DONGLE:DATA? {0}", dongle.FW_ID));
			if (reply.IsAcceptedCommand)
			{
				// Group 1 captures a ten-character serial: two letters, three letters or digits,
				// then five digits. It is followed by "|" and a number.
				Regex respondRegEx = new Regex("([A-Z]{2}[A-Z0-9]{3}[0-9]{5})\\|(\\d+)");
				Regex unusedRespondRegEx = new Regex("Make my day babe|UNUSED");


				// The unused check runs before the serial pattern, so a reply matching both counts
				// as unused.
				if (unusedRespondRegEx.IsMatch(reply.Reply))
				{
					// unused dongle
					result = String.Format(Strings.LicenseFree,Strings.ResourceManager.GetString(dongle.RessourceStringKey));
				}
				else
				{
					Match m = respondRegEx.Match(reply.Reply);
					if (m.Success)
					{
						//license locked in module
						string boardSn = m.Groups[1].Value;
						// When the serial is this module's own, a status query tells whether
						// installation finishes only after a reboot.
						if (boardSn == _module.ModuleSerial)
						{//lic. locked in this module
							LCReplyData reply2 =
							_deviceDriver.Send(_module, String.Format("DONGLE:STAT? {0}", dongle.FW_ID));
							//installation completes after reboot
							if (reply2.IsAcceptedCommand && "INSTALLING".Equals(reply2.GetStringParam(1)))
							{
								result = String.Format(Strings.LicenseConsumedByThisModuleAfterReboot,
													  Strings.ResourceManager.GetString(dongle.RessourceStringKey),
													  boardSn);
							}
							else
							{
								result = String.Format(Strings.LicenseConsumedByThisModule, 
													   Strings.ResourceManager.GetString(dongle.RessourceStringKey), 
													   boardSn);
							}
						}
						else
						{//lic. locked in other module
							result = String.Format(Strings.LicenseConsumedByModule,
												   Strings.ResourceManager.GetString(dongle.RessourceStringKey),
												   boardSn);
						}
					}
				}
			}
			// Stays empty when the command is rejected or the reply matches neither pattern.
			return result;
		}
	}

	/// <summary>
	/// Describes one supported license. See the list above for how its three values are used.
	/// </summary>
	internal class LicenseDongleType
	{
		public Regex Option { get;set; }
		public int FW_ID { get; set; }
		public string RessourceStringKey { get; set; }
	}
}
