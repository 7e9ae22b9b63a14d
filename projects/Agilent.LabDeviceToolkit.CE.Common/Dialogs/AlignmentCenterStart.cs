/*
 * Dialog where the user chooses whether alignment runs with the tray door closed or open, while a
 * colored circle shows the door's actual state. Assigning Instrument subscribes to its events and
 * reads the current door state. Door-state events, which may come from another thread, are
 * marshalled onto the UI thread before the status is refreshed. UpdateStatus enables Continue only
 * when the actual door state matches the chosen mode and the confirmation box is checked. The
 * chosen mode is kept in a static field, so the next dialog opens with the same choice
 * preselected.
 */
namespace Agilent.LabDeviceToolkit.CE.Common.Dialogs {
  using System;

  using System.Windows.Forms;
  using System.ComponentModel;
  using System.Drawing;


  using Common.Instrument;
  using IO;
  using Windows.Forms.VisualStyles;

  public class AlignmentCenterStart : Form, ILdtVisualStyleSupport {
    private System.Windows.Forms.Label lblDoorStatus;
    private System.Windows.Forms.Label lblWantOpenClose;
    private System.Windows.Forms.Panel panelStatus;
    private System.Windows.Forms.Button btnContinue;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.RadioButton rdbClosed;
    private System.Windows.Forms.RadioButton rdbOpened;
    private System.Windows.Forms.Label lblPurposeOpen;
    private System.Windows.Forms.Label lblPurposeClosed;
    private System.Windows.Forms.CheckBox chkConfirm;
    private System.Windows.Forms.Label lblWarningHeaderClosed;
    private System.Windows.Forms.Label lblWarningHeaderOpened;
    private System.Windows.Forms.Label lblWarningOpened;
    private System.Windows.Forms.Label lblWarningClosed;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelStatus;

    private InstrumentInfo m_Instrument = null;
    public InstrumentInfo Instrument {
      get { return m_Instrument; }
      // Unsubscribes from the old instrument before replacing it, so the form never stays attached
      // to two instruments. Assigning null only detaches, and the last known door state is kept.
      set {
        if (m_Instrument != null) {
          if (null != m_Instrument.Instrument) {
            m_Instrument.Instrument.OnEvent -= OnInstrumentEvent;
          }
        }

        m_Instrument = value;

        if (null != m_Instrument) {
          if (null != m_Instrument.Instrument) {
            m_Instrument.Instrument.OnEvent += OnInstrumentEvent;
          }

          GetInitialTrayDoorState();
        }
      }
    }

    /// <summary>
    /// Static, so it is shared by all instances. UpdateStatus rewrites it on every radio change,
    /// even when the dialog is later cancelled.
    /// </summary>
    private static TrayDoorState  m_AlignmentOperationMode = TrayDoorState.Closed;
    public  TrayDoorState  AlignmentOperationMode { get { return m_AlignmentOperationMode; } }

    /// <summary>
    /// Painted by panelStatus_Paint: green when the door matches the chosen mode, yellow when it
    /// does not.
    /// </summary>
    Brush m_StatusBrush = Brushes.Green;

    /// <summary>
    /// Assumes a closed door until an instrument lookup or an event says otherwise.
    /// </summary>
    TrayDoorState m_ActualTrayDoorState = TrayDoorState.Closed;
    public TrayDoorState ActualTrayDoorState { get { return m_ActualTrayDoorState; } }

    ToolTip m_ToolTip = new ToolTip();

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
 
    public AlignmentCenterStart() {
      InitializeComponent();

      lblPurposeClosed.Text = Resources.AlignmentStart_PurposeClosed;
      lblPurposeOpen.Text   = Resources.AlignmentStart_PurposeOpened;
      lblWarningClosed.Text = Resources.AlignmentCenter_CloseDoorModeWarning; 
      lblWarningOpened.Text = Resources.AlignmentCenter_OpenDoorModeWarning;

      m_ToolTip.SetToolTip(btnCancel,               Resources.AlignmentStart_CancelTip);
      m_ToolTip.SetToolTip(tableLayoutPanelStatus,  Resources.AlignmentStart_StatusTip);
      m_ToolTip.SetToolTip(panelStatus,             Resources.AlignmentStart_StatusTip);
      m_ToolTip.SetToolTip(lblDoorStatus,           Resources.AlignmentStart_StatusTip);

      // Overrides the designer default, which checks rdbClosed. Setting Checked may raise
      // CheckedChanged and run UpdateStatus early; the explicit call below covers the case where
      // nothing changed.
      if (TrayDoorState.Closed == m_AlignmentOperationMode) {
        rdbClosed.Checked = true;
        rdbOpened.Checked = false;
      } else {
        rdbOpened.Checked = true;
        rdbClosed.Checked = false;
      }

      UpdateStatus();

      SetColors();
    }

    public void SetColors() {
      // Without this flag, the colors from the designer or visual style are left untouched.
      if (IRPSystemUI.SetColorsProgrammatically) {
        this.BackColor = ApplicationColors.ControlBackground;
        ApplicationColors.SetButtonStyle(btnContinue);
        ApplicationColors.SetButtonStyle(btnCancel);      
      }
    }

    #region Event Handler for LCDC Event MSG

    private void GetInitialTrayDoorState() {
      try {
        // Resets to Closed first, so a skipped or failed lookup leaves the Closed default. The
        // query runs only for an initialized instrument that has both a CE module and an
        // instrument object. Exceptions are logged, not rethrown.
        m_ActualTrayDoorState = TrayDoorState.Closed;

        if (null != m_Instrument && m_Instrument.IsInitialized()) {
          if (null != m_Instrument.CEModule && null != m_Instrument.Instrument) {
            ReceiveAndDisplayTrayDoorState(m_Instrument.Instrument.LookupStateMachine(m_Instrument.CEModule, "TrayDoor"));
          }
        }
      } catch (Exception ex) {
        CEException.LogError(ex);
      }
    }

    void OnInstrumentEvent(object sender, ComponentDataEventArgs e) {
      // Every instrument event is routed here whatever its kind; filtering by event type happens
      // in ReceiveAndDisplayTrayDoorState.
      ReceiveAndDisplayTrayDoorState((LCEventData)e.Data);
    }

    delegate void ReceiveAndDisplayTrayDoorStateDelegate(LCEventData eventData);

    private void ReceiveAndDisplayTrayDoorState(LCEventData eventData) {
      // Invoke re-enters this same method on the UI thread and blocks the raising thread until it
      // finishes. The else branch then runs there.
      if (this.InvokeRequired) {
        ReceiveAndDisplayTrayDoorStateDelegate receiveAndDisplayTrayDoorState = new ReceiveAndDisplayTrayDoorStateDelegate(ReceiveAndDisplayTrayDoorState);
        this.Invoke(receiveAndDisplayTrayDoorState, new object[] { eventData });
      } else {
        try {
          if (null != eventData) {
            // Only "ES" events change the door state, and codes other than the three listed leave
            // it unchanged. UpdateStatus still runs for any non-null data.
            if (eventData.EventType == "ES") {
              if (eventData.CodeNumber == (int)TrayDoorState.Open) {
                m_ActualTrayDoorState = TrayDoorState.Open;
              } else if (eventData.CodeNumber == (int)TrayDoorState.OpenOverride) {
                m_ActualTrayDoorState = TrayDoorState.OpenOverride;
              } else if (eventData.CodeNumber == (int)TrayDoorState.Closed) {
                m_ActualTrayDoorState = TrayDoorState.Closed;
              }
            }

            UpdateStatus();
          }
        } catch (Exception ex) {
          CEException.LogError(ex);
        }
      }
    }
    #endregion

    private void rdbClosed_CheckedChanged(object sender, EventArgs e) {
      UpdateStatus();        
    }

    private void rdbOpened_CheckedChanged(object sender, EventArgs e) {
      UpdateStatus();
    }

    private void chkConfirm_CheckedChanged(object sender, EventArgs e) {
      UpdateStatus();
    }

    /// <summary>
    /// The toolTip string collects the reasons Continue is blocked; an empty string means every
    /// condition is met. OpenOverride counts as open, because only Closed is tested. For example,
    /// with mode Open, door Closed and confirm unchecked, the text becomes ContinueOpen plus a
    /// newline plus ContinueConfirm. The brush turns yellow, and Continue is disabled.
    /// </summary>
    private void UpdateStatus() {
      string toolTip = string.Empty;

      if (rdbClosed.Checked) {
        m_AlignmentOperationMode = TrayDoorState.Closed;
      } else {
        m_AlignmentOperationMode = TrayDoorState.Open;
      }

      if (TrayDoorState.Closed == m_AlignmentOperationMode) {
        // Close the tray door
        if (TrayDoorState.Closed == m_ActualTrayDoorState) {
          lblDoorStatus.Text = Resources.AlignmentStart_DoorIsClosed;
          m_StatusBrush = Brushes.Green;
        } else {
          lblDoorStatus.Text = string.Format(Resources.Status_CorrectiveActions, Resources.AlignmentStart_DoorIsOpen, Resources.AlignmentStart_ContinueClose);
          toolTip = Resources.AlignmentStart_ContinueClose;
          m_StatusBrush = Brushes.Yellow;
        }
      } else {
        // Open the tray door
        if (TrayDoorState.Closed == m_ActualTrayDoorState) {
          lblDoorStatus.Text = string.Format(Resources.Status_CorrectiveActions, Resources.AlignmentStart_DoorIsClosed, Resources.AlignmentStart_ContinueOpen);
          toolTip = Resources.AlignmentStart_ContinueOpen;
          m_StatusBrush = Brushes.Yellow;
        } else {
          lblDoorStatus.Text = Resources.AlignmentStart_DoorIsOpen;
          m_StatusBrush = Brushes.Green;
        }
      }
      // Forces panelStatus_Paint to redraw the circle with the newly chosen brush.
      panelStatus.Invalidate();

      if (!chkConfirm.Checked) {
        if (string.IsNullOrEmpty(toolTip)) {
          toolTip = Resources.AlignmentStart_ContinueConfirm;
        } else {
          toolTip += System.Environment.NewLine + Resources.AlignmentStart_ContinueConfirm;
        }
      }

      // Continue carries DialogResult.OK, so enabling it lets the dialog close with OK. While
      // blocked, its tooltip lists the reasons.
      if (string.IsNullOrEmpty(toolTip)) { 
        m_ToolTip.SetToolTip(btnContinue, Resources.AlignmentStart_ContinueTip);
        btnContinue.Enabled = true;
      } else { 
        m_ToolTip.SetToolTip(btnContinue, toolTip);
        btnContinue.Enabled = false;
      }
    }

    private void panelStatus_Paint(object sender, PaintEventArgs e) {
      // The circle's diameter is the panel height minus 8, centered vertically so 4 pixels remain
      // above and below. It is aligned horizontally with rdbOpened. For example, a height of 40
      // gives a diameter of 32 and offsetY 4.
      float diameter = panelStatus.Height - 8;
      float offsetX  = rdbOpened.Location.X;
      float offsetY  = 0.5f * (panelStatus.Height - diameter);

      e.Graphics.FillEllipse(m_StatusBrush, offsetX, offsetY, diameter, diameter);
      e.Graphics.DrawEllipse(Pens.DarkBlue, offsetX, offsetY, diameter, diameter);
    }
    
    #region ILdtVisualStyleSupport members
    public void ApplyVisualStyle(LdtVisualStyle visualStyle) {
      // Styling is delegated to the visual style object, which receives the whole form.
      visualStyle.ApplyVisualStyle(this);
    }
    #endregion

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      // Detaching here stops the instrument from calling into a disposed form.
      if (disposing && null != m_Instrument && null != m_Instrument.Instrument) {
        m_Instrument.Instrument.OnEvent -= OnInstrumentEvent;
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlignmentCenterStart));
            this.lblDoorStatus = new System.Windows.Forms.Label();
            this.lblWantOpenClose = new System.Windows.Forms.Label();
            this.panelStatus = new System.Windows.Forms.Panel();
            this.btnContinue = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.rdbClosed = new System.Windows.Forms.RadioButton();
            this.rdbOpened = new System.Windows.Forms.RadioButton();
            this.lblPurposeOpen = new System.Windows.Forms.Label();
            this.lblPurposeClosed = new System.Windows.Forms.Label();
            this.chkConfirm = new System.Windows.Forms.CheckBox();
            this.lblWarningHeaderClosed = new System.Windows.Forms.Label();
            this.lblWarningHeaderOpened = new System.Windows.Forms.Label();
            this.lblWarningOpened = new System.Windows.Forms.Label();
            this.lblWarningClosed = new System.Windows.Forms.Label();
            this.tableLayoutPanelStatus = new System.Windows.Forms.TableLayoutPanel();
            this.panelStatus.SuspendLayout();
            this.tableLayoutPanelStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDoorStatus
            // 
            resources.ApplyResources(this.lblDoorStatus, "lblDoorStatus");
            this.lblDoorStatus.Name = "lblDoorStatus";
            // 
            // lblWantOpenClose
            // 
            resources.ApplyResources(this.lblWantOpenClose, "lblWantOpenClose");
            this.lblWantOpenClose.Name = "lblWantOpenClose";
            // 
            // panelStatus
            // 
            resources.ApplyResources(this.panelStatus, "panelStatus");
            this.panelStatus.Controls.Add(this.lblDoorStatus);
            this.panelStatus.Name = "panelStatus";
            this.panelStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.panelStatus_Paint);
            // 
            // btnContinue
            // 
            resources.ApplyResources(this.btnContinue, "btnContinue");
            this.btnContinue.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // rdbClosed
            // 
            resources.ApplyResources(this.rdbClosed, "rdbClosed");
            this.rdbClosed.Checked = true;
            this.rdbClosed.Name = "rdbClosed";
            this.rdbClosed.TabStop = true;
            this.rdbClosed.UseVisualStyleBackColor = true;
            this.rdbClosed.CheckedChanged += new System.EventHandler(this.rdbClosed_CheckedChanged);
            // 
            // rdbOpened
            // 
            resources.ApplyResources(this.rdbOpened, "rdbOpened");
            this.rdbOpened.Name = "rdbOpened";
            this.rdbOpened.UseVisualStyleBackColor = true;
            this.rdbOpened.CheckedChanged += new System.EventHandler(this.rdbOpened_CheckedChanged);
            // 
            // lblPurposeOpen
            // 
            resources.ApplyResources(this.lblPurposeOpen, "lblPurposeOpen");
            this.lblPurposeOpen.Name = "lblPurposeOpen";
            // 
            // lblPurposeClosed
            // 
            resources.ApplyResources(this.lblPurposeClosed, "lblPurposeClosed");
            this.lblPurposeClosed.Name = "lblPurposeClosed";
            // 
            // chkConfirm
            // 
            resources.ApplyResources(this.chkConfirm, "chkConfirm");
            this.chkConfirm.Name = "chkConfirm";
            this.chkConfirm.UseVisualStyleBackColor = true;
            this.chkConfirm.CheckedChanged += new System.EventHandler(this.chkConfirm_CheckedChanged);
            // 
            // lblWarningHeaderClosed
            // 
            resources.ApplyResources(this.lblWarningHeaderClosed, "lblWarningHeaderClosed");
            this.lblWarningHeaderClosed.ForeColor = System.Drawing.Color.Red;
            this.lblWarningHeaderClosed.Name = "lblWarningHeaderClosed";
            // 
            // lblWarningHeaderOpened
            // 
            resources.ApplyResources(this.lblWarningHeaderOpened, "lblWarningHeaderOpened");
            this.lblWarningHeaderOpened.ForeColor = System.Drawing.Color.Red;
            this.lblWarningHeaderOpened.Name = "lblWarningHeaderOpened";
            // 
            // lblWarningOpened
            // 
            resources.ApplyResources(this.lblWarningOpened, "lblWarningOpened");
            this.lblWarningOpened.ForeColor = System.Drawing.Color.Red;
            this.lblWarningOpened.Name = "lblWarningOpened";
            // 
            // lblWarningClosed
            // 
            resources.ApplyResources(this.lblWarningClosed, "lblWarningClosed");
            this.lblWarningClosed.ForeColor = System.Drawing.Color.Red;
            this.lblWarningClosed.Name = "lblWarningClosed";
            // 
            // tableLayoutPanelStatus
            // 
            resources.ApplyResources(this.tableLayoutPanelStatus, "tableLayoutPanelStatus");
            this.tableLayoutPanelStatus.Controls.Add(this.panelStatus, 0, 0);
            this.tableLayoutPanelStatus.Name = "tableLayoutPanelStatus";
            // 
            // AlignmentCenterStart
            // 
            this.AcceptButton = this.btnContinue;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tableLayoutPanelStatus);
            this.Controls.Add(this.lblWarningClosed);
            this.Controls.Add(this.lblWarningOpened);
            this.Controls.Add(this.lblWarningHeaderOpened);
            this.Controls.Add(this.lblWarningHeaderClosed);
            this.Controls.Add(this.chkConfirm);
            this.Controls.Add(this.lblPurposeClosed);
            this.Controls.Add(this.lblPurposeOpen);
            this.Controls.Add(this.rdbOpened);
            this.Controls.Add(this.rdbClosed);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.lblWantOpenClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlignmentCenterStart";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.panelStatus.ResumeLayout(false);
            this.panelStatus.PerformLayout();
            this.tableLayoutPanelStatus.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion
  }
}
