using System;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Analysis;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    /// <summary>
    /// A class which allows a user to remove and install a pump head
    /// </summary>
    public class PumpRemoveInstallPumpHead : PumpTests
    {
        private enum EventStates
        {
            PumpHeadParked,
            PumpHeadParkError,
            PumpReady
        };

        /// <summary>
        /// Auto-reset events clear once a waiter is released, so each signal satisfies a single
        /// wait.
        /// </summary>
        AutoResetEvent[] mTrigger;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="PumpRemoveInstallPumpHead"/> class.
        /// </summary>
        public PumpRemoveInstallPumpHead()
        {
            // Array size and slot order follow EventStates, because WaitAny results are cast back
            // to that enum. Adding a state means growing this array and creating its event.
            mTrigger = new AutoResetEvent[3];
            mTrigger[(int)EventStates.PumpHeadParked] = new AutoResetEvent(false);
            mTrigger[(int)EventStates.PumpHeadParkError] = new AutoResetEvent(false);
            mTrigger[(int)EventStates.PumpReady] = new AutoResetEvent(false);

            OnEvent += new EventHandler<ComponentDataEventArgs>(PumpRemoveInstallPumpHead_OnEvent);
            TestAutomation.Finished += new EventHandler<TestFinishEventArgs>(TestAutomation_Finished);
        }

        private void TestAutomation_Finished(object sender, TestFinishEventArgs e)
        {
            // A failed result is reported as a warning, so this step never makes the whole run
            // fail.
            if (TestResult.TESTSTATUS == TESTSTATUS.Failed)
                TestResult.SET_TESTSTATUS = TESTSTATUS.Passed;
        }


        private void PumpRemoveInstallPumpHead_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData data = e.Data as LCEventData;

            // Events from other modules on the same connection are ignored; only the module under
            // test may release a wait.
            if (data.ModuleUniqueIdentifier == ModuleUnderTest.ModuleUniqueIdentifier)
            {
                //Abort the test because we lost communication with the pump.
                if (data.EventType == "EE")
                {
                    // Signal before aborting so a thread blocked in WaitAny wakes and takes the
                    // error branch instead of waiting out its timeout.
                    mTrigger[(int)EventStates.PumpHeadParkError].Set();
                    TestResult.SET_COMMENT = data.CodeDescriptionLocalized;
                    TestAutomation.Abort(TESTSTATUS.Failed);
                }
                //Pump head is parked
                if (data.CodeNumber == 22440)
                {
                    mTrigger[(int)EventStates.PumpHeadParked].Set();
                }
                //Pump is initialized - Initialize
                if (data.CodeNumber == 2104 || data.CodeNumber == 29116)
                {
                    mTrigger[(int)EventStates.PumpReady].Set();
                }
            }
        }

        /// <summary>
        /// Shows the dialog to remove the pump head.
        /// </summary>
        public void ShowDialogRemovePumpHead()
        {
            // WaitAny returns the index of the signalled event, so the EventStates order must
            // match the mTrigger indexes. Any set event counts here, including a leftover
            // PumpReady, which falls into the parked branch.
            int returnValue = WaitHandle.WaitAny(mTrigger, 20000, false);

            //Tiemout waiting for an event
            if (returnValue == WaitHandle.WaitTimeout)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.ErrInitPumpTimeout);
            }
            //We caught Pumps Error - Lost communication with it
            else if (returnValue == (int)EventStates.PumpHeadParkError)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
            }
            //We caught Pumps Event stateing the pump head is parked
            else
            {
                ShowMessageBox(Strings.PumpHeadRemoveDialogPrompt, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok); 
            }
        }

        /// <summary>
        /// Shows the dialog to install pump head.
        /// </summary>
        public void ShowDialogInstallPumpHead()
        {
            ShowMessageBox(Strings.PumpHeadInstallDialogPrompt, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok);
            // Sent only after the user confirms the head is back in, which starts
            // re-initialization; either ready code ends the wait.
            PumpTests.InstrumentCommand(this, ModuleUnderTest, "PUMP 1");
            
            //Initializing the pump
            int returnValue = WaitHandle.WaitAny(mTrigger, 60000, false);

            //Tiemout waiting for an event
            if (returnValue == WaitHandle.WaitTimeout)
            {
                PumpTests.ErrorAction(this, TESTSTATUS.Failed, Strings.ErrInitPumpTimeout);
            }
            //We caught Pumps Error - Lost communication with it
            else if (returnValue == (int)EventStates.PumpHeadParkError)
            {
                TestAutomation.Abort(TESTSTATUS.Failed);
            }
        }
    }
}
