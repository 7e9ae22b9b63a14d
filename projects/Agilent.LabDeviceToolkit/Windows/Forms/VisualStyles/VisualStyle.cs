using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;


namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    /// <summary>
    /// Represents the styles that define the look of the application.
    /// </summary>
    public class LdtVisualStyle
    {
        /// <summary>
        /// False by default, so a new style raises no StyleChanged until EventsEnabled is set to
        /// true.
        /// </summary>
        private bool _enableEvents;
        private string _name;
        private MenuStyle _menuStyle;
        private HeaderStyle _headerStyle;
        private GlobalStyle _globalStyle;
        private AutomationTreeStyle _treeStyle;
        private TestLoadingScreenStyle _loadingStyle;
        private TestResultStyle _testResultStyle;
        private SignalPlotStyle _signalPlotStyle;
        private ProcedureViewStyle _procedureViewStyle;
        private NamedValueViewStyle _namedValueViewStyle;
        private ModuleGridStyle _moduleGridStyle;
        private StatusBarStyle _statusBarStyle;

        /// <summary>
        /// Initializes a new instance of the <see cref="LdtVisualStyle"/> class.
        /// </summary>
        public LdtVisualStyle()
        {
            // Every component is created once here and never replaced, because the properties have
            // no setters. This keeps the subscriptions that EventsEnabled attaches pointing at the
            // live instances.
            _menuStyle = new MenuStyle();
            _headerStyle = new HeaderStyle();
            _globalStyle = new GlobalStyle();
            _treeStyle = new AutomationTreeStyle();
            _loadingStyle = new TestLoadingScreenStyle();
            _testResultStyle = new TestResultStyle();
            _signalPlotStyle = new SignalPlotStyle();
            _procedureViewStyle = new ProcedureViewStyle();
            _namedValueViewStyle = new NamedValueViewStyle();
            _moduleGridStyle = new ModuleGridStyle();
            _statusBarStyle = new StatusBarStyle();
        }

        /// <summary>
        /// Disables events when this instance is finalized.
        /// </summary>
        ~LdtVisualStyle()
        {
            // Setting this to false detaches ComponentStyleChanged from every component if it was
            // attached.
            EventsEnabled = false;
        }

        #region Events

        /// <summary>
        /// Occurs when a property value of any part of the visual style has changed.
        /// </summary>
        public event EventHandler<StyleChangedEventArgs> StyleChanged;

        /// <summary>
        /// Re-raises a component's event with this style as the sender. The args, including the
        /// property list and component, pass through unchanged.
        /// </summary>
        private void ComponentStyleChanged(object sender, StyleChangedEventArgs e)
        {
            // Both checks are needed: the flag can be false while component subscriptions remain,
            // and raising with no subscribers would throw.
            if (_enableEvents && this.StyleChanged != null)
            {
                this.StyleChanged(this, e);
            }
        }

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating if style changes should raise the 
        /// <see cref="StyleChanged"/> event.
        /// </summary>
        public bool EventsEnabled
        {
            get { return _enableEvents; }
            set
            {
                // Detach before changing the flag, so setting true twice leaves one subscription
                // per component, not two, and setting false removes them all.
                if (_enableEvents == true)
                {
                    _menuStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _headerStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _globalStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _treeStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _loadingStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _testResultStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _signalPlotStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _procedureViewStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _namedValueViewStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _moduleGridStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _statusBarStyle.StyleChanged -= new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                }

                _enableEvents = value;

                // Attach only after the flag is true, so a change raised during attachment is
                // forwarded.
                if (_enableEvents == true)
                {
                    _menuStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _headerStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _globalStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _treeStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _loadingStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _testResultStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _signalPlotStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _procedureViewStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _namedValueViewStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _moduleGridStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                    _statusBarStyle.StyleChanged += new EventHandler<StyleChangedEventArgs>(ComponentStyleChanged);
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of this visual style.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Gets the visual style information for the application menu bar.
        /// </summary>
        public MenuStyle Menu
        {
            get { return _menuStyle; }
        }

        /// <summary>
        /// Gets the visual style settings for the application header bar.
        /// </summary>
        public HeaderStyle Header
        {
            get { return _headerStyle; }
        }

        /// <summary>
        /// Gets the global visual style settings for the application.
        /// </summary>
        public GlobalStyle Global
        {
            get { return _globalStyle; }
        }

        /// <summary>
        /// Gets the visual style settings for the automation tree.
        /// </summary>
        public AutomationTreeStyle AutomationTree
        {
            get { return _treeStyle; }
        }

        /// <summary>
        /// Gets the visual style settings for the test loading screen.
        /// </summary>
        public TestLoadingScreenStyle TestLoadingScreen
        {
            get { return _loadingStyle; }
        }

        /// <summary>
        /// Gets the visual style settings for the test result view.
        /// </summary>
        public TestResultStyle TestResult
        {
            get { return _testResultStyle; }
        }

        /// <summary>
        /// Gets the visual style settings for the module grid.
        /// </summary>
        public ModuleGridStyle ModuleGrid
        {
            get { return _moduleGridStyle; }
        }

        /// <summary>
        /// Gets the visual style settings for the status bar.
        /// </summary>
        public StatusBarStyle StatusBar
        {
            get { return _statusBarStyle; }
        }

        #endregion Properties

        #region ApplyVisualStyle overrides

        /// <summary>
        /// Applies the visual style to the given control.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <param name="recursive">if set to <c>true</c> apply style to child controls of the specified control.</param>
        public void ApplyVisualStyle(Control control, bool recursive)
        {
            // Non-descending variant: it never registers Disposed or ControlAdded, so controls
            // added later are not styled by it.
            if (control.Controls == null) return;

            foreach (Control child in control.Controls)
            {
                // A control that implements ILdtVisualStyleSupport styles itself; nothing here
                // touches its colours.
                ILdtVisualStyleSupport styleControl = child as ILdtVisualStyleSupport;
                if (styleControl != null)
                {
                    styleControl.ApplyVisualStyle(this);
                }

                // Recursion stops at self-styling controls, which are expected to handle their own
                // children.
                if (styleControl == null && child.Controls.Count > 0 && recursive)
                {
                    this.ApplyVisualStyle(child, recursive);
                }
            }
        }
        /// <summary>
        /// Applies the visual style to the given label.
        /// </summary>
        /// <param name="label">The label.</param>
        public void ApplyVisualStyle(Label label)
        {
            if (label != null)
            {
                // Labels take the global colours, not the TextBox colours used by the input
                // controls below.
                label.BackColor = _globalStyle.BackColor;
                label.ForeColor = _globalStyle.ForeColor;
            }
        }

        /// <summary>
        /// Applies the visual style to the given button.
        /// </summary>
        /// <param name="button">The button.</param>
        public void ApplyVisualStyle(Button button)
        {
            if (button != null)
            {
                button.ForeColor = _globalStyle.Button.ForeColor;
                button.BackColor = _globalStyle.Button.BackColor;
                button.FlatStyle = _globalStyle.Button.FlatStyle;
                // The button colours come from Button settings, and CheckBox buttons below use the
                // same settings.
                button.UseVisualStyleBackColor = _globalStyle.Button.UseSystemVisualStyleBackColor;
            }
        }

        /// <summary>
        /// Applies the visual style to the given GroupBox.
        /// </summary>
        /// <param name="groupBox">The GroupBox.</param>
		public void ApplyVisualStyle(GroupBox groupBox)
		{
            if (groupBox != null)
            {
                groupBox.ForeColor = _globalStyle.ForeColor;
                groupBox.BackColor = _globalStyle.BackColor;
            }
		}

        /// <summary>
        /// Applies the visual style to the given DataGridView.
        /// </summary>
        /// <param name="dataGridView"> The DataGridView.</param>
        public void ApplyVisualStyle(DataGridView dataGridView)
        {
            if (dataGridView != null)
            {
                // Remove before adding so that repeated applies leave one CellPainting handler.
                // Removal matches by target and method, so it finds the earlier handler only if
                // Grid returns the same object.
                dataGridView.CellPainting -= new DataGridViewCellPaintingEventHandler(_globalStyle.Grid.dataGridView_CellPainting);

                dataGridView.BackgroundColor = _globalStyle.Grid.BackColor;
                dataGridView.ForeColor = _globalStyle.ForeColor;
                dataGridView.DefaultCellStyle.BackColor = _globalStyle.Grid.CellBackColor;
                dataGridView.DefaultCellStyle.ForeColor = _globalStyle.Grid.CellForeColor;
                dataGridView.DefaultCellStyle.Font = _globalStyle.Grid.Font;
                dataGridView.DefaultCellStyle.SelectionBackColor = _globalStyle.Grid.SelectionBackColor;
                dataGridView.DefaultCellStyle.SelectionForeColor = _globalStyle.Grid.SelectionForeColor;
                dataGridView.GridColor = _globalStyle.Grid.GridColor;
                // When header visual styles are enabled, the system theme draws the headers, and
                // the header colours set below may not show.
                dataGridView.EnableHeadersVisualStyles = _globalStyle.Grid.EnableHeadersVisualStyles;
                dataGridView.ColumnHeadersDefaultCellStyle.ForeColor = _globalStyle.Grid.HeaderForeColor;
                dataGridView.ColumnHeadersDefaultCellStyle.Font = _globalStyle.Grid.HeaderFont;

                dataGridView.CellPainting += new DataGridViewCellPaintingEventHandler(_globalStyle.Grid.dataGridView_CellPainting);
                // Forces a repaint so the new colours show without waiting for the next
                // invalidation.
                dataGridView.Refresh();
            }
        }
        /// <summary>
        /// Removes event handlers from DataGridView.  This is used when switching themes to prevent
        /// handlers from being added twice.
        /// </summary>
        /// <param name="dataGridView"> The DataGridView.</param>
        private void RemoveEventHandlers(DataGridView dataGridView)
        {
            if (dataGridView != null)
            {
                dataGridView.CellPainting -= new DataGridViewCellPaintingEventHandler(_globalStyle.Grid.dataGridView_CellPainting);
            }
        }

        /// <summary>
        /// Removes event handlers from ListView.  This is used when switching themes to prevent
        /// handlers from being added twice.
        /// </summary>
        /// <param name="listView"> The ListView.</param>
        private void RemoveEventHandlers(ListView listView)
        {
            if (listView != null)
            {
                listView.DrawColumnHeader -= new DrawListViewColumnHeaderEventHandler(_globalStyle.Grid.listView_DrawColumnHeader);
                listView.DrawItem -= new DrawListViewItemEventHandler(_globalStyle.Grid.listView_DrawItem);
                listView.DrawSubItem -= new DrawListViewSubItemEventHandler(_globalStyle.Grid.listView_DrawSubItem);
            }
        }

        /// <summary>
        /// Applies the visual style to the given trackBar.
        /// </summary>
        /// <param name="trackBar">The trackBar.</param>
		public void ApplyVisualStyle(TrackBar trackBar)
		{
            if (trackBar != null)
            {
                trackBar.BackColor = _globalStyle.BackColor;
            }
		}

        /// <summary>
        /// Applies the visual style to the given toolStrip.
        /// </summary>
        /// <param name="toolStrip">The toolStrip.</param>
        public void ApplyVisualStyle(ToolStrip toolStrip)
        {
            if (toolStrip != null)
            {
                toolStrip.RenderMode = _globalStyle.ToolStrip.RenderMode;
                toolStrip.Renderer = _globalStyle.ToolStrip.Renderer;
                toolStrip.GripStyle = _globalStyle.ToolStrip.GripStyle;
            }
        }

        /// <summary>
        /// Applies the visual style to the given textBox.
        /// </summary>
        /// <param name="textBox">The textBox.</param>
		public void ApplyVisualStyle(TextBox textBox)
		{
            if (textBox != null)
            {
                // Transparent is treated as "keep the control's own back colour" rather than
                // assigned.
                if (_globalStyle.TextBox.BackColor != Color.Transparent)
                {
                    textBox.BackColor = _globalStyle.TextBox.BackColor;
                }

                textBox.ForeColor = _globalStyle.TextBox.ForeColor;
                textBox.Font = _globalStyle.TextBox.Font;
            }
		}

        /// <summary>
        /// Applies the visual style to the given listBox.
        /// </summary>
        /// <param name="listBox">The listBox.</param>
        public void ApplyVisualStyle(ListBox listBox)
        {
            if (listBox != null)
            {
                if (_globalStyle.TextBox.BackColor != Color.Transparent)
                {
                    listBox.BackColor = _globalStyle.TextBox.BackColor;
                }

                listBox.ForeColor = _globalStyle.TextBox.ForeColor;
                listBox.Font = _globalStyle.TextBox.Font;
            }
        }

        /// <summary>
        /// Applies the visual style to the given ListView.
        /// </summary>
        /// <param name="listView"> The ListView.</param>
        public void ApplyVisualStyle(ListView listView)
        {
            // Only list views that are not yet owner-drawn are styled. After the first apply
            // OwnerDraw is true, so later applies, such as after a theme switch, leave this list
            // view's colours and handlers unchanged. List views the caller already made
            // owner-drawn are never touched.
            if (listView != null && !listView.OwnerDraw)
            {
                if (_globalStyle.TextBox.BackColor != Color.Transparent)
                {
                    listView.BackColor = _globalStyle.TextBox.BackColor;
                }

                listView.ForeColor = _globalStyle.TextBox.ForeColor;
                listView.Font = _globalStyle.TextBox.Font;
                // OwnerDraw must be true, or the Draw events attached below are never raised.
                listView.OwnerDraw = true;

                listView.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(_globalStyle.Grid.listView_DrawColumnHeader);
                listView.DrawItem += new DrawListViewItemEventHandler(_globalStyle.Grid.listView_DrawItem);
                listView.DrawSubItem += new DrawListViewSubItemEventHandler(_globalStyle.Grid.listView_DrawSubItem);
            }
        }

        /// <summary>
        /// Applies the visual style to the given comboBox.
        /// </summary>
        /// <param name="comboBox">The comboBox.</param>
        public void ApplyVisualStyle(ComboBox comboBox)
        {
            if (comboBox != null)
            {
                if (_globalStyle.TextBox.BackColor != Color.Transparent)
                {
                    comboBox.BackColor = _globalStyle.TextBox.BackColor;
                }

                comboBox.ForeColor = _globalStyle.TextBox.ForeColor;
                comboBox.Font = _globalStyle.TextBox.Font;

                // KeepFlatStyle lets a theme change colours and font while leaving each combo
                // box's own FlatStyle.
                if (!_globalStyle.ComboBox.KeepFlatStyle)
                {
                    comboBox.FlatStyle = _globalStyle.ComboBox.FlatStyle;
                }
            }
        }

        /// <summary>
        /// Applies the visual style to the given checkBox.
        /// </summary>
        /// <param name="checkBox">The checkBox.</param>
        public void ApplyVisualStyle(CheckBox checkBox)
        {
            if (checkBox != null)
            {
                // Check boxes shown as buttons get the button settings so they match real buttons;
                // normal check boxes get the global colours.
                if (checkBox.Appearance == System.Windows.Forms.Appearance.Button)
                {
                    checkBox.ForeColor = _globalStyle.Button.ForeColor;
                    checkBox.BackColor = _globalStyle.Button.BackColor;
                    checkBox.FlatStyle = _globalStyle.Button.FlatStyle;
                    checkBox.UseVisualStyleBackColor = _globalStyle.Button.UseSystemVisualStyleBackColor;
                }
                else
                {
                    checkBox.ForeColor = _globalStyle.ForeColor;
                    checkBox.BackColor = _globalStyle.BackColor;
                }
            }
        }

        /// <summary>
        /// Applies the visual style to the given control, including all child controls of the specified
        /// control and any future child control added to the control.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        public void ApplyVisualStyle(Control parentControl)
        {
            ApplyVisualStyle(parentControl, null);
        }

        /// <summary>
        /// As above, but when addedControl is given only that child of parentControl is styled.
        /// </summary>
        private void ApplyVisualStyle(Control parentControl, Control addedControl)
        {
            if (parentControl != null)
            {
                // Marshals to the control's UI thread and restarts there, because the property
                // writes below must run on that thread.
                if (parentControl.InvokeRequired)
                {
                    parentControl.Invoke(new Action<Control, Control>(this.ApplyVisualStyle), parentControl, addedControl);
                    return;
                }

                foreach (Control child in addedControl != null ? new Control[] { addedControl } : (System.Collections.IEnumerable)parentControl.Controls)
                {
                    ILdtVisualStyleSupport styleControl = child as ILdtVisualStyleSupport;
                    if (styleControl == null)
                    {
                        // This is set inside the child loop, so a Form or UserControl is
                        // recoloured only when it has at least one child that is not self-styling.
                        // It is not recoloured when it has no children.
                        if (parentControl is System.Windows.Forms.Form || parentControl is System.Windows.Forms.UserControl)
                        {
                            parentControl.BackColor = this.Global.BackColor;
                        }
                        // A failure styling one child is swallowed, and the loop goes on to the
                        // recursive call for that child.
                        try
                        {
                            // Apply the visual style for special controls that otherwise wouldn't take visual style
                            DataGridView dataGridView = child as DataGridView;
                            if (dataGridView != null)
                            {
                                ApplyVisualStyle(dataGridView);
                                // Each continue skips the recursive call at the end, so children
                                // of these controls get no styling here. A GroupBox recurses into
                                // its children itself before its continue.
                                continue;
                            }

                            TrackBar trackBar = child as TrackBar;
                            if (trackBar != null)
                            {
                                ApplyVisualStyle(trackBar);
                                continue;
                            }

                            Button button = child as Button;
                            if (button != null)
                            {
                                ApplyVisualStyle(button);
                                continue;
                            }

                            GroupBox groupBox = child as GroupBox;
                            if (groupBox != null)
                            {
                                ApplyVisualStyle(groupBox);
                                this.ApplyVisualStyle(child);
                                continue;
                            }

                            TextBox textBox = child as TextBox;
                            if (textBox != null)
                            {
                                ApplyVisualStyle(textBox);
                                continue;
                            }

                            ListBox listBox = child as ListBox;
                            if (listBox != null)
                            {
                                ApplyVisualStyle(listBox);
                                continue;
                            }

                            ListView listView = child as ListView;
                            if (listView != null)
                            {
                                ApplyVisualStyle(listView);
                                continue;
                            }

                            ComboBox comboBox = child as ComboBox;
                            if (comboBox != null)
                            {
                                ApplyVisualStyle(comboBox);
                                continue;
                            }

                            CheckBox checkBox = child as CheckBox;
                            if (checkBox != null)
                            {
                                ApplyVisualStyle(checkBox);
                                continue;
                            }

                            Label label = child as Label;
                            if (label != null)
                            {
                                ApplyVisualStyle(label);
                                continue;
                            }

                            // ToolStrip has no continue, so after styling it falls through to the
                            // recursive call like any other unrecognised control.
                            ToolStrip toolStrip = child as ToolStrip;
                            if (toolStrip != null)
                            {
                                try
                                {
                                    ApplyVisualStyle(toolStrip);
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                        }
                        // The recursion also registers Disposed and ControlAdded on the child, so
                        // every container below the parent gets styled when controls are added to
                        // it later.
                        this.ApplyVisualStyle(child);
                    }

                    // For a self-styling child, its descendants are handled by the non-descending
                    // overload. No Disposed or ControlAdded handlers are registered below it.
                    if (styleControl != null)
                    {
                        styleControl.ApplyVisualStyle(this);
                        this.ApplyVisualStyle(child, true);
                    }
                }

                // Register for dispose of control or parent control to prevent event handling memory leaks
                parentControl.Disposed -= new EventHandler(control_Disposed);
                parentControl.Disposed += new EventHandler(control_Disposed);

                // Register child control added to control to style the child control dynamically
                parentControl.ControlAdded -= new ControlEventHandler(control_ControlAdded);
                parentControl.ControlAdded += new ControlEventHandler(control_ControlAdded);
            }
        }

        /// <summary>
        /// Removes event handlers from all child controls of the given control.
        /// </summary>
        /// <param name="parentControl">The parent control.</param>
        private void RemoveEventHandlers(Control parentControl)
        {
            if (parentControl != null)
            {
                if (parentControl.InvokeRequired)
                {
                    // The delegate type is shared with ApplyVisualStyle only because the
                    // signatures match.
                    parentControl.Invoke(new ApplyVisualStyleDelegate(this.RemoveEventHandlers), parentControl);
                    return;
                }

                foreach (Control child in parentControl.Controls)
                {
                    // Self-styling controls are skipped, mirroring ApplyVisualStyle, which never
                    // attached handlers to them.
                    if (!(child is ILdtVisualStyleSupport))
                    {
                        try
                        {
                            // Remove event handlers of special controls that otherwise couldn't take visual style
                            RemoveEventHandlers(child as DataGridView);
                            RemoveEventHandlers(child as ListView);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Disposed event of a styled control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void control_Disposed(object sender, EventArgs e)
        {
            try
            {
                // Disposing any one registered control turns off StyleChanged forwarding for the
                // whole style, not just for that control.
                if (this.EventsEnabled) { this.EventsEnabled = false; }

                Control control = sender as Control;
                // BeginInvoke needs a handle. If the handle is gone, the handlers stay attached.
                if (control != null && control.IsHandleCreated)
                {
                    control.BeginInvoke((MethodInvoker)delegate()
                    {
                        RemoveEventHandlers(control);
                        control.Disposed -= new EventHandler(control_Disposed);
                        control.ControlAdded -= new ControlEventHandler(control_ControlAdded);
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles the ControlAdded event of a styled control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.ControlEventArgs"/> instance containing the event data.</param>
        void control_ControlAdded(object sender, ControlEventArgs e)
        {
            try
            {
                if (e.Control != null)
                {
                    // A handle is created so the styling can be posted with BeginInvoke. Posting
                    // runs it after the add has finished rather than inside the ControlAdded
                    // callback.
                    if (!e.Control.IsHandleCreated) { e.Control.CreateControl(); }
                    if (e.Control.IsHandleCreated)
                    {
                        e.Control.BeginInvoke((MethodInvoker)delegate()
                        {
                            // Styled as a child of its parent, so the new control itself, its own
                            // children and later additions are covered, and its siblings are left.
                            ApplyVisualStyle(sender as Control, e.Control);
                        });
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A delegate for applying the visual style.
        /// </summary>
        /// <param name="parentControl">Parent Control</param>
        public delegate void ApplyVisualStyleDelegate(Control parentControl);

        #endregion ApplyVisualStyle overrides
    }

    /// <summary>
    /// Provides information about the LdtStyleChanged event.
    /// </summary>
    public class StyleChangedEventArgs : EventArgs
    {
        private LdtStyleComponent _styleComponent;
        /// <summary>
        /// Default for the parameterless constructor, so PropertyNames and PropertyNameList work
        /// without a list.
        /// </summary>
        private string _propertyNames = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="StyleChangedEventArgs"/> class.
        /// </summary>
        public StyleChangedEventArgs()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="StyleChangedEventArgs"/> class.
        /// </summary>
        /// <param name="propertyNames">Comma-separated list of names of properties that have changed.</param>
        public StyleChangedEventArgs(string propertyNames)
            : this(propertyNames, null)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="StyleChangedEventArgs"/> class.
        /// </summary>
        /// <param name="propertyNames">List of names of properties that have changed.</param>
        /// <param name="styleComponent">The style component that has changed.</param>
        public StyleChangedEventArgs(string propertyNames, LdtStyleComponent styleComponent)
        {
            _propertyNames = propertyNames;
            _styleComponent = styleComponent;
        }
        /// <summary>
        /// Gets the comma-separated list of names of properties that have changed.
        /// </summary>
        /// <value>The property names.</value>
        public string PropertyNames
        {
            get { return _propertyNames; }
        }

        /// <summary>
        /// Gets a list containing the names of properties that have changed.
        /// </summary>
        /// <value>The property name list.</value>
        public List<string> PropertyNameList
        {
            // Spaces are removed before splitting, so "ForeColor, Font" gives ["ForeColor",
            // "Font"]. An empty string gives one empty entry, and a null list passed to the
            // constructor makes this throw.
            get { return new List<string>(_propertyNames.Replace(" ", "").Split(',')); }
        }

        /// <summary>
        /// Gets the style component that is reporting that has changed.
        /// </summary>
        /// <value>The style component.</value>
        public LdtStyleComponent StyleComponent
        {
            get { return _styleComponent; }
        }
    }

    internal class User32
    {
        [DllImport("user32")]
        public static extern IntPtr GetDC(IntPtr hwnd);
        [DllImport("user32")]
        public static extern IntPtr ReleaseDC(IntPtr hwnd, IntPtr hdc);
        [DllImport("user32")]
        public static extern IntPtr SendMessage(IntPtr handle, int messg, int wparam, int lparam);
        /// <summary>
        /// Reading Handle creates the list view's handle if it does not exist yet.
        /// </summary>
        public static IntPtr GetHeaderControl(ListView list)
        {
            return SendMessage(list.Handle, 0x1000 + 31, 0, 0);
        }
    }
}
