/*
 * Serves as the base for LC custom control-screen controls. It holds a device driver and a module,
 * set through Instrument and Item, each of which raises PropertyChanged. It implements both this
 * namespace's control-screen interfaces and their Windows.Forms counterparts. The constructor
 * subscribes the control's own SendSetpoint, QuerySetpoint and CommandSent events to Relay, which
 * copies each event into a Windows.Forms argument, calls the host handlers registered through the
 * explicit interface events, and copies the reply back. QueryProductLevel is forwarded to the host
 * in the same way. Helpers also show popups on the UI thread and check the product level.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using WF = Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public class LCCustomControlBase :
        CmdCtrlBase,
        INotifyPropertyChanged,
        ILdtVisualStyleSupport,
        IControlScreenCustomControl,
        IControlScreenControl,
        INotifyCommandSent,
        IControlScreenControlLicensing,
        WF.IControlScreenCustomControl,
        WF.INotifyCommandSent,
        WF.IControlScreenControlLicensing
    {
        /// <summary>
        /// An Instrument value of any other type is stored as null.
        /// </summary>
        protected IxteVexDevDrv _deviceDriver = null;
        protected LC1100Module _module;
        protected bool isLicensed;
        protected string currentProductLevel;

        public event EventHandler<SetpointEventArgs> CommandSent;

        #region Win Controls
        private System.ComponentModel.IContainer components = null;

        public LCCustomControlBase()
        {
            InitializeComponent();
            // Every instance starts out licensed, with an empty product level.
            isLicensed = true;
            currentProductLevel = String.Empty;
            // These subscriptions are added first, so the host fills in the reply before any
            // handlers that are added later run.
            SendSetpoint += (s, e) => Relay(hostSendSetpoint, s, e);
            QuerySetpoint += (s, e) => Relay(hostQuerySetpoint, s, e);
            CommandSent += (s, e) => Relay(hostCommandSent, s, e);
            QueryProductLevel += (s, e) =>
            {
                // IsApplicable starts as true, so without a host handler every product level
                // counts as applicable.
                WF.ProductLevelEventArgs args = new WF.ProductLevelEventArgs(e.ProductLevel) { IsApplicable = true };
                hostQueryProductLevel?.Invoke(s, args);
                e.IsApplicable = args.IsApplicable;
            };
        }

        #endregion

        #region Protected Methods

        protected object DoInvokeMethod(MethodInvoker methodInvoker)
        {
            // Returns null without calling the method when there is no window handle or the
            // control is disposed; otherwise the call blocks until the UI thread has run it.
            if (!IsHandleCreated || IsDisposed)
                return null;

            return Invoke(methodInvoker);
        }

        protected DialogResult ShowPopup(string msg, MessageBoxButtons buttons)
        {
            // Check if we are not executing in our thread
            if (InvokeRequired)
            {
                // Called from another thread without a handle, the popup is not shown and the
                // result is None.
                if (!IsHandleCreated || IsDisposed)
                    return DialogResult.None;

                DialogResult dr = DialogResult.None;
                // Marshal the execution to our gui thread
                this.Invoke(new MethodInvoker(() => { dr = ShowPopup(msg, buttons); }));
                return dr;
            }

            InstructionPopup popup = new InstructionPopup(msg);
            popup.Buttons = buttons;
            // The popup is modal and owned by this control, and it is disposed once it closes.
            DialogResult res = popup.ShowDialog(this);
            popup.Dispose();
            return res;
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size size = base.GetPreferredSize(proposedSize);

            // A base size of 0x0 is replaced by the control's current size.
            if (size.Width == 0 && size.Height == 0)
                return Size;

            return size;
        }
        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region ILdtVisualStyleSupport

        public virtual void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            if (visualStyle != null)
            {
                visualStyle.ApplyVisualStyle(this);
            }
        }

        #endregion

        public virtual object Instrument
        {
            get
            {
                return _deviceDriver;
            }

            set
            {
                // Compared by reference with the stored driver; PropertyChanged is raised only for
                // a different object.
                if (value != _deviceDriver)
                {
                    _deviceDriver = value as IxteVexDevDrv;

                    RaisePropertyChanged("Instrument");
                }
            }
        }

        public virtual Object Item
        {
            get
            {
                return _module;
            }

            set
            {
                if (value != _module)
                {
                    _module = value as LC1100Module;

                    RaisePropertyChanged("Item");
                }
            }
        }

        #region INotifyCommandSent
        protected void RaiseCommandSent(LCReplyData replyData)
        {
            if (CommandSent != null)
            {
                // Carries the current Instruction and friendly name; the constructor's
                // subscription then passes it on to the host.
                SetpointEventArgs eventArgs = new SetpointEventArgs(Instruction, InstructionUserFriendlyName);
                eventArgs.ReplyData = replyData;
                CommandSent(this, eventArgs);
            }
        }
        #endregion INotifyCommandSent

        #region IControlScreenControlLicensing
        public event EventHandler<ProductLevelEventArgs> QueryProductLevel;

        public string CurrentProductLevel
        {
            get
            {
                return currentProductLevel;
            }

            set
            {
                // Setting the same value again raises no PropertyChanged.
                if (currentProductLevel == value)
                    return;

                currentProductLevel = value;
                RaisePropertyChanged("CurrentProductLevel");
            }
        }

        protected bool IsSufficientProductLevel(string productLevel)
        {
            // The constructor already subscribes to this event, so the call reaches the host
            // lambda, and the result is true unless a host handler sets IsApplicable to false.
            if(QueryProductLevel == null)
                return true;

            ProductLevelEventArgs eventArgs = new ProductLevelEventArgs(productLevel);
            QueryProductLevel(this, eventArgs);
            return eventArgs.IsApplicable;
        }
        #endregion IControlScreenControlLicensing

        #region Windows.Forms control screen interfaces
        // The LC control screen (ButtonPanel) hosts custom controls through the Windows.Forms
        // interfaces: their setpoint, command-sent and product-level events reach it through these.
        private EventHandler<WF.SetpointEventArgs> hostSendSetpoint, hostQuerySetpoint, hostCommandSent;
        private EventHandler<WF.ProductLevelEventArgs> hostQueryProductLevel;

        /// <summary>
        /// These explicit interface events store the host handlers in private fields, separate from
        /// the events of the same name on this class.
        /// </summary>
        event EventHandler<WF.SetpointEventArgs> WF.IControlScreenControl.SendSetpoint { add { hostSendSetpoint += value; } remove { hostSendSetpoint -= value; } }
        event EventHandler<WF.SetpointEventArgs> WF.IControlScreenControl.QuerySetpoint { add { hostQuerySetpoint += value; } remove { hostQuerySetpoint -= value; } }
        event EventHandler<WF.SetpointEventArgs> WF.INotifyCommandSent.CommandSent { add { hostCommandSent += value; } remove { hostCommandSent -= value; } }
        event EventHandler<WF.ProductLevelEventArgs> WF.IControlScreenControlLicensing.QueryProductLevel { add { hostQueryProductLevel += value; } remove { hostQueryProductLevel -= value; } }

        /// <summary>Hands a setpoint event to the host and its reply back to the control.</summary>
        private static void Relay(EventHandler<WF.SetpointEventArgs> host, object sender, SetpointEventArgs e)
        {
            // Without a host handler the control's event arguments are left unchanged.
            if (host == null)
                return;
            // Reply and ReplyData are passed in as well, so the host sees any reply that is
            // already set.
            WF.SetpointEventArgs args = new WF.SetpointEventArgs(e.Instruction, e.InstructionUserFriendlyName) { Reply = e.Reply, ReplyData = e.ReplyData };
            host(sender, args);
            // The host's answer is written back so that the raising control can read it after the
            // event returns.
            e.Reply = args.Reply;
            e.ReplyData = args.ReplyData;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // components is null unless the designer code creates it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LCCustomControlBase));
			this.SuspendLayout();
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "LCCustomControlBase";
			this.ResumeLayout(false);
		}
		#endregion

    }
}
