/*
 * Runs a repeated valve-switching purge on the connected module from a user control, on a worker
 * thread. Subscribing to `DataReceived` is driven by the "Instrument" and "Item" property changes.
 * The Send button starts `DoSendButtonClick`, which marshals UI updates back through
 * `DoInvokeMethod`. It sends a start command, choosing one of two command sets by the reply, then
 * toggles the valve for the entered cycle count and sends a return command. Finally it restores
 * the controls and passes the last reply to `RaiseCommandSent`.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

namespace Agilent.LabDeviceToolkit.LC.Samplers.CustomControls
{
    public partial class AfracoPurgeNeedle : LCCustomControlBase
    {
        /// <summary>
        /// Filled through the out parameter of `ChangeNeedleIfPrepSystem` before the sequence; when
        /// true, both completion branches call it again with `doInstall` false.
        /// </summary>
        bool fdsAdapterHasBeenChanged = false;

        public AfracoPurgeNeedle()
        {
            this.InitializeComponent();

            // Each edit clears the old status text and re-evaluates whether Send is allowed.
            cycleCountTextBox.TextChanged +=
                new EventHandler(this.timeTextBox_TextChanged);

            this.sendButton.Click +=
                new EventHandler(this.sendButton_Click);
            // Only the "Instrument" and "Item" property names trigger any action in the handler.
            PropertyChanged += FractionBoxValuePurgePorts_PropertyChanged;
        }

        #region Public Methods

        public override void PerformQuerySetpoint()
        {
        }

        #endregion

        #region Event Handlers

        private void FractionBoxValuePurgePorts_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Instrument":
                case "Item":
                    // The DataReceived handler is removed before it is added, so at most one
                    // instance stays subscribed for Dispose to remove.
                    if (_deviceDriver != null && _module != null)
                    {
                        this.ReadInstrumentSetpoints();
                        _deviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(_deviceDriver_DataReceived);
                        _deviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(_deviceDriver_DataReceived);
                    }
                    break;
                default: break;
            }
        }

        private void ReadInstrumentSetpoints()
        {
        }

        #endregion

        private void _deviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {

        }

        #region winform Events

        private void timeTextBox_TextChanged(object sender, System.EventArgs e)
        {
            statusLabel.Text = string.Empty;
            // The designer whitelists integers 1 to 30, so for example 0 or 31 disables the
            // button.
            sendButton.Enabled = cycleCountTextBox.IsValidNumber;
        }
        private bool ChangeNeedleIfPrepSystem(string message, bool doInstall, out string errorMessage)
        {
            // True only for `InternalTestResult.Success`; as a side effect it overwrites
            // `fdsAdapterHasBeenChanged`.
            return AfracoDevice.ChangeNeedleIfPrepSystem(this._deviceDriver, this._module, message, doInstall, out this.fdsAdapterHasBeenChanged, out errorMessage)== SamplerEnhancedProcedureBase.InternalTestResult.Success;            
        }

        private void sendButton_Click(object sender, System.EventArgs e)
        {
            // The caption is read here on the UI thread, before the worker thread starts.
            this.InstructionUserFriendlyName = groupBox1.Text;
            // The sequence waits at least 3 s per cycle plus replies of up to 15 s, so it runs off
            // the UI thread.
            System.Threading.Thread t = new System.Threading.Thread(this.DoSendButtonClick);
            t.Name = nameof(AfracoPurgeNeedle) + "SendButtonThread";
            t.Start();
        }

        private object DoInvokeMethod(MethodInvoker methodInvoker)
        {
            // `Invoke` blocks until the delegate finishes on the UI thread; if the control is
            // disposed or has no handle, the delegate is skipped and null is returned.
            if (!IsDisposed && IsHandleCreated)
            {
                return Invoke(methodInvoker);
            }
            return null;
        }

        private void DoSendButtonClick()
        {
            LCReplyData replyData;
            // Returns silently: no controls change and `RaiseCommandSent` is not raised.
            if (this._deviceDriver == null || this._module == null)
                return;

            int cycleCount = (int)this.cycleCountTextBox.Number;

            // Because `Invoke` is synchronous, the controls are disabled and the adapter step is
            // finished before the first device command. A failed adapter step only shows its
            // message and the sequence continues.
            DoInvokeMethod(() =>
            {
                // disable sendButton while in progress
                statusLabel.ForeColor = Color.FromKnownColor(KnownColor.InactiveCaptionText);
                sendButton.Enabled = false;
                cycleCountTextBox.Enabled = false;
                string errMessage;
                if (!ChangeNeedleIfPrepSystem(Strings.DVTInstallFDSAdapter, true, out errMessage))
                {
                    if (!string.IsNullOrEmpty(errMessage))
                    {
                        statusLabel.ForeColor = Color.Red;
                        statusLabel.Text = errMessage;
                    }
                }

            });

            var moveNeedle = false;
            // A null reply (no event within 15 s) or code 503 selects the alternate command set;
            // `moveNeedle` then picks the commands for both the loop and the return step.
            replyData = this._deviceDriver.SendAndWaitForEvent(this._module, "MOVE 1", 15000, true, "4260");
            if ((replyData is null) || (replyData.CodeNumber == 503) )
            {
                moveNeedle = true;
                this._deviceDriver.Send(this._module, "AFC:SERVICEMODE 0");
                replyData = this._deviceDriver.SendAndWaitForEvent(this._module, "AFC:MOVENEEDLE:DELAYSENSOR", 5000, false, "37703");
            }

            // The loop runs only if the chosen start command was accepted; otherwise control goes
            // straight to the return step.
            if (replyData != null && replyData.IsAcceptedCommand)
            {
                // Each cycle sends the "1" form, waits 3 s, then sends the "0" form, so the
                // default 5 cycles take about 15 s and 30 cycles about 90 s. The count is read
                // from the text box on every iteration.
                for (int i = 0; i < (int)this.cycleCountTextBox.Number; i++)
                {
                    if (moveNeedle)
                    {
                        this._deviceDriver.Send(this._module, "AFC:SWITCHVALVE 1");
                    }
                    else
                    {
                        this._deviceDriver.Send(this._module, "FSV 1");
                    }
                    System.Threading.Thread.Sleep(3000);
                    if (moveNeedle)
                    {
                        this._deviceDriver.Send(this._module, "AFC:SWITCHVALVE 0");
                    }
                    else
                    {
                        this._deviceDriver.Send(this._module, "FSV 0");
                    }
                }
            }
            // The return step runs whether or not the loop ran.
            System.Threading.Thread.Sleep(1000);
            if (moveNeedle)
            {
                this._deviceDriver.Send(this._module, "AFC:SERVICEMODE 0");
                // This reply replaces `replyData`, so the reported result reflects only the return
                // step.
                replyData = this._deviceDriver.SendAndWaitForEvent(this._module, "AFC:MOVENEEDLE:HOME", 5000, false, "37703");
                this._deviceDriver.Send(this._module, "AFC:SERVICEMODE 0");
            }
            else
            {
                replyData = this._deviceDriver.SendAndWaitForEvent(this._module, "MOVE 4", 15000, true, "4260");
            }

            // A null reply is treated as a failure and shows an error.
            if ((replyData == null) || !(replyData.IsAcceptedCommand))
            {
                DoInvokeMethod(() =>
                {
                    if (fdsAdapterHasBeenChanged)
                        ChangeNeedleIfPrepSystem(Strings.DVTRemoveFDSAdapter, false, out var _);                    
                    statusLabel.ForeColor = Color.Red;
                    // The reply's localized description is shown, or the timeout text when there
                    // was no reply.
                    statusLabel.Text = replyData != null ? replyData.CodeDescriptionLocalized : Strings.ErrorTimeout;
                    sendButton.Enabled = cycleCountTextBox.IsValidNumber;
                    cycleCountTextBox.Enabled = true;
                });
            }
            else
            {
                DoInvokeMethod(() =>
                {
                    if (fdsAdapterHasBeenChanged)
                        ChangeNeedleIfPrepSystem(Strings.DVTRemoveFDSAdapter, false, out var _);                    
                    statusLabel.Text = string.Empty;
                    sendButton.Enabled = cycleCountTextBox.IsValidNumber;
                    cycleCountTextBox.Enabled = true;

                });
            }

            // Raised on the worker thread with the final reply, which may be null.
            this.RaiseCommandSent(replyData);
        }
        #endregion

        #region Disposal

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose ( bool disposing )
        {
          if ( disposing && (components != null) )
          {
              if (this._deviceDriver!=null)
              {
                  // Removes the `DataReceived` subscription made in the property-change handler;
                  // this happens only inside the `components` check.
                  this._deviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(_deviceDriver_DataReceived);
              }
              components.Dispose();
          }
          base.Dispose ( disposing );
        }
        #endregion
    }
}
