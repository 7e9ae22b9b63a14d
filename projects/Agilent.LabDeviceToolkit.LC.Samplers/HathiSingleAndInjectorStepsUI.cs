/*
 * A manual-control panel for an arm device (sampler, fraction collector or both), built as a
 * custom test UI: the user moves the arm to bed positions, home or menu locations, switches a
 * valve, draws a volume and clears errors. Device-dependent setup waits for UIInitialized, which
 * builds the HathiDevice from the instrument's driver and module, lays the controls out for the
 * module kind and subscribes to device events. Command start and finish events disable and then
 * re-enable the control groups, and a 4-second timer polls the arm location while the panel is
 * idle and visible. Device events refresh the arm label, the valve radio buttons and the bed
 * selection, and valve click handlers are detached around programmatic changes so that a display
 * update never sends a command. Long moves and draws run on pool threads, and every log entry goes
 * both to the log view and to a result table.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public partial class HathiSingleAndInjectorStepsUI : HoudiniCustomUIBase, Windows.Forms.VisualStyles.ILdtVisualStyleSupport
    {
        /// <summary>
        /// Stays null until the UIInitialized handler creates it. ShowArmLocation and
        /// SetDrawGroupBoxButtonsEnabledState check for null, but the click and event handlers
        /// assume it is already set.
        /// </summary>
        HathiDevice hathiDevice;

        #region Setup

        PaletteTrayContainer paletteContainer;

        #endregion

        /// <summary>
        /// ApplyUnitConfiguration overwrites this with each configuration entry it visits, so
        /// afterwards it holds the last entry iterated.
        /// </summary>
        HathiDevice.UnitLocation unitLocation;

        /// <summary>
        /// When false, AddLog(category, message) drops DeviceStateChanged entries from both the log
        /// view and the result table. UIInitialized sets it from the product level.
        /// </summary>
        bool isLogVerboseModeOn;

        /// <summary>
        /// A WinForms timer, so Tick runs on the UI thread. It is stopped whenever a device command
        /// starts and restarted only when the pending count drops back to zero.
        /// </summary>
        Timer armStatusTimer;

        /// <summary>
        /// Counts overlapping device commands. For example, two starts and then one finish leave it
        /// at 1 and the controls stay disabled; the second finish brings it to 0 and re-enables
        /// them. It is clamped to 0 so an unmatched finish cannot drive it negative.
        /// </summary>
        int pendingCommandCount;


        /// <summary>
        /// Only control wiring happens here; anything that needs the device or the test context
        /// waits for UIInitialized, because hathiDevice does not exist yet.
        /// </summary>
        public HathiSingleAndInjectorStepsUI()
        {
            InitializeComponent();
            UIControls2.Utilities.SetCorrectAutoScaleMode(this);

            // Replaces the designer's fixed en-US culture, so the volume is parsed with the user's
            // decimal separator.
            volumeTextBox.Culture = System.Globalization.CultureInfo.CurrentCulture;
            // Volumes outside 0–32767 make the box invalid, and IsValidNumber is one of the
            // conditions SetDrawGroupBoxButtonsEnabledState needs before it enables the Sample
            // button.
            volumeTextBox.NumberRanges.Add(new Windows.Forms.NumericValue.Range(0, 32767, Windows.Forms.NumericValue.Range.RangeType.WhiteList));
            speedComboBox.NumberRanges.Clear();
            // The designer's ranges are cleared before the 0–10000 whitelist is added, so only
            // this range applies to speed.
            speedComboBox.NumberRanges.Add(new Windows.Forms.NumericValue.Range(0, 10000, Windows.Forms.NumericValue.Range.RangeType.WhiteList));
            // The number -1 is shown as the localized Strings.Maximum text. The VisibleChanged
            // handler selects it by writing "-1", and mSampleButton_Click tests Number == -1 for
            // this case.
            speedComboBox.NumberReplacements.Add(new Windows.Forms.TextOrNumberReplacement(-1, Strings.Maximum, StringComparison.CurrentCultureIgnoreCase, Windows.Forms.TextOrNumberReplacementItemToShow.Text));

            pendingCommandCount = 0;
            HasTestResult = true;

            unitLocation = null;

            isLogVerboseModeOn = false;

            armStatusTimer = new Timer();
            armStatusTimer.Interval = 4000;
            armStatusTimer.Tick += (a, b) =>
            {
                // The timer can still tick after the control is hidden or disposed, so those polls
                // are skipped here.
                if (IsDisposed || !Visible)
                    return;

                try
                {
                    // Passing false refreshes the arm label and buttons without re-syncing the bed
                    // selector, so the user's pending selection is not overwritten every 4
                    // seconds. Any exception from the poll is caught so the UI thread keeps
                    // running.
                    ShowArmLocation(false);
                }
                catch { }
            };

            paletteContainer = new PaletteTrayContainer();


            UIInitialized += HathiSingleAndInjectorStepsUI_UIInitialized;
            mNeedleUpButton.Click += mNeedleUpButton_Click;

            mHomeButton.Click += mHomeButton_Click;
            mDrawerButton.Click += mDrawerButton_Click;
            mSampleButton.Click += mSampleButton_Click;
            fcValveWasteBypassRadioButton.Click += fcValveWasteRadioButton_Click;
            fcValveCollectMainpassRadioButton.Click += fcValveCollectRadioButton_Click;

            clearErrorButton.Click += clearErrorButton_Click;

            volumeTextBox.TextChanged += textBox_TextChanged;
            speedComboBox.TextChanged += textBox_TextChanged;

            this.VisibleChanged += HathiInjectorStepsUI_VisibleChanged;

            // The Sample button also requires mDrawerButton.Enabled, so any change to the drawer
            // button's state triggers a fresh device query and recomputes the Sample button.
            mDrawerButton.EnabledChanged += (a, b) => SetDrawGroupBoxButtonsEnabledState(HathiDevice.ArmLocationType.Unknown);

            // Only selection-related properties are routed on; other property changes of the
            // selector are ignored here.
            bedLocationSelector.PropertyChanged += (sender, e) =>
            {
                switch (e.PropertyName)
                {
                    case nameof(HathiBedLocationSelector.SelectedRow):
                    case nameof(HathiBedLocationSelector.SelectedColumn):
                    case nameof(HathiBedLocationSelector.SelectedUnit):
                    case nameof(HathiBedLocationSelector.SelectedReferenceVial):
                    case nameof(HathiBedLocationSelector.IsValidSelection):
                    case nameof(HathiBedLocationSelector.IsReferenceVialSelected):
                        HandleSelectedBedLocationChanged(sender);
                        break;
                }
            };
        }

        /// <summary>
        /// The order matters here. The device must exist before anything queries it, and the result
        /// block and log table must exist before AddLog runs, because every log entry writes a row
        /// there and updates Test.TestResult.
        /// </summary>
        void HathiSingleAndInjectorStepsUI_UIInitialized(object sender, EventArgs e)
        {
            hathiDevice = new HathiDevice(Instrument.DeviceDriver, ModuleUnderTest);

            hathiDevice.CommandExecutionStarted += hathiDevice_CommandExecutionStarted;
            hathiDevice.CommandExecutionFinished += hathiDevice_CommandExecutionFinished;

            if (Test != null)
            {
                int productLevel = Test.CurrentProductLevel;
                // A level of 30 or more turns on verbose logging. For example, level 29 hides arm
                // and valve state-change entries, while level 30 shows them.
                isLogVerboseModeOn = productLevel >= 30;
            }
            else
                isLogVerboseModeOn = false;

            solventSelectionValveControl.Device = hathiDevice;
            // For a user change, the request is logged first and then the outcome. An accepted
            // reply counts as Ok only if the reported solvent minus one equals the combo's 0-based
            // SelectedIndex; for example, solvent 3 must match index 2, otherwise "Failed" is
            // logged. A null reply is logged as impossible. Changes not made by the user are
            // logged as state changes, which appear only in verbose mode.
            solventSelectionValveControl.SolventChanged += (sender, e) =>
            {
                if (e.IsUserInteraction)
                {
                    AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntrySolventSelectionValveInteractive, solventSelectionValveControl.Text));
                    if (e.Reply != null)
                    {
                        if (e.Reply.IsAcceptedCommand)
                            AddLog(DeviceLogEntry.CategoryType.DeviceReplyAccepted, (e.Solvent - 1) == solventSelectionValveControl.SelectedIndex ? Strings.Ok : Strings.Failed);
                        else
                            AddLog(DeviceLogEntry.CategoryType.DeviceReplyError, Strings.ErrorReply);
                    }
                    else
                        AddLog(DeviceLogEntry.CategoryType.DeviceReplyImpossible, Strings.ErrorReply);
                }
                else
                    AddLog(DeviceLogEntry.CategoryType.DeviceStateChanged, string.Format(Strings.LogEntrySolventSelectionValveEvent, e.Solvent));
            };

            // test result init
            EnsureThatTestResultBlockExists();
            Test.TestResult.SET_STARTTIME = DateTime.Now;
            // The status starts as Failed and the start time is stamped once per initialization.
            Test.TestResult.SET_TESTSTATUS = Xml.TESTSTATUS.Failed;
            // The two columns are Action and Result, which match the two-element rows both AddLog
            // overloads append.
            List<string> columns = new List<string>(new string[] { Strings.TestResultLogsTableColumnAction, Strings.TestResultLogsTableColumnResult });
            AddOrGetResultTable(Strings.TestResultLogsTableName, columns, Xml.DISPLAYLEVEL.Standard);

            var kind = hathiDevice.Kind;

            SetLayout(kind);


            bedLocationSelector.Device = hathiDevice;
            bedLocationSelector.SetCurrentSelectionFromDevice();
            // This second PropertyChanged subscription fires on every selector property, so the
            // drawer button always follows IsValidSelection. Its EnabledChanged handler then
            // recomputes the Sample button.
            mDrawerButton.Enabled = bedLocationSelector.IsValidSelection;
            bedLocationSelector.PropertyChanged += (a, b) => { mDrawerButton.Enabled = bedLocationSelector.IsValidSelection; };


            // Passing true also copies the device's current bed position into the selector when
            // the arm is on the bed.
            ShowArmLocation(true);

            ShowFCOrInjectionValveSwitchPosition();

            deviceStatusBox.DeviceDriver = Instrument.DeviceDriver;
            deviceStatusBox.Module = ModuleUnderTest;


            hathiDevice.OnEvent += hathiDevice_OnEvent;
            hathiDevice.DeviceError += hathiDevice_DeviceError;
            hathiDevice.DeviceCommandSucceeded += hathiDevice_DeviceCommandSucceeded;

            Instrument.OnActual += Instrument_OnActual;

            // The splitter is pinned to Panel1MinSize + 3 on every resize, and the designer fixes
            // Panel1, so extra width goes to the log panel. For example, a minimum size of 400
            // gives a distance of 403.
            splitContainer1.Resize += (a, b) =>
            {
                splitContainer1.SplitterDistance = splitContainer1.Panel1MinSize + 3;
            };
        }

        /// <summary>
        /// Builds the move-to menu and shows or hides groups by module kind. Sampler and Combined
        /// get Draw and NeedleWash, every kind gets Waste and Park, and Sampler and Combined also
        /// get a reference-vial submenu. A FractionCollector therefore lists only Waste and Park.
        /// The menu is cleared first, so calling this again does not duplicate items.
        /// </summary>
        void SetLayout(HathiDevice.ModuleKind kind)
        {
            otherLocationsMenuStrip.Items.Clear();

            // common part:
            if (kind == HathiDevice.ModuleKind.Sampler || kind == HathiDevice.ModuleKind.Combined)
            {
                otherLocationsMenuStrip.Items.Add(new LocationMenuItem(HathiDevice.ArmLocationType.Draw, otherLocationItem_Click));
                otherLocationsMenuStrip.Items.Add(new LocationMenuItem(HathiDevice.ArmLocationType.NeedleWash, otherLocationItem_Click));
            }

            otherLocationsMenuStrip.Items.Add(new LocationMenuItem(HathiDevice.ArmLocationType.Waste, otherLocationItem_Click));
            otherLocationsMenuStrip.Items.Add(new LocationMenuItem(HathiDevice.ArmLocationType.Park, otherLocationItem_Click));

            if (kind == HathiDevice.ModuleKind.Sampler || kind == HathiDevice.ModuleKind.Combined)
            {
                var referenceVialLocationItem = new ToolStripMenuItem(Strings.ReferenceVialMenuItem);
                foreach (HathiDevice.ReferenceVialPosition position in hathiDevice.ReferenceVialPositions)
                {
                    // Each reference-vial item keeps its position in Tag and shows it as text;
                    // otherLocationItem_Click reads the position back from Tag.
                    LocationMenuItem item = new LocationMenuItem(HathiDevice.ArmLocationType.ReferenceVial, otherLocationItem_Click);
                    item.Text = position.ToString();
                    item.Tag = position;
                    referenceVialLocationItem.DropDownItems.Add(item);
                }
                otherLocationsMenuStrip.Items.Add(referenceVialLocationItem);
            }

            // dynamic layout changes follow
            if (kind == HathiDevice.ModuleKind.Sampler || kind == HathiDevice.ModuleKind.Combined)
            {
                int inc = 0;
                mOtherLocationsButton.Top += inc;
                mDrawerButton.Top += inc;
                mHomeButton.Top += inc;

                mSampleButton.Visible = true;
                mNeedleUpButton.Visible = true;
                drawGroupBox.Visible = true;
                // Once the draw group is visible, the status group is aligned to the draw group's
                // left edge and the solvent group to the move group's left edge.
                statusGroupBox.Left = drawGroupBox.Left;
                solventGroupBox.Left = moveToGroupBox.Left;
                solventGroupBox.Visible = true;
            }
            else
            {
                drawGroupBox.Visible = false;
                int inc = 0;
                mOtherLocationsButton.Top += inc;
                mDrawerButton.Top += inc;
                mHomeButton.Top += inc;
            }

            // A Sampler reuses the valve radio pair for the injection valve. The waste radio
            // becomes Bypass and the collect radio becomes Mainpass, and the click handlers branch
            // on the kind to send the matching command.
            if (kind == HathiDevice.ModuleKind.Sampler)
            {
                valveGroupBox.Text = Strings.InjectionValve;
                fcValveWasteBypassRadioButton.Text = Strings.HoudiniValveBypass;
                fcValveCollectMainpassRadioButton.Text = Strings.HoudiniValveMainpass;
            }


            // The tool radios are visible only for Combined. ShowArmLocation still sets their
            // Checked state for other kinds, and the move handlers read
            // toolFCValveRadioButton.Checked to pick the tool.
            toolSelectionGroupBox.Visible = kind == HathiDevice.ModuleKind.Combined;
        }

        /// <summary>
        /// Marshals itself to the UI thread and returns silently if the handle is gone. It
        /// concatenates the RecordData of every configured unit, one per line, walking the outer
        /// keys and then the inner keys, and stores the text as the "BedUnits" result. For example,
        /// two units give "A" + NewLine + "B" + NewLine. A null configuration stores an empty
        /// string, and an exception during the walk keeps the text gathered so far.
        /// </summary>
        void ApplyUnitConfiguration()
        {
            if (InvokeRequired)
            {
                if (IsDisposed || !IsHandleCreated)
                    return;

                Invoke((MethodInvoker)delegate
                {
                    ApplyUnitConfiguration();
                });
            }
            else
            {
                // The selector's unit layout is refreshed before the configuration text is read,
                // so the display and the stored result come from the same device state.
                bedLocationSelector.UpdateUnitConfiguration();

                HathiDevice.UnitConfiguration unitConfig = hathiDevice.GetUnitConfiguration();
                string result = string.Empty;
                if (unitConfig != null && unitConfig.ConfigurationData != null)
                    try
                    {
                        foreach (int x in unitConfig.ConfigurationData.Keys)
                        {
                            foreach (int y in unitConfig.ConfigurationData[x].Keys)
                            {
                                unitLocation = unitConfig.ConfigurationData[x][y];

                                if (unitConfig != null)
                                {
                                    result = result + unitLocation.RecordData + Environment.NewLine;
                                }
                            }
                        }
                    }
                    catch { }
                AddOrSetResultValue("BedUnits", result, string.Empty, false);
            }
        }

        void HandleSelectedBedLocationChanged(object sender)
        {
            SetDrawGroupBoxButtonsEnabledState(HathiDevice.ArmLocationType.Unknown);
        }

        #region Arm status timer

        /// <summary>
        /// Starts the timer reading arm status.
        /// The timer will read status every 4 seconds.
        /// </summary>
        void StartArmStatusTimer()
        {
            // If the control is hidden or disposed when a command finishes, polling is not
            // restarted.
            if (!IsDisposed && Visible)
                armStatusTimer.Start();
        }

        /// <summary>
        /// Stops the timer reading arm status.
        /// </summary>
        void StopArmStatusTimer()
        {
            armStatusTimer.Stop();
        }

        #endregion

        /// <summary>
        /// On the first show the handler removes itself, so later visibility changes never reach
        /// it. From then on, the tick handler's own Visible check skips polls while the control is
        /// hidden. The else branch runs only if the control is hidden before it is ever shown.
        /// </summary>
        void HathiInjectorStepsUI_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // open page only once - live state will be managed by event readers
                VisibleChanged -= HathiInjectorStepsUI_VisibleChanged;

                // Writing "-1" selects the Maximum replacement text as the default speed.
                speedComboBox.Text = "-1"; // "Max"

                StartArmStatusTimer();
            }
            else
            {
                StopArmStatusTimer();
            }
        }

        /// <summary>
        /// The click handlers are detached while Enabled is toggled and the saved Checked states
        /// are restored. A Click raised while the radios change state therefore never sends a valve
        /// command.
        /// </summary>
        void SetValveGroupBoxEnabled(bool enabled)
        {
            fcValveWasteBypassRadioButton.Click -= fcValveWasteRadioButton_Click;
            fcValveCollectMainpassRadioButton.Click -= fcValveCollectRadioButton_Click;

            // Use a variable to store the current status of the Radio Buttons
            bool fcValveWasteBypassRadioButtonChecked = fcValveWasteBypassRadioButton.Checked;
            bool fcValveCollectMainpassRadioButtonChecked = fcValveCollectMainpassRadioButton.Checked;

            valveGroupBox.Enabled = enabled;

            // Need to return the Check and Uncheck status after disable / enable
            fcValveWasteBypassRadioButton.Checked = fcValveWasteBypassRadioButtonChecked;
            fcValveCollectMainpassRadioButton.Checked = fcValveCollectMainpassRadioButtonChecked;

            fcValveWasteBypassRadioButton.Click += fcValveWasteRadioButton_Click;
            fcValveCollectMainpassRadioButton.Click += fcValveCollectRadioButton_Click;

        }

        /// <summary>
        /// Enabling does not simply turn the Sample button on; it asks the device for the arm
        /// location through SetDrawGroupBoxButtonsEnabledState, which may keep the button disabled.
        /// </summary>
        void SetDrawGroupBoxEnabled(bool enabled)
        {
            volumeTextBox.Enabled = enabled;
            speedComboBox.Enabled = enabled;
            mNeedleUpButton.Enabled = enabled;
            if (!enabled)
                mSampleButton.Enabled = false;
            else
                SetDrawGroupBoxButtonsEnabledState(HathiDevice.ArmLocationType.Unknown);
        }

        /// <summary>
        /// Every group that can send a device command is disabled while a command runs, so the user
        /// cannot issue a second command mid-move.
        /// </summary>
        protected override void OnCommandExecutionStarted()
        {
            SetValveGroupBoxEnabled(false);
            SetDrawGroupBoxEnabled(false);
            moveToGroupBox.Enabled = false;
            bedLocationGroupBox.Enabled = false;
        }

        /// <summary>
        /// Re-enables the groups. The draw group goes through SetDrawGroupBoxEnabled, which queries
        /// the device again to decide whether the Sample button is enabled.
        /// </summary>
        protected override void OnCommandExecutionFinished(Agilent.LabDeviceToolkit.IO.LCReplyData replyData)
        {
            SetDrawGroupBoxEnabled(true);
            moveToGroupBox.Enabled = true;
            bedLocationGroupBox.Enabled = true;
            SetValveGroupBoxEnabled(true);
        }

        /// <summary>
        /// Device events can arrive on any thread, so the call is re-run on the UI thread. The
        /// timer is stopped so that polling does not query the arm while a command runs.
        /// </summary>
        void hathiDevice_CommandExecutionStarted(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                DoInvokeMethod(new MethodInvoker(delegate
                {
                    hathiDevice_CommandExecutionStarted(sender, e);
                }));
            }
            else
            {
                StopArmStatusTimer();
                OnCommandExecutionStarted();
                pendingCommandCount++;
            }
        }

        void hathiDevice_CommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
        {
            if (InvokeRequired)
            {
                DoInvokeMethod(new MethodInvoker(delegate
                {
                    hathiDevice_CommandExecutionFinished(sender, e);
                }));
            }

            else
            {
                pendingCommandCount--;
                // Controls are re-enabled and polling resumes only after the last outstanding
                // command finishes.
                if (pendingCommandCount < 1)
                {
                    pendingCommandCount = 0;
                    OnCommandExecutionFinished(e.ReplyData);
                    StartArmStatusTimer();
                }
            }
        }

        /// <summary>
        /// Ignores events once the handle is gone, then handles them on the UI thread. For the two
        /// injection-valve codes it re-reads the valve from the device. For the two FC codes it
        /// sets the matching radio directly, with the click handlers detached so the display update
        /// sends no command. Any other code is ignored.
        /// </summary>
        void hathiDevice_OnEvent(object sender, IO.ComponentDataEventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
                return;

            DoInvokeMethod(new MethodInvoker(delegate
            {
                IO.LCEventData eventData = e.Data as IO.LCEventData;
                if (eventData != null)
                {
                    switch (eventData.Code)
                    {
                        case "29520": // InjValve_BYPASS_EV
                            ShowFCOrInjectionValveSwitchPosition();
                            break;
                        case "25067":  // FC_VALVE_UP_EV
                            fcValveWasteBypassRadioButton.Click -= fcValveWasteRadioButton_Click;
                            fcValveCollectMainpassRadioButton.Click -= fcValveCollectRadioButton_Click;
                            fcValveWasteBypassRadioButton.Checked = true;
                            fcValveWasteBypassRadioButton.Click += fcValveWasteRadioButton_Click;
                            fcValveCollectMainpassRadioButton.Click += fcValveCollectRadioButton_Click;
                            break;
                        case "25068": // FC_VALVE_DOWN_EV
                            fcValveWasteBypassRadioButton.Click -= fcValveWasteRadioButton_Click;
                            fcValveCollectMainpassRadioButton.Click -= fcValveCollectRadioButton_Click;
                            fcValveCollectMainpassRadioButton.Checked = true;
                            fcValveWasteBypassRadioButton.Click += fcValveWasteRadioButton_Click;
                            fcValveCollectMainpassRadioButton.Click += fcValveCollectRadioButton_Click;
                            break;
                        case "33005": // InjValve_MAINPASS_EV (6007)
                            ShowFCOrInjectionValveSwitchPosition();
                            break;
                        case "33121": // InjValve_INVALID_EV (6007), i.e. wet tubing installed for main pass max flow volume
                            break;
                    }


                }
            }));
        }

        /// <summary>
        /// An entry is written only when reply data is present.
        /// </summary>
        void hathiDevice_DeviceCommandSucceeded(object sender, DeviceEventEventArgs e)
        {
            if (e.ReplyData != null)
            {
                // This is command succcess event, not command accepted. This event will protect from the 'double success' bug.
                AddLog(DeviceLogEntry.CategoryType.DeviceReplyAccepted, Strings.Ok);
            }
        }

        /// <summary>
        /// Only errors from this device's module are logged; event data is checked before reply
        /// data. Code 25025 with a 4-character Param ending in "02" is logged with the localized
        /// palette-empty text; for example, Param "0102" matches but "0201" does not. Event errors
        /// are formatted "desc (EE code,param)" and reply errors "desc (RE code)".
        /// </summary>
        void hathiDevice_DeviceError(object sender, DeviceEventEventArgs e)
        {
            if (hathiDevice.Module == null)
                return;

            if (e.EventData != null && e.EventData.ModuleUniqueIdentifier == hathiDevice.Module.ModuleUniqueIdentifier)
            {
                if (e.EventData.CodeNumber == 25025 && e.EventData.Param.Length == 4 && e.EventData.Param.EndsWith("02"))  // EE_NEEDLE_DOWN_AIR_RELEASED_PALETTE_NOT_PLACED_EV
                    AddLog(DeviceLogEntry.CategoryType.DeviceError, string.Format("{0} (EE {1},{2})", Strings.HoudiniDeviceErrorPaletteEmpty, e.EventData.CodeNumber, e.EventData.Param));
                else
                    AddLog(DeviceLogEntry.CategoryType.DeviceError, string.Format("{0} (EE {1},{2})", e.EventData.CodeDescriptionLocalized, e.EventData.CodeNumber, e.EventData.Param));
            }
            else if (e.ReplyData != null && e.ReplyData.ModuleUniqueIdentifier == hathiDevice.Module.ModuleUniqueIdentifier)
                AddLog(DeviceLogEntry.CategoryType.DeviceError, string.Format("{0} (RE {1})", e.ReplyData.CodeDescriptionLocalized, e.ReplyData.CodeNumber));
        }

        /// <summary>
        /// Editing the volume or speed revalidates the Sample button against the current input and
        /// the arm location.
        /// </summary>
        void textBox_TextChanged(object sender, EventArgs e)
        {
            SetDrawGroupBoxButtonsEnabledState(HathiDevice.ArmLocationType.Unknown);
        }

        /// <summary>
        /// ArmLocationType.Unknown means "ask the device now". If the query fails, only the drawer
        /// button is disabled and the Sample button keeps its state. Otherwise Sample is enabled
        /// only when the arm is at Bed, ReferenceVial or Draw, both numbers are valid and the
        /// drawer button is enabled. For example, an arm at Park disables Sample whatever the
        /// input, and an arm at Bed with the volume "abc" also disables it.
        /// </summary>
        void SetDrawGroupBoxButtonsEnabledState(HathiDevice.ArmLocationType location)
        {
            if (hathiDevice == null)
            {
                mDrawerButton.Enabled = false;
                return;
            }

            if (location == HathiDevice.ArmLocationType.Unknown)
            {
                HathiDevice.Tool tool;
                int outRow, outColumn, outUnit, outFCValvePosition, outInjValvePosition;
                var replyData = hathiDevice.GetArmLocation(out location, out tool, out outUnit, out outRow, out outColumn, out outFCValvePosition, out outInjValvePosition);
                if (replyData == null || !replyData.IsAcceptedCommand)
                {
                    mDrawerButton.Enabled = false;
                    return;
                }
            }

            mSampleButton.Enabled = location == HathiDevice.ArmLocationType.Bed || location == HathiDevice.ArmLocationType.ReferenceVial || location == HathiDevice.ArmLocationType.Draw;
            bool sampleEnabled = mSampleButton.Enabled;

            sampleEnabled &= volumeTextBox.IsValidNumber && speedComboBox.IsValidNumber && mDrawerButton.Enabled;

            mSampleButton.Enabled = sampleEnabled;
        }

        void Instrument_OnActual(object sender, IO.ComponentDataEventArgs e)
        {
        }

        #region Log

        /// <summary>
        /// The action name is the control's Text when the sender is a control, otherwise the
        /// sender's ToString(), so sender must not be null.
        /// </summary>
        void AddLog(object sender, IO.LCReplyData replyData)
        {
            Control control = sender as Control;
            if (control != null)
                AddLog(control.Text, replyData);
            else
                AddLog(sender.ToString(), replyData);
        }

        /// <summary>
        /// Maps the reply type to a log category. Accepted and timeout entries show the action
        /// name, error and impossible entries show the localized code description, and any other
        /// reply type produces no entry.
        /// </summary>
        void AddLog(string actionName, IO.LCReplyData replyData)
        {
            switch (replyData.Type)
            {
                case IO.LCReplyData.ReplyType.ReplyAccepted:
                    AddLog(DeviceLogEntry.CategoryType.DeviceReplyAccepted, actionName);
                    break;
                case IO.LCReplyData.ReplyType.ReplyError:
                    AddLog(DeviceLogEntry.CategoryType.DeviceReplyError, string.Format("{0}", replyData.CodeDescriptionLocalized));
                    break;
                case IO.LCReplyData.ReplyType.ReplyImpossible:
                    AddLog(DeviceLogEntry.CategoryType.DeviceReplyImpossible, string.Format("{0}", replyData.CodeDescriptionLocalized));
                    break;
                case IO.LCReplyData.ReplyType.ReplyTimeout:
                    AddLog(DeviceLogEntry.CategoryType.DeviceReplyTimeout, string.Format("{0}", actionName));
                    break;
            }
        }

        /// <summary>
        /// Do not use this, use AddLog(DeviceLogEntry.CategoryType.Type, "message") instead.
        /// </summary>
        void AddLog(string actionName, System.Drawing.Color backColor, string resultText)
        {
            // Unlike the category overload, this writes on the calling thread, applies no verbose
            // filter and takes a caller-chosen background colour with an empty foreground colour.
            logView.AddLog(actionName, resultText, System.Drawing.Color.Empty, backColor);

            // Need to save time stamp in testresults.
            Xml.TABLE t = AddOrGetResultTable(Strings.TestResultLogsTableName);
            if (t != null)
                AddResultTableRow(t, new string[] { actionName, resultText });
            Test.TestResult.SET_STOPTIME = DateTime.Now;
            UpdateLRSFile();
        }

        /// <summary>
        /// Marshals to the UI thread, then drops DeviceStateChanged entries unless verbose mode is
        /// on. For example, at product level 20 an arm-stopped event appears in neither the view
        /// nor the table.
        /// </summary>
        void AddLog(DeviceLogEntry.CategoryType category, string message)
        {
            if (InvokeRequired)
            {
                DoInvokeMethod(new MethodInvoker(delegate
                {
                    AddLog(category, message);
                }));
            }
            else
            {
                if (!isLogVerboseModeOn && category == DeviceLogEntry.CategoryType.DeviceStateChanged)
                    return;

                var entry = new DeviceLogEntry(category, message);
                logView.AddLog(entry);

                // need to save time stamp in testresults.
                Xml.TABLE t = AddOrGetResultTable(Strings.TestResultLogsTableName);
                // Each shown entry also becomes a table row and advances the stop time, and
                // UpdateLRSFile is called after every entry.
                if (t != null)
                    AddResultTableRow(t, new string[] { entry.Action, entry.Result });
                Test.TestResult.SET_STOPTIME = DateTime.Now;
                UpdateLRSFile();
            }
        }

        #endregion

        /// <summary>
        /// A Sampler reads the injection valve and every other kind reads the FC valve; both
        /// results go into the same radio pair.
        /// </summary>
        void ShowFCOrInjectionValveSwitchPosition()
        {
            if (hathiDevice.Kind == HathiDevice.ModuleKind.Sampler)
                ShowInjectionValveSwitchPosition();
            else
                ShowFCValveSwitchPosition();
        }

        /// <summary>
        /// Reads the FC valve position from the device and checks the matching radio, with handlers
        /// detached so no switch command is sent. Unknown clears both radios unless the kind is
        /// Sampler.
        /// </summary>
        void ShowFCValveSwitchPosition()
        {
            fcValveWasteBypassRadioButton.Click -= fcValveWasteRadioButton_Click;
            fcValveCollectMainpassRadioButton.Click -= fcValveCollectRadioButton_Click;

            HathiDevice.FCValveSwitchPositionType valvePosition;
            hathiDevice.GetFCValveSwitchPosition(out valvePosition);

            switch (valvePosition)
            {
                case HathiDevice.FCValveSwitchPositionType.Collect:
                    fcValveWasteBypassRadioButton.Checked = false;
                    fcValveCollectMainpassRadioButton.Checked = true;
                    break;

                case HathiDevice.FCValveSwitchPositionType.Waste:
                    fcValveCollectMainpassRadioButton.Checked = false;
                    fcValveWasteBypassRadioButton.Checked = true;
                    break;

                case HathiDevice.FCValveSwitchPositionType.Unknown:
                    if (hathiDevice.Kind != HathiDevice.ModuleKind.Sampler)
                    {
                        fcValveCollectMainpassRadioButton.Checked = false;
                        fcValveWasteBypassRadioButton.Checked = false;
                    }
                    break;
            }

            fcValveWasteBypassRadioButton.Click += fcValveWasteRadioButton_Click;
            fcValveCollectMainpassRadioButton.Click += fcValveCollectRadioButton_Click;
        }

        /// <summary>
        /// First undoes any earlier "not available" display, then reads the injector valve. Bypass
        /// checks the waste radio and Mainpass the collect radio. InjValveInvalid on a Sampler
        /// clears and hides both radios and label7 and shows the not-available label. Unknown on a
        /// Sampler keeps the previous checks.
        /// </summary>
        void ShowInjectionValveSwitchPosition()
        {
            fcValveWasteBypassRadioButton.Click -= fcValveWasteRadioButton_Click;
            fcValveCollectMainpassRadioButton.Click -= fcValveCollectRadioButton_Click;

            // reset from injectionn invalid ( main pass not installed)
            injectionValveNotAvailableLabel.Visible = false;
            label7.Visible = true;
            fcValveCollectMainpassRadioButton.Visible = true;
            fcValveWasteBypassRadioButton.Visible = true;

            HathiDevice.InjectorValveSwitchPositionType valvePosition;
            hathiDevice.GetInjectionValveSwitchPosition(out valvePosition);

            switch (valvePosition)
            {
                case HathiDevice.InjectorValveSwitchPositionType.Bypass:
                    fcValveCollectMainpassRadioButton.Checked = false;
                    fcValveWasteBypassRadioButton.Checked = true;
                    break;

                case HathiDevice.InjectorValveSwitchPositionType.Mainpass:
                    fcValveWasteBypassRadioButton.Checked = false;
                    fcValveCollectMainpassRadioButton.Checked = true;
                    break;

                case HathiDevice.InjectorValveSwitchPositionType.InjValveInvalid: // EV 33121 (Main pass tubing not installed)
                    if (hathiDevice.Kind == HathiDevice.ModuleKind.Sampler)
                    {
                        fcValveCollectMainpassRadioButton.Checked = false;
                        fcValveWasteBypassRadioButton.Checked = false;

                        injectionValveNotAvailableLabel.Visible = true;
                        label7.Visible = false;
                        fcValveCollectMainpassRadioButton.Visible = false;
                        fcValveWasteBypassRadioButton.Visible = false;
                    }
                    break;

                case HathiDevice.InjectorValveSwitchPositionType.Unknown:
                    if (hathiDevice.Kind != HathiDevice.ModuleKind.Sampler)
                    {
                        fcValveCollectMainpassRadioButton.Checked = false;
                        fcValveWasteBypassRadioButton.Checked = false;
                    }
                    break;
            }

            fcValveWasteBypassRadioButton.Click += fcValveWasteRadioButton_Click;
            fcValveCollectMainpassRadioButton.Click += fcValveCollectRadioButton_Click;
        }

        /// <summary>
        /// Queries the arm location from the device. On failure it logs the reply's error, if there
        /// is a reply, and leaves every display unchanged. On success it updates the bed selector
        /// (when asked), the Sample button on a Sampler, the FC waste radio, the arm label and the
        /// tool radios.
        /// </summary>
        void ShowArmLocation(bool doSynchronizeTrayAndRackSelector)
        {
            if (hathiDevice == null)
                return;

            HathiDevice.ArmLocationType location;
            HathiDevice.Tool tool;
            int outRow, outCol, outUnit, outFCValvePosition, outInjValvePosition;
            IO.LCReplyData reply = hathiDevice.GetArmLocation(out location, out tool, out outUnit, out outRow, out outCol, out outFCValvePosition, out outInjValvePosition);
            if (reply == null || !reply.IsAcceptedCommand)
            {
                if (reply != null)
                    AddLog(DeviceLogEntry.CategoryType.DeviceReplyError, string.Format("{0} [EE{1}]", reply.CodeDescriptionLocalized, reply.Code));
                return;
            }

            if (location == HathiDevice.ArmLocationType.Bed)
            {
                if (doSynchronizeTrayAndRackSelector)
                {
                    bedLocationSelector.SetCurrentSelectionFromDevice();

                }
            }

            // The location just read is passed in, so SetDrawGroupBoxButtonsEnabledState does not
            // query the device a second time.
            if (hathiDevice.Kind == HathiDevice.ModuleKind.Sampler)
                SetDrawGroupBoxButtonsEnabledState(location);

            // FC Module only
            if (hathiDevice.Kind == HathiDevice.ModuleKind.FractionCollector && !(location == HathiDevice.ArmLocationType.Waste && tool == HathiDevice.Tool.FCValve))
            {
                // On a FractionCollector the waste radio is enabled only when the arm is at Waste
                // holding the FC valve. In any other position the display is forced to Collect and
                // waste cannot be chosen.
                fcValveWasteBypassRadioButton.Enabled = false;
                fcValveWasteBypassRadioButton.Click -= fcValveWasteRadioButton_Click;
                fcValveCollectMainpassRadioButton.Click -= fcValveCollectRadioButton_Click;
                fcValveCollectMainpassRadioButton.Checked = true;
                fcValveWasteBypassRadioButton.Click += fcValveWasteRadioButton_Click;
                fcValveCollectMainpassRadioButton.Click += fcValveCollectRadioButton_Click;
            }
            else
            {
                fcValveWasteBypassRadioButton.Enabled = true;
            }

            // The tool contributes to the label text only when the device has a sampler. An
            // Unknown location takes the group's background colour instead of the info colour.
            armLocationLabel.Text = HathiDevice.ConvertToUserName(location, hathiDevice.HasSampler ? tool : HathiDevice.Tool.Unknown);
            armLocationLabel.BackColor = location == HathiDevice.ArmLocationType.Unknown
                ? groupBox2.BackColor
                : System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Info);
            armLocationLabel.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.InfoText);

            switch (tool)
            {
                case HathiDevice.Tool.Needle:
                    toolFCValveRadioButton.Checked = false;
                    toolNeedleRadioButton.Checked = true;
                    break;
                case HathiDevice.Tool.FCValve:
                    toolFCValveRadioButton.Checked = true;
                    toolNeedleRadioButton.Checked = false;
                    break;
                // A Sampler keeps the previous tool radios when the tool is unknown; other kinds
                // clear both.
                case HathiDevice.Tool.Unknown:
                    if (hathiDevice.Kind != HathiDevice.ModuleKind.Sampler)
                    {
                        toolFCValveRadioButton.Checked = false;
                        toolNeedleRadioButton.Checked = false;
                    }
                    break;
            }
        }


        /// <summary>
        /// Acts only when the waste/bypass radio ends up checked. It logs, sends the switch command
        /// and then re-reads the position from the device, so the radios show the real valve state
        /// rather than just the click.
        /// </summary>
        void fcValveWasteRadioButton_Click(object sender, EventArgs e)
        {
            if (!fcValveWasteBypassRadioButton.Checked)
                return;

            if (hathiDevice.Kind != HathiDevice.ModuleKind.Sampler)
            {
                AddLog(DeviceLogEntry.CategoryType.UserInteraction, Strings.LogEntrySwitchValveToWaste);
                hathiDevice.SwitchFCValve(HathiDevice.FCValveSwitchPositionType.Waste);
                ShowFCValveSwitchPosition();
            }
            else
            {
                AddLog(DeviceLogEntry.CategoryType.UserInteraction, Strings.LogEntrySwitchValveToBypass);
                hathiDevice.SwitchInjectorValve(HathiDevice.InjectorValveSwitchPositionType.Bypass);
                ShowInjectionValveSwitchPosition();
            }
        }

        /// <summary>
        /// The collect/mainpass counterpart of the waste handler: FC kinds switch the FC valve to
        /// Collect and a Sampler switches the injector to Mainpass, and the real position is
        /// re-read afterwards.
        /// </summary>
        void fcValveCollectRadioButton_Click(object sender, EventArgs e)
        {
            if (!fcValveCollectMainpassRadioButton.Checked)
                return;

            if (hathiDevice.Kind != HathiDevice.ModuleKind.Sampler)
            {
                AddLog(DeviceLogEntry.CategoryType.UserInteraction, Strings.LogEntrySwitchValveToCollect);
                hathiDevice.SwitchFCValve(HathiDevice.FCValveSwitchPositionType.Collect);
                ShowFCValveSwitchPosition();
            }
            else
            {
                AddLog(DeviceLogEntry.CategoryType.UserInteraction, Strings.LogEntrySwitchValveToMainpass);
                hathiDevice.SwitchInjectorValve(HathiDevice.InjectorValveSwitchPositionType.Mainpass);
                ShowInjectionValveSwitchPosition();
            }
        }

        /// <summary>
        /// Runs on a pool thread and handles only ES and EV events, blocking on Invoke until the UI
        /// thread has handled each one. Arm and injector-valve codes log and refresh the arm
        /// display with a bed re-sync, and the bed-location code re-syncs the selector. The
        /// communication codes only log, and these entries show only in verbose mode.
        /// </summary>
        protected override void OnEventDataReceived(IO.LCEventData eventData)
        {
            PerformAsyncronous(new MethodInvoker(delegate
            {
                switch (eventData.EventType)
                {
                    case "ES":
                    case "EV":
                        if (!IsDisposed && IsHandleCreated)
                        {
                            Invoke(new MethodInvoker(delegate
                            {
                                switch (eventData.CodeNumber)
                                {
                                    case 25200: // EV_ARM_MOVE_RMI_STARTED
                                    case 25203: // EV_ARM_STOPPED
                                    case 25206: // EV_ARM_HOME
                                    case 29520: // InjValve_BYPASS_EV
                                    case 29523: // InjValve_MOVING_EV
                                    case 29524: // InjValve_MAINPASS_EV
                                        AddLog(DeviceLogEntry.CategoryType.DeviceStateChanged, string.Format(Strings.LogEntryDeviceStateChangedDescription, eventData.CodeDescriptionLocalized, eventData.CodeNumber, eventData.Param));
                                        ShowArmLocation(true);
                                        break;

                                    case 29702: // EV_BEDLOCATION
                                        AddLog(DeviceLogEntry.CategoryType.DeviceStateChanged, string.Format(Strings.LogEntryDeviceStateChangedDescription, eventData.CodeDescriptionLocalized, eventData.CodeNumber, eventData.Param));
                                        bedLocationSelector.SetCurrentSelectionFromDevice();
                                        break;

                                    // Add special log entries for error codes identifying major issues.
                                    case 33194: //  InjValve_COmmunicationFailed_EV            "Internal communication error"; "InjValve_COmmunicationFailed_EV"; 6008
                                    case 33195: //  InjValve_COmmunicationFailed_Recovered_EV  "Internal communication error, recovered"; "InjValve_COmmunicationFailed_Recovered_EV"; 6008
                                        AddLog(DeviceLogEntry.CategoryType.DeviceStateChanged, string.Format(Strings.LogEntryDeviceStateChangedDescription, eventData.CodeDescriptionLocalized, eventData.CodeNumber, eventData.Param));
                                        break;
                                }
                            }));
                        }
                        break;
                    default:
                        break;
                }
            }));
        }

        #region Toolbar Event Handlers

        /// <summary>
        /// The move runs on the UI thread and its reply is not inspected here; outcome entries come
        /// only from the device's succeeded and error handlers.
        /// </summary>
        void mHomeButton_Click(object sender, EventArgs e)
        {
            AddLog(DeviceLogEntry.CategoryType.UserInteraction, mHomeButton.Text);
            var r = hathiDevice.MoveArmToHomePosition();
        }

        /// <summary>
        /// Needs a valid selector selection and a non-null unit. The tool is the FC valve only if
        /// its radio is checked, otherwise Needle. Row 0 is logged with the unit-and-position
        /// format, any other row with the row-and-column format. The move is sent synchronously on
        /// the UI thread.
        /// </summary>
        void mDrawerButton_Click(object sender, EventArgs e)
        {
            HathiDevice.UnitType unit;
            int row;
            int column;
            if (bedLocationSelector.TryGetCurrentSelection(out unit, out row, out column) == false)
            {
                return;
            }
            HathiDevice.Tool tool = toolFCValveRadioButton.Checked ? HathiDevice.Tool.FCValve : HathiDevice.Tool.Needle;
            if (unit == null || hathiDevice == null)
                return;

            if (row == 0)
                AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntryWithUnitPositionTarget,
                    mDrawerButton.Text,
                    unit.UnitNumber,
                    bedLocationSelector.ColumnText,
                    bedLocationSelector.LocationText));
            else
                AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntryWithUnitRowColumnTarget,
                    mDrawerButton.Text,
                    unit.UnitNumber,
                    bedLocationSelector.RowText,
                    bedLocationSelector.ColumnText,
                    bedLocationSelector.LocationText));

            var r = hathiDevice.MoveToPosition(tool, unit, row, column);
        }

        /// <summary>
        /// For Waste the tool follows the module kind (Needle on a Sampler, FC valve otherwise);
        /// every other location uses the tool radio. Reference-vial items take their target from
        /// Tag, and other non-Bed locations move directly. A Bed item uses the selector's selection
        /// and moves on a pool thread.
        /// </summary>
        void otherLocationItem_Click(object sender, EventArgs e)
        {
            LocationMenuItem item = sender as LocationMenuItem;

            if (item != null)
            {
                HathiDevice.Tool tool;
                if (item.Location == HathiDevice.ArmLocationType.Waste)
                    tool = hathiDevice.Kind == HathiDevice.ModuleKind.Sampler ? HathiDevice.Tool.Needle : HathiDevice.Tool.FCValve;
                else
                    tool = toolFCValveRadioButton.Checked ? HathiDevice.Tool.FCValve : HathiDevice.Tool.Needle;

                if (item.Location == HathiDevice.ArmLocationType.ReferenceVial)
                {
                    HathiDevice.ReferenceVialPosition position = item.Tag as HathiDevice.ReferenceVialPosition;
                    if (position == null)
                        return;
                    AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntryReferenceVial, position.ToString()));
                    hathiDevice.MoveToReferenceVial(position.Unit, position.Row, position.Column); // unit 0 == 1, no matter if the unit is of the palette type.
                    return;
                }

                if (item.Location != HathiDevice.ArmLocationType.Bed)
                {
                    AddLog(DeviceLogEntry.CategoryType.UserInteraction, item.Text);
                    hathiDevice.MoveArm(tool, item.Location);
                    return;
                }

                HathiDevice.UnitType unit;
                int row, column;
                if (!bedLocationSelector.TryGetCurrentSelection(out unit, out row, out column))
                {
                    return;
                }
                if (unit == null || hathiDevice == null)
                    return;

                if (row == 0)
                    AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntryWithUnitPositionTarget,
                        mDrawerButton.Text,
                        unit.UnitNumber,
                        bedLocationSelector.ColumnText,
                        bedLocationSelector.LocationText));
                else
                    AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntryWithUnitRowColumnTarget,
                        mDrawerButton.Text,
                        unit.UnitNumber,
                        bedLocationSelector.RowText,
                        bedLocationSelector.ColumnText,
                        bedLocationSelector.LocationText));

                // The unit is copied to a local variable that the background delegate captures.
                HathiDevice.UnitType unitType = unit;
                PerformAsyncronous(new MethodInvoker(delegate
                {
                    var temp = hathiDevice.MoveToPosition(tool, unitType, row, column);
                }));
            }
        }

        /// <summary>
        /// Needs a selected unit; without one it logs a user error and sends nothing. The log shows
        /// the volume in µL and the speed in µL/min, or the Maximum text alone when speed is -1. A
        /// temporary Abort button replaces the Sample button while the draw runs on a pool thread.
        /// </summary>
        void mSampleButton_Click(object sender, EventArgs e)
        {
            Control control = sender as Control;
            var rack = bedLocationSelector.SelectedUnit;
            if (rack == null)
            {
                AddLog(DeviceLogEntry.CategoryType.UserInteractionError, Strings.LogEntryNoUnitSpecified);
                return;
            }

            AddLog(DeviceLogEntry.CategoryType.UserInteraction, string.Format(Strings.LogEntryWithVolumeAndSpeed, control.Text, string.Format(Strings.ValueWithUnit, volumeTextBox.Text, Strings.UnitMicroliter), speedComboBox.Number == -1 ? speedComboBox.Text : string.Format(Strings.ValueWithUnit, speedComboBox.Text, Strings.UnitMicroliterPerMinute)));
            // A new Abort button is created for each draw, placed exactly over the hidden Sample
            // button, and disposed once the draw returns. Exceptions thrown by the abort command
            // are caught.
            Button abortButton = new Button() { Size = mSampleButton.Size, Location = mSampleButton.Location };
            abortButton.Parent = drawGroupBox;
            abortButton.Text = "Abort";
            abortButton.FlatStyle = FlatStyle.System;
            mSampleButton.Visible = false;
            abortButton.Refresh();
            abortButton.Click += (a, b) =>
            {
                try
                {
                    hathiDevice.SendAbortCommand();
                }
                catch { }
            };

            PerformAsyncronous(new MethodInvoker(delegate
            {
                // A speed of -1 (Maximum) sends SpeedParameterMode.Draw. Any other value is sent
                // as Percent. For example, 50 sends Percent with 50. The volume's double value is
                // cast to int. A draw call that throws is logged as a device error.
                try
                {
                    // Speed -1 selects SpeedParameterMode.AsMethod and any other speed selects
                    // AsProvided; both pass (int)speedComboBox.Number, so Maximum sends -1. The
                    // volume is truncated, so 12.7 becomes 12.
                    hathiDevice.DoDrawFromCurrentSamplePosition((int)volumeTextBox.Number, speedComboBox.Number == -1 ? HathiDevice.SpeedParameterMode.AsMethod : HathiDevice.SpeedParameterMode.AsProvided, (int)speedComboBox.Number);
                }
                catch (Exception ex)
                {
                    AddLog(DeviceLogEntry.CategoryType.DeviceError, ex.Message);
                }

                // The sample button is restored and the Abort button disposed on the UI thread
                // once the draw call returns or throws.
                DoInvokeMethod(new MethodInvoker(delegate
                {
                    mSampleButton.Visible = true;
                    abortButton.Dispose();
                }));
            }));
        }

        /// <summary>
        /// Starts the delegate on a pool thread and returns at once. An exception inside it is kept
        /// in the discarded task, so callers catch their own exceptions and marshal any UI work
        /// back themselves.
        /// </summary>
        void PerformAsyncronous(MethodInvoker method)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                method.Invoke();
            });
        }

        /// <summary>
        /// The needle-up command runs on a pool thread so the UI stays responsive; its reply is not
        /// used here.
        /// </summary>
        void mNeedleUpButton_Click(object sender, EventArgs e)
        {
            AddLog(DeviceLogEntry.CategoryType.UserInteraction, mNeedleUpButton.Text);

            PerformAsyncronous(new MethodInvoker(delegate
            {
                var r = hathiDevice.DoNeedleUp();
            }));
        }
        #endregion

        /// <summary>
        /// The clear-error command is sent synchronously on the UI thread after the user action is
        /// logged.
        /// </summary>
        void clearErrorButton_Click(object sender, EventArgs e)
        {
            AddLog(DeviceLogEntry.CategoryType.UserInteraction, clearErrorButton.Text);

            hathiDevice.DoClearError();
        }

        #region ILdtVisualStyleSupport Members

        /// <summary>
        /// After the base style is applied, ShowArmLocation(false) repaints the arm label in the
        /// new colours, and the not-available label is restyled. Each call builds a new italic font
        /// from the current one.
        /// </summary>
        void Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.ILdtVisualStyleSupport.ApplyVisualStyle(Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
            base.ApplyVisualStyle(visualStyle);
            ShowArmLocation(false);

            injectionValveNotAvailableLabel.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlDarkDark);
            injectionValveNotAvailableLabel.Font = new System.Drawing.Font(injectionValveNotAvailableLabel.Font, System.Drawing.FontStyle.Italic);
        }


        #endregion

        /// <summary>
        /// Wraps an arm location for display in a list; ToString gives the user-facing name with no
        /// tool.
        /// </summary>
        class LocationComboBoxItem
        {
            public HathiDevice.ArmLocationType Location
            {
                get;
                set;
            }

            public LocationComboBoxItem(HathiDevice.ArmLocationType location)
            {
                Location = location;
            }

            public override string ToString()
            {
                return HathiDevice.ConvertToUserName(Location, HathiDevice.Tool.Unknown);
            }

        }

        /// <summary>
        /// A menu item that carries its arm location. Its text comes from the user-facing name with
        /// no tool, and clicks go to the handler passed in. Reference-vial items overwrite Text
        /// after construction.
        /// </summary>
        class LocationMenuItem : ToolStripMenuItem
        {
            public HathiDevice.ArmLocationType Location
            {
                get;
                set;
            }

            public LocationMenuItem(HathiDevice.ArmLocationType location, EventHandler onClick)
                : base(string.Empty, null, onClick)
            {
                Location = location;
                Text = ToString();
            }

            public override string ToString()
            {
                return HathiDevice.ConvertToUserName(Location, HathiDevice.Tool.Unknown);
            }
        }
    }
}
