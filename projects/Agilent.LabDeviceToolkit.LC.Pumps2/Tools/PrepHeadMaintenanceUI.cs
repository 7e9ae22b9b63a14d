/*
 * Drives a step-by-step maintenance procedure for the four heads (AL, AR, BL, BR) of a Cetus pump,
 * built on TaskListUI. The head selection control sets SelectedHeads and the Service/Exchange
 * radio buttons set Mode, and any change to either rebuilds the step list through
 * InitializeProcedureSteps. Each step handler works on the pump held in Pump, which LoadICLPump
 * resolves on UI initialization or at the first step. Parking runs asynchronously and hands
 * control back through callbacks, while the tag check reads and rewrites each head's EEPROM data
 * through PumpHeadTagData and PumpHeadTagContent. The EMF step resets per-head counters chosen in
 * a dialog and records each outcome in resultValues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.TaskList;
using Agilent.LabDeviceToolkit.UIControls;
using Agilent.LabDeviceToolkit.UIControls2;
using Heads = Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps.ICL_Pump_Cetus.Heads;


namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tools
{
    /// <summary>
    /// Preparation Head maintenance user interface
    /// </summary>
    public partial class PrepHeadMaintenanceUI : TaskListUI
    {
        /// <summary>
        /// Service adds a dedicated service step and offers piston and seal counters in the EMF
        /// dialog; Exchange uses the exchange wording in the assemble steps.
        /// </summary>
        public enum ToolMode { Service, Exchange }

        /// <summary>
        /// Starts at 1, so Piston, Seal and Follower are 1, 2 and 3. These numbers are the
        /// CheckBoxDialogItem IDs that ResetEMFCounters switches on.
        /// </summary>
        public enum EMFs { Piston = 1, Seal, Follower }

        private BorderedPanel borderedPanel1;
        private PrepHeadSelection cetusHeadSelection1;
        private BorderedPanel borderedPanel2;
        private GroupBox groupBox1;
        private RadioButton rbService;
        private RadioButton rbExchange;

        /// <summary>
        /// Flag combination of the heads chosen in the selection control. It decides which steps
        /// are built and which heads are parked, named in messages and offered for EMF reset.
        /// </summary>
        private Heads SelectedHeads { get; set; }

        /// <summary>
        /// The side being parked, set by PerformParkLeftHeads or PerformParkRightHeads just before
        /// PerformParkHeads and ParkHeads read it.
        /// </summary>
        private Heads CurrentHeads { get; set; }

        /// <summary>
        /// Null until LoadICLPump runs. Every step handler dereferences it, so a step must not run
        /// before the pump is loaded.
        /// </summary>
        private ICL_Pump_Cetus Pump { get; set; }

        private ToolMode Mode { get; set; }

        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrepHeadMaintenanceUI"/> class.
        /// </summary>
        public PrepHeadMaintenanceUI()
        {
            // Must run before SetMode, because SetMode uses cetusHeadSelection1, which is created
            // here.
            InitializeComponent();
            ShowModuleStatus = false;
            DoShowHelpAutomatically = false;

            // All four heads start selected, so the initial step list covers both positions.
            SelectedHeads = Heads.AL | Heads.AR | Heads.BL | Heads.BR;
            SetMode(ToolMode.Service, true);
            InitializeProcedureSteps();

            // The pump is resolved later, on UIInitialized, not in the constructor. While it is
            // null, InitializeProcedureSteps always includes the EMF reset step.
            Pump = null;

            UIInitialized += PrepHeadMaintenanceUI_UIInitialized;
        }

        /// <summary>
        /// Called after UI initialization.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void PrepHeadMaintenanceUI_UIInitialized(object sender, EventArgs e)
        {
            // Does nothing if the pump was already loaded, so a second call from
            // Step_OpenPurgeValve is harmless.
            LoadICLPump();
        }

        /// <summary>
        /// Initialize procedure steps.
        /// </summary>
        protected override void InitializeProcedureSteps()
        {
            // Step order: open purge valves, park and remove left, park and remove right, service
            // (Service mode only), assemble right, a second left park when both sides are
            // selected, assemble left, check tags, reset EMF counters (when the condition below
            // holds), close purge valve.
            startButton.Enabled = true;
            // The list is cleared first because this method runs again on every selection or mode
            // change. Without the clear, steps would pile up.
            procedureSteps.Clear();
            procedureSteps.AddStep(Strings.dialogOpenPurgeValves, Strings.PrepMaintTaskStepInfoOpenPurgeValveNext, Step_OpenPurgeValve);

            AddParkAndRemoveStep(PrepHeadSelection.HeadPosition.Left, PerformParkLeftHeads);
            AddParkAndRemoveStep(PrepHeadSelection.HeadPosition.Right, PerformParkRightHeads);

            if (Mode.Equals(ToolMode.Service))
            {
                procedureSteps.AddStep(string.Format(Strings.PrepMaintTaskServiceHeads, 
                    GetPumpHeadString(SelectedHeads)),
                    string.Format(Strings.PrepMaintTaskServiceHeads, GetPumpHeadString(SelectedHeads)),
                    Step_WaitForNext);
            }

            AddAssembleStep(PrepHeadSelection.HeadPosition.Right);
            // Only when both sides are selected is the left pair parked again here, between
            // assembling the right heads and assembling the left. This park has no removal step.
            if (PrepHeadSelection.HeadPositionSelected(SelectedHeads, PrepHeadSelection.HeadPosition.Right) && 
                PrepHeadSelection.HeadPositionSelected(SelectedHeads, PrepHeadSelection.HeadPosition.Left))
            {
                AddParkAndRemoveStep(PrepHeadSelection.HeadPosition.Left, PerformParkLeftHeads, true);
            }

            AddAssembleStep(PrepHeadSelection.HeadPosition.Left);

            procedureSteps.AddStep(Strings.Step_CheckTagContents, string.Empty, Step_CheckTagContent);

            // The pump is checked for null first, so before it is loaded the step is always added.
            // In Exchange mode the step is kept only for a "7161B" pump, the only type that offers
            // the follower counter.
            if(Mode == ToolMode.Service || Pump == null || Pump.MatchesType("7161B"))
            {
                procedureSteps.AddStep(Strings.PrepMaintTaskResetEMF, Strings.PrepMaintTaskResetEMFInfo, Step_ResetAllEMFCounters);
            }
            procedureSteps.AddStep(Strings.dialogClosePurgeValve, Strings.PrepMaintTaskStepInfoClosePurgeValveNext, Step_WaitForNext);            
            base.InitializeProcedureSteps();
        }

        /// <summary>
        /// Picks the singular or plural word by counting selected heads. For example, AL alone
        /// gives PrepMaintPumpHead, and AL plus BR gives PrepMaintPumpHeads.
        /// </summary>
        private string GetPumpHeadString(Heads input)
        {
            int count = 0;
            foreach (Heads suffix in new[] { Heads.AL, Heads.AR, Heads.BL, Heads.BR })
            {
                if (PrepHeadSelection.IsHeadSelected(input, suffix))
                    count++;
            }
            return count > 1 ? Strings.PrepMaintPumpHeads : Strings.PrepMaintPumpHead;
        }

        /// <summary>
        /// Resets the EMF counter.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TaskListProcedureStepData.ProcedureEventArgs"/> instance containing the event data.</param>
        private void Step_ResetAllEMFCounters(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            string error;
            // If the dialog is cancelled, or no counters apply, this returns true and the step
            // completes normally.
            if(ShowResetEMFCounterDialog(out error))
            {
                FinalizeProcedureStep(e.StepData, true, allowedRepetitions: true);
            }
            else
            {
                DoInvokeMethod(() =>
                {
                    // On failure the start button is disabled, the step is marked as failed, and
                    // canClose is set so the tool can still be closed.
                    startButton.Enabled = false;
                    HandleError(e.StepData, string.Format(error));
                });
                canClose = true;
            }
        }

        /// <summary>
        /// Adds nothing when no head on that side is selected. Otherwise it fills the Exchange or
        /// Service text with the side name, the singular or plural word and the head names.
        /// </summary>
        private void AddAssembleStep(PrepHeadSelection.HeadPosition position)
        {
            if (PrepHeadSelection.HeadPositionSelected(this.SelectedHeads, position))
            {
                bool multipleHeads;
                string headString = this.GetSelectedHeadShortStringForPosition(position, out multipleHeads);
                string headPlural = multipleHeads ? Strings.PrepMaintPumpHeads : Strings.PrepMaintPumpHead;
                string posString = position == PrepHeadSelection.HeadPosition.Left ? Strings.PositionLeft : Strings.PositionRight;
                if (Mode == ToolMode.Exchange)
                {
                    procedureSteps.AddStep(string.Format(Strings.PrepMaintTaskStepAssembleExchangedHeads, posString, headPlural, headString),
                        string.Format(Strings.PrepMaintTaskStepAssembleExchangeddHeadsInfo, posString, headPlural, headString), this.Step_WaitForNext);
                }
                else
                {
                    procedureSteps.AddStep(string.Format(Strings.PrepMaintTaskStepAssembleServicedHeads, posString, headPlural, headString),
                        string.Format(Strings.PrepMaintTaskStepAssembleServicedHeadsInfo, posString, headPlural, headString), this.Step_WaitForNext);
                }
            }
        }

        /// <summary>
        /// Adds a park step run by parkmethod and, unless hideRemoveStep is set, a removal step
        /// that waits for Next. Nothing is added if no head on that side is selected.
        /// </summary>
        private void AddParkAndRemoveStep(PrepHeadSelection.HeadPosition position, EventHandler<TaskListProcedureStepData.ProcedureEventArgs> parkmethod, bool hideRemoveStep = false)
        {
            if (PrepHeadSelection.HeadPositionSelected(this.SelectedHeads, position))
            {
                bool multipleHeads;
                string headString = this.GetSelectedHeadShortStringForPosition(position, out multipleHeads);
                string headPlural = multipleHeads ? Strings.PrepMaintPumpHeads : Strings.PrepMaintPumpHead;
                string posString = position == PrepHeadSelection.HeadPosition.Left ? Strings.PositionLeft : Strings.PositionRight;
                procedureSteps.AddStep(string.Format(Strings.PrepMaintTaskStepParkingHeads, posString, headPlural, headString),
                    string.Format(Strings.PrepMaintTaskStepInfoWaitHeadsParked, headPlural), parkmethod);

                if (!hideRemoveStep)
                {
                    procedureSteps.AddStep(string.Format(Strings.PrepMaintTaskStepRemoveHeads, posString, headPlural, headString),
                    string.Format(Strings.PrepMaintTaskStepInfoRemoveHeads, posString, headPlural, headString), this.Step_WaitForNext);
                }
            }
        }

        private string GetSelectedHeadShortStringForPosition(PrepHeadSelection.HeadPosition pos, out bool multipleHeads)
        {
            string selection = string.Empty;
            multipleHeads = false;

            List<Heads> selectedHeads = new List<Heads>();
            foreach (Heads head in Enum.GetValues(typeof(Heads)))
            {
                // Matches the second letter of the head name against the first letter of the
                // position name. For example, "AL"[1] and "Left"[0] are both 'L', so AL and BL
                // belong to Left.
                if (head.ToString()[1].Equals(pos.ToString()[0]) && PrepHeadSelection.IsHeadSelected(this.SelectedHeads, head))
                {
                    selectedHeads.Add(head);
                }
            }

            // One head gives its bare name, such as "BL". Two or more give ParkingHeadsXandY
            // filled with the first two heads and set multipleHeads. If none match, the result is
            // empty.
            if (selectedHeads.Count == 1)
            {
                selection = selectedHeads[0].ToString();
            } 
            else if (selectedHeads.Count > 1)
            {
                selection = string.Format(Strings.ParkingHeadsXandY, selectedHeads[0], selectedHeads[1]);
                multipleHeads = true;
            }

            return selection;
        }

        /// <summary>
        /// Opens the purge valves by switching the pump off.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TaskListProcedureStepData.ProcedureEventArgs"/> instance containing the event data.</param>
        private void Step_OpenPurgeValve(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            LoadICLPump();

            // The step is left in UserInteraction after switching the pump off. It completes only
            // when the user presses Next.
            e.StepData.State = ProcedureView.ViewState.UserInteraction;
            SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information, helpContent);

            Pump.SwitchOff();

            e.StepData.State = ProcedureView.ViewState.UserInteraction;
            WaitForNextButtonPressed((a, b) =>
            {
                FinalizeProcedureStep(e.StepData, true, allowedRepetitions: true);
            });
        }

        /// <summary>
        /// Waits for next.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TaskListProcedureStepData.ProcedureEventArgs"/> instance containing the event data.</param>
        private void Step_WaitForNext(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information, helpContent);

            e.StepData.State = ProcedureView.ViewState.UserInteraction;
            // Shared by the removal, service, assemble and close-purge-valve steps. When Next is
            // pressed it sends "CLER" to the pump before completing, so Pump must be loaded by
            // then.
            WaitForNextButtonPressed((a, b) =>
            {
                Pump.SendCommand("CLER");
                FinalizeProcedureStep(e.StepData, true, allowedRepetitions: true);
            });
        }

        /// <summary>
        /// Checks the tag content.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TaskListProcedureStepData.ProcedureEventArgs"/> instance containing the event data.</param>
        private void Step_CheckTagContent(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information, helpContent);

            e.StepData.State = ProcedureView.ViewState.Processing;
            // Always four entries in AL, AR, BL, BR order, which the fixed-size loops below rely
            // on.
            List<PumpHeadTagData> pumpHeadData = DoReadTagData();

            string notReadyPartNumber = string.Empty;
            for (int i = 0; i < 4; i++)
            {
                if(pumpHeadData[i].State.Equals(TagState.NotReady))
                {
                    notReadyPartNumber += pumpHeadData[i].ToString() + ", ";
                }
            }
            if (!string.IsNullOrEmpty(notReadyPartNumber))
            {
                string errText = string.Format(Strings.ErrPumpHeadTagNotReady, notReadyPartNumber.TrimEnd(',', ' '));
                // Retry re-runs this whole step, reading all four tags again. Cancel fails the
                // step with the same message.
                if (MessageBox.Show(this, errText, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error) == DialogResult.Retry)
                {
                    Step_CheckTagContent(sender, e);
                    return;
                }
                else
                {
                    HandleError(e.StepData, errText);
                }
            }
            else
            {
                // True only when all four tags are Ok and share head AL's part number. For
                // example, if BR is Invalid or has a different PN, the part number dialog is
                // shown.
                bool areTagContentsEqual = pumpHeadData[0].State.Equals(TagState.Ok);
                for(int i = 1; i < 4; i++)
                {
                    areTagContentsEqual &= pumpHeadData[i].State.Equals(TagState.Ok) && 
                                            pumpHeadData[0].Contents.GetContent("PN")
                                            == pumpHeadData[i].Contents.GetContent("PN");
                }
                if (!areTagContentsEqual)
                {
                    string partNumber = string.Empty;
                    // Pre-fills the dialog with the first non-empty PN in AL, AR, BL, BR order, or
                    // an empty string if there is none.
                    for(int i = 0; i < 4; i++)
                    {
                        if (pumpHeadData[i].Contents.IsValid("PN"))
                        {
                            partNumber = pumpHeadData[i].Contents.GetContent("PN");
                            break;
                        }
                    }
                    PrepHeadPartNumberForm form = new PrepHeadPartNumberForm { Text = Test.TestXML.NameForLocalizedUI };
                    form.SetSelectedPumpHead(partNumber, false);
                    if (form.ShowDialog(this) == DialogResult.Cancel)
                    {
                        FinalizeProcedureStep(e.StepData, false, false);
                        e.StepData.State = ProcedureView.ViewState.Error;
                        return;
                    }
                    partNumber = form.GetSelectedPumpHead();
                    for (int i = 0; i < 4; i++)
                    {
                        // DoReadTagData cleared all modified flags, so Modified becomes true only
                        // where this PN differs from the stored one. DoWrite then writes that
                        // entry, plus any empty entries filled from GetDefault, verified because
                        // doDeepCheck is true.
                        pumpHeadData[i].Contents.SetContent("PN", partNumber);
                        if (pumpHeadData[i].Contents.Modified)
                        {
                            SetHintBoxProperties(string.Format(Strings.HintWritingTagData, pumpHeadData[i].ToString()), MessageBoxIcon.Information, helpContent);
                            // The first failed write stops the step, so heads later in the order
                            // are left unwritten.
                            if (!pumpHeadData[i].DoWrite(Pump, true))
                            {
                                SetHintBoxProperties(string.Empty, MessageBoxIcon.Information, helpContent);
                                string message = string.Format(Strings.ErrPumpHeadTagWriteFailed, pumpHeadData[i].ToString());

                                MessageBox.Show(this, message, Test.TestXML.NameForLocalizedUI, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                HandleError(e.StepData, message);
                                return;
                            }
                        }
                    }
                    SetHintBoxProperties(string.Empty, MessageBoxIcon.Information, helpContent);
                }

                FinalizeProcedureStep(e.StepData, true, allowedRepetitions: true);
            }
        }

        /// <summary>
        /// Executes the procedure step Park Left Heads .
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TaskListProcedureStepData.ProcedureEventArgs"/> instance containing the event data.</param>
        private void PerformParkLeftHeads(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            // & binds tighter than |, so this is (SelectedHeads & AL) | (SelectedHeads & BL). It
            // keeps only the selected left heads.
            CurrentHeads = SelectedHeads & Heads.AL | SelectedHeads & Heads.BL;
            
            PerformParkHeads(e);
        }

        /// <summary>
        /// Executes the procedure step Park Right Heads.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="TaskListProcedureStepData.ProcedureEventArgs"/> instance containing the event data.</param>
        private void PerformParkRightHeads(object sender, TaskListProcedureStepData.ProcedureEventArgs e)
        {
            CurrentHeads = SelectedHeads & Heads.AR | SelectedHeads & Heads.BR;
            
            PerformParkHeads(e);
        }

        private void PerformParkHeads(TaskListProcedureStepData.ProcedureEventArgs e)
        {
            SetHintBoxProperties(e.StepData.Hint, MessageBoxIcon.Information, helpContent);

            e.StepData.State = ProcedureView.ViewState.Processing;
            // Parks the A pair first and the B pair only from the first pair's success callback,
            // then completes the step. For example, with CurrentHeads = AL|BL, AL is parked, then
            // BL, then the step is finalized.
            ParkHeads(e, Heads.AL, Heads.AR, () => {
                ParkHeads(e, Heads.BL, Heads.BR, () => {
                    FinalizeProcedureStep(e.StepData, true, allowedRepetitions: true);
                });
            });
        }

        private void ParkHeads(TaskListProcedureStepData.ProcedureEventArgs e, Heads leftHead, Heads rightHead, Action actionOnSuccess)
        {
            // If neither head of the pair is in CurrentHeads, the pair is skipped and the chain
            // continues at once.
            if (PrepHeadSelection.IsHeadSelected(CurrentHeads, leftHead) || PrepHeadSelection.IsHeadSelected(CurrentHeads, rightHead))
            {
                ParkHeadsAsynchronusly(CurrentHeads & leftHead | CurrentHeads & rightHead, (reply) =>
                {
                    if (!reply)
                    {
                        // This callback is called from the work passed to ExecuteAsynchronous, so
                        // the UI changes on failure go through DoInvokeMethod.
                        DoInvokeMethod(() =>
                        {
                            startButton.Enabled = false;
                            HandleError(e.StepData, string.Format(reply.ErrorMessage));
                        });
                    }
                    else
                    {
                        actionOnSuccess();
                    }
                });
            }
            else
            {
                actionOnSuccess();
            }
        }

        private void ParkHeadsAsynchronusly(Heads headsToPark, Action<ICL_Reply> callback)
        {
            ExecuteAsynchronous(() =>
            {
                // If an "AdvancedMode" state machine exists and is not at code 28009, the pump
                // waits for that state before parking.
                var advancedMode = Pump.LookupStateMachine("AdvancedMode");
                if (advancedMode != null && advancedMode.CodeNumber != 28009)
                {
                    Pump.WaitForDefinedState(28009, 120000);
                }

                ICL_Reply reply = new ICL_Reply();
                // Heads are parked one at a time in fixed order. The first failed reply goes to
                // the callback and stops the loop. After each success "CLER" is sent.
                foreach (Heads head in new[] { Heads.AL, Heads.AR, Heads.BL, Heads.BR })
                {
                    if (PrepHeadSelection.IsHeadSelected(headsToPark, head))
                    {
                        reply = Pump.ParkHead(head);

                        if (!reply)
                        {
                            callback?.Invoke(reply);
                            return;
                        }

                        Pump.SendCommand("CLER");
                    }
                    
                }
                // After the loop the callback gets the last head's reply, or the newly created
                // ICL_Reply if no head in headsToPark was selected.
                callback?.Invoke(reply);
            });
        }

        private void cetusHeadSelection1_SelectionChanged(object sender, EventArgs e)
        {
            this.SelectedHeads = cetusHeadSelection1.SelectedHeads;
            // Rebuilds the step list so that the park, remove, assemble and EMF steps match the
            // new selection.
            this.InitializeProcedureSteps();
        }

        private void RadioButons_CheckedChanged(object sender, EventArgs e)
        {
            // Only rbExchange is subscribed. Because both buttons sit in groupBox1, checking
            // either one changes rbExchange.Checked and raises this handler.
            SetMode(rbExchange.Checked? ToolMode.Exchange : ToolMode.Service);
        }

        private void LoadICLPump()
        {
            if (Pump == null)
            {
                // Builds an instrument on the toolkit's device driver and picks the Cetus module
                // whose identifier matches ModuleUnderTest, then sends "CLER" to it once.
                ICL_Instrument temp = new ICL_Instrument(Instrument.DeviceDriver, true);
                Pump = temp.GetModule<ICL_Pump_Cetus>(ModuleUnderTest.ModuleUniqueIdentifier);
                Pump.SendCommand("CLER");
            }
        }

        private void SetMode(ToolMode toolMode, bool autoSet = false)
        {
            Mode = toolMode;
            // autoSet is true only for the call from the constructor. The selection rule is always
            // AllPossible, whatever the mode.
            cetusHeadSelection1.SetCheckRule(PrepHeadSelection.SelectionRule.AllPossible, autoSet);
            InitializeProcedureSteps();
        }

        private string GetModeString(ToolMode mode)
        {
            switch(mode)
            {
                case ToolMode.Exchange:
                    return Strings.ModeExchange;
                default:
                    return Strings.ModeService;
            }
        }

        /// <summary>
        /// Each PumpHeadTagData holds one of these values: Undefined until read, NotReady if the
        /// EEPROM status check fails, and otherwise Ok or Invalid from Apply.
        /// </summary>
        private enum TagState { Undefined=0x00, Ok = 0x01, NotReady = 0x02, Invalid = 0x04 }

        /// <summary>
        /// Pairs one head's tag contents with the state found when it was read.
        /// Step_CheckTagContent compares states and part numbers across the four instances.
        /// </summary>
        private class PumpHeadTagData
        {
            public TagState State { get; set; }
            public PumpHeadTagContent Contents { get; set; }

            public PumpHeadTagData(Heads head)
            {
                State = TagState.Undefined;
                Contents = new PumpHeadTagContent(head);
            }

            public void Apply(List<EEPROM_Details> details, bool doResetModified)
            {
                Contents.Apply(details, doResetModified);
                // A tag is Ok only when both the SN and the PN entries are non-empty. A missing
                // entry or a null read gives Invalid.
                State = Contents.IsValid("SN") && Contents.IsValid("PN") ? TagState.Ok : TagState.Invalid;
            }

            public bool DoWrite(ICL_Pump_Cetus pump, bool doDeepCheck)
            {
                return Contents.DoWrite(pump, doDeepCheck);
            }

            public override string ToString()
            {
                // The bare head name, such as "AR", used in error and hint messages.
                return Contents.Head.ToString();
            }
        }

        private List<PumpHeadTagData> DoReadTagData()
        {
            List<PumpHeadTagData> allTagData = new List<PumpHeadTagData>
            {
                new PumpHeadTagData(Heads.AL),
                new PumpHeadTagData(Heads.AR),
                new PumpHeadTagData(Heads.BL),
                new PumpHeadTagData(Heads.BR)
            };

            foreach (PumpHeadTagData tagData in allTagData)
            {
                // A head whose EEPROM status is not "Ready" is marked NotReady and is not read, so
                // its contents stay at the empty values set by the constructor.
                if (!Pump.TagEEProm.CheckStatus(tagData.Contents.EEPromName, "Ready", false))
                {
                    tagData.State = TagState.NotReady;
                }
                else
                {
                    List<EEPROM_Details> details = Pump.TagEEProm.Read(tagData.Contents.EEPromName);
                    // Passing true clears every modified flag after loading, so later SetContent
                    // calls mark only real changes for DoWrite.
                    tagData.Apply(details, true);
                }
            }
            return allTagData;
        }

        /// <summary>
        /// Shows the dialog to the user that allows to select which EMF counters shall be reset.
        /// </summary>
        /// <param name="error">In case of error this reference returns a string message with error code.</param>
        /// <returns>True if operation was successful.</returns>
        private bool ShowResetEMFCounterDialog(out string error)
        {
            error = string.Empty;
            bool resetEMFSuccess = true;

            List<CheckBoxDialogItem> counters = new List<CheckBoxDialogItem>();

            // Piston and seal counters are offered only in Service mode. The follower counter is
            // offered only on a "7161B" pump. With neither, no dialog is shown and the result is
            // true.
            if (Mode == ToolMode.Service)
            {
                counters.Add(new CheckBoxDialogItem((int)EMFs.Piston, Strings.PrepMaintPiston));
                counters.Add(new CheckBoxDialogItem((int)EMFs.Seal, Strings.PrepMaintSeal, true));
            }
            if(Pump.MatchesType("7161B"))
            {
                counters.Add(new CheckBoxDialogItem((int)EMFs.Follower, Strings.PrepMaintFollower));
            }
            if (counters.Count <= 0)
            {
                return resetEMFSuccess;
            }

            MultiCheckBoxDialog dialog = new MultiCheckBoxDialog();
            Dictionary<string, List<CheckBoxDialogItem>> options = new Dictionary<string, List<CheckBoxDialogItem>>();
            foreach (Heads head in new[] { Heads.AL, Heads.AR, Heads.BL, Heads.BR })
            {
                if (PrepHeadSelection.IsHeadSelected(this.SelectedHeads, head))
                {
                    // Each selected head gets its own cloned items, so ticking a box for one head
                    // does not change another head's list.
                    options.Add(head.ToString(), new List<CheckBoxDialogItem>(counters.Select(i => (CheckBoxDialogItem)i.Clone()).ToList()));
                }
            }

            dialog.Configure(Strings.PrepMaintChanges, Strings.PrepMaintSelectChangesForHeads, options);
            if (ShowDlgModal(dialog) == DialogResult.OK)
            {
                foreach (KeyValuePair<string, List<CheckBoxDialogItem>> head in dialog.Selection)
                {
                    foreach (CheckBoxDialogItem counter in head.Value)
                    {
                        string counterError;
                        // Success is AND-ed over every head and counter, so one failure makes the
                        // result false. The first non-empty error text is kept in error and later
                        // ones are dropped.
                        resetEMFSuccess &= ResetEMFCounters((Heads)Enum.Parse(typeof(Heads), head.Key, true), counter, out counterError);
                        if (string.IsNullOrEmpty(error))
                            error = counterError;
                    }
                }
            }
            return resetEMFSuccess;
        }

        private bool ResetEMFCounters(Heads head, CheckBoxDialogItem item, out string error)
        {
            List<LCReplyData> replies = new List<LCReplyData>();
            error = string.Empty;
            string dataString = string.Empty;

            // Commands are sent only for ticked items. Unticked items still record "No" in
            // resultValues, and an unknown ID returns true without recording anything.
            switch(item.ID)
            {
                case (int)EMFs.Piston:
                    if (item.Value)
                    {
                        replies.Add(Pump.SendCommand(string.Format("HTAG:NEW_PISTON '{0}'", head.ToString())));
                    }
                    dataString = Strings.PrepMaintPiston;
                    break;
                case (int)EMFs.Seal:
                    if (item.Value)
                    {
                        replies.Add(Pump.SendCommand(string.Format("HTAG:NEW_SEALS '{0}'", head.ToString())));
                    }
                    dataString = Strings.PrepMaintSeal;
                    break;
                case (int)EMFs.Follower:
                    if (item.Value)
                    {
                        // The follower reset uses only the first letter of the head. For example,
                        // BR sends 'DWCB' and 'DVCB', so both heads of a pair get the same two
                        // commands.
                        replies.Add(Pump.SendCommand(string.Format("DIAG:CRST 'DWC{0}',0", head.ToString()[0])));
                        replies.Add(Pump.SendCommand(string.Format("DIAG:CRST 'DVC{0}',0", head.ToString()[0])));
                    }
                    dataString = Strings.PrepMaintFollower;
                    break;
                default:
                    return true;
            }

            StringBuilder sb = new StringBuilder();
            bool isAccepted = true;
            // Every rejected reply adds one localized description and code, separated by CRLF. A
            // result is recorded in both cases, with the key built from the counter name and the
            // localized head name.
            foreach(LCReplyData reply in replies)
            {
                if(!reply.IsAcceptedCommand)
                {
                    isAccepted = false;
                    if (sb.Length > 0)
                        sb.Append("\r\n");

                    sb.Append(string.Format(Strings.StatusErrorWithMessageAndErrorCode, reply.CodeDescriptionLocalized, reply.Code));
                }
            }
            if(!isAccepted)
            {
                error = sb.ToString();
                resultValues[string.Format(Strings.PrepMaintClearedEMFData, dataString, GetHeadString(head))] = error;
                return false;
            }
            resultValues[string.Format(Strings.PrepMaintClearedEMFData, dataString, GetHeadString(head))] = item.Value ? Strings.Yes : Strings.No;
            return true;
            
        }

        private string GetHeadString(Heads head)
        {
            // Looks up a resource entry named after the head, such as "AL"; ResourceManager
            // returns null if the entry is missing.
            return Strings.ResourceManager.GetString(head.ToString());
        }

        /// <summary>
        /// Shows the dialog on the thread that owns the first open form, with that form as owner. A
        /// NullReferenceException, or no open form, yields Cancel, which the caller treats as nothing
        /// selected.
        /// </summary>
        protected DialogResult ShowDlgModal(Form f)
        {
            try
            {
                // When called off the owning thread, this method calls itself through Invoke on
                // that form. The inner call then finds InvokeRequired false and shows the dialog
                // modally with that form as owner.
                if(Application.OpenForms[0].InvokeRequired)
                    return (DialogResult)Application.OpenForms[0].Invoke(new ShowDlgInvoker(ShowDlgModal), new[] { f });
            }
            catch (NullReferenceException)
            {
                return DialogResult.Cancel;
            }
            catch (ArgumentOutOfRangeException)
            {
                return DialogResult.Cancel;
            }

            return f.ShowDialog(Application.OpenForms[0]);
        }

        /// <summary>
        /// Has the same signature as ShowDlgModal, so the cross-thread Invoke can call it.
        /// </summary>
        private delegate DialogResult ShowDlgInvoker(Form f);

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose call, and only if
            // it was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides creating this class's own controls, this suspends and resumes the layout of
        /// panels inherited from TaskListUI. rbService is checked before the CheckedChanged handler
        /// is attached, so that initial check raises no mode change.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PrepHeadMaintenanceUI));
            this.borderedPanel1 = new BorderedPanel();
            this.cetusHeadSelection1 = new PrepHeadSelection();
            this.borderedPanel2 = new BorderedPanel();
            this.groupBox1 = new GroupBox();
            this.rbService = new RadioButton();
            this.rbExchange = new RadioButton();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.rightSidePanel.SuspendLayout();
            this.hintBox.SuspendLayout();
            this.hintBackgroundPanel.SuspendLayout();
            ((ISupportInitialize)(this.hintPictureBox)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.procedureGroupBox.SuspendLayout();
            this.confirmationBox.SuspendLayout();
            this.confirmationPanel.SuspendLayout();
            ((ISupportInitialize)(this.confirmationPictureBox)).BeginInit();
            this.taskSelectionGroupBox.SuspendLayout();
            this.leftPanel.SuspendLayout();
            this.borderedPanel1.SuspendLayout();
            this.borderedPanel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            // 
            // procedureGroupBox
            // 
            resources.ApplyResources(this.procedureGroupBox, "procedureGroupBox");
            // 
            // procedureView
            // 
            resources.ApplyResources(this.procedureView, "procedureView");
            // 
            // taskSelectionGroupBox
            // 
            this.taskSelectionGroupBox.Controls.Add(this.borderedPanel2);
            this.taskSelectionGroupBox.Controls.Add(this.borderedPanel1);
            resources.ApplyResources(this.taskSelectionGroupBox, "taskSelectionGroupBox");
            // 
            // borderedPanel1
            // 
            this.borderedPanel1.BorderPosition = BorderedPanel.BorderPositionType.Left;
            this.borderedPanel1.BorderStyle = Border3DStyle.Etched;
            this.borderedPanel1.Controls.Add(this.cetusHeadSelection1);
            resources.ApplyResources(this.borderedPanel1, "borderedPanel1");
            this.borderedPanel1.Name = "borderedPanel1";
            // 
            // cetusHeadSelection1
            // 
            this.cetusHeadSelection1.A_Enabled = true;
            this.cetusHeadSelection1.B_Enabled = true;
            resources.ApplyResources(this.cetusHeadSelection1, "cetusHeadSelection1");
            this.cetusHeadSelection1.Name = "cetusHeadSelection1";
            this.cetusHeadSelection1.SelectionChanged += new EventHandler(cetusHeadSelection1_SelectionChanged);
            // 
            // borderedPanel2
            // 
            this.borderedPanel2.BorderPosition = BorderedPanel.BorderPositionType.Left;
            this.borderedPanel2.BorderStyle = Border3DStyle.Raised;
            this.borderedPanel2.Controls.Add(this.groupBox1);
            resources.ApplyResources(this.borderedPanel2, "borderedPanel2");
            this.borderedPanel2.Name = "borderedPanel2";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbService);
            this.groupBox1.Controls.Add(this.rbExchange);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rbService
            // 
            resources.ApplyResources(this.rbService, "rbService");
            this.rbService.Checked = true;
            this.rbService.Name = "rbService";
            this.rbService.TabStop = true;
            this.rbService.UseVisualStyleBackColor = true;
            // 
            // rbExchange
            // 
            resources.ApplyResources(this.rbExchange, "rbExchange");
            this.rbExchange.Name = "rbExchange";
            this.rbExchange.UseVisualStyleBackColor = true;
            this.rbExchange.CheckedChanged += new EventHandler(this.RadioButons_CheckedChanged);
            // 
            // PrepHeadMaintenanceUI
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "PrepHeadMaintenanceUI";
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.rightSidePanel.ResumeLayout(false);
            this.hintBox.ResumeLayout(false);
            this.hintBackgroundPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.hintPictureBox)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.procedureGroupBox.ResumeLayout(false);
            this.confirmationBox.ResumeLayout(false);
            this.confirmationPanel.ResumeLayout(false);
            this.confirmationPanel.PerformLayout();
            ((ISupportInitialize)(this.confirmationPictureBox)).EndInit();
            this.taskSelectionGroupBox.ResumeLayout(false);
            this.leftPanel.ResumeLayout(false);
            this.borderedPanel1.ResumeLayout(false);
            this.borderedPanel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
