/*
 * Runs a detector test that measures how far the detector baseline moves while the sample handler
 * repeatedly moves the inlet lifter and loads and unloads a vial. The procedure first configures
 * and starts raw signal monitoring, then makes sure the required test cassette is installed, and
 * finally runs a stored command list on the CE module while incoming signal packets are stored.
 * After the list finishes, the largest absolute signal value is checked against the
 * MaxBaselineDeflection limit. The signal handler and the final evaluation share the signal
 * collection under _LockFinishTest, and the _EvaluateSignal flag keeps packets out until the
 * command list is about to start.
 */
using System;
using System.Drawing;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using G7101A.Resources;
using Agilent.LabDeviceToolkit.Analysis;

namespace G7101A
{
    public class DetectorCassetteInsertion : G7101AFinalTestBaseClass
    {
        #region internal declarations
        /// <summary>
        /// The values are compared with Procedure.CurrentStepIndex, so their order must match the
        /// order of the steps in the test procedure.
        /// </summary>
        private enum ProcedureSteps
        {
            Initialize,
            InsertCassette,
            MechanicalShock
        }

        private const int _VialPosInlet = 47;
        #endregion

        /// <summary>
        /// Signal definition whose command string is sent to the detector in the Initialize step,
        /// with the double quotes removed first.
        /// </summary>
        DADSignal _Signal1 = new DADSignal("SIG1", 254, 4, 0, 0);

        /// <summary>
        /// Gate for the signal handler: false from Initialize onward and set true only just before
        /// the command list is started, so baseline data from setup is not part of the deflection
        /// result.
        /// </summary>
        bool _EvaluateSignal;

        /// <summary>
        /// Created by the first accepted signal packet, reset to null in Initialize so a repeated
        /// run starts with a new collection, and read in MechanicalShock to find the signal
        /// extremes.
        /// </summary>
        Agilent.LabDeviceToolkit.Xml.SIGNALCOLLECTION _SigColDetectorSigCasIns = null;

        public DetectorCassetteInsertion()
        {
            base.IsTest = true;
            // The finish handler runs for passed, failed and aborted endings alike, so monitoring
            // is shut down on every path.
            base.TestAutomation.Finished += new EventHandler<Agilent.LabDeviceToolkit.TestFinishEventArgs>(TestAutomation_Finished);
            base.Automation.Initializing += new EventHandler(Automation_Initializing);


            base.OnSignalData += new EventHandler<ComponentDataEventArgs>(DetectorCassetteInsertion_OnSignalData);
        }
        /// <summary>
        /// Stores signal packets only while the test runs and _EvaluateSignal is set; the first
        /// such packet only creates the collection and its one signal, and later packets append
        /// their scaled points to that signal.
        /// </summary>
        void DetectorCassetteInsertion_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            if (!TestAutomation.IsRunning)
                return;


            if (!_EvaluateSignal)
                return;

            LCSignalData data = e.Data as LCSignalData;

            // Same lock as the evaluation in MechanicalShock, so points are not appended while the
            // extremes are being read.
            lock (_LockFinishTest)
            {
                if (_SigColDetectorSigCasIns == null)
                {
                    #region init signalcollection
                    // The packet that reaches this branch creates the collection but its points
                    // are not added.
                    _SigColDetectorSigCasIns = TestResult.SIGNALCOLLECTIONS.Add(Strings.DetectorSignals);
                    _SigColDetectorSigCasIns.X_LABEL = Strings.TimeInSeconds;
                    _SigColDetectorSigCasIns.Y_LABEL = Strings.MAU;

                    //signal 1
                    _SigColDetectorSigCasIns.AddSignal("Signal 1", Color.Blue);
                    #endregion
                }
                else
                {
                    #region xStep
                    if (!_SigColDetectorSigCasIns.SIGNALS[0].X_STEPSpecified)
                    {
                        // Set only once, from the first appended packet; the interval is divided
                        // by 1000, so an interval of 500 gives an X step of 0.5 seconds.
                        _SigColDetectorSigCasIns.SIGNALS[0].SET_XSTEP(0.0, data.Interval / 1000.0);
                    }

                    #endregion

                    #region Scale


                    if (data.Scale != 0.000476837158203125)
                    {
                        // Every packet is forced to the same fixed scale before its scaled points
                        // are read, whatever scale the detector reported.
                        data.Scale = 0.000476837158203125;
                    }
                    #endregion

                    _SigColDetectorSigCasIns.SIGNALS[0].AddDataPointsY(data.ScaledDataPoints);
                }
            }
        }

        void Automation_Initializing(object sender, EventArgs e)
        {
            // Attached when automation initializes, so step dispatch goes through
            // Procedure_NextStep below.
            base.Procedure.Procedure_NextStep += new TestProcedure.Procedure_NextStepEventHandler(Procedure_NextStep);
        }

        protected override void Start()
        {
        }

        void TestAutomation_Finished(object sender, Agilent.LabDeviceToolkit.TestFinishEventArgs e)
        {
            // Turns signal monitoring off, removes the configured monitor signal, closes the raw
            // data channel and aborts any run on the CE module.
            Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 0");
            Instrument.SendCommand(DetectorModule, "RAWD:CSIGMON:REM");
            Instrument.CloseChannel(DetectorModule, "RDSIGMON");
            Instrument.SendCommand(CEModule, "abrt");
            CalculateAndSetTestProgress(true);
        }


        /// <summary>
        /// Wait until detector is ready.
        /// </summary>
        /// <returns></returns>
        private bool WaitUntilReadyForStart(int timeout, bool abortTest)
        {
            // Returns true at once if the detector's Start state already has code 00129; otherwise
            // waits up to timeout for that event and, on timeout, optionally aborts the test
            // before returning false.
            LCEventData ev = Instrument.LookupStateMachine(DetectorModule, "Start");
            if (ev.Code != "00129")
            {
                System.Diagnostics.Debug.WriteLine("Waiting until detector is ready for start...");
                if (!WaitEvent(DetectorModule, timeout, "00129"))
                {
                    if (abortTest)
                    {
                        System.Diagnostics.Debug.WriteLine("Aborting test because detector did not become ready in time!");
                        AbortTest(Strings.FailedToStartAnalysis, TESTSTATUS.AbortedbySystem);
                    }

                    return false;
                }
            }

            return true;
        }
        private void Procedure_NextStep()
        {
            CalculateAndSetTestProgress(false);

            switch (base.Procedure.CurrentStepIndex)
            {
                case (int)ProcedureSteps.Initialize:
                    {
                        _SigColDetectorSigCasIns = null;
                        _EvaluateSignal = false;

                        // Both waits use abortTest false and their results are ignored, so the
                        // step goes on even if the detector is not ready in time.
                        WaitUntilReadyForStart(10000, false);

                        Instrument.SendCommand(DetectorModule, _Signal1.GetCommandString().Replace("\"", ""));
                        // The peak width number comes from the test values, so a missing
                        // DetectorPeakwidthNumber entry makes this indexer lookup fail before the
                        // command is sent.
                        Instrument.SendCommand(DetectorModule, "PKWD " + Values["DetectorPeakwidthNumber"].VALUEVAL); 
                        WaitUntilReadyForStart(10000, false);
                        _EvaluateSignal = false;

                        if (!Instrument.OpenChannel(DetectorModule, "RDSIGMON"))
                        {
                            AbortTest(Strings.UnableOpenRawDataChannel, TESTSTATUS.AbortedbySystem);
                        }
                        else
                        {
                            // Monitoring is switched off before its signal and timing are set and
                            // switched back on last.
                            LCReplyData r = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 0");
                            r = Instrument.SendCommand(DetectorModule, "RAWD:CSIGMON:SET 0");
                            r = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON:TIME 1");
                            r = Instrument.SendCommand(DetectorModule, "RAWD:SIGMON 1");
                        }

                        base.Procedure.PerformNextStep();
                        break;
                    }
                case (int)ProcedureSteps.InsertCassette:
                    {
                        bool cassetteInstalled = false;

                        bool useCassetteWithGreenInterface = false;
                        // A missing or unparseable UseCassetteWithGreenInterface value leaves the
                        // flag false, which selects the red-interface cassette.
                        if (Values["UseCassetteWithGreenInterface"] != null)
                            bool.TryParse(Values["UseCassetteWithGreenInterface"].VALUEVAL, out useCassetteWithGreenInterface);

                        if (useCassetteWithGreenInterface)
                        {
                            cassetteInstalled = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteGreenInterface);
                        }
                        else
                        {
                            cassetteInstalled = CheckRequiredCassette(AvailableCassettes.DetectorTestCassetteRedInterface);
                        }

                        if (!cassetteInstalled)
                        {
                            // Returns without advancing the procedure if the lifters cannot be
                            // unloaded.
                            if (UnloadAllLifters() == false)
                                return;

                            if (ShowMessageBox(useCassetteWithGreenInterface ? Strings.PleaseInstallNoiseDriftCassetteGreen : Strings.PleaseInstallNoiseDriftCassette
                                , UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.OkCancel) != System.Windows.Forms.DialogResult.OK)
                            {
                                AbortTest(Strings.AbortedByUserWhileNoiseDriftCassetteInstallation, TESTSTATUS.AbortedbyUser);
                                break;
                            }
                            // Records the user-confirmed cassette so later checks see it as
                            // installed.
                            SetInsertedCassette(useCassetteWithGreenInterface ? AvailableCassettes.DetectorTestCassetteGreenInterface : AvailableCassettes.DetectorTestCassetteRedInterface);
                            SetTestInformation("User confirmed the installation of the correct cassette");
                        }

                        // The comparison ignores spaces and case, so "yes", "Y E S" and "YES" all
                        // select the final-test question.
                        if (Values["IsFinalTest"].VALUEVAL.Replace(" ", "").ToUpper() == "YES")
                        {
                            // Answering No means no problems were seen, which lets the procedure
                            // advance; Yes fails the test.
                            if (System.Windows.Forms.DialogResult.No == ShowMessageBox(G7101A.Resources.Strings.AnyProblemsDuringCassetteInstallation, UIMessageDialog.Icons.NoticeIcon, UIMessageDialog.Buttons.YesNo))
                            {
                                SetTestInformation(Strings.NoiseDriftCassetteInstallationOK);
                                base.Procedure.PerformNextStep();
                            }
                            else
                            {
                                AbortTest(Strings.NoiseDriftCassetteInstallationNotOK, TESTSTATUS.Failed);
                            }
                        }
                        else
                            base.Procedure.PerformNextStep();

                        break;
                    }
                case (int)ProcedureSteps.MechanicalShock:
                    {
                        //************************
                        //* Control the Detector *
                        //************************

                        LCReplyData ev = SendWaitEvent(DetectorModule, "prep", 30000, "00109");
                        // The detector must report event 00109 within 30 seconds after "prep"
                        // before the command list is built.
                        if (CheckForTimeout(ev))
                        {
                            AbortTest(Strings.TimeoutOccuredWhilePreparingDetector, TESTSTATUS.AbortedbySystem);
                            break;
                        }

                        //**************************************
                        //* Control the AutoSampler to be run  *
                        //**************************************

                        int COSYList=2701;


                        // Deleting and recreating list 2701 makes sure the list starts empty
                        // before its sequence is added.
                        Instrument.SendCommand(CEModule, "COSY:DEL " + COSYList.ToString());
                        Instrument.SendCommand(CEModule, "COSY:NEW " + COSYList.ToString());
                        Instrument.SendCommand(CEModule, "cosy:iseq " + COSYList.ToString() + ",\"" + "rinl" + "\"");
                        // The commands between "cosy:rept" and "cosy:erpt" form the block that is
                        // repeated NoOfInletLifterMoves times: the "rinl" entry, a vial load at
                        // the VialN position, a 3.00 wait, an unload of that vial and another 3.00
                        // wait.
                        Instrument.SendCommand(CEModule, "cosy:rept " + COSYList.ToString()
                                                     + "," + Values["NoOfInletLifterMoves"].VALUEVAL);

                        Instrument.SendCommand(CEModule, "cosy:iseq " + COSYList.ToString() + ",\"Vialhandler:Loadvial 1,3,"
                                                    + _UsedVialsList["VialN"].VialPos.ToString() + "\"");
                        Instrument.SendCommand(CEModule, "COSY:WAIT " + COSYList.ToString() + ",3.00");
                        Instrument.SendCommand(CEModule, "cosy:iseq " + COSYList.ToString() + ",\"Vialhandler:unloadvial "
                                                     + _UsedVialsList["VialN"].VialPos.ToString() + "\"");

                        Instrument.SendCommand(CEModule, "COSY:WAIT " + COSYList.ToString() + ",3.00");
                        Instrument.SendCommand(CEModule, "cosy:erpt " + COSYList.ToString());

                        Instrument.SendCommand(CEModule, "cosy:evnt " + COSYList + "," + COSYList.ToString());
                        
                        //Start the Signal Collection
                        _EvaluateSignal = true;

                        //wait until unloading is finished

                        int baselineDeflectionWaitTime = ConvertStringToInteger(Values["NoOfInletLifterMoves"].VALUEVAL) * 2 * 40; //In seconds per lifter move line;
                        Instrument.SendCommand(CEModule, "CassetteTemperatureEnableAnalysis 1");
                        // The timeout is NoOfInletLifterMoves times 80 seconds in milliseconds;
                        // for 5 moves it is 5 * 2 * 40 = 400 seconds, so 400000 ms while waiting
                        // for event 00300 tagged with list 2701.
                        ev = SendWaitEvent(CEModule, "strs " + COSYList, 1000 * baselineDeflectionWaitTime,
                                         "00300," + COSYList.ToString());
                        if (CheckForTimeout(ev))
                        {
                            AbortTest(Strings.TimeoutWhileRunningCosylist, TESTSTATUS.AbortedbySystem);

                            Instrument.SendCommand(CEModule, "abrt");

                            break;
                        }

                        // A reply reporting that an analysis is already running ends the test with
                        // the instrument's localized text.
                        if (ev.CodeDescription.Contains("Analysis already in progress"))
                        {
                            AbortTest(ev.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                            break;
                        }

                        if (!ev.IsAcceptedCommand)
                        {
                            AbortTest(ev.CodeDescriptionLocalized, TESTSTATUS.AbortedbySystem);
                            break;
                        }

                        //evaluate baseline deflection
                        double max;
                        double min;
                        // Taken so the signal handler cannot append points while the extremes are
                        // read.
                        lock (_LockFinishTest)
                        {
                            max = System.Math.Abs(Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(_SigColDetectorSigCasIns.SIGNALS[0].GetSignalDataY()));
                            min = System.Math.Abs(Agilent.LabDeviceToolkit.Analysis.Math.MinArray(_SigColDetectorSigCasIns.SIGNALS[0].GetSignalDataY()));
                        }

                        // The deflection is the larger absolute extreme; a maximum of 0.3 and a
                        // minimum of -0.8 give 0.8 mAU.
                        double maxdev = Agilent.LabDeviceToolkit.Analysis.Math.MaxArray(new double[] { max, min });

                        // A CompareTo result of zero counts as within the MaxBaselineDeflection
                        // limit and passes the test; any other result records the value as failed
                        // and fails the test.
                        if ((Limits.GetLimitRange("MaxBaselineDeflection")).CompareTo(maxdev) == 0)
                        {
                            AddNamedValue(Strings.MeasuredBaselineDeflection, ConvertDoubleToString(maxdev), Strings.MAU, true, "BaseLineDeflectionMechShock", Limits.GetLimitRange("MaxBaselineDeflection"));
                            SetTestInformation(Strings.BaselineDeflectionMechShockOK);
                            base.TestAutomation.Finish(TESTSTATUS.Passed);
                        }
                        else
                        {
                            AddNamedValue(Strings.MeasuredBaselineDeflection, ConvertDoubleToString(maxdev), Strings.MAU, false, "BaseLineDeflectionMechShock", Limits.GetLimitRange("MaxBaselineDeflection"));
                            AbortTest(Strings.BaselineDeflectionMechShockNotOK, TESTSTATUS.Failed);
                        }
                       
                        break;
                    }
            }
        }

    }
}
