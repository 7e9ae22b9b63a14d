namespace Agilent.InstrDiag.UIShared
{
  partial class AutoFilterBox
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used. 
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoFilterBox));
      this.filterListBox = new System.Windows.Forms.CheckedListBox();
      this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.invertSelectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.panel1 = new System.Windows.Forms.Panel();
      this.okButton = new System.Windows.Forms.Button();
      this.cancelButton = new System.Windows.Forms.Button();
      this.topPanel = new System.Windows.Forms.Panel();
      this.invertSelectionButton = new System.Windows.Forms.Button();
      this.checkByTextFilterButton = new System.Windows.Forms.Button();
      this.uncheckByTextFilterButton = new System.Windows.Forms.Button();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.filterTextBox = new DescriptiveTextBox();
      this.panel2 = new System.Windows.Forms.Panel();
      this.panel3 = new System.Windows.Forms.Panel();
      this.contextMenuStrip.SuspendLayout();
      this.panel1.SuspendLayout();
      this.topPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // filterListBox
      // 
      this.filterListBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.filterListBox.CheckOnClick = true;
      this.filterListBox.ContextMenuStrip = this.contextMenuStrip;
      resources.ApplyResources(this.filterListBox, "filterListBox");
      this.filterListBox.FormattingEnabled = true;
      this.filterListBox.Name = "filterListBox";
      // 
      // contextMenuStrip
      // 
      this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.invertSelectionMenuItem});
      this.contextMenuStrip.Name = "contextMenuStrip";
      resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
      // 
      // invertSelectionMenuItem
      // 
      this.invertSelectionMenuItem.Name = "invertSelectionMenuItem";
      resources.ApplyResources(this.invertSelectionMenuItem, "invertSelectionMenuItem");
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.okButton);
      this.panel1.Controls.Add(this.cancelButton);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // okButton
      // 
      resources.ApplyResources(this.okButton, "okButton");
      this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okButton.Name = "okButton";
      this.okButton.UseVisualStyleBackColor = true;
      // 
      // cancelButton
      // 
      resources.ApplyResources(this.cancelButton, "cancelButton");
      this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelButton.Name = "cancelButton";
      this.cancelButton.UseVisualStyleBackColor = true;
      // 
      // topPanel
      // 
      this.topPanel.Controls.Add(this.invertSelectionButton);
      this.topPanel.Controls.Add(this.checkByTextFilterButton);
      this.topPanel.Controls.Add(this.uncheckByTextFilterButton);
      this.topPanel.Controls.Add(this.filterTextBox);
      resources.ApplyResources(this.topPanel, "topPanel");
      this.topPanel.Name = "topPanel";
      // 
      // invertSelectionButton
      // 
      resources.ApplyResources(this.invertSelectionButton, "invertSelectionButton");
      this.invertSelectionButton.Image = global::Agilent.InstrDiag.UIShared.Resources.Resources.invertcheckedlight;
      this.invertSelectionButton.Name = "invertSelectionButton";
      this.toolTip.SetToolTip(this.invertSelectionButton, resources.GetString("invertSelectionButton.ToolTip"));
      this.invertSelectionButton.UseVisualStyleBackColor = true;
      // 
      // checkByTextFilterButton
      // 
      resources.ApplyResources(this.checkByTextFilterButton, "checkByTextFilterButton");
      this.checkByTextFilterButton.Image = global::Agilent.InstrDiag.UIShared.Resources.Resources.checkedlight;
      this.checkByTextFilterButton.Name = "checkByTextFilterButton";
      this.toolTip.SetToolTip(this.checkByTextFilterButton, resources.GetString("checkByTextFilterButton.ToolTip"));
      this.checkByTextFilterButton.UseVisualStyleBackColor = true;
      // 
      // uncheckByTextFilterButton
      // 
      resources.ApplyResources(this.uncheckByTextFilterButton, "uncheckByTextFilterButton");
      this.uncheckByTextFilterButton.Image = global::Agilent.InstrDiag.UIShared.Resources.Resources.uncheckedlight;
      this.uncheckByTextFilterButton.Name = "uncheckByTextFilterButton";
      this.toolTip.SetToolTip(this.uncheckByTextFilterButton, resources.GetString("uncheckByTextFilterButton.ToolTip"));
      this.uncheckByTextFilterButton.UseVisualStyleBackColor = true;
      // 
      // filterTextBox
      // 
      resources.ApplyResources(this.filterTextBox, "filterTextBox");
      this.filterTextBox.Hint = "Filter (Regular Expression)";
      this.filterTextBox.HintColor = System.Drawing.Color.LightGray;
      this.filterTextBox.Name = "filterTextBox";
      this.toolTip.SetToolTip(this.filterTextBox, resources.GetString("filterTextBox.ToolTip"));
      // 
      // panel2
      // 
      this.panel2.BackColor = System.Drawing.SystemColors.ActiveBorder;
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Name = "panel2";
      // 
      // panel3
      // 
      this.panel3.BackColor = System.Drawing.SystemColors.ActiveBorder;
      resources.ApplyResources(this.panel3, "panel3");
      this.panel3.Name = "panel3";
      // 
      // AutoFilterBox
      // 
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.filterListBox);
      this.Controls.Add(this.panel3);
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.topPanel);
      this.Controls.Add(this.panel1);
      this.Name = "AutoFilterBox";
      this.ShowInTaskbar = false;
      this.contextMenuStrip.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.topPanel.ResumeLayout(false);
      this.topPanel.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button okButton;
    private System.Windows.Forms.Button cancelButton;
    protected System.Windows.Forms.CheckedListBox filterListBox;
    private System.Windows.Forms.Panel topPanel;
    private System.Windows.Forms.Button uncheckByTextFilterButton;
    private DescriptiveTextBox filterTextBox;
    private System.Windows.Forms.Button checkByTextFilterButton;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem invertSelectionMenuItem;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.Button invertSelectionButton;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Panel panel3;

  }
}
