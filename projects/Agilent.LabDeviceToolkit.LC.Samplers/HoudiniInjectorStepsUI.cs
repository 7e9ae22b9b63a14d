/*
 * Windows Forms test screen for driving a sampler step by step by hand. The screen creates a
 * HoudiniDevice when the UI is initialized and feeds device events back into the form. Most user
 * actions change the device's shared needle, palette or valve state, while draw, needle up, clear
 * error and plunger home call device methods directly. Every action and reply is written to the
 * log view and to a result table, and the result file is rewritten each time. Device events can
 * arrive on a polling thread, so the handlers marshal them onto the UI thread before touching
 * controls. houdiniDevice stays null until initialization, and closing is blocked while a draw
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UIControls2;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using System.Text.RegularExpressions;
using System.Threading;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	public class HoudiniInjectorStepsUI : HoudiniCustomUIBase, ITestClosing
	{
		#region Fields

		/// <summary>
		/// Null until GALSInjectorStepsUI_UIInitialized runs. The volume validator and the valve
		/// selection handler check for null because they can fire before that.
		/// </summary>
		private HoudiniDevice houdiniDevice;
		/// <summary>
		/// The constructor creates a placeholder here, which initialization replaces with the
		/// device's own container. Only that second instance is bound to the palette control and
		/// has a PropertyChanged subscription.
		/// </summary>
		private PaletteTrayContainer paletteContainer;
		/// <summary>
		/// Set to false only inside a PreventCanClose scope, which mDrawButton_Click opens around
		/// its draw calls. CanClose reads it to refuse closing while the scope is open.
		/// </summary>
		private bool canClose;
		/// <summary>
		/// Set by the volume ValidationDone handler when the entered volume exceeds the syringe
		/// volume. It is reset at the start of each validation and folded into the draw button's
		/// enable rule.
		/// </summary>
		private bool isInvalidVolume;

		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.GroupBox groupBox4;
		private SamplerPaletteTrayControl samplerPaletteControl1;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.Label label8;
		protected System.Windows.Forms.Label mDurationUnitLabel;
		protected System.Windows.Forms.Label mVolumeUnitLabel;
		private NumericTextBox volumeTextBox;
		private System.Windows.Forms.Label label6;
		private DeviceLogViewer logView;
		protected System.Windows.Forms.Button clearErrorButton;
		private LCStatusBox deviceStatusBox;
		private System.Windows.Forms.GroupBox needleGroupBox;
		private System.Windows.Forms.RadioButton needleNone;
		private System.Windows.Forms.RadioButton needle2;
		private System.Windows.Forms.RadioButton needle1;
		private System.Windows.Forms.GroupBox groupBox1;
		private NumericTextBox columnTextBox;
		private System.Windows.Forms.Label label5;
		private NumericTextBox rowTextBox;
		private System.Windows.Forms.Label label4;
		protected System.Windows.Forms.Button mNeedleUpButton;
		private System.Windows.Forms.GroupBox needleControlGroupBox;
		protected System.Windows.Forms.Button mSampleButton;
		protected System.Windows.Forms.Button mMoveButton;
		protected System.Windows.Forms.Button mSeatButton;
		private System.Windows.Forms.GroupBox valveGroupBox;
		protected System.Windows.Forms.Button plungerHomeButton;
		protected System.Windows.Forms.Button mDrawButton;
		private System.Windows.Forms.GroupBox statusGroupBox;
		private System.Windows.Forms.Label label1;
		private NumberComboBox speedComboBox;
		private NumberComboBox targetComboBox;
		private EnhancedComboBox valvePositionComboBox;
		private System.Windows.Forms.Label label2;
		private System.ComponentModel.IContainer components = null;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Wires up validation, value replacements and event handlers. Anything that needs the
		/// device is deferred to the UIInitialized handler, because no device exists yet at
		/// construction time.
		/// </summary>
		public HoudiniInjectorStepsUI()
		{
			InitializeComponent();


			//HSA-3984 - Houdini: Syringe volume tab number decimals
			Agilent.LabDeviceToolkit.UIControls2.Utilities.SetCorrectAutoScaleMode(this);

			// This replaces the en-US culture set by the designer, so users type numbers with
			// their own decimal separator.
			this.rowTextBox.Culture = CultureInfo.CurrentCulture;
			this.columnTextBox.Culture = CultureInfo.CurrentCulture;
			this.volumeTextBox.Culture = CultureInfo.CurrentCulture;

			this.isInvalidVolume = false;

			// The base range lets volumes from 0 to 32767. A syringe-specific upper limit is added
			// at validation time below.
			volumeTextBox.NumberRanges.Add(new NumericValue.Range(0.0, 32767.0, NumericValue.Range.RangeType.WhiteList));
			// This runs after the box's own range check. For a SampleManager device it also
			// rejects volumes above the syringe volume. For example, with a syringe volume of 100
			// and an entry of 150, the number is marked invalid, Draw is disabled and the message
			// is formatted with 100.
			volumeTextBox.ValidationDone += (sender2, e2) =>
			{
				this.isInvalidVolume = false;
				if (this.houdiniDevice != null && this.houdiniDevice.IsSampleManager)
				{
					double syringeVolume = this.houdiniDevice.GetSampleVolume();
					double volume = volumeTextBox.Number;

                    if (volume > syringeVolume)
					{
						this.isInvalidVolume = true;
						mDrawButton.Enabled = false;
						e2.IsValidNumber = false;
						e2.ErrorMessage = string.Format(Strings.FeedInjectorDrawVolumeTooBig, syringeVolume);
					}
				}
			};

			// The speed accepts 0 to 10000. The value -1 is shown as the localized "Maximum" text,
			// and mDrawButton_Click turns it into a duration-type switch.
			speedComboBox.NumberRanges.Clear();
			speedComboBox.NumberRanges.Add(new NumericValue.Range(0.0, 10000.0, NumericValue.Range.RangeType.WhiteList));
			speedComboBox.NumberReplacements.Add(new TextOrNumberReplacement(-1.0, Strings.Maximum, System.StringComparison.CurrentCultureIgnoreCase, TextOrNumberReplacementItemToShow.Text));

			this.houdiniDevice = null;

			// Declares that this screen produces a test result. The result block and its table are
			// created in the UIInitialized handler.
			HasTestResult = true;
			canClose = true;

			paletteContainer = new PaletteTrayContainer();

			// Device setup waits for this event because Instrument and ModuleUnderTest are not
			// used before it.
			this.UIInitialized += GALSInjectorStepsUI_UIInitialized;

			this.needleNone.Click += needleNone_Click;
			this.needle1.Click += needle1_Click;
			this.needle2.Click += needle2_Click;
			this.mNeedleUpButton.Click += mNeedleUpButton_Click;
			this.mSeatButton.Click += mSeatButton_Click;
			this.mMoveButton.Click += mMoveButton_Click;
			this.mSampleButton.Click += mSampleButton_Click;

			valvePositionComboBox.Items.Clear();
			// Acts only when the chosen item differs from the device's recorded position. An
			// enabled item is written to the device. A disabled item is shown but cannot be
			// chosen, so the selection snaps back to the real position and an informational entry
			// is logged.
			valvePositionComboBox.SelectedIndexChanged += (a, b) =>
			{
				if (this.houdiniDevice == null)
				{
					return;
				}

				var valvePositionComboBoxItem = valvePositionComboBox.SelectedItem as ValvePositionComboBoxItem;
				if (valvePositionComboBoxItem != null && valvePositionComboBoxItem.Position != this.houdiniDevice.ValveInformation.ValvePosition)
				{
					if (valvePositionComboBoxItem.Enabled)
					{
						AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogHoudiniChangeValvePosition, this.houdiniDevice.ValveInformation.ValvePosition, valvePositionComboBoxItem.Text));

						this.houdiniDevice.ValveInformation.ValvePosition = valvePositionComboBoxItem.Position;

						// Setting SelectedItem again re-enters this handler. The item's position
						// now equals the device position, so the inequality check above stops any
						// loop.
						ShowValvePosition();
					}
					else
					{
						// Reverting the selection also re-enters the handler, which does nothing
						// because the positions now match.
						ShowValvePosition();

						valvePositionComboBox.Refresh();

						AddLog(DeviceLogEntry.CategoryType.UserInteractionInformation, string.Format(Strings.LogHoudiniNonInteractiveValvePosition, valvePositionComboBoxItem.Text));
					}
				}

			};

			this.plungerHomeButton.Click += plungerHomeButton_Click;
			this.mDrawButton.Click += mDrawButton_Click;
			this.clearErrorButton.Click += clearErrorButton_Click;

			// Any edit to location, volume or speed can change which buttons are allowed, so all
			// four boxes re-run the same enable rule.
			rowTextBox.TextChanged += textBox_TextChanged;
			columnTextBox.TextChanged += textBox_TextChanged;
			volumeTextBox.TextChanged += textBox_TextChanged;
			speedComboBox.TextChanged += textBox_TextChanged;
            
			this.targetComboBox.NumberRanges.Clear();
			this.targetComboBox.Items.Clear();
			// The two target types are mapped to their display texts. targetComboBox.Value then
			// yields the numeric target type, which SetButtonsEnabledState, mDrawButton_Click and
			// targetComboBox_SelectedIndexChanged compare against.
			this.targetComboBox.NumberReplacements.Add(new TextOrNumberReplacement((double)NeedleLocation.TargetType.PaletteOnLobby, Strings.HoudiniPaletteOnLobby, System.StringComparison.CurrentCultureIgnoreCase, TextOrNumberReplacementItemToShow.Text));
			this.targetComboBox.NumberReplacements.Add(new TextOrNumberReplacement((double)NeedleLocation.TargetType.ReferenceVial, Strings.HoudiniReferenceVial, System.StringComparison.CurrentCultureIgnoreCase, TextOrNumberReplacementItemToShow.Text));

			this.VisibleChanged += HoudiniInjectorStepsUI_VisibleChanged;
		}

		/// <summary>
		/// Runs once, the first time the control becomes visible. It detaches itself, so later hide
		/// and show cycles do not reset the user's speed and target.
		/// </summary>
		private void HoudiniInjectorStepsUI_VisibleChanged(object sender, EventArgs e)
		{
			if (this.Visible)
			{
				VisibleChanged -= HoudiniInjectorStepsUI_VisibleChanged;

				// -1 is the value mapped to the "Maximum" text, so the speed starts at maximum.
				this.speedComboBox.Text = "-1";
				this.targetComboBox.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// While a device command runs, the needle buttons and the needle selection are locked. The
		/// finished handler unlocks them again.
		/// </summary>
		protected override void OnCommandExecutionStarted()
		{
			needleControlGroupBox.Enabled = false;
			needleGroupBox.Enabled = false;
		}

		protected override void OnCommandExecutionFinished(LCReplyData replyData)
		{
			needleControlGroupBox.Enabled = true;
			needleGroupBox.Enabled = true;
		}

		private void houdiniDevice_CommandExecutionStarted(object sender, EventArgs e)
		{
			//InvokeRequired check is needed, because houdiniDevice.CommandExecutionStarted and houdiniDevice.CommandExecutionFinished are fired from polling thread
			if (InvokeRequired)
			{
				// The handler calls itself again through the UI-thread invoke, so the else branch
				// is the only path that touches controls.
				DoInvokeMethod(new MethodInvoker(delegate ()
				{
					houdiniDevice_CommandExecutionStarted(sender, e);
				}));
			}
			else
			{
				this.OnCommandExecutionStarted();
			}
		}

		private void houdiniDevice_CommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
		{
			//InvokeRequired check is needed, because houdiniDevice.CommandExecutionStarted and houdiniDevice.CommandExecutionFinished are fired from polling thread
			if (InvokeRequired)
			{
				DoInvokeMethod(new MethodInvoker(delegate ()
				{
					houdiniDevice_CommandExecutionFinished(sender, e);
				}));
			}
			else
			{
				this.OnCommandExecutionFinished(e.ReplyData);
			}
		}

		/// <summary>
		/// The steps run in order. The device is created first, then its events are wired, then the
		/// valve list is built for the module, then the test result is started. Finally the
		/// location fields are prefilled from the device's current needle position.
		/// </summary>
		private void GALSInjectorStepsUI_UIInitialized(object sender, EventArgs e)
		{
			this.houdiniDevice = new HoudiniDevice(Instrument.DeviceDriver, this.ModuleUnderTest);
			// Records the UI thread's context, which is current here because the handler runs on
			// the UI thread.
			this.houdiniDevice.SynchronizationContext = SynchronizationContext.Current;
			this.houdiniDevice.CommandExecutionStarted += houdiniDevice_CommandExecutionStarted;
			this.houdiniDevice.CommandExecutionFinished += houdiniDevice_CommandExecutionFinished;

			deviceStatusBox.DeviceDriver = this.Instrument.DeviceDriver;
			deviceStatusBox.Module = this.ModuleUnderTest;

			this.SetNeedlesInformation(this.houdiniDevice.NeedlesInformation);
			this.houdiniDevice.NeedlesInformation.PropertyChanged += NeedlesInformation_PropertyChanged;

			this.houdiniDevice.OnEvent += houdiniDevice_OnEvent;

			this.paletteContainer = this.houdiniDevice.PaletteContainer;
			this.samplerPaletteControl1.PaletteContainer = paletteContainer;
			this.paletteContainer.PropertyChanged += paletteContainer_PropertyChanged;

            this.houdiniDevice.DeviceError += houdiniDevice_DeviceError;
			this.houdiniDevice.DeviceCommandSucceeded += houdiniDevice_DeviceCommandSucceeded;

			// Both layouts use the same two valve positions and event numbers. A dual-needle
			// device only labels them as needle 1 and needle 2 instead of bypass and mainpass.
			if (this.houdiniDevice.IsDualNeedle)
			{
				this.valvePositionComboBox.Items.Add(new ValvePositionComboBoxItem(true, Strings.HoudiniNeedle1, ValveInformation.ValvePositionType.LeftBypass, 25067));
				this.valvePositionComboBox.Items.Add(new ValvePositionComboBoxItem(true, Strings.HoudiniNeedle2, ValveInformation.ValvePositionType.RightMainpass, 25068));
			}
			else
			{
				this.valvePositionComboBox.Items.Add(new ValvePositionComboBoxItem(true, Strings.HoudiniValveBypass, ValveInformation.ValvePositionType.LeftBypass, 25067));
				this.valvePositionComboBox.Items.Add(new ValvePositionComboBoxItem(true, Strings.HoudiniValveMainpass, ValveInformation.ValvePositionType.RightMainpass, 25068));
			}

			// On module types containing "4767", the purge and feed entries are added as disabled.
			// They show the valve state but the user cannot select them.
			if (this.ModuleUnderTest.ModuleType.Contains("4767"))
			{
				this.valvePositionComboBox.Items.Add(new ValvePositionComboBoxItem(false, Strings.HoudiniValvePurge, ValveInformation.ValvePositionType.Purge, 25064));
				this.valvePositionComboBox.Items.Add(new ValvePositionComboBoxItem(false, Strings.HoudiniValveFeed, ValveInformation.ValvePositionType.Feed, 25065));
			}
			else if (new Regex("3167|7167C|7137B").IsMatch(this.ModuleUnderTest.ModuleType))
			{
				this.valvePositionComboBox.Items.Add(new ValvePositionComboBoxItem(true, Strings.HoudiniValvePurge, ValveInformation.ValvePositionType.Purge, 25064));
				this.valvePositionComboBox.Items.Add(new ValvePositionComboBoxItem(false, Strings.HoudiniValveFeed, ValveInformation.ValvePositionType.Feed, 25065));
				this.SetMainpassEnabledState();
			}
			
			ShowValvePosition();

			Instrument.OnActual += Instrument_OnActual;

			EnsureThatTestResultBlockExists();
			// Marks the run as Running with its start time. CanClose later changes this to Done,
			// and every log call moves the stop time forward.
			Test.TestResult.SET_STARTTIME = DateTime.Now;
			Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Running;

			List<string> columnNames = new List<string> { Strings.TestResultLogsTableColumnAction, Strings.TestResultLogsTableColumnResult };
			// Creates the two-column log table once. Later calls pass null columns and only fetch
			// the existing table.
			this.AddOrGetResultTable(Strings.TestResultLogsTableName, columnNames, DISPLAYLEVEL.Advanced);

			SetButtonsEnabledState();
			// The tray row and column are copied only for targets that carry a tray location. For
			// other targets the designer defaults of 1 are kept.
			if ((houdiniDevice.NeedlesInformation.NeedleLocation.Target == NeedleLocation.TargetType.PaletteOnLobby || houdiniDevice.NeedlesInformation.NeedleLocation.Target == NeedleLocation.TargetType.Vessel) ||
				(houdiniDevice.NeedlesInformation.NeedleLocation.Target == NeedleLocation.TargetType.ReferenceVial))
			{
				rowTextBox.Text = houdiniDevice.NeedlesInformation.NeedleLocation.TrayLocation.Row.ToString();
				columnTextBox.Text = houdiniDevice.NeedlesInformation.NeedleLocation.TrayLocation.Column.ToString();
			}

			if (houdiniDevice.NeedlesInformation.NeedleLocation.Target == NeedleLocation.TargetType.ReferenceVial)
			{
				this.targetComboBox.SelectedIndex = 1;
			}
            else
			{
				this.targetComboBox.SelectedIndex = 0;
			}

		}

		private void paletteContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "State":
					SetButtonsEnabledState();
					break;
			}
		}

		/// <summary>
		/// Returns early when the form is disposed or has no window handle, because marshaling onto
		/// the UI thread needs a live handle.
		/// </summary>
		private void houdiniDevice_OnEvent(object sender, ComponentDataEventArgs e)
		{
			if (IsDisposed || !IsHandleCreated)
			{
				return;
			}

			DoInvokeMethod(new MethodInvoker(delegate()
			{
				var eventData = e.Data as LCEventData;
				if (eventData != null)
				{
					// The item whose event number equals the event's code is selected. This goes
					// through the valve SelectedIndexChanged handler, which writes to the device
					// only if that item's position differs from the device's recorded one.
					foreach (var _item in valvePositionComboBox.Items)
					{
						var item = _item as ValvePositionComboBoxItem;
						if (item != null && item.EventNumber == eventData.CodeNumber)
						{
							this.valvePositionComboBox.SelectedItem = _item;
							break;
						}
					}

					// These three codes lead to a new computation of whether mainpass is
					// selectable.
					switch (eventData.Code)
					{
						case "25207":
						case "25208":
						case "25209":
							SetMainpassEnabledState();
							break;
					}
				}
			}));
		}

		private void NeedlesInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (InvokeRequired)
			{
				DoInvokeMethod(new MethodInvoker(delegate ()
				{
					this.NeedlesInformation_PropertyChanged(sender, e);
				}));
			}
			else
			{
				// The radios and buttons are rebuilt only for the needle state and
				// needle-existence changes. Other properties are ignored.
				switch (e.PropertyName)
				{
					case "State":
					case "Needle1Exists":
					case "Needle2Exists":
						this.SetNeedlesInformation(this.houdiniDevice.NeedlesInformation);
						break;
				}
			}
		}

		/// <summary>
		/// Logs "OK" only when the success carries reply data. mSampleButton_Click detaches this
		/// handler around its move step so that step gets no OK entry.
		/// </summary>
		private void houdiniDevice_DeviceCommandSucceeded(object sender, DeviceEventEventArgs e)
		{
			if (e.ReplyData != null)
			{
				this.AddLog(DeviceLogEntry.CategoryType.DeviceReplyAccepted, Strings.Ok);
			}
		}

		/// <summary>
		/// Only errors for this screen's module are logged. Events show as "EE code,param" and
		/// replies as "RE code". Code 25025 with a four-character parameter ending in "02" uses the
		/// palette-empty text: for example, parameter "0102" gets that text and "0101" gets the
		/// localized description.
		/// </summary>
		private void houdiniDevice_DeviceError(object sender, DeviceEventEventArgs e)
		{
			if (this.houdiniDevice.Module == null)
			{
				return;
			}
			else if (e.EventData != null && e.EventData.ModuleUniqueIdentifier == this.houdiniDevice.Module.ModuleUniqueIdentifier)
			{
				if (e.EventData.CodeNumber == 25025 && e.EventData.Param.Length == 4 && e.EventData.Param.EndsWith("02"))
				{
					this.AddLog(DeviceLogEntry.CategoryType.DeviceError, string.Format("{0} (EE {1},{2})", Strings.HoudiniDeviceErrorPaletteEmpty, e.EventData.CodeNumber, e.EventData.Param));
				}
                else
				{
					this.AddLog(DeviceLogEntry.CategoryType.DeviceError, string.Format("{0} (EE {1},{2})", e.EventData.CodeDescriptionLocalized, e.EventData.CodeNumber, e.EventData.Param));
				}
			}
			else if (e.ReplyData != null && e.ReplyData.ModuleUniqueIdentifier == this.houdiniDevice.Module.ModuleUniqueIdentifier)
			{
				this.AddLog(DeviceLogEntry.CategoryType.DeviceError, string.Format("{0} (RE {1})", e.ReplyData.CodeDescriptionLocalized, e.ReplyData.CodeNumber));
			}
		}

		private void textBox_TextChanged(object sender, EventArgs e)
		{
			SetButtonsEnabledState();
		}

		/// <summary>
		/// Selects the item matching the device's valve position. If no item has that position, the
		/// current selection is left unchanged.
		/// </summary>
		private void ShowValvePosition()
		{
			ValveInformation.ValvePositionType position = this.houdiniDevice.ValveInformation.ValvePosition;

			foreach (var _item in valvePositionComboBox.Items)
			{
				var item = _item as ValvePositionComboBoxItem;
				if (item != null && item.Position == position)
				{
					this.valvePositionComboBox.SelectedItem = _item;
					break;
				}
			}
		}

		/// <summary>
		/// Finds the item by its displayed text, so it only acts when the list contains the entry
		/// labelled with the mainpass text. That entry is enabled unless the device kind is
		/// SampleManager while the sampler mode is Methodblend.
		/// </summary>
		private void SetMainpassEnabledState()
		{
			if (this.valvePositionComboBox.Items.Count == 0 || this.houdiniDevice == null || this.houdini == null)
			{
				return;
			}

			int index = this.valvePositionComboBox.FindString(Strings.HoudiniValveMainpass);
			if (index > -1)
			{
				((ValvePositionComboBoxItem)this.valvePositionComboBox.Items[index]).Enabled = (this.houdiniDevice.Kind != HoudiniDevice.SamplerKind.SampleManager) || !(this.houdini.SamplerMode == InstrumentControl.Sampler.SamplerMode.Methodblend);
			}
		}

		/// <summary>
		/// Recomputes every needle-control button from the current inputs. Example: needle 1
		/// checked, target set to reference vial, row empty and column 3. Move and Sample are
		/// enabled even with no palette on the lobby, because only the column must be valid.
		/// </summary>
		private void SetButtonsEnabledState()
		{
			bool isNeedleInHand = this.needleNone.Checked != true;
			bool isPaletteOnLobby = this.samplerPaletteControl1.IsAnyPaletteOnLobby();
			// The reference vial target (its item's value is the target type, as in
			// targetComboBox_SelectedIndexChanged). There the row is ignored and only the column
			// has to be valid.
			bool isReferenceVialTarget = this.targetComboBox.Value.ToDouble() == (double)NeedleLocation.TargetType.ReferenceVial;

			bool isValidNeedleLocation = (this.rowTextBox.IsValidNumber && this.columnTextBox.IsValidNumber);
			if (isReferenceVialTarget)
			{
				isValidNeedleLocation = this.columnTextBox.IsValidNumber;
			}

			// The draw inputs count as valid only if both boxes parse and the syringe-volume check
			// did not fail.
			bool isValidFeedInformation = this.volumeTextBox.IsValidNumber && this.speedComboBox.IsValidNumber && !isInvalidVolume;

			this.mSeatButton.Enabled = isNeedleInHand;
			this.mNeedleUpButton.Enabled = isNeedleInHand;
			this.mMoveButton.Enabled = isNeedleInHand && isValidNeedleLocation && (isPaletteOnLobby || isReferenceVialTarget);
			this.mSampleButton.Enabled = isNeedleInHand && isValidNeedleLocation && (isPaletteOnLobby || isReferenceVialTarget);
			this.mDrawButton.Enabled = isNeedleInHand && isValidFeedInformation;
		}

		private void Instrument_OnActual(object sender, ComponentDataEventArgs e)
		{
			string _tag = e.Sender.Identifier;
		}

		/// <summary>
		/// The action name is taken from a control's Text, or from ToString for any other sender.
		/// </summary>
		private void AddLog(object sender, LCReplyData replyData)
		{
			Control senderControl = sender as Control;

			if (senderControl != null)
			{
				AddLog(senderControl.Text, replyData);
			}
			else
			{
				AddLog(sender.ToString(), replyData);
			}
		}

		/// <summary>
		/// Accepted and timeout replies log the action name. Error and impossible replies log the
		/// device's localized description. Any other reply type logs nothing.
		/// </summary>
		private void AddLog(string actionName, LCReplyData replyData)
		{
			switch (replyData.Type)
			{
				case LCReplyData.ReplyType.ReplyAccepted:
					AddLog(DeviceLogEntry.CategoryType.DeviceReplyAccepted, actionName);
					break;
				case LCReplyData.ReplyType.ReplyError:
					AddLog(DeviceLogEntry.CategoryType.DeviceReplyError, string.Format("{0}", replyData.CodeDescriptionLocalized));
					break;
				case LCReplyData.ReplyType.ReplyImpossible:
					AddLog(DeviceLogEntry.CategoryType.DeviceReplyImpossible, string.Format("{0}", replyData.CodeDescriptionLocalized));
					break;
				case LCReplyData.ReplyType.ReplyTimeout:
					AddLog(DeviceLogEntry.CategoryType.DeviceReplyTimeout, string.Format("{0}", actionName));
					break;
			}
		}

		/// <summary>
		/// Each entry goes both to the viewer and to the result table. The stop time is then
		/// updated and the result file rewritten, so the file always reflects the latest entry.
		/// </summary>
		private void AddLog(string actionName, Color backColor, string resultText)
		{
			this.logView.AddLog(actionName, resultText, Color.Empty, backColor);

			// add log data to LRS test result.
			TABLE table = this.AddOrGetResultTable(Strings.TestResultLogsTableName, null, DISPLAYLEVEL.Advanced);
			if (table != null)
			{
				this.AddResultTableRow(table, new string[] { actionName, resultText});
			}

			Test.TestResult.SET_STOPTIME = DateTime.Now;
			this.UpdateLRSFile();
		}

		/// <summary>
		/// Can be called from device threads, so it re-invokes itself on the UI thread before
		/// touching the viewer or the result table.
		/// </summary>
		private void AddLog(DeviceLogEntry.CategoryType category, string message)
		{
			if (this.InvokeRequired)
			{
				DoInvokeMethod(new MethodInvoker(delegate()
				{
					this.AddLog(category, message);
				}));
			}
			else
			{
				var logEntry = new DeviceLogEntry(category, message);
				this.logView.AddLog(logEntry);

				// add log data to LRS test result.
				TABLE table = this.AddOrGetResultTable(Strings.TestResultLogsTableName, null, DISPLAYLEVEL.Advanced);
				if (table != null)
				{
					this.AddResultTableRow(table, new string[] { logEntry.Action, logEntry.Result});
				}

				Test.TestResult.SET_STOPTIME = DateTime.Now;
				this.UpdateLRSFile();
			}
		}

		/// <summary>
		/// Setting Checked in code does not raise Click, so syncing the radios here does not send a
		/// new needle request. Needle states without a case leave the radios as they are.
		/// </summary>
		private void SetNeedlesInformation(HoudiniNeedlesInformation needlesInformation)
		{
			this.needle1.Enabled = needlesInformation.Needle1Exists;
			this.needle2.Enabled = needlesInformation.Needle2Exists;

			switch (needlesInformation.State)
			{
				case HoudiniNeedlesInformation.NeedleState.None:
					this.needleNone.Checked = true;
					break;
				case HoudiniNeedlesInformation.NeedleState.Needle1Fetched:
					this.needle1.Checked = true;
					break;
				case HoudiniNeedlesInformation.NeedleState.Needle2Fetched:
					this.needle2.Checked = true;
					break;
			}

			this.SetButtonsEnabledState();
		}

		protected override void OnEventDataReceived(LCEventData eventData)
		{
			// Only "ES" events with these three codes are logged, as state changes with their
			// description, code and parameter.
			switch (eventData.EventType)
			{
				case "ES":
					switch (eventData.CodeNumber)
					{
						case 25200:
						case 25203:
						case 25206:
							this.AddLog(DeviceLogEntry.CategoryType.DeviceStateChanged, string.Format(Strings.LogEntryDeviceStateChangedDescription,
								eventData.CodeDescriptionLocalized, eventData.CodeNumber, eventData.Param));
							break;
					}
					break;
			}
		}

		/// <summary>
		/// A palette may be taken only when no drawer is checked.
		/// </summary>
		private bool CanExecutePaletteCommand()
		{
			if (this.samplerPaletteControl1.IsAnyDrawerChecked())
			{
				return false;
			}

			return true;
		}
		#endregion Constructors



		#region Palette

		/// <summary>
		/// A palette on the lobby is sent home. A palette at home is sent to the lobby unless
		/// CanExecutePaletteCommand refuses. The click is logged in both cases, and Room 1 is
		/// reported as front and any other room as rear. Other palette states are ignored.
		/// </summary>
		private void samplerPaletteControl1_PaletteClicked(object sender, SamplerPaletteTrayControl.PaletteClickedEventArgs e)
		{
			switch (e.PaletteInformation.State)
			{
				case PaletteTrayInformation.PaletteTrayState.OnLobby:
					AddLog(DeviceLogEntry.CategoryType.UserInteraction, Strings.LogEntryPaletteBackIntoDrawer);
					e.PaletteInformation.State = PaletteTrayInformation.PaletteTrayState.Home;
					break;
				case PaletteTrayInformation.PaletteTrayState.Home:
					AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntryTakePaletteFromDrawer,
						e.PaletteInformation.Floor, (e.PaletteInformation.Room == 1 ? Strings.Front : Strings.Rear)));

					if (!CanExecutePaletteCommand())
					{
						AddLog(DeviceLogEntry.CategoryType.UserInteractionError, Strings.LogEntryCantExecuteLobbyAlreadyOccupied);
					}
					else
					{
						e.PaletteInformation.State = PaletteTrayInformation.PaletteTrayState.OnLobby;
					}
					break;
			}
		}

		#endregion Palette


		#region Needle

		/// <summary>
		/// Clicking the radio that already matches the device state does nothing. Otherwise the
		/// change is logged and set on the shared NeedlesInformation.
		/// </summary>
		private void needleNone_Click(object sender, EventArgs e)
		{
			if (this.houdiniDevice.NeedlesInformation.State == HoudiniNeedlesInformation.NeedleState.None)
			{
				return;
			}

			AddLog(DeviceLogEntry.CategoryType.UserInteraction, Strings.LogEntryNeedleToParkStation);

			this.houdiniDevice.NeedlesInformation.State = HoudiniNeedlesInformation.NeedleState.None;
		}

		private void needle1_Click(object sender, EventArgs e)
		{
			if (houdiniDevice.NeedlesInformation.State == HoudiniNeedlesInformation.NeedleState.Needle1Fetched)
			{
				return;
			}

			AddLog(DeviceLogEntry.CategoryType.UserInteraction, Strings.LogEntryTakeNeedle1);

			this.houdiniDevice.NeedlesInformation.State = HoudiniNeedlesInformation.NeedleState.Needle1Fetched;
		}

		private void needle2_Click(object sender, EventArgs e)
		{
			if (houdiniDevice.NeedlesInformation.State == HoudiniNeedlesInformation.NeedleState.Needle2Fetched)
			{
				return;
			}

			AddLog(DeviceLogEntry.CategoryType.UserInteraction, Strings.LogEntryTakeNeedle2);

			this.houdiniDevice.NeedlesInformation.State = HoudiniNeedlesInformation.NeedleState.Needle2Fetched;
		}
		#endregion Needle

		#region Needle control & Draw feed

		/// <summary>
		/// When the needle is already home, this only logs an informational entry. Otherwise the
		/// target becomes Home with tray 1 and the typed row and column, truncated to integers.
		/// </summary>
		private void mSeatButton_Click(object sender, EventArgs e)
		{
			if (this.houdiniDevice.NeedlesInformation.NeedleLocation.Target == NeedleLocation.TargetType.Home)
			{
				AddLog(DeviceLogEntry.CategoryType.UserInteractionInformation, Strings.LogEntryNeedleAlreadyAtHomePosition);
				return;
			}

			AddLog(DeviceLogEntry.CategoryType.UserInteraction, mSeatButton.Text);

			this.houdiniDevice.NeedlesInformation.NeedleLocation.Target = NeedleLocation.TargetType.Home;
			this.houdiniDevice.NeedlesInformation.NeedleLocation.TrayLocation = new TrayLocation(1, (int)this.rowTextBox.Number, (int)this.columnTextBox.Number);
		}

		/// <summary>
		/// Reads the needle position from the device first. If it already sits at the typed well on
		/// a palette or reference vial, it is first set to Vessel before the new target is applied.
		/// </summary>
		private void mMoveButton_Click(object sender, EventArgs e)
		{
			// Get Current Palette location (in case a palette need to be put back onto lobby).
			NeedleLocation targetpaletteOnLobbyNeedleLocation = houdiniDevice.ReadNeedleLocation();
			var inputNeedleLoaction = new TrayLocation(1, (int)this.rowTextBox.Number, (int)this.columnTextBox.Number);

			// When the current well == target well, move palette back first
			if (targetpaletteOnLobbyNeedleLocation.TrayLocation.ToPositionString() == inputNeedleLoaction.ToPositionString())
			{
				if (targetpaletteOnLobbyNeedleLocation.Target == NeedleLocation.TargetType.PaletteOnLobby || targetpaletteOnLobbyNeedleLocation.Target == NeedleLocation.TargetType.ReferenceVial)
				{         
					this.houdiniDevice.NeedlesInformation.NeedleLocation.Apply(NeedleLocation.TargetType.Vessel);
				}
			}

			// mSampleButton_Click calls this method with itself as sender. This check keeps the
			// move step from adding its own log line.
			if(sender != this.mSampleButton)
			{
				AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntryWithRowColumnTarget, this.mMoveButton.Text, this.rowTextBox.Number, this.columnTextBox.Number, this.targetComboBox.Text));
			}            

			this.houdiniDevice.NeedlesInformation.NeedleLocation.TrayLocation.Apply(1, (int)this.rowTextBox.Number, (int)this.columnTextBox.Number);
            
			// Index 1 is the reference-vial entry and any other index means palette on lobby,
			// matching the choice made during initialization.
			if (this.targetComboBox.SelectedIndex == 1)
			{
				this.houdiniDevice.NeedlesInformation.NeedleLocation.Target = NeedleLocation.TargetType.ReferenceVial;
			}
			else
			{
				this.houdiniDevice.NeedlesInformation.NeedleLocation.Target = NeedleLocation.TargetType.PaletteOnLobby;
			}
		}

		/// <summary>
		/// Runs the move step first, then the sample step. The success handler is detached around
		/// the move step, so only the sample produces an OK entry.
		/// </summary>
		private void mSampleButton_Click(object sender, EventArgs e)
		{
			this.houdiniDevice.DeviceCommandSucceeded -= this.houdiniDevice_DeviceCommandSucceeded;
			this.mMoveButton_Click(this.mSampleButton, e);
			this.houdiniDevice.DeviceCommandSucceeded += this.houdiniDevice_DeviceCommandSucceeded;

            // Get Current Palette location (in case a palette need to be put back onto lobby).
            NeedleLocation targetpaletteOnLobbyNeedleLocation = houdiniDevice.ReadNeedleLocation();
			var inputNeedleLoaction = new TrayLocation(1, (int)this.rowTextBox.Number, (int)this.columnTextBox.Number);

			// Take in **current** palette/vial if needed
			if ( targetpaletteOnLobbyNeedleLocation.TrayLocation.ToPositionString() == inputNeedleLoaction.ToPositionString())
			{
				// if No current palette, Target is Vessel, Take in CurrentPalette
				if (targetpaletteOnLobbyNeedleLocation.Target == NeedleLocation.TargetType.Vessel)
				{
					// Take in current palette
					this.houdiniDevice.NeedlesInformation.NeedleLocation.Apply(NeedleLocation.TargetType.PaletteOnLobby);					
				}
			}

			AddLog(DeviceLogEntry.CategoryType.UserInteraction, this.mSampleButton.Text);

			this.houdiniDevice.NeedlesInformation.NeedleLocation.TrayLocation.Apply(1, (int)this.rowTextBox.Number, (int)this.columnTextBox.Number);
			this.houdiniDevice.NeedlesInformation.NeedleLocation.Target = NeedleLocation.TargetType.Vessel;
		}

		/// <summary>
		/// Logs the request, then refuses if no needle is held or the needle state is unknown.
		/// Otherwise it draws either from the reference vial (column only) or from the palette on
		/// the lobby (floor, room, row and column). Closing is blocked for the whole call.
		/// </summary>
		private void mDrawButton_Click(object sender, EventArgs e)
		{
			AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntryWithVolumeAndUnit, this.mDrawButton.Text, this.volumeTextBox.Number, this.mVolumeUnitLabel.Text));

			if (this.houdiniDevice.NeedlesInformation.State == HoudiniNeedlesInformation.NeedleState.None || this.houdiniDevice.NeedlesInformation.State == HoudiniNeedlesInformation.NeedleState.Unknown)
			{
				this.AddLog(DeviceLogEntry.CategoryType.UserInteractionError, Strings.LogEntryNoNeedleFetched);
				return;
			}

			using (new PreventCanClose(this))
			{
				bool isReferenceVialTarget = this.targetComboBox.Value.ToDouble() == (double)NeedleLocation.TargetType.ReferenceVial;
				if (isReferenceVialTarget)
				{
                    this.houdiniDevice.DoDrawFromReferenceVial(
						houdiniDevice.NeedlesInformation.State == HoudiniNeedlesInformation.NeedleState.Needle1Fetched ? 1 : 2,//needle
						1,												 //syringe
						(float)this.volumeTextBox.Number,				 //volume
						(this.speedComboBox.Number == -1.0) ? 2 : 1,	 //duration_type
						(this.speedComboBox.Number == -1.0) ? 1f : (float)this.speedComboBox.Number, //duration
						0,												 //post_draw_dwell
						0f,												 // pre_eject_dwell
						(int)this.columnTextBox.Number);                 //column
				}
				else
				{
					PaletteTrayInformation paletteOnLobby = this.houdiniDevice.PaletteContainer.GetPaletteOnLobby();
					if (paletteOnLobby != null)
					{
                        this.houdiniDevice.DoDrawSample(
							houdiniDevice.NeedlesInformation.State == HoudiniNeedlesInformation.NeedleState.Needle1Fetched ? 1 : 2,//needle
							1,												 //syringe
							(float)this.volumeTextBox.Number,				 //volume
							(this.speedComboBox.Number == -1.0) ? 2 : 1,	 //duration_type
							(this.speedComboBox.Number == -1.0) ? 1f : (float)this.speedComboBox.Number, //duration
							0,												 //post_draw_dwell
							0f,												 // pre_eject_dwell
							paletteOnLobby.Floor,							 // floor
							paletteOnLobby.Room,							 // Room
							1,												 //horizontal_tray
							(int)this.rowTextBox.Number,					 //row
							(int)this.columnTextBox.Number);                 //column
					}
					else
					{
						// Reached when the palette target is chosen but no palette is on the
						// lobby.
						this.AddLog(DeviceLogEntry.CategoryType.UserInteractionError, Strings.LogEntryNoTraySelected);
					}
				}
			}
		}

		/// <summary>
		/// These three buttons log their caption and then call the device command directly, without
		/// changing any shared state.
		/// </summary>
		private void mNeedleUpButton_Click(object sender, EventArgs e)
		{
			AddLog(DeviceLogEntry.CategoryType.UserInteraction, mNeedleUpButton.Text);
			this.houdiniDevice.DoNeedleUp();
		}

		private void clearErrorButton_Click(object sender, EventArgs e)
		{
			AddLog(DeviceLogEntry.CategoryType.UserInteraction, clearErrorButton.Text);
			this.houdiniDevice.DoClearError();
		}

		private void plungerHomeButton_Click(object sender, EventArgs e)
		{
			AddLog(DeviceLogEntry.CategoryType.UserInteraction, plungerHomeButton.Text);
			this.houdiniDevice.DoMeteringDevicePlungerHome();
		}

		#endregion Needle control & Draw feed

		#region Events
		/// <summary>
		/// Keeps the top panel just tall enough to show the palette group, plus a 10-pixel margin.
		/// </summary>
		private void GALSInjectorStepsUI_Resize(object sender, EventArgs e)
		{
			splitContainer1.SplitterDistance = (groupBox4.Bottom + 10);
		}

		/// <summary>
		/// The reference-vial target forces the row to 1 and locks it, since only the column
		/// applies there. The palette target unlocks the row. Other values change nothing.
		/// </summary>
		private void targetComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			int currentValue = (int)targetComboBox.Value.ToDouble();
			switch (currentValue)
			{
				case (int)NeedleLocation.TargetType.PaletteOnLobby:
					this.rowTextBox.Enabled = true;
					SetButtonsEnabledState();
					break;
				case (int)NeedleLocation.TargetType.ReferenceVial:
					this.rowTextBox.Text = "1";
					this.rowTextBox.Enabled = false;
					SetButtonsEnabledState();
					break;
			}
		}
		
		/// <summary>
		/// Called before the test closes. While a draw is running, the user is told closing is not
		/// possible now; else the run, marked Running when the screen opened, ends Done in the
		/// result file.
		/// </summary>
		public bool CanClose()
		{
			if (!this.canClose)
			{
				MessageBox.Show(this, Strings.CantCloseNow, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return false;
			}

			// Done is written only on the allowed path, so a refused close leaves the status at
			// Running.
			Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Done;
			this.UpdateLRSFile();
			return true;
		}

		#endregion Events

		#region Component Designer generated code

		/// <summary>
		/// Detaches from the instrument's OnActual before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && Instrument != null)
			{
				Instrument.OnActual -= Instrument_OnActual;
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. Rows accept 0 to 65535 and columns 1 to 65535, both as integers and
		/// both starting at 1. The en-US cultures set here are overridden by the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HoudiniInjectorStepsUI));
			NumericValue.Range columnRange = new NumericValue.Range();
			NumericValue.Range rowRange = new NumericValue.Range();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.statusGroupBox = new System.Windows.Forms.GroupBox();
			this.clearErrorButton = new System.Windows.Forms.Button();
			this.deviceStatusBox = new LCStatusBox();
			this.valveGroupBox = new System.Windows.Forms.GroupBox();
			this.valvePositionComboBox = new EnhancedComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.needleControlGroupBox = new System.Windows.Forms.GroupBox();
			this.plungerHomeButton = new System.Windows.Forms.Button();
			this.mDrawButton = new System.Windows.Forms.Button();
			this.mSampleButton = new System.Windows.Forms.Button();
			this.mSeatButton = new System.Windows.Forms.Button();
			this.mMoveButton = new System.Windows.Forms.Button();
			this.mNeedleUpButton = new System.Windows.Forms.Button();
			this.needleGroupBox = new System.Windows.Forms.GroupBox();
			this.needleNone = new System.Windows.Forms.RadioButton();
			this.needle2 = new System.Windows.Forms.RadioButton();
			this.needle1 = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.targetComboBox = new NumberComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.columnTextBox = new NumericTextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.rowTextBox = new NumericTextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.samplerPaletteControl1 = new SamplerPaletteTrayControl();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.speedComboBox = new NumberComboBox();
			this.mDurationUnitLabel = new System.Windows.Forms.Label();
			this.mVolumeUnitLabel = new System.Windows.Forms.Label();
			this.volumeTextBox = new NumericTextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.logView = new DeviceLogViewer();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.statusGroupBox.SuspendLayout();
			this.valveGroupBox.SuspendLayout();
			this.needleControlGroupBox.SuspendLayout();
			this.needleGroupBox.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.statusGroupBox);
			this.splitContainer1.Panel1.Controls.Add(this.valveGroupBox);
			this.splitContainer1.Panel1.Controls.Add(this.needleControlGroupBox);
			this.splitContainer1.Panel1.Controls.Add(this.needleGroupBox);
			this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
			this.splitContainer1.Panel1.Controls.Add(this.groupBox4);
			this.splitContainer1.Panel1.Controls.Add(this.groupBox3);
			this.splitContainer1.Panel2.Controls.Add(this.logView);
			// 
			// statusGroupBox
			// 
			this.statusGroupBox.Controls.Add(this.clearErrorButton);
			this.statusGroupBox.Controls.Add(this.deviceStatusBox);
			resources.ApplyResources(this.statusGroupBox, "statusGroupBox");
			this.statusGroupBox.Name = "statusGroupBox";
			this.statusGroupBox.TabStop = false;
			// 
			// clearErrorButton
			// 
			resources.ApplyResources(this.clearErrorButton, "clearErrorButton");
			this.clearErrorButton.Name = "clearErrorButton";
			this.clearErrorButton.UseVisualStyleBackColor = true;
			// 
			// deviceStatusBox
			// 
			this.deviceStatusBox.BackColor = System.Drawing.Color.Gray;
			this.deviceStatusBox.Black = System.Drawing.Color.Black;
			this.deviceStatusBox.Blue = System.Drawing.Color.Blue;
			this.deviceStatusBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.deviceStatusBox.DeviceDriver = null;
			resources.ApplyResources(this.deviceStatusBox, "deviceStatusBox");
			this.deviceStatusBox.ForeColor = System.Drawing.Color.White;
			this.deviceStatusBox.Green = System.Drawing.Color.Lime;
			this.deviceStatusBox.Grey = System.Drawing.Color.Gray;
			this.deviceStatusBox.Magenta = System.Drawing.Color.Magenta;
			this.deviceStatusBox.Module = null;
			this.deviceStatusBox.Name = "deviceStatusBox";
			this.deviceStatusBox.Red = System.Drawing.Color.Red;
			this.deviceStatusBox.TextOverload = "";
			this.deviceStatusBox.White = System.Drawing.Color.White;
			this.deviceStatusBox.Yellow = System.Drawing.Color.Yellow;
			// 
			// valveGroupBox
			// 
			this.valveGroupBox.Controls.Add(this.valvePositionComboBox);
			this.valveGroupBox.Controls.Add(this.label2);
			resources.ApplyResources(this.valveGroupBox, "valveGroupBox");
			this.valveGroupBox.Name = "valveGroupBox";
			this.valveGroupBox.TabStop = false;
			// 
			// valvePositionComboBox
			// 
			this.valvePositionComboBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
			this.valvePositionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.valvePositionComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.valvePositionComboBox, "valvePositionComboBox");
			this.valvePositionComboBox.Name = "valvePositionComboBox";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// needleControlGroupBox
			// 
			this.needleControlGroupBox.Controls.Add(this.plungerHomeButton);
			this.needleControlGroupBox.Controls.Add(this.mDrawButton);
			this.needleControlGroupBox.Controls.Add(this.mSampleButton);
			this.needleControlGroupBox.Controls.Add(this.mSeatButton);
			this.needleControlGroupBox.Controls.Add(this.mMoveButton);
			this.needleControlGroupBox.Controls.Add(this.mNeedleUpButton);
			resources.ApplyResources(this.needleControlGroupBox, "needleControlGroupBox");
			this.needleControlGroupBox.Name = "needleControlGroupBox";
			this.needleControlGroupBox.TabStop = false;
			// 
			// plungerHomeButton
			// 
			resources.ApplyResources(this.plungerHomeButton, "plungerHomeButton");
			this.plungerHomeButton.Name = "plungerHomeButton";
			this.plungerHomeButton.UseVisualStyleBackColor = true;
			// 
			// mDrawButton
			// 
			resources.ApplyResources(this.mDrawButton, "mDrawButton");
			this.mDrawButton.Name = "mDrawButton";
			this.mDrawButton.UseVisualStyleBackColor = true;
			// 
			// mSampleButton
			// 
			resources.ApplyResources(this.mSampleButton, "mSampleButton");
			this.mSampleButton.Name = "mSampleButton";
			this.mSampleButton.UseVisualStyleBackColor = true;
			// 
			// mSeatButton
			// 
			resources.ApplyResources(this.mSeatButton, "mSeatButton");
			this.mSeatButton.Name = "mSeatButton";
			this.mSeatButton.UseVisualStyleBackColor = true;
			// 
			// mMoveButton
			// 
			resources.ApplyResources(this.mMoveButton, "mMoveButton");
			this.mMoveButton.Name = "mMoveButton";
			this.mMoveButton.UseVisualStyleBackColor = true;
			// 
			// mNeedleUpButton
			// 
			resources.ApplyResources(this.mNeedleUpButton, "mNeedleUpButton");
			this.mNeedleUpButton.Name = "mNeedleUpButton";
			this.mNeedleUpButton.UseVisualStyleBackColor = true;
			// 
			// needleGroupBox
			// 
			this.needleGroupBox.Controls.Add(this.needleNone);
			this.needleGroupBox.Controls.Add(this.needle2);
			this.needleGroupBox.Controls.Add(this.needle1);
			resources.ApplyResources(this.needleGroupBox, "needleGroupBox");
			this.needleGroupBox.Name = "needleGroupBox";
			this.needleGroupBox.TabStop = false;
			// 
			// needleNone
			// 
			resources.ApplyResources(this.needleNone, "needleNone");
			this.needleNone.Checked = true;
			this.needleNone.Name = "needleNone";
			this.needleNone.TabStop = true;
			this.needleNone.UseVisualStyleBackColor = true;
			// 
			// needle2
			// 
			resources.ApplyResources(this.needle2, "needle2");
			this.needle2.Name = "needle2";
			this.needle2.UseVisualStyleBackColor = true;
			// 
			// needle1
			// 
			resources.ApplyResources(this.needle1, "needle1");
			this.needle1.Name = "needle1";
			this.needle1.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.targetComboBox);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.columnTextBox);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.rowTextBox);
			this.groupBox1.Controls.Add(this.label4);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// targetComboBox
			// 
			this.targetComboBox.BackColor = System.Drawing.SystemColors.Window;
			this.targetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.targetComboBox.ErrorColor = System.Drawing.Color.Transparent;
			this.targetComboBox.ErrorHint = "";
			this.targetComboBox.ErrorIconPosition = NumberComboBox.ErrorIconPositionEnum.OutsideRight;
			this.targetComboBox.FormattingEnabled = true;
			this.targetComboBox.Items.AddRange(new object[] {
			resources.GetString("targetComboBox.Items"),
			resources.GetString("targetComboBox.Items1")});
			resources.ApplyResources(this.targetComboBox, "targetComboBox");
			this.targetComboBox.Name = "targetComboBox";
			this.targetComboBox.Number = double.NaN;
			this.targetComboBox.NumberStyles = System.Globalization.NumberStyles.Float;
			this.targetComboBox.ReadOnly = true;
			this.targetComboBox.ValidateOnTextChange = true;
			this.targetComboBox.ValidColor = System.Drawing.SystemColors.Window;
			this.targetComboBox.SelectedIndexChanged += new System.EventHandler(this.targetComboBox_SelectedIndexChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// columnTextBox
			// 
			this.columnTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.columnTextBox.Culture = new System.Globalization.CultureInfo("en-US");
			this.columnTextBox.ErrorCaptureFocus = false;
			this.columnTextBox.ErrorColor = System.Drawing.Color.Red;
			this.columnTextBox.ErrorHint = null;
			this.columnTextBox.ErrorIconPosition = NumericTextBox.ErrorIconPositionEnum.OutsideRight;
			resources.ApplyResources(this.columnTextBox, "columnTextBox");
			this.columnTextBox.MouseWheelDelta = 1D;
			this.columnTextBox.MouseWheelNumberAlternation = false;
			this.columnTextBox.Name = "columnTextBox";
			this.columnTextBox.Number = 1D;
			columnRange.Max = 65535D;
			columnRange.Min = 1D;
			columnRange.Type = NumericValue.Range.RangeType.WhiteList;
			this.columnTextBox.NumberRanges.Add(columnRange);
			this.columnTextBox.NumberStyles = System.Globalization.NumberStyles.Integer;
			this.columnTextBox.TextReplacementKeptWhileFocused = false;
			this.columnTextBox.ValidateOnTextChange = true;
			this.columnTextBox.ValidColor = System.Drawing.SystemColors.Window;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// rowTextBox
			// 
			this.rowTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.rowTextBox.Culture = new System.Globalization.CultureInfo("en-US");
			this.rowTextBox.ErrorCaptureFocus = false;
			this.rowTextBox.ErrorColor = System.Drawing.Color.Red;
			this.rowTextBox.ErrorHint = null;
			this.rowTextBox.ErrorIconPosition = NumericTextBox.ErrorIconPositionEnum.OutsideRight;
			resources.ApplyResources(this.rowTextBox, "rowTextBox");
			this.rowTextBox.MouseWheelDelta = 1D;
			this.rowTextBox.MouseWheelNumberAlternation = false;
			this.rowTextBox.Name = "rowTextBox";
			this.rowTextBox.Number = 1D;
			rowRange.Max = 65535D;
			rowRange.Min = 0D;
			rowRange.Type = NumericValue.Range.RangeType.WhiteList;
			this.rowTextBox.NumberRanges.Add(rowRange);
			this.rowTextBox.NumberStyles = System.Globalization.NumberStyles.Integer;
			this.rowTextBox.TextReplacementKeptWhileFocused = false;
			this.rowTextBox.ValidateOnTextChange = true;
			this.rowTextBox.ValidColor = System.Drawing.SystemColors.Window;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.samplerPaletteControl1);
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// samplerPaletteControl1
			// 
			this.samplerPaletteControl1.AllowEmptyDrawerSelection = false;
			this.samplerPaletteControl1.AllowMultipleSelection = false;
			this.samplerPaletteControl1.CheckPaletteOnLobby = true;
			resources.ApplyResources(this.samplerPaletteControl1, "samplerPaletteControl1");
			this.samplerPaletteControl1.Name = "samplerPaletteControl1";
			this.samplerPaletteControl1.PaletteClicked += new System.EventHandler<SamplerPaletteTrayControl.PaletteClickedEventArgs>(this.samplerPaletteControl1_PaletteClicked);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.label8);
			this.groupBox3.Controls.Add(this.speedComboBox);
			this.groupBox3.Controls.Add(this.mDurationUnitLabel);
			this.groupBox3.Controls.Add(this.mVolumeUnitLabel);
			this.groupBox3.Controls.Add(this.volumeTextBox);
			this.groupBox3.Controls.Add(this.label6);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// speedComboBox
			// 
			this.speedComboBox.BackColor = System.Drawing.SystemColors.Window;
			this.speedComboBox.ErrorColor = System.Drawing.Color.Transparent;
			this.speedComboBox.ErrorHint = "";
			this.speedComboBox.ErrorIconPosition = NumberComboBox.ErrorIconPositionEnum.OutsideRight;
			this.speedComboBox.FormattingEnabled = true;
			resources.ApplyResources(this.speedComboBox, "speedComboBox");
			this.speedComboBox.Name = "speedComboBox";
			this.speedComboBox.Number = double.NaN;
			this.speedComboBox.NumberStyles = System.Globalization.NumberStyles.Float;
			this.speedComboBox.ReadOnly = false;
			this.speedComboBox.ValidateOnTextChange = true;
			this.speedComboBox.ValidColor = System.Drawing.SystemColors.Window;
			// 
			// mDurationUnitLabel
			// 
			resources.ApplyResources(this.mDurationUnitLabel, "mDurationUnitLabel");
			this.mDurationUnitLabel.Name = "mDurationUnitLabel";
			// 
			// mVolumeUnitLabel
			// 
			resources.ApplyResources(this.mVolumeUnitLabel, "mVolumeUnitLabel");
			this.mVolumeUnitLabel.Name = "mVolumeUnitLabel";
			// 
			// volumeTextBox
			// 
			this.volumeTextBox.BackColor = System.Drawing.SystemColors.Window;
			this.volumeTextBox.Culture = new System.Globalization.CultureInfo("en-US");
			this.volumeTextBox.ErrorCaptureFocus = false;
			this.volumeTextBox.ErrorColor = System.Drawing.Color.Red;
			this.volumeTextBox.ErrorHint = null;
			this.volumeTextBox.ErrorIconPosition = NumericTextBox.ErrorIconPositionEnum.OutsideRight;
			resources.ApplyResources(this.volumeTextBox, "volumeTextBox");
			this.volumeTextBox.MouseWheelDelta = 1D;
			this.volumeTextBox.MouseWheelNumberAlternation = false;
			this.volumeTextBox.Name = "volumeTextBox";
			this.volumeTextBox.Number = double.NaN;
			this.volumeTextBox.NumberStyles = System.Globalization.NumberStyles.Float;
			this.volumeTextBox.TextReplacementKeptWhileFocused = false;
			this.volumeTextBox.ValidateOnTextChange = true;
			this.volumeTextBox.ValidColor = System.Drawing.SystemColors.Window;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// logView
			// 
			resources.ApplyResources(this.logView, "logView");
			this.logView.Name = "logView";
			this.logView.ShowEntryNumber = false;
			// 
			// HoudiniInjectorStepsUI
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.splitContainer1);
			this.DoubleBuffered = true;
			resources.ApplyResources(this, "$this");
			this.Name = "HoudiniInjectorStepsUI";
			this.Resize += new System.EventHandler(this.GALSInjectorStepsUI_Resize);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.statusGroupBox.ResumeLayout(false);
			this.valveGroupBox.ResumeLayout(false);
			this.valveGroupBox.PerformLayout();
			this.needleControlGroupBox.ResumeLayout(false);
			this.needleGroupBox.ResumeLayout(false);
			this.needleGroupBox.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code

		/// <summary>
		/// A valve list entry that carries the valve position it selects and the device event code
		/// that reports it. houdiniDevice_OnEvent uses that code to follow the device.
		/// </summary>
		private class ValvePositionComboBoxItem : EnhancedComboBox.EnhancedComboBoxItem
		{
			public ValveInformation.ValvePositionType Position { get; set; }
			public int EventNumber { get; set; }
			public ValvePositionComboBoxItem(bool enabled, string text, ValveInformation.ValvePositionType position, int eventNumber)
				: base(enabled, text, string.Empty)
			{
				this.Position =  position;
				this.EventNumber = eventNumber;
			}

			/// <summary>
			/// Returning Text lets the list display the label and lets FindString in
			/// SetMainpassEnabledState match items by their text.
			/// </summary>
			public override string ToString()
			{
				return this.Text;
			}
		}

		/// <summary>
		/// Blocks closing for the lifetime of a using scope. The constructor clears the parent's
		/// canClose and Dispose sets it back to true, not to the earlier value, even if the scope
		/// ends with an exception.
		/// </summary>
		private class PreventCanClose : IDisposable
		{
			private HoudiniInjectorStepsUI parent;
			public PreventCanClose(HoudiniInjectorStepsUI parent)
			{
				this.parent = parent;
				if (this.parent != null)
				{
					this.parent.canClose = false;
				}
			}

			public void Dispose()
			{
				if (this.parent != null)
				{
					this.parent.canClose = true;
				}
			}
		}
	}
}
