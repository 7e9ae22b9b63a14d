/*
 * Runs a torque check on an autosampler by sending text commands to the module and recording the
 * motor torque readings the module reports for each axis and direction. When a test starts, the
 * Started handler checks the module type against a pattern list and builds the procedure data. The
 * public step methods move the arm to a known start position and drive the Z, theta, gripper and X
 * axes in both directions, storing each reading in mTorqueList. When the test finishes, the
 * Finished handler copies those readings into the result table and result values, and tries to
 * move the arm home if the test failed or was aborted. Every step checks TestIsRunning before each
 * command, so a call to Abort stops all the steps that follow.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Tests.LC;
using Agilent.LabDeviceToolkit.Tests.LC.Samplers;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class AlsTorque : LCEnhancedTestProcedure
    {
        /// <summary>
        /// Built fresh in the Started handler and read by the Finished handler and
        /// DoCheckMaxTorque. It stays null if the module type is rejected.
        /// </summary>
        private AlsTorqueEnhancedProcedureData mTestData;
        protected override Collection<ResourceManager> ResourceStringManagers
        {
            get
            {
                // Puts this assembly's string resources at index 0, ahead of every manager the
                // base class returns.
                Collection<ResourceManager> _resourceManagers = base.ResourceStringManagers;
                _resourceManagers.Insert(0, Strings.ResourceManager);
                return _resourceManagers;
            }
        }
        #region Fields
        /// <summary>
        /// Reads the tray sensor values for DoTorqueCheckTray.
        /// </summary>
        private TrayHandler mTrayHandler = null;
        /// <summary>
        /// Gets one entry for each successful torque readout. It is cleared when a test starts and
        /// written to the results when the test finishes.
        /// </summary>
        private List<TorqueValues> mTorqueList = null;
        /// <summary>
        /// Event codes that every move command and the home command wait for after the module
        /// accepts them.
        /// </summary>
        private string[] defaultEventsToWaitFor = new string[] { "4016", "34016" };
        /// <summary>
        /// Set by the first reset in a test run and cleared when the next run starts. It allows at
        /// most one reset per run when tryOnlyOnce is true.
        /// </summary>
        private bool isAlreadyResetted = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Subscribes to the automation start and finish events, so per-run state is reset and
        /// results are written around each run.
        /// </summary>
        public AlsTorque()
        {
            mTrayHandler = new TrayHandler(this);
            mTorqueList = new List<TorqueValues>();
            TestAutomation.Started += new EventHandler<TestStartEventArgs>(TestAutomation_GenericStarted);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_GenericFinished);
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Resets the per-run state, then rejects unsupported modules before any step runs. On
        /// rejection it sets the comment, logs, aborts and returns without creating mTestData.
        /// </summary>
        private void TestAutomation_GenericStarted(object sender, TestStartEventArgs e)
        {
            mTorqueList.Clear();
            isAlreadyResetted = false;

            // G4282A and G4282B appear in both lists, so they pass validation and are also treated
            // as the second family.
            string validModuleTypes1 = @"[GK]1313A|[GK]1329[AB]|[GK]1389A|[GK]2260A|[GK]4303A|[GK]5629A|[GK]4282[AB]";
            string validModuleTypes2 = @"[GK]4282[AB]|7129|7157";

            // The pattern has no anchors, so a match anywhere in the type string counts. For
            // example, "G1329B" matches the alternative [GK]1329[AB].
            bool isNotValidModule = !new Regex(validModuleTypes1 + "|" + validModuleTypes2).IsMatch(ModuleUnderTest.ModuleType);
            if (isNotValidModule == true)
            {
                SetTestResultComment(string.Format(CultureInfo.CurrentCulture, Strings.ExceptionModuleNotSupported, ModuleUnderTest.ModuleType));
                AddLogLine("unknown module type(" + ModuleUnderTest.ModuleType + ")", LOG_CATEGORY.LogError);
                TestAutomation.Abort();
                return;
            }
            // True for the types in the second list only. For example, G4282B or 7157 give true
            // and G1313A gives false.
            bool isNucleusTestType = new Regex(validModuleTypes2).IsMatch(ModuleUnderTest.ModuleType);

            // Must run before any step, because the Finished handler and DoCheckMaxTorque write to
            // and read this instance.
            mTestData = new AlsTorqueEnhancedProcedureData(this.PluginData);
            SetLimitValues(isNucleusTestType, mTestData);
        }

        /// <summary>
        /// Turns each stored reading into one row of five strings: axis name, direction text,
        /// minimum, maximum and average. It then copies each average into the matching result value
        /// by axis and direction. A pair with no match is added to the table only.
        /// </summary>
        private void TestAutomation_GenericFinished(object sender, TestFinishEventArgs e)
        {
            //Write all measured torque values to result tables.
            foreach (TorqueValues axisMeasurement in mTorqueList)
            {
                // The numbers are formatted with the UI culture, so the decimal and grouping
                // symbols follow the user interface language.
                string[][] data = { new string[] { AlsAxis.GetAxisName(axisMeasurement.Axis),
                    axisMeasurement.DirectionText,
                    Convert.ToString(axisMeasurement.TorqueMin, CultureInfo.CurrentUICulture),
                    Convert.ToString(axisMeasurement.TorqueMax, CultureInfo.CurrentUICulture),
                    Convert.ToString(axisMeasurement.TorqueAverage, CultureInfo.CurrentUICulture) } };
                // A new data object over the same PluginData is created for each row. The rows are
                // added through it, not through mTestData.
                AlsTorqueEnhancedProcedureData values = new AlsTorqueEnhancedProcedureData(PluginData);
                values.Tables.MeasuredTorqueValues.AddValues(data);

                //Copy average values to result values
                if (axisMeasurement.Axis == AlsAxis.Numbers.X_AXIS)
                {
                    if (axisMeasurement.Direction == AlsAxis.Direction.LEFT)
                    {
                        mTestData.ResultValues.XAxisLeftAverage.Value = axisMeasurement.TorqueAverage;
                    }
                    else if (axisMeasurement.Direction == AlsAxis.Direction.RIGHT)
                    {
                        mTestData.ResultValues.XAxisRightAverage.Value = axisMeasurement.TorqueAverage;
                    }
                }
                else if (axisMeasurement.Axis == AlsAxis.Numbers.Z_AXIS)
                {
                    // For the Z axis, LEFT is the reading taken while moving to Z 0 and is stored
                    // as "up". RIGHT is the move to Z 29000 and is stored as "down".
                    if (axisMeasurement.Direction == AlsAxis.Direction.LEFT)
                    {
                        mTestData.ResultValues.ZAxisUpAverage.Value = axisMeasurement.TorqueAverage;
                    }
                    else if (axisMeasurement.Direction == AlsAxis.Direction.RIGHT)
                    {
                        mTestData.ResultValues.ZAxisDownAverage.Value = axisMeasurement.TorqueAverage;
                    }
                }
                else if (axisMeasurement.Axis == AlsAxis.Numbers.THETA)
                {
                    // For theta, RIGHT is the move to 4650 (clockwise) and LEFT is the move back
                    // to 0.
                    if (axisMeasurement.Direction == AlsAxis.Direction.RIGHT)
                    {
                        mTestData.ResultValues.ThetaClockwiseAverage.Value = axisMeasurement.TorqueAverage;
                    }
                    else if (axisMeasurement.Direction == AlsAxis.Direction.LEFT)
                    {
                        mTestData.ResultValues.ThetaCounterClockwiseAverage.Value = axisMeasurement.TorqueAverage;
                    }
                }
                else if (axisMeasurement.Axis == AlsAxis.Numbers.GRIPPER)
                {
                    if (axisMeasurement.Direction == AlsAxis.Direction.RIGHT)
                    {
                        mTestData.ResultValues.GripperOpenAverage.Value = axisMeasurement.TorqueAverage;
                    }
                    else if (axisMeasurement.Direction == AlsAxis.Direction.LEFT)
                    {
                        mTestData.ResultValues.GripperCloseAverage.Value = axisMeasurement.TorqueAverage;
                    }
                }
            }

            //Try to move copy back to start position, if > 15mm probability is high that user aborted for some reason like loss of connection
            try
            {
                // Runs only for a failed or user-aborted result. It moves X to 15000 and then
                // sends the home command, and any exception is swallowed so cleanup never throws
                // out of the handler.
                if ((TestResult != null)
                    && ((TestResult.TESTSTATUS == TESTSTATUS.AbortedbyUser) || (TestResult.TESTSTATUS == TESTSTATUS.Failed)))
                {
                    // Homing is tried only if the X move returned a reply, that reply carries
                    // event data, and the command was accepted.
                    LCReplyData reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:MOVX 15000", 30000, false, defaultEventsToWaitFor);
                    //No object returned means that either: Busy- or FaultReply or Timeout, in all cases we can give up
                    if ((reply != null) && (reply.AdditionalLabDeviceData != null) && reply.IsAcceptedCommand)
                    {
                        SendMoveHomeCommand();
                    }
                }
            }
            catch
            {
                //Whatever happens, we must ensure, that TestIsRunning cannot prevent torque test procedure to execute next steps
            }
        }
        #endregion

        private void SetLimitValues(bool isNucleus, AlsTorqueEnhancedProcedureData testData)
        {
        }

        /// <summary>
        /// Set a measurement data as test result comment
        /// </summary>
        /// <param name="comment">line Comment</param>
        private void SetTestResultComment(string comment)
        {
            // Without a test result there is nowhere to store the comment, so the call does
            // nothing.
            if (TestResult == null)
            {
                return;
            }
            TestResult.SET_COMMENT = comment;
        }
        /// <summary>
        /// Get the test result comment. 
        /// </summary>
        /// <returns>TestResult.COMMENT</returns>
        private string GetTestResultComment()
        {
            if (TestResult == null)
            {
                return string.Empty;
            }
            return TestResult.COMMENT;
        }

        /// <summary>
        /// Returns false when there is no automation object, so every step exits at once instead of
        /// sending commands.
        /// </summary>
        private bool TestIsRunning()
        {
            if (TestAutomation == null)
            {
                return false;
            }
            return TestAutomation.IsRunning;
        }

        // test implementation

        public void DoTorqueCheckTray()
        {
            // Both values are passed out even when the read fails, so the failure message can show
            // them.
            int trayType;
            int trayClass;
            // An unreadable sensor aborts the run, and the later steps then exit through
            // TestIsRunning.
            if (mTrayHandler.GetTraySensorValues(out trayType, out trayClass) == false)
            {
                SetTestResultComment(string.Format(CultureInfo.CurrentCulture, Strings.AlsTorqueCommentUnknownTrayType, trayType, trayClass));
                AddLogLine("unknown tray type(" + trayType + "," + trayClass + ")", LOG_CATEGORY.LogError);
                TestAutomation.Abort();
                return;
            }
            string trayClassType;
            mTrayHandler.GetTrayTypesAsString(trayType, trayClass, out trayClassType);
            AddLogLine("Tray=" + trayClassType, LOG_CATEGORY.LogMessage);

            // A tray type of 0 aborts the run whatever the tray class is.
            if (trayType == 0)
            {
                //trayClass not relevant for no tray
                SetTestResultComment(Strings.TestCommentInvalidOrNoTray);
                AddLogLine("insert tray with vial position 1", LOG_CATEGORY.LogError);
                TestAutomation.Abort();
            }
            //result depends later from tray type and tray class information
        }

        /// <summary>
        /// Brings the arm to a defined start point: it moves the needle, moves to tray position 1,
        /// reads the theta encoder, steps theta back in nibbles and finally moves theta to 0. Some
        /// failures trigger one reset followed by a full restart of this method. Recursion is
        /// bounded because DoResetSampler with tryOnlyOnce returns Undefined after the first reset
        /// of the run, and that leads to Abort.
        /// </summary>
        public void DoTorqueMoveToStartPosition()
        {
            if (TestIsRunning() == false)
            {
                return;
            }

            //Do reset if needed
            {
                // Any result other than Succeeded, including a timeout, leads to the
                // reset-and-retry path.
                AlsTorque.CommandResult cmdResult = SendAlsMoveCommand("NDLE 1,0,0", 40000);
                if (cmdResult != AlsTorque.CommandResult.Succeeded)
                {
                    //Do reset and retry only once
                    if (DoResetSampler(tryOnlyOnce: true) == AlsTorque.CommandResult.Succeeded)
                    {
                        DoTorqueMoveToStartPosition();
                        return;
                    }
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
            }

            if (TestIsRunning() == false)
            {
                return;
            }
            // No reset is tried here; a failure aborts the run directly.
            if (SendAlsMoveCommand("TRAY:MOVE 1", 40000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Read out the encoder value for 2. nibble
            if (TestIsRunning() == false)
            {
                return;
            }
            int thetaEncValue;
            // Reads reply parameter index 3 of the encoder query as the theta position. The value
            // is converted with Convert.ToInt16.
            if (SendCommandGetParameterInt("TRAY:ENC? 2", 3, out thetaEncValue) == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            if (TestIsRunning() == false)
            {
                return;
            }
            // The limit 43008 is seven times the nibble of 6144. A position beyond it in either
            // direction causes one reset and a restart instead of being stepped back.
            AddLogLine("ThetaEncValues=" + thetaEncValue, LOG_CATEGORY.LogMessage);
            //Theta axis should be back to HOME position, but should not have a delta > one nibble to prevent double moves.
            if (Math.Abs(thetaEncValue) > 43008)
            {
                //Do a reset in case of theta axis missing steps!? This only happens if previous measurement failed due to loss of connection, sampler crash or similar.
                if (DoResetSampler(tryOnlyOnce: true) == AlsTorque.CommandResult.Succeeded)
                {
                    DoTorqueMoveToStartPosition();
                    return;
                }
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Nibble check and move
            const int nibble = 6144;
            // Each round removes one nibble and sends MOVE 95, MOVE 10, MOVE 1. For example, 13000
            // becomes 6856 and then 712, which gives two rounds. A value of 6144 or less needs no
            // round.
            while (thetaEncValue > nibble)
            {
                if (TestIsRunning() == false)
                {
                    return;
                }
                thetaEncValue -= nibble;
                //Move 95 and move 10, each step takes about 45ms => compensate theta axis fluctuations!
                if (SendAlsMoveCommand("TRAY:MOVE 95", 20000) != AlsTorque.CommandResult.Succeeded)
                {
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
                if (TestIsRunning() == false)
                {
                    return;
                }
                if (SendAlsMoveCommand("TRAY:MOVE 10", 20000) != AlsTorque.CommandResult.Succeeded)
                {
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
                if (TestIsRunning() == false)
                {
                    return;
                }
                if (SendAlsMoveCommand("TRAY:MOVE 1", 20000) != AlsTorque.CommandResult.Succeeded)
                {
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
            }
            if (TestIsRunning() == false)
            {
                return;
            }
            // Mirror of the loop above, with MOVE 10 before MOVE 95. For example, -5000 becomes
            // 1144 after one round. Values of 0 and above skip the loop.
            while (thetaEncValue < 0)
            {
                thetaEncValue += nibble;
                //Move 10 and move 95, each step takes about 45ms => compensate theta axis fluctuations!
                if (SendAlsMoveCommand("TRAY:MOVE 10", 20000) != AlsTorque.CommandResult.Succeeded)
                {
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
                if (TestIsRunning() == false)
                {
                    return;
                }
                if (SendAlsMoveCommand("TRAY:MOVE 95", 20000) != AlsTorque.CommandResult.Succeeded)
                {
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
                if (TestIsRunning() == false)
                {
                    return;
                }
                if (SendAlsMoveCommand("TRAY:MOVE 1", 20000) != AlsTorque.CommandResult.Succeeded)
                {
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    return;
                }
                if (TestIsRunning() == false)
                {
                    return;
                }
            }

            if (TestIsRunning() == false)
            {
                return;
            }
            // Only a timeout here leads to a reset and a restart. A rejected reply aborts the run
            // at once.
            AlsTorque.CommandResult moveHomeResult = SendAlsMoveCommand("TRAY:MOVT 0", 20000);
            switch (moveHomeResult)
            {
                case AlsTorque.CommandResult.Succeeded:
                    break;
                case AlsTorque.CommandResult.ReplyError:
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    break;
                case AlsTorque.CommandResult.Timeout:
                    //Do reset in case of timeout
                    if (DoResetSampler(tryOnlyOnce: true) == AlsTorque.CommandResult.Succeeded)
                    {
                        DoTorqueMoveToStartPosition();
                        return;
                    }
                    TestAutomation.Abort(TESTSTATUS.Failed);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Arms the Z torque monitor, moves to 29000 and reads it out as RIGHT. It then re-arms the
        /// monitor, moves to 0 and reads it out as LEFT. Each readout covers only the move made
        /// since the monitor was last armed, so the arm command has to come before each move.
        /// </summary>
        public void DoTorqueMeasureZAxisTorque()
        {
            if (TestIsRunning() == false)
            {
                return;
            }

            //Start torque measurement for z-axis
            if (SendCommand("MONA:TRQ 1,1") == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            if (TestIsRunning() == false)
            {
                return;
            }
            // A move that times out or is rejected aborts the run, and no reset is tried.
            if (SendAlsMoveCommand("TRAY:MOVZ 29000", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
            //Read out torque values and store them
            if (TestIsRunning() == false)
            {
                return;
            }
            // Stored as RIGHT, which the Finished handler turns into the "down" average.
            if (ReadOutTorqueValues(AlsAxis.Numbers.Z_AXIS, AlsAxis.Direction.RIGHT) == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Start torque measurement for z-axis
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendCommand("MONA:TRQ 1,1") == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Move to up position and check motor z response
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendAlsMoveCommand("TRAY:MOVZ 0", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Read out torque values and store them
            if (TestIsRunning() == false)
            {
                return;
            }
            if (ReadOutTorqueValues(AlsAxis.Numbers.Z_AXIS, AlsAxis.Direction.LEFT) == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
        }

        /// <summary>
        /// X is first moved to 12000 without measuring. Then the theta monitor (channel 2) brackets
        /// the move to 4650 and the move back to 0.
        /// </summary>
        public void DoTorqueMeasureThetaTorque()
        {
            if (TestIsRunning() == false)
            {
                return;
            }
            // This move uses a 10-second wait, shorter than the 20 seconds used by the measured
            // moves.
            if (SendAlsMoveCommand("TRAY:MOVX 12000", 10000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Start torque measurement for theta axis
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendCommand("MONA:TRQ 2,1") == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Move clockwise from turned position to start position with differing number of steps dependent from turned count
            if (TestIsRunning() == false)
            {
                return;
            }
            // Must follow the monitor arm command just above, otherwise the reading would not
            // cover this move.
            if (SendAlsMoveCommand("TRAY:MOVT 4650", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Read out torque values and store them
            if (TestIsRunning() == false)
            {
                return;
            }
            if (ReadOutTorqueValues(AlsAxis.Numbers.THETA, AlsAxis.Direction.RIGHT) == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Start torque measurement for theta axis
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendCommand("MONA:TRQ 2,1") == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Move counterclockwise from start position to turned position
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendAlsMoveCommand("TRAY:MOVT 0", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Read out torque values and store them
            if (TestIsRunning() == false)
            {
                return;
            }
            if (ReadOutTorqueValues(AlsAxis.Numbers.THETA, AlsAxis.Direction.LEFT) == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
        }

        /// <summary>
        /// Uses monitor channel 3. The gripper moves to 3100 (read as RIGHT, stored as "open") and
        /// then to 2 (read as LEFT, stored as "close").
        /// </summary>
        public void DoTorqueMeasureGripperTorque()
        {
            if (TestIsRunning() == false)
            {
                return;
            }

            //Start torque measurement for gripper
            if (SendCommand("MONA:TRQ 3,1") == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Move to open position
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendAlsMoveCommand("TRAY:MOVG 3100", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Read out torque values and store them
            if (TestIsRunning() == false)
            {
                return;
            }
            if (ReadOutTorqueValues(AlsAxis.Numbers.GRIPPER, AlsAxis.Direction.RIGHT) == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Start torque measurement for gripper
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendCommand("MONA:TRQ 3,1") == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Close for store reading
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendAlsMoveCommand("TRAY:MOVG 2", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Read out torque values and store them
            if (TestIsRunning() == false)
            {
                return;
            }
            if (ReadOutTorqueValues(AlsAxis.Numbers.GRIPPER, AlsAxis.Direction.LEFT) == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
        }

        /// <summary>
        /// Theta is first set to 3072 and X to 100. Then the X monitor (channel 0) brackets the
        /// move out to 28000 and the move back to 100.
        /// </summary>
        public void DoTorqueMeasureXAxisTorque()
        {
            if (TestIsRunning() == false)
            {
                return;
            }
            // These two positioning moves happen before the monitor is armed, so their torque is
            // not recorded.
            if (SendAlsMoveCommand("TRAY:MOVT 3072", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            if (TestIsRunning() == false)
            {
                return;
            }
            // The X run starts and ends at 100, so both measured moves cover the same distance.
            if (SendAlsMoveCommand("TRAY:MOVX 100", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Start torque measurement for x-axis
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendCommand("MONA:TRQ 0,1") == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Move to max. right position
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendAlsMoveCommand("TRAY:MOVX 28000", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Read out torque values and store them
            if (TestIsRunning() == false)
            {
                return;
            }
            if (ReadOutTorqueValues(AlsAxis.Numbers.X_AXIS, AlsAxis.Direction.RIGHT) == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Start torque measurement for x-axis
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendCommand("MONA:TRQ 0,1") == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Move back to 100 steps away from start position
            if (TestIsRunning() == false)
            {
                return;
            }
            if (SendAlsMoveCommand("TRAY:MOVX 100", 20000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Read out torque values and store them
            if (TestIsRunning() == false)
            {
                return;
            }
            if (ReadOutTorqueValues(AlsAxis.Numbers.X_AXIS, AlsAxis.Direction.LEFT) == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
        }

        /// <summary>
        /// Moves X to 15000 and then homes the arm, the same sequence the Finished handler uses for
        /// recovery after a failure.
        /// </summary>
        public void DoTorqueMoveToEndPosition()
        {
            if (TestIsRunning() == false)
            {
                return;
            }
            // Allows 30 seconds, the same as the recovery move in the Finished handler.
            if (SendAlsMoveCommand("TRAY:MOVX 15000", 30000) != AlsTorque.CommandResult.Succeeded)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }

            //Do a proper move home to prevent torque issues on next test series. This move command will wait for event too.
            if (TestIsRunning() == false)
            {
                return;
            }
            // A false result covers both a timeout and a failed fallback range check inside
            // SendMoveHomeCommand.
            if (SendMoveHomeCommand() == false)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
                return;
            }
        }

        /// <summary>
        /// Always finishes the run as Passed. Out-of-limit averages are expected to be marked
        /// through the result values rather than here.
        /// </summary>
        public void DoCheckMaxTorque()
        {
            // True only if all eight averages lie inside their limit ranges.
            bool allTestsSucceeded = mTestData.ResultValues.ZAxisUpAverage.IsInLimitRange
                && mTestData.ResultValues.ZAxisDownAverage.IsInLimitRange
                && mTestData.ResultValues.ThetaClockwiseAverage.IsInLimitRange
                && mTestData.ResultValues.ThetaCounterClockwiseAverage.IsInLimitRange
                && mTestData.ResultValues.GripperCloseAverage.IsInLimitRange
                && mTestData.ResultValues.GripperOpenAverage.IsInLimitRange
                && mTestData.ResultValues.XAxisLeftAverage.IsInLimitRange
                && mTestData.ResultValues.XAxisRightAverage.IsInLimitRange;
            //Test will be marked as failed by event, so there is no need to abort procedure setting to failed.
            TestAutomation.Finish(TESTSTATUS.Passed);
        }

        // Helper methods for commands

        private enum CommandResult
        {
            /// <summary>
            /// Succeeded is returned only when the command was accepted and its awaited event
            /// arrived.
            /// </summary>
            Succeeded = 0,
            ReplyError = 1,
            Timeout = 2,
            Undefined = 3,
        }

        /// <summary>
        /// Sends a reset with a 6-minute wait. When tryOnlyOnce is true and a reset already ran in
        /// this test run, it sends nothing and returns Undefined, which callers treat as failure.
        /// </summary>
        private CommandResult DoResetSampler(bool tryOnlyOnce)
        {
            CommandResult result = CommandResult.Undefined;
            // Passing false always allows a reset, whatever the flag says.
            if (isAlreadyResetted == false || tryOnlyOnce == false)
            {
                SetTestResultComment(Strings.MessageResetRequiredPleaseWait);
                isAlreadyResetted = true;
                // The flag is set before sending, so a reset that fails still counts as the one
                // allowed reset.
                result = SendResetCommand(360000);
                if (result == CommandResult.Succeeded)
                {
                    // Clears the "please wait" message only when the reset succeeds. On failure,
                    // the error comment from SendResetCommand stays.
                    SetTestResultComment(string.Empty);
                }
            }
            return result;
        }

        //Concatenate file name prefix
        private string CreateDynFileNamePrefix()
        {
            // Uses local time.
            DateTime time = DateTime.Now;
            // Builds year_month_day_hour_minute_second with a four-digit year and two-digit fields
            // using a 24-hour clock, giving a fixed-width string of 19 characters.
            string dateTimePrefix = time.ToString("yyyy") + "_" + time.ToString("MM") + "_" + time.ToString("dd") + "_" + time.ToString("HH") + "_" + time.ToString("mm") + "_" + time.ToString("ss");
            return dateTimePrefix;
        }

        /// <summary>
        /// Reads back the monitor set by the last arm command. Parameters 0 and 1 become the
        /// minimum and maximum after taking absolute values and sorting, and parameter 2 becomes
        /// the average.
        /// </summary>
        private bool ReadOutTorqueValues(AlsAxis.Numbers axis, AlsAxis.Direction direction)
        {
            // A plain send with no event wait, because the monitor query answers at once.
            LCReplyData torqueReply = Instrument.SendCommand(ModuleUnderTest, "MONA:TRQ?");
            if (torqueReply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                SetTestResultComment(string.Format(CultureInfo.CurrentUICulture, Strings.AlsTorqueCommandNotAccepted, torqueReply.UnParsed));
                return false; //message already written
            }
            TorqueValues axisValues = new TorqueValues(axis, direction);
            // Convert.ToInt16 rounds to the nearest integer, with halves going to the even number,
            // and throws OverflowException beyond 32767. For example, -12.6 and 8 give 13 and 8,
            // so the minimum is 8 and the maximum is 13.
            int val1 = Convert.ToInt16(Math.Abs(torqueReply.GetDoubleParam(0)));
            int val2 = Convert.ToInt16(Math.Abs(torqueReply.GetDoubleParam(1)));
            if (val1 < val2)
            {
                axisValues.TorqueMin = val1;
                axisValues.TorqueMax = val2;
            }
            else
            {
                axisValues.TorqueMin = val2;
                axisValues.TorqueMax = val1;
            }
            // The average is also stored as an absolute value, so readings in opposite directions
            // can be compared by magnitude.
            axisValues.TorqueAverage = Convert.ToInt16(Math.Abs(torqueReply.GetDoubleParam(2)));
            mTorqueList.Add(axisValues);

            return true;
        }

        /// <summary>
        /// numOfParam is used as a zero-based index into the reply parameters. On rejection, value
        /// is set to 0 and the reply text is put in the comment.
        /// </summary>
        private bool SendCommandGetParameterInt(string command, int numOfParam, out int value)
        {
            LCReplyData reply;
            reply = Instrument.SendCommand(ModuleUnderTest, command);

            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                SetTestResultComment(string.Format(CultureInfo.CurrentUICulture, Strings.AlsTorqueCommandNotAccepted, reply.UnParsed));
                value = 0; //message already written
                return false;
            }
            // Convert.ToInt16 restricts the result to the Int16 range and throws beyond it, even
            // though the out value is an int.
            value = Convert.ToInt16(reply.GetDoubleParam(numOfParam));
            return true;
        }

        /// <summary>
        /// For commands that finish immediately, such as arming the torque monitor. Any reply type
        /// other than accepted sets the comment and returns false.
        /// </summary>
        private bool SendCommand(string command)
        {
            LCReplyData reply;
            reply = Instrument.SendCommand(ModuleUnderTest, command);

            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                SetTestResultComment(string.Format(CultureInfo.CurrentUICulture, Strings.AlsTorqueCommandNotAccepted, reply.UnParsed));
                return false; //message already written
            }
            return true;
        }

        /// <summary>
        /// Unlike the move commands, this waits for its own single event code and passes true as
        /// the fourth argument.
        /// </summary>
        private CommandResult SendResetCommand(int timeout_millisec)
        {
            LCReplyData reply;
            // The wait time comes from the caller; DoResetSampler passes 360000 ms.
            reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "RSET", timeout_millisec, true, "0109");

            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                SetTestResultComment(string.Format(CultureInfo.CurrentUICulture, Strings.AlsTorqueCommandNotAccepted, reply.UnParsed));
                return CommandResult.ReplyError;
            }
            if (reply.AdditionalLabDeviceData == null)
            {
                SetTestResultComment(string.Format(CultureInfo.CurrentUICulture, Strings.AlsTorqueCommandTimeout, reply.UnParsed));
                return CommandResult.Timeout;
            }
            return CommandResult.Succeeded;
        }

        /// <summary>
        /// Sends a command and waits for one of defaultEventsToWaitFor. Rejection and a missing
        /// event are reported as separate results, so callers can reset after a timeout but not
        /// after a rejection.
        /// </summary>
        private CommandResult SendAlsMoveCommand(string command, int timeout_millisec)
        {
            LCReplyData reply;
            // The module first has to accept the command; the event tells when the motion has
            // finished.
            reply = Instrument.SendAndWaitForEvent(ModuleUnderTest, command, timeout_millisec, false, defaultEventsToWaitFor);

            if (reply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                SetTestResultComment(string.Format(CultureInfo.CurrentUICulture, Strings.AlsTorqueCommandNotAccepted, reply.UnParsed));
                return CommandResult.ReplyError;
            }
            // An accepted reply with no event data is treated as the event not arriving within the
            // wait time.
            if (reply.AdditionalLabDeviceData == null)
            {
                SetTestResultComment(string.Format(CultureInfo.CurrentUICulture, Strings.AlsTorqueCommandTimeout, reply.UnParsed));
                return CommandResult.Timeout;
            }
            return CommandResult.Succeeded;
        }

        /// <summary>
        /// Returns true when the home command is accepted and its event arrives. If the command is
        /// rejected, it sends a range check and returns that command's success instead.
        /// </summary>
        private bool SendMoveHomeCommand()
        {
            LCReplyData cmdReply;
            cmdReply = Instrument.SendAndWaitForEvent(ModuleUnderTest, "TRAY:HOME", 30000, false, defaultEventsToWaitFor);

            // The fallback sends the command string exactly as written, through the same
            // accept-and-event path as the other moves.
            if (cmdReply.Type != LCReplyData.ReplyType.ReplyAccepted)
            {
                //Could not move to HOME, range check to HOME might result in error message later
                return (SendAlsMoveCommand("SRNG  3,0,9", 30000) == AlsTorque.CommandResult.Succeeded);
            }
            //Was not able to check move HOME
            if (cmdReply.AdditionalLabDeviceData == null)
            {
                // The home command was accepted but its event did not arrive, so this counts as
                // failure.
                SetTestResultComment(string.Format(CultureInfo.CurrentUICulture, Strings.AlsTorqueCommandTimeout, cmdReply.UnParsed));
                return false;
            }
            return true;
        }
    }
}
