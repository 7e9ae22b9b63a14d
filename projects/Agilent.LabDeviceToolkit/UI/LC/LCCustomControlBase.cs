using System;
using System.ComponentModel;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.UI.LC
{
    /// <summary>
    /// Base class for LC Custom Controls. Implements the IControlScreenCustomControl, INotifyPropertyChanged,
    /// The implementation of INotifyPropertyChanged interface allows the control-screen to the update user-interface when Instrument or Item is changed.
    /// </summary>
    public class LCCustomControlBase : CmdCtrlBase, INotifyPropertyChanged, ILdtVisualStyleSupport, IControlScreenCustomControl, INotifyCommandSent, IControlScreenControlLicensing
    {
        /// <summary> Device driver object </summary>
        protected IxteVexDevDrv _deviceDriver = null;
        /// <summary> Current module info? </summary>
        protected LC1100Module _module;
        /// <summary> Is the current product licensed </summary>
        protected bool isLicensed;
        /// <summary> Current product level </summary>
        protected string currentProductLevel;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor. The licensing code is not enabled by default. 
        /// For info on how to do this, view the Licensing Users Guide or Lab Device Toolkit Software Developers Guide.
        /// </summary>
        public LCCustomControlBase()
        {
            InitializeComponent();
            this.isLicensed = true;
            this.currentProductLevel = string.Empty;
        }

        /// <summary>
        /// Base implementation. Invokes the delegate.
        /// </summary>
        /// <param name="methodInvoker"></param>
        /// <returns></returns>
        protected object DoInvokeMethod(System.Windows.Forms.MethodInvoker methodInvoker)
        {
            if ((this.IsHandleCreated) && (!this.IsDisposed))
                return this.Invoke(methodInvoker);
            return null;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Event for notification of property change.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// Called from property setter function.
        /// Call site informs subscribing code (e.g. ctrl-screen data-binding logic) that the property of interest has changed.
        /// </summary>
        /// <param name="propertyName"></param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // If the event has any subscribers...
            if (this.PropertyChanged != null)
                // ... then raise the event.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region IVisualStyleSupport interface implementation (optional)

        /// <summary>
        /// This method is called by the LDT framework to apply a visual style.
        /// </summary>
        /// <param name="visualStyle">Provides the settings for one or more style properties.</param>
        /// <remarks>This is an optional interface usually provided to override the default visual
        /// style that is used in the LDT user interface.</remarks>
        public virtual void ApplyVisualStyle(LdtVisualStyle visualStyle)
        {
            if (visualStyle != null)
                visualStyle.ApplyVisualStyle(this);
        }
        #endregion
        #region IControlScreenCustomControl interface implementation

        /// <summary>
        /// The instrument object that is targeted by this Instrument Control.
        /// </summary>
        public virtual object Instrument
        {
            get { return this._deviceDriver; }
            set
            {
                if (!object.ReferenceEquals(value, this._deviceDriver))
                {
                    this._deviceDriver = value as IxteVexDevDrv;
                    this.RaisePropertyChanged("Instrument");
                }
            }
        }

        /// <summary>
        /// The device module object that is targeted by this Instrument Control.<para>&#160;
        /// The same object is loaded to the RunControl during the process of launching RunControl from Compliance Test Specification (CTS).</para><para>&#160;
        /// The device module object has been initialized by the framework for use in Instrument Control.</para>
        /// </summary>
        public virtual object Item
        {
            get { return this._module; }
            set
            {
                if (!object.ReferenceEquals(value, this._module))
                {
                    this._module = value as LC1100Module;
                    this.RaisePropertyChanged("Item");
                }
            }
        }
        #endregion
        #region INotifyCommandSent Members

        /// <summary>
        /// Called when a set command is sent to the device.
        /// The control-screen subscribes to this event and adds a new row of displaying each sent command.
        /// </summary>
        public event EventHandler<SetpointEventArgs> CommandSent;

        /// <summary>
        /// Raises the CommandSent event.
        /// </summary>
        /// <param name="replyData"></param>
        protected void RaiseCommandSent(LCReplyData replyData)
        {
            // If the event has any subscribers...
            if (this.CommandSent != null)
            {
                var se = new SetpointEventArgs(this.Instruction, this.InstructionUserFriendlyName);
                se.ReplyData = replyData;
                 this.CommandSent(this, se);
            }
        }
        #endregion
        #region IControlScreenControlLicensing Members

        /// <summary>
        /// Called by the CTS framework to query licensing info.
        /// </summary>
        public event EventHandler<ProductLevelEventArgs> QueryProductLevel;

        /// <summary>
        /// The product level that this instrument control is released with.
        /// </summary>
        /// <remarks>For use with CTS licensing. Value carrier. No special semantics.</remarks>
        public string CurrentProductLevel 
        { 
            get
            {
                return this.currentProductLevel;
            }
            set
            {      
                if (this.currentProductLevel == value)
                    return;

                this.currentProductLevel = value; 
                this.RaisePropertyChanged("CurrentProductLevel");
            }
        }

        /// <summary>
        /// Whether the application context in which this Instrument Control runs has matching/sufficient product license?
        /// </summary>
        /// <param name="productLevel">Product license module string.</param>
        /// <returns>True/False indicating whether product license is sufficient or not.</returns>
        protected bool IsSufficientProductLevel(string productLevel)
        {
            if (this.QueryProductLevel == null)
                return true;
            ProductLevelEventArgs e = new ProductLevelEventArgs(productLevel);
            QueryProductLevel(this, e);
            return e.IsApplicable;
        }

        #endregion
        #region DESIGNER GENERATED. DO NOT EDIT!

        /// <summary>
        /// Base-class Dispose method.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Base-class designer initialization.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // LCCustomControlBase
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "LCCustomControlBase";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
