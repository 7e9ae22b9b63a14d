using System;
using System.Collections.Generic;
using System.Drawing;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	// Definition of a startup action
	internal class StartupAction
	{
		public StartupAction()
		{
			TestID = -1;
			StartTest = false;
			Enabled = true;
			Caption = "";
			IconType = "";
			Text = "";
		}

		public int TestID;
		public bool StartTest;
		public bool Enabled;
		public string Caption;
		public string IconType;
		public string Text;
	}

	// Implementation of an LDT startup plugin
	public class Startup : LCBase, Agilent.LabDeviceToolkit.ICustomUI
	{
		public Startup()
		{
			mUI = null;
			mAllActions = new List<StartupAction>();

			// Register event handlers
			Automation.Initializing += new EventHandler(Automation_Initializing);
			Automation.Activated += new System.EventHandler(Automation_Activated);

			IsTest = false;
		}

		void Automation_Initializing(object sender, EventArgs e)
		{
			// Read ACTION elements, if any
			ReadActionsData();

			// Extract the password from the <VALUE> tag
			string savedPassword = "";
			// Defaults to now, so with no stored Password or Mode the UI receives the current time
			// as the password date.
			DateTime savedPasswordDate = DateTime.Now;
			if ((Values != null) && (Values.VALUE != null) && (Values.VALUE.Length > 0))
			{
				VALUE value = Values["Password"];
				if (value != null)
				{
					savedPassword = value.VALUEVAL;
					// A null EXTENDED_INFO gives DateTime.MinValue, and unparseable text throws
					// FormatException, which is not caught here.
					savedPasswordDate = Convert.ToDateTime(value.EXTENDED_INFO);
				}

				// Translate SIMPLE user to password
				value = Values["Mode"];
				// Runs after the Password lookup, so a Mode entry replaces both the password and
				// the date read from Password.
				if (value != null)
				{
					savedPassword = SimplePWTranslation(value.VALUEVAL, true);
					savedPasswordDate = Convert.ToDateTime(SimplePWTranslation(value.VALUEVAL, false));
				}
			}

			// Create the user interface
			mUI = new StartupUI();
			mUI.OnTestButtonClick += new StartupUI.TestButtonClickEventHandler(OnTestButtonClick);
			mUI.Init(savedPassword, savedPasswordDate, mAllActions);

			// Update list of subsystems
			OnProtocolEvent += new EventHandler<ComponentDataEventArgs>(Startup_OnProtocolEvent);

		}

		/// <summary>
		/// Relies on Automation_Initializing having already created mUI.
		/// </summary>
		void Automation_Activated(object sender, System.EventArgs e)
		{
			// Update the global UI header
			Automation.SetGlobalUIHeader(Resources.ApplicationIcon, Strings.StartupOverallText);

			// List of subsystems
			mUI.Instrument = Instrument;
			mUI.Modules = Instrument.Modules;
		}

		/// <summary>
		/// Subscribed only after mUI is created, so mUI is never null here.
		/// </summary>
		void Startup_OnProtocolEvent(object sender, ComponentDataEventArgs e)
		{
			// List of subsystems
			mUI.Instrument = Instrument;
			mUI.Modules = Instrument.Modules;
		}

		public System.Windows.Forms.UserControl CustomUI
		{
			get { return mUI; }
		}

		private string SimplePWTranslation(string strData, bool bPW)
		{
			switch (strData)
			{
				case "89uihjbn": return bPW ? "<SERVICE_PASSWORD>" : "2007-07-14T20:00:00";
				case "23wesdxc": return bPW ? "<SERVICE_PASSWORD>" : "2008-07-14T20:00:00";
				case "123abc": return bPW ? "<SERVICE_PASSWORD>" : "2010-07-14T20:00:00";
			}
			// Any Mode value not listed above, including null, yields this default password and
			// date.
			return bPW ? "<DEFAULT_PASSWORD>" : "2006-12-24T20:00:00";
		}

		// Read actions data from the internal XML private data object
		private void ReadActionsData()
		{
			if (TestXML.PRIVATEDATA != null)
			{
				// Loop all elements
				foreach (System.Xml.XmlElement element in TestXML.PRIVATEDATA.Any)
				{
					// Action element
					if (element.Name == "ACTION")
					{
						StartupAction cur = new StartupAction();
						cur.Text = element.InnerText.Trim();

						// Get all attributes in action element
						foreach (System.Xml.XmlAttribute attribute in element.Attributes)
						{
							switch (attribute.Name)
							{
								case "TestID":
									// A non-numeric TestID throws FormatException and stops
									// reading any remaining actions.
									cur.TestID = Convert.ToInt32(attribute.Value);
									break;
								case "StartTest":
									// Only "true" in any letter case, ignoring surrounding spaces,
									// enables this flag; any other value leaves it false.
									cur.StartTest = (attribute.Value.Trim().ToLower() == "true");
									break;
								case "Enabled":
									cur.Enabled = (attribute.Value.Trim().ToLower() == "true");
									break;
								case "Caption":
									cur.Caption = attribute.Value.Trim();
									break;
								case "IconType":
									cur.IconType = attribute.Value.Trim();
									break;
								default:
									break;
							}
						}

						// Has caption and test id, so add to collection
						if ((cur.Caption.Length > 0) && (cur.TestID > 0))
						{
							mAllActions.Add(cur);
						}
					}
				}
			}
		}

		// Event handler for when a startup button is clicked
		private void OnTestButtonClick(object sender, StartupUI.TestButtonClickEventArgs args)
		{
			// Find the button that has been pressed...
			StartupAction action = null;

			foreach (StartupAction cur in mAllActions)
			{
				// Captions are matched exactly and the first match wins, so a later action with a
				// duplicate caption is never reached.
				if (cur.Caption == args.Button)
				{
					action = cur;
					break;
				}
			}

			// Couldn't find it...exit function...
			if (action == null)
				return;

			try
			{
				// Update the global UI header
				Image iconImage = mUI.GetActionImage(action.IconType, false);
				if (iconImage != null)
				{
					Automation.SetGlobalUIHeader(iconImage, action.Caption);
				}
				else
				{
					Automation.HideGlobalUIHeader();
				}

				// Start the given LDT test
				if (action.StartTest == true)
				{
					Automation.StartAnotherTest(action.TestID, Agilent.LabDeviceToolkit.LdtBase.AutomationControl.ReturnModes.Automatic, "");
				}
					// Activate the given LDT test
				else
				{
					Automation.ActivateAnotherTest(action.TestID, "");
				}
			}

			// Thrown when the specified LDT test does not exist
			catch (NullReferenceException)
			{
				// Reinitialize global heading since it was changed above
				Automation.SetGlobalUIHeader(Resources.ApplicationIcon, Strings.StartupOverallText);

				// Test failed to start...
				ShowMessageBox(Strings.StartupPluginStartFailed, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
			}
		}

		// The user interface
		private StartupUI mUI;

		// All actions defined in PRIVATEDATA (initialized in constructor)
		List<StartupAction> mAllActions = new List<StartupAction>();
	}
}
