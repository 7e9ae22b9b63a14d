/*
 * Provides a flow-setpoint entry control whose accepted range runs from 0 up to the largest purge
 * flow the connected pump reports. Assigning Instrument and Item raises PropertyChanged, and that
 * loads the pump once both are set. From then on the range is refreshed by pump events for
 * ICL_Pump_NanoCap, or by a one-second UI timer that re-runs the setpoint query for any other
 * pump. CurrentMaxFlow is the shared cache, and SetFlowLimit rewrites the box range only when that
 * cache changes. Dispose tears down the timer, the receive handler and the pump.
 */
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump.characterisitics;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.UIControls2;
using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class CSConfigDependentFlowControl : CmdSimpleCtrl, IControlScreenCustomControl, INotifyPropertyChanged, Windows.Forms.VisualStyles.ILdtVisualStyleSupport
    {
        #region Members

        protected IxteVexDevDrv DeviceDriver { get; set; } = null;
        protected LC1100Module Module { get; set; } = null;
        protected ICL_Pump Pump { get; set; } = null;
        /// <summary>
        /// Starts at 0, so the first non-zero maximum read from the pump triggers SetFlowLimit.
        /// </summary>
        private double CurrentMaxFlow { get; set; }
        public override event EventHandler<SetpointEventArgs> SendSetpoint;
        private System.Windows.Forms.ToolTip toolTip;

        /// <summary>
        /// Created only for pumps that are not ICL_Pump_NanoCap and stays null otherwise.
        /// </summary>
        private System.Windows.Forms.Timer PollingTimer { get; set; } = null;

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public CSConfigDependentFlowControl()
        {
            InitializeComponent();

            Instruction = "FLOW";

            Query = "FLOW?";
            Format = "0.00";
            Position = 0;
            Setpoints = "0.0";
            // This subscription is what turns later assignments of Instrument or Item into a call
            // to LoadICLPump.
            this.PropertyChanged += ControlScreenFlowControl_PropertyChanged;
        }

        #region Cleanup
        protected override void Dispose(bool disposing)
        {
            // The timer is disabled before disposal so that no further Tick runs
            // PerformQuerySetpoint while the pump is being released.
            if (PollingTimer != null)
            {
                PollingTimer.Enabled = false;
                PollingTimer.Dispose();
                PollingTimer = null;
            }

            if (Pump != null)
            {
                // The receive handler is removed before the pump is disposed, including for
                // timer-driven pumps that never registered it.
                Pump.RemoveRecvHandler(EV_Handler);
                Pump.Dispose();
                Module = null;
                Pump = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion Cleanup

        #endregion Constructor

        #region Methods

        private void LoadICLPump()
        {
            // Loads at most once. It waits until both DeviceDriver and Module are set, so
            // whichever of Instrument or Item is assigned second does the work. Once Pump exists,
            // later reassignments do not reload it.
            if (DeviceDriver == null || Module == null || Pump != null)
            {
                return;
            }

            var instrument = new ICL_Instrument(DeviceDriver);
            Pump = instrument.GetModule<ICL_Pump>(Module.ModuleUniqueIdentifier);

            GetCurrentMaxFlow();

            // NanoCap pumps get limit updates driven by events, while every other pump type falls
            // back to polling.
            if (Pump is ICL_Pump_NanoCap)
            {
                base.ToolTip = Strings.CSSetFlowHintCapNano;
                RegisterEventHandler();
            }
            else
            {
                base.ToolTip = Strings.CSSetFlowHintHIPR;
                StartTimer();
            }
        }

        private void GetCurrentMaxFlow()
        {
            if (Pump != null)
            {
                // Max throws InvalidOperationException if PurgeFlows is empty. Example: purge
                // flows 1.0, 2.5 and 5.0 give 5.0, and the box then accepts 0 to 5.0.
                double newMaxFlow = Pump.PurgeFlows.Max();

                if (CurrentMaxFlow != newMaxFlow)
                {
                    CurrentMaxFlow = newMaxFlow;
                    SetFlowLimit();
                }
            }
        }

        private void SetFlowLimit()
        {
            // Marshals to the UI thread because EV_Handler calls this from a thread-pool task;
            // Invoke blocks that task until the range is applied.
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)(() => SetFlowLimit()));
            }
            else
            {
                RangeList range = new RangeList();
                range.Add(new Range(0, CurrentMaxFlow, Range.RangeType.WhiteList));

                base.SetBoxConfig(range, new Windows.Forms.TextReplacementList());
            }
        }

        public override void PerformQuerySetpoint()
        {
            base.PerformQuerySetpoint();
            // Each query, including the one the polling timer issues every second, also re-reads
            // the maximum flow.
            GetCurrentMaxFlow();
        }

        private void ControlScreenFlowControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Instrument":
                case "Item":
                    // Keeps the user-facing instruction name matched to the current Title before
                    // the pump is loaded.
                    base.InstructionUserFriendlyName = this.Title;
                    LoadICLPump();
                    break;
            }
        }

        protected override SetpointEventArgs PerformSendSetpoint()
        {
            var e = base.PerformSendSetpoint();
            // Subscribers receive the same SetpointEventArgs instance that is returned to the
            // caller.
            this.SendSetpoint?.Invoke(this, e);

            // Only an accepted reply overwrites the stored device setpoint; a null or rejected
            // reply leaves it unchanged.
            if (e.ReplyData != null && ((LCReplyData)e.ReplyData).IsAcceptedCommand)
            {
                _DeviceSetpointsValue = ((LCReplyData)e.ReplyData).Reply;
            }

            return e;
        }

        private void RegisterEventHandler()
        {
            Pump.RegisterRecvHandler(new InstrumentControl.RecvData(EV_Handler));
        }

        private void EV_Handler(object sender, ComponentDataEventArgs e)
        {
            if (!(e.Data is LCEventData))
            {
                return;
            }

            LCEventData eventData = e.Data as LCEventData;

            // Only event codes 2116 through 2118 trigger a refresh; all other pump events are
            // ignored.
            if (eventData.CodeNumber >= 2116 && eventData.CodeNumber <= 2118)
            {
                // The refresh runs on a pool thread and any exception from it is discarded, so a
                // failed read leaves the previous limit in place.
                Task.Run(() =>
                {
                    try
                    {
                        GetCurrentMaxFlow();
                    }
                    catch
                    {
                    }
                });
            }
        }

        private void StartTimer()
        {
            // This guard keeps a single timer even if the method is reached again.
            if (PollingTimer == null)
            {
                PollingTimer = new System.Windows.Forms.Timer();

                // A Windows Forms timer ticks on the UI thread, so the query it triggers runs
                // there.
                PollingTimer.Interval = 1000;
                PollingTimer.Tick += PollingTimer_Tick;
                PollingTimer.Start();
            }
        }

        private void PollingTimer_Tick(object sender, EventArgs e)
        {
            // Polling is skipped while the control is hidden or while IsFocused returns true.
            if (this.Visible && !IsFocused())
            {
                PerformQuerySetpoint();
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Pumps2.CSConfigDependentFlowControl));
            toolTip = new ToolTip(components);
            this.SuspendLayout();
            // 
            // numberBox
            // 
            resources.ApplyResources(this.numberBox, "numberBox");
            // 
            // btnSend
            // 
            this.btnSend.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnSend, "btnSend");
            // 
            // CSConfigDependentFlowControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.InstructionUserFriendlyName = "Set Flow [mL/min]";
            this.Name = "CSHIPRDependentFlowControl";
            this.Title = "Set Flow [mL/min]";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Methods

        #region Properties

        public virtual object Instrument { get => DeviceDriver; 
            set
            {
                // Setting this raises PropertyChanged, which calls LoadICLPump. A value that is
                // not an IxteVexDevDrv is stored as null but still raises the event.
                if (value != DeviceDriver)
                {
                    DeviceDriver = value as IxteVexDevDrv;
                    RaisePropertyChanged(nameof(Instrument));
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as Instrument. Reference inequality triggers the update, a
        /// value that is not an LC1100Module is stored as null, and the raised event leads to
        /// LoadICLPump.
        /// </summary>
        public virtual object Item
        {
            get => Module;
            set
            {
                if (value != Module)
                {
                    Module = value as LC1100Module;
                    RaisePropertyChanged(nameof(Item));
                }
            }
        }

        #endregion Properties

        #region INotifyPropertyChanged members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion INotifyPropertyChanged members

        #region ILdtVisualStyleSupport members

        public void ApplyVisualStyle(Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
            // A null style is ignored.
            if (visualStyle != null)
            {
                visualStyle.ApplyVisualStyle(this);
            }
        }

        #endregion ILdtVisualStyleSupport members
    }
}
