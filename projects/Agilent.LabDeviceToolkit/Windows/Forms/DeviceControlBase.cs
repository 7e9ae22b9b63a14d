/*
 * Holds one LCDeviceBase for a user control and forwards that device's command-started,
 * command-finished and property-changed events to the control's own thread. The device can be set
 * through Device, which stores a clone; through SetDevice, which can store the passed instance
 * itself; or built from DeviceDriver and Module once both are non-null. Each route runs through
 * SetDevice. SetDevice unhooks and disposes the old device, hooks the new one and raises
 * OnDeviceSet. Test is a separate value that SetDevice never touches.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public partial class DeviceControlBase : UserControl
    {
        protected LabDeviceToolkit.LC.LCBase mTest;
        /// <summary>
        /// The current device, owned by this control: SetDevice replaces or disposes it, and
        /// Dispose releases it.
        /// </summary>
        protected LabDeviceToolkit.LC.LCDeviceBase mDevice;

        /// <summary>
        /// A device is built from mDevDrv and mModule only when both are non-null, so the two can
        /// be set in either order.
        /// </summary>
        private LabDeviceToolkit.IO.IxteVexDevDrv mDevDrv;
        private LabDeviceToolkit.IO.LC1100Module mModule;

        public DeviceControlBase()
        {
            InitializeComponent();

            this.ParentChanged += new EventHandler(DeviceControlBase_ParentChanged);
        }

        void DeviceControlBase_ParentChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Builds a device from the parent LCCustomUIBase's Instrument and ModuleUnderTest and
        /// adopts it without cloning. Any other parent leaves the device unchanged.
        /// </summary>
        private void lcCustomUIBase_UIInitialized(object sender, EventArgs e)
        {
            LabDeviceToolkit.LC.LCCustomUIBase customUI = this.Parent as LabDeviceToolkit.LC.LCCustomUIBase;
            if (customUI != null)
            {
                SetDevice(new LabDeviceToolkit.LC.LCDeviceBase(customUI.Instrument, customUI.ModuleUnderTest), false);
            }
        }

        public IO.IxteVexDevDrv DeviceDriver
        {
            get { return mDevDrv; }
            set
            {
                // Drops the current device first, so a new driver always discards the old device,
                // even when no new one can be built (value is null or Module is unset).
                SetDevice(null, false);
                mDevDrv = value;
                if (mDevDrv != null && this.Module != null)
                {
                    SetDevice(new LabDeviceToolkit.LC.LCDeviceBase(mDevDrv, this.Module), false);
                }
            }
        }

        public IO.LC1100Module Module
        {
            get { return mModule; }
            set
            {
                SetDevice(null, false);
                mModule = value;
                // Same check as in DeviceDriver. For example, Module set first leaves Device null
                // until DeviceDriver is assigned.
                if (mDevDrv != null && this.Module != null)
                {
                    SetDevice(new LabDeviceToolkit.LC.LCDeviceBase(mDevDrv, this.Module), false);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The held device is disposed on every Dispose call; designer components only when
            // disposing is true.
            if (mDevice != null)
            {
                mDevice.Dispose();
            }
            
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public LabDeviceToolkit.LC.LCBase Test
        {
            get { return mTest; }
            set { mTest = value; }
        }

        public LabDeviceToolkit.LC.LCDeviceBase Device
        {
            get { return mDevice; }
            // Assigning here stores a clone, so the caller keeps its own instance. SetDevice(x,
            // false) adopts x itself.
            set { SetDevice(value, true); }
        }
        public void SetDevice(LabDeviceToolkit.LC.LCDeviceBase value, Boolean makeClone)
        {
            // Nulify the old one
            if (mDevice != null)
            {
                // Unhooks the relays before the instance is replaced or disposed, so the old
                // device's events no longer reach this control.
                mDevice.PropertyChanged -= new PropertyChangedEventHandler(mDevice_PropertyChanged);
                mDevice.CommandExecutionFinished -= new EventHandler<LabDeviceToolkit.LC.LCDeviceBase.CommandReplyEventArgs>(mDevice_CommandExecutionFinished);
                mDevice.CommandExecutionStarted -= new EventHandler(mDevice_CommandExecutionStarted);
                // Passing the current instance again keeps it alive. Its handlers were removed
                // above and are re-added below, so it stays subscribed once. With makeClone true
                // the original stays undisposed and its clone takes its place.
                if (!Object.ReferenceEquals(mDevice, value))
                {
                    mDevice.Dispose();
                }
            }

            // Make current device instance our or null
            if (value != null)
            {
                if (makeClone)
                {
                    mDevice = value.Clone();
                }
                else
                {
                    mDevice = value;
                }
            }
            else
            {
                mDevice = null;
            }

            // New device initialization
            if (mDevice != null)
            {
                mDevice.CommandExecutionStarted += new EventHandler(mDevice_CommandExecutionStarted);
                mDevice.CommandExecutionFinished += new EventHandler<LabDeviceToolkit.LC.LCDeviceBase.CommandReplyEventArgs>(mDevice_CommandExecutionFinished);

                mDevice.PropertyChanged += new PropertyChangedEventHandler(mDevice_PropertyChanged);
            }

            // Raised on every call, including when the device becomes null; subscribers should
            // read Device to see what was set.
            if (OnDeviceSet != null)
            {
                OnDeviceSet(this, new EventArgs());
            }
        }

        delegate void CommandExecutionFinishedDelegate(object sender, LabDeviceToolkit.LC.LCDeviceBase.CommandReplyEventArgs e);
        private void mDevice_CommandExecutionFinished(object sender, LabDeviceToolkit.LC.LCDeviceBase.CommandReplyEventArgs e)
        {
            // Device events may arrive on another thread. Invoke re-enters this method on the
            // control's thread, where InvokeRequired is false and the public event is raised. The
            // caller blocks until the handlers return.
            if (this.InvokeRequired)
            {
                this.Invoke(new CommandExecutionFinishedDelegate(mDevice_CommandExecutionFinished), new object[] { sender, e });
            }
            else
            {
                if (OnDeviceCommandExecutionFinished != null)
                {
                    OnDeviceCommandExecutionFinished(sender, e);
                }
            }
        }

        // Started
        delegate void CommandExecutionStartedDelegate(object sender, EventArgs e);
        private void mDevice_CommandExecutionStarted(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new CommandExecutionStartedDelegate(mDevice_CommandExecutionStarted), new object[] { sender, e });
            }
            else
            {
                if (OnDeviceCommandExecutionStarted != null)
                {
                    OnDeviceCommandExecutionStarted(sender, e);
                }
            }
        }

        // Property changed
        delegate void PropertyChangedDelegate(object sender, PropertyChangedEventArgs e);
        private void mDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PropertyChangedDelegate(mDevice_PropertyChanged), new object[] { sender, e });
            }
            else
            {
                if (OnDevicePropertyChanged != null)
                {
                    OnDevicePropertyChanged(sender, e);
                }
            }
        }

        /// <summary>
        /// Handlers of the three device events below receive the device as sender, not this
        /// control.
        /// </summary>
        public event EventHandler OnDeviceSet;
        public event EventHandler<PropertyChangedEventArgs> OnDevicePropertyChanged;
        public event EventHandler OnDeviceCommandExecutionStarted;
        public event EventHandler<LabDeviceToolkit.LC.LCDeviceBase.CommandReplyEventArgs> OnDeviceCommandExecutionFinished;
    }
}
