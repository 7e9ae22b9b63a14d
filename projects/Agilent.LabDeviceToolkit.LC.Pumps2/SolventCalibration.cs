/*
 * Runs a pump solvent-calibration test as a step procedure whose current index is read as
 * ProcedureStep. Steps that need the user's approval are handled in the confirm callback and
 * automatic steps in the next-step callback. Between them, instrument events, pressure actuals,
 * raw signal records and a one-shot timer move the procedure forward. Flushing ends when the timer
 * fires, an event with code 111 advances past conditioning, and event 300 with parameter 1230 ends
 * calibration after the SCTN and STTN diagnostic buffers are read. The verify step parses those
 * buffers, writes them to an XML file on the desktop and then sends them to the pump for the
 * chosen channel.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.Pumps.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Drawing = System.Drawing;
using Agilent.LabDeviceToolkit.LC.Pumps;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
   /// <summary>
   /// The SolventCalibration test calibrates a solvent. The user is first asked to name the solvent. 
   /// Then an informative text about the following preparation is displayed. 
   /// After pressing OK the user must specify to which flow path (A or B) the solvent was connected to.
   /// The solvent is flushed for 5 min and the system sends commands to the instrument transmitting the necessary parameters (compress table, thermal expansion, combined compressibility and bandwidth factor).
   /// </summary>
   public class SolventCalibration : BinaryPumpBase
   {
      #region constants

      /// <summary>
      /// 300000 ms is five minutes; the timer is armed with this value when flushing starts, and
      /// its expiry ends the flush.
      /// </summary>
      private const int MILLISECONDS_TO_FLUSH = 300000;
      private const int MILLISECONDS_TO_PUMP = 300000;
      /// <summary>
      /// Passed to the base class as NumCalibrationSteps in the constructor.
      /// </summary>
      private const int NUM_CALIBRATION_STEPS = 7;
      /// <summary>
      /// Seconds between pressure samples during calibration. It is used in the MONI:STRT command
      /// and, divided by 60, as the signal's X step in minutes, so 5 plots one point every 5/60 ≈
      /// 0.083 min.
      /// </summary>
      private const int ACTUAL_INTERVAL_CALIB = 5;
      /// <summary>
      /// The same for conditioning: a 2 s monitor interval, plotted at 2/60 min per point.
      /// </summary>
      private const int ACTUAL_INTERVAL_COND = 2;

      /// <summary>
      /// Longer input in the EnterSolventName step is cut to this many characters.
      /// </summary>
      private const int MAX_SOLVENT_NAME_LENGTH = 30;

      #endregion

      #region member variables

      /// <summary>
      /// One-shot timer, created disabled; it is armed only when flushing starts and is stopped
      /// again in the finishing handler.
      /// </summary>
      private System.Threading.Timer mTimer;
      /// <summary>
      /// Display strings offered when the user picks the solvent's flow path; filled on the first
      /// activation only.
      /// </summary>
      private List<string> mChannelList;
      /// <summary>
      /// Parsed from the chosen list entry, together with mInput under the SSV option. It selects
      /// the valves before flushing and the A or B commands in SetCalibrationValues.
      /// </summary>
      private FlowChannel mChannel;
      private SolventInput mInput;
      private string mSolventName;
      private string mComment;
      /// <summary>
      /// Filled when the calibration program reports failure or completion and cleared at each
      /// start. VerifyResults parses them, and a null buffer makes the parse fail.
      /// </summary>
      private LCDiagData mSCTNBuffer;
      private LCDiagData mSTTNBuffer;
      private Agilent.LabDeviceToolkit.Xml.SIGNAL mConditioningSignal;
      private Agilent.LabDeviceToolkit.Xml.SIGNAL mCalibrationSignal;
      private Agilent.LabDeviceToolkit.Xml.TABLE mEventTable;
      /// <summary>
      /// Cosy list numbers sent with STRS to start the calibration and conditioning programs.
      /// </summary>
      private int mCalibrationListNumber;
      private int mConditioningListNumber;
      /// <summary>
      /// Result values shown once the user has entered the name and picked the channel.
      /// </summary>
      private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mSolventNameValue;
      private Agilent.LabDeviceToolkit.Xml.NAMEDVALUE mSolventSourceValue;

      // for testing (calibrate with raw data)
      private bool mPlotRawData;

      #endregion

      #region auxiliary enums

      /// <summary>
      /// The values are the procedure's step indexes, so their order must follow the steps of the
      /// test set. Done also serves as the total when progress is reported.
      /// </summary>
      private enum ProcedureStep
      {
         EnterSolventName = 0,
         EnterComment = 1,
         OpenPurgeValve = 2,
         RemoveDamper = 3,
         ConnectCapillary = 4,
         ConnectSolvent = 5,
         SwitchPumpOn = 6,
         FlushChannel = 7,
         ClosePurgeValve = 8,
         ConditionSolvent = 9,
         CalibrateSolvent = 10,
         VerifyResults = 11,
         Done = 12
      } ;

      #endregion

      /// <summary>
      /// Subscribes to the automation, procedure-data and instrument-data events. It creates the
      /// timer with due time and period -1, which keeps it disabled until the flush step arms it.
      /// </summary>
      public SolventCalibration()
      {
         // set the test set and other properties of test automation
         TestSetResource = Resources.ResourceManager.GetString("SolventCalibration", CultureInfo.InvariantCulture);
         IsTest = true;

         // register events
         Automation.Initializing += Automation_Initializing;
         Automation.Activating += Automation_Activating;
         TestAutomation.Started += TestAutomation_Started;
         TestAutomation.Finishing += TestAutomation_Finishing;
         OnEvent += SolventCalibration_OnEvent;
         OnActual += SolventCalibration_OnActual;
         OnSignalData += SolventCalibration_OnSignalData;

         // create timer
         mTimer = new System.Threading.Timer(OnTimer, null, -1, -1);

         // initialize member variables
         NumCalibrationSteps = NUM_CALIBRATION_STEPS;
         mChannelList = new List<string>();
         // Defaults used unless Automation_Activating finds a parsable number in Values.
         mCalibrationListNumber = -50;
         mConditioningListNumber = -47;
         mPlotRawData = false;
      }

      /// <summary>
      /// Sets the displayed approximate time and hooks the three procedure callbacks that drive
      /// every step.
      /// </summary>
      private void Automation_Initializing(object sender, EventArgs e)
      {
         // set test's approximate time
         TestXML.SET_APPROXIMATE_TIME(Strings.TimeSolventCalibration);

         var Skippy = new Procedure_Skip_Abort_Handler(this);

         // register callbacks for the procedure events
         Procedure.Procedure_NextStep += SolventCalibration_Procedure_NextStep;
         Procedure.Procedure_ApproveStep += SolventCalibration_Procedure_ConfirmStep;
         Procedure.Procedure_AllStepsDone += SolventCalibration_Procedure_AllDone;
      }

      /// <summary>
      /// The channel list is built only while empty, so repeated activations do not add duplicate
      /// entries; the SSV option offers four choices instead of two. Stored values can replace
      /// either list number, and a value that does not parse keeps the current one. The raw-data
      /// flag is true for TRUE in any casing and false for any other text.
      /// </summary>
      private void Automation_Activating(object sender, EventArgs e)
      {
         if (mChannelList.Count == 0)
         {
            if (OptionSSV)
               mChannelList.AddRange(new[]
                                        {
                                           Strings.MessageChannelA1, Strings.MessageChannelA2,
                                           Strings.MessageChannelB1, Strings.MessageChannelB2
                                        });
            else
               mChannelList.AddRange(new[] {Strings.MessageChannelA, Strings.MessageChannelB});
         }

         if (Values != null)
         {
            Agilent.LabDeviceToolkit.Xml.VALUE value = Values[CALIBRATION_COSY_LIST];
            if (value != null)
            {
               int number;
               if (int.TryParse(value.VALUEVAL, out number))
                  mCalibrationListNumber = number;
            }
            value = Values[CONDITIONING_COSY_LIST];
            if (value != null)
            {
               int number;
               if (int.TryParse(value.VALUEVAL, out number))
                  mConditioningListNumber = number;
            }
            value = Values[PLOT_RAWDATA];
            if (value != null)
               mPlotRawData = value.VALUEVAL.ToUpper()=="TRUE";
         }
      }

      /// <summary>
      /// An instrument already in its error state aborts the run before any command is sent.
      /// Otherwise this creates the two pressure signals, the named values and the event table. It
      /// then stops flow, sets the pressure limits to 0 and 600 for the test and opens the MO
      /// channel. In raw-data mode it also opens RD and configures raw recording. A channel that
      /// fails to open aborts the test.
      /// </summary>
      private void TestAutomation_Started(object sender, TestStartEventArgs e)
      {
         // clear buffer
         mSTTNBuffer = null;
         mSCTNBuffer = null;

         // check initial states
         if (Instrument.GetCommonStateMachines(ModuleUnderTest).ErrorSTM == LC1100ErrorSTM.Error)
         {
            TestResult.SET_COMMENT = Strings.ErrorState;
            TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            return;
         }

         // create result signals
         Agilent.LabDeviceToolkit.Xml.SIGNALCOLLECTION collection =
            TestResult.SIGNALCOLLECTIONS.Add(Strings.PressureWhileCalibrating_SignalName,
                                             LC.LocalizedStrings.AxisLabels.Time_in_Minutes,
                                             LC.LocalizedStrings.AxisLabels.Pressure_in_bar);
         collection.SET_GRAPH_YAXIS_SCALE(0, 700);
         mCalibrationSignal = collection.AddSignal("", System.Drawing.Color.Blue);
         // In raw-data mode the calibration plot is fed by raw records instead of actuals, so its
         // X step is 1/2400 min per point, which is 40 points per second.
         if (mPlotRawData)
            mCalibrationSignal.SET_XSTEP(0, 1.0 / 2400);
         else
            mCalibrationSignal.SET_XSTEP(0, (double)ACTUAL_INTERVAL_CALIB / 60);

         collection = TestResult.SIGNALCOLLECTIONS.Add(Strings.PressureWhileConditioning_SignalName,
                                                       LC.LocalizedStrings.AxisLabels.Time_in_Minutes,
                                                       LC.LocalizedStrings.AxisLabels.Pressure_in_bar);
         collection.SET_GRAPH_YAXIS_SCALE(0, 700);
         mConditioningSignal = collection.AddSignal("", System.Drawing.Color.Blue);
         mConditioningSignal.SET_XSTEP(0, (double)ACTUAL_INTERVAL_COND / 60);

         // create value to display the solvent name and source
         mSolventNameValue = TestResult.NAMEDVALUES.Add();
         mSolventNameValue.SET_NAME = Strings.NamedValueSolventName;
         mSolventNameValue.SET_UNIT = "";

         mSolventSourceValue = TestResult.NAMEDVALUES.Add();
         mSolventSourceValue.SET_NAME = Strings.NamedValueSolventSource;
         mSolventSourceValue.SET_UNIT = "";

         CalibrationStepValue = TestResult.NAMEDVALUES.Add();
         CalibrationStepValue.SET_NAME = Strings.CurrentCalibrationStep_ResultValueName;
         CalibrationStepValue.SET_UNIT = "";

         // create calibration event table
         mEventTable = TestResult.TABLES.Add(Strings.CalibrationEvents_TableName,
                                             new List<string>(new[]
                                                                 {
                                                                    Strings.Time_TableColumnName,
                                                                    Strings.Drive_TableColumnName,
                                                                    Strings.Event_TableColumnName
                                                                 }));

         // prepare pump for calibration
         Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 0");
         // Changed to Minimum max and set back after the test
         Instrument.SendManagedCommand(ModuleUnderTest, "LOPR 0");
         Instrument.SendManagedCommand(ModuleUnderTest, "HIPR 600");

         // open MO channel
         if (!Instrument.OpenChannel(ModuleUnderTest, "MO"))
         {
            TestResult.SET_COMMENT = Strings.ErrorOpenMoChannel;
            TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            return;
         }

         if (mPlotRawData)
         {
            // open RD channel
            if (!Instrument.OpenChannel(ModuleUnderTest, "RD"))
            {
               TestResult.SET_COMMENT = Strings.ErrorOpenRdChannel;
               TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
               return;
            }

            // set raw data filter
            Instrument.SendManagedCommand(ModuleUnderTest, "RAWD:RSET");
            Instrument.SendManagedCommand(ModuleUnderTest, "RAWF 2,40");
            Instrument.SendManagedCommand(ModuleUnderTest, "RAWS 1");

            // configure raw data
            Instrument.SendManagedCommand(ModuleUnderTest, "~RDTB 2");
            Instrument.SendManagedCommand(ModuleUnderTest, "~RDPR 0");
         }

         // Progress runs from 0 up to the index of Done, which is 12.
         TestResult.SET_PROGRESS(0, (int) ProcedureStep.Done, 0);
      }

      /// <summary>
      /// The timer is stopped first, so a pending flush callback cannot advance the procedure after
      /// the test ends. Raw and actual monitoring are then stopped, the channels closed and the
      /// flow stopped. The pressure limits are restored from the HIPR and LOPR values, formatted
      /// with two decimals in invariant culture, and any running pump program is stopped.
      /// </summary>
      private void TestAutomation_Finishing(object sender, TestFinishEventArgs e)
      {  // this finishing helps to get rid of remaining state mashines and timer
            mTimer.Change(-1, -1);
         // stop rawdata monitoring
            if (mPlotRawData)
            {
               Instrument.SendManagedCommand(ModuleUnderTest, "RAWD:STOP");
               Instrument.SendManagedCommand(ModuleUnderTest, "~RDTB 24");
               Instrument.SendManagedCommand(ModuleUnderTest, "~RDPR 1");
               Instrument.CloseChannel(ModuleUnderTest, "RD");
         }

         // stop monitoring
         Instrument.SendCommand(ModuleUnderTest, "MONI:STOP");

         // close monitor channel
         Instrument.CloseChannel(ModuleUnderTest, "MO");

         // stop flow
         Instrument.SendCommand(ModuleUnderTest, "FLOW 0");

         // set pressure limits back to default values
         Instrument.SendCommand(ModuleUnderTest, "HIPR " + HIPR.ToString("0.00", CultureInfo.InvariantCulture));
         Instrument.SendCommand(ModuleUnderTest, "LOPR " + LOPR.ToString("0.00", CultureInfo.InvariantCulture));

         // stop a running pump program
         Instrument.SendCommand(ModuleUnderTest, "ABRT");
         Instrument.SendCommand(ModuleUnderTest, "KPRS:STOP");
      }

      /// <summary>
      /// Handles steps that run without user approval and reports progress first. Each branch
      /// advances, aborts with a comment, or leaves the step running until the timer or an
      /// instrument event advances it.
      /// </summary>
      private void SolventCalibration_Procedure_NextStep()
      {
         TestResult.SET_PROGRESS(Procedure.CurrentStepIndex, (int) ProcedureStep.Done, 0);
         switch ((ProcedureStep) Procedure.CurrentStepIndex)
         {
            case ProcedureStep.ConnectSolvent:
               // An empty or null selection aborts the test.
               string channel = ShowMessageBoxComboInput(Strings.MessageConnectSolvent, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel, mChannelList);
               if (!string.IsNullOrEmpty(channel))
               {
                  // Channel and input are inferred from substrings of the chosen display text. An
                  // entry containing MessageChannelA maps to channel A and one containing
                  // MessageSolvent1 to input 1; any other entry maps to B or to input 2.
                  if (channel.Contains(Strings.MessageChannelA))
                     mChannel = FlowChannel.ChannelA;
                  else
                     mChannel = FlowChannel.ChannelB;

                  if (OptionSSV)
                  {
                     if (channel.Contains(Strings.MessageSolvent1))
                        mInput = SolventInput.Input1;
                     else
                        mInput = SolventInput.Input2;
                  }

                  // The choice is shown as the solvent source and used as the name of both
                  // pressure signals.
                  mSolventSourceValue.SET_VALUE = channel;
                  mSolventSourceValue.Show();
                  mCalibrationSignal.NAME = channel;
                  mConditioningSignal.NAME = channel;

                  Procedure.PerformNextStep();
               }
               else
               {
                  TestResult.SET_COMMENT = Strings.ErrorChannelSelection;
                  TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
               }
               break;
            case ProcedureStep.SwitchPumpOn:
               // The pump must both switch on and report the ready state; otherwise the test
               // aborts rather than flushing.
               if (SwitchPumpOn())
               {
                  if (Instrument.GetCommonStateMachines(ModuleUnderTest).ReadySTM != LC1100ReadySTM.Ready)
                  {
                     TestResult.SET_COMMENT = Strings.ErrorStateNotReady;
                     TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                     break;
                  }
                  Procedure.PerformNextStep();
               }
               else
               {
                  TestResult.SET_COMMENT = Strings.ErrorPumpOn;
                  TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
               }
               break;
            case ProcedureStep.FlushChannel:
               // Only the valves are set here. Flow and the flush timer start in the confirm
               // callback when this step is approved.
               SetChannel(mChannel);
               if (OptionSSV)
                  SetSolvent(mChannel, mInput);

               break;
            case ProcedureStep.ConditionSolvent:
               // Monitoring at the 2 s interval feeds the conditioning plot through
               // SolventCalibration_OnActual. The step then waits for an event with code 111 to
               // advance.
               Instrument.SendManagedCommand(ModuleUnderTest,
                                             "MONI:STRT " + ACTUAL_INTERVAL_COND + ", \"ACT:PRES?\"");

               LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "STRS " + mConditioningListNumber);
               // A rejected reply aborts with the reply text and its description. An accepted
               // reply carrying code 704 is treated as a running analysis and also aborts.
               if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
               {
                  TestResult.SET_COMMENT = Strings.ErrorReply + " " + reply.UnParsed + " " +
                                           reply.CodeDescriptionLocalized;
                  TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
               }
               else
               {
                  if (reply.CodeNumber == 704)
                  {
                     TestResult.SET_COMMENT = Strings.ErrorAnalysisRunning;
                     TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                     break;
                  }

               }

               break;
            case ProcedureStep.CalibrateSolvent:
               // remote command to pump to start monitoring
               if (mPlotRawData)
               {
                  // In raw mode the conditioning monitor stops and raw recording starts, so
                  // SolventCalibration_OnSignalData feeds the calibration plot. Otherwise
                  // monitoring restarts at the 5 s calibration interval.
                  Instrument.SendManagedCommand(ModuleUnderTest, "MONI:STOP");
                  Instrument.SendManagedCommand(ModuleUnderTest, "RAWD:STRT");
               }
               else
                  Instrument.SendManagedCommand(ModuleUnderTest,
                                                "MONI:STRT " + ACTUAL_INTERVAL_CALIB + ", \"ACT:PRES?\"");

               // remote command to pump to start the calibration program
               reply = Instrument.SendCommand(ModuleUnderTest, "STRS " + mCalibrationListNumber);
               if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
               {
                  TestResult.SET_COMMENT = Strings.ErrorReply + " " + reply.UnParsed + " " +
                                           reply.CodeDescriptionLocalized;
                  TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
               }
               else
               {
                  if (reply.CodeNumber == 704)
                  {
                     TestResult.SET_COMMENT = Strings.ErrorAnalysisRunning;
                     TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                     break;
                  }
                  // From here calibration is driven by code-300 events in
                  // SolventCalibration_OnEvent.
                  InitCalibrationStep();
               }
               break;
            case ProcedureStep.VerifyResults:
               // Both buffers must parse. Either failure aborts before any file is written or any
               // value is sent.
               CompressTable compressTable = new CompressTable();
               if (!ParseSCTN(mSCTNBuffer, compressTable))
               {
                  TestResult.SET_COMMENT = Strings.ErrorCompressTable;
                  TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                  break;
               }

               ThermalExpansion thermalExpansion = new ThermalExpansion();
               if (!ParseSTTN(mSTTNBuffer, thermalExpansion))
               {
                  TestResult.SET_COMMENT = Strings.ErrorThermalExpansion;
                  TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                  break;
               }

               // File is written before the pump values; a file error aborts the test and
               // SetCalibrationValues is then skipped.
               GenerateCalibrationFile(mSolventName, mComment, compressTable, thermalExpansion);
               if (!TestAutomation.IsRunning)
                  break;
               SetCalibrationValues(mSolventName, mChannel, compressTable, thermalExpansion);

               TestResult.SET_COMMENT = Strings.CalibrationDone;
               Procedure.PerformNextStep();
               break;
         }
      }

      /// <summary>
      /// Handles steps that need user approval. An empty solvent name is rejected so the user is
      /// asked again, while the comment may be empty. The manual preparation steps just advance.
      /// </summary>
      private void SolventCalibration_Procedure_ConfirmStep(bool needInputVerify, string UserInput)
      {
         switch ((ProcedureStep) Procedure.CurrentStepIndex)
         {
            case ProcedureStep.EnterSolventName:
               // Example: a 40-character name keeps its first 30 characters.
               if (Procedure.LastUserInput != "")
               {
                  if(Procedure.LastUserInput.Length > MAX_SOLVENT_NAME_LENGTH)
                     mSolventName = Procedure.LastUserInput.Substring(0, MAX_SOLVENT_NAME_LENGTH);
                  else
                     mSolventName = Procedure.LastUserInput;

                  mSolventNameValue.SET_VALUE = mSolventName;
                  mSolventNameValue.Show();
                  Procedure.PerformNextStep();
               }
               else
               {
                  Procedure.RejectStep();
               }
               break;
            case ProcedureStep.EnterComment:
               mComment = Procedure.LastUserInput;
               Procedure.PerformNextStep();
               break;
            case ProcedureStep.OpenPurgeValve:
            case ProcedureStep.RemoveDamper:
            case ProcedureStep.ConnectCapillary:
            case ProcedureStep.ClosePurgeValve:
               Procedure.PerformNextStep();
               break;
            case ProcedureStep.FlushChannel:
               // A step marked as failed skips flushing: flow drops to 0.1 and the procedure moves
               // on. Otherwise flow is set to 5 and the timer fires once after five minutes, when
               // OnTimer lowers flow to 0.1 and advances.
               if (Procedure.CurrentStep.STEPSTATUS == STEPSTATUS.Failed)
               {
                  Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 0.1");
                  Procedure.PerformNextStep();
               }
               else
               {
                  Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 5");
                  mTimer.Change(MILLISECONDS_TO_FLUSH, -1);
               }
               break;
         }
      }


      /// <summary>
      /// Reached when the procedure reports every step done; marks progress complete and finishes
      /// the test as passed.
      /// </summary>
      private void SolventCalibration_Procedure_AllDone()
      {
         TestResult.SET_PROGRESS((int) ProcedureStep.Done, (int) ProcedureStep.Done, 0);
         TestAutomation.Finish(TESTSTATUS.Passed);
      }

      /// <summary>
      /// Acts only on events from the module under test while the test runs. The module is matched
      /// by comparing its unique identifier with the event's module type and serial joined by a
      /// colon.
      /// </summary>
      private void SolventCalibration_OnEvent(object sender, ComponentDataEventArgs e)
      {
         LCEventData eventMsg;
         if ((eventMsg = e.Data as LCEventData) == null)
            return;

         // this is not our module
         if (ModuleUnderTest.ModuleUniqueIdentifier != eventMsg.ModuleType + ":" + eventMsg.ModuleSerial)
            return;

         // test not running, we are not interested in this event
         if (!TestAutomation.IsRunning)
            return;

         // handle message
         if (eventMsg.EventType == "EE")
         {
            // Code 2053 aborts as low pressure; any other error is logged, set as the comment and
            // finishes the test. The 111 and 300 checks below still run for the same event.
            if (eventMsg.CodeNumber == 2053)
            {
               AddLogLine(Strings.ErrorLowPressure, LOG_CATEGORY.LogError);
               TestResult.SET_COMMENT = Strings.ErrorLowPressure;
               TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            }
            else
            {
               AddLogLine(
                  string.Format(Strings.MessageInstrumentErrorOccured, eventMsg.EventType, eventMsg.Code, eventMsg.Param,
                                eventMsg.CodeDescriptionLocalized), LOG_CATEGORY.LogError);
               TestResult.SET_COMMENT = string.Format(Strings.MessageInstrumentErrorOccured, eventMsg.EventType, eventMsg.Code, eventMsg.Param, eventMsg.CodeDescriptionLocalized);
               TestAutomation.Finish();
            }
         }

         // Any event with code 111 advances the procedure by one step, whatever step is current;
         // during conditioning this is what ends that step.
         if (eventMsg.CodeNumber == 111)
         {
            Procedure.PerformNextStep();
         }

         if (eventMsg.CodeNumber == 300)
         {
            var channelint = (int) mChannel;
            // Every code-300 event adds a row with wall-clock time, the channel as its enum number
            // and the parameter.
            mEventTable.AddRow(new List<string>(new[]
                                                   {
                                                      DateTime.Now.ToString("HH:mm:ss"), channelint.ToString(),
                                                      "300, " + eventMsg.ParamNumber
                                                   }));

            switch (eventMsg.ParamNumber)
            {
                  // integration aborted events
               case 1221:
               case 1222:
               case 1223:
               case 1224:
               case 1225:
               case 1226:
               case 1227:
                  SetNextCalibrationStep();
                  break;
               // integration failed and integration completed
               case 1220:
               case 1230:
                  // read diagnostic buffer SCTN
                  LCReplyData reply = Instrument.SendCommand(ModuleUnderTest, "DIAG:LIST \"SCTN\"");
                  if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                  {
                     TestResult.SET_COMMENT = Strings.ErrorReply + " " + reply.CodeDescriptionLocalized;
                     TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                     break;
                  }
                  mSCTNBuffer = (LCDiagData) reply.AdditionalLabDeviceData;
                  LogSCTN(mSCTNBuffer);

                  // read diagnostic buffer STTN
                  reply = Instrument.SendCommand(ModuleUnderTest, "DIAG:LIST \"STTN\"");
                  if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
                  {
                     TestResult.SET_COMMENT = Strings.ErrorReply + " " + reply.CodeDescriptionLocalized;
                     TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                     break;
                  }
                  mSTTNBuffer = (LCDiagData) reply.AdditionalLabDeviceData;
                  LogSTTN(mSTTNBuffer);

                  // Both failure and completion read and log the two buffers, so the result tables
                  // show the outcome either way. Only 1230 advances to VerifyResults, where the
                  // stored buffers are parsed.
                  if (eventMsg.ParamNumber == 1220)
                  {
                     TestResult.SET_COMMENT = Strings.CalibrationFailed;
                     TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
                  }
                  else
                  {
                     // update step
                     Procedure.PerformNextStep();
                  }
                  break;
            }
         }
      }

      /// <summary>
      /// Appends each pressure actual to the conditioning or calibration signal, depending on the
      /// current step; actuals in any other step are dropped.
      /// </summary>
      private void SolventCalibration_OnActual(object sender, ComponentDataEventArgs e)
      {
         // get actual values
         var actualInfo = e.Data as LCActualsData;
         double pressure = actualInfo.GetActualDoubleParam("ACT:PRES", 0);

         // if cosy lists are running add actual values to the signal
         switch ((ProcedureStep) Procedure.CurrentStepIndex)
         {
            case ProcedureStep.ConditionSolvent:
               Tracer.WriteLine(TraceLevel.Verbose,"conditioning solvent, current pressure is "+pressure+" bar");
               mConditioningSignal.AddDataPointY(pressure);
               break;
            case ProcedureStep.CalibrateSolvent:
               // In raw mode the calibration plot takes raw records at a finer X step, so actuals
               // are not mixed in.
               if (mPlotRawData)
                  return;
               Tracer.WriteLine(TraceLevel.Verbose, "calibrating solvent, current pressure is " + pressure + " bar");
               mCalibrationSignal.AddDataPointY(pressure);
               break;
         }
      }

      /// <summary>
      /// Only data records with points are used, which also keeps dataPoints[0] in the trace line
      /// valid. Points are added only while the calibration step is current.
      /// </summary>
      private void SolventCalibration_OnSignalData(object sender, ComponentDataEventArgs e)
      {
         var signalData = e.Data as LCSignalData;
         // only interested in raw data and if they contain any data
         if (signalData.RecordType != LCSignalData.RecordTypes.Data || signalData.DataPoints.Count == 0)
            return;

         // if calibration started add actual values to the signal
         if (Procedure.CurrentStepIndex == (int) ProcedureStep.CalibrateSolvent)
         {
            // Example: a raw value of 35012 becomes 350.12 bar.
            var dataPoints = new double[signalData.DataPoints.Count];

            // convert pressure data from 0,01 bar to bar
            for (int i = 0; i < signalData.DataPoints.Count; i++)
               dataPoints[i] = (double) signalData.DataPoints[i]/100.0;

            Tracer.WriteLine(TraceLevel.Verbose,"solvent calibration, new raw data record with " + dataPoints.Length + " data points, first data point is " + dataPoints[0] + " bar");

            mCalibrationSignal.AddDataPointsY(dataPoints);
         }
      }

      /// <summary>
      /// Runs on a timer thread and acts only if flushing is still the current step, so a late
      /// callback after the procedure moved on does nothing.
      /// </summary>
      private void OnTimer(Object state)
      {
         switch ((ProcedureStep) Procedure.CurrentStepIndex)
         {
            case ProcedureStep.FlushChannel:
               Instrument.SendManagedCommand(ModuleUnderTest, "FLOW 0.1");
               Procedure.PerformNextStep();
               break;
         }
      }

      /// <summary>
      /// Fills a seven-slot compress table from the first SCTN record; fewer than six lines fail
      /// the parse. Each line needs five comma-separated fields, and field 2 must parse as 0. Field
      /// 1 selects the slot (0, 100 … 600 map to indexes 0–6) and field 3 supplies the value. Any
      /// other key or unparsable field fails the whole parse. A missing key leaves its slot at 0,
      /// and a repeated key overwrites the earlier value.
      /// </summary>
      private bool ParseSCTN(LCDiagData buffer, CompressTable compressTable)
      {
         if (buffer == null || buffer.Data == null || buffer.Data.Count == 0)
            return false;

         LCDiagDataRecord record = buffer.Data[0];
         if (record.Values.Count < 6)
            return false;

         int[] compressValue = new int[7];
         foreach (string value in record.Values)
         {
            string[] splitted = value.Split(',');
            if (splitted.Length != 5)
               return false;

            int rValue;
            if (!int.TryParse(splitted[1], out rValue))
               return false;

            int resultValue;
            if (!int.TryParse(splitted[2], out resultValue) || resultValue != 0)
               return false;

            int compressibilityValue;
            if (!int.TryParse(splitted[3], out compressibilityValue))
               return false;

            switch (rValue)
            {
               case 0:
                  compressValue[0] = compressibilityValue;
                  break;
               case 100:
                  compressValue[1] = compressibilityValue;
                  break;
               case 200:
                  compressValue[2] = compressibilityValue;
                  break;
               case 300:
                  compressValue[3] = compressibilityValue;
                  break;
               case 400:
                  compressValue[4] = compressibilityValue;
                  break;
               case 500:
                  compressValue[5] = compressibilityValue;
                  break;
               case 600:
                  compressValue[6] = compressibilityValue;
                  break;
               default:
                  return false;
            }
         }

         // Example: if slot 0 holds 0 and the 100 slot holds 1060, slot 0 becomes 1060.
         if (compressValue[0] == 0)
            compressValue[0] = compressValue[1];

         compressTable.CompressValue = compressValue;
         return true;
      }

      /// <summary>
      /// Appends the SCTN lines to a table created on first use, so a second read in the same run
      /// adds more rows. It stops at the first line without five fields and keeps the rows already
      /// added.
      /// </summary>
      private void LogSCTN(LCDiagData buffer)
      {
         if (buffer == null || buffer.Data == null || buffer.Data.Count == 0)
            return;

         Agilent.LabDeviceToolkit.Xml.TABLE table = TestResult.TABLES[Strings.DiagBufSCTN_TableName];
         if (table == null)
            table = TestResult.TABLES.Add(Strings.DiagBufSCTN_TableName,
                                          new List<string>(new[]
                                                              {
                                                                 Strings.Drive_TableColumnName,
                                                                 Strings.Pressure_TableRowName,
                                                                 Strings.Result_TableColumnName,
                                                                 Strings.Compressibility_TableColumnName,
                                                                 Strings.Error_TableColumnName
                                                              }));

         foreach (string value in buffer.Data[0].Values)
         {
            string[] splitted = value.Split(',');
            if (splitted.Length != 5)
               return; // e.g. "151,0,0,0,0\r\n151,0,100,1060,0\r\n151,0,200,1200,0\r\n151,0,300,1220,0\r\n151,0,400,1140,0\r\n151,0,500,1020,0\r\n151,0,600,879,0\r\n"

            table.AddRow(new List<string>(new[] {splitted[0], splitted[1], splitted[2], splitted[3], splitted[4]}));
         }
      }

      /// <summary>
      /// Tracing the example line, the fields are 152, 2, 0, 0.100, 2 and 42. Field 2 is 0, so the
      /// result is accepted. FRO becomes 0.1 (parsed in invariant culture, so the dot is the
      /// decimal mark), FDR becomes 2 from field 4 and FDEL is set to 2 here. Field 5 is not read.
      /// </summary>
      private bool ParseSTTN(LCDiagData buffer, ThermalExpansion thermalExpansion)
      {
         if (buffer == null || buffer.Data == null || buffer.Data.Count == 0)
            return false;

         LCDiagDataRecord record = buffer.Data[0];
         if (record.Values.Count != 1)
            return false; // e.g. "152,2,0,0.100,2,42"

         string[] splitted = record.Values[0].Split(',');
         if (splitted.Length != 6)
            return false;

         int resultValue;
         if (!int.TryParse(splitted[2], out resultValue) || resultValue != 0)
            return false;
         float thermalExpansionValue;
         if (float.TryParse(splitted[3], NumberStyles.Float, CultureInfo.InvariantCulture, out thermalExpansionValue))
         {
            int numDataPoints;
            if (int.TryParse(splitted[4], out numDataPoints))
            {
               thermalExpansion.FDEL = 2;
               thermalExpansion.FDR = numDataPoints;
               thermalExpansion.FRO = thermalExpansionValue;
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Logs the single STTN line as one six-field row in a table created on first use. An empty
      /// buffer or a malformed line adds nothing.
      /// </summary>
      private void LogSTTN(LCDiagData buffer)
      {
         if (buffer == null || buffer.Data == null || buffer.Data.Count == 0)
            return;

         if (buffer.Data[0].Values.Count == 0)
            return;

         string[] splitted = buffer.Data[0].Values[0].Split(',');
         if (splitted.Length != 6)
            return;

         Agilent.LabDeviceToolkit.Xml.TABLE table = TestResult.TABLES[Strings.DiagBufSTTN_TableName];
         if (table == null)
            table = TestResult.TABLES.Add(Strings.DiagBufSTTN_TableName,
                                          new List<string>(new[]
                                                              {
                                                                 Strings.Drive_TableColumnName,
                                                                 Strings.Pressure_TableRowName,
                                                                 Strings.Result_TableColumnName,
                                                                 Strings.Volume_TableColumnName,
                                                                 Strings.Duration_TableColumnName,
                                                                 Strings.Error_TableColumnName
                                                              }));

         table.AddRow(new List<string>(new[] {splitted[0], splitted[1], splitted[2], splitted[3], splitted[4], splitted[5]}));
      }

      /// <summary>
      /// Serializes a SolventCompressibility to an XML file on the user's desktop. A create or
      /// serialize failure aborts the test with a comment, which the verify step detects through
      /// TestAutomation.IsRunning before it sends any values.
      /// </summary>
      private void GenerateCalibrationFile(string solventName, string comment, CompressTable compressTable, ThermalExpansion thermalExpansion)
      {
         // determine filename (remove everything due not alpha-numeric characters,not in the range A-Z, a-z, 0-9, or underscore (_))
         // use solventName followed by date and time, i.e. Solvent_yyyy-mm-dd_hhmmss.xml
         var fileName = new StringBuilder(solventName.Substring(0, Math.Min(solventName.Length,12))); //first 12 characters of solvent name,
                                                                                                    // we have to take into account the file path length
                                                                                                    // that can't be 260 characters or greater
         foreach (char character in fileName.ToString())
         {
            // Replace changes every occurrence of the character at once. Example: "Water/ACN 50%"
            // is cut to "Water/ACN 50" and becomes "Water_ACN_50", giving Solvent_Water_ACN_50_
            // followed by the time stamp in yyyy-MM-dd_HH-mm-ss form and .xml.
            if (!((character >= '0' && character <= '9') || (character >= 'A' && character <= 'Z') || (character >= 'a' && character <= 'z')))
               fileName.Replace(character, '_');
         }
         fileName.Insert(0, Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + Path.DirectorySeparatorChar + "Solvent_");
         // The same time stamp is used in the file name and as CreationTime inside the file, so
         // the two agree.
         DateTime dateTime = DateTime.Now;
         fileName.Append("_" + dateTime.ToString("yyyy-MM-dd_HH-mm-ss") + ".xml");

         FileStream file = null;
         try
         {
            // FileMode.Create overwrites an existing file, which happens only for the same
            // truncated name within the same second.
            file = new FileStream(fileName.ToString(), FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
         }
         catch (Exception)
         {
            TestResult.SET_COMMENT = Strings.ErrorOutputFile;
            TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            return;
         }

         // create objects
         var compressValue = new SolventCompressibility();
         compressValue.VersionMajor = 1;
         compressValue.VersionMinor = 0;

         var moduleInfo = new ContextModule();
         moduleInfo.Type = ModuleUnderTest.ModuleType;
         moduleInfo.Serial = ModuleUnderTest.ModuleSerial;
         moduleInfo.Revision = ModuleUnderTest.ModuleFWRevision + " " + ModuleUnderTest.ModuleFWRevisionBuild;

         var contextInfo = new Context();
         contextInfo.CreationTime = dateTime;
         contextInfo.OperatorName = Environment.UserName;
         contextInfo.Module = moduleInfo;
         contextInfo.Comment = comment;

         compressValue.SolventName = solventName;
         compressValue.CompressTable = compressTable;
         compressValue.ThermalExpansion = thermalExpansion;
         compressValue.Context = contextInfo;

         // serialize
         var writer = new XmlSerializer(typeof (SolventCompressibility));
         try
         {
            writer.Serialize(file, compressValue);
         }
         catch (Exception)
         {
            file.Close();
            TestResult.SET_COMMENT = Strings.ErrorSerialization;
            TestAutomation.Abort(TESTSTATUS.AbortedbyUser);
            return;
         }

         file.Close();
      }

      /// <summary>
      /// Sends the results for one channel as a single managed command of semicolon-separated
      /// parts. The seven compress values go out in groups of three, three and one, followed by the
      /// thermal expansion (FRO, FDEL, FDR) and the quoted name. Example for channel A with
      /// 1060,1060,1200,1220,1140,1020,879: "CTA1 1060,1060,1200;CTA2 1220,1140,1020;CTA3 879;…".
      /// Any channel other than A uses the B commands.
      /// </summary>
      private void SetCalibrationValues(string solventName, FlowChannel channel, CompressTable compressTable, ThermalExpansion thermalExpansion)
      {
         string command = "";
         // the name is sent inside quotes, so quotes in it must not end the parameter
         string quotedName = (solventName ?? "").Replace("\"", "");
         // Invariant culture keeps a dot as the decimal mark, so the value cannot add an extra
         // comma to the parameter list.
         string thermalExpansionValue = thermalExpansion.FRO.ToString(CultureInfo.InvariantCulture);

         if (channel == FlowChannel.ChannelA)
         {

            command += "CTA1 " + compressTable.CompressValue[0] + "," + compressTable.CompressValue[1] + "," +
                    compressTable.CompressValue[2] + ";";
            command += "CTA2 " + compressTable.CompressValue[3] + "," + compressTable.CompressValue[4] + "," +
                       compressTable.CompressValue[5] + ";";
            command += "CTA3 " + compressTable.CompressValue[6] + ";";
            command += "CTHA " + thermalExpansionValue + "," + thermalExpansion.FDEL + "," +
                       thermalExpansion.FDR + ";";
            command += "CTAN \"" + quotedName + "\";";

            // The calibrated channel's position gets -1, and the other position keeps the stored
            // CCBLB value; the B branch mirrors this with CCBLA.
            command += "CCBL -1," + CCBLB;
         }
         else
         {
            command += "CTB1 " + compressTable.CompressValue[0] + "," + compressTable.CompressValue[1] + "," +
                       compressTable.CompressValue[2] + ";";
            command += "CTB2 " + compressTable.CompressValue[3] + "," + compressTable.CompressValue[4] + "," +
                       compressTable.CompressValue[5] + ";";
            command += "CTB3 " + compressTable.CompressValue[6] + ";";
            command += "CTHB " + thermalExpansionValue + "," + thermalExpansion.FDEL + "," +
                       thermalExpansion.FDR + ";";
            command += "CTBN \"" + quotedName + "\";";

            command += "CCBL " + CCBLA + ",-1";
         }

         Instrument.SendManagedCommand(ModuleUnderTest, command);
      }
   }
}
