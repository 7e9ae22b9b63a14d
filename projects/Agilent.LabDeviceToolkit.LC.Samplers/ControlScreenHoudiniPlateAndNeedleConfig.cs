/*
 * Provides a WinForms panel for a sampler device that assigns a plate type to marked palette
 * positions, switches two needles on or off, picks the syringe and the seat and loop capillaries
 * for the chosen metering needle, and opens the auto-referencing and hotel drawer detection
 * dialogs. When the Instrument or Item property changes, the control builds a HoudiniDevice from
 * _deviceDriver and _module. It gives that device's palette container to the tray control, then
 * fills the plate list, needle radio buttons and metering combo boxes from the device. Choosing a
 * metering needle cascades into the syringe and capillary boxes, which query the device for the
 * current setting and select it with their change handlers detached, so loading sends no commands
 * back. User changes send text commands synchronously and report the reply through
 * RaiseCommandSent, and device events arriving on other threads are marshalled to the UI thread
 * before touching controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using System.ComponentModel;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;
using Agilent.LabDeviceToolkit.UIControls2;
using System.Threading;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// The ControlScreenHoudiniPlateAndNeedleConfig is a UI component that handles the Houdini 
    /// plate change and needle configuration functionality.
    /// </summary>
    public class ControlScreenHoudiniPlateAndNeedleConfig : LCCustomControlBase
    {
        #region inner classes
        /// <summary>
        /// Provides additional functionality for ComboBox items regarding tagging elements.
        /// </summary>
        private class TaggedComboBoxItem
        {
            #region privateFields
            /// <summary>
            /// Display text returned by ToString, which is what the ComboBox shows for the item.
            /// </summary>
            private string text;
            /// <summary>
            /// Value carried next to the text. It is a device identifier string for capillary and
            /// syringe items, or the boxed needle number 1 or 2 for metering needle items. Handlers
            /// cast or convert it back to read it.
            /// </summary>
            private object tag;
            #endregion


            #region constructors
            /// <summary>
            /// Initializes a new instance of the <see cref="TaggedComboBoxItem"/> class.
            /// </summary>
            /// <param name="text">The text.</param>
            /// <param name="tag">The tag.</param>
            public TaggedComboBoxItem(string text, object tag)
            {
                this.text = text;
                this.tag = tag;
            }
            #endregion

            #region properties

            /// <summary>
            /// Gets or sets the item text.
            /// </summary>
            /// <value>The text.</value>
            public string Text
            {
                get
                {
                    return this.text;
                }
                set
                {
                    this.text = value;
                }
            }

            /// <summary>
            /// Gets or sets the item tag.
            /// </summary>
            /// <value>The tag.</value>
            public object Tag
            {
                get
                {
                    return this.tag;
                }
                set
                {
                    this.tag = value;
                }
            }
            #endregion

            #region publicMethods
            /// <summary>
            /// Returns the item text as this object representation as string.
            /// </summary>
            /// <returns>Item text.</returns>
            public override string ToString()
            {
                // ComboBox renders items through ToString, so returning the text keeps the tag out
                // of the display while SelectedItem still yields the whole item with its tag.
                return this.text;
            }
            #endregion
        }
        #endregion
        #region privateFields

        private GroupBox plateBox;
        private ErrorProvider errorProvider;
        private ToolTip toolTip;
        private Label label1;
        private Button sendButton;
        private Label label2;
        private ListBox plateTypeBox;        

        private Panel needleConfigurationPanel;
        private GroupBox needleGroupBox;
        private Panel panel6;
        private Panel panel3;
        private RadioButton needle2OffButton;
        private Label label4;
        private RadioButton needle2OnButton;
        private Panel panel5;
        private Panel panel2;
        private RadioButton needle1OffButton;
        private Label label3;
        private RadioButton needle1OnButton;
        private Panel panel8;
        private Panel panel9;
        private Label label7;
        private Label label9;
        private Label label8;
        private ComboBox meteringNeedleComboBox;
        private ComboBox loopCapillaryComboBox;
        private ComboBox seatCapillaryComboBox;
        private ComboBox syringeComboBox;
        private Panel panel4;
        private Panel panel1;
        private SamplerPaletteTrayControl samplerPaletteControl1;
        private Panel panel7;
        private GroupBox groupBox2;
        private GroupBox groupBox1;
        private GroupBox autoReferencingGroupBox;
        private Button autoReferencingButton;
        private Button autoReferencingClearDataButton;
        private Button detectHotelDrawerConfigurationButton;

        /// <summary>
        /// Houdini device.
        /// </summary>
        private HoudiniDevice houdiniDevice = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlScreenHoudiniPlateAndNeedleConfig"/> class.
        /// </summary>
        public ControlScreenHoudiniPlateAndNeedleConfig()
        {
            // Designer setup must run first, because every hookup below dereferences controls
            // created there.
            this.InitializeComponent();

            Utilities.SetCorrectAutoScaleMode(this);

            // PropertyChanged drives the whole lifecycle. Instrument or Item changes build the
            // device and fill the controls, and CurrentProductLevel changes show or hide sections.
            this.PropertyChanged += new PropertyChangedEventHandler(this.ControlScreenHoudiniPlateAndNeedleConfig_PropertyChanged);
            // Clicking a palette on the tray toggles its IsInUse flag, which is how positions get
            // marked for the plate type that the send button applies.
            this.samplerPaletteControl1.PaletteClicked += new EventHandler<SamplerPaletteTrayControl.PaletteClickedEventArgs>(this.samplerPaletteControl1_PaletteClicked);

            // Owner drawing is required for the DrawItem handler below to be raised at all.
            this.plateTypeBox.DrawMode = DrawMode.OwnerDrawFixed;

            this.plateTypeBox.DrawItem += (sender, e) =>
            {
                // DrawItem can be raised with index -1, for example on an empty list, and
                // Items[-1] would throw.
                if (e.Index > -1)
                {
                    object currentItem = this.plateTypeBox.Items[e.Index];

                    e.DrawBackground();
                    e.DrawFocusRectangle();

                    // The brush uses the item's ForeColor, which reflects the selected state, and
                    // is created and disposed for each drawn item.
                    using (Brush textBrush = new SolidBrush(e.ForeColor))
                    {
                    // Text is centred in the item bounds. For a row at Left 0 that is 200 px wide,
                    // with a measured text width of 80, the x position is 0 + (100 - 40) = 60; the
                    // same formula centres the text vertically.
                    SizeF sizeF = e.Graphics.MeasureString(currentItem.ToString(), e.Font);

                    e.Graphics.DrawString(currentItem.ToString(), e.Font, textBrush, e.Bounds.Left + (e.Bounds.Width / 2 - sizeF.Width / 2), e.Bounds.Top + (e.Bounds.Height / 2 - sizeF.Height / 2)
                        );
                    }
                }
            }
                ;

            // All four combo boxes share one DropDown handler that widens the open list to fit its
            // longest entry.
            this.syringeComboBox.DropDown += new EventHandler(this.comboBox_DropDown);
            this.seatCapillaryComboBox.DropDown += new EventHandler(this.comboBox_DropDown);
            this.loopCapillaryComboBox.DropDown += new EventHandler(this.comboBox_DropDown);
            this.meteringNeedleComboBox.DropDown += new EventHandler(this.comboBox_DropDown);
        }
        #endregion

        #region eventHandlers

        private void samplerPaletteControl1_PaletteClicked(object sender, SamplerPaletteTrayControl.PaletteClickedEventArgs e)
        {
            // Flips the marked state of the clicked palette. The tray control allows multiple
            // selection, so several palettes can be marked before sending.
            e.PaletteInformation.IsInUse = !e.PaletteInformation.IsInUse;
        }

        private void ControlScreenHoudiniPlateAndNeedleConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Either property may change the driver or the module, so both rebuild the device
                // connection.
                case "Instrument":
                case "Item":
                    // Until both are assigned there is no device to talk to, and the controls keep
                    // their designer state.
                    if (this._deviceDriver != null && this._module != null)
                    {
                        // An earlier device is unsubscribed and disposed before a new one replaces
                        // it.
                        if (this.houdiniDevice != null)
                        {
                            this.houdiniDevice.DeviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(this.deviceDriver_DataReceived);
                            this.houdiniDevice.Dispose();
                        }

                        // The device must exist before the Invoke block below, because the needle,
                        // syringe and metering initialisers return early while houdiniDevice is
                        // null.
                        this.houdiniDevice = new HoudiniDevice(this._deviceDriver, this._module);
                        // Hands the calling thread's context to the device;
                        // SynchronizationContext.Current is null on a thread that has none.
                        this.houdiniDevice.SynchronizationContext = SynchronizationContext.Current;

                        // Listens for driver events. The handler removes itself after the first
                        // event with code 0x81 and clears the plate box error.
                        this._deviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(this.deviceDriver_DataReceived);

                        // The tray control and the device share one PaletteContainer, so the
                        // IsInUse flags toggled by clicks are the same state that sendButton_Click
                        // reads and updates.
                        this.samplerPaletteControl1.PaletteContainer = this.houdiniDevice.PaletteContainer;

                        // This code block must be nested in Invoke because it creates UI element that should be created from main thread.
                        this.Invoke(new MethodInvoker(
                            () =>
                            {
                                this.ReadListOfPlateTypes();
                                this.InitializeNeedleControls();
                                this.InitializeSyringeComboBoxes();
                                this.InitializeMeteringBox();
                            }));

                        // Firmware with the K7167 module type always supports clearing auto referencing data.
                        string firmwareVersionFor_AutoReferencingDataClear = "D.06.75";

                        // Clearing auto referencing data is only available with certain firmware versions
                        this.autoReferencingClearDataButton.Enabled = this._module.ModuleType.StartsWith("K7167") ||
                            this._module.IsFWRevisionAtLeast(firmwareVersionFor_AutoReferencingDataClear);

                        // When the module-type and firmware check fails, the button is italicised,
                        // and both the button and its group get a tooltip built from the button
                        // text and the required version string.
                        if (!this.autoReferencingClearDataButton.Enabled)
                        {
                            // data clear button is disabled which means the sampler doesn't have the functionality so inform the user about it

                            this.autoReferencingClearDataButton.Font = new Font(this.autoReferencingClearDataButton.Font, FontStyle.Italic);
                            toolTip.SetToolTip(this.autoReferencingClearDataButton,
                                string.Format(Strings.ControlScreenRequiresFirmwareVersionAtLeast,
                                    this.autoReferencingClearDataButton.Text,
                                    firmwareVersionFor_AutoReferencingDataClear));

                            toolTip.SetToolTip(this.groupBox1,
                                string.Format(Strings.ControlScreenRequiresFirmwareVersionAtLeast,
                                    this.autoReferencingClearDataButton.Text,
                                    firmwareVersionFor_AutoReferencingDataClear));
                        }

                        // Needle existence changes on the new device re-run the needle and
                        // metering initialisers through NeedlesInformation_PropertyChanged.
                        this.houdiniDevice.NeedlesInformation.PropertyChanged += new PropertyChangedEventHandler(this.NeedlesInformation_PropertyChanged);

                        // Device errors and successful commands are both forwarded to
                        // RaiseCommandSent with their reply data.
                        this.houdiniDevice.DeviceError += new EventHandler<DeviceEventEventArgs>(this.houdiniDevice_DeviceError);

                        this.houdiniDevice.DeviceCommandSucceeded += new EventHandler<DeviceEventEventArgs>(this.houdiniDevice_DeviceCommandSucceeded);
                    }
                    break;
                // Product level decides which sections are visible; the level names are passed as
                // given to IsSufficientProductLevel.
                case "CurrentProductLevel":
                    {
                        // The needle, auto-referencing and metering groups share one visibility
                        // flag.
                        var isDevOrHigher = this.IsSufficientProductLevel("DEV");

                        this.autoReferencingGroupBox.Visible =
                            this.needleGroupBox.Visible =
                            this.groupBox2.Visible = isDevOrHigher;

                        var isFSEOrHigher = this.IsSufficientProductLevel("FSE");

                        // The plate section uses a separate check against FSE.
                        this.plateBox.Visible = isFSEOrHigher;

                        // Visibility changes alter the space needed, so the control height is
                        // recomputed from the groups now visible.
                        CaluculateHeight();
                    }
                    break;
                default:
                    break;
            }
        }

        //perform auto height caluculation, for switching dev/fse view
        private void CaluculateHeight()
        {
            // Starts from the top group's height if either top-row group is visible, otherwise
            // from a 10 px minimum.
            var h = (this.groupBox1.Visible || this.autoReferencingGroupBox.Visible) ? this.groupBox1.Height : 10;
            // Adds the metering group's height when it or the needle group is visible; for
            // example, 100 + 150 gives 250 px.
            h += (this.groupBox2.Visible || this.needleGroupBox.Visible) ? this.groupBox2.Height : 0;

            if (this.plateBox.Visible)
            {
                // The plate box does not add to the sum. It only raises the height when it is
                // taller than the stacked groups, for example max(250, 300) = 300.
                h = Math.Max(h, this.plateBox.Height);
            }
            this.Height = h;
        }

        private void NeedlesInformation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Events can arrive after disposal or before the handle exists, when neither Invoke
            // nor control access would work.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            // On invoke required; in other cases the handle should have already been created.
            if (this.InvokeRequired)
            {
                // Re-enters this handler on the UI thread through the base class's DoInvokeMethod,
                // then returns so the body does not also run on the calling thread.
                this.DoInvokeMethod(new MethodInvoker(() => this.NeedlesInformation_PropertyChanged(sender, e)));
                return;
            }

            switch (e.PropertyName)
            {
                // Adding or removing a needle changes which needles can meter, so the radio
                // buttons and the metering needle list are rebuilt.
                case "Needle1Exists":
                case "Needle2Exists":
                    this.InitializeNeedleControls();
                    this.InitializeMeteringBox();
                    break;
            }
        }

        private void deviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Same guard as the needle handler: no work once disposed or before a handle exists.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                // Marshals to the UI thread with a blocking Invoke and re-enters this handler
                // there.
                this.Invoke(new MethodInvoker(() => this.deviceDriver_DataReceived(sender, e)));
                return;
            }

            // Only LCEventData payloads are handled; anything else is ignored.
            LCEventData data = e.Data as LCEventData;

            if (data == null)
            {
                return;
            }

            switch (data.CodeNumber)
            {
                // On an event with this code, the handler unsubscribes itself so that later driver
                // events are no longer processed, and it clears the error shown on the plate box.
                case 0x81:
                    this._deviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(this.deviceDriver_DataReceived);

                    this.errorProvider.SetError(this.plateBox, "");
                    break;
            }
        }

        #endregion

        #region publicMethods
        /// <summary>
        /// Performs the operation for obtaining query from the module.
        /// </summary>
        public override void PerformQuerySetpoint()
        {
        }

        #endregion

        #region privateMethods

        /// <summary>
        /// Reads list of plate types and puts them to the plate type combo box.
        /// </summary>
        private void ReadListOfPlateTypes()
        {
            // The list is rebuilt from scratch so that repeated calls do not duplicate entries.
            this.plateTypeBox.Items.Clear();

            // None is always option
            this.plateTypeBox.Items.Add(Strings.PlateTypeNone);

            // Without a driver and a module, only the none entry is offered.
            if (this._deviceDriver == null || this._module == null)
            {
                return;
            }

            // Creates the device here if this runs before the PropertyChanged path has set one.
            if (this.houdiniDevice == null)
            {
                this.houdiniDevice = new HoudiniDevice(this._deviceDriver, this._module);
                this.houdiniDevice.SynchronizationContext = SynchronizationContext.Current;
            }

            if (this.IsDisposed)
            {
                return;
            }

            // The Invoke inside the worker needs a window handle, so one is created here on the
            // calling thread.
            if (!this.IsHandleCreated)
            {
                this.CreateControl();
            }

            // Perform all operations in a separate thread as initialization might take a longer period of time.
            BackgroundWorker backgroundWorkerForList = new BackgroundWorker();

            backgroundWorkerForList.WorkerReportsProgress = false;
            backgroundWorkerForList.WorkerSupportsCancellation = false;

            // Reading PlateTypes runs on a thread-pool thread. The names are then appended on the
            // UI thread through Invoke, after the none entry.
            backgroundWorkerForList.DoWork += (workerSender, workerArgs) =>
                {
                    List<string> plateTypes = this.houdiniDevice.PlateTypes;

                    this.Invoke(new MethodInvoker(
                        () =>
                        {
                            foreach (string item in plateTypes)
                            {
                                this.plateTypeBox.Items.Add(item);
                            }
                        }));
                }
                ;

            // Returns at once and the list fills in later, so callers cannot rely on the plate
            // types being present when this method returns.
            backgroundWorkerForList.RunWorkerAsync();
        }

        /// <summary>
        /// Initializes the needle controls regarding virtual occupation.
        /// </summary>
        private void InitializeNeedleControls()
        {
            // Without a device there is nothing to reflect, and the designer defaults leave both
            // needles set to off.
            if (this.houdiniDevice == null)
            {
                return;
            }

            // Both the On and the Off button are set, because unchecking a radio button does not
            // check the other one in the same panel.
            this.needle1OnButton.Checked = this.houdiniDevice.NeedlesInformation.Needle1Exists;
            this.needle1OffButton.Checked = !this.houdiniDevice.NeedlesInformation.Needle1Exists;
            this.needle2OnButton.Checked = this.houdiniDevice.NeedlesInformation.Needle2Exists;
            this.needle2OffButton.Checked = !this.houdiniDevice.NeedlesInformation.Needle2Exists;
        }

        /// <summary>
        /// Initializes the capillary combo boxes related to the given needle.
        /// </summary>
        /// <param name="seatComboBox">The seat combo box.</param>
        /// <param name="loopComboBox">The loop combo box.</param>
        private void InitializeCapillaryComboBoxes(ComboBox seatComboBox, ComboBox loopComboBox)
        {
            // Disabled here; only plateTypeBox_SelectedIndexChanged enables it again.
            this.sendButton.Enabled = false;

            if (this.houdiniDevice == null)
            {
                return;
            }

            // With no metering needle entry the selection is not read, and needle 2 is
            // assumed.
            int needle = 2;

            // With any entries a selection is required, because its tag (1 or 2) chooses the
            // left or right query below.
            if (this.meteringNeedleComboBox.Items.Count > 0)
            {
                // Returning here leaves both capillary boxes, their items and their handlers
                // untouched.
                if (this.meteringNeedleComboBox.SelectedIndex < 0)
                {
                    return;
                }
                // InitializeMeteringNeedleComboBox boxed the tag as an int, so this unboxing cast
                // yields 1 or 2.
                needle = (int)((TaggedComboBoxItem)this.meteringNeedleComboBox.SelectedItem).Tag;
            }
            // Handlers are removed before the items are reloaded and selected. Otherwise each
            // selection change during loading would send a METER:CAP set command back to the
            // device.
            seatComboBox.SelectedIndexChanged -= this.capillaryComboBox_SelectedIndexChanged;
            loopComboBox.SelectedIndexChanged -= this.capillaryComboBox_SelectedIndexChanged;

            // Maps group names such as seat, loopLeft and loopRight to identifier-to-display-text
            // dictionaries. A group missing from the result leaves its box empty.
            Dictionary<string, Dictionary<string, string>> possibleCapillaries = this.houdiniDevice.QueryPossibleCapillaries();

            // All ui access is enclosed in Invoke methods.
            this.DoInvoke(new MethodInvoker(
                () =>
                {
                    seatComboBox.Items.Clear();

                    if (possibleCapillaries.ContainsKey("seat"))
                    {
                        foreach (string item in possibleCapillaries["seat"].Keys)
                        {
                            // The display text comes from the dictionary value, and the identifier
                            // is kept as the tag for matching and sending.
                            seatComboBox.Items.Add(new TaggedComboBoxItem(possibleCapillaries["seat"][item], item));
                        }
                    }

                    loopComboBox.Items.Clear();

                    string deviceCommand = string.Empty;

                    // Needle 1 uses the left loops and the left query, and needle 2 uses the right
                    // ones.
                    switch (needle)
                    {
                        case 1:

                            deviceCommand = "METER:CAP:LEFT?";

                            if (possibleCapillaries.ContainsKey("loopLeft"))
                            {
                                foreach (string item in possibleCapillaries["loopLeft"].Keys)
                                {
                                    loopComboBox.Items.Add(new TaggedComboBoxItem(possibleCapillaries["loopLeft"][item], item));
                                }
                            }
                            break;
                        case 2:

                            deviceCommand = "METER:CAP:RIGHT?";

                            if (possibleCapillaries.ContainsKey("loopRight"))
                            {
                                foreach (string item in possibleCapillaries["loopRight"].Keys)
                                {
                                    loopComboBox.Items.Add(new TaggedComboBoxItem(possibleCapillaries["loopRight"][item], item));
                                }
                            }
                            break;
                    }

                    // This runs inside the Invoke delegate, so the UI thread waits for the device
                    // reply.
                    LCReplyData loopReplyData = this.houdiniDevice.SendCommandSynchronously(deviceCommand);

                    if (loopReplyData.IsAcceptedCommand)
                    {
                        // The first reply parameter is the seat identifier and the second is the
                        // loop identifier. Each box selects the first item whose tag string
                        // matches, and stays unselected if none does.
                        string seatCapillary = loopReplyData.GetStringParam(0);

                        for (int i = 0; i < seatComboBox.Items.Count; i++)
                        {
                            TaggedComboBoxItem taggedComboBoxItem = seatComboBox.Items[i] as TaggedComboBoxItem;
                            if (Convert.ToString(taggedComboBoxItem.Tag) == seatCapillary)
                            {
                                seatComboBox.SelectedIndex = i;
                                break;
                            }
                        }

                        string loopCapillary = loopReplyData.GetStringParam(1);

                        for (int i = 0; i < loopComboBox.Items.Count; i++)
                        {
                            TaggedComboBoxItem taggedComboBoxItem = loopComboBox.Items[i] as TaggedComboBoxItem;
                            if (Convert.ToString(taggedComboBoxItem.Tag) == loopCapillary)
                            {
                                loopComboBox.SelectedIndex = i;
                                break;
                            }
                        }
                    }

                    // Reattached only after the current values are selected, so from here on only
                    // user choices send commands.
                    seatComboBox.SelectedIndexChanged += this.capillaryComboBox_SelectedIndexChanged;
                    loopComboBox.SelectedIndexChanged += this.capillaryComboBox_SelectedIndexChanged;
                }));
        }

        /// <summary>
        /// Performs invoking in accordance with the container control's invoke state.
        /// </summary>
        /// <param name="methodInvoker">The method to invoke.</param>
        private void DoInvoke(MethodInvoker methodInvoker)
        {
            // A disposed control cannot Invoke, and a null delegate has nothing to run.
            if (this.IsDisposed || methodInvoker == null)
            {
                return;
            }

            try
            {
                // Invoke throws without a window handle, so one is created first.
                if (!this.IsHandleCreated)
                {
                    this.CreateControl();
                }

                // Runs the delegate synchronously on the UI thread, or directly when already on
                // it.
                this.Invoke(methodInvoker);
            }
            catch (ObjectDisposedException)
            {
                // Sometimes the component might be disposed when invoking method and that should not case a fatal faulire
            }
        }

        /// <summary>
        /// Initializes the syringe combo box related to the given needle.
        /// </summary>
        /// <param name="comboBox">The combo box.</param>
        private void InitializeSyringeComboBox(ComboBox comboBox)
        {
            if (this.houdiniDevice == null)
            {
                return;
            }

            // The syringe query depends on the selected needle, so without a selection nothing is
            // reloaded.
            if (this.meteringNeedleComboBox.SelectedIndex < 0)
            {
                return;
            }

            // Detached while the list is rebuilt, so that selecting the current syringe does not
            // send a METER:HEAD set command.
            comboBox.SelectedIndexChanged -= this.syringeComboBox_SelectedIndexChanged;

            Dictionary<string, Dictionary<string, string>> possibleMeteringHeads = this.houdiniDevice.QueryPossibleMeteringHeads();

            comboBox.Items.Clear();

            // Index 0 is the ReadFromTag entry, and the device-supplied heads follow from index 1.
            comboBox.Items.Add(Strings.ReadFromTag);

            // Heads come from the injector group, and each item keeps its identifier as its tag.
            if (possibleMeteringHeads.ContainsKey("injector"))
            {
                foreach (string item in possibleMeteringHeads["injector"].Keys)
                {
                    comboBox.Items.Add(new TaggedComboBoxItem(possibleMeteringHeads["injector"][item], item));
                }
            }

            if (this.meteringNeedleComboBox.SelectedIndex < 0)
            {
                return;
            }

            string deviceCommand = string.Empty;

            // Needle 1 queries the left head and needle 2 the right head.
            switch ((int)((TaggedComboBoxItem)this.meteringNeedleComboBox.SelectedItem).Tag)
            {
                case 1:
                    deviceCommand = "METER:HEAD:LEFT?";
                    break;
                case 2:
                    deviceCommand = "METER:HEAD:RIGHT?";
                    break;
            }

            // Synchronous, so the calling thread waits for the reply. An unaccepted reply leaves
            // the selection unset.
            LCReplyData replyData = this.houdiniDevice.SendCommandSynchronously(deviceCommand);

            if (replyData.IsAcceptedCommand)
            {
                // A reply of two double quotes, an empty quoted value, selects the ReadFromTag
                // entry at index 0. Any other reply selects the first item whose text contains it.
                switch (replyData.Reply)
                {
                    case "\"\"":
                        comboBox.SelectedIndex = 0;
                        break;
                    default:
                        foreach (object item in comboBox.Items)
                        {
                            if (item.ToString().Contains(replyData.Reply))
                            {
                                comboBox.SelectedItem = item;
                                break;
                            }
                        }
                        break;
                }
            }

            // Reattached after the selection is set, so only later user changes send commands.
            comboBox.SelectedIndexChanged += this.syringeComboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// Initializes the syringe combo boxes.
        /// </summary>
        private void InitializeSyringeComboBoxes()
        {
            // There is only one syringe box, so this just forwards to InitializeSyringeComboBox.
            this.InitializeSyringeComboBox(this.syringeComboBox);
        }

        /// <summary>
        /// Initializes the metering needle combo box regarding the presence and functionality of the needles.
        /// </summary>
        private void InitializeMeteringNeedleComboBox()
        {
            // Cleared first, so a missing device leaves the list empty.
            this.meteringNeedleComboBox.Items.Clear();
            if (this.houdiniDevice == null)
            {
                return;
            }
            // Items are added in needle order with tags 1 and 2, which the syringe and capillary
            // code cast back to choose between left and right commands.
            if (this.houdiniDevice.NeedlesInformation.Needle1Exists)
            {
                this.meteringNeedleComboBox.Items.Add(new TaggedComboBoxItem(Strings.ControlScreenNeedle1Left, 1));
            }
            if (this.houdiniDevice.NeedlesInformation.Needle2Exists)
            {
                this.meteringNeedleComboBox.Items.Add(new TaggedComboBoxItem(Strings.ControlScreenNeedle2Right, 2));
            }

            if (this.meteringNeedleComboBox.Items.Count > 0)
            {
                // Selecting the first needle after the clear raises SelectedIndexChanged. That
                // runs comboBox7_SelectedIndexChanged, which loads the syringe and capillary boxes
                // for this needle.
                this.meteringNeedleComboBox.SelectedIndex = 0;
            }
            
            // With one needle the box is hidden because its only entry is already selected; with
            // no needles it is hidden and empty.
            this.meteringNeedleComboBox.Visible = this.meteringNeedleComboBox.Items.Count > 1;
        }

        /// <summary>
        /// Initializes the metering combo boxes that are related to the needle selected in metering needle combo box.
        /// </summary>
        private void InitializeMeteringComboBoxes()
        {
            // The syringe box loads before the capillary boxes, and both read the needle selected
            // in meteringNeedleComboBox.
            this.InitializeSyringeComboBox(syringeComboBox);
            this.InitializeCapillaryComboBoxes(this.seatCapillaryComboBox, this.loopCapillaryComboBox);
        }

        /// <summary>
        /// Initializes the metering box controls.
        /// </summary>
        private void InitializeMeteringBox()
        {
            // Only the needle list is rebuilt here; the dependent boxes load through its selection
            // change.
            this.InitializeMeteringNeedleComboBox();
        }
        #endregion

        #region eventMethodHandlers

        private void sendButton_Click(object sender, EventArgs e)
        {
            if (this.houdiniDevice == null)
            {
                return;
            }

            this.InstructionUserFriendlyName = this.plateBox.Text;

            PaletteTrayInformation paletteInformation;

            string newDescription;

            // Index 0 is the none entry that ReadListOfPlateTypes adds first, so it maps to an
            // empty description.
            if (this.plateTypeBox.SelectedIndex == 0)
            {
                // None is selected
                newDescription = string.Empty;
            }
            else
            {
                newDescription = this.plateTypeBox.Text;
            }

            bool occupiedPaletteFound = false;
            // Floors and positions are walked from 0, but GetPalette takes numbers from 1, so
            // floor 0, position 0 reads palette (1, 1).
            for (int floorIndex = 0; floorIndex < this.samplerPaletteControl1.PaletteContainer.FloorCount; floorIndex++)
            {
                for (int peripheralPosition = 0; peripheralPosition < this.samplerPaletteControl1.PaletteContainer.RoomMaxCount; peripheralPosition++)
                {
                    paletteInformation = this.samplerPaletteControl1.PaletteContainer.GetPalette(floorIndex + 1, peripheralPosition + 1);

                    // Empty slots and palettes the user did not mark are skipped.
                    if (paletteInformation == null || !paletteInformation.IsInUse)
                    {
                        continue;
                    }

                    paletteInformation.Description = newDescription;

                    // If the description took the new value, the palette is unmarked. If it kept
                    // another value, the palette stays marked and is counted.
                    if (paletteInformation.Description == newDescription)
                    {
                        paletteInformation.IsInUse = false;
                    }
                    else
                    {
                        occupiedPaletteFound = true;
                    }
                }
            }

            // When every marked palette took the description, the plate type selection is cleared.
            // Through plateTypeBox_SelectedIndexChanged, this disables the send button again.
            if (!occupiedPaletteFound)
            {
                this.plateTypeBox.SelectedIndex = -1;
            }
        }

        private void needle1OnButton_Click(object sender, EventArgs e)
        {
            if (this.houdiniDevice == null)
            {
                return;
            }

            this.InstructionUserFriendlyName = Strings.ControlScreenNeedle1On;

            // Sets the flag on the shared NeedlesInformation; its PropertyChanged for
            // Needle1Exists is what NeedlesInformation_PropertyChanged rebuilds the controls from.
            this.houdiniDevice.NeedlesInformation.Needle1Exists = true;
        }

        private void needle1OffButton_Click(object sender, EventArgs e)
        {
            if (this.houdiniDevice == null)
            {
                return;
            }

            this.InstructionUserFriendlyName = Strings.ControlScreenNeedle1Off;

            // Same pattern as the needle 1 on handler, with the flag cleared.
            this.houdiniDevice.NeedlesInformation.Needle1Exists = false;
        }

        private void needle2OnButton_Click(object sender, EventArgs e)
        {
            if (this.houdiniDevice == null)
            {
                return;
            }

            this.InstructionUserFriendlyName = Strings.ControlScreenNeedle2On;

            // Same pattern for needle 2, setting Needle2Exists.
            this.houdiniDevice.NeedlesInformation.Needle2Exists = true;
        }

        private void needle2OffButton_Click(object sender, EventArgs e)
        {
            if (this.houdiniDevice == null)
            {
                return;
            }

            this.InstructionUserFriendlyName = Strings.ControlScreenNeedle2Off;

            // Clears Needle2Exists in the same way.
            this.houdiniDevice.NeedlesInformation.Needle2Exists = false;
        }

        private void houdiniDevice_DeviceCommandSucceeded(object sender, DeviceEventEventArgs e)
        {
            // Same disposal and handle guards and the same marshalling as
            // NeedlesInformation_PropertyChanged.
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            // On invoke required; in other cases the handle should have already been created.
            if (this.InvokeRequired)
            {
                this.DoInvokeMethod(new MethodInvoker(() => this.houdiniDevice_DeviceCommandSucceeded(sender, e)));
                return;
            }

            // Successful commands are reported through the base class with their reply.
            base.RaiseCommandSent(e.ReplyData);
        }

        private void houdiniDevice_DeviceError(object sender, DeviceEventEventArgs e)
        {
            if (this.IsDisposed || !this.IsHandleCreated)
            {
                return;
            }

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => this.houdiniDevice_DeviceError(sender, e)));
                return;
            }

            // Errors take the same RaiseCommandSent path as successful commands.
            base.RaiseCommandSent(e.ReplyData);
        }

        private void plateTypeBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The send button is enabled only while a plate type is selected.
            this.sendButton.Enabled = this.plateTypeBox.SelectedIndices.Count > 0;
        }

        private void syringeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string firstPartOfDeviceCommand = string.Empty;
            string commentCommand = string.Empty;

            // Needle 1 targets the left head and needle 2 the right head, each with a matching
            // instruction name.
            switch ((int)((TaggedComboBoxItem)this.meteringNeedleComboBox.SelectedItem).Tag)
            {
                case 1:
                    firstPartOfDeviceCommand = "METER:HEAD:LEFT \"{0}\"";
                    this.InstructionUserFriendlyName = string.Format(Strings.ControlScreenSetLeftNeedleSyringe, this.syringeComboBox.Text);
                    break;
                case 2:
                    firstPartOfDeviceCommand = "METER:HEAD:RIGHT \"{0}\"";
                    this.InstructionUserFriendlyName = string.Format(Strings.ControlScreenSetRightNeedleSyringe, this.syringeComboBox.Text);
                    break;
            }

            // The selected index picks the value sent: index 0, the ReadFromTag entry, sends an
            // empty quoted value, and indices 1 to 4 send fixed identifiers.
            switch (this.syringeComboBox.SelectedIndex)
            {
                case 0:
                    commentCommand = string.Format(firstPartOfDeviceCommand, string.Empty);
                    break;
                case 1:
                    commentCommand = string.Format(firstPartOfDeviceCommand, "G4267-60042");
                    break;
                case 2:
                    commentCommand = string.Format(firstPartOfDeviceCommand, "G4267-60043");
                    break;
                case 3:
                    commentCommand = string.Format(firstPartOfDeviceCommand, "G4267-60048");
                    break;
                case 4:
                    commentCommand = string.Format(firstPartOfDeviceCommand, "G4267-60046");
                    break;
            }

            // Sent synchronously on the UI thread, then reported to listeners with the reply.
            LCReplyData replyData = this.houdiniDevice.SendCommandSynchronously(commentCommand);

            this.RaiseCommandSent(replyData);
        }
        private void detectHotelDrawerConfigurationButton_Click(object sender, EventArgs e)
        {
            // The dialog gets the current device and runs modally, with this control as its owner.
            ControlScreenHoudiniDetectHotelConfigurationDialog dialog = new ControlScreenHoudiniDetectHotelConfigurationDialog(true);

            dialog.HoudiniDevice = this.houdiniDevice;

            dialog.SimpleUserInterface = true;

            this.InstructionUserFriendlyName = dialog.Text;

            dialog.ShowDialog(this);
        }

        private void comboBox7_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new metering needle reloads the syringe and capillary boxes for that needle.
            this.InitializeMeteringComboBoxes();
        }

        private void comboBox_DropDown(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            if (comboBox == null)
            {
                return;
            }

            // Widens DropDownWidth to the widest item's single-line text. It only grows, so a long
            // entry from an earlier load keeps the list wide.
            foreach (object item in comboBox.Items)
            {
                Size size = TextRenderer.MeasureText(item.ToString(), Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.SingleLine);

                if (comboBox.DropDownWidth < size.Width)
                {
                    comboBox.DropDownWidth = size.Width;
                }
            }
        }

        private void capillaryComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A set command needs both identifiers, so a change in one box waits until the other
            // also has a selection.
            if (this.seatCapillaryComboBox.SelectedItem == null || this.loopCapillaryComboBox.SelectedItem == null)
            {
                return;
            }

            // The tags hold the device identifiers, not the display texts.
            string seatCapillary = Convert.ToString(((TaggedComboBoxItem)this.seatCapillaryComboBox.SelectedItem).Tag);

            string loopCapillary = Convert.ToString(((TaggedComboBoxItem)this.loopCapillaryComboBox.SelectedItem).Tag);

            string deviceCommand = string.Empty;

            // Formats the left or right command with the seat and loop quoted. For example, seat
            // S1 and loop L2 on needle 1 give METER:CAP:LEFT "S1","L2".
            switch ((int)((TaggedComboBoxItem)this.meteringNeedleComboBox.SelectedItem).Tag)
            {
                case 1:
                    deviceCommand = string.Format("METER:CAP:LEFT \"{0}\",\"{1}\"", seatCapillary, loopCapillary);
                    this.InstructionUserFriendlyName = Strings.ControlScreenSetLeftNeedleCapillaries;
                    break;
                case 2:
                    deviceCommand = string.Format("METER:CAP:RIGHT \"{0}\",\"{1}\"", seatCapillary, loopCapillary);
                    this.InstructionUserFriendlyName = Strings.ControlScreenSetRightNeedleCapillaries;
                    break;
            }

            LCReplyData replyData = this.houdiniDevice.SendCommandSynchronously(deviceCommand);

            this.RaiseCommandSent(replyData);
        }

        #endregion

        #region Private methods
        private void autoReferencingButton_Click(object sender, EventArgs e)
        {
            // Opens the auto-referencing dialog modally with the current device, the simple
            // message and a cancel button.
            ControlScreenHoudiniAutoReferencingDialog dialog = new ControlScreenHoudiniAutoReferencingDialog();

            dialog.HoudiniDevice = this.houdiniDevice;

            dialog.SimpleUserInterface = true;

            dialog.SimpleUserInterfaceText = Strings.HoudiniAutoReferencingSimpleMessageIgnorePlatesAndLobby;

            dialog.ShowCancel = true;

            this.InstructionUserFriendlyName = dialog.Text;

            dialog.ShowDialog(this);
        }

        private void clearAutoReferencingDatabutton_Click(object sender, EventArgs e)
        {
            // The clear runs only after the user answers Yes.
            if (MessageBox.Show(
                this,
                string.Format(Strings.ControlScreenDeleteAutoreferencingDataConfirm, Environment.NewLine),
                Application.ProductName,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                //set "instruction log" string that will be displayed to the user
                InstructionUserFriendlyName = Strings.ControlScreenDeleteAutoreferencingData;

                if (this.houdiniDevice.NeedlesInformation.State != HoudiniNeedlesInformation.NeedleState.None)
                {
                    // this value will be updated after following sampler's command so we can anticipate it
                    this.houdiniDevice.NeedlesInformation.State = HoudiniNeedlesInformation.NeedleState.None;
                }

                // Sent synchronously, and the reply is reported whether or not the command was
                // accepted.
                LCReplyData replyData = this.houdiniDevice.SendCommandSynchronously("SAMPLER:AUTOREF:CLEAR");

                this.RaiseCommandSent(replyData);
            }
        }
        #endregion

        #region Disposing implementation
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components, including the ErrorProvider and the ToolTip, are released only
            // when disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);

            // The device and the driver subscription are released after the base class, whatever
            // the disposing flag.
            if (this.houdiniDevice != null)
            {
                this.houdiniDevice.Dispose();
            }

            if (this._deviceDriver != null)
            {
                // Detaches from the driver so its events no longer reach this control.
                this._deviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(this.deviceDriver_DataReceived);
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ControlScreenHoudiniPlateAndNeedleConfig));
            this.plateBox = new GroupBox();
            this.panel4 = new Panel();
            this.panel1 = new Panel();
            this.samplerPaletteControl1 = new SamplerPaletteTrayControl();
            this.plateTypeBox = new ListBox();
            this.label2 = new Label();
            this.label1 = new Label();
            this.sendButton = new Button();
            this.errorProvider = new ErrorProvider(this.components);
            this.toolTip = new ToolTip(this.components);
            this.panel7 = new Panel();
            this.groupBox2 = new GroupBox();
            this.meteringNeedleComboBox = new ComboBox();
            this.panel8 = new Panel();
            this.panel9 = new Panel();
            this.loopCapillaryComboBox = new ComboBox();
            this.seatCapillaryComboBox = new ComboBox();
            this.syringeComboBox = new ComboBox();
            this.label7 = new Label();
            this.label9 = new Label();
            this.label8 = new Label();
            this.groupBox1 = new GroupBox();
            this.autoReferencingClearDataButton = new Button();
            this.detectHotelDrawerConfigurationButton = new Button();
            this.needleConfigurationPanel = new Panel();
            this.needleGroupBox = new GroupBox();
            this.panel6 = new Panel();
            this.panel3 = new Panel();
            this.needle2OffButton = new RadioButton();
            this.label4 = new Label();
            this.needle2OnButton = new RadioButton();
            this.panel5 = new Panel();
            this.panel2 = new Panel();
            this.needle1OffButton = new RadioButton();
            this.label3 = new Label();
            this.needle1OnButton = new RadioButton();
            this.autoReferencingGroupBox = new GroupBox();
            this.autoReferencingButton = new Button();
            this.plateBox.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panel7.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel8.SuspendLayout();
            this.panel9.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.needleConfigurationPanel.SuspendLayout();
            this.needleGroupBox.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel2.SuspendLayout();
            this.autoReferencingGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // plateBox
            // 
            this.plateBox.Controls.Add(this.panel4);
            this.plateBox.Controls.Add(this.plateTypeBox);
            this.plateBox.Controls.Add(this.label2);
            this.plateBox.Controls.Add(this.label1);
            this.plateBox.Controls.Add(this.sendButton);
            resources.ApplyResources(this.plateBox, "plateBox");
            this.plateBox.Name = "plateBox";
            this.plateBox.TabStop = false;
            // 
            // panel4
            // 
            this.panel4.BackColor = Color.Gray;
            this.panel4.Controls.Add(this.panel1);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // panel1
            // 
            this.panel1.BackColor = SystemColors.ButtonFace;
            this.panel1.Controls.Add(this.samplerPaletteControl1);
            this.panel1.ForeColor = SystemColors.AppWorkspace;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // samplerPaletteControl1
            // 
            this.samplerPaletteControl1.AllowEmptyDrawerSelection = true;
            this.samplerPaletteControl1.AllowMultipleSelection = true;
            this.samplerPaletteControl1.CheckPaletteOnLobby = false;
            resources.ApplyResources(this.samplerPaletteControl1, "samplerPaletteControl1");
            this.samplerPaletteControl1.Name = "samplerPaletteControl1";
            // 
            // plateTypeBox
            // 
            this.plateTypeBox.FormattingEnabled = true;
            resources.ApplyResources(this.plateTypeBox, "plateTypeBox");
            this.plateTypeBox.Name = "plateTypeBox";
            this.plateTypeBox.SelectedIndexChanged += new EventHandler(this.plateTypeBox_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // sendButton
            // 
            resources.ApplyResources(this.sendButton, "sendButton");
            this.sendButton.Name = "sendButton";
            this.sendButton.UseVisualStyleBackColor = true;
            this.sendButton.Click += new EventHandler(this.sendButton_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.groupBox1);
            this.panel7.Controls.Add(this.groupBox2);
            resources.ApplyResources(this.panel7, "panel7");
            this.panel7.Name = "panel7";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.meteringNeedleComboBox);
            this.groupBox2.Controls.Add(this.panel8);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // meteringNeedleComboBox
            // 
            this.meteringNeedleComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.meteringNeedleComboBox.FormattingEnabled = true;
            this.meteringNeedleComboBox.Items.AddRange(new object[] {
            resources.GetString("meteringNeedleComboBox.Items"),
            resources.GetString("meteringNeedleComboBox.Items1"),
            resources.GetString("meteringNeedleComboBox.Items2"),
            resources.GetString("meteringNeedleComboBox.Items3"),
            resources.GetString("meteringNeedleComboBox.Items4")});
            resources.ApplyResources(this.meteringNeedleComboBox, "meteringNeedleComboBox");
            this.meteringNeedleComboBox.Name = "meteringNeedleComboBox";
            this.meteringNeedleComboBox.SelectedIndexChanged += new EventHandler(this.comboBox7_SelectedIndexChanged);
            // 
            // panel8
            // 
            this.panel8.BackColor = Color.Gray;
            this.panel8.Controls.Add(this.panel9);
            resources.ApplyResources(this.panel8, "panel8");
            this.panel8.Name = "panel8";
            // 
            // panel9
            // 
            this.panel9.BackColor = SystemColors.Control;
            this.panel9.Controls.Add(this.loopCapillaryComboBox);
            this.panel9.Controls.Add(this.seatCapillaryComboBox);
            this.panel9.Controls.Add(this.syringeComboBox);
            this.panel9.Controls.Add(this.label7);
            this.panel9.Controls.Add(this.label9);
            this.panel9.Controls.Add(this.label8);
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Name = "panel9";
            // 
            // loopCapillaryComboBox
            // 
            this.loopCapillaryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.loopCapillaryComboBox.FormattingEnabled = true;
            this.loopCapillaryComboBox.Items.AddRange(new object[] {
            resources.GetString("loopCapillaryComboBox.Items"),
            resources.GetString("loopCapillaryComboBox.Items1"),
            resources.GetString("loopCapillaryComboBox.Items2")});
            resources.ApplyResources(this.loopCapillaryComboBox, "loopCapillaryComboBox");
            this.loopCapillaryComboBox.Name = "loopCapillaryComboBox";
            this.loopCapillaryComboBox.SelectedIndexChanged += new EventHandler(this.capillaryComboBox_SelectedIndexChanged);
            // 
            // seatCapillaryComboBox
            // 
            this.seatCapillaryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.seatCapillaryComboBox.FormattingEnabled = true;
            this.seatCapillaryComboBox.Items.AddRange(new object[] {
            resources.GetString("seatCapillaryComboBox.Items"),
            resources.GetString("seatCapillaryComboBox.Items1"),
            resources.GetString("seatCapillaryComboBox.Items2"),
            resources.GetString("seatCapillaryComboBox.Items3"),
            resources.GetString("seatCapillaryComboBox.Items4"),
            resources.GetString("seatCapillaryComboBox.Items5")});
            resources.ApplyResources(this.seatCapillaryComboBox, "seatCapillaryComboBox");
            this.seatCapillaryComboBox.Name = "seatCapillaryComboBox";
            this.seatCapillaryComboBox.SelectedIndexChanged += new EventHandler(this.capillaryComboBox_SelectedIndexChanged);
            // 
            // syringeComboBox
            // 
            this.syringeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.syringeComboBox.FormattingEnabled = true;
            this.syringeComboBox.Items.AddRange(new object[] {
            resources.GetString("syringeComboBox.Items"),
            resources.GetString("syringeComboBox.Items1"),
            resources.GetString("syringeComboBox.Items2"),
            resources.GetString("syringeComboBox.Items3"),
            resources.GetString("syringeComboBox.Items4"),
            resources.GetString("syringeComboBox.Items5"),
            resources.GetString("syringeComboBox.Items6"),
            resources.GetString("syringeComboBox.Items7"),
            resources.GetString("syringeComboBox.Items8")});
            resources.ApplyResources(this.syringeComboBox, "syringeComboBox");
            this.syringeComboBox.Name = "syringeComboBox";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.autoReferencingClearDataButton);
            this.groupBox1.Controls.Add(this.detectHotelDrawerConfigurationButton);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // autoReferencingClearDataButton
            // 
            resources.ApplyResources(this.autoReferencingClearDataButton, "autoReferencingClearDataButton");
            this.autoReferencingClearDataButton.Name = "autoReferencingClearDataButton";
            this.autoReferencingClearDataButton.UseVisualStyleBackColor = true;
            this.autoReferencingClearDataButton.Click += new EventHandler(this.clearAutoReferencingDatabutton_Click);
            // 
            // detectHotelDrawerConfigurationButton
            // 
            resources.ApplyResources(this.detectHotelDrawerConfigurationButton, "detectHotelDrawerConfigurationButton");
            this.detectHotelDrawerConfigurationButton.Name = "detectHotelDrawerConfigurationButton";
            this.detectHotelDrawerConfigurationButton.UseVisualStyleBackColor = true;
            this.detectHotelDrawerConfigurationButton.Click += new EventHandler(this.detectHotelDrawerConfigurationButton_Click);
            // 
            // needleConfigurationPanel
            // 
            this.needleConfigurationPanel.Controls.Add(this.autoReferencingGroupBox);
            this.needleConfigurationPanel.Controls.Add(this.needleGroupBox);
            resources.ApplyResources(this.needleConfigurationPanel, "needleConfigurationPanel");
            this.needleConfigurationPanel.Name = "needleConfigurationPanel";
            // 
            // needleGroupBox
            // 
            this.needleGroupBox.Controls.Add(this.panel6);
            this.needleGroupBox.Controls.Add(this.panel5);
            resources.ApplyResources(this.needleGroupBox, "needleGroupBox");
            this.needleGroupBox.Name = "needleGroupBox";
            this.needleGroupBox.TabStop = false;
            // 
            // panel6
            // 
            this.panel6.BackColor = Color.Gray;
            this.panel6.Controls.Add(this.panel3);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            // 
            // panel3
            // 
            this.panel3.BackColor = SystemColors.Control;
            this.panel3.Controls.Add(this.needle2OffButton);
            this.panel3.Controls.Add(this.label4);
            this.panel3.Controls.Add(this.needle2OnButton);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // needle2OffButton
            // 
            this.needle2OffButton.Checked = true;
            resources.ApplyResources(this.needle2OffButton, "needle2OffButton");
            this.needle2OffButton.Name = "needle2OffButton";
            this.needle2OffButton.TabStop = true;
            this.needle2OffButton.UseVisualStyleBackColor = true;
            this.needle2OffButton.Click += new EventHandler(this.needle2OffButton_Click);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // needle2OnButton
            // 
            resources.ApplyResources(this.needle2OnButton, "needle2OnButton");
            this.needle2OnButton.Name = "needle2OnButton";
            this.needle2OnButton.UseVisualStyleBackColor = true;
            this.needle2OnButton.Click += new EventHandler(this.needle2OnButton_Click);
            // 
            // panel5
            // 
            this.panel5.BackColor = Color.Gray;
            this.panel5.Controls.Add(this.panel2);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // panel2
            // 
            this.panel2.BackColor = SystemColors.Control;
            this.panel2.Controls.Add(this.needle1OffButton);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.needle1OnButton);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // needle1OffButton
            // 
            this.needle1OffButton.Checked = true;
            resources.ApplyResources(this.needle1OffButton, "needle1OffButton");
            this.needle1OffButton.Name = "needle1OffButton";
            this.needle1OffButton.TabStop = true;
            this.needle1OffButton.UseVisualStyleBackColor = true;
            this.needle1OffButton.Click += new EventHandler(this.needle1OffButton_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // needle1OnButton
            // 
            resources.ApplyResources(this.needle1OnButton, "needle1OnButton");
            this.needle1OnButton.Name = "needle1OnButton";
            this.needle1OnButton.UseVisualStyleBackColor = true;
            this.needle1OnButton.Click += new EventHandler(this.needle1OnButton_Click);
            // 
            // autoReferencingGroupBox
            // 
            this.autoReferencingGroupBox.Controls.Add(this.autoReferencingButton);
            resources.ApplyResources(this.autoReferencingGroupBox, "autoReferencingGroupBox");
            this.autoReferencingGroupBox.Name = "autoReferencingGroupBox";
            this.autoReferencingGroupBox.TabStop = false;
            // 
            // autoReferencingButton
            // 
            resources.ApplyResources(this.autoReferencingButton, "autoReferencingButton");
            this.autoReferencingButton.Name = "autoReferencingButton";
            this.autoReferencingButton.UseVisualStyleBackColor = true;
            this.autoReferencingButton.Click += new EventHandler(this.autoReferencingButton_Click);
            // 
            // ControlScreenHoudiniPlateAndNeedleConfig
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.needleConfigurationPanel);
            this.Controls.Add(this.panel7);
            this.Controls.Add(this.plateBox);
            this.Name = "ControlScreenHoudiniPlateAndNeedleConfig";
            this.plateBox.ResumeLayout(false);
            this.plateBox.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.panel7.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.panel8.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.needleConfigurationPanel.ResumeLayout(false);
            this.needleGroupBox.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.autoReferencingGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
