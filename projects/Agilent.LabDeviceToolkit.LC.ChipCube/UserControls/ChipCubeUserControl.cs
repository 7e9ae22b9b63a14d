/*
 * Keeps one ChipCubeDevice for a hosted control and republishes its five device events as this
 * control's own events, so listeners can update WinForms controls directly. A device can be
 * attached through the ChipCube property, which stores a clone. SetChipCube can also take the
 * given instance itself, and so can the parent-initialization handler, which builds a new device
 * from the parent LCCustomUIBase. Each time a device is swapped in, the handlers are moved from
 * the old device to the new one and the old device is disposed. Every relayed event is marshalled
 * onto the control's UI thread before it is raised.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.Common;

namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    /// <summary>
    /// UserControl that sits within a LCCustomUIBase (in either the host application or another usercontrol) and can 
    /// return the ChipCube that the custom UI is displaying.
    /// </summary>
    public class ChipCubeUserControl : UserControl
    {
        #region Fields
        protected LCBase mTest;
        /// <summary>
        /// The device this control owns: it is disposed when it is replaced by a different instance
        /// or when the control is disposed.
        /// </summary>
        protected ChipCubeDevice mChipCube;
        #endregion

        #region Properties
        public LCBase Test
        {
            get { return mTest; }
            set { mTest = value; }
        }

        public ChipCubeDevice ChipCube
        {
            get { return mChipCube; }
            set
            {
                // Passing true means the control stores value.Clone() rather than value itself, so
                // the stored object, not the caller's, is the one later disposed here.
                SetChipCube(value, true);
            }
        }
        #endregion

        /// <summary>
        /// Raised at the end of every SetChipCube call, including when the device is set to null,
        /// so subscribers should check ChipCube for null.
        /// </summary>
        public event EventHandler OnChipCubeSet;
        public event EventHandler<System.ComponentModel.PropertyChangedEventArgs> OnChipCubeDevicePropertyChanged;
        public event EventHandler OnChipCubeCommandExecutionStarted;
        public event EventHandler<LCDeviceBase.CommandReplyEventArgs> OnChipCubeCommandExecutionFinished;
        public event EventHandler<ChipCubeStateEventArgs> OnChipCubeStateEvent;
        public event EventHandler<ChipCubeErrorEventArgs> OnChipCubeErrorEvent;

        #region GeneratedCode
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChipCubeUserControl()
        {
            InitializeComponent();
            this.ParentChanged += new EventHandler(ChipCubeUserControl_ParentChanged);
        }

        private void ChipCubeUserControl_ParentChanged(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// When the parent is not an LCCustomUIBase, nothing is set and ChipCube keeps its current
        /// value.
        /// </summary>
        private void lcCustomUIBase_UIInitialized(object sender, EventArgs e)
        {
            LCCustomUIBase lcUI = this.Parent as LCCustomUIBase;

            if (null != lcUI)
            {
                // The freshly built device is taken without cloning, since nobody else holds a
                // reference to it.
                this.SetChipCube(new ChipCubeDevice(lcUI.Instrument, lcUI.ModuleUnderTest), false);
            }
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // This runs whether disposing is true or false, unlike the container cleanup below.
            if (null != mChipCube)
            {
                mChipCube.Dispose();
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method gets called when a ChipCube is set on the UserControl
        /// </summary>
        public void SetChipCube(ChipCubeDevice value, bool makeClone)
        {
            // Unsubscribing with new delegate instances works because delegate equality compares
            // target and method; skipping this would leave the old device calling into this
            // control.
            if (null != mChipCube)
            {
                mChipCube.CommandExecutionStarted -= new EventHandler(mChipCube_CommandExecutionStarted);
                mChipCube.CommandExecutionFinished -= new EventHandler<LCDeviceBase.CommandReplyEventArgs>(mChipCube_CommandExecutionFinished);
                mChipCube.PropertyChanged -= new PropertyChangedEventHandler(mChipCube_PropertyChanged);
                mChipCube.OnError -= new EventHandler<ChipCubeErrorEventArgs>(mChipCube_OnError);
                mChipCube.OnStateChange -= new EventHandler<ChipCubeStateEventArgs>(mChipCube_OnStateChange);
            }

            // The old reference is kept so it can be disposed only after the new device is in
            // place.
            ChipCubeDevice oldChipCube = mChipCube;

            if (null != value)
            {
                if (makeClone)
                {
                    mChipCube = value.Clone();
                }
                else
                { 
                    mChipCube = value; 
                }
            }
            else
            {
                mChipCube = null;
            }

            // The reference check covers SetChipCube(ChipCube, false): old and new are then the
            // same object, and disposing it would leave the control holding a dead device.
            if (null != oldChipCube && !ReferenceEquals(oldChipCube, mChipCube))
            {
                oldChipCube.Dispose();
            }

            // Handlers are attached only after the swap, so events from the new device are not
            // relayed before mChipCube points to it.
            if (null != mChipCube)
            {
                mChipCube.CommandExecutionStarted += new EventHandler(mChipCube_CommandExecutionStarted);
                mChipCube.CommandExecutionFinished += new EventHandler<LCDeviceBase.CommandReplyEventArgs>(mChipCube_CommandExecutionFinished);
                mChipCube.PropertyChanged += new PropertyChangedEventHandler(mChipCube_PropertyChanged);
                mChipCube.OnError += new EventHandler<ChipCubeErrorEventArgs>(mChipCube_OnError);
                mChipCube.OnStateChange += new EventHandler<ChipCubeStateEventArgs>(mChipCube_OnStateChange);
            }

            if (null != OnChipCubeSet)
            {
                OnChipCubeSet(this, new EventArgs());
            }
        }

        void mChipCube_OnError(object sender, ChipCubeErrorEventArgs e)
        {
            // Device events may arrive on a worker thread; Invoke re-runs this handler
            // synchronously on the UI thread and blocks the caller until it returns, after which
            // this call exits so the event is raised once.
            if (this.InvokeRequired)
            {
                ChipCubeErrorEventDelegate mdInvoke = mChipCube_OnError;
                this.Invoke(mdInvoke, new object[] { sender, e });
                return;
            }

            if (OnChipCubeErrorEvent != null)
            {
                // The device is passed on as sender, not this control.
                OnChipCubeErrorEvent(sender, e);
            }
        }

        void mChipCube_OnStateChange(object sender, ChipCubeStateEventArgs e)
        {
            if (this.InvokeRequired)
            {
                ChipCubeStateEventDelegate mdInvoke = mChipCube_OnStateChange;
                this.Invoke(mdInvoke, new object[] { sender, e });
                return;
            }

            if (OnChipCubeStateEvent != null)
            {
                OnChipCubeStateEvent(sender, e);
            }
        }

        void mChipCube_CommandExecutionFinished(object sender, LCDeviceBase.CommandReplyEventArgs e)
        {
            // Same marshalling pattern as the error handler: re-enter on the UI thread, then
            // return.
            if (this.InvokeRequired)
            {
                CommandExecutionFinishedDelegate mdInvoke = mChipCube_CommandExecutionFinished;
                this.Invoke(mdInvoke, new object[] { sender, e });
                return;
            }

            if (OnChipCubeCommandExecutionFinished != null)
            {
                OnChipCubeCommandExecutionFinished(sender, e);
            }
        }

        void mChipCube_CommandExecutionStarted(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                CommandExecutionStartedDelegate mdInvoke = mChipCube_CommandExecutionStarted;
                this.Invoke(mdInvoke, new object[] { sender, e });
                return;
            }

            if (null != OnChipCubeCommandExecutionStarted)
            {
                OnChipCubeCommandExecutionStarted(sender, e);
            }
        }

        /// <summary>
        /// Property notifications are relayed one by one, each waiting for the UI thread, so a
        /// burst of changes blocks the device's thread for the whole burst.
        /// </summary>
        void mChipCube_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                PropertyChangedDelegate mdInvoke = mChipCube_PropertyChanged;
                this.Invoke(mdInvoke, new object[] { sender, e });
                return;
            }

            if (null != OnChipCubeDevicePropertyChanged)
            {
                OnChipCubeDevicePropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Designer-generated layout: fixed size, with font-based auto-scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ChipCubeUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ChipCubeUserControl";
            this.Size = new System.Drawing.Size(180, 161);
            this.ResumeLayout(false);

        }

        #region Delegate Implementations

        /// <summary>
        /// Control.Invoke takes a Delegate, so each handler method group is first assigned to one
        /// of these typed delegates with a matching signature.
        /// </summary>
        private delegate void ChipCubeErrorEventDelegate(object sender, ChipCubeErrorEventArgs e);
        private delegate void ChipCubeStateEventDelegate(object sender, ChipCubeStateEventArgs e);
        private delegate void CommandExecutionFinishedDelegate(object sender, LCDeviceBase.CommandReplyEventArgs e);
        private delegate void CommandExecutionStartedDelegate(object sender, EventArgs e);
        private delegate void PropertyChangedDelegate(object sender, System.ComponentModel.PropertyChangedEventArgs e);

        #endregion
        #endregion
    }
}
