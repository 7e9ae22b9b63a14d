/*
 * Runs a leak-rate test on the heads of a prep pump, one head at a time. PrepareLeakTest records
 * the pump's channel mode and head data, gets the heads to test (from a dialog, or from the
 * TestHead result values when unattended), activates channels and derives the working pressure. It
 * also creates FailedMeasurementComments and reads ContinueOnLeakFail, so it must run before
 * MeasureHead and EvaluateResultValues. ClosePurgeValvesAndPark can park heads in advance, and
 * MeasureHead then skips parking for them. MeasureHead parks a head, measures its leak and
 * prepares the valves for the next head in HeadsToTest. While a test runs, device events become
 * chart markers coloured per head.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Heads = Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps.ICL_Pump_Cetus.Heads;
using DialogResult = System.Windows.Forms.DialogResult;
using HeadTypes = Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps.ICL_Pump_Cetus.HeadTypes;
using LeakTestEvents = Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps.ICL_Pump_Cetus.LeakTestEvents;
using TESTSTATUS = Agilent.LabDeviceToolkit.Xml.TESTSTATUS;

using System.Drawing;


namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
   public class LeakRate12x0Prep : PumpTestBase
   {
      /// <summary>
      /// Head being measured now. The event handler, the markers and GetCurrentPressure read it,
      /// and the handler draws nothing while it is Heads.None.
      /// </summary>
      private Heads CurrentHead { get; set; }
      private bool ContinueOnLeakFail { get; set; }
      /// <summary>
      /// Flag combination of the chosen heads, tested bitwise by IsHeadSelected and
      /// PrepHeadSelection.
      /// </summary>
      private Heads SelectedHeads { get; set; }
      /// <summary>
      /// Heads still to measure, in AL, AR, BL, BR order. MeasureHead removes each measured head,
      /// so element 0 is always the next head.
      /// </summary>
      private List<Heads> HeadsToTest { get; set; }
      /// <summary>
      /// Heads parked by ClosePurgeValvesAndPark. MeasureHead removes a head from this list instead
      /// of parking it again.
      /// </summary>
      private List<Heads> HeadsAlreadyParked { get; set; } = new List<Heads>();
      private StringBuilder FailedMeasurementComments { get; set; }
      /// <summary>
      /// Marker colour per head, keyed by the head's ToString() name, so only these four heads can
      /// be looked up.
      /// </summary>
      private Dictionary<string, Color> Currentcolor = new Dictionary<string, Color>(){ { "AL", Color.Green }, { "AR", Color.Blue }, { "BL", Color.Orange }, { "BR", Color.Purple } };
      private bool IsIndyPump { get; set; } = false;
      #region Event handling methods

      public LeakRate12x0Prep()
      {
         PreparePrompt = Strings.DlgPreparePrepPump;
      }

      /// <summary>
      /// Ask for TestStart => event raise - if a Test Automation was started
      /// </summary>
      protected override void TestAutomation_GenericStarted(object sender, TestStartEventArgs e)
      {
         try
         {
            // Stops flow before the base start runs. Any exception is swallowed so that a failed
            // command cannot block the start or the event subscription.
            Instrument.SendCommand(ModuleUnderTest, "FLOW 0");
         }
         catch { }

         base.TestAutomation_GenericStarted(sender, e);
         // Paired with the unsubscribe in TestAutomation_GenericFinished, so markers are only
         // added while a test runs.
         OnEvent += LeakRate12x0Cetus_OnEvent;
      }

      /// <summary>
      /// Ask for TestStop => event raise - if the test automation was finished
      /// </summary>
      protected override void TestAutomation_GenericFinished(object sender, TestFinishEventArgs e)
      {
         OnEvent -= LeakRate12x0Cetus_OnEvent;
         try
         {
            // Each cleanup step has its own try block, so a failure in the base finish still lets
            // the purge valve prompt run.
            base.TestAutomation_GenericFinished(sender, e); 
         }
         catch
         {
         }
         try
         {
            // Only independent-channel pumps get an explicit text telling the user to open all
            // purge valves.
            OpenPurgeValve(IsIndyPump ? "Open all purge valves" : string.Empty);
         }
         catch
         {
         }
      }

      /// <summary>
      /// You can get notified for each event that was raised from the device
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void LeakRate12x0Cetus_OnEvent(object sender, ComponentDataEventArgs e)
      {
         LCEventData lcEvent = e.Data as LCEventData;
         // Ignores events from other modules on the instrument.
         if (lcEvent != null   && lcEvent.ModuleUniqueIdentifier == mICLPump.ModuleID)
         {
            if (CurrentHead == Heads.None)
               return;

            // Codes that name a LeakTestEvents member are labelled with that name. One further
            // numeric code gets a fixed label, and all other codes are ignored. These markers use
            // visibility level 40, while start markers use 0.
            if (Enum.IsDefined(typeof(LeakTestEvents), lcEvent.CodeNumber))
            {
               AddXMarker(string.Format("{0} {1}", CurrentHead, (LeakTestEvents)(lcEvent.CodeNumber)),
                  Currentcolor[CurrentHead.ToString()], 40);
            }
            else if (lcEvent.CodeNumber == 28270)
            {
               AddXMarker(string.Format("{0} Target pressure reached", CurrentHead), Currentcolor[CurrentHead.ToString()], 40);

            }
         }
      }
      #endregion

      /// <summary>
      /// PrepareLeakTest()
      /// </summary>
      public void PrepareLeakTest()
      {
         // Must run first, because IsIndyPump drives the prompt texts, the pressure query and the
         // pressure signal name used below.
         DetermineIndependentChannelStatus();

         // call the UI driven prepare information adapted for a pump test that promts for folder
         AutoPrepareRun();

         // Unattended runs take the head selection from the TestHead result values instead of the
         // dialog. The list is cleared first so heads are not added twice.
         if (mUnattendedFlag)
         {
            ClearHeadsToTestList();
            AddPreconfiguredHead(Heads.AL);
            AddPreconfiguredHead(Heads.AR);
            AddPreconfiguredHead(Heads.BL);
            AddPreconfiguredHead(Heads.BR);
         }

         // The dialog limits pressure to the instrument's maximum. A cancel or failure in
         // ConfigurePumpTest ends preparation here.
         PrepareDialogConfig dlgConfig = new PrepareDialogConfig
         {
            ReduceToInstrumentDependentMaxPressure = true,
            ShowReducedPressureHint = true
         };

         // Show it and pass the result information to the UI driven via ShowPrepareDialogAndPurgeChannels
         if (!ConfigurePumpTest(dlgConfig)) return;

         if (!mUnattendedFlag)
         {
            string msg = Strings.OpenPurgeValveForPurging_StepDesc + "\r\n\r\n" + Strings.DialogPromptBlanknutPumpOutlet;
            // Independent-channel pumps get per-channel blank nut instructions. When both channels
            // are selected, the channel B line uses the "if available" wording.
            if ( IsIndyPump )
            {
               StringBuilder msgBuilder = new StringBuilder();
               msgBuilder.AppendLine( Strings.OpenPurgeValvesForPumpInit );
               if ( PrepHeadSelection.ChannelSelected( SelectedHeads, PrepHeadSelection.Channel.A ) )
               {
                  msgBuilder.AppendLine( Strings.EnterBlanknutChannelA );
               }
               if ( PrepHeadSelection.ChannelSelected( SelectedHeads, PrepHeadSelection.Channel.B ) )
               {
                  if ( PrepHeadSelection.ChannelSelected( SelectedHeads, PrepHeadSelection.Channel.A ) )
                  {
                     msgBuilder.AppendLine( Strings.EnterBlanknutChannelBIfAvailable );
                  }
                  else
                  {
                     msgBuilder.AppendLine( Strings.EnterBlanknutChannelB );
                  }
               }
               msg = msgBuilder.ToString();
            }

            DialogResult answer = MessageDlg.ShowDialog(Strings.LeakRateTestStepNamePrepare,
               msg);
            // Cancel aborts the whole test as user-aborted and leaves the channels inactive.
            if (answer == DialogResult.Cancel)
            {
               PumpTests.ErrorAction(this, TESTSTATUS.AbortedbyUser, "");
               return;
            }
            if (!CheckPumpReady()) return;
         }

         // after the pump is ready: activtate the channels of the module under test
         ActivateChannelsOnModule();

         // Working pressure sits 20 below the maximum, e.g. a MaxPressure of 400 gives 380.
         // MeasureHead reads it back from this result value.
         PluginData.ResultValues["WorkingPressure"].Value = MaxPressure - 20;

         // Read the test ValueInt
         ContinueOnLeakFail = Boolean.Parse(PluginData.TestValues["ContinueOnLeakFail"].ValueStr);

         // A fresh builder per preparation. HandleLeakResult appends to it and
         // EvaluateResultValues reads it, so neither may run before this point.
         FailedMeasurementComments = new StringBuilder();
      }
      //--------------------------------------------------------------------------------
      // DetermineIndependentChannelStatus()
      //--------------------------------------------------------------------------------
      /// <summary>
      /// Determines whether or not we are dealing with an independent channel pump and (if so) stores the information in the appropriate results value.
      /// Additionally fetches head information and stores it as well.
      /// </summary>
      private void DetermineIndependentChannelStatus( )
      {
         // The "HFDUAL" module option marks an independent-channel pump. The flag is stored in
         // lowercase as "true" or "false".
         IsIndyPump = mICLPump.LcModule.ModuleOptionsList.Contains( "HFDUAL" );
         PluginData.ResultValues["IsIndyPump"].ValueStr = IsIndyPump.ToString().ToLower();
         // Assumes the pump object is an ICL_Pump_Cetus. An unknown head type leaves both head
         // result values unchanged.
         var headinfo = ( mICLPump as ICL_Pump_Cetus ).InstalledHeadInfo;
         if (headinfo.HeadType != HeadTypes.Unknown)
         {
            PluginData.ResultValues["HeadInfo"].ValueStr = headinfo.HeadType == HeadTypes.AtP ? Strings.RVHeadTypeValueAtop : Strings.RVHeadTypeValuePrep;
            PluginData.ResultValues["HeadType"].ValueStr = string.Format(Strings.RVHeadTypeInfoValue, headinfo.PartNumber, headinfo.MaximumPressure, headinfo.MaximumFlow);
         }
      }
      //--------------------------------------------------------------------------------
      // ShowPrepareDialog()
      // Calls a parameterized PrepDlg. Also sets the selected Heads as local Property.
      //--------------------------------------------------------------------------------
      /// <summary>
      /// calls a parameterized PrepDlg
      /// come back to calling function with a structure describing the UI result
      /// </summary>
      /// <returns></returns>
      protected override PrepareDialogOutput ShowPrepareDialog(PrepareDialogConfig config)
      {
         PrepareDialogOutput output = new PrepareDialogOutput();
         // The dialog offers every possible head combination.
         PrepPumpPrepareDlg prepDlg = new PrepPumpPrepareDlg(mICLPump,
            PrepHeadSelection.SelectionRule.AllPossible,true,true, Strings.SelectHeadsToTest);
         prepDlg.Title = Strings.DlgPrepare_Title;
         prepDlg.Message = string.IsNullOrEmpty(PreparePrompt) ? Strings.DlgPrepare_Prompt : PreparePrompt;
         prepDlg.IsPurgingEnforced = IsPurgingEnforced;

         // The pressure field is only bounded to MinPressure..MaxPressure when the config lets the
         // user choose the pressure.
         if (config.WorkingPressureSelectionMode == PrepareDialogConfig.WorkingPressure.UserCanDefinePressureInRange)
         {
            prepDlg.SetPressureRange(MinPressure, MaxPressure);
         }

         if (DialogResult.Cancel == ShowDlgModal(prepDlg))
         {
            output.Result = false;
         }
         else
         {
            output.Result = true;
            // SetSelectedHeads also rebuilds HeadsToTest and the TestHead result values, so it
            // runs only when the dialog is confirmed.
            SetSelectedHeads(prepDlg.SelectedHeads);
            output.TestPressure = prepDlg.TestPressure;
            output.Purge = prepDlg.Purge;
            output.Channels = prepDlg.Channels;
         }

         return output;
      }

      //--------------------------------------------------------------------------------
      // ActivateChannelsOnModule()
      //--------------------------------------------------------------------------------
      /// <summary>
      /// activates the channels of the module under test after the pump is ready
      /// </summary>
      public void ActivateChannelsOnModule()
      {

         // Unattended runs ignore mChannels. On modules with the "SSV" option they set A and then
         // B. Attended runs activate each channel ticked in the dialog.
         if (mUnattendedFlag)
         {
            if (mICLPump.LcModule.ModuleOptions.Contains("SSV"))
            {
               mICLPump.SetChannel(PumpChannel.A); // to have a defined default state
               mICLPump.SetChannel(PumpChannel.B); // to have a defined default state
            }
         }
         else
         {
            foreach (ChannelStruct channel in mChannels)
            {
               if (channel.Selected)
               {
                  mICLPump.SetChannel(channel.ID);
               }
            }
         }
      }
      //--------------------------------------------------------------------------------
      // EvaluateResultValues()
      //--------------------------------------------------------------------------------
      /// <summary>
      /// set the Comment (if any) to the Test/Step result and evaluate the ValueResult properties
      /// of the PluginData.resultValues
      /// if a result ValueInt is not valid set the Status of the Test to INVALID to mark a non-usable result
      /// </summary>
      public void EvaluateResultValues()
      {
         // Puts the collected failure notes (only written when ContinueOnLeakFail is true) onto
         // the test result.
         if (FailedMeasurementComments.Length > 0)
         {
            TestResult.SET_COMMENT = FailedMeasurementComments.ToString();
         }

         // Only values explicitly marked invalid fail the test. An ISVALID of false without
         // ISVALIDSpecified is ignored.
         foreach (var resultValue in PluginData.ResultValues.Values)
         {
            if (resultValue.TestXmlItem.ISVALID == false)
               if (resultValue.TestXmlItem.ISVALIDSpecified)
                  TestStatus = TESTSTATUS.Failed;
         }
      }
      //--------------------------------------------------------------------------------
      // ClosePurgeValvesAndPark()
      //--------------------------------------------------------------------------------
      /// <summary>
      /// asks for closing purge valves and parks heads that have been checked in prepDlg
      /// </summary>
      public void ClosePurgeValvesAndPark( )
      {
         // Per channel, the left head is tried first. The right head is tried only when the left
         // one was not selected, so at most one head per channel is parked here. Example: with AL
         // and AR selected, only AL is parked and AR is parked later in MeasureHead. A failed park
         // returns at once, without the purge valve prompt.
         HeadsAlreadyParked = new List<Heads>();
         bool abort;

         if (!ParkHeadIfSelectedAndRemind(Heads.AL, out abort))
         {
            if (abort)
               return;

            if (!ParkHeadIfSelectedAndRemind(Heads.AR, out abort))
               if ((abort))
                  return;
         }

         if (!ParkHeadIfSelectedAndRemind(Heads.BL, out abort))
         {
            if ((abort))
               return;

            if (!ParkHeadIfSelectedAndRemind(Heads.BR, out abort))
               if ((abort))
                  return;
         }

         // Independent-channel pumps get an explicit text for closing the valves. Other pumps use
         // the default prompt.
         if ( IsIndyPump )
         {
            ClosePurgeValve( Strings.ClosePurgeValves );
         }
         else
         {
            ClosePurgeValve();
         }
      }
      //--------------------------------------------------------------------------------
      // MeasureHead()
      //--------------------------------------------------------------------------------
      /// <summary>
      /// wrapper method for measuring a head
      /// manages parking, asks for open purge valve etc.
      /// after measurement asks for open/close purge valve and pressure reduction
      /// </summary>
      /// <param name="channel">"A" or "B"</param>
      /// <param name="leftRight">"L" or "R"</param>
      /// <param name="resultValueName">name of result value to store result</param>
      public void MeasureHead( string channel, string leftRight, string resultValueName )
      {
         // Upper-casing lets callers pass "a" and "l". The combined text must name a Heads member,
         // or an exception is thrown.
         channel = channel.ToUpper();
         leftRight = leftRight.ToUpper();
         double workingPressure = PluginData.ResultValues["WorkingPressure"].Value;

         if (!IsTestAutomationRunning(false))
            return;

         // evaluate the parameters
         if (!Enum.IsDefined(typeof(Heads), channel + leftRight))
            throw new Exception("MeasureHead() does work only with channel AL, AR, BL or BR - > not with " + channel + leftRight);
         CurrentHead = (Heads)Enum.Parse(typeof(Heads), channel + leftRight);

         // Heads that were not selected are skipped silently, so callers can request all four
         // heads.
         if ( !IsHeadSelected( CurrentHead ) )
         {
            return;
         }

         // if head already was parked for FilterKit
         if (HeadsAlreadyParked.Contains(CurrentHead))
         {
            HeadsAlreadyParked.Remove(CurrentHead);
         }
         else
         {
            // ParkHead has already reported any failure, so this only returns.
            if ( !ParkHead( CurrentHead ) )
            {
               return;
            }
            else if(IsIndyPump)
            {
               // Independent-channel pumps only ask the user to close the valve of the channel
               // this head belongs to.
               if (PrepHeadSelection.ChannelSelected(CurrentHead, PrepHeadSelection.Channel.A))
               {
                  AddLogLine("Message to user: close Channel A purge valve", LOG_CATEGORY.LogMessage);
                  ClosePurgeValve(string.Format(Strings.CloseTheChannelPurgeValve, Strings.MessageChannelA));
               }
               else
               {
                  AddLogLine("Message to user: close Channel B purge valve", LOG_CATEGORY.LogMessage);
                  ClosePurgeValve(string.Format(Strings.CloseTheChannelPurgeValve, Strings.MessageChannelB));
               }
            }
            else
            {
               ClosePurgeValve();
            }

            if (!IsTestAutomationRunning(false))
               return;
         }

         TestResult.SET_COMMENT = string.Format(Strings.LeakratePrep_MeasureHeadComment, CurrentHead);
         // Switches on raw signal monitoring before the measurement. Replies go through
         // HandleReply.
         HandleReply( mICLPump.SendCommand( "RAWD:SIGMON:TIME 10" ), "" );
         HandleReply( mICLPump.SendCommand( "RAWD:SIGMON 1" ), "" );

         AddXMarker(string.Format("{0} {1} ", Strings.Marker_Start, CurrentHead), Currentcolor[CurrentHead.ToString()]);
         // Measures at the working pressure stored by PrepareLeakTest.
         ICL_ReplyLoad<double> leak = ( mICLPump as ICL_Pump_Cetus ).MeasureHeadLeak( CurrentHead, workingPressure );
         if (!IsTestAutomationRunning(false))
            return;

         // The raw number is stored first. HandleLeakResult may then replace the displayed text
         // and mark the value invalid.
         PluginData.ResultValues[resultValueName].Value = leak.ReturnValue;

         // A false result means the test was already stopped through ErrorAction.
         if (!HandleLeakResult(leak, resultValueName))
            return;

         // check the test result
         if (!ContinueOnLeakFail)
            CheckLimits();

         TestResult.SET_COMMENT = "";
         HeadsToTest.Remove(CurrentHead);
         // Pressure is released for the next head only if heads remain and the test has not
         // failed.
         if (HeadsToTest.Count > 0 &&
             TestStatus != TESTSTATUS.Failed)
         {
            if( IsIndyPump )
            {
               string channelText = PrepHeadSelection.ChannelSelected(CurrentHead, PrepHeadSelection.Channel.A ) ? Strings.MessageChannelA : Strings.MessageChannelB;
               AddLogLine("Message to user: open " + CurrentHead+ " purge valve", LOG_CATEGORY.LogMessage);
               OpenPurgeValve( string.Format( Strings.OpenTheChannelPurgeValve, channelText ) );
               // Waits until the measured channel drops below 5 before any further prompt.
               if ( !WaitTillPressureDecreased( 5 ) )
               {
                  return;
               }
               // If the next head is on the other channel, the user closes this channel's valve
               // and fits the channel B blank nut.
               if (!PrepHeadSelection.ChannelIdentical(CurrentHead, HeadsToTest[0]))
               {
                  AddLogLine("Message to user: close " + CurrentHead+ " purge valve and apply blanknutto B", LOG_CATEGORY.LogMessage);
                  ClosePurgeValve( string.Format( Strings.CloseTheChannelPurgeValve, channelText ) + "\r\n" + Strings.EnterBlanknutChannelBIfNotYetDone);
               }
            }
            else
            {
               OpenPurgeValve();
               if ( !WaitTillPressureDecreased( 5 ) )
               {
                  return;
               }
               // A pre-parked next head skips the close prompt in MeasureHead, so the valve opened
               // above must be closed again here.
               if (HeadsAlreadyParked.Contains(HeadsToTest[0]))
               {
                  ClosePurgeValve();
               }
            }
         }
         else
         {
            AddLogLine("All heads tested", LOG_CATEGORY.LogMessage);
         }
      }
      /// <summary>
      /// Polls pressure about once a second while automation runs. With a threshold of 5 and
      /// readings of 120, 40 and then 4, it returns true after two waits. A reading of exactly 5
      /// keeps it waiting. It returns false if automation stops.
      /// </summary>
      private bool WaitTillPressureDecreased(double maxPressure)
      {
         double currentPressure = GetCurrentPressure();
         TestResult.SET_COMMENT = Strings.WaitingUntilPressureReleasedToContinue;
         while (IsTestAutomationRunning(false) && currentPressure >= maxPressure)
         {
            // Blocks the calling thread for about one second.
            Task.Run(() => Thread.Sleep(1000)).Wait();
            currentPressure = GetCurrentPressure();
         }

         if (!IsTestAutomationRunning(false))
            return false;

         TestResult.SET_COMMENT = string.Empty;
         return true;
      }
      private double GetCurrentPressure()
      {
         // Channel B heads of an independent-channel pump read the channel B pressure. All other
         // cases read the main pressure.
         if (IsIndyPump && PrepHeadSelection.ChannelSelected(CurrentHead, PrepHeadSelection.Channel.B))
         {
            return mICLPump.SendCommand<double>("ACT:PRESB?");
         }
         else
         {
            return mICLPump.SendCommand<double>("ACT:PRES?");
         }
      }
      /// <summary>
      /// A successful result below 0.0001 is shown as the minimum text. On failure, a negative
      /// value is shown as not available, and ContinueOnLeakFail is switched off for the rest of
      /// the run. Any other failure is shown as maximum reached, and its note is added when
      /// continuing. In both failure cases the value is marked invalid. If not continuing, the test
      /// is ended with the chosen status and false is returned.
      /// </summary>
      private bool HandleLeakResult(ICL_ReplyLoad<double> leak, string resultValueName)
      {
         if (leak.Succeeded)
         {
            if (leak.ReturnValue < 0.0001)
            {
               PluginData.ResultValues[resultValueName].TestXmlItem.SET_VALUE = Strings.ResultLeakMinimum_5;
            }
         }
         else
         {
            TESTSTATUS tmpStatus = TESTSTATUS.AbortedbySystem;
            if (leak.ReturnValue < 0)
            {
               PluginData.ResultValues[resultValueName].TestXmlItem.SET_VALUE = Strings.ErrNotAvailable;
               // stop if this is an invalid (NaN) result
               ContinueOnLeakFail = false;
            }
            else
            {
               tmpStatus = TESTSTATUS.Failed;
               PluginData.ResultValues[resultValueName].TestXmlItem.SET_VALUE = Strings.ResultPrepLeakMaximumReached;
               if (ContinueOnLeakFail)
               {
                  // The first note gets no leading line break, so the notes are joined as "name -
                  // error" lines.
                  string separator = "\r\n";
                  if (FailedMeasurementComments.Length < 1)
                     separator = string.Empty;
                  FailedMeasurementComments.Append(
                     string.Format("{0}{1} - {2}", separator, PluginData.ResultValues[resultValueName].TestXmlItem.NAME,
                        leak.ErrorMessage));
               }
            }
            PluginData.ResultValues[resultValueName].TestXmlItem.ValidState = NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;
            if (!ContinueOnLeakFail)
            {
               PumpTests.ErrorAction(this, tmpStatus, leak.ErrorMessage);
               return false;
            }
            // continue on leak fail
         }

         return true;
      }

      /// <summary>
      /// Returns true only if the head is selected and was parked, and adds it to
      /// HeadsAlreadyParked. Abort is set only when a selected head failed to park.
      /// </summary>
      private bool ParkHeadIfSelectedAndRemind(Heads head, out bool abort)
      {
         abort = false;
         if (PrepHeadSelection.IsHeadSelected(SelectedHeads, head))
         {
            if (!ParkHead(head))
            {
               abort = true;
            }
            else
            {
               HeadsAlreadyParked.Add(head);
               return true;
            }
         }
         return false;
      }
      /// <summary>
      /// A park failure is reported through ErrorAction. If automation stopped after a successful
      /// park, it returns false without reporting and leaves the parking comment in place.
      /// </summary>
      private bool ParkHead(Heads head)
      {
         bool result = true;
         TestResult.SET_COMMENT = string.Format(Strings.LeakratePrep_ParkingHeadComment, head);
         ICL_Reply reply = ( mICLPump as ICL_Pump_Cetus ).ParkHeadForLeaktest( head );
         if (!reply.Succeeded)
         {
            PumpTests.ErrorAction(this, TESTSTATUS.AbortedbySystem, reply.ErrorMessage);
            result = false;
         }
         else if (!IsTestAutomationRunning(false))
            return false;

         TestResult.SET_COMMENT = "";
         return result;
      }
      /// <summary>
      /// Unattended runs keep the list built by AddPreconfiguredHead. Otherwise the list is rebuilt
      /// in AL, AR, BL, BR order, and each TestHead result value is set to 1 or 0.
      /// </summary>
      private void SetSelectedHeads( Heads selected )
      {
         SelectedHeads = selected;

         if (mUnattendedFlag)
         {
            return;
         }

         ClearHeadsToTestList();
         IsHeadSelected(Heads.AL, true);
         IsHeadSelected(Heads.AR, true);
         IsHeadSelected(Heads.BL, true);
         IsHeadSelected(Heads.BR, true);
      }
      private bool IsHeadSelected(Heads head, bool setResult = false)
      {
         // Bitwise test, e.g. with SelectedHeads = AL | BR, AL gives true and AR gives false.
         bool result = (head & SelectedHeads) == head;
         if (setResult)
         {
            PluginData.ResultValues[string.Format("TestHead{0}", head)].ValueInt = result ? 1 : 0;
            if (result)
            {
               HeadsToTest.Add(head);
            }
         }

         return result;
      }
      /// <summary>
      /// Adds a head only if its TestHead result value is 1, and ORs it into SelectedHeads.
      /// </summary>
      private void AddPreconfiguredHead(Heads head)
      {
         if (PluginData.ResultValues[string.Format("TestHead{0}", head)].ValueInt == 1)
         {
            SelectedHeads = SelectedHeads | head;
            HeadsToTest.Add(head);
         }
      }

      private void ClearHeadsToTestList()
      {
         // Creates the list on first use, so the unattended branch and SetSelectedHeads can call
         // this before anything else.
         if (HeadsToTest == null)
         {
            HeadsToTest = new List<Heads>();
         }
         HeadsToTest.Clear();
      }
      /// <summary>
      /// Markers set through the base path get visibility level 0.
      /// </summary>
      protected override void AddXMarker(string label, Color color)
      {
         AddXMarker(label, color, 0);
      }
      /// <summary>
      /// Places the marker at the current end of the pressure trace (sample count × X_STEP, e.g.
      /// 300 × 0.01 = 3.0) on all four signals. If any signal is missing, no marker is added. On
      /// independent-channel pumps the pressure signal is "PressureA". If there are no samples yet,
      /// x stays 0.01.
      /// </summary>
      private void AddXMarker(string label, Color color, int visibilityLevel)
      {
         DataSignal signalPressure;
         DataSignal signalFlow;
         DataSignal signalAl;
         DataSignal signalBr;

         double x = 0.01;
         if (PluginData.Signals.TryGetValue("Pressure" + (IsIndyPump ? "A" : ""), out signalPressure) &&
              PluginData.Signals.TryGetValue("Flow", out signalFlow) &&
              PluginData.Signals.TryGetValue("AL", out signalAl) &&
              PluginData.Signals.TryGetValue("BR", out signalBr))
         {
            if (signalPressure.YValues != null)
            {
               x = signalPressure.YValues.Length * (signalPressure.TestXmlItem.X_STEP);
               if (x < 0)
                  x = 0;
            }

            signalPressure.TestXmlItem.AddSignalMarkerX(label, x, color, visibilityLevel);
            signalFlow.TestXmlItem.AddSignalMarkerX(label, x, color, visibilityLevel);
            signalAl.TestXmlItem.AddSignalMarkerX(label, x, color, visibilityLevel);
            signalBr.TestXmlItem.AddSignalMarkerX(label, x, color, visibilityLevel);
         }
      }
   }
}
