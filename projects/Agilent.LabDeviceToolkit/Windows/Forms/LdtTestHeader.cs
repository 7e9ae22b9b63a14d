using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AGT = Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Globalization;


namespace Agilent.LabDeviceToolkit.Windows.Forms {

    // This design ties the LdtTestHeader and the LdtTestDefinition control together and
    // it information flow is unidirectional from LdtTestDefinition to LdtTestHeader.
    // Namely, the LdtTestWindow will alert the LdtTestHeader anytime the status, times or
    // test information has changed but the LdtTestHeader would never alert the LdtTestWindow
    // To make this effective, The LdtTestHeader needs a persistent link with the TESTRESULT instance
    // via its Initialize(...) method.
    // If there is a need for end-user calling into the LdtTestHeader directly, we are
    // providing several public methods that users will be able to call into directly.

    public class LdtTestHeader : Control, IResultObserver, ILdtVisualStyleSupport {

        private LdtVisualStyle _visualStyle;
        private int _keyWidth;
        private int _spacerWidth;
        private int _verticalSpacerHeight;
        private Padding _itemPadding;
        private int _itemDefaultHeight;
        private Color _itemKeyForeColor;
        private Color _itemDefaultValueForeColor;
        private ContentAlignment _keyTextAlignment;
        private ContentAlignment _valueTextAlignment;
        private ITextRenderer _textRenderer;
        private IBackgroundRenderer _backgroundRenderer;

        private Dictionary<LdtTestHeaderItemType, LdtKeyValueLabel> _systemItems;
        private Dictionary<LdtTestHeaderItemType, float> _scaleFactors;
        private Dictionary<string, LdtKeyValueLabel> _userItems;
        private TestStatusColorCollection _statusColors;
        private TESTRESULT _testResults;

        /// <summary>
        /// The designer-built columns must exist before ApplyVisualStyle runs, because it clears
        /// and refills them with the default item layout.
        /// </summary>
        public LdtTestHeader() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            _systemItems = new Dictionary<LdtTestHeaderItemType, LdtKeyValueLabel>();
            _scaleFactors = new Dictionary<LdtTestHeaderItemType, float>();
            _userItems = new Dictionary<string, LdtKeyValueLabel>();
            // Statuses with no colour set show in the system control text colour.
            _statusColors = new TestStatusColorCollection(SystemColors.ControlText);

            // Sets the layout fields and builds the default items: Name and Status on the left,
            // ApproximateTime on the right.
            ApplyVisualStyle(LdtClassicVisualStyleFactory.Create());

            DoubleBuffered = true;
            PaddingChanged += LdtTestHeader_PaddingChanged;
        }

        /// <summary>
        /// Splits the header padding between the two columns, so only the outer edges are padded
        /// and the columns meet with no gap between them.
        /// </summary>
        private void LdtTestHeader_PaddingChanged(object sender, EventArgs e) {
            uxColumnLeft.Padding = new Padding(Padding.Left, Padding.Top, 0, Padding.Bottom);
            uxColumnRight.Padding = new Padding(0, Padding.Top, Padding.Right, Padding.Bottom);
        }

        /// <summary>
        /// The AutoSize property is not used in LdtTestHeader.
        /// </summary>
        [Browsable(false), 
        EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AutoSize {
            // Always reports false, and the setter ignores its value.
            get { return false; }
            set {
                // do nothing.
            }
        }

        ///<summary>
        /// The ForeColor property is not applicable to LdtTestHeader.
        ///</summary>
        /// <remarks>
        /// The color for each element of LdtTestHeader is not configurable via the ForeColor property.
        /// </remarks>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public new Color ForeColor {
            // Item colours come from ItemKeyForeColor, ItemDefaultValueForeColor and
            // StatusValueForeColors, so this always returns Transparent and ignores any value set.
            get {
                // do nothing
                return Color.Transparent;
            }
            set {
                // do nothing
            }
        }

        ///<summary>
        /// Test is not applicable to LdtTestHeader.
        ///</summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public new string Text {
            // Always returns the literal "Text", and the setter ignores its value.
            get {
                // do nothing
                return "Text";
            }
            set {
                // do nothing
            }
        }

        ///<summary>
        /// Font of the LdtTestHeader.
        ///</summary>
        [Browsable(true)]
        [Category("Appearance")]
        public override Font Font {
            get {
                return base.Font;
            }
            // The new font goes to both the key and the value font of every item through the
            // matching "Font" property name. Items that have no public writable "Font" property
            // are skipped.
            set {
                base.Font = value;
                ApplyPropertyChangeToAll("Font", value);
            }
        }

        /// <summary>
        /// Sets and gets the key width of the LdtTestHeader.
        /// </summary>
        /// <remarks>
        /// The default key width setting is 50.
        /// </remarks>
        [Browsable(true)]
        [Category("Layout")]
        [DefaultValue(50)]
        public int ItemKeyWidth {
            get {
                return _keyWidth;
            }
            // Negative widths throw. A value equal to the current one returns before the check, so
            // it never throws.
            set {
                if(_keyWidth == value) {
                    return;
                }

                if(value < 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                _keyWidth = value;
                // The change only reaches an item if it has a public writable property with this
                // exact name.
                ApplyPropertyChangeToAll("KeyWidth", value);
            }
        }
        
        /// <summary>
        /// Sets and gets the width between the key and value parts.
        /// </summary>
        /// <remarks>
        /// The default horizontal spacer width is 2.
        /// </remarks>
        [Browsable(true)]
        [Category("Layout")]
        [DefaultValue(2)]
        public int ItemSpacerWidth {
            get {
                return _spacerWidth;
            }
            set {
                if(_spacerWidth == value) {
                    return;
                }

                if(value < 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                _spacerWidth = value;
                ApplyPropertyChangeToAll("SpacerWidth", value);
            }
        }

        /// <summary>
        /// Sets and gets the height of the vertical spacer at the bottom of an individual test header item.
        /// </summary>
        /// <remarks>
        /// The default vertical spacer height is 4.  In addition the default height of the
        /// individual test header item is 22.  Thus the default height displayed for an individual test header item
        /// is 26.
        /// </remarks>
        [Browsable(true)]
        [Category("Layout")]
        [DefaultValue(4)]
        public int VerticalSpacerHeight {
            get {
                return _verticalSpacerHeight;
            }
            set {
                if(_verticalSpacerHeight == value) {
                    return;
                }

                if(value < 0) {
                    throw new ArgumentOutOfRangeException("value");
                }
                _verticalSpacerHeight = value;

                // The spacer is applied as each item's bottom margin. With the defaults, 22 + 4
                // gives 26 pixels per row.
                ApplyPropertyChangeToAll("Margin", new Padding(0, 0, 0, value));
            }
        }

        /// <summary>
        /// Sets and gets the padding at each individual test header item.
        /// </summary>
        /// <remarks>
        /// The default item padding is zero.
        /// </remarks>
        [Browsable(true)]
        [Category("Layout")]
        public Padding ItemPadding {
            get {
                return _itemPadding;
            }
            set {
                if(_itemPadding == value) {
                    return;
                }
                _itemPadding = value;
                ApplyPropertyChangeToAll("Padding", value);
            }
        }

        /// <summary>
        /// Sets and gets the default height of the control.
        /// </summary>
        /// <remarks>
        /// The default control height is 22.
        /// </remarks>
        [Browsable(true)]
        [Category("Layout")]
        [DefaultValue(22)]
        public int ItemDefaultHeight {
            get {
                return _itemDefaultHeight;
            }
            // The check tests the incoming value. This height is only read
            // when items are built, so it does not resize items that already exist.
            set {
                if(value < 1)
                    throw new ArgumentOutOfRangeException("value");
                _itemDefaultHeight = value;
            }
        }

        /// <summary>
        /// Sets and gets the alignment of the key text.
        /// </summary>
        /// <remarks>
        /// The default key text aligment is MiddleRight.
        /// </remarks>
        [Browsable(true)]
        [Category("Appearance")]
        public ContentAlignment ItemKeyTextAlignment {
            get {
                return _keyTextAlignment;
            }
            set {
                if(_keyTextAlignment == value)
                    return;

                _keyTextAlignment = value;
                ApplyPropertyChangeToAll("KeyTextAlignment", value);
            }
        }

        /// <summary>
        /// Sets and gets the alignmnet of the value text.
        /// </summary>
        /// <remarks>
        /// The default value text alignment is MiddleLeft.
        /// </remarks>
        [Browsable(true)]
        [Category("Appearance")]
        public ContentAlignment ItemValueTextAlignment {
            get {
                return _valueTextAlignment;
            }
            set {
                if(_valueTextAlignment == value)
                    return;
                _valueTextAlignment = value;
                ApplyPropertyChangeToAll("ValueTextAlignment", value);
            }
        }

        /// <summary>
        /// Sets and gets the background renderer of the LdtTestHeader.
        /// </summary>
        [Browsable(false)]
        public IBackgroundRenderer BackgroundRenderer {
            get {
                return _backgroundRenderer;
            }
            // Null is rejected because OnPaintBackground calls the renderer with no null check.
            set {
                if(value == null)
                    throw new ArgumentNullException("value");
                _backgroundRenderer = value;
                // Only this control paints the background, so a repaint is enough and the items
                // are left alone.
                Invalidate();
            }
        }

        /// <summary>
        /// Sets and gets the text render of the LdtTestHeader.
        /// </summary>
        [Browsable(false)]
        public ITextRenderer TextRenderer {
            get {
                return _textRenderer;
            }
            set {
                if(value == null)
                    throw new ArgumentNullException("value");
                _textRenderer = value;
                // The setter forwards the renderer to every existing item, so both columns update
                // at once.
                ApplyPropertyChangeToAll("TextRenderer", value);
            }
        }

        /// <summary>
        /// Sets and gets the key.ForeColor property for all the test header info.
        /// </summary>
        /// <remarks>
        /// The Key.ForeColor will affect the coloring of the labels on the left side while the ValueForeColor deals
        /// with the labels on the right of the test info.
        /// </remarks>
        [Browsable(true)]
        [Category("Appearance")]
        public Color ItemKeyForeColor {
            get {
                return _itemKeyForeColor;
            }
            set {
                if(_itemKeyForeColor == value)
                    return;
                _itemKeyForeColor = value;
                ApplyPropertyChangeToAll("KeyForeColor", _itemKeyForeColor);
            }
        }

        /// <summary>
        /// Sets and gets the fore color of the test header item value.
        /// </summary>
        /// <remarks>
        /// The setter only changes the default value fore color not other items that was already created.
        /// </remarks>
        [Browsable(true)]
        [Category("Appearance")]
        public Color ItemDefaultValueForeColor {
            get {
                return _itemDefaultValueForeColor;
            }
            // Only read in InitializeSystemItems, so it affects items built after the change. The
            // status item's colour is replaced from StatusValueForeColors on every SetTestStatus.
            set {
                _itemDefaultValueForeColor = value;
            }
        }

        /// <summary>
        /// Sets and gets the test status color collection.
        /// </summary>
        /// <remarks>
        /// This property is not localizable.
        /// </remarks>
        [Browsable(false)]
        public TestStatusColorCollection StatusValueForeColors {
            // Returns the live collection, so edits made through it apply on the next status
            // change.
            get {
                return _statusColors;
            }
        }

        /// <summary>
        /// Sets the named public property by reflection on every control in both columns. Controls
        /// without a writable property of that name are skipped silently.
        /// </summary>
        private void ApplyPropertyChangeToAll(string propertyName, object propertyValue) {
            // For the LdtKeyValuePair controls in the columnLeft
            foreach(Control c in uxColumnLeft.Controls) {
                PropertyInfo pi = c.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
                if(pi != null && pi.CanWrite)
                    pi.SetValue(c, propertyValue, null);
            }

            // For the LdtKeyValuePair controls in the columnRight  
            foreach(Control c in uxColumnRight.Controls) {
                PropertyInfo pi = c.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
                if(pi != null && pi.CanWrite)
                    pi.SetValue(c, propertyValue, null);
            }
        }
        
        /// <summary>
        /// Initializes the LdtTestHeader with the specified test and test results.
        /// </summary>
        /// <param name="test">A TEST to obtain testname, description and human readable approximation information.</param>
        /// <param name="testResults">A TESTRESULT containing test results for the LdtTestHeader to observer.</param>
        /// <remarks>
        /// Generally this method is used by the LdtTestDefinitionBrowser to initialize and synchronize the LdtTestHeader with
        /// the selected test node.
        /// </remarks>
        public void Initialize(TEST test, TESTRESULT testResults) {
            if(_testResults != null)
                _testResults.UnregisterResultObserver(this);
            _testResults = testResults;
            if(testResults != null)
                testResults.RegisterResultObserver(this);

            if(test != null) {
                SetTestApproximateTime(test.ApproximateTimeForLocalizedUI);
            }

            if(testResults != null) {
                // The last result's status is shown. With no results, or a null testResults, the
                // status shows as NotSet.
                SetTestStatus(testResults.Count() > 0? testResults.Last().TESTSTATUS : TESTSTATUS.NotSet);
            } else {
                SetTestStatus(TESTSTATUS.NotSet);
            }
        }

        /// <summary>
        /// Validates the combined layout before anything is cleared, so an invalid layout throws
        /// and leaves the current items in place.
        /// </summary>
        private void SetSystemItemPositions(LdtTestHeaderItemType[] leftColumnItems, LdtTestHeaderItemType[] rightColumnItems) {
            if(leftColumnItems == null)
                throw new ArgumentNullException("leftColumnItems");
            if(rightColumnItems == null)
                throw new ArgumentNullException("rightColumnItems");

            #region Validation

            LdtTestHeaderItemType[] items = new LdtTestHeaderItemType[leftColumnItems.Length + rightColumnItems.Length];

            if(leftColumnItems.Length > 0)
                leftColumnItems.CopyTo(items, 0);
            if(rightColumnItems.Length > 0)
                rightColumnItems.CopyTo(items, leftColumnItems.Length);

            ValidateItems(items);

            #endregion

            // The item map is rebuilt from scratch, so item types missing from the new layout are
            // no longer updated by the setters.
            _systemItems.Clear();

            InitializeSystemItems(uxColumnLeft, leftColumnItems);
            InitializeSystemItems(uxColumnRight, rightColumnItems);
        }

        /// <summary>
        /// Rejects UserValue and any item type that appears more than once across both columns.
        /// Both cases throw InvalidConstraintException.
        /// </summary>
        private void ValidateItems(LdtTestHeaderItemType[] items) {
            // Validation rule
            // 1. No duplicate item in the entire items arrangement

            foreach(LdtTestHeaderItemType lti in items) {
                if(lti == LdtTestHeaderItemType.UserValue) {
                    throw new InvalidConstraintException();
                }
            }

            List<LdtTestHeaderItemType> itemHolder = new List<LdtTestHeaderItemType>();
            foreach(LdtTestHeaderItemType lti in items) {
                if(itemHolder.Contains(lti)) {
                    throw new InvalidConstraintException();
                } else {
                    itemHolder.Add(lti);
                }
            }
        }

        private void InitializeSystemItems(FlowLayoutPanel columnPanel, LdtTestHeaderItemType[] columnItems) {
            foreach(Control oldControl in columnPanel.Controls.Cast<Control>().ToArray()) {
                oldControl.Dispose();
            }
            columnPanel.Controls.Clear();
            // This subscribes again on every layout change. Repeated subscriptions make the resize
            // handler run once per subscription.
            columnPanel.SizeChanged += columnPanel_SizeChanged;

            foreach(LdtTestHeaderItemType lti in columnItems) {

                LdtKeyValueLabel keypairControl = new LdtKeyValueLabel();
                keypairControl.BackColor = Color.Transparent;
                // Item types with no scale factor use 1.
                keypairControl.FontScaleFactor = _scaleFactors.ContainsKey(lti) ? _scaleFactors[lti] : 1;
                keypairControl.Height = _itemDefaultHeight;
                keypairControl.KeyFont = this.Font;
                keypairControl.KeyForeColor = _itemKeyForeColor;
                keypairControl.KeyText = LdtTestHeaderItemTypeGlobaliztion.GetString(lti);
                keypairControl.KeyTextAlignment = _keyTextAlignment;
                keypairControl.KeyVisible = true;
                keypairControl.KeyWidth = _keyWidth;
                keypairControl.Margin = new Padding(0, 0, 0, _verticalSpacerHeight);
                keypairControl.Padding = _itemPadding;
                keypairControl.SpacerWidth = _spacerWidth;
                keypairControl.TextRenderer = _textRenderer;
                keypairControl.ValueFont = this.Font;
                keypairControl.ValueForeColor = _itemDefaultValueForeColor;
                keypairControl.ValueText = string.Empty;
                keypairControl.ValueTextAlignment = _valueTextAlignment;

                // The item is added to the panel before its width is set, so it takes the panel's
                // current width. Later resizes are kept in sync by columnPanel_SizeChanged.
                columnPanel.Controls.Add(keypairControl);
                keypairControl.Width = columnPanel.Width; // Sync the width(size) of the keypair control.

                if(_systemItems.ContainsKey(lti)) {
                    _systemItems[lti] = keypairControl;
                } else {
                    _systemItems.Add(lti, keypairControl);
                }

            } // End of the foreach loop.
        }

        private void columnPanel_SizeChanged(object sender, EventArgs e) {
            // Each column is a FlowLayoutPanel, which derives from Panel, so this cast succeeds
            // for the column panels.
            Panel panel = sender as Panel;
            foreach(Control control in panel.Controls) {
                control.Width = panel.Width;
            }
        }

        #region IResultObserver Implementations
        void IResultObserver.LimitAdded(object limit) {
        }

        void IResultObserver.NamedValueAdded(NAMEDVALUE namedValue) {
        }

        void IResultObserver.NamedValueChanged(NAMEDVALUE namedValue) {
        }

        void IResultObserver.SignalChanged(SIGNAL signal) {
        }

        void IResultObserver.SignalGraphScaleChanged(SIGNAL signal) {
        }

        void IResultObserver.SignalCollectionAdded(SIGNALCOLLECTION sigColl) {
        }

        void IResultObserver.SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal) {
        }

        void IResultObserver.SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal) {
        }

        void IResultObserver.SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl) {
        }

        void IResultObserver.TestEnvironmentIDChanged(string newID, string oldID) {
        }

        void IResultObserver.TablesRowAdded(TABLE table, ROW row) {
        }

        void IResultObserver.TablesCellChanged(TABLE table, ROW row, CELL cell) {
        }

        void IResultObserver.TestCommentChanged(string newComment, string oldComment) {
        }

        /// <summary>
        /// Changes the Test Approximate Time to the time label specified.
        /// </summary>
        /// <param name="newTimeLabel"></param>
        void IResultObserver.TestApproximateTimeChanged(string newTimeLabel) {
            SetTestApproximateTime(newTimeLabel);
        }

        /// <summary>
        /// Calls from other threads are marshalled to the UI thread with a blocking Invoke, and the
        /// value is then written there.
        /// </summary>
        public void SetTestApproximateTime(string newTime) {
            if(this.InvokeRequired) {
                this.Invoke(new ChangeStringDelegate(SetTestApproximateTime), newTime);
            } else {
                // The following "if condition" is necessary.
                if(_systemItems.ContainsKey(LdtTestHeaderItemType.ApproximateTime))
                    _systemItems[LdtTestHeaderItemType.ApproximateTime].ValueText = newTime;
            }
        }

        /// <summary>
        /// Synchronizes the LdtStatus control with the status of a test executed.
        /// </summary>
        /// <param name="newState">The current test status.</param>
        /// <param name="oldState">The previous test status.</param>
        void IResultObserver.TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState) {
            SetTestStatus(newState);
        }

        /// <summary>
        /// Sets the value text of the Status LdtKeyValueLabel control to the test status.
        /// </summary>
        /// <param name="status">New test status.</param>
        public void SetTestStatus(TESTSTATUS status) {
            if(this.InvokeRequired) {
                this.Invoke(new ChangeStatusDelegate(SetTestStatus), status);
            } else {
                // The following condition checking is necessary. (See the SetTestApproximateTime...)
                if(_systemItems.ContainsKey(LdtTestHeaderItemType.Status)) {
                    // Statuses without a case here show their enum name.
                    switch(status) {
                        case TESTSTATUS.AbortedbySystem:
                            _systemItems[LdtTestHeaderItemType.Status].ValueText = AGT.Strings.AbortedBySystem;
                            break;
                        case TESTSTATUS.AbortedbyUser:
                            _systemItems[LdtTestHeaderItemType.Status].ValueText = AGT.Strings.AbortedByUser;
                            break;
                        case TESTSTATUS.Done:
                            _systemItems[LdtTestHeaderItemType.Status].ValueText = AGT.Strings.Done;
                            break;
                        case TESTSTATUS.Failed:
                            _systemItems[LdtTestHeaderItemType.Status].ValueText = AGT.Strings.Failed;
                            break;
                        case TESTSTATUS.NotSet:
                            _systemItems[LdtTestHeaderItemType.Status].ValueText = AGT.Strings.NoResultsAvailable;
                            break;
                        case TESTSTATUS.Passed:
                            _systemItems[LdtTestHeaderItemType.Status].ValueText = AGT.Strings.Passed;
                            break;
                        case TESTSTATUS.Running:
                            _systemItems[LdtTestHeaderItemType.Status].ValueText = AGT.Strings.Running;
                            break;
                        default:
                            _systemItems[LdtTestHeaderItemType.Status].ValueText = status.ToString();
                            break;
                    }

                    // Statuses with no colour set fall back to the collection's default colour.
                    _systemItems[LdtTestHeaderItemType.Status].ValueForeColor = _statusColors[status];
                }
            }
        }

        /// <summary>
        /// Sets the start time of the LdtTestHeader test element.
        /// </summary>
        /// <param name="newTime"></param>
        /// <param name="oldTime"></param>
        void IResultObserver.TestStartTimeChanged(DateTime newTime, DateTime oldTime) {

            SetStartTime(newTime);
        }

        public void SetStartTime(DateTime time) {
            if(this.InvokeRequired)
                this.Invoke(new ChangeTimeDelegate(SetStartTime), time);
            else
                // The following condition checking is necessary. (See the SetTestApproximateTime...)
                if(_systemItems.ContainsKey(LdtTestHeaderItemType.StartTime))
                    _systemItems[LdtTestHeaderItemType.StartTime].ValueText = time.ToShortTimeString();
        }

        /// <summary>
        /// Sets the stop time of the LdtTestHeader test element.
        /// </summary>
        /// <param name="newTime"></param>
        /// <param name="oldTime"></param>
        void IResultObserver.TestStopTimeChanged(DateTime newTime, DateTime oldTime) {
            SetStopTime(newTime);
        }

        public void SetStopTime(DateTime time) {
            if(this.InvokeRequired)
                this.Invoke(new ChangeTimeDelegate(SetStopTime), time);
            else
                // The following condition checking is necessary. (See the SetTestApproximateTime...)
                if(_systemItems.ContainsKey(LdtTestHeaderItemType.StopTime))
                    _systemItems[LdtTestHeaderItemType.StopTime].ValueText = time.ToShortTimeString();
        }

        void IResultObserver.TestProgressChanged(PROGRESS progress) { }
        void IResultObserver.TestConfigurationChanged(string confDescription) { }
        #endregion

        #region ILdtVisualStyleSupport

        /// <summary>
        /// Changes the LdtTestHeader to the specified visual style.
        /// </summary>
        /// <param name="visualStyle"></param>
        public void ApplyVisualStyle(LdtVisualStyle visualStyle) {
            // Every layout field is reset to the defaults before the items are rebuilt. Any
            // earlier customization, and the set values, are lost. The visualStyle argument is not
            // read, so _visualStyle stays unset.
            _keyWidth = 50;
            _spacerWidth = 2;
            _verticalSpacerHeight = 4;
            _itemPadding = new Padding(0);
            _itemDefaultHeight = 22;
            _itemKeyForeColor = Color.Black;
            _itemDefaultValueForeColor = Color.Black;
            _keyTextAlignment = ContentAlignment.MiddleRight;
            _valueTextAlignment = ContentAlignment.MiddleLeft;

            _textRenderer = StandardTextRenderer.Instance;

            StackableBackgroundRenderer backgroundRenderer = new StackableBackgroundRenderer();
            backgroundRenderer.Renderers.AddSolidColorRenderer(Color.FromArgb(151, 151, 151));
            backgroundRenderer.Renderers.Add(new LdtUnderShadowBackgroundRenderer());
            
            _backgroundRenderer = backgroundRenderer;

            // Set the layout of the LdtTestHeaderItems. 
            SetSystemItemPositions(
                new LdtTestHeaderItemType[] { LdtTestHeaderItemType.Name, LdtTestHeaderItemType.Status },
                new LdtTestHeaderItemType[] { LdtTestHeaderItemType.ApproximateTime });
        }

        /// <summary>
        /// Gets the visual style currently used by this LdtTestHeader instance.
        /// </summary>
        public LdtVisualStyle VisualStyle {
            get {
                return _visualStyle;
            }
        }

        #endregion


        protected override void OnPaintBackground(PaintEventArgs e) {
            // The renderer is given a zero for the third argument.
            _backgroundRenderer.Render(this.ClientRectangle, e.ClipRectangle, 0, e.Graphics);
        }


        public void SetItemHeight(LdtTestHeaderItemType itemType, int height) {
        }

        public void SetItemValueForeColor(LdtTestHeaderItemType itemType, Color valueForeColor) {
        }

        public void SetUserItemText(string key, string text) {
        }

        #region Designer generated code

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.FlowLayoutPanel uxColumnLeft;
        private System.Windows.Forms.FlowLayoutPanel uxColumnRight;

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent() {
            this.uxColumnLeft = new System.Windows.Forms.FlowLayoutPanel();
            this.uxColumnRight = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // uxColumnLeft
            // 
            this.uxColumnLeft.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.uxColumnLeft.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.uxColumnLeft.Location = new System.Drawing.Point(0, 0);
            this.uxColumnLeft.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            this.uxColumnLeft.Name = "uxColumnLeft";
            this.uxColumnLeft.Size = new System.Drawing.Size(278, 287);
            this.uxColumnLeft.TabIndex = 0;
            this.uxColumnLeft.WrapContents = false;
            // 
            // uxColumnRight
            // 
            this.uxColumnRight.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.uxColumnRight.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.uxColumnRight.Location = new System.Drawing.Point(278, 0);
            this.uxColumnRight.Margin = new System.Windows.Forms.Padding(0);
            this.uxColumnRight.Name = "uxColumnRight";
            this.uxColumnRight.Size = new System.Drawing.Size(280, 287);
            this.uxColumnRight.TabIndex = 1;
            this.uxColumnRight.WrapContents = false;
            // 
            // LdtTestHeader
            // 
            this.Controls.Add(this.uxColumnRight);
            this.Controls.Add(this.uxColumnLeft);
            this.Name = "LdtTestHeader";
            this.Size = new System.Drawing.Size(558, 287);
            this.ResumeLayout(false);
        }
        #endregion Designer generated code

        #region Delegate definition
        // The following delegates are needed to ensure thread-safety when updating the LdtTestHeader via the test definition.
        private delegate void ChangeStatusDelegate(TESTSTATUS newState);
        private delegate void ChangeStringDelegate(string value);
        private delegate void ChangeTimeDelegate(DateTime time);
        #endregion Delegate definition
    }

    /// <summary>
    /// Holds per-status colours. A status with no colour set reads as the default colour.
    /// </summary>
    public class TestStatusColorCollection : System.Collections.Generic.IEnumerable<KeyValuePair<TESTSTATUS, Color>> {

        private Dictionary<TESTSTATUS, Color> _colors;
        private Color _defaultColor;

        public TestStatusColorCollection(Color defaultColor) {
            _colors = new Dictionary<TESTSTATUS, Color>();
            _defaultColor = defaultColor;
        }

        /// <summary>
        /// The getter never throws for a missing status. The setter adds the status or overwrites
        /// its colour.
        /// </summary>
        public Color this[TESTSTATUS status] {
            get {
                if(_colors.ContainsKey(status))
                    return _colors[status];
                else
                    return _defaultColor;
            }
            set {
                if(_colors.ContainsKey(status))
                    _colors[status] = value;
                else
                    _colors.Add(status, value);
            }
        }

        public Color GetValue(TESTSTATUS status) {
            return this[status];
        }

        public void SetValue(TESTSTATUS status, Color color) {
            this[status] = color;
        }

        public void Reset() {
            Reset(this._defaultColor);
        }

        /// <summary>
        /// Only statuses already set are overwritten with the new default. Statuses that were never
        /// set also read as it through the default.
        /// </summary>
        public void Reset(Color defaultColor) {
            this._defaultColor = defaultColor;
            // The keys are copied to an array first, because writing to the dictionary while
            // looping over Keys would invalidate the enumerator.
            TESTSTATUS[] keys = new TESTSTATUS[_colors.Keys.Count];
            _colors.Keys.CopyTo(keys, 0);
            foreach(TESTSTATUS key in keys) {
                _colors[key] = _defaultColor;
            }
        }

        /// <summary>
        /// Enumerates only the statuses set explicitly, not the default colour.
        /// </summary>
        public System.Collections.Generic.IEnumerator<KeyValuePair<TESTSTATUS, Color>> GetEnumerator() {
            return _colors.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return this.GetEnumerator();
        }
    }
}
