using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using System.ComponentModel;
using System.Globalization;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// This control allows the user to display the status of a module / device driver combination.
    /// </summary>
    public class LCStatusBox : Label, INotifyPropertyChanged, ILdtVisualStyleSupport
    {
        private LC1100ModuleState _state = LC1100ModuleState.Undefined;
        private string _textOverload = string.Empty;
        private ToolTip _toolTip;
        private Color _black = Color.Black;
        private Color _blue = Color.Blue;
        private Color _green = Color.Lime;
        private Color _grey = Color.Gray;
        private Color _magenta = Color.Magenta;
        private Color _red = Color.Red;
        private Color _white = Color.White;
        private Color _yellow = Color.Yellow;
        private LC1100Module _module;
        private IxteVexDevDrv _devDrv = null;
        private IContainer components = null;

        /// <summary>
        /// Initialise StatusBox.
        /// </summary>
        public LCStatusBox()
        {
            InitializeComponent();
            _toolTip = new ToolTip(components);
            Text = Strings.StatusReady;

            this.AutoSize = false;
            this.TextAlign = ContentAlignment.MiddleCenter;
            this.Font = new Font(this.Font, FontStyle.Bold);
            BackColor = _grey;
            if (!DesignMode)
            {
                MenuItem resetError = new MenuItem(Strings.LCStatusClearError);
                resetError.Click += resetError_Click;
                this.ContextMenu = new ContextMenu(new MenuItem[] { resetError });
                this.ContextMenu.Popup += (sender, e) =>
                {
                    // Evaluated each time the menu opens, so clearing an error is offered only
                    // while the last shown state is Error.
                    resetError.Enabled = _state == LC1100ModuleState.Error;
                };
                // With no driver or module this shows "Not connected", replacing the text set
                // above.
                ShowModuleState();
            }
        }

        /// <summary>
        /// Gets the state the shown LC module.
        /// </summary>
        public LC1100ModuleState ModuleState
        {
            get { return _state; }
        }

        /// <summary>
        /// Gets or sets the displayed state description of the module. This may be usefull if you need to use the status control for firmware upgrade purpose or similar things.
        /// </summary>
        public string TextOverload
        {
            get { return _textOverload; }
            set
            {
                _textOverload = value;
                ShowModuleState();
            }
        }

        /// <summary>
        /// Gets or sets the black color.
        /// </summary>
        public Color Black
        {
            get
            {
                return _black;
            }
            set
            {
                _black = value;
            }
        }

        /// <summary>
        /// Gets or sets the blue color.
        /// </summary>
        public Color Blue
        {
            get
            {
                return _blue;
            }
            set
            {
                _blue = value;
            }
        }

        /// <summary>
        /// Gets or sets the color that indicates the <see cref="LC1100ModuleState.Measurement"/>-state
        /// </summary>
        public Color Green
        {
            get
            {
                return _green;
            }
            // A new colour takes effect on the next state update. The current background is not
            // repainted.
            set
            {
                _green = value;
            }
        }

        /// <summary>
        /// Gets or sets the color that indicates the <see cref="LC1100ModuleState.NotIdle"/>-state
        /// </summary>
        public Color Grey
        {
            get
            {
                return _grey;
            }
            set
            {
                _grey = value;
            }
        }

        /// <summary>
        /// Gets or sets the magenta color.
        /// </summary>
        public Color Magenta
        {
            get
            {
                return _magenta;
            }
            set
            {
                _magenta = value;
            }
        }
        /// <summary>
        /// Gets or sets the color that indicates the <see cref="LC1100ModuleState.Error"/> and <see cref="LC1100ModuleState.Resident"/>-states
        /// </summary>
        public Color Red
        {
            get
            {
                return _red;
            }
            set
            {
                _red = value;
            }
        }

        /// <summary>
        /// Gets or sets the white color.
        /// </summary>
        public Color White
        {
            get
            {
                return _white;
            }
            set
            {
                _white = value;
            }
        }

        /// <summary>
        /// Gets or sets the color that indicates the <see cref="LC1100ModuleState.NotReady"/>, <see cref="LC1100ModuleState.Test"/> and <see cref="LC1100ModuleState.Undefined"/>-states.
        /// </summary>
        public Color Yellow
        {
            get
            {
                return _yellow;
            }
            set
            {
                _yellow = value;
            }
        }

        /// <summary>
        /// Gets or sets the module to be displayed.
        /// </summary>
        public LC1100Module Module
        {
            get { return _module; }
            set
            {
                // Assigning the same module does nothing: no refresh and no PropertyChanged.
                if (value != _module)
                {
                    _module = value;
                    ShowModuleState();

                    RaisePropertyChanged("Module");

                }
            }
        }

        /// <summary>
        /// Gets or sets the device driver.
        /// </summary>
        public IxteVexDevDrv DeviceDriver
        {
            get { return _devDrv; }
            set
            {
                if (value != _devDrv)
                {
                    // Handlers are detached from the previous driver before the swap, so it stops
                    // updating this control.
                    if (_devDrv != null)
                    {
                        _devDrv.DataReceived -= _devDrv_DataReceived;
                        _devDrv.StateChanged -= _devDrv_StateChanged;
                    }
                    _devDrv = value;
                    if (_devDrv != null)
                    {
                        _devDrv.DataReceived += _devDrv_DataReceived;
                        _devDrv.StateChanged += _devDrv_StateChanged;
                    }
                    ShowModuleState();

                    RaisePropertyChanged("DeviceDriver");
                }
            }
        }

        private void ShowModuleState()
        {
            if (_devDrv != null && _module != null)
            {
                string details = "";
                // The driver fills details through the ref argument, and the result becomes the
                // tooltip.
                LC1100ModuleState modState = _devDrv.GetModuleState(_module, CultureInfo.CurrentUICulture, ref details);
                SetDeviceState(modState, details);
            }
            else
            {
                // A fixed string that TextOverload does not replace.
                this.Text = "Not connected";
                // Without a parent the previous background colour stays.
                if (Parent != null)
                    this.BackColor = Parent.BackColor;
            }
        }

        private delegate void DataReceivedDelegate(object sender, ComponentDataEventArgs e);

        /// <summary>
        /// This method does the UI updates for the different module states.
        /// </summary>
        /// <param name="state">The state to set into the UI.</param>
        /// <param name="details">The detailed description of the state.</param>
        internal void SetDeviceState(LC1100ModuleState state, string details)
        {
            _toolTip.SetToolTip(this, details);

            // A state not listed here leaves colour and text unchanged, but the tooltip and _state
            // are still updated. A non-empty TextOverload replaces the text for every listed
            // state.
            switch (state)
            {
                case LC1100ModuleState.Error:
                    BackColor = _red;
                    this.Text = string.IsNullOrEmpty(_textOverload) ? Strings.StatusError : _textOverload;
                    break;
                case LC1100ModuleState.NotIdle:
                    BackColor = _grey;
                    this.Text = string.IsNullOrEmpty(_textOverload) ? Strings.StatusReady : _textOverload;
                    break;
                case LC1100ModuleState.Measurement:
                    BackColor = _green;
                    this.Text = string.IsNullOrEmpty(_textOverload) ? Strings.StatusMeasurement : _textOverload;
                    break;
                case LC1100ModuleState.NotReady:
                    BackColor = _yellow;
                    this.Text = string.IsNullOrEmpty(_textOverload) ? Strings.StatusNotReady : _textOverload;
                    break;
                case LC1100ModuleState.Resident:
                    BackColor = _red;
                    this.Text = string.IsNullOrEmpty(_textOverload) ? Strings.StatusResident : _textOverload;
                    break;
                case LC1100ModuleState.Test:
                    BackColor = _yellow;
                    this.Text = string.IsNullOrEmpty(_textOverload) ? Strings.StatusTest : _textOverload;
                    break;
                case LC1100ModuleState.Undefined:
                    BackColor = _yellow;
                    this.Text = string.IsNullOrEmpty(_textOverload) ? Strings.StatusUnknown : _textOverload;
                    break;
            }

            // Colour and text refresh on every call, but PropertyChanged fires only when the state
            // actually differs.
            if (_state != state)
            {
                _state = state;
                RaisePropertyChanged("ModuleState");
            }

        }

        private void _devDrv_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // BeginInvoke needs a window handle. Events that arrive before the handle exists or
            // after disposal are dropped.
            if (this.IsDisposed || !this.IsHandleCreated)
                return;

            // Driver events may arrive on another thread. The handler reposts itself to the UI
            // thread, and the disposal and handle checks run again there.
            if (InvokeRequired)
            {
                this.BeginInvoke(new LCStatusBox.DataReceivedDelegate(_devDrv_DataReceived), new object[] { sender, e });
                return;
            }

            LCEventData data = e.Data as LCEventData;
            if (data == null)
            {
                return;
            }

            // Only the "ES" event type refreshes the display. "EE" and every other type are
            // ignored.
            if (data.EventType.Equals("EE"))
            {
                return;
            }

            if (data.EventType.Equals("ES"))
            {
                ShowModuleState();
            }
        }

        private void _devDrv_StateChanged(object sender, ComponentStateEventArgs e)
        {
        }

        private void resetError_Click(object sender, EventArgs e)
        {
            // Sends only when both a driver and a module are set. This handler itself does not
            // check the state.
            if (DeviceDriver == null || Module == null)
            {
                return;
            }

            DeviceDriver.Send(Module, "CLER");
        }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        /// <returns>A <see cref="T:System.Drawing.Color"/> that represents the background color. The default is the value of the <see cref="P:System.Windows.Forms.Control.DefaultBackColor"/> property.</returns>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // ForeColor is recomputed after every background change, so each state colour gets
                // readable text.
                base.BackColor = value;
                this.ForeColor = GetTextColor();
            }
        }
        Color GetTextColor()
        {
            const int minimumValue = 105;

            // Weighted brightness of the background. Lime (0,255,0) gives 150, and 255 - 150 = 105
            // is not below 105, so the text is white. Yellow (255,255,0) gives 226, so the text is
            // black. Text turns black only when the brightness is above 150.
            int value = Convert.ToInt32(this.BackColor.R * 0.299 + this.BackColor.G * 0.587 + this.BackColor.B * 0.114);
            return (255 - value) < minimumValue ? Color.Black : Color.White;
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region INotyfyPropertyChanged Members
        /// <summary>
        /// Occurs when a property on the object has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region ILdtVisualStyleSupport Members

        public void ApplyVisualStyle(Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
            
        }

        #endregion

        #region UserControl Overrides
        /// <summary>
        /// For internal use!
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (_devDrv != null))
            {
                _devDrv.DataReceived -= _devDrv_DataReceived;
                _devDrv.StateChanged -= _devDrv_StateChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
