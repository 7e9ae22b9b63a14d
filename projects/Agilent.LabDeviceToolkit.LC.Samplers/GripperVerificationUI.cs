/*
 * Runs a Windows Forms panel for checking a sampler's gripper. The operator chooses a vial
 * position from a list built from the installed trays, then moves the gripper to it, picks the
 * vial and puts it back, each step done by instrument commands. Each button handler disables the
 * buttons, sends its commands and stops at the first reply that is not accepted. It then checks
 * the module error state, colours the status box and enables the buttons for the next ButtonState,
 * so the enabled buttons enforce the order of goto, pick and put. Modules whose type contains 7129
 * or 7157 (the mosquito case) get their own layout, event list and vial list, and a single
 * combined pick command. Module events hide or show an initialization panel and refill the list
 * through BeginInvoke, and releasing the UI sends the gripper home, returning a held vial first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Timers;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using UIMessageDialog = Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	public class GripperVerificationUI : LCCustomUIBase, ILdtVisualStyleSupport
	{
		protected SamplerUtilities mSamplerUtilities;
		/// <summary>
		/// Set by the device event handler for events of type EE, and dropped by GetLastError or by
		/// CheckError(true).
		/// </summary>
		private LCEventData mLastError = null;
		/// <summary>
		/// Holds the firmware vial number sent in TRAY and MOVV commands, not the number shown in
		/// the list; it is -1 when the selection is not a GripperVerificationComboboxItem.
		/// </summary>
		private int mCurrentVialNumber;
		/// <summary>
		/// Drives which buttons EnableControls turns on: Startup allows only goto,
		/// GripperPositionSet allows pick, and VialPicked allows put.
		/// </summary>
		protected enum ButtonState
		{
			Startup,
			GripperPositionSet,
			VialPicked
		};
		protected enum CommandStatus {Ready, Processing, Error};
		/// <summary>
		/// Passed to every SendAndWaitForEvent call; Initialize replaces it with a longer list for
		/// mosquito modules.
		/// </summary>
		private string[] defaultEventsToWaitFor = { "4016", "4001" };
		/// <summary>
		/// Guards ShowWarningMessage so that only one warning box is queued or open at a time.
		/// </summary>
		bool mIsDialogShown = false;
		private ButtonState mButtonState;
		/// <summary>
		/// Tray type that VerifyTray requires; it is changed only for mosquito modules, where 7157
		/// selects V18.
		/// </summary>
		private TrayType requiredTrayType = TrayType.V100;

		protected System.Windows.Forms.Button mPickVialButton;
		protected System.Windows.Forms.GroupBox mVialGroupBox;
		protected System.Windows.Forms.Button mPutVialButton;
		protected System.Windows.Forms.GroupBox mChangeNeedleGroupBox;
		protected System.Windows.Forms.Button mGotoSelPosButton;
		protected System.Windows.Forms.GroupBox mStatusGroupBox;
		protected System.Windows.Forms.TextBox mStatusTextBox;
		protected System.Windows.Forms.Button mResetButton;
		private System.Windows.Forms.ComboBox mVialComboBox;
		private System.Windows.Forms.ToolTip mStatusToolTip;
		private SamplerInitializeBox SamplerInitializeBox;
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Combo box entry that the ComboBox shows through ToString, while it carries the firmware
		/// vial number used in commands.
		/// </summary>
		internal class GripperVerificationComboboxItem
		{
			protected int vialNumber;
			protected int numberOfVialsInAColumn;
			protected int firmwareVialNumber;

			public int VialNumber
			{
				get { return vialNumber; }
			}
			public int FirmwareVialNumber
			{
				get { return firmwareVialNumber; }
			}
			/// <summary>
			/// With this constructor the firmware number equals the shown number, e.g. (55, 10)
			/// sends 55.
			/// </summary>
			public GripperVerificationComboboxItem(int vialNumber, int numberOfVialsInAColumn)
			{
				this.vialNumber = vialNumber;
				this.firmwareVialNumber = vialNumber;
				this.numberOfVialsInAColumn = numberOfVialsInAColumn;
			}
			public GripperVerificationComboboxItem(int vialNumber, int numberOfVialsInAColumn, int firmwareVialNumber)
			{
				this.vialNumber = vialNumber;
				this.firmwareVialNumber = firmwareVialNumber;
				this.numberOfVialsInAColumn = numberOfVialsInAColumn;
			}
			public override string ToString()
			{
				return string.Format(Strings.FormatGripperVerificationVialNumber, vialNumber);
			}
		}
		/// <summary>
		/// Mosquito entry whose text is the P-notation position computed from the shown number and
		/// the vials per column, while commands use the separate firmware number.
		/// </summary>
		internal class MosquitoGripperVerificationComboboxItem : GripperVerificationComboboxItem
		{
			public MosquitoGripperVerificationComboboxItem(int vialNumber, int numberOfVialsInAColumn, int firmwareVialNumber)
				: base(vialNumber, numberOfVialsInAColumn, firmwareVialNumber) { }
			public override string ToString()
			{
				return TrayInformation.GetVialNumberInPNotation(this.VialNumber, this.numberOfVialsInAColumn);
			}
		}

		/// <summary>
		/// Parameterless constructor for the designer; it leaves Test unset, so Initialize must
		/// still be called before the buttons can talk to a module.
		/// </summary>
		public GripperVerificationUI()
		{
			InitializeComponent();

			this.mSamplerUtilities = new SamplerUtilities();
			mButtonState = ButtonState.Startup;
			mIsDialogShown = false;
		}

		/// <summary>
		/// InitControl selects the first of the designer's resource items before Initialize clears
		/// and refills the list.
		/// </summary>
		public GripperVerificationUI(LCBase test)
		{
			InitializeComponent();
			InitControl();
			Initialize(test);
		}

		/// <summary>
		/// Runs once: a second call returns at once because Test is already set. If the base call
		/// leaves Test null, the panel shows an internal error and disables itself.
		/// </summary>
		public override void Initialize(LCBase test)
		{
			if (Test != null)
				return;

			base.Initialize(test);
			if (Test == null)
			{
				this.mSamplerUtilities = new SamplerUtilities();
				this.SetStatus(Strings.StatusInternalError, CommandStatus.Error);
				this.Enabled = false;
				return;
			}

			// Buttons are reset to the Startup pattern before the vial list is filled, so nothing
			// can be pressed until a valid entry is selected.
			DisableControls();
			EnableControls(ButtonState.Startup);
			this.mSamplerUtilities = new SamplerUtilities(this.Test);
			mVialComboBox.Items.Clear();
			// If mosquito
			if (this.ModuleUnderTest.ModuleType.Contains("7129") || this.ModuleUnderTest.ModuleType.Contains("7157"))
			{
				requiredTrayType = this.ModuleUnderTest.ModuleType.Contains("7157") ? TrayType.V18 : requiredTrayType;
				//Amend some elements for use on mosquito sampler.
				this.mChangeNeedleGroupBox.Height = 66;
				this.mGotoSelPosButton.Visible = false;
				this.mVialGroupBox.Top = this.mChangeNeedleGroupBox.Bottom + 5;
				this.mVialGroupBox.Height = 66;
				this.mPickVialButton.Text = Strings.GripperVerificationPickAndPutVial;
				this.mPutVialButton.Visible = false;
				this.mStatusGroupBox.Top = this.mVialGroupBox.Bottom + 5;
				defaultEventsToWaitFor = new string[] { "34016", "34001", "34215", "00102" };
				MosquitoFillComboBox();
			}
			else
			{
				FillComboBox();
			}

			// The first status reflects the module's current error state rather than assuming it
			// is ready.
			if (CheckError(false))
			{
				SetStatus(Strings.StatusError, CommandStatus.Error);
			}
			else
			{
				SetStatus(Strings.StatusReady, CommandStatus.Ready);
			}
		}

		/// <summary>
		/// Returns false while no module is attached.
		/// </summary>
		protected bool IsMosquito()
		{
			if (this.ModuleUnderTest == null) return false;

			// Check if mosquito control
			return (this.ModuleUnderTest.ModuleType.Contains("7129") || this.ModuleUnderTest.ModuleType.Contains("7157"));
		}

		protected void InitControl()
		{
			this.mVialComboBox.SelectedIndex = 0;
			mCurrentVialNumber = 1;
		}
		/// <summary>
		/// Marshals itself to the UI thread with Invoke, since device events may call it from
		/// elsewhere.
		/// </summary>
		protected void MosquitoFillComboBox()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new System.Windows.Forms.MethodInvoker(MosquitoFillComboBox));
				return;
			}

			// Clearing the selection first fires SelectedIndexChanged, which resets
			// mCurrentVialNumber to -1 before the items go.
			mVialComboBox.SelectedIndex = -1;
			mVialComboBox.Items.Clear();
			// The first tray offers positions 1 to 100 and the second 101 to 200; e.g. a V66 in
			// the second tray shows 139 and sends firmware number 102004006.
			if (mSamplerUtilities.GetTrayTypes(out TrayType firstTray, out TrayType secondTray))
			{
				switch (firstTray)
				{
					case TrayType.V18:
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(1, 6, 101001001));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(6, 6, 101001006));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(10, 6, 101002004));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(13, 6, 101003001));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(18, 6, 101003006));
						break;
					case TrayType.V50L:
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(1, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(10, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(26, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(41, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(50, 10));
						break;
					case TrayType.V66:
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(1, 11, 101001001));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(11, 11, 101001011));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(39, 11, 101004006));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(56, 11, 101006001));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(66, 11, 101006011));
						break;
					case TrayType.V100:
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(1, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(10, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(55, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(81, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(91, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(100, 10));
						break;
				}

				switch (secondTray)
				{
					case TrayType.V18:
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(101, 6, 102001001));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(106, 6, 102001006));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(110, 6, 102002004));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(113, 6, 102003001));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(118, 6, 102003006));
						break;

					case TrayType.V50R:
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(51, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(60, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(76, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(91, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(100, 10));
						break;
					case TrayType.V66:
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(101, 11, 102001001));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(111, 11, 102001011));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(139, 11, 102004006));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(156, 11, 102006001));
						mVialComboBox.Items.Add(new MosquitoGripperVerificationComboboxItem(166, 11, 102006011));
						break;
				}
			}
			// Checked outside the if, on whatever GetTrayTypes put in its out parameters; the
			// warning appears only when both trays report NoTray.
			if (firstTray == TrayType.NoTray && secondTray == TrayType.NoTray)
			{
				this.ShowWarningMessage(Strings.MessageWrongTrayForGripperVerification18or50or66VialsTray);
			}
		}
		/// <summary>
		/// Fills the list only for a V100 first tray; any other tray leaves it empty, and a warning
		/// appears only for NoTray.
		/// </summary>
		protected void FillComboBox()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new System.Windows.Forms.MethodInvoker(FillComboBox));
				return;
			}

			mVialComboBox.SelectedIndex = -1;
			mVialComboBox.Items.Clear();

			if (mSamplerUtilities.GetTrayTypes(out TrayType firstTray, out TrayType _))
			{
				switch (firstTray)
				{
					case TrayType.V100:
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(1, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(10, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(55, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(81, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(91, 10));
						mVialComboBox.Items.Add(new GripperVerificationComboboxItem(100, 10));
						break;
				}
			}

			if (firstTray == TrayType.NoTray)
			{
				this.ShowWarningMessage(Strings.MessageWrongTrayForGripperVerification);
			}
		}

		/// <summary>
		/// Posts the box with BeginInvoke so the caller does not wait on it. Without a window
		/// handle, or with a box already pending, the request is dropped. Exceptions from the box
		/// are swallowed and the flag is cleared once it closes.
		/// </summary>
		protected void ShowWarningMessage(string text)
		{
			if (!mIsDialogShown && IsHandleCreated && !IsDisposed)
			{
				mIsDialogShown = true;
				this.BeginInvoke(new MethodInvoker(delegate ()
				{
					try
					{
						MessageBox.Show(this, text, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					catch { }
					mIsDialogShown = false;
				}));
			}
		}

		/// <summary>
		/// Disables every Button that sits directly inside a GroupBox of this control and shows the
		/// wait cursor until EnableControls restores it.
		/// </summary>
		protected virtual void DisableControls()
		{
			Cursor.Current = Cursors.WaitCursor;

			foreach (Control ctrl in base.Controls)
			{
				if (!(ctrl is GroupBox gBox))
					continue;
				foreach (Control grpCtrl in gBox.Controls)
					if (grpCtrl is Button b) b.Enabled = false;
			}
			// The only time we want the mVialComboBox to be disabled is on a tabletop. On the Mosquito we need this to be accessible at all times
			bool mosquitoStack = this.ModuleUnderTest != null
				&& (this.ModuleUnderTest.ModuleType.Contains("7129") || this.ModuleUnderTest.ModuleType.Contains("7157"));
			// mGotoSelPosButton is inside a group box, so the loop above has just disabled it; on
			// non-mosquito modules this leaves the list disabled.
			mVialComboBox.Enabled = mosquitoStack || mGotoSelPosButton.Enabled;
		}

		/// <summary>
		/// Records the new state and enables buttons for it. For example, Startup on a non-mosquito
		/// module with entry 2 selected enables goto and reset but not pick or put.
		/// </summary>
		protected virtual void EnableControls(ButtonState buttonState)
		{
			mButtonState = buttonState;

			// show actuals on gripper control and update type
			ShowDeviceActualsAndType();
			bool mosquitoStack = this.ModuleUnderTest != null && (this.ModuleUnderTest.ModuleType.Contains("7129") || this.ModuleUnderTest.ModuleType.Contains("7157"));

			switch (buttonState)
			{
				case ButtonState.Startup:
					mGotoSelPosButton.Enabled = !(-1 == mVialComboBox.SelectedIndex);
					mPickVialButton.Enabled = mosquitoStack ? mVialComboBox.SelectedIndex > -1 : false;
					mPutVialButton.Enabled = false;
					mResetButton.Enabled = true;
					break;
				case ButtonState.GripperPositionSet:
					mGotoSelPosButton.Enabled = true;
					mPickVialButton.Enabled = true;
					mPutVialButton.Enabled = false;
					mResetButton.Enabled = true;
					break;
				case ButtonState.VialPicked:
					mGotoSelPosButton.Enabled = mosquitoStack ? mVialComboBox.SelectedIndex > -1 : false;
					mPickVialButton.Enabled = mosquitoStack ? mVialComboBox.SelectedIndex > -1 : false;
					mPutVialButton.Enabled = true;
					mResetButton.Enabled = true;
					break;
			}
			// Overrides the list state set above: in VialPicked on a non-mosquito module goto is
			// off, so the list stays locked while a vial is held unless nothing is selected.
			mVialComboBox.Enabled = mGotoSelPosButton.Enabled || -1 == mVialComboBox.SelectedIndex;
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Does nothing unless Test, the module and Test.Instrument are all present, and queries
		/// the module only when its type contains neither G7129 nor G7157.
		/// </summary>
		protected virtual void ShowDeviceActualsAndType()
		{
			if (Test == null || ModuleUnderTest == null || Test.Instrument == null) return;
			if (!ModuleUnderTest.ModuleType.Contains("G7129") && !ModuleUnderTest.ModuleType.Contains("G7157"))
			{
				LCReplyData tplye = Instrument.SendCommand(ModuleUnderTest, "MONA:NMV?");
				if (tplye.IsAcceptedCommand)
				{
					string [] Pos = tplye.Reply.Split(',');
				}
			}
		}

		/// <summary>
		/// Colour codes the status: lime ready, yellow processing, red error, and white for any
		/// other value.
		/// </summary>
		protected void SetStatus(string text, CommandStatus status)
		{
			mStatusTextBox.Text = text;

			switch (status)
			{
				case CommandStatus.Ready:
					mStatusTextBox.BackColor = Color.Lime;
					break;
				case CommandStatus.Processing:
					mStatusTextBox.BackColor = Color.Yellow;
					break;
				case CommandStatus.Error:
					mStatusTextBox.BackColor = Color.Red;
					break;
				default:
					mStatusTextBox.BackColor = Color.White;
					break;
			}
			// Refresh repaints at once instead of waiting for the message loop, so the status
			// shows while the handler that set it is still running.
			mStatusTextBox.Refresh();
		}
		/// <summary>
		/// Returns true when the module's error state machine is not NoError; without state
		/// machines it returns false. With clearError it also sends CLER and drops mLastError.
		/// </summary>
		protected bool CheckError(bool clearError)
		{
			LC1100CommonStateMachines lCStateMachines = Instrument.GetCommonStateMachines(ModuleUnderTest);

			bool normalEmpty = true;
			if (lCStateMachines != null)
			{
				LC1100ErrorSTM lcErrorSTM = lCStateMachines.ErrorSTM;
				normalEmpty = lcErrorSTM == LC1100ErrorSTM.NoError;
				if (!normalEmpty && clearError)
				{
					Instrument.SendCommand(ModuleUnderTest, "CLER");
					mLastError = null;
				}
			}
			return !normalEmpty;
		}
		/// <summary>
		/// Mosquito modules always pass. Otherwise the required tray must be installed, and the
		/// warning text depends on which tray type was required.
		/// </summary>
		protected bool VerifyTray(bool showMessage)
		{
			if (IsMosquito())
				return true;
			bool trayInstalled = mSamplerUtilities.IsTrayInstalled(new TrayType[] { requiredTrayType });

			if (!trayInstalled && showMessage)
			{
				switch (requiredTrayType)
				{
					case TrayType.V100:
						Test.ShowMessageBox(Strings.MessageWrongTrayForGripperVerification, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
						break;
					case TrayType.V66:
						Test.ShowMessageBox(Strings.MessageWrongTrayForGripperVerification66VialsTray, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);

						break;
					case TrayType.V18:
						Test.ShowMessageBox(Strings.MessageWrongTrayForGripperVerification18or66VialsTray, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);

						break;
					default:
						Test.ShowMessageBox(Strings.MessageWrongTray, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
						break;
				}
			}
			return trayInstalled;
		}

		/// <summary>
		/// Hands back the stored error once; a second call returns null until another EE event
		/// arrives.
		/// </summary>
		protected LCEventData GetLastError()
		{
			LCEventData tmp = mLastError;
			mLastError = null;
			return tmp;
		}

		/// <summary>
		/// Only ReplyAccepted counts as success; any other reply type is treated as failure.
		/// </summary>
		protected bool CommandSucceeded(LCReplyData reply)
		{
			return reply.Type == LCReplyData.ReplyType.ReplyAccepted;
		}

		/// <summary>
		/// Sends CLER and RSET in one command, then returns the buttons to Startup whether or not
		/// it succeeded.
		/// </summary>
		private void mResetButton_Click(object sender, EventArgs e)
		{
			DisableControls();
			SetStatus(Strings.StatusInProgress, CommandStatus.Processing);
			LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "CLER;RSET");
			if (!CommandSucceeded(reply))
			{
				SetStatus(reply.CodeDescription, CommandStatus.Error);
			}
			else
			{
				if (CheckError(false))
				{
					SetStatus(Strings.StatusError, CommandStatus.Error);
				}
				else
				{
					SetStatus(Strings.StatusReady, CommandStatus.Ready);
				}
			}
			EnableControls(ButtonState.Startup);

		}

		private void GripperVerificationUI_Load(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Starts from an accepted reply so the chain below runs even when no vial is held; each
		/// later step runs only if the one before it succeeded.
		/// </summary>
		public void MoveGripperToHomePosition()
		{
			DisableControls();
			mVialGroupBox.Text = Strings.Vial;
			LCReplyData reply = new LCReplyData();
			reply.Type = LCReplyData.ReplyType.ReplyAccepted;

			SetStatus(Strings.StatusInProgress, CommandStatus.Processing);

			// if mosquito tray
			if (ModuleUnderTest.ModuleType.Contains("7129") || ModuleUnderTest.ModuleType.Contains("7157"))
			{
				// Mosquito modules need a single HOME command instead of the tray sequence.
				reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "HOME", 15000, false, defaultEventsToWaitFor);
			}
			else
			{
				// A held vial is put back first, so the gripper does not travel home carrying it.
				if (ButtonState.VialPicked == mButtonState)
				{
					//put vial back
					reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:PUT " + mCurrentVialNumber.ToString(), 15000, true, defaultEventsToWaitFor);
				}

				if (CommandSucceeded(reply))
				{
					//gripper go home
					reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:MOVG 1500", 15000, true, defaultEventsToWaitFor);
				}

				if (CommandSucceeded(reply))
				{
					//seal gripper goto sealing position
					reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:HOME", 15000, true, defaultEventsToWaitFor);
					if (CommandSucceeded(reply))
					{
						//backup gripper a little
						reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:MOVG -10", 15000, true, defaultEventsToWaitFor);
					}
				}
			}
			// The first failing reply's description is shown; otherwise the error state machine
			// decides between error and ready, and the buttons return to Startup either way.
			if (!CommandSucceeded(reply))
			{
				SetStatus(reply.CodeDescription, CommandStatus.Error);
			}
			else
			{
				if (CheckError(false))
				{
					SetStatus(Strings.StatusError, CommandStatus.Error);
				}
				else
				{
					SetStatus(Strings.StatusReady, CommandStatus.Ready);
				}
			}
			EnableControls(ButtonState.Startup);
		}

		/// <summary>
		/// Buttons are re-evaluated for the current state before the vial number is taken. The
		/// designer's resource strings are not combo items, so selecting one gives -1.
		/// </summary>
		private void mVialComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableControls(mButtonState);
			if (mVialComboBox.SelectedItem is GripperVerificationComboboxItem)
				mCurrentVialNumber = ((GripperVerificationComboboxItem)mVialComboBox.SelectedItem).FirmwareVialNumber;
			else
				mCurrentVialNumber = -1;
		}

		/// <summary>
		/// The button is hidden on mosquito, and this guard also ignores any click that still gets
		/// through.
		/// </summary>
		private void mGotoSelPosButton_Click(object sender, EventArgs e)
		{
			// if mosquito, then disabled
			if (ModuleUnderTest.ModuleType.Contains("7129") || ModuleUnderTest.ModuleType.Contains("7157"))
			{
				return;
			}

			if (!VerifyTray(true))
				return;

			DisableControls();

			mVialGroupBox.Text = Strings.Vial;

			SetStatus(Strings.StatusInProgress, CommandStatus.Processing);
			//tray:up
			LCReplyData reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:MOVG 1500", 15000, true, defaultEventsToWaitFor);
			if (CommandSucceeded(reply))
			{
				//tray:right 0
				reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:MOVZ 0", 15000, true, defaultEventsToWaitFor);
				if (CommandSucceeded(reply))
				{
					//tray:change vialnumber 
					reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:MOVE " + mCurrentVialNumber.ToString(), 15000, true, defaultEventsToWaitFor);
					if (CommandSucceeded(reply))
					{
						//tray:down
						mVialGroupBox.Text = string.Format(CultureInfo.CurrentUICulture, Strings.FormatGripperVerificationVialNumber, mCurrentVialNumber);
						reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:MOVZ 12000", 15000, true, defaultEventsToWaitFor);
						if (CommandSucceeded(reply))
						{
							//send the gripper out a bit after it is in final position
							reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:MOVG -10", 15000, true, defaultEventsToWaitFor);
						}
					}
				}
			}
			// Only a fully successful, error-free sequence unlocks the pick button through
			// GripperPositionSet; anything else returns to Startup.
			if (!CommandSucceeded(reply))
			{
				SetStatus(reply.CodeDescription, CommandStatus.Error);
				EnableControls(ButtonState.Startup);
			}
			else
			{
				if (CheckError(false))
				{
					SetStatus(Strings.StatusError, CommandStatus.Error);
					EnableControls(ButtonState.Startup);
				}
				else
				{
					SetStatus(Strings.StatusReady, CommandStatus.Ready);
					EnableControls(ButtonState.GripperPositionSet);
				}
			}
		}


		private void mPickVialButton_Click(object sender, EventArgs e)
		{
			if (!VerifyTray(true))
				return;

			DisableControls();

			// Pending module errors are cleared first, so CheckError below reflects only this
			// pick.
			ClearDeviceError();

			SetStatus(Strings.StatusInProgress, CommandStatus.Processing);
			LCReplyData reply;
			if (ModuleUnderTest.ModuleType.Contains("7129") || ModuleUnderTest.ModuleType.Contains("7157"))
			{
				//mosquito:vialpick
				if (mVialComboBox.SelectedItem is MosquitoGripperVerificationComboboxItem)
				{
					mVialGroupBox.Text = string.Format(CultureInfo.CurrentUICulture, Strings.FormatGripperVerificationVialNumber, mVialComboBox.Text);
				}
				else
				{
					mVialGroupBox.Text = mVialComboBox.Text;
				}
				// MOVV gets the firmware number twice, e.g. 101001006 gives "MOVV
				// 101001006,101001006", formatted with the invariant culture.
				reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, string.Format(CultureInfo.InvariantCulture, "MOVV {0},{0}", mCurrentVialNumber), 15000, false, defaultEventsToWaitFor);
			}
			else
			{
				reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:PICK " + mCurrentVialNumber.ToString(), 15000, true, defaultEventsToWaitFor);
			}

			// On failure the state stays GripperPositionSet so the pick can be retried; on success
			// VialPicked enables put.
			if (!CommandSucceeded(reply))
			{
				SetStatus(reply.CodeDescription, CommandStatus.Error);
				EnableControls(ButtonState.GripperPositionSet);
			}
			else
			{
				if (CheckError(false))
				{
					SetStatus(Strings.StatusError, CommandStatus.Error);
					EnableControls(ButtonState.GripperPositionSet);
				}
				else
				{
					SetStatus(Strings.StatusReady, CommandStatus.Ready);
					EnableControls(ButtonState.VialPicked);
				}
			}

		}

		/// <summary>
		/// Put is hidden on mosquito, where the pick command does both steps.
		/// </summary>
		private void mPutVialButton_Click(object sender, EventArgs e)
		{
			//mosquito is disabled
			if (ModuleUnderTest.ModuleType.Contains("7129") || ModuleUnderTest.ModuleType.Contains("7157"))
			{
				return;
			}

			if (!VerifyTray(true))
				return;

			DisableControls();

			ClearDeviceError();

			SetStatus(Strings.StatusInProgress, CommandStatus.Processing);
			LCReplyData reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:PUT " + mCurrentVialNumber.ToString(), 15000, true, defaultEventsToWaitFor);
			// On failure the state stays VialPicked so the put can be retried; on success
			// GripperPositionSet allows another pick.
			if (!CommandSucceeded(reply))
			{
				SetStatus(reply.CodeDescription, CommandStatus.Error);
				EnableControls(ButtonState.VialPicked);
			}
			else
			{
				if (CheckError(false))
				{
					SetStatus(Strings.StatusError, CommandStatus.Error);
					EnableControls(ButtonState.VialPicked);
				}
				else
				{
					SetStatus(Strings.StatusReady, CommandStatus.Ready);
					EnableControls(ButtonState.GripperPositionSet);
				}
			}
		}

		private void GripperVerificationUI_Leave(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The initialization check runs only when the required tray is present, and no warning box
		/// is shown here.
		/// </summary>
		private void GripperVerificationUI_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				this.Refresh();
				if (VerifyTray(false))
				{
					CheckIfSamplerIsInitializing();
				}
			}
		}

		private void mStatusTextBox_TextChanged(object sender, EventArgs e)
		{
			// The tooltip mirrors the status so long messages can still be read in full.
			mStatusToolTip.SetToolTip(this.mStatusTextBox, this.mStatusTextBox.Text);
		}

		/// <summary>
		/// Homes the gripper when the UI is released, but only with the required tray in place.
		/// </summary>
		private void GripperVerificationUI_UIReleasing(object sender, EventArgs e)
		{
			if (VerifyTray(false))
			{
				MoveGripperToHomePosition();
			}
		}

		/// <summary>
		/// Active and Visible change together; the z-order keeps a shown panel above the other
		/// controls.
		/// </summary>
		protected void SetProgressPanelVisible(bool bVisible)
		{
			this.SamplerInitializeBox.Active = bVisible;
			this.SamplerInitializeBox.Visible = bVisible;

			this.Refresh();
			if (this.SamplerInitializeBox.Visible)
			{
				this.SamplerInitializeBox.BringToFront();
				this.SamplerInitializeBox.Refresh();
			}
			else
			{
				this.SamplerInitializeBox.SendToBack();
			}
		}

		/// <summary>
		/// Prefers the SamplerInit state machine: when it exists, only its code decides and no
		/// command is sent. Otherwise the not-ready bitmask is read, e.g. a reply of 264 has bit
		/// 256 set and shows the panel, while 8 hides it.
		/// </summary>
		protected bool CheckIfSamplerIsInitializing()
		{
			LCEventData totalRunTimeStm = Instrument.LookupStateMachine(ModuleUnderTest, "SamplerInit");
			if (totalRunTimeStm != null)
			{
				if (totalRunTimeStm.CodeNumber == 4022 || totalRunTimeStm.CodeNumber == 4600 || totalRunTimeStm.CodeNumber == 34022)
				{
					SetProgressPanelVisible(true);
					return true;
				}
				SetProgressPanelVisible(false);
				return false;
			}

			LCReplyData isNotReadyReply = Instrument.SendCommand(ModuleUnderTest, "ACT:NRDY?");

			if (isNotReadyReply != null)
			{
				// A reply of exactly 8192 is not parsed and leaves the panel hidden.
				if (isNotReadyReply.IsAcceptedCommand && "8192" != isNotReadyReply.Reply)
				{
					int isNotReady = Convert.ToInt32(isNotReadyReply.Reply);

					// 256 = Initializing Gripper
					if ((isNotReady & 256) == 256)
					{
						SetProgressPanelVisible(true);
						return true;
					}
				}
			}

			SetProgressPanelVisible(false);
			return false;
		}

		/// <summary>
		/// These wrappers give the calls the void, parameterless shape MethodInvoker needs for
		/// BeginInvoke.
		/// </summary>
		protected void CheckIfSamplerIsInitializingIgnoreReturn()
		{
			CheckIfSamplerIsInitializing();
		}

		private void SetProgressPanelVisibleToFalse()
		{
			SetProgressPanelVisible(false);
		}

		private void SetProgressPanelVisibleToTrue()
		{
			SetProgressPanelVisible(true);
		}

		/// <summary>
		/// All UI work here is posted with BeginInvoke. EE events are stored and hide the panel;
		/// the listed codes hide it and refill the list for their module family; code 109 and any
		/// unlisted code trigger a fresh initialization check.
		/// </summary>
		private void GripperVerificationUI_DeviceEventModuleUnderTest(object sender, ref LCEventData e)
		{
			bool checkIfSamplerIsInitializing = true;
			if (e.EventType == "EE")
			{
				mLastError = e;
				this.BeginInvoke(new MethodInvoker(SetProgressPanelVisibleToFalse));
				return;
			}
			switch (e.CodeNumber)
			{
				// mosquito
				case 34021:
				case 34120:
				case 34121:
					this.BeginInvoke(new MethodInvoker(delegate ()
					{
						SetProgressPanelVisibleToFalse();
						MosquitoFillComboBox();
					}));
					checkIfSamplerIsInitializing = false;
					break;
				// Normal
				case 4021:
				case 4263:
					this.BeginInvoke(new MethodInvoker(delegate ()
					{
						SetProgressPanelVisibleToFalse();
						FillComboBox();
					}));
					checkIfSamplerIsInitializing = false;
					break;
				case 109:
					break;
			}

			if (checkIfSamplerIsInitializing)
				this.BeginInvoke(new MethodInvoker(CheckIfSamplerIsInitializingIgnoreReturn));
		}

		/// <summary>
		/// Pending module errors are cleared when the UI is initialized.
		/// </summary>
		private void GripperVerificationUI_UIInitialized(object sender, EventArgs e)
		{
			this.ClearDeviceError();
		}

		/// <summary>
		/// Does nothing until both the instrument and the module are set.
		/// </summary>
		private void ClearDeviceError()
		{
			if (this.Instrument != null && this.ModuleUnderTest != null)
				this.Instrument.SendCommand(this.ModuleUnderTest, "CLER");
		}
		#region ILdtVisualStyleSupport Members

		//Set the Visual Style of the GripperVerificationUI when it's loaded.
		public void ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			// After the style is applied, the status is refreshed from the module error state, but
			// only once a test is attached.
			base.ApplyVisualStyle(visualStyle);

			if (Test != null)
			{

				if (CheckError(false))
				{
					SetStatus(Strings.StatusError, CommandStatus.Error);
				}
				else
				{
					SetStatus(Strings.StatusReady, CommandStatus.Ready);
				}
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and wires up the handlers. The vial list starts with
		/// five resource strings, which Initialize replaces with tray-specific items.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GripperVerificationUI));
			this.mPickVialButton = new System.Windows.Forms.Button();
			this.mVialGroupBox = new System.Windows.Forms.GroupBox();
			this.mPutVialButton = new System.Windows.Forms.Button();
			this.mChangeNeedleGroupBox = new System.Windows.Forms.GroupBox();
			this.mVialComboBox = new System.Windows.Forms.ComboBox();
			this.mGotoSelPosButton = new System.Windows.Forms.Button();
			this.mStatusGroupBox = new System.Windows.Forms.GroupBox();
			this.mStatusTextBox = new System.Windows.Forms.TextBox();
			this.mResetButton = new System.Windows.Forms.Button();
			this.mStatusToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SamplerInitializeBox = new SamplerInitializeBox();
			this.mVialGroupBox.SuspendLayout();
			this.mChangeNeedleGroupBox.SuspendLayout();
			this.mStatusGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// mPickVialButton
			// 
			resources.ApplyResources(this.mPickVialButton, "mPickVialButton");
			this.mPickVialButton.Name = "mPickVialButton";
			this.mPickVialButton.UseVisualStyleBackColor = true;
			this.mPickVialButton.Click += new System.EventHandler(this.mPickVialButton_Click);
			// 
			// mVialGroupBox
			// 
			this.mVialGroupBox.Controls.Add(this.mPutVialButton);
			this.mVialGroupBox.Controls.Add(this.mPickVialButton);
			this.mVialGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.mVialGroupBox, "mVialGroupBox");
			this.mVialGroupBox.Name = "mVialGroupBox";
			this.mVialGroupBox.TabStop = false;
			// 
			// mPutVialButton
			// 
			resources.ApplyResources(this.mPutVialButton, "mPutVialButton");
			this.mPutVialButton.Name = "mPutVialButton";
			this.mPutVialButton.UseVisualStyleBackColor = true;
			this.mPutVialButton.Click += new System.EventHandler(this.mPutVialButton_Click);
			// 
			// mChangeNeedleGroupBox
			// 
			this.mChangeNeedleGroupBox.Controls.Add(this.mVialComboBox);
			this.mChangeNeedleGroupBox.Controls.Add(this.mGotoSelPosButton);
			this.mChangeNeedleGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
			resources.ApplyResources(this.mChangeNeedleGroupBox, "mChangeNeedleGroupBox");
			this.mChangeNeedleGroupBox.Name = "mChangeNeedleGroupBox";
			this.mChangeNeedleGroupBox.TabStop = false;
			// 
			// mVialComboBox
			// 
			this.mVialComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.mVialComboBox.FormattingEnabled = true;
			this.mVialComboBox.Items.AddRange(new object[] {
				resources.GetString("mVialComboBox.Items"),
				resources.GetString("mVialComboBox.Items1"),
				resources.GetString("mVialComboBox.Items2"),
				resources.GetString("mVialComboBox.Items3"),
				resources.GetString("mVialComboBox.Items4")});
			resources.ApplyResources(this.mVialComboBox, "mVialComboBox");
			this.mVialComboBox.Name = "mVialComboBox";
			this.mVialComboBox.SelectedIndexChanged += new System.EventHandler(this.mVialComboBox_SelectedIndexChanged);
			// 
			// mGotoSelPosButton
			// 
			resources.ApplyResources(this.mGotoSelPosButton, "mGotoSelPosButton");
			this.mGotoSelPosButton.Name = "mGotoSelPosButton";
			this.mGotoSelPosButton.UseVisualStyleBackColor = true;
			this.mGotoSelPosButton.Click += new System.EventHandler(this.mGotoSelPosButton_Click);
			// 
			// mStatusGroupBox
			// 
			this.mStatusGroupBox.Controls.Add(this.mStatusTextBox);
			this.mStatusGroupBox.Controls.Add(this.mResetButton);
			resources.ApplyResources(this.mStatusGroupBox, "mStatusGroupBox");
			this.mStatusGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
			this.mStatusGroupBox.Name = "mStatusGroupBox";
			this.mStatusGroupBox.TabStop = false;
			// 
			// mStatusTextBox
			// 
			this.mStatusTextBox.BackColor = System.Drawing.Color.White;
			this.mStatusTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
			resources.ApplyResources(this.mStatusTextBox, "mStatusTextBox");
			this.mStatusTextBox.Name = "mStatusTextBox";
			this.mStatusTextBox.ReadOnly = true;
			this.mStatusTextBox.TabStop = false;
			this.mStatusTextBox.TextChanged += new System.EventHandler(this.mStatusTextBox_TextChanged);
			// 
			// mResetButton
			// 
			resources.ApplyResources(this.mResetButton, "mResetButton");
			this.mResetButton.Name = "mResetButton";
			this.mResetButton.UseVisualStyleBackColor = true;
			this.mResetButton.Click += new System.EventHandler(this.mResetButton_Click);
			// 
			// SamplerInitializeBox
			// 
			this.SamplerInitializeBox.Active = false;
			resources.ApplyResources(this.SamplerInitializeBox, "SamplerInitializeBox");
			this.SamplerInitializeBox.Instrument = null;
			this.SamplerInitializeBox.ModuleUnderTest = null;
			this.SamplerInitializeBox.Name = "SamplerInitializeBox";
			this.SamplerInitializeBox.ProgressBarDockStyle = SamplerInitializeBox.PBDockStyle.Top;
			this.SamplerInitializeBox.ProgressBarHorizontalOffset = 30;
			this.SamplerInitializeBox.ProgressBarMaxWidth = 200;
			this.SamplerInitializeBox.ProgressBarVerticalOffset = 30;
			// 
			// GripperVerificationUI
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mStatusGroupBox);
			this.Controls.Add(this.mChangeNeedleGroupBox);
			this.Controls.Add(this.mVialGroupBox);
			this.Controls.Add(this.SamplerInitializeBox);
			this.Name = "GripperVerificationUI";
			this.Load += new System.EventHandler(this.GripperVerificationUI_Load);
			this.UIReleasing += new System.EventHandler(this.GripperVerificationUI_UIReleasing);
			this.VisibleChanged += new System.EventHandler(this.GripperVerificationUI_VisibleChanged);
			this.UIInitialized += new System.EventHandler(this.GripperVerificationUI_UIInitialized);
			this.Leave += new System.EventHandler(this.GripperVerificationUI_Leave);
			this.DeviceEventModuleUnderTest += new DeviceEventHandler(this.GripperVerificationUI_DeviceEventModuleUnderTest);
			this.mVialGroupBox.ResumeLayout(false);
			this.mChangeNeedleGroupBox.ResumeLayout(false);
			this.mStatusGroupBox.ResumeLayout(false);
			this.mStatusGroupBox.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
