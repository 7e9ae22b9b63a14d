namespace Agilent.InstrDiag.UIShared
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;
  using System.Data;

  /// <summary>
  /// Represents an enhaned DataGridView that contains auto filtered columns.
  /// </summary>
  public partial class AutoFilterDataGridView : EnhancedDataGridView
  {
    /// <summary>
    /// Holds the data column names.
    /// </summary>
    private string dataColumnNames;

    /// <summary>
    /// Hols the show auto filters indication.
    /// </summary>
    private bool showAutoFilters;
    
    /// <summary>
    /// Holds the regex help command.
    /// </summary>
    private string regexHelpCommand;

    /// <summary>
    /// Initializes a new instance of the <see cref="AutoFilterDataGridView"/> class.
    /// </summary>
    public AutoFilterDataGridView()
    {
      this.InitializeComponent();
      this.dataColumnNames = string.Empty;
      this.showAutoFilters = true;
      this.AutoGenerateColumns = true;
      // Assigned before DataSourceChanged is subscribed, so no columns are generated here.
      this.DataSource = new BindingSource();

      if (!this.DesignMode)
      {
        this.DataSourceChanged += this.DataGridView_DataSourceChanged;
      }
    }

    /// <summary>
    /// Gets or sets the binding soruce for the data.
    /// </summary>
    public new BindingSource DataSource
    {
      get
      {
        // Null when the base source is not a BindingSource.
        return base.DataSource as BindingSource;
      }

      set
      {
        base.DataSource = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to auto generate the columns.
    /// </summary>
    public bool AutoGenerateColumns
    {
      // Hides the base property. The base one stays false while a BindingSource is bound, and this
      // value decides generation in DataGridView_DataSourceChanged.
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the data column names.
    /// </summary>
    public string DataColumnNames
    {
      get
      {
        return this.dataColumnNames;
      }

      set
      {
        if (this.dataColumnNames == value)
        {
          return;
        }

        // Comma-separated column names. Setting them does not rebuild the columns; they are read
        // on the next DataSourceChanged.
        this.dataColumnNames = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to show an auto filter.
    /// </summary>
    public bool ShowAutoFilters
    {
      get
      {
        return this.showAutoFilters;
      }

      set
      {
        if (this.showAutoFilters == value)
        {
          return;
        }

        this.showAutoFilters = value;
        // Rebuilds the columns so each becomes a filter column or a plain text column.
        this.DataGridView_DataSourceChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// Gets or sets the regex help command.
    /// </summary>
    public string RegexHelpCommand
    {
      get
      {
        return this.regexHelpCommand;
      }

      set
      {
        this.regexHelpCommand = value;
        // Only existing filter columns are updated; columns generated later take the value when
        // created.
        this.ApplyRegexHelpCommand();
      }
    }

    /// <summary>
    /// Getst the auto filter settings.
    /// </summary>
    /// <returns>A dictionary of the column values that were filtered by users.</returns>
    public Dictionary<string, DataGridViewAutoFilterColumnHeaderCell.AutoFilterSettings> GetAutoFilterSettings()
    {
      var result = new Dictionary<string, DataGridViewAutoFilterColumnHeaderCell.AutoFilterSettings>();

      foreach (DataGridViewColumn column in this.Columns)
      {
        var autoFilterColumn = column as DataGridViewAutoFilterTextBoxColumn;
        if (autoFilterColumn == null)
        {
          continue;
        }

        var headerCellAsAutoFilter = autoFilterColumn.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
        if (headerCellAsAutoFilter != null)
        {
          result.Add(column.Name, headerCellAsAutoFilter.CurrentAutoFilterSettings);
        }
      }

      return result;
    }

    /// <summary>
    /// Sets the auto filter settings.
    /// </summary>
    /// <param name="autoFilterSettings">A collection of the columns that were filtered by user.</param>
    public void SetAutoFilterSettings(
      Dictionary<string, DataGridViewAutoFilterColumnHeaderCell.AutoFilterSettings> autoFilterSettings)
    {
      foreach (DataGridViewColumn column in this.Columns)
      {
        var autoFilterColumn = column as DataGridViewAutoFilterTextBoxColumn;
        if (autoFilterColumn == null)
        {
          continue;
        }

        var headerCellAsAutoFilter = autoFilterColumn.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
        if (headerCellAsAutoFilter == null)
        {
          continue;
        }

        // Columns without an entry keep their current settings.
        if (!autoFilterSettings.ContainsKey(column.Name))
        {
          continue;
        }

        headerCellAsAutoFilter.CurrentAutoFilterSettings.Apply(autoFilterSettings[column.Name]);
      }
    }

    /// <summary>
    /// Appplies the currentf auto filter settings.
    /// </summary>
    public void ApplyCurrentAutoFilterSettings()
    {
      foreach (DataGridViewColumn column in this.Columns)
      {
        var autoFilterColumn = column as DataGridViewAutoFilterTextBoxColumn;
        if (autoFilterColumn == null)
        {
          continue;
        }

        var headerCellAsAutoFilter = autoFilterColumn.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
        if (headerCellAsAutoFilter != null)
        {
          headerCellAsAutoFilter.RestorePreviousAutoFilters();
        }
      }
    }

    /// <summary>
    /// Removes the current auto filter.
    /// </summary>
    public void RemoveAutoFilter()
    {
      DataGridViewAutoFilterTextBoxColumn.RemoveFilter(this);
    }

    // Handles the DataSourceChanged event of the DataGridView control.
    private void DataGridView_DataSourceChanged(object sender, EventArgs e)
    {
      if (this.AutoGenerateColumns)
      {
        // Filters are removed while the filter columns still exist, before the columns are
        // cleared.
        this.ClearAutoFilters();
        this.Columns.Clear();
      }

      var bindingSource = this.DataSource;
      if (bindingSource == null)
      {
        // Without a BindingSource the base grid generates columns itself when this property asks
        // for it.
        base.AutoGenerateColumns = this.AutoGenerateColumns;
        return;
      }

      // We have to do the column auto generation ourselves in order to use ours
      // instead of the base class columns.
      base.AutoGenerateColumns = false;
      if (this.AutoGenerateColumns)
      {
        var dataView = bindingSource.List as DataView;
        // A DataView's underlying table is read only for its columns and key; the grid still binds
        // to the BindingSource through DataPropertyName.
        var table = (dataView == null) ? bindingSource.List as DataTable : dataView.Table;
        if (table == null)
        {
          // A list that is neither a DataView nor a DataTable gets no columns, and base generation
          // stays off.
          return;
        }

        DataGridViewColumn column;
        DataColumn dataColumn;
        string columnNames = this.dataColumnNames;
        var primaryKeyNames = new List<string>();

        // Get the primary key as a list.
        if (table.PrimaryKey.Length > 0)
        {
          foreach (var pkColumn in table.PrimaryKey)
          {
            // Key column names are handed to every filter column.
            primaryKeyNames.Add(pkColumn.ColumnName);
          }
        }

        // Add all the columns if DataColumnNames were not provided.
        if (string.IsNullOrEmpty(columnNames) && this.AutoGenerateColumns)
        {
          // With no names given, all table columns are used in table order, e.g. Id and Name give
          // "Id,Name".
          for (var i = 0; i < table.Columns.Count; i++)
          {
            if (i > 0)
            {
              columnNames += ",";
            }

            columnNames += table.Columns[i].ColumnName;
          }
        }

        foreach (string columnName in columnNames.Split(new[] { ',' }))
        {
          // Names are trimmed, so " Name" matches; unknown names are skipped. The order of the
          // list sets the display order.
          if (!table.Columns.Contains(columnName.Trim()))
          {
            continue;
          }

          if (this.showAutoFilters)
          {
            column = new DataGridViewAutoFilterTextBoxColumn();
            (column as DataGridViewAutoFilterTextBoxColumn).RegexHelpCommand = this.regexHelpCommand;
            (column as DataGridViewAutoFilterTextBoxColumn).PrimaryKeyColumnNames.AddRange(primaryKeyNames);
          }
          else
          {
            column = new DataGridViewTextBoxColumn();
          }

          dataColumn = table.Columns[columnName.Trim()];
          column.Name = dataColumn.ColumnName;
          // The header shows the caption, while Name and DataPropertyName keep the column name.
          column.HeaderText = dataColumn.Caption;
          column.DataPropertyName = dataColumn.ColumnName;
          this.Columns.Add(column);
        }

        foreach (DataColumn column2 in table.Columns)
        {
          // Table columns not in the list still get a hidden column, so their values stay bound
          // and reachable by name.
          if (!this.Columns.Contains(column2.ColumnName))
          {
            column = new DataGridViewTextBoxColumn()
            {
              Visible = false,
              Name = column2.ColumnName,
              HeaderText = column2.Caption,
              DataPropertyName = column2.ColumnName
            };

            this.Columns.Add(column);
          }
        }

        this.ClearSelection();
        this.Invalidate(true);
      }
    }

    // Removes all the column filters.
    private void ClearAutoFilters()
    {
      try
      {
        // Any exception is ignored so column regeneration still runs.
        DataGridViewAutoFilterTextBoxColumn.RemoveFilter(this);
      }
      catch
      {
      }
    }

    // Applies the regex help command to all data grid view columns
    private void ApplyRegexHelpCommand()
    {
      var columns = this.GetAutoFilterColumns();
      foreach (var column in columns)
      {
        column.RegexHelpCommand = this.regexHelpCommand;
      }
    }

    protected List<DataGridViewAutoFilterTextBoxColumn> GetAutoFilterColumns()
    {
      var result = new List<DataGridViewAutoFilterTextBoxColumn>();

      DataGridViewAutoFilterTextBoxColumn column = null;
      foreach (DataGridViewColumn item in this.Columns)
      {
        // Plain text columns are skipped; with ShowAutoFilters off, generated columns are not
        // returned.
        column = item as DataGridViewAutoFilterTextBoxColumn;
        if (column != null)
        {
          result.Add(column);
        }
      }

      return result;
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
      base.OnPaint(pe);
    }
  }
}
