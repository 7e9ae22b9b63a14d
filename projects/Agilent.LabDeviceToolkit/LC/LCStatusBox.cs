/*
 * Shows the state of one LC1100 module as a bold, centered label whose background color and text
 * follow that state. Setting DeviceDriver subscribes to the driver's events. A state-transition
 * event is marshalled onto the UI thread and calls ShowModuleState, which asks the driver for the
 * selected module's state, and SetDeviceState turns that into color, text and tooltip. When
 * ShowCombinedModules is set before Module and the driver lists several modules with the same
 * serial, a drop-down arrow lets the user pick which one is shown. The overridden BackColor picks
 * black or white text and recolors the arrow to match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Label that also raises PropertyChanged for Module, DeviceDriver and ModuleState.
    /// </summary>
    public class LCStatusBox : Label, INotifyPropertyChanged, Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.ILdtVisualStyleSupport
    {
        #region variables
        /// <summary>
        /// Last state applied by SetDeviceState, the only place it changes; it stays Unknown until
        /// the first successful query.
        /// </summary>
        private LC1100ModuleState _state = LC1100ModuleState.Unknown;
        /// <summary>
        /// When non-empty, replaces the state text, while the background still follows the state.
        /// </summary>
        private string _textOverload = String.Empty;
        /// <summary>
        /// Palette read by SetDeviceState; the setters below do not repaint, so a new color shows
        /// only at the next state update.
        /// </summary>
        private Color _black = Color.Black;
        private Color _blue = Color.Blue;
        private Color _green = Color.Lime;
        private Color _grey = Color.Gray;
        private Color _magenta = Color.Magenta;
        private Color _red = Color.Red;
        private Color _white = Color.White;
        private Color _yellow = Color.Yellow;
        private Agilent.LabDeviceToolkit.IO.IxteVexDevDrv _devDrv = null;
        private Agilent.LabDeviceToolkit.IO.LC1100Module _module = null;
        /// <summary>
        /// Module whose state is actually displayed; it equals _module until a drop-down item
        /// selects a sibling.
        /// </summary>
        private Agilent.LabDeviceToolkit.IO.LC1100Module _selectedModule = null;
        private List<Agilent.LabDeviceToolkit.IO.LC1100Module> _modules = null;
        private PictureBox pictureBox = null;
        private System.Windows.Forms.ToolTip _toolTip;
        private ContextMenuStrip contextMenu = null;
        /// <summary>
        /// True while the right-click menu is open, so a click on the arrow does not open the
        /// drop-down on top of it.
        /// </summary>
        private bool _isContextMenuExpanded;
        private bool _showCombinedModules = false;
        #endregion

        #region properties
        public LC1100ModuleState ModuleState
        {
            get
            {
                return _state;
            }
        }

        public String TextOverload
        {
            get { return _textOverload; }
            // Refreshes at once so the new text shows without waiting for a driver event.
            set
            {
                _textOverload = value;
                ShowModuleState();
            }
        }

        public Color Black
        {
            get { return _black; }
            set { _black = value; }
        }

        public Color Blue
        {
            get { return _blue; }
            set { _blue = value; }
        }

        public Color Green
        {
            get { return _green; }
            set { _green = value; }
        }

        public Color Grey
        {
            get { return _grey; }
            set { _grey = value; }
        }

        public Color Magenta
        {
            get { return _magenta; }
            set { _magenta = value; }
        }

        public Color Red
        {
            get { return _red; }
            set { _red = value; }
        }

        public Color White
        {
            get { return _white; }
            set { _white = value; }
        }

        public Color Yellow
        {
            get { return _yellow; }
            set { _yellow = value; }
        }

        public Agilent.LabDeviceToolkit.IO.LC1100Module Module
        {
            get
            {
                return _module;
            }
            set
            {
                // Assigning the same reference does nothing; a new module resets the drop-down
                // selection to itself and rebuilds the sibling list.
                if (value != _module)
                {                    
                    _module = value;
                    _selectedModule = value;

                    ShowModuleState();
                    InitializeDropDownMenu();

                    RaisePropertyChanged("Module");
                }
            }
        }

        public Agilent.LabDeviceToolkit.IO.IxteVexDevDrv DeviceDriver
        {
            get
            {
                return _devDrv;
            }
            set
            {
                // The old driver is unsubscribed before the new one is subscribed, so handlers
                // never stay attached to a replaced driver or get added twice.
                if (value != _devDrv)
                {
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

        public bool ShowCombinedModules
        {
            get { return _showCombinedModules; }
            // Turning this off hides the arrow at once, but turning it on only has an effect at
            // the next Module change, which rebuilds the drop-down.
            set
            {
                _showCombinedModules = value;
                if (_showCombinedModules == false &&
                    pictureBox != null)
                {
                    pictureBox.Visible = false;
                }
            }
        }
        #endregion
        
        #region local methods
        /// <summary>
        /// Shows the module state directly based on class attributes. attempt to get current state from modules if none is available
        /// </summary>
        private void ShowModuleState()
        {
            // Both a driver and a module are required; otherwise the label shows "Not connected"
            // in the parent's color, and _state keeps its previous value.
            if (_devDrv != null && _selectedModule != null)
            {
                string summary = "";
                // The driver fills summary through the ref parameter; it becomes the label's
                // tooltip.
                LC1100ModuleState moduleState = _devDrv.GetModuleState(_selectedModule, System.Globalization.CultureInfo.CurrentUICulture, ref summary);
                SetDeviceState(moduleState, summary);
            }
            else
            {
                this.Text = "Not connected";
                if (Parent != null)
                {
                    BackColor = Parent.BackColor;
                }
            }
        }

        #region Private Methods
        /// <summary>
        /// Hides the arrow and clears old entries first, so a module without siblings never shows
        /// the previous module's list.
        /// </summary>
        private void InitializeDropDownMenu()
        {
            if (pictureBox != null)
            {
                pictureBox.Visible = false;
            }

            if (contextMenu != null)
            {
                contextMenu.Items.Clear();
            }

            if (!ShowCombinedModules || DeviceDriver == null || Module == null)
            {
                return;
            }

            // Collects every driver module sharing Module's serial. For example, three listed
            // modules with that serial give three menu items, and the one equal to Module is
            // checked.
            List<LC1100Module> modules = DeviceDriver.Modules.FindAll(otherModule => otherModule.ModuleSerial == Module.ModuleSerial);
            if (modules.Count > 1)
            {
                if (contextMenu == null)
                {
                    contextMenu = new ContextMenuStrip();
                }

                foreach (LC1100Module module in modules)
                {
                    contextMenu.Items.Add(new ModuleMenuItem(module, new EventHandler(contextMenuItem_Click))
                    {
                        Checked = module == Module
                    });
                }

                // The arrow and its click handlers are created once, so later rebuilds reuse them
                // instead of stacking handlers.
                if (pictureBox == null)
                {
                    pictureBox = new PictureBox();
                    pictureBox.BackColor = Color.Transparent;
                    pictureBox.Dock = DockStyle.Right;
                    pictureBox.Image = TaskList.Images.DropDown;
                    pictureBox.Parent = this;
                    pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
                    pictureBox.Width = TaskList.Images.DropDown.Width + 2;
                    pictureBox.Click += (e,s) =>
                    {
                        if (!_isContextMenuExpanded)
                        {
                            ShowContextMenu();
                        }
                    };
                    Click += (e,s) =>
                    {
                        if (!_isContextMenuExpanded)
                        {
                        }
                    };
                }
                pictureBox.Visible = true;
                SetDropDownColor(ForeColor);
            }
        }

        private void ShowContextMenu()
        {
            // Opens the drop-down just under the label's lower-left corner, one pixel outside on
            // each axis.
            contextMenu.Show(this, new Point(-1, ClientSize.Height + 1));
        }

        /// <summary>
        /// Takes the color of the center pixel as the arrow color and repaints every pixel of
        /// exactly that color, editing the picture box's image in place. For a 9×9 image the sample
        /// is pixel (4,4). Later calls still work while the center pixel lies on the arrow.
        /// </summary>
        private void SetDropDownColor(Color color)
        {
            if (pictureBox != null && pictureBox.Image != null)
            {
                Bitmap bmp = (Bitmap) pictureBox.Image;
                // Images narrower or shorter than 3 pixels are left untouched.
                if (bmp.Width < 3 || bmp.Height < 3) // image is not correctly loaded
                {
                    return; // ignore
                }
                Color firstPixelColor = bmp.GetPixel((int)(0.5 * bmp.Width), (int)(0.5 * bmp.Height));
                for (int x = 0; x < bmp.Width; x++)
                {
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        var bmpcolor = bmp.GetPixel(x, y);
                        if (bmpcolor == firstPixelColor) 
                        {
                            bmp.SetPixel(x, y, color);
                        }
                    }
                }
                Refresh();
            }
        }

        /// <summary>
        /// Moves the check mark to the clicked item and switches only _selectedModule, so Module,
        /// its PropertyChanged and the error-reset target stay unchanged.
        /// </summary>
        void contextMenuItem_Click(object sender, EventArgs e)
        {
            ModuleMenuItem item = sender as ModuleMenuItem;

            foreach (ToolStripItem tsItem in contextMenu.Items)
            {
                if (tsItem is ModuleMenuItem)
                {
                    ((ModuleMenuItem)tsItem).Checked = false;
                }
            }
            // The arrow tooltip is cleared first and then set to the chosen item's identifier.
            _toolTip.SetToolTip(pictureBox, string.Empty);
            if (item != null)
            {
                _selectedModule = item.Module;
                item.Checked = true;
                ShowModuleState();
                _toolTip.SetToolTip(pictureBox, item.ToString());
            }
        }

        /// <summary>
        /// Combines two states by priority: Error, then Measurement, then Test, then Resident.
        /// Otherwise an Idle first state yields the second unless that is Unknown. Examples: (Idle,
        /// NotReady) gives NotReady, (NotReady, Idle) gives NotReady, (Idle, Unknown) gives Idle.
        /// </summary>
        private LC1100ModuleState GetSummaryState(LC1100ModuleState state1, LC1100ModuleState state2)
        {
            if (state1 == LC1100ModuleState.Error || state2 == LC1100ModuleState.Error)
            {
                return LC1100ModuleState.Error;
            }
            if (state1 == LC1100ModuleState.Measurement || state2 == LC1100ModuleState.Measurement)
            {
                return LC1100ModuleState.Measurement;
            }
            if (state1 == LC1100ModuleState.Test || state2 == LC1100ModuleState.Test)
            {
                return LC1100ModuleState.Test;
            }
            if (state1 == LC1100ModuleState.Resident || state2 == LC1100ModuleState.Resident)
            {
                return LC1100ModuleState.Resident;
            }
            if (state1 == LC1100ModuleState.Idle && state2 != LC1100ModuleState.Unknown)
            {
                return state2;
            }
            return state1;
        }

        /// <summary>
        /// Assigning BackColor goes through the override below, which also updates ForeColor and
        /// the arrow. Error and Resident share red, and NotReady, Test and Unknown share yellow. A
        /// state outside these cases keeps the current look but is still stored.
        /// </summary>
        private void SetDeviceState(LC1100ModuleState state, string details)
        {
            _toolTip.SetToolTip(this, details);
            switch (state)
            {
                case LC1100ModuleState.Error:
                    BackColor = _red;
                    Text = !String.IsNullOrEmpty(_textOverload) ? _textOverload : Strings.StatusError;
                    break;
                case LC1100ModuleState.Idle:
                    BackColor = _grey;
                    Text = !String.IsNullOrEmpty(_textOverload) ? _textOverload : Strings.StatusReady;
                    break;
                case LC1100ModuleState.Measurement:
                    BackColor = _green;
                    Text = !String.IsNullOrEmpty(_textOverload) ? _textOverload : Strings.StatusMeasurement;
                    break;
                case LC1100ModuleState.NotReady:
                    BackColor = _yellow;
                    Text = !String.IsNullOrEmpty(_textOverload) ? _textOverload : Strings.StatusNotReady;
                    break;
                case LC1100ModuleState.Resident:
                    BackColor = _red;
                    Text = !String.IsNullOrEmpty(_textOverload) ? _textOverload : Strings.StatusResident;
                    break;
                case LC1100ModuleState.Test:
                    BackColor = _yellow;
                    Text = !String.IsNullOrEmpty(_textOverload) ? _textOverload : Strings.StatusTest;
                    break;
                case LC1100ModuleState.Unknown:
                    BackColor = _yellow;
                    Text = !String.IsNullOrEmpty(_textOverload) ? _textOverload : Strings.StatusUnknown;
                    break;
            }
            // PropertyChanged fires only on a real change, not on every refresh.
            if (_state != state)            
            {
                _state = state;
                RaisePropertyChanged("ModuleState");
            }
        }
        #endregion
        #endregion Local Methods

        #region event handlers
        /// <summary>
        /// May run on a driver thread. A disposed control or one without a handle cannot marshal,
        /// so those events are dropped before BeginInvoke.
        /// </summary>
        void _devDrv_DataReceived(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e)
        {
            // discard events if handle is released
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            // check for Invoke to gain control over UI thread
            if (InvokeRequired)
            {
                // BeginInvoke posts the same arguments back into this handler on the UI thread
                // without blocking the driver thread.
                BeginInvoke(new DataReceivedDelegate(_devDrv_DataReceived), sender, e);
                return;
            }
            // select only events
            var data = e.Data as LCEventData;
            // Only LCEventData payloads are handled. "EE" events are ignored, and only "ES"
            // triggers a refresh; any other type is dropped.
            if (data == null)
            {
                return;
            }
            // ignore error events ...
            if (data.EventType.Equals("EE"))
            {
                return;
            }
            // ... interpret state transition events
            if (data.EventType.Equals("ES"))
            {
                ShowModuleState();
            }
        }

        void _devDrv_StateChanged(object sender, Agilent.LabDeviceToolkit.IO.ComponentStateEventArgs e)
        {
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies nothing, so handlers are called synchronously on the thread that changed the
        /// property.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Inner Classes
        /// <summary>
        /// Menu entry that carries its module. Its text is the module's unique identifier, or
        /// "&lt;null&gt;" when the module is null.
        /// </summary>
        private class ModuleMenuItem : ToolStripMenuItem
        {
            public LC1100Module Module { get; private set; }
            public ModuleMenuItem(LC1100Module module, EventHandler onClick) : base(string.Empty, null, onClick)
            {
                Module = module;
                Text = ToString();
            }
            public override string ToString()
            {
                if (Module == null)
                {
                    return "<null>";
                }
                return Module.ModuleUniqueIdentifier;
            }
        }
        #endregion
        #region components
        /// <summary>
        /// Matches the DataReceived handler's signature so BeginInvoke can re-enter it.
        /// </summary>
        private delegate void DataReceivedDelegate(object sender, Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs e);
        #endregion components

        private System.ComponentModel.IContainer components = null;
        #region constructor
        /// <summary>
        /// InitializeComponent must run first, because the tooltip is registered in components and
        /// disposed with it. Setting BackColor here runs the override while pictureBox is still
        /// null, so only ForeColor changes.
        /// </summary>
        public LCStatusBox()
        {
            InitializeComponent();

            _toolTip = new ToolTip(components);
            _modules = new List<LC1100Module>();
            Text = Strings.StatusReady;   

            AutoSize = false;
            TextAlign = ContentAlignment.MiddleCenter;
            Font = new Font(Font, FontStyle.Bold);
            BackColor = _grey;

            _isContextMenuExpanded = false;

            // Outside design mode, ShowModuleState replaces the initial Ready text with "Not
            // connected", since no driver is set yet.
            if (!DesignMode)
            {
                MenuItem resetError = new MenuItem(Strings.LCStatusClearError);
                resetError.Click += new EventHandler(resetError_Click);
                ContextMenu = new ContextMenu(new MenuItem[] { resetError });

                // The clear-error item is enabled only while the stored state is Error.
                ContextMenu.Popup += (sender, e) =>
                {
                    _isContextMenuExpanded = true;
                    resetError.Enabled = _state == LC1100ModuleState.Error;
                };
                ContextMenu.Collapse += (e, s) => _isContextMenuExpanded = false;
                // get module state                
                ShowModuleState();
            }
        }

        /// <summary>
        /// Sends "CLER" to Module, not to the module picked in the drop-down.
        /// </summary>
        private void resetError_Click(object sender, EventArgs e)
        {
            if (DeviceDriver == null || Module == null)
            {
                return;
            }
            DeviceDriver.Send(Module, "CLER");
        }
        #endregion


        #region public interfaces 

        /// <summary>
        /// The background color of the text element. This will also update the color of the drop down arrow
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // Text color and arrow color are recomputed on every background change, so they
                // always contrast with the current state color.
                base.BackColor = value;
                ForeColor = GetTextColor();
                SetDropDownColor(ForeColor);
            }
        }
        #endregion

        #region private interfaces
        /// <summary>
        /// Computes perceived brightness with the BT.601 weights 0.299, 0.587 and 0.114, and uses
        /// black text when 255 minus brightness is below 105, i.e. brightness above 150. Yellow
        /// gives 226, so black. Lime gives 149.685, rounded to 150, so white. Red gives 76, so
        /// white.
        /// </summary>
        private Color GetTextColor()
        {
            int threshold = 105;
            int bgDelta = Convert.ToInt32((BackColor.R * 0.299) + (BackColor.G * 0.587) + (BackColor.B * 0.114));
            return (255 - bgDelta < threshold) ? Color.Black : Color.White;
        }
        #endregion

        public void ApplyVisualStyle(Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches from the driver so it stops calling into this control after disposal.
            if (disposing && _devDrv != null)
            {
                _devDrv.DataReceived -= _devDrv_DataReceived;
                _devDrv.StateChanged -= _devDrv_StateChanged;
            }
            if (disposing && components != null)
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
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
