namespace Agilent.InstrDiag.UIShared
{
  using System;
  using System.Text.RegularExpressions;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using System.Diagnostics;
  using Agilent.InstrDiag.UIShared.Resources;

  /// <summary>
  /// Internal class to display filter list box.
  /// </summary>
  internal partial class AutoFilterBox : Form
  {
    /// <summary>
    /// Holds the value for the max entries in list box.
    /// </summary>
    private int maxLines;
    
    /// <summary>
    /// Holds the index for blanks checkbox.
    /// </summary>
    private int blankIndex;

    /// <summary>
    /// Holds the index for non blanks checkbox.
    /// </summary>
    private int nonBlankIndex;

    /// <summary>
    /// Initializes a new instance of the <see cref="AutoFilterBox"/> class.
    /// </summary>
    public AutoFilterBox()
    {
      this.InitializeComponent();

      this.ControlBox = false;
      this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      // Default visible rows used by GetPreferredSize.
      this.maxLines = 20;
      // -1 marks the blanks or non-blanks entry as not present in the list.
      this.blankIndex = -1;
      this.nonBlankIndex = -1;

      // Set the focus to the list box to prevent the help button
      // to be highlightable.
      this.GotFocus += (a, b) => this.filterListBox.Focus();

      // Set the LostFocus event handler for this form and all sub items.
      this.SetFocusLostEventHandler(this);

      this.filterListBox.ItemCheck += this.HandleItemCheckChanged;

      // The list is empty here, so OK starts disabled.
      this.okButton.Enabled = this.filterListBox.CheckedItems.Count > 0;
      this.AcceptButton = this.okButton;
      // base is needed because this class hides CancelButton with a property that returns the
      // button.
      base.CancelButton = this.cancelButton;

      this.invertSelectionMenuItem.Click += this.InvertSelectionMenuItem_Click;
      this.invertSelectionButton.Click += this.InvertSelectionMenuItem_Click;
      this.checkByTextFilterButton.Click += this.ApplyTextFilterButton_Click;
      this.uncheckByTextFilterButton.Click += this.ApplyTextFilterButton_Click;
    }

    /// <summary>
    /// Occurs when the filter box and all its child controls lost the focus.
    /// </summary>
    public event System.EventHandler LostFocus;

    /// <summary>
    /// Gets or Sets the RegexHelpCommand property value.
    /// </summary>
    public string RegexHelpCommand
    {
      get;
      set;
    }

    /// <summary>
    /// Process shortcuts
    /// </summary>
    /// <param name="msg">Windows message.</param>
    /// <param name="keyData">Key that was pressed.</param>
    /// <returns>true if the shortcut was processed.</returns>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Keys are taken over only while the pattern text box has focus: Enter checks matches
      // instead of pressing OK, and Alt+Enter unchecks them.
      if (this.filterTextBox.Focused)
      {
        switch (keyData)
        {
          case Keys.Alt | Keys.Return:
            this.uncheckByTextFilterButton.PerformClick();
            return true;
          case Keys.Return:
            this.checkByTextFilterButton.PerformClick();
            return true;
          case Keys.F1:
            // With no help command, F1 falls through to the default processing.
            if (!string.IsNullOrEmpty(this.RegexHelpCommand))
            {
              this.StartProcess(this.RegexHelpCommand, string.Empty);
              return true;
            }
            break;
        }
      }

      return base.ProcessCmdKey(ref msg, keyData);
    }

    private int StartProcess(string command, string arguments)
    {
      try
      {
        // Does not wait for the started process to exit, so the UI stays responsive. Process.Start
        // can return null when no new process is started; -255 then marks that no process was
        // started, as it does on failure.
        using (var process = Process.Start(command, arguments))
        {
          if (process != null)
          {
            return 0;
          }

          return -255;
        }
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message);
        return -255;
      }
    }

    private void InvertSelectionMenuItem_Click(object sender, EventArgs e)
    {
      var originalValues = new List<object>();
      for (var index = 0; index < this.filterListBox.CheckedItems.Count; index++)
      {
        originalValues.Add(this.filterListBox.CheckedItems[index]);
      }

      for (var index = 0; index < this.filterListBox.Items.Count; index++)
      {
        // Membership comes from the snapshot because CheckedItems changes as this loop runs. The
        // handler stays attached, so flipping index 0 first sets every entry, and the later
        // iterations overwrite them from the snapshot.
        this.filterListBox.SetItemChecked(index, !originalValues.Contains(this.filterListBox.Items[index]));
      }
    }

    private void ApplyTextFilterButton_Click(object sender, EventArgs e)
    {
      // An empty pattern would match every entry, so nothing is changed.
      if (string.IsNullOrEmpty(this.filterTextBox.Text))
      {
        return;
      }

      // Both buttons share this handler; the sender decides whether matches are checked or
      // unchecked.
      var isCheck = sender == this.checkByTextFilterButton;

      try
      {
        // An invalid pattern throws here and is reported in the message box below. Matching is
        // unanchored, so "ab" also matches "cab". The select-all entry at index 0 is skipped, and
        // the blanks entry is tested like any value.
        var regex = new Regex(this.filterTextBox.Text);
        for (var index = 1; index < this.filterListBox.Items.Count; index++)
        {
          if (regex.IsMatch(Convert.ToString(this.filterListBox.Items[index])))
          {
            this.filterListBox.SetItemChecked(index, isCheck);
          }
        }
        
        this.filterListBox.Focus();
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    /// <summary>
    /// Sets a value indicating whether the blanks check box is showing.
    /// </summary>
    public bool ShowBlankItems
    {
      set
      {
        // Add the blanks filter if required.
        if (value)
        {
          // The blanks entry is added only once; a repeated call keeps the existing index.
          if (this.blankIndex > -1)
          {
            return;
          }

          // When called from SetItems this lands at index 1, right after select-all.
          this.blankIndex = this.filterListBox.Items.Add(Strings.AutoFilterBlanks, false);
        }
        else
        {
          // Remove the blanks filter.
          if (this.blankIndex > -1)
          {
            this.filterListBox.Items.RemoveAt(this.blankIndex);
            this.blankIndex = -1;
          }

          // Remove the non-blanks filter.
          if (this.nonBlankIndex > -1)
          {
            this.filterListBox.Items.RemoveAt(this.nonBlankIndex);
            this.nonBlankIndex = -1;
          }
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether the show all checkbox is checked.
    /// </summary>
    public bool IsShowAllChecked
    {
      get
      {
        if (this.filterListBox.Items.Count == 0)
        {
          // An empty list counts as showing everything.
          return true;
        }

        // Index 0 is the select-all entry.
        return this.filterListBox.GetItemChecked(0);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the show blanks checkbox is
    /// checked.
    /// </summary>
    public bool IsShowBlanksChecked
    {
      get
      {
        return this.blankIndex != -1 && this.filterListBox.GetItemChecked(this.blankIndex);
      }

      set
      {
        if (this.blankIndex > -1)
        {
          this.filterListBox.SetItemChecked(this.blankIndex, value);
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the show non-blanks checkbox
    /// is checked.
    /// </summary>
    public bool IsShowNonBlanksChecked
    {
      get
      {
        return this.nonBlankIndex != -1 && this.filterListBox.GetItemChecked(this.nonBlankIndex);
      }

      set
      {
        if (this.nonBlankIndex > -1)
        {
          this.filterListBox.SetItemChecked(this.nonBlankIndex, value);
        }
      }
    }

    /// <summary>
    /// Gets or sets the text beign searched.
    /// </summary>
    public string RegexText
    {
      get
      {
        return this.filterTextBox.Text;
      }

      set
      {
        this.filterTextBox.Text = value;
      }
    }

    /// <summary>
    /// Returns the list of checked values in the check list box as
    /// a collection of strings.
    /// </summary>
    /// <returns>Returns a collection of strings containing the checked items.</returns>
    public List<string> GetCheckedItems()
    {
      var checkedItems = new List<string>();

      for (var index = 0; index < this.filterListBox.Items.Count; index++)
      {
        if (this.filterListBox.GetItemChecked(index))
        {
          // The select-all and blanks entries are list items too, so their display text is
          // returned when checked.
          checkedItems.Add(Convert.ToString(this.filterListBox.Items[index]));
        }
      }

      return checkedItems;
    }

    /// <summary>
    /// Sets the collection of checked items in the check list box.
    /// </summary>
    /// <param name="checkedItems">Collection of items that must be checked.</param>
    public void SetCheckedItems(List<string> checkedItems)
    {
      // A null or empty list leaves the current checks unchanged rather than unchecking
      // everything.
      if (checkedItems == null || checkedItems.Count == 0)
      {
        return;
      }

      // Detached so setting select-all does not cascade to the other entries; the OK button state
      // is updated after the loop.
      this.filterListBox.ItemCheck -= this.HandleItemCheckChanged;

      for (var index = 0; index < this.filterListBox.Items.Count; index++)
      {
        // Entries are matched by their string form, case-sensitively.
        if (checkedItems.Contains(Convert.ToString(this.filterListBox.Items[index])))
        {
          this.filterListBox.SetItemCheckState(index, CheckState.Checked);
        }
        else
        {
          this.filterListBox.SetItemCheckState(index, CheckState.Unchecked);
        }
      }

      this.okButton.Enabled = this.filterListBox.CheckedItems.Count > 0;
      this.filterListBox.ItemCheck += this.HandleItemCheckChanged;
    }

    /// <summary>
    /// Sets all items in the list box to a given state
    /// </summary>
    /// <param name="checkState">State to set all items to.</param>
    public void SetAllItemsCheckState(CheckState checkState)
    {
      for (var index = 0; index < this.filterListBox.Items.Count; index++)
      {
        // The handler stays attached, so setting index 0 also sets every other entry and updates
        // the OK button.
        this.filterListBox.SetItemCheckState(index, checkState);
      }
    }

    // Handles the checked changed events for the list box items
    private void HandleItemCheckChanged(object sender, ItemCheckEventArgs e)
    {
      // Handle the select/unselect all case.
      // Note: e.NewValue represents the new value of the item after it is changed.
      if (e.Index == 0)
      {
        // ItemCheck fires before the state changes, so e.NewValue is the pending state and
        // CheckedItems still holds the old one. Index 0 is the select-all entry; an indeterminate
        // request leaves the other entries alone.
        if (e.NewValue == CheckState.Indeterminate)
        {
          return;
        }

        // Detached so the per-entry changes below do not re-enter this handler and clear
        // select-all again.
        this.filterListBox.ItemCheck -= this.HandleItemCheckChanged;

        for (var index = 1; index < this.filterListBox.Items.Count; index++)
        {
          this.filterListBox.SetItemChecked(index, e.NewValue == CheckState.Checked);
        }

        this.okButton.Enabled = e.NewValue == CheckState.Checked;
        this.filterListBox.ItemCheck += this.HandleItemCheckChanged;
      }
      // Handle the show blanks case.
      else if (e.Index == this.blankIndex && e.NewValue == CheckState.Checked)
      {
        this.filterListBox.ItemCheck -= this.HandleItemCheckChanged;
        this.okButton.Enabled = true;
        this.filterListBox.ItemCheck += this.HandleItemCheckChanged;
      }
      // Handle the show non-blanks for a column that contains none.
      else if (e.Index == this.nonBlankIndex && e.NewValue == CheckState.Checked)
      {
        // Checking non-blanks unchecks every other entry, select-all and blanks included, without
        // re-entering this handler.
        this.filterListBox.ItemCheck -= this.HandleItemCheckChanged;

        // Only check non blank items (uncheck rest of items.)
        for (var index = 0; index < this.filterListBox.Items.Count; index++)
        {
          if (index == this.nonBlankIndex)
          {
            continue;
          }

          this.filterListBox.SetItemChecked(index, false);
        }

        this.okButton.Enabled = true;
        this.filterListBox.ItemCheck += this.HandleItemCheckChanged;
      }
      else
      {
        this.filterListBox.ItemCheck -= this.HandleItemCheckChanged;
        if (e.NewValue == CheckState.Checked)
        {
          this.okButton.Enabled = true;
        }
        else
        {
          if (e.NewValue == CheckState.Unchecked)
          {
            // Unchecking any value clears select-all, since not every entry stays checked.
            // Checking a value never re-checks select-all.
            this.filterListBox.SetItemChecked(0, false);
            // CheckedItems still contains the entry being unchecked, because ItemCheck fires
            // before the state changes, so a count above one means another entry stays checked.
            // For example, with only this value and select-all checked, the count after clearing
            // select-all is 1 and OK is disabled.
            this.okButton.Enabled = this.filterListBox.CheckedItems.Count > 1;
          }
        }

        this.filterListBox.ItemCheck += this.HandleItemCheckChanged;
      }
    }

    // Sets the lost focus event handler for this form and all its child controls.
    private void SetFocusLostEventHandler(Control parent)
    {
      // parent is typed Control, so the subscription below binds to Control.LostFocus, not to the
      // LostFocus event this class declares.
      foreach (Control ctrl in parent.Controls)
      {
        // Every descendant is hooked because LostFocus is raised only on the control losing focus
        // and its parents. Controls added after the constructor are not hooked.
        this.SetFocusLostEventHandler(ctrl);
      }

      // Set the event handler to the control
      parent.LostFocus += this.AutoFilterBox_LostFocus;
    }

    // Determines whether the specified control or any of its
    // child controls has focus.
    private bool IsControlFocused(Control parent)
    {
      /*
       * Reccursively check if any child control has the focus.
       */
      foreach (Control ctrl in parent.Controls)
      {
        if (this.IsControlFocused(ctrl))
        {
          return true;
        }
      }

      // Depth-first: any focused descendant makes the parent count as focused.
      return parent.Focused;
    }

    /// <summary>
    /// Handles the LostFocus event on autofilter.
    /// </summary>
    /// <param name="sender">The object sending the event.</param>
    /// <param name="e">The event arguments.</param>
    private void AutoFilterBox_LostFocus(object sender, EventArgs e)
    {
      // Workaround to let the user click on OK or Cancel buttons. Due to
      // the fact that the "?" button is enabled it will prevent the user to
      // click the OK button when the escape key is being used. Tthe focus
      // will go somewhere else as intended, but it will cause an unwanted
      // visual behavior.
      this.AcceptButton = this.IsControlFocused(this.filterTextBox) ? null : this.okButton;

      // Note: Lost focus occurs on currently focused control and its parents only.
      if (!this.IsControlFocused(this))
      {
        // Raised only once focus has left the form and all of its controls, not when focus moves
        // between its own controls.
        var handler = this.LostFocus;
        if (handler != null)
        {
          handler(this, new EventArgs());
        }
      }
    }

    /// <summary>
    /// Gets or sets the maximun number of filter items allowed before scrolling
    /// content.
    /// </summary>
    public int MaxLines
    {
      get
      {
        return this.maxLines;
      }

      set
      {
        this.maxLines = value;
      }
    }

    /// <summary>
    /// Gets or sets the list box height.
    /// </summary>
    public int ListBoxHeight
    {
      get
      {
        return this.filterListBox.Height;
      }

      set
      {
        // Width is kept; the client height is the list height plus the top and button panels, e.g.
        // 200 + 30 + 30 = 260.
        this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, value + this.topPanel.Height + this.panel1.Height);
      }
    }

    /// <summary>
    /// Gets the ok button.
    /// </summary>
    public Button OkButton
    {
      get
      {
        return this.okButton;
      }
    }

    /// <summary>
    /// Gets the cancel button.
    /// </summary>
    public Button CancelButton
    {
      get
      {
        return this.cancelButton;
      }
    }

    /// <summary>
    /// Gets or sets the selected item.
    /// </summary>
    public string SelectedItem
    {
      get
      {
        var selectedValues = string.Empty;

        if (this.filterListBox.CheckedItems.Count > 0)
        {
          for (var i = 0; i < this.filterListBox.CheckedItems.Count; i++)
          {
            // Checked values are joined with '|', e.g. "A|B". With nothing checked, the
            // highlighted entry's text is returned instead.
            selectedValues += this.filterListBox.CheckedItems[i] != null ? this.filterListBox.CheckedItems[i].ToString() : null;
            if (i < this.filterListBox.CheckedItems.Count - 1)
            {
              selectedValues += "|";
            }
          }
        }
        else
        {
          return this.filterListBox.SelectedItem == null ?
                                 string.Empty :
                                 this.filterListBox.SelectedItem.ToString();
        }

        return selectedValues;
      }

      set
      {
        if (string.IsNullOrEmpty(value))
        {
          return;
        }

        // A value containing '|' is split apart. Names not found are skipped, nothing is unchecked
        // here, and FindStringExact ignores case.
        var values = value.Split(new[] { '|' });
        var index = -1;
        for (var i = 0; i < values.Length; i++)
        {
          index = this.filterListBox.FindStringExact(values[i]);
          if (index > -1)
          {
            this.filterListBox.SetItemChecked(index, true);
          }
        }
      }
    }

    /// <summary>
    /// Determines the size of the auto filter.
    /// </summary>
    /// <param name="proposedSize">Initial size proposed.</param>
    /// <returns>The size of the auto filter.</returns>
    public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
    {
      System.Drawing.Size currentSize = base.GetPreferredSize(proposedSize);
      // Height fits the top panel, the button panel and MaxLines rows, e.g. 30 + 35 + 20 × 15 + 2
      // = 367. The width comes from the base.
      int maxHeight = this.topPanel.Height + this.panel1.Height + (this.maxLines * this.filterListBox.ItemHeight) + 2;

      return new System.Drawing.Size(currentSize.Width, maxHeight);
    }

    /// <summary>
    /// Clears the items from the list box.
    /// </summary>
    public void ClearItems()
    {
      this.filterListBox.Items.Clear();
      this.blankIndex = -1;
      this.nonBlankIndex = -1;
    }

    /// <summary>
    /// Sets the items in the auto filter.
    /// </summary>
    /// <param name="items">Items containeds in the filter.</param>
    /// <param name="containsBlanks">Whether the filter contains or not blanks.</param>
    public void SetItems(string[] items, bool containsBlanks)
    {
      // The order sets the indices: select-all at 0, then blanks at 1 when requested, then the
      // values. ClearItems resets the stored indices first.
      this.ClearItems();
      this.filterListBox.Items.Add(Strings.AutoFilterSelectAll, false);
      this.ShowBlankItems = containsBlanks;
      this.filterListBox.Items.AddRange(items);
      // Everything is added unchecked, so OK ends disabled.
      this.okButton.Enabled = this.filterListBox.CheckedItems.Count > 0;
    }

    /// <summary>
    /// Gets the navigation area height.
    /// </summary>
    public int NavigationAreaHeight
    {
      get
      {
        return this.topPanel.Height + this.panel1.Height;
      }
    }

    /// <summary>
    /// Gets the collection of checked items.
    /// </summary>
    public CheckedListBox.CheckedItemCollection CheckedItems
    {
      get
      {
        return this.filterListBox.CheckedItems;
      }
    }
  }
}
