using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// Test step that downloads two valve-switching sequences to the pump in Prepare, then starts a
    /// sequence and waits for it in OpenValvesToFillInLiquid and SuckOutAir. The sequences are
    /// deleted from the pump when the test finishes.
    /// </summary>
    public class AirFreeMCGVTest : PumpTestBase
    {
        /// <summary>
        /// Sequence 9: a block repeated twice that opens each valve for 15 seconds in turn. The
        /// next valve opens one second before the previous one closes, so there is always an open
        /// path. Afterwards every valve is closed, and the sequence raises event 1111, which
        /// OpenValvesToFillInLiquid checks to confirm completion.
        /// </summary>
        private List<string> OpenValvesToFillInCosy = new List<string>
        {
            "cosy:rset",
            "cosy:new 9",
            "cosy:rept 9,2",
            "cosy:iseq 9,'MCGV 0,1,1'",                              
            "cosy:wait 9, 15",                                  //Wait 15 seconds with valve A opened;

            "cosy:iseq 9,'MCGV 1,1,1'",
            "cosy:wait 9, 1",

            "cosy:iseq 9,'MCGV 0,1,0'",
            "cosy:wait 9, 15",                                  //Wait time can be changed according to different module

            "cosy:iseq 9,'MCGV 2,1,1'",
            "cosy:wait 9, 1",

            "cosy:iseq 9,'MCGV 1,1,0'",
            "cosy:wait 9, 15",                                  //Same here

            "cosy:iseq 9,'MCGV 3,1,1'",
            "cosy:wait 9, 1",

            "cosy:iseq 9,'MCGV 2,1,0'",
            "cosy:wait 9, 15",                                  //Same here

            "cosy:iseq 9,'MCGV 0,1,1'",
            "cosy:wait 9, 1",

            "cosy:iseq 9,'MCGV 3,1,0'",
            "cosy:wait 9, 1",
            "cosy:erpt 9",

            "cosy:iseq 9,'MCGV 0,0,0'",
            "cosy:iseq 9,'MCGV 1,0,0'",
            "cosy:iseq 9,'MCGV 2,0,0'",
            "cosy:iseq 9,'MCGV 3,0,0'",
            "cosy:evnt 9, 1111",
            "cosy:iseq 9,'IDN'"                                 //Trigger an event telling that pump is free of air;
        };

        /// <summary>
        /// Sequence 7 runs the pump at 2.5 with composition 25,25,25. It repeats the valve walk
        /// three times with purge on, then repeats a flow-switching block three times with cond on.
        /// It resets the piston, settles for 90 seconds, and raises event 7001 at the start and
        /// 7009 at the end.
        /// </summary>
        private List<string> suckCosy = new List<string>
        {
            "cosy:rset",
            "cosy:new 7",
            "cosy:evnt 7,7001",
            "cosy:iseq 7, '~flpr 1300,5,1300'",
            "cosy:iseq 7, 'pflw 5'",
            "cosy:iseq 7, 'ptme 3'",                //Change if necessary, not critical

            "cosy:iseq 7,'flow 2.5'",
            "cosy:iseq 7,'comp 25,25,25'",
            "cosy:iseq 7,'pump 1'",
            "cosy:wait 7,5",                        //Wait 5 seconds after start;  It can be changed according to the system

            "cosy:iseq 7,'remo:puls 3,80'",
            "cosy:rept 7,3",
            "cosy:ipar 7,'purg 1'",             //Valve purge;
            "cosy:wait 7, 2",

            //A
            "cosy:iseq 7,'MCGV 0,1,1'",
            "cosy:wait 7, 15",                 // Opening valve A with 15 seconds of wait time;

            "cosy:iseq 7,'MCGV 1,1,1'",
            "cosy:wait 7, 1",

            "cosy:iseq 7,'MCGV 0,1,0'",
            "cosy:wait 7, 15",                  // Wait time can be changed according to relevant phases

            //B
            "cosy:iseq 7,'MCGV 2,1,1'",         //Opening valve B with 15 seconds of wait time;
            "cosy:wait 7, 1",

            "cosy:iseq 7,'MCGV 1,1,0'",
            "cosy:wait 7, 15",                  // Wait time can be changed according to relevant phases

            //C
            "cosy:iseq 7,'MCGV 3,1,1'",         //Opening valve C with 15 seconds of wait time;
            "cosy:wait 7, 1",

            "cosy:iseq 7,'MCGV 2,1,0'",
            "cosy:wait 7, 15",                  // Wait time can be changed according to relevant phases

            "cosy:iseq 7,'MCGV 0,1,1'",
            "cosy:wait 7, 1",

            "cosy:iseq 7,'MCGV 3,1,0'",
            "cosy:wait 7, 1",

            "cosy:iseq 7,'IDN'",
            "cosy:erpt 7",
            "cosy:ipar 7,'purg 0'",             //! Valve purge;

            //Initializing all MCGV's;
            "cosy:iseq 7,'MCGV 0,0,0'",
            "cosy:iseq 7,'MCGV 1,0,0'",
            "cosy:iseq 7,'MCGV 2,0,0'",
            "cosy:iseq 7,'MCGV 3,0,0'",

            "cosy:iseq 7,'flow 2.5'",
            "cosy:iseq 7,'comp 25,25,25'",
            "cosy:wait 7,10",
            "cosy:rept 7,3",
            "cosy:ipar 7, 'cond 1'",
            "cosy:iseq 7,'flow 1'",
            "cosy:iseq 7,'MCGV 0,1,0'",
            "cosy:iseq 7,'MCGV 1,1,0'",
            "cosy:iseq 7,'MCGV 2,1,0'",
            "cosy:iseq 7,'MCGV 3,1,0'",
            "cosy:iseq 7, 'WHST 6,30'",
            "cosy:wait 7,3",

            "cosy:iseq 7,'flow 2.5'",
            "cosy:iseq 7,'MCGV 0,1,1'",
            "cosy:iseq 7, 'WHST 6,30'",
            "cosy:wait 7,5",
            "cosy:iseq 7,'MCGV 0,1,0'",
            "cosy:iseq 7,'flow 1'",
            "cosy:iseq 7, 'WHST 6,30'",
            "cosy:wait 7,3",

            "cosy:iseq 7,'flow 2.5'",
            "cosy:iseq 7,'MCGV 1,1,1'",
            "cosy:iseq 7, 'WHST 6,30'",
            "cosy:wait 7,5",
            "cosy:iseq 7,'MCGV 1,1,0'",
            "cosy:iseq 7,'flow 1'",
            "cosy:iseq 7, 'WHST 6,30'",
            "cosy:wait 7,3",

            "cosy:iseq 7,'flow 2.5'",
            "cosy:iseq 7,'MCGV 2,1,1'",
            "cosy:iseq 7,'WHST 6,30'",
            "cosy:wait 7,5",
            "cosy:iseq 7,'MCGV 2,1,0'",
            "cosy:iseq 7,'flow 1'",
            "cosy:wait 7,3",

            "cosy:iseq 7,'flow 2.5'",
            "cosy:iseq 7,'MCGV 3,1,1'",
            "cosy:iseq 7, 'WHST 6,30'",
            "cosy:wait 7,5",
            "cosy:iseq 7,'MCGV 3,1,0'",
            "cosy:iseq 7,'flow 1'",
            "cosy:iseq 7,'MCGV 0,1,0'",
            "cosy:iseq 7,'MCGV 1,1,0'",
            "cosy:iseq 7,'MCGV 2,1,0'",
            "cosy:iseq 7,'MCGV 3,1,0'",
            "cosy:iseq 7, 'WHST 6,30'",
            "cosy:wait 7,3",

            "cosy:iseq 7,'flow 2.5'",
            "cosy:iseq 7,'MCGV 0,1,1'",
            "cosy:iseq 7,'MCGV 1,1,1'",
            "cosy:iseq 7,'MCGV 2,1,1'",
            "cosy:iseq 7,'MCGV 3,1,1'",
            "cosy:iseq 7, 'WHST 6,30'",
            "cosy:wait 7,10",
            "cosy:iseq 7,'flow 1'",
            "cosy:iseq 7,'MCGV 0,1,0'",
            "cosy:iseq 7,'MCGV 1,1,0'",
            "cosy:iseq 7,'MCGV 2,1,0'",
            "cosy:iseq 7,'MCGV 3,1,0'",
            "cosy:iseq 7, 'WHST 6,30'",
            "cosy:wait 7,3",
            "cosy:iseq 7,'IDN'",
            "cosy:erpt 7",
            "cosy:ipar 7,'cond 0'",
            "cosy:iseq 7,'strk -1'",

            "cosy:iseq 7,'MCGV 0,0,0'",
            "cosy:iseq 7,'MCGV 1,0,0'",
            "cosy:iseq 7,'MCGV 2,0,0'",
            "cosy:iseq 7,'MCGV 3,0,0'",

            "cosy:iseq 7,'flow 2.5'",
            "cosy:iseq 7,'comp 25,25,25'",
            "cosy:wait 7,15",
            "cosy:iseq 7,'STRK -1' ",           //Reset piston position;
            "cosy:iseq 7,'comp 25,25,25'",
            "cosy:iseq 7,'flow 2.5'",
            "cosy:wait 7,5",

            "cosy:ipar 7, 'cond 1'",
            "cosy:iseq 7,'comp 25,25,25'",
            "cosy:iseq 7,'flow 2.5'",
            "cosy:wait 7,90",                   //Wait the pump to settle down;

            "cosy:ipar 7, 'cond 0'",
            "cosy:iseq 7,'comp 25,25,25'",
            "cosy:iseq 7,'flow 2.5'",
            "cosy:wait 7,5",

            "cosy:iseq 7,'remo:puls 8,80'",
            "cosy:iseq 7,'pump 2'",
            "cosy:rept 7,30",
            "cosy:iseq 7,'IDN'",
            "cosy:erpt 7",
            "cosy:evnt 7,7009"
        };

        /// <summary>
        /// The handler detaches itself once it has run, so each instance cleans up only once.
        /// </summary>
        public AirFreeMCGVTest()
        {
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
        }

        /// <summary>
        /// Sends sequence 9 before sequence 7. Both begin with cosy:rset, and a failed download
        /// aborts before the second list is sent.
        /// </summary>
        public void Prepare()
        {
            try
            {
                // A failed switch-on only requests an abort and does not return, so the downloads
                // are still attempted.
                if (!mICLPump.SwitchOn()) TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
                LCReplyData reply = mICLPump.SendCommand(OpenValvesToFillInCosy.ToArray());
                if (!reply.IsAcceptedCommand)
                {
                    TestResult.SET_COMMENT = string.Format("Failed to download cosy list >OpenValvesToFillinCosy< to pump!\r\n{0}", reply.Reply);
                    TestAutomation.Abort();
                    return;
                }
                // Download suck out air cosy
                reply = mICLPump.SendCommand(suckCosy.ToArray());
                if (!reply.IsAcceptedCommand)
                {
                    TestResult.SET_COMMENT = string.Format("Failed to download cosy list >SuckCosy< to pump!\r\n{0}", reply.Reply);
                    TestAutomation.Abort();
                    return;
                }
            }
            catch (Exception e)
            {
                EPTrace.Error("Prepare: " + e.Message);
                TestResult.SET_COMMENT = e.Message;
                TestAutomation.Abort(TESTSTATUS.AbortedbySystem);
            }
        }

        /// <summary>
        /// Answering Yes marks only the current step as skipped; the pump is not touched.
        /// </summary>
        public void OpenValvesToFillInLiquid()
        {
            if (DialogResult.Yes == ShowMessageBox("Skip hydrostatic air removal? Will take 3mins...", Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Windows.Forms.UIMessageDialog.Buttons.YesNo))
            {
                // Skip current test
                Procedure.Steps[Procedure.CurrentStepIndex].STEPSTATUS = STEPSTATUS.Done;
            }
            else
            {
                ShowMessageBox("OK then, connect the MCGV outlet tube to waste.", Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);

                // Execute COSY
                int timeout = 180;
                // Recording starts before STRS is sent so that events raised while the sequence
                // runs are not missed.
                EventContainer recorder = mICLPump.RecordEvents();
                // Events 110 and 111 end the wait. The timeout is 180 s, i.e. 180000 ms.
                ICL_Reply reply = mICLPump.SendAndWaitForEvent("STRS 9", true, new string[] { "110", "111" }, timeout * 1000);
                if (!reply.Succeeded)
                {
                    TestResult.SET_COMMENT = string.Format("Error while executing analysis: \r\n{0}", reply.Result);
                    TestAutomation.Abort();
                    return;
                }
                Thread.Sleep(100);  // Wait to be sure that the expected event has arrived
                recorder.Recording = false;
                // Only the parameter of the last event 300 is checked. Any value other than 1111,
                // or no event at all, counts as failure.
                LCEventData lastEvent = recorder.FindLastEvent(300); // 1. Event 300 means "Pump ready for runtime command", i.e. after cosy execution completed
                // The abort check comes before the result check, so a user abort is not
                // overwritten with a failure comment.
                if (TestAutomation.IsAborting || !TestAutomation.IsRunning)
                {
                    // TestAutomation was aborted
                    return;
                }
                if (lastEvent == null || lastEvent.ParamNumber != 1111)
                {
                    TestResult.SET_COMMENT = string.Format("Analysis did not finish successfulll", Array.Empty<object>());
                    TestAutomation.Abort();
                    return;
                }
            }
        }

        /// <summary>
        /// Starts sequence number 7 and applies the same completion check as
        /// OpenValvesToFillInLiquid, expecting the end event 7009 of that sequence. It uses a
        /// 300 s timeout (300000 ms) and its own operator prompt.
        /// </summary>
        public void SuckOutAir()
        {
            ShowMessageBox("Connect MCGV Outlet with pump head inlet", Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Windows.Forms.UIMessageDialog.Buttons.Ok);

            //Execute COSY
            int timeout = 300;
            EventContainer recorder = mICLPump.RecordEvents();
            ICL_Reply reply = mICLPump.SendAndWaitForEvent("STRS 7", true, new string[] { "110", "111" }, timeout * 1000);
            if (!reply.Succeeded)
            {
                TestResult.SET_COMMENT = string.Format("Error while executing analysis: \r\n{0}", reply.Result);
                TestAutomation.Abort();
                return;
            }
            Thread.Sleep(100);  // Wait to be sure that the expected event has arrived
            recorder.Recording = false;
            LCEventData lastEvent = recorder.FindLastEvent(300); // 1. Event 300 means "Pump ready for runtime command", i.e. after cosy execution completed
            if (TestAutomation.IsAborting || !TestAutomation.IsRunning)
            {
                // TestAutomation was aborted
                return;
            }
            if (lastEvent == null || lastEvent.ParamNumber != 7009)
            {
                TestResult.SET_COMMENT = string.Format("Analysis did not finish successfull", Array.Empty<object>());
                TestAutomation.Abort();
                return;
            }
        }

        /// <summary>
        /// Runs on any finish, including an abort. It resets and stops the pump, then deletes both
        /// downloaded sequences.
        /// </summary>
        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            TestAutomation.Finished -= new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
            mICLPump.SendCommand("COSY:RSET");
            mICLPump.SendCommand("STOP");

            // Deleting temporary cosy files;
            mICLPump.SendCommand("COSY:DEL 7");
            mICLPump.SendCommand("COSY:DEL 9");
        }
    }
}
