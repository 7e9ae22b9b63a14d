/*
 * A control-screen element that sends a constant-pressure setpoint to an LC pump module. The host
 * assigns Instrument (the driver) and Item (the module), and each assignment raises
 * PropertyChanged. The constructor's handler uses that event to build an LCDeviceBase, subscribe
 * to its events and refresh the enabled state. Device events whose code is in the update list
 * re-query the setpoint and re-run CheckDeviceState. Input is enabled only when the module's Ready
 * state reports code 109 and MODE? replies "1". Sending builds either a bare "IPRC" for the Off
 * entry or "IPRC <setpoint>", raises SendSetpoint, and records the box text as the device value
 * when the reply is accepted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.Windows.Forms;
using static Agilent.LabDeviceToolkit.Windows.Forms.NumericValue;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using CmdSimpleCtrl = Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.CmdSimpleCtrl;
using IControlScreenCustomControl = Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.IControlScreenCustomControl;
using IControlScreenControl = Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.IControlScreenControl;
using SetpointEventArgs = Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.SetpointEventArgs;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public class ControlScreenIRPCControl : CmdSimpleCtrl
        , System.ComponentModel.INotifyPropertyChanged
        , IControlScreenCustomControl
        , IControlScreenControl
        , ILdtVisualStyleSupport
    {
        /// <summary>
        /// Created once the driver and module are both known. A later Item assignment replaces it
        /// with a new instance.
        /// </summary>
        private LCDeviceBase _lcDevice = null;
        protected IxteVexDevDrv _deviceDriver;
        protected LC1100Module _module;

        /// <summary>
        /// Set by any text edit and cleared by PerformQuerySetpoint; CheckDeviceState keeps Send
        /// disabled while it is false.
        /// </summary>
        protected bool _modified = false;

        private System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components = null;

        private event System.EventHandler<SetpointEventArgs> SendSetpointEvent;
        /// <summary>
        /// Forwards subscriptions to the private event that PerformSendSetpoint raises.
        /// </summary>
        public override event System.EventHandler<SetpointEventArgs> SendSetpoint
        {
            add { SendSetpointEvent += value; }
            remove { SendSetpointEvent -= value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Maps double.MinValue to the localized Off text. When the box value matches it,
        /// PerformSendSetpoint sends the instruction with no argument.
        /// </summary>
        private TextOrNumberReplacement _IPRCOffReplacement = new TextOrNumberReplacement(double.MinValue, Strings.CSOff, StringComparison.CurrentCultureIgnoreCase, TextOrNumberReplacementItemToShow.Text);

        public ControlScreenIRPCControl()
        {
            InitializeComponent();
            RangeList boxRange = new RangeList();
			// Only values from 0 to 400 are accepted. The -1 and Off entries below are text
			// replacements, not part of this range.
			boxRange.Add(new Range(0, 400, Range.RangeType.WhiteList));

            TextReplacementList replacementList = new TextReplacementList();
            replacementList.Add(_IPRCOffReplacement);
            replacementList.Add(new TextOrNumberReplacement(-1, Strings.CSKeepCurrentPressure, StringComparison.CurrentCultureIgnoreCase, TextOrNumberReplacementItemToShow.Text));

            SetBoxConfig(boxRange, replacementList);
            _Format = "0";
            _Query = "";
            _Position = 0;

            // Comma-separated with no spaces, because _lcDevice_OnEvent splits on ',' and compares
            // each piece exactly with the event code.
            _UpdateEventCodes = "108,109,2116,2117,2118";

            this.Title = Strings.CSTitle;

            // Validation starts off because the box is empty; numberBox_TextChanged switches it on
            // once text is present.
            numberBox.Value.ValidationDisabled = true;
            numberBox.TextChanged += new EventHandler(numberBox_TextChanged);

            this.PropertyChanged += new PropertyChangedEventHandler(ControlScreenASLVControl_PropertyChanged);
        }

		/// <summary>
		/// Empty text turns validation and Send off. Otherwise Send follows the box's enabled
		/// state, which CheckDeviceState ties to readiness. Every edit marks the value as modified.
		/// </summary>
		void numberBox_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(numberBox.Text))
            {
                numberBox.Value.ValidationDisabled = true;
                btnSend.Enabled = false;
            }
            else
            {
                numberBox.Value.ValidationDisabled = false;
                btnSend.Enabled = numberBox.Enabled;
            }
            _modified = true;
        }

		/// <summary>
		/// Whichever of driver and module is assigned second creates the device. With Item first
		/// and no driver, nothing happens until Instrument arrives, and that assignment creates it.
		/// The state check runs before the event subscription.
		/// </summary>
		void ControlScreenASLVControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Instrument"))
            {
                if (_deviceDriver != null)
                {
                    if (_lcDevice == null && _module != null)
                    {
                        _lcDevice = new LCDeviceBase(_deviceDriver, _module);
						CheckDeviceState();
                        _lcDevice.OnEvent += new EventHandler<ComponentDataEventArgs>(_lcDevice_OnEvent);
                    }
                }
            }
            else if (e.PropertyName.Equals("Item"))
            {
                if (_deviceDriver != null && _module != null)
                {
                    _lcDevice = new LCDeviceBase(_deviceDriver, _module);
					CheckDeviceState();
                    _lcDevice.OnEvent += new EventHandler<ComponentDataEventArgs>(_lcDevice_OnEvent);
                }
            }
        }

		/// <summary>
		/// Ignores events when the update list is empty or the data is not LCEventData. For
		/// example, an event with code "109" matches the list and triggers a refresh.
		/// </summary>
		void _lcDevice_OnEvent(object sender, ComponentDataEventArgs e)
        {
            if (string.IsNullOrEmpty(_UpdateEventCodes))
            {
                return;
            }
            if (e.Data is LCEventData)
            {
                List<string> codes = new List<string>();
                codes.AddRange(_UpdateEventCodes.Split(new char[] { ',' }));
                if (codes.Contains(((LCEventData)e.Data).Code))
                {
                    // This calls the base query, not this class's override, so _modified is kept;
                    // CheckDeviceState is then re-run here.
                    base.PerformQuerySetpoint();
                    CheckDeviceState();
                }
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-enters itself through Invoke, which blocks until
        /// done, so control properties are only touched on the owning thread. Each call sends a
        /// MODE? query to the device.
        /// </summary>
        private void CheckDeviceState()
        {
            MethodInvoker action = null;
            if (InvokeRequired)
            {
                action = () =>
                    {
						 CheckDeviceState();
                    };
                Invoke(action);
            }
            else
            {
                toolTip.RemoveAll();
				// A null mode (no driver or module) or "" (a rejected command) both count as not
				// in micro mode.
				bool microMode = GetDeviceMode() == "1";
				// The box ends up enabled only when the device is ready and the mode is 1. Ready
				// with mode 0 shows "not in micro mode" and disables.
				bool deviceReady = IsDeviceReady();

                if (!deviceReady)
                {
                    this.ToolTip = Strings.CSDeviceIsNotReady;
                    toolTip.SetToolTip(this, Strings.CSDeviceIsNotReady);
                }
                else
                {
                    if (!microMode)
                    {
                        this.ToolTip = Strings.CSDeviceIsNotInMicroMode;
                        toolTip.SetToolTip(this, Strings.CSDeviceIsNotInMicroMode);
                        deviceReady = false;
                    }
                    else
                    {
                        this.ToolTip = "";
                    }
                }

                numberBox.Enabled = deviceReady;
                // Send needs all three: an edit since the last query, a ready device in micro
                // mode, and non-empty text.
                btnSend.Enabled = (_modified && deviceReady && !string.IsNullOrEmpty(numberBox.Text));
            }
        }

	
        /// <summary>
        /// Readiness means the module's "Ready" state machine exists and its code number is exactly
        /// 109; a missing driver, module or state gives false.
        /// </summary>
        private bool IsDeviceReady()
        {
            if (_deviceDriver == null || _module == null)
            {
                return false;
            }
            LCEventData data = _deviceDriver.LookupStateMachine(_module, "Ready");
            if (data == null)
            {
                return false;
            }
            return data.CodeNumber == 109;
        }

        /// <summary>
        /// Returns null without a driver or module, the reply text when the command is accepted,
        /// and "" when it is rejected.
        /// </summary>
        private string GetDeviceMode()
        {
            if (_deviceDriver == null || _module == null)
            {
                return null;
            }
            LCReplyData replyData = _deviceDriver.Send(_module, "MODE?");
            if (replyData.IsAcceptedCommand)
            {
                return replyData.Reply;
            }

            return "";
        }

        /// <summary>
        /// Does not call the base query. It only clears the edit flag and refreshes the enabled
        /// state, so Send disables until the next edit.
        /// </summary>
        public override void PerformQuerySetpoint()
        {
			_modified = false;
			CheckDeviceState();
        }

        /// <summary>
        /// For example, a value of 250 yields "IPRC " followed by the Setpoints text, while the Off
        /// value yields "IPRC". Subscribers must fill ReplyData during the event for the reply
        /// check below to see it.
        /// </summary>
        protected override SetpointEventArgs PerformSendSetpoint()
        {
            _InstructionUserFriendlyName = _Title;
            if (_IPRCOffReplacement.MatchesNumber(numberBox.Value.ToDouble()))
            {
                _Instruction = "IPRC";
            }
            else
            {
                _Instruction = "IPRC " + this.Setpoints;
            }
            SetpointEventArgs setpointEventArgs = new SetpointEventArgs(this.Instruction, this.InstructionUserFriendlyName);
            if (SendSetpointEvent != null)
            {
                SendSetpointEvent(this, setpointEventArgs);
            }

            // The device value is updated only when a subscriber supplied an accepted LCReplyData
            // reply.
            if (setpointEventArgs.ReplyData != null && ((LCReplyData)setpointEventArgs.ReplyData).IsAcceptedCommand)
				_DeviceSetpointsValue = numberBox.Text;

            return setpointEventArgs;
        }

        #region Manual generated
        /// <summary>
        /// Passes straight through to the base property.
        /// </summary>
        public override string Setpoints
		{
			get
			{
				return base.Setpoints;
			}
			set
			{
				base.Setpoints = value;
			}
		}

        #region IControlScreenCustomControl members
        /// <summary>
        /// Setting this raises "Instrument", which ControlScreenASLVControl_PropertyChanged uses to
        /// create the device.
        /// </summary>
        public virtual object Instrument
        {
            get
            {
                return _deviceDriver;
            }

            set
            {
                // This is a reference comparison. A value that is not an IxteVexDevDrv is stored
                // as null, but the change event is still raised.
                if (!(value == _deviceDriver))
                {
                    _deviceDriver = value as IxteVexDevDrv;
                    RaisePropertyChanged("Instrument");
                }
            }
        }

        /// <summary>
        /// A value that is not an LC1100Module is stored as null, but "Item" is still raised. Every
        /// raise while both driver and module are set rebuilds the device.
        /// </summary>
        public virtual object Item
        {
            get
            {
                return _module;
            }
            set
            {
                if (!(value == _module))
                {
                    _module = value as LC1100Module;
                    RaisePropertyChanged("Item");
                }
            }
        }
        #endregion
        #endregion

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// A null style is ignored.
        /// </summary>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            if (visualStyle != null)
            {
                visualStyle.ApplyVisualStyle(this);
            }
        }

        /// <summary>
        /// Disposing components also disposes the tooltip created with that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlScreenIRPCControl));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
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
            // ControlScreenIRPCControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.InstructionUserFriendlyName = "Set Constant Pressure";
            this.Name = "ControlScreenASLVControl";
            this.Title = "Set Constant Pressure [bar]:";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
