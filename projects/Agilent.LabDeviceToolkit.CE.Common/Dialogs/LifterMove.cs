/*
 * Lets an operator pick a preset or custom position for one lifter, validates the value entered
 * for it and raises MoveLifterNow to request the move. Initialize must run first: it reads the
 * load offset and occupied vial from the instrument, builds m_Positions and fills the combo box in
 * the same order. Selection changes, value edits and a delayed validation timer all lead to
 * CheckPositionRanges, which enables or disables the move button. UpdateLifterPosition queries the
 * instrument to show the current vial or height and recomputes IsSafe.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.CE.Common.Actions;
using Agilent.LabDeviceToolkit.CE.Common.Controls;
using Agilent.LabDeviceToolkit.CE.Common.Instrument;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.CE.Common.Dialogs
{
    /// <summary>
    /// Dialog for lifter moving
    /// </summary>
    public class LifterMove : UserControl
    {
        /// <summary>
        /// Delegate for move lifter
        /// </summary>
        public delegate void ActOnLifterMove(object sender, VialState lifter, LifterPositionIndex position, double height, int vial);
        /// <summary>
        /// Raised by btnMove_Click with the lifter and the selected position index. The numeric
        /// box's value is passed twice, as a height in millimeters and as a vial number truncated
        /// to int, and handlers pick the one that applies.
        /// </summary>
        public event ActOnLifterMove MoveLifterNow;

        private GroupBox grpLifter;
        private Label lblPositionVial;
        private NumericUpDown numPositionVial;
        private ComboBox cmblifterPosition;
        private Button btnMove;
        private Label lblCurrentPosition;
        private ErrorProvider m_ErrorIndicator;

        private string m_LifterName = Resources.Lifter_UpperCase_Inlet;
        private VialState m_LifterIndex = VialState.Inlet;
        private InstrumentInfo m_Instrument = null;
        /// <summary>
        /// Load offset used for the Loaded height. Initialize replaces it with the instrument's
        /// LOFS? reply and sets it back to 4 when that reply is not an integer.
        /// </summary>
        private int m_LOFS = 4;

        /// <summary>
        /// Kept parallel to cmblifterPosition.Items. Both are rebuilt together in Initialize, and
        /// every handler looks up the selected entry through the combo's SelectedIndex.
        /// </summary>
        private List<LifterPosition> m_Positions = new List<LifterPosition>();
        /// <summary>
        /// Keeps cmblifterPosition_SelectedIndexChanged inactive while Initialize fills the list.
        /// Each SelectedIndex assignment fires that handler before all positions exist.
        /// </summary>
        private bool m_Initializing = true;

        /// <summary>
        /// One-second refresh of the displayed position. It is created disabled, and StopMonitoring
        /// stops it.
        /// </summary>
        private System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();
        private ToolTip m_ToolTip = new ToolTip();
        /// <summary>
        /// Two-second delay between typing into or dropping onto the numeric box and validating its
        /// text. The tick handler stops it after one run, so it fires once per request.
        /// </summary>
        private System.Windows.Forms.Timer m_TimerValidation = new System.Windows.Forms.Timer();

        /// <summary>
        /// True when the selected or last moved position is Unloaded, Loaded or Sealed. Recomputed
        /// in btnMove_Click and UpdateLifterPosition.
        /// </summary>
        private bool m_IsSafe = true;
        /// <summary>
        /// Set after a move to Custom and cleared before each move.
        /// </summary>
        private bool m_IsResetRequired = false;

        private IContainer components = null;

        public LifterMove()
        {
            InitializeComponent();

            m_Timer.Interval = 1000;
            m_Timer.Enabled = false;
            m_Timer.Tick +=new EventHandler(m_Timer_Tick);

            m_ToolTip.SetToolTip(btnMove, Resources.Action_MoveLifter_Desc);

            m_TimerValidation.Interval = 2000;
            m_TimerValidation.Tick +=new EventHandler(m_TimerValidation_Tick);

            numPositionVial.DragDrop +=new DragEventHandler(num_DragDrop);
            numPositionVial.KeyUp += new KeyEventHandler(num_Key);

            Resize +=new EventHandler(LifterMove_Resize);
        }

        /// <summary>
        /// The setter updates only the move button tooltip; the positions list is rebuilt only by
        /// Initialize.
        /// </summary>
        public VialState LifterIndex
        {
            get { return m_LifterIndex; }
            set
            {
                m_LifterIndex = value;
                m_ToolTip.SetToolTip(btnMove, string.Format(Resources.Move, string.Format(Resources.Label_Lifter, VialAction.LifterNameLow(m_LifterIndex))));
            }
        }

        public string LifterName
        {
            get { return m_LifterName; }
            set
            {
                m_LifterName = value;
                grpLifter.Text = string.Format(Resources.Label_Lifter, m_LifterName);
            }
        }

        public InstrumentInfo Instrument
        {
            get { return m_Instrument; }
            set
            {
                // The old instrument's handler is removed before switching, so reassigning never
                // leaves the control subscribed to two instruments or twice to one.
                if (m_Instrument != null)
                {
                    m_Instrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(m_Instrument_OnEvent);
                }

                m_Instrument = value;

                if (m_Instrument != null)
                {
                    m_Instrument.OnEvent += new EventHandler<ComponentDataEventArgs>(m_Instrument_OnEvent);
                }
            }
        }

        /// <summary>
        /// Only events carrying LCEventData with code number 15500 refresh the display. The refresh
        /// runs on the control's thread through Invoke, which blocks the raising thread until it
        /// finishes.
        /// </summary>
        void m_Instrument_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData eventData = e.Data as LCEventData;
            if (null != eventData)
            {
                if (15500 == eventData.CodeNumber)
                {
                    this.Invoke(new MethodInvoker(() => { UpdateLifterPosition(false); }));
                }
            }
        }

        public bool IsSafe
        {
            get { return m_IsSafe; }
            set { m_IsSafe = value; }
        }

        public bool IsResetRequired
        {
            get { return m_IsResetRequired; }
            set { m_IsResetRequired = value; }
        }

        /// <summary>
        /// True only when the LIFTER:OCCUPIED? reply parses as a positive integer. No instrument or
        /// an unparsable reply yields -1, and thus false.
        /// </summary>
        public bool IsLifterOccupied
        {
            get { return 0 < GetLifterOccupied(); }
        }

        /// <summary>
        /// Stacks the controls below the combo box. Example: combo Top 20 and Height 21 put the
        /// vial label at 46 and the numeric box at 51. With a label height of 13, the
        /// current-position label and the move button go to 64.
        /// </summary>
        void LifterMove_Resize(object sender, EventArgs e)
        {
            lblPositionVial.Top = cmblifterPosition.Top + cmblifterPosition.Height + 5;
            numPositionVial.Top = lblPositionVial.Top + 5;
            lblCurrentPosition.Top = lblPositionVial.Top + lblPositionVial.Height + 5;
            btnMove.Top = lblCurrentPosition.Top;
        }

        void m_Timer_Tick(object sender, EventArgs e)
        {
            UpdateLifterPosition(false);
        }

        private void cmblifterPosition_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped while Initialize is populating the list; Initialize calls this handler
            // itself once the list is complete.
            if (!m_Initializing)
            {
                bool updateEditBox = false;

                switch (m_Positions[cmblifterPosition.SelectedIndex].Index)
                {
                    case LifterPositionIndex.Unloaded:
                        lblPositionVial.Visible = false;
                        numPositionVial.Visible = false;
                        break;
                    // Custom edits a height from 0 to 77.6 mm in 0.1 mm steps. The maximum is 776
                    // at scale 1, equal to MaximumHeightSave.
                    case LifterPositionIndex.Custom:
                        lblPositionVial.Visible = true;
                        numPositionVial.Visible = true;
                        lblPositionVial.Text = Resources.Label_Position;
                        numPositionVial.DecimalPlaces = 1;
                        numPositionVial.Increment = new decimal(1, 0, 0, false, 1);
                        numPositionVial.Minimum = new decimal(0);
                        numPositionVial.Maximum = new decimal(776, 0, 0, false, 1);
                        break;
                    // Every other preset edits a vial number from 1 to 50 in steps of 1.0, and
                    // asks the refresh to copy the currently occupied vial into the box.
                    default:
                        lblPositionVial.Visible = true;
                        numPositionVial.Visible = true;
                        lblPositionVial.Text = Resources.Label_Vial;
                        numPositionVial.DecimalPlaces = 0;
                        numPositionVial.Increment = new decimal(10, 0, 0, false, 1);
                        numPositionVial.Minimum = new decimal(1);
                        numPositionVial.Maximum = new decimal(50);
                        updateEditBox = true;
                        break;
                }

                // The refresh runs before the range check, so the check sees any vial number the
                // refresh copied into the box.
                UpdateLifterPosition(updateEditBox);
                CheckPositionRanges();
            }
        }

        private void btnMove_Click(object sender, EventArgs e)
        {
            if (null != MoveLifterNow)
            {
                // Guards against no selection (index -1) before reading m_Positions.
                if ((cmblifterPosition.SelectedIndex >= 0) && (cmblifterPosition.SelectedIndex < m_Positions.Count))
                {
                    LifterPositionIndex position = m_Positions[cmblifterPosition.SelectedIndex].Index;
                    // The reset flag is cleared before the handlers run and set afterwards only
                    // for Custom, so handlers reading it during the event see false.
                    m_IsResetRequired = false;
                    m_IsSafe = IsLifterPositionSafe(position);

                    // Example: a Custom height of 42.7 is passed as 42.7 and, truncated, as vial
                    // 42.
                    MoveLifterNow.Invoke(this, m_LifterIndex, m_Positions[cmblifterPosition.SelectedIndex].Index, (double)numPositionVial.Value, (int)numPositionVial.Value);

                    m_IsResetRequired = GetIsResetRequired(position);
                }
            }

            // Runs even with no subscriber, refreshing the display and IsSafe from the current
            // selection.
            UpdateLifterPosition(false);
        }

        /// <summary>
        /// Is the lifter position safe for the vial
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static bool IsLifterPositionSafe(LifterPositionIndex position)
        {
            return LifterPositionIndex.Unloaded == position ||
                LifterPositionIndex.Loaded == position ||
                LifterPositionIndex.Sealed == position;
        }

        /// <summary>
        /// Is lifter position required reset after move
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static bool GetIsResetRequired(LifterPositionIndex position)
        {
            return LifterPositionIndex.Custom == position;
        }

        /// <summary>
        /// Returns the raw occupied reply. Initialize and UpdateLifterPosition treat such a reply
        /// as a vial number only when it lies in 1..50. -1 means no instrument or a non-integer
        /// reply.
        /// </summary>
        private int GetLifterOccupied()
        {
            if (null == m_Instrument)
            {
                return -1;
            }

            int occupied = -1;
            string occupiedstr = m_Instrument.SendCommandWithReplyParam(m_Instrument.CEModule, string.Format("LIFTER:OCCUPIED? {0}", (int)m_LifterIndex), 1, false);

            if (!int.TryParse(occupiedstr, out occupied))
            {
                return -1;
            }

            return occupied;
        }

        /// <summary>
        /// Initializes the control for a lifter of an instrument
        /// </summary>
        /// <param name="lifterIndex"></param>
        /// <param name="instrument"></param>
        public void Initialize(VialState lifterIndex, InstrumentInfo instrument)
        {
            try
            {
                m_Initializing = true;

                // Assigned directly rather than through the Instrument setter, so no OnEvent
                // subscription is added here.
                m_Instrument = instrument;
                m_LifterIndex = lifterIndex;

                switch (m_LifterIndex)
                {
                    case VialState.Inlet:
                        LifterName = Resources.Lifter_UpperCase_Inlet;
                        break;
                    case VialState.Outlet:
                        LifterName = Resources.Lifter_UpperCase_Outlet;
                        break;
                    case VialState.Replenish:
                        LifterName = Resources.Lifter_UpperCase_Replenish;
                        break;
                }

                m_ToolTip.SetToolTip(btnMove, string.Format(Resources.Move, string.Format(Resources.Label_Lifter, VialAction.LifterNameLow(m_LifterIndex))));

                // Only a reply of 1..50 counts as a loaded vial; any other value or a parse
                // failure leaves this false.
                bool isvialloaded = false;
                if (null != m_Instrument)
                {
                    string lofsstr = m_Instrument.SendCommandWithReplyParam(m_Instrument.CEModule, "LOFS?", 0, false);
                    if (!int.TryParse(lofsstr, out m_LOFS))
                    {
                        m_LOFS = 4;
                    }

                    int occupied = 1;
                    string occupiedstr = m_Instrument.SendCommandWithReplyParam(m_Instrument.CEModule, string.Format("LIFTER:OCCUPIED? {0}", (int)m_LifterIndex), 1, false);
                    if (int.TryParse(occupiedstr, out occupied))
                    {
                        if ((occupied >= 1) && (occupied <= 50))
                        {
                            isvialloaded = true;
                        }
                    }
                }

                // Add lifter positions
                m_Positions.Clear();
                m_Positions.Add(new LifterPosition(LifterPositionIndex.Unloaded, m_LifterIndex, m_LOFS));
                m_Positions.Add(new LifterPosition(LifterPositionIndex.Loaded, m_LifterIndex, m_LOFS));
                m_Positions.Add(new LifterPosition(LifterPositionIndex.Sealed, m_LifterIndex, m_LOFS));
                // Unloaded, Loaded and Sealed always come first and Custom always last. A
                // Replenish lifter gets 8 entries with its own alignment pair; any other lifter
                // gets 10, with the long and short pairs.
                if (VialState.Replenish == m_LifterIndex)
                {
                    m_Positions.Add(new LifterPosition(LifterPositionIndex.LowerAlignmentReplenish, m_LifterIndex, m_LOFS));
                    m_Positions.Add(new LifterPosition(LifterPositionIndex.UpperAlignmentReplenish, m_LifterIndex, m_LOFS));
                }
                else
                {
                    m_Positions.Add(new LifterPosition(LifterPositionIndex.LowerAlignmentLong, m_LifterIndex, m_LOFS));
                    m_Positions.Add(new LifterPosition(LifterPositionIndex.UpperAlignmentLong, m_LifterIndex, m_LOFS));
                    m_Positions.Add(new LifterPosition(LifterPositionIndex.LowerAlignmentShort, m_LifterIndex, m_LOFS));
                    m_Positions.Add(new LifterPosition(LifterPositionIndex.UpperAlignmentShort, m_LifterIndex, m_LOFS));
                }

                m_Positions.Add(new LifterPosition(LifterPositionIndex.Capillary15mmAboveBottomOfVial, m_LifterIndex, m_LOFS));
                m_Positions.Add(new LifterPosition(LifterPositionIndex.CapillaryAtBottomOfVial, m_LifterIndex, m_LOFS));
                m_Positions.Add(new LifterPosition(LifterPositionIndex.Custom, m_LifterIndex, m_LOFS));

                cmblifterPosition.Items.Clear();
                foreach (LifterPosition position in m_Positions)
                {
                    cmblifterPosition.Items.Add(position.NameWithHeight);
                    
                    // With a vial loaded, Unloaded is preselected; otherwise Loaded is. The
                    // selection is the item just added, whose index matches its place in
                    // m_Positions.
                    if (isvialloaded)
                    {
                        if (LifterPositionIndex.Unloaded == position.Index)
                        {
                            cmblifterPosition.SelectedIndex = cmblifterPosition.Items.Count - 1;
                        }
                    }
                    else
                    {
                        if (LifterPositionIndex.Loaded == position.Index)
                        {
                            cmblifterPosition.SelectedIndex = cmblifterPosition.Items.Count - 1;
                        }
                    }
                }

                // Cleared before the explicit handler call below, so that call is not skipped by
                // the handler's own guard.
                m_Initializing = false;
                // Must be after combobox selection
                this.Invoke(new MethodInvoker(() => { cmblifterPosition_SelectedIndexChanged(this, EventArgs.Empty); }));
            }
            catch(Exception ex)
            {
                // Any exception, including an instrument query failure, is logged and not
                // rethrown. The finally block still clears the flag so later selections are
                // handled.
                CEException.LogError(ex);
            }
            finally
            {
                m_Initializing = false;
            }
        }

        /// <summary>
        /// Update lifter postion
        /// </summary>
        /// <param name="updateEditBox"></param>
        public void UpdateLifterPosition(bool updateEditBox)
        {
            try
            {
                // Instrument queries run only when an instrument is set and initialized. The
                // tooltip and IsSafe update below runs either way.
                if ((m_Instrument != null) && m_Instrument.IsInitialized())
                {
                    if (IsCustomPosition())
                    {
                        // Custom
                        int index = int.Parse(m_Instrument.SendCommandWithReplyParam(m_Instrument.CEModule, string.Format("LIFTER:GETINDEX? {0}", (int)m_LifterIndex), 1, false));
                        // The step index from LIFTER:GETINDEX? is read with int.Parse, so a
                        // non-integer reply throws and lands in the catch.
                        // MoveLifter.CalcStepsToMM turns the index into millimeters, shown with
                        // one decimal.
                        double height = MoveLifter.CalcStepsToMM(index);

                        lblCurrentPosition.Text = string.Format(Thread.CurrentThread.CurrentCulture.NumberFormat, "{0:N1} {1}", height, Resources.Unit_MilliMeters);
                        if (updateEditBox)
                        {
                            numPositionVial.Value = (decimal)height;
                        }
                    }
                    else
                    {
                        // Vial
                        int index = 1;
                        // For preset positions, the label shows the reply text as the occupied
                        // vial number, and only when it lies in 1..50.
                        string indexstr = m_Instrument.SendCommandWithReplyParam(m_Instrument.CEModule, string.Format("LIFTER:OCCUPIED? {0}", (int)m_LifterIndex), 1, false);
                        if (!int.TryParse(indexstr, out index))
                        {
                            lblCurrentPosition.Text = string.Empty;
                        }
                        else
                        {
                            if ((index >= 1) && (index <= 50))
                            {
                                lblCurrentPosition.Text = indexstr;
                                if (updateEditBox)
                                {
                                    numPositionVial.Value = (decimal)index;
                                }
                            }
                            else
                            {
                                // An out-of-range reply such as 0 resets the box to vial 1, the
                                // lowest value the vial range allows.
                                if (updateEditBox)
                                {
                                    numPositionVial.Value = new decimal(1);
                                }
                                lblCurrentPosition.Text = string.Empty;
                            }
                        }
                    }
                }
                if ((cmblifterPosition.SelectedIndex >= 0) && (cmblifterPosition.SelectedIndex < m_Positions.Count))
                {
                    m_ToolTip.SetToolTip(cmblifterPosition, m_Positions[cmblifterPosition.SelectedIndex].NameWithHeight);
                    m_IsSafe = IsLifterPositionSafe(m_Positions[cmblifterPosition.SelectedIndex].Index);
                }
            }
            catch (Exception ex)
            {
                CEException.LogError(ex);
            }
        }

        public void EnableActions(bool enabled)
        {
            if(m_Instrument != null)
            {
                // Each control is enabled only when requested and the instrument is not in
                // OccupyState.OccupiedByOther. Without an instrument, all three stay disabled.
                cmblifterPosition.Enabled = enabled && !(OccupyState.OccupiedByOther == m_Instrument.OccupiedState);
                numPositionVial.Enabled = enabled && !(OccupyState.OccupiedByOther == m_Instrument.OccupiedState);
                btnMove.Enabled = enabled && !(OccupyState.OccupiedByOther == m_Instrument.OccupiedState);
            }
            else
            {
                cmblifterPosition.Enabled = false;
                numPositionVial.Enabled = false;
                btnMove.Enabled = false;
            }
        }

        public bool IsCustomPosition()
        {
            if ((cmblifterPosition.SelectedIndex >= 0) && (cmblifterPosition.SelectedIndex < m_Positions.Count))
            {
                return (m_Positions[cmblifterPosition.SelectedIndex].Index == LifterPositionIndex.Custom);
            }

            return false;
        }

        public void StartMonitoring()
        {
        }

        public void StopMonitoring()
        {
            m_Timer.Stop();
        }

        /// <summary>
        /// Reading Value makes NumericUpDown parse the typed text and clamp it to Minimum..Maximum,
        /// and assigning it back commits the result. For example, 60 typed for a vial becomes 50
        /// before the range check. Empty text is left alone, but the timer stops either way.
        /// </summary>
        void m_TimerValidation_Tick(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(numPositionVial.Text))
            {
                numPositionVial.Value = numPositionVial.Value;
                CheckPositionRanges();
            }

            m_TimerValidation.Stop();
        }

        void num_Key(object sender, KeyEventArgs e)
        {
            RequestValidation(sender);
        }

        void num_DragDrop(object sender, DragEventArgs e)
        {
            RequestValidation(sender);
        }

        /// <summary>
        /// Clears the error and disables Move until the timer tick validates the text, so a
        /// half-typed value cannot be sent. The sender argument is not used.
        /// </summary>
        private void RequestValidation(object sender)
        {
            m_TimerValidation.Start();
            m_ErrorIndicator.SetError(numPositionVial, string.Empty);
            m_ToolTip.RemoveAll();
            btnMove.Enabled = false;
        }

        private void numPositionVial_ValueChanged(object sender, EventArgs e)
        {
            CheckPositionRanges();
        }

        /// <summary>
        /// Decides whether Move is enabled. Unloaded is always valid, and Custom checks the height
        /// with MoveLifter.IsApplicableLifterHeight. Every other preset needs an instrument whose
        /// IsReadyToRunVial accepts the vial number; without an instrument the result is false with
        /// empty error text.
        /// </summary>
        private void CheckPositionRanges()
        {
            string error = string.Empty;
            bool result = true;

            switch (m_Positions[cmblifterPosition.SelectedIndex].Index)
            {
                case LifterPositionIndex.Unloaded:
                    result = true;
                    break;
                case LifterPositionIndex.Custom:
                    result = MoveLifter.IsApplicableLifterHeight((double)numPositionVial.Value, out error);
                    break;
                default:
                    result = (null != m_Instrument) && m_Instrument.IsReadyToRunVial((int)numPositionVial.Value, out error);
                    break;
            }

            // The error text is shown both as the ErrorProvider message and as the numeric box's
            // tooltip.
            if (result)
            {
                m_ErrorIndicator.SetError(numPositionVial, string.Empty);
                m_ToolTip.RemoveAll();
                btnMove.Enabled = true;
            }
            else
            {
                m_ErrorIndicator.SetError(numPositionVial, error);
                m_ToolTip.SetToolTip(numPositionVial, error);
                btnMove.Enabled = false;
            }
        }

        /// <summary>
        /// Disposes the designer components, both timers and the tooltip, then disposes the
        /// instrument and drops the reference. Exceptions from that disposal are swallowed, so
        /// base.Dispose still runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                m_Timer.Dispose();
                m_TimerValidation.Dispose();
                m_ToolTip.Dispose();
            }

            try
            {
                if (null != m_Instrument)
                {
                    m_Instrument.Dispose();
                    m_Instrument = null;
                }
            }
            catch
            {
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The numeric box starts at one decimal place with a maximum of 77.6 (776
        /// at scale 1). The ValueChanged, SelectedIndexChanged and Click handlers are wired here,
        /// and texts and placement come from the control's resources.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LifterMove));
            grpLifter = new GroupBox();
            lblPositionVial = new Label();
            numPositionVial = new NumericUpDown();
            cmblifterPosition = new ComboBox();
            btnMove = new Button();
            lblCurrentPosition = new Label();
            m_ErrorIndicator = new ErrorProvider(components);
            grpLifter.SuspendLayout();
            ((ISupportInitialize)numPositionVial).BeginInit();
            ((ISupportInitialize)m_ErrorIndicator).BeginInit();
            SuspendLayout();
            // 
            // grpLifter
            // 
            grpLifter.BackColor = Color.Transparent;
            grpLifter.Controls.Add(lblPositionVial);
            grpLifter.Controls.Add(numPositionVial);
            grpLifter.Controls.Add(cmblifterPosition);
            grpLifter.Controls.Add(btnMove);
            grpLifter.Controls.Add(lblCurrentPosition);
            resources.ApplyResources(grpLifter, "grpLifter");
            grpLifter.Name = "grpLifter";
            grpLifter.TabStop = false;
            // 
            // lblPositionVial
            // 
            resources.ApplyResources(lblPositionVial, "lblPositionVial");
            lblPositionVial.Name = "lblPositionVial";
            lblPositionVial.Tag = "Outlet";
            // 
            // numPositionVial
            // 
            numPositionVial.DecimalPlaces = 1;
            resources.ApplyResources(numPositionVial, "numPositionVial");
            m_ErrorIndicator.SetIconAlignment(numPositionVial, (ErrorIconAlignment)resources.GetObject("numPositionVial.IconAlignment"));
            numPositionVial.Maximum = new decimal(new int[] { 776, 0, 0, 65536 });
            numPositionVial.Name = "numPositionVial";
            numPositionVial.Tag = "Outlet";
            numPositionVial.ValueChanged += new EventHandler(numPositionVial_ValueChanged);
            // 
            // cmblifterPosition
            // 
            cmblifterPosition.Cursor = Cursors.Hand;
            cmblifterPosition.DropDownStyle = ComboBoxStyle.DropDownList;
            cmblifterPosition.DropDownWidth = 250;
            resources.ApplyResources(cmblifterPosition, "cmblifterPosition");
            cmblifterPosition.FormattingEnabled = true;
            cmblifterPosition.Name = "cmblifterPosition";
            cmblifterPosition.Tag = "Outlet";
            cmblifterPosition.SelectedIndexChanged += new EventHandler(cmblifterPosition_SelectedIndexChanged);
            // 
            // btnMove
            // 
            btnMove.BackColor = Color.LightGray;
            resources.ApplyResources(btnMove, "btnMove");
            btnMove.ForeColor = SystemColors.ControlText;
            btnMove.Name = "btnMove";
            btnMove.Tag = "Outlet";
            btnMove.UseVisualStyleBackColor = false;
            btnMove.Click += new EventHandler(btnMove_Click);
            // 
            // lblCurrentPosition
            // 
            lblCurrentPosition.BackColor = Color.Transparent;
            resources.ApplyResources(lblCurrentPosition, "lblCurrentPosition");
            lblCurrentPosition.Name = "lblCurrentPosition";
            lblCurrentPosition.Tag = "Outlet";
            // 
            // m_ErrorIndicator
            // 
            m_ErrorIndicator.ContainerControl = this;
            // 
            // LifterMove
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Transparent;
            Controls.Add(grpLifter);
            Name = "LifterMove";
            grpLifter.ResumeLayout(false);
            ((ISupportInitialize)numPositionVial).EndInit();
            ((ISupportInitialize)m_ErrorIndicator).EndInit();
            ResumeLayout(false);
        }
    }
}
