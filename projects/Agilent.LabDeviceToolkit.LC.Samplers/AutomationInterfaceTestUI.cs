/*
 * Drives a test tab that checks a sampler module through the automation interface under test. On
 * load, GetSampler looks for the module whose AI serial number matches the module under test and
 * stores it in the shared sampler field. If none is found, the whole control is disabled.
 * Otherwise each button handler passes a command for that sampler to ExecuteCommandWithEvent or
 * ExecuteCommandWithoutEvent. Each of these disables the buttons, shows a Processing status, sends
 * the command, reports the result through SetStatus, and then calls EnableButtons, which asks the
 * sampler for its plate and door state to decide which buttons to re-enable.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	/// <summary>
	/// Outline of the Device User Interface's Test Tab
	/// </summary>
	public partial class AutomationInterfaceTestUI : LCCustomUIBase
	{
		/// <summary>
		/// Chooses the status box colour in SetStatus: Ready is lime, Processing is yellow, and
		/// Error and Timeout are both red.
		/// </summary>
		protected enum CommandStatus
		{
			Ready,
			Processing,
			Error,
			Timeout
		}
		/// <summary>
		/// Lets SetStatus re-post itself to the thread that owns the status box.
		/// </summary>
		protected delegate void SetStatusDelegate(string text, CommandStatus status);

		//---------------------------------------------------------------
		// Component to access sampler module of attached LC 1200 HPLC System
		LC1100Module sampler = null;
		#region GUI Components
        protected System.Windows.Forms.GroupBox mStatusGroupBox;
        protected System.Windows.Forms.GroupBox HandlePlateGroupBox;
        protected System.Windows.Forms.Button EjectPlateButton;
        protected System.Windows.Forms.Button MovePlateInButton;
        protected System.Windows.Forms.GroupBox SidedoorGroupBox;
        protected System.Windows.Forms.Button CloseSidedoorButton;
        protected System.Windows.Forms.Button OpenSidedoorButton;
        protected System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox BarcodeTextBox;
        protected System.Windows.Forms.Button TestBarcodeReaderButton;
        protected System.Windows.Forms.Label AIDeviceSerialNumberLabel;
        protected System.Windows.Forms.Label AIDeviceNameLabel;
        protected System.Windows.Forms.Label SamplerDeviceSerialNumberLabel;
        protected System.Windows.Forms.Label SamplerDeviceNameLabel;
        protected System.Windows.Forms.GroupBox groupBox2;
        protected System.Windows.Forms.TextBox mStatusTextBox;
        protected System.Windows.Forms.Button ResetButton;
        private CheckBox AdjustBarcodeButton;
        private Panel panel1;
        private PictureBox DevicePicture;
		#endregion

		public AutomationInterfaceTestUI()
		{
			InitializeComponent();
		}

		#region Implementation
		/// <summary>
		/// Shows a status text coloured by its CommandStatus. Calls made after disposal, or before
		/// the window handle exists, are dropped silently.
		/// </summary>
		protected void SetStatus(string text, CommandStatus status)
		{
			if (IsDisposed || !IsHandleCreated)
			{
				// ignore index calls if the dialog has been disposed or the handle has been destroyed.
			}
			else
				if (mStatusTextBox.InvokeRequired)
					{
						// Invoke blocks until the UI thread has run the nested SetStatus call, so
						// the status is set before this call returns.
						this.Invoke(new SetStatusDelegate(SetStatus), new object[] { text, status });
					}
					else
					{
						// The default branch paints white only for a value outside the four named
						// statuses.
						switch (status)
						{
							case CommandStatus.Ready :
								mStatusTextBox.Text = text;
								mStatusTextBox.BackColor = Color.Lime;
								break;
							case CommandStatus.Processing :
								mStatusTextBox.Text = text;
								mStatusTextBox.BackColor = Color.Yellow;
								break;
							case CommandStatus.Error :
								mStatusTextBox.Text = text;
								mStatusTextBox.BackColor = Color.Red;
								break;
							case CommandStatus.Timeout :
								mStatusTextBox.Text = text;
								mStatusTextBox.BackColor = Color.Red;
								break;
							default :
								mStatusTextBox.Text = text;
								mStatusTextBox.BackColor = Color.White;
								break;
						}
						// The handlers set Processing and then send the command in the same
						// handler, so the repaint is forced here and does not wait for the message
						// loop.
						mStatusTextBox.Refresh();
						this.Refresh();
					}
		}

		/// <summary>
		/// Puts text into the repaired format string; for example, a format of "Moving {0}" with
		/// the text "plate" shows "Moving plate".
		/// </summary>
		protected void SetStatus(string text, string format, CommandStatus status)
		{
			SetStatus(string.Format(CultureInfo.CurrentUICulture, FormatString.Repair(format), text), status);
		}

		/// <summary>
		/// Disables all buttons. Enables them later after processing of he command has been done.
		/// </summary>
		protected virtual void DisableButtons()
		{
			// Only Button controls placed directly inside a GroupBox on the form are disabled. The
			// AdjustBarcodeButton CheckBox is not a Button, so it is left as it is.
			Cursor.Current = Cursors.WaitCursor;
            foreach (Control c in Controls)
            {
                GroupBox gb = c as GroupBox;
                if (null == gb)
                    continue;

                foreach (Control c2 in gb.Controls)
                {
                    Button b = c2 as Button;
                    if (null != b)
                        b.Enabled = false;
                }
            }
        }

		/// <summary>
		/// Enables all buttons that where disabled by DisableButtons()
		/// </summary>
		protected virtual void EnableButtons()
		{
			// A reply of "1" enables Eject and disables Move-in. A rejected query or any other
			// reply does the reverse. The door query below follows the same rule for Close and
			// Open.
			LCReplyData reply = base.Instrument.SendCommand(sampler, "MAMI:PLTE?");
			EjectPlateButton.Enabled = reply.IsAcceptedCommand && ("1" == reply.Reply);
			MovePlateInButton.Enabled = !EjectPlateButton.Enabled;

			reply = base.Instrument.SendCommand(sampler, "MAMI:DOOR?");
			CloseSidedoorButton.Enabled = reply.IsAcceptedCommand && ("1" == reply.Reply);
			OpenSidedoorButton.Enabled = !CloseSidedoorButton.Enabled;

            // These three are enabled unconditionally whatever the sampler reports.
            TestBarcodeReaderButton.Enabled = true;
            AdjustBarcodeButton.Enabled = true;
            ResetButton.Enabled = true;

			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Checks if the last command sent ended with an error code.
		/// </summary>
		/// <returns>true if there was an error, false if not</returns>
		protected bool CheckError(bool clearError)
		{
			// The module under test is checked first, and the sampler only if that shows no error.
			// If the first module has no state machines, error stays true and the sampler is not
			// checked. A missing state machine for the sampler leaves the result false.
			LC1100CommonStateMachines stm = Instrument.GetCommonStateMachines(ModuleUnderTest);

			bool error = true;
			if (null != stm)
			{
				error = stm.ErrorSTM == LC1100ErrorSTM.Error;
			}
			if (!error)
			{
				stm = Instrument.GetCommonStateMachines(sampler);
				if (null != stm)
				{
					error = stm.ErrorSTM == LC1100ErrorSTM.Error;
				}
			}

			// With clearError set, a detected error sends CLER to both modules, not just the one
			// that reported it.
			if (error & clearError)
			{
				base.Instrument.SendCommand(ModuleUnderTest, "CLER");
				base.Instrument.SendCommand(sampler, "CLER");
			}

			return error;
		}

		/// <summary>
		/// The Button or CheckBox text becomes the Processing status text; any other sender gives
		/// an empty string.
		/// </summary>
		private string GetSenderStatusText(object sender)
		{
			Button btn = sender as Button;
			if (null != btn)
				return btn.Text;
			else
			{
				CheckBox chk = sender as CheckBox;
				if (null != chk)
					return chk.Text;

				return "";
			}
		}

		/// <summary>
		/// Executes simple commands that wait for events as a response (eject plate, open side door etc)
		/// </summary>
		/// <param name="command"></param>
		/// <param name="timeout"></param>
		/// <param name="eventCodes"></param>
		/// <returns></returns>
		private LCReplyData ExecuteCommandWithEvent(object sender, string command, int timeout, string[] eventCodes)
		{
			// A rejected command shows its localized description as an error. An accepted reply
			// with no AdditionalLabDeviceData means no listed event arrived in time and is shown
			// as a timeout. Buttons are re-enabled from the queried state in every case.
			DisableButtons();
			SetStatus(GetSenderStatusText(sender), CommandStatus.Processing);

			LCReplyData reply = base.Instrument.SendAndWaitForEvent(sampler,
				command,
				timeout,
				false,
				eventCodes);

			if (!reply.IsAcceptedCommand)
			{
				SetStatus(reply.CodeDescriptionLocalized, CommandStatus.Error);
			}
			else
			{
				// any event found?

				if (null != reply.AdditionalLabDeviceData)
				{
					SetStatus(Strings.StatusReady, CommandStatus.Ready);
				}
				else
				{
					SetStatus(Strings.StatusTimeout, CommandStatus.Timeout);
				}
			}
			
			EnableButtons();

			return reply;
		}

		/// <summary>
		/// Executes simple commands
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		private LCReplyData ExecuteCommandWithoutEvent(object sender, string command)
		{
			// Same flow as ExecuteCommandWithEvent, but an accepted reply alone means Ready.
			DisableButtons();
			SetStatus(GetSenderStatusText(sender), CommandStatus.Processing);

			LCReplyData reply = base.Instrument.SendCommand(sampler, command);

			if (!reply.IsAcceptedCommand)
			{
				SetStatus(reply.CodeDescriptionLocalized, CommandStatus.Error);
			}
			else
			{
				SetStatus(Strings.StatusReady, CommandStatus.Ready);
			}
			
			EnableButtons();

			return reply;
		}

		/// <summary>
		/// Asks each module for OPT?. A module whose accepted reply contains "AI" is then asked
		/// MAMI:SER?, and the first one whose reply contains AISerialNumber is returned. Both
		/// checks are substring tests. Null is returned if no module matches.
		/// </summary>
		private LC1100Module GetSampler(string AISerialNumber)
		{
			// note we are in simulation so we iterate the AI simulation chain.
			// simply returning the first sampler module would be more elegant, but then also
			// autosampler modules of LC1200 Systems will be addressed as our 'sampler'.
			foreach (LC1100Module mod in Instrument.Modules)
			{
				LCReplyData reply = Instrument.SendCommand(mod, "OPT?");
				if (reply.IsAcceptedCommand && reply.Reply.Contains("AI"))
				{
					// this module is configured as if it had an AI. Is its serial number the same?
					reply = Instrument.SendCommand(mod, "MAMI:SER?");
					if (reply.IsAcceptedCommand && reply.Reply.Contains(AISerialNumber))
					{
						return mod;
					}
				}
			}
			return null;
		}
		#endregion

		#region Form Event Handlers
		private void AutomationInterfaceTestUI_Load(object sender, System.EventArgs e)
		{
			// Teal pixels of the device image become transparent. If the image is not a Bitmap,
			// the picture is hidden instead.
			Bitmap bmp = DevicePicture.Image as Bitmap;
			if (null != bmp)
			{
				bmp.MakeTransparent(Color.Teal);
				DevicePicture.Image = bmp;
			}
			else
			{
				DevicePicture.Visible = false;
			}

            // With no matching sampler, the control is disabled and left without labels, and no
            // button state is queried.
            sampler = GetSampler(ModuleUnderTest.ModuleSerial);
            if (null == sampler)
            {
                Enabled = false;
                return;
            }

			// the AI has been found, disable all buttons for now.
			this.DisableButtons();

			// Enable only the buttons available because of current status of Mechanical Movements (MM) Switch Variables.
			this.EnableButtons();
			// The AI labels show the module under test, and the sampler labels below show the
			// module found by GetSampler.
			AIDeviceNameLabel.Text = string.Format(CultureInfo.CurrentUICulture, Strings.DeviceName,
				ModuleUnderTest.ModuleTypeOriginal,
				ModuleUnderTest.ModuleLongNameOriginalLocalized);
			AIDeviceSerialNumberLabel.Text = string.Format(CultureInfo.CurrentUICulture, Strings.DeviceSerialNumber,
				ModuleUnderTest.ModuleSerial);

			AIDeviceNameLabel.Visible = true;
			AIDeviceSerialNumberLabel.Visible = true;

			SamplerDeviceNameLabel.Text = string.Format(CultureInfo.CurrentUICulture, Strings.DeviceName,
				sampler.ModuleTypeOriginal,
				sampler.ModuleLongNameOriginalLocalized);
			SamplerDeviceSerialNumberLabel.Text = string.Format(CultureInfo.CurrentUICulture, Strings.DeviceSerialNumber,
				sampler.ModuleSerial);

			SamplerDeviceNameLabel.Visible = true;
			SamplerDeviceSerialNumberLabel.Visible = true;
		}

		private void MovePlateInButton_Click(object sender, System.EventArgs e)
		{
			// The plate and door handlers all wait up to 15000 for the same event code "4260";
			// they differ only in the command argument.
			ExecuteCommandWithEvent(sender, "MAMI:PLTE 1", 15000, new string[] { "4260" });
		}

		private void EjectPlateButton_Click(object sender, System.EventArgs e)
		{
			ExecuteCommandWithEvent(sender, "MAMI:PLTE 0", 15000, new string[] { "4260" });
		}

		private void OpenSidedoorButton_Click(object sender, System.EventArgs e)
		{
			ExecuteCommandWithEvent(sender, "MAMI:DOOR 1", 15000, new string[] { "4260" });
		}

		private void CloseSidedoorButton_Click(object sender, System.EventArgs e)
		{
			ExecuteCommandWithEvent(sender, "MAMI:DOOR 0", 15000, new string[] { "4260" });
		}

		private void TestBarcodeReaderButton_Click(object sender, System.EventArgs e)
		{
			// The barcode test runs only after the user confirms with OK. Unlike the other
			// commands, it does not disable the buttons or change the status.
			if (DialogResult.Cancel == Test.ShowMessageBox(
				Strings.MessageAIBarcodeTest,
				UIMessageDialog.Icons.NoticeIcon,
				UIMessageDialog.Buttons.OkCancel))
			{
				return;
			}

			Refresh();
			// Waits up to 45000 for event "4302". If no event arrives, the barcode box is cleared.
			// If the event arrives but the MAMI:BRCD? query is rejected, the box keeps its old
			// text.
			LCEventData e4302 = base.Instrument.WaitForEvent(sampler, 45000, true, new string[] { "4302" });
			if (e4302 != null)
			{
				// Barcode triggered. MAMI:BRCD? will clear the 'barcode triggered' event sent by LC 1100 to MCE.
				LCReplyData barcode = base.Instrument.SendCommand(sampler, "MAMI:BRCD?");
				if (barcode.IsAcceptedCommand)
					BarcodeTextBox.Text = barcode.Reply;
			}
			else
				BarcodeTextBox.Text = "";
		}

		private void ResetButton_Click(object sender, System.EventArgs e)
		{
			// A reset gets a much longer wait of 180000, and any one of the three listed events
			// ends it.
			ExecuteCommandWithEvent(sender, "RSET", 180000, new string[] { "0109", "4263", "4260" });
		}

		private void AdjustBarcodeButton_CheckedChanged(object sender, EventArgs e)
		{
			// Checking the box sends BTRG with "TEST1" and unchecking it sends "QUIT". The
			// returned reply is not used here; the status box and buttons are updated by
			// ExecuteCommandWithoutEvent.
			if (AdjustBarcodeButton.Checked)
			{
				LCReplyData reply = ExecuteCommandWithoutEvent(sender, "MAMI:BTRG \"TEST1\"");
			}
			else
			{
				LCReplyData reply = ExecuteCommandWithoutEvent(sender, "MAMI:BTRG \"QUIT\"");
			}
		}
		#endregion

		private void AutomationInterfaceTestUI_BackColorChanged(object sender, EventArgs e)
		{
			// Reapplies the Teal transparency after the picture takes the new background colour,
			// in the same way as on load.
			DevicePicture.BackColor = BackColor;

			Bitmap bmp = DevicePicture.Image as Bitmap;
			if (null != bmp)
			{
				bmp.MakeTransparent(Color.Teal);
				DevicePicture.Image = bmp;
			}
			else
			{
				DevicePicture.Visible = false;
			}
		}
    }
}
