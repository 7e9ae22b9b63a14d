namespace Agilent.InstrDiag.Reporting
{
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// User control implementing a special radio button group class:
/// The radio buttons can be moved independently from each other.
/// </summary>
public class ReportOptionsRadioButtonGroup : UserControl, INotifyPropertyChanged
{
    /// <summary>
    /// Event pump
    /// </summary>
    private PropertyChangedEventHandler _eventHandler;

    /// <summary>
    /// Panel holding the three radio buttons.
    /// </summary>
    private System.Windows.Forms.Panel panelRadioButtons;

    /// <summary>
    /// Right radio button.
    /// </summary>
    private System.Windows.Forms.RadioButton radioButtonRight;

    /// <summary>
    /// Left radio button.
    /// </summary>
    private System.Windows.Forms.RadioButton radioButtonLeft;

    /// <summary>
    /// Middle radio button.
    /// </summary>
    private System.Windows.Forms.RadioButton radioButtonMiddle;

    /// <summary>
    /// Caption label.
    /// </summary>
    private System.Windows.Forms.Label labelText;

    /// <summary>
    /// Backing variable implementing the State property
    /// </summary>
    private ReportOptionsRadiogroupCheckState _state = ReportOptionsRadiogroupCheckState.Left;

    /// <summary>
    /// Defines the logical position of the middle radio button
    /// </summary>
    private int _radioButtonMiddleLeftPos = 0;

    /// <summary>
    /// Defines the logical position of the right radio button
    /// </summary>
    private int _radioButtonRightLeftPos = 0;

    /// <summary>
    /// View Designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Constructor, initializes the new ReportOptionsRadioButtonGroup class.
    /// </summary>
    public ReportOptionsRadioButtonGroup()
    {
        // The designer setup must run first: it creates the buttons and applies the resource sizes
        // that the positioning below reads.
        InitializeComponent();

        // Right button is anchored to the right side of the panel
        this.radioButtonRight.Left = this.panelRadioButtons.ClientSize.Width - this.radioButtonRight.Width;

        // Middle button is centered horizontally in the panel
        this.radioButtonMiddle.Left = (this.panelRadioButtons.ClientSize.Width - this.radioButtonMiddle.Width) / 2;
    }

    /// <summary>
    /// Gets and sets the check state of the radio button group, either ReportOptionsRadiogroupCheckState.Left, 
    /// ReportOptionsRadiogroupCheckState.Middle, or ReportOptionsRadiogroupCheckState.Right.
    /// </summary>
    public ReportOptionsRadiogroupCheckState State
    {
        get
        {
            return _state;
        }

        set
        {
            // Setting State from code also raises PropertyChanged("State"), because checking a
            // different button fires its CheckedChanged handler; if that button is already
            // checked, nothing is raised.
            this.SetState(value);
        }
    }

    /// <summary>
    /// Stores the given state and checks the matching radio button.
    /// </summary>
    /// <param name="state">New check state</param>
    private void SetState(ReportOptionsRadiogroupCheckState state)
    {
        // _state is stored before the button is checked, so the CheckedChanged handlers already
        // see the new state. A value outside the three cases is stored but leaves the buttons
        // unchanged.
        _state = state;
        switch (state)
        {
            case ReportOptionsRadiogroupCheckState.Left:
                this.radioButtonLeft.Checked = true;
                break;
            case ReportOptionsRadiogroupCheckState.Middle:
                this.radioButtonMiddle.Checked = true;
                break;
            case ReportOptionsRadiogroupCheckState.Right:
                this.radioButtonRight.Checked = true;
                break;
        }
    }

    /// <summary>
    /// Gets or sets the right button text. The right button is hidden when the text is empty.
    /// </summary>
    [Category("Appearance"), Localizable(true)]
    public string RadioButtonRightText
    {
        get
        {
            return this.radioButtonRight.Text;
        }

        set
        {
            this.radioButtonRight.Text = value;
            // Visibility follows the stored text, so a null or empty text hides the right button
            // and any non-empty text shows it again.
            this.radioButtonRight.Visible = !string.IsNullOrEmpty(this.radioButtonRight.Text);
        }
    }

    /// <summary>
    /// Gets or sets the logical position of the right radio button.
    /// </summary>
    public int RadioButtonRightPosLeft
    {
        get
        {
            return this.panelRadioButtons.Left + this.radioButtonRight.Left;
        }

        set
        {
            // Callers pass a position in this control's coordinates; it is made panel-relative
            // here, matching the getter that adds panelRadioButtons.Left back.
            value -= this.panelRadioButtons.Left;
            // Stores the offset from the centred position. Example: panel Left 100, client width
            // 300, button width 60, value 250 gives panel-relative 150, centre 120, offset 30.
            _radioButtonRightLeftPos = value - (this.panelRadioButtons.ClientSize.Width - this.radioButtonRight.Width) / 2;
            this.radioButtonRight.Left = value;
        }
    }

    /// <summary>
    /// Gets or sets the middle button text
    /// </summary>
    [Category("Appearance"), Localizable(true)]
    public string RadioButtonMiddleText
    {
        get
        {
            return this.radioButtonMiddle.Text;
        }

        set
        {
            this.radioButtonMiddle.Text = value;
        }
    }

    /// <summary>
    /// Gets or sets the left button text
    /// </summary>
    [Category("Appearance"), Localizable(true)]
    public string RadioButtonLeftText
    {
        get
        {
            return this.radioButtonLeft.Text;
        }

        set
        {
            this.radioButtonLeft.Text = value;

            // The button ends undocked; Fill must stay ahead of None, since dropping the second
            // line would leave the left button stretched over the whole panel.
            this.radioButtonLeft.Dock = DockStyle.Fill;
            this.radioButtonLeft.Dock = DockStyle.None;
        }
    }

    /// <summary>
    /// Gets or sets the logical position of the middle radio button. 
    /// </summary>
    public int RadioButtonMiddlePosLeft
    {
        get
        {
            return this.panelRadioButtons.Left + this.radioButtonMiddle.Left;
        }

        set
        {
            // Same conversion as the right button: the incoming value is relative to this control,
            // the stored Left relative to the panel.
            value -= this.panelRadioButtons.Left;
            _radioButtonMiddleLeftPos = value - (this.panelRadioButtons.ClientSize.Width - this.radioButtonMiddle.Width) / 2;
            this.radioButtonMiddle.Left = value;
        }
    }

    /// <summary>
    /// Gets the logical position of the left radio button
    /// </summary>
    public int RadioButtonLeftPosLeft
    {
        get
        {
            // There is no setter; the left button's position comes only from the designer
            // resources.
            return this.panelRadioButtons.Left + this.radioButtonLeft.Left;
        }
    }

    /// <summary>
    /// Gets or sets the control caption.
    /// </summary>
    [Category("Appearance"), Localizable(true)]
    public string Caption
    {
        get
        {
            return this.labelText.Text;
        }

        set
        {
            this.labelText.Text = value;
        }
    }

    /// <summary>
    /// Gets of sets the caption width. 
    /// </summary>
    public int CaptionWidth
    {
        get
        {
            return this.labelText.Width;
        }

        set
        {
            this.labelText.Width = value;
        }
    }

    /// <summary>
    /// Middle Button function, invoked by UI
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Parameter</param>
    private void radioButtonMiddle_CheckedChanged(object sender, System.EventArgs e)
    {
        // Checking one button unchecks its siblings, which fire CheckedChanged too; the Checked
        // test keeps it to one SetState and one PropertyChanged per change.
        if (this.radioButtonMiddle.Checked)
        {
            this.SetState(ReportOptionsRadiogroupCheckState.Middle);
            this.RaisePropertyChanged("State");
        }
    }

    /// <summary>
    /// Left Button function, invoked by UI
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Parameter</param>
    private void radioButtonLeft_CheckedChanged(object sender, System.EventArgs e)
    {
        if (this.radioButtonLeft.Checked)
        {
            this.SetState(ReportOptionsRadiogroupCheckState.Left);
            this.RaisePropertyChanged("State");
        }
    }

    /// <summary>
    /// Right Button function, invoked by UI
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Parameter</param>
    private void radioButtonRight_CheckedChanged(object sender, System.EventArgs e)
    {
        if (this.radioButtonRight.Checked)
        {
            this.SetState(ReportOptionsRadiogroupCheckState.Right);
            this.RaisePropertyChanged("State");
        }
    }

    /// <summary>
    /// Event, sent when a property changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            PropertyChangedEventHandler handler = this._eventHandler;
            PropertyChangedEventHandler expected;

            // Lock-free subscribe: the combined delegate is published only if _eventHandler is
            // still the one read; otherwise the loop retries with the newer value.
            do
            {
                expected = handler;
                PropertyChangedEventHandler updated = (PropertyChangedEventHandler)System.Delegate.Combine(expected, value);
                handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._eventHandler, updated, expected);
            }
            while (handler != expected);
        }

        remove
        {
            PropertyChangedEventHandler handler = this._eventHandler;
            PropertyChangedEventHandler expected;
            // Same retry loop as add; removing a handler that was never added leaves the list
            // unchanged.
            do
            {
                expected = handler;
                PropertyChangedEventHandler updated = (PropertyChangedEventHandler)System.Delegate.Remove(expected, value);
                handler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._eventHandler, updated, expected);
            }
            while (handler != expected);
        }
    }

    /// <summary>
    /// Sends an event of a given property name.
    /// </summary>
    /// <param name="propertyName">Property Name</param>
    private void RaisePropertyChanged(string propertyName)
    {
        if (this._eventHandler != null)
        {
            // The name passed must match the public State property so that bindings listening for
            // it refresh.
            this._eventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// SizeChanged Event handler for the panel holding the three radio buttons.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Parameter</param>
    private void panelRadioButtons_SizeChanged(object sender, System.EventArgs e)
    {
        // ensure all buttons are always vertically centered
        this.radioButtonLeft.Top = this.panelRadioButtons.Height / 2 - this.radioButtonLeft.Height / 2;
        // Each half is rounded down separately; example: panel height 25 and button height 17 give
        // 12 - 8 = 4.
        this.radioButtonMiddle.Top = this.panelRadioButtons.Height / 2 - this.radioButtonMiddle.Height / 2;
        this.radioButtonRight.Top = this.panelRadioButtons.Height / 2 - this.radioButtonRight.Height / 2;
    }

    /// <summary>
    /// Disposes the object instance
    /// </summary>
    /// <param name="disposing">true if managed objects should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }

        base.Dispose(disposing);
    }
 
    #region Component Designer generated code
    /// <summary>
    /// Designer support function - do not modify
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportOptionsRadioButtonGroup));
        this.panelRadioButtons = new System.Windows.Forms.Panel();
        this.radioButtonLeft = new System.Windows.Forms.RadioButton();
        this.radioButtonMiddle = new System.Windows.Forms.RadioButton();
        this.radioButtonRight = new System.Windows.Forms.RadioButton();
        this.labelText = new System.Windows.Forms.Label();
        this.panelRadioButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // panelRadioButtons
        // 
        this.panelRadioButtons.Controls.Add(this.radioButtonLeft);
        this.panelRadioButtons.Controls.Add(this.radioButtonMiddle);
        this.panelRadioButtons.Controls.Add(this.radioButtonRight);
        resources.ApplyResources(this.panelRadioButtons, "panelRadioButtons");
        this.panelRadioButtons.Name = "panelRadioButtons";
        this.panelRadioButtons.SizeChanged += new System.EventHandler(this.panelRadioButtons_SizeChanged);
        // 
        // radioButtonLeft
        // 
        resources.ApplyResources(this.radioButtonLeft, "radioButtonLeft");
        this.radioButtonLeft.Name = "radioButtonLeft";
        this.radioButtonLeft.TabStop = true;
        this.radioButtonLeft.UseVisualStyleBackColor = true;
        this.radioButtonLeft.CheckedChanged += new System.EventHandler(this.radioButtonLeft_CheckedChanged);
        // 
        // radioButtonMiddle
        // 
        resources.ApplyResources(this.radioButtonMiddle, "radioButtonMiddle");
        this.radioButtonMiddle.Name = "radioButtonMiddle";
        this.radioButtonMiddle.TabStop = true;
        this.radioButtonMiddle.UseVisualStyleBackColor = true;
        this.radioButtonMiddle.CheckedChanged += new System.EventHandler(this.radioButtonMiddle_CheckedChanged);
        // 
        // radioButtonRight
        // 
        resources.ApplyResources(this.radioButtonRight, "radioButtonRight");
        this.radioButtonRight.Name = "radioButtonRight";
        this.radioButtonRight.TabStop = true;
        this.radioButtonRight.UseVisualStyleBackColor = true;
        this.radioButtonRight.CheckedChanged += new System.EventHandler(this.radioButtonRight_CheckedChanged);
        // 
        // labelText
        // 
        resources.ApplyResources(this.labelText, "labelText");
        this.labelText.Name = "labelText";
        // 
        // $this
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.panelRadioButtons);
        this.Controls.Add(this.labelText);
        this.Name = "ReportOptionsRadioButtonGroup";
        this.panelRadioButtons.ResumeLayout(false);
        this.panelRadioButtons.PerformLayout();
        this.ResumeLayout(false);
    }
    #endregion
}
}
