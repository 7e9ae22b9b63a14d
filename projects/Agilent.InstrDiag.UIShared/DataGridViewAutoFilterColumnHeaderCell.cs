using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.UIShared.Resources;

namespace Agilent.InstrDiag.UIShared
{
    /// <summary>
    /// The header of an auto-filter column: a drop-down button at its right opens the filter box
    /// (<see cref="AutoFilterBox"/>) with the column's values; the values checked there (and the
    /// blanks, if checked) are the rows that the grid's BindingSource keeps. The filters of all
    /// columns of the grid hold together.
    /// </summary>
    public class DataGridViewAutoFilterColumnHeaderCell : DataGridViewColumnHeaderCell
    {
        /// <summary>
        /// What a column's filter keeps: everything, or the checked values and, if so, the blanks.
        /// </summary>
        [Serializable]
        public class AutoFilterSettings
        {
            public AutoFilterSettings()
            {
                ShowAll = true;
                CheckedItems = new List<string>();
                RegexText = string.Empty;
            }

            public bool ShowAll { get; set; }

            public bool ShowBlanks { get; set; }

            public List<string> CheckedItems { get; set; }

            /// <summary>
            /// The last pattern typed into the filter box.
            /// </summary>
            public string RegexText { get; set; }

            /// <summary>
            /// Takes the other settings over.
            /// </summary>
            public void Apply(AutoFilterSettings settings)
            {
                ShowAll = settings.ShowAll;
                ShowBlanks = settings.ShowBlanks;
                CheckedItems = new List<string>(settings.CheckedItems ?? new List<string>());
                RegexText = settings.RegexText;
            }
        }

        private const int ButtonSize = 16;

        private AutoFilterSettings currentAutoFilterSettings = new AutoFilterSettings();

        public AutoFilterSettings CurrentAutoFilterSettings
        {
            get { return currentAutoFilterSettings; }
        }

        /// <summary>
        /// Starts the column's settings anew (keeping every row); settings handed out before stay
        /// as they were.
        /// </summary>
        internal void ResetAutoFilterSettings()
        {
            currentAutoFilterSettings = new AutoFilterSettings();
        }

        /// <summary>
        /// Filters the grid's rows again by the current settings of all its columns (after they
        /// were set from stored settings).
        /// </summary>
        public void RestorePreviousAutoFilters()
        {
            if (DataGridView != null)
            {
                ApplyFilters();
            }
        }

        protected override void OnDataGridViewChanged()
        {
            base.OnDataGridViewChanged();
            // The header text keeps clear of the button.
            Style.Padding = new Padding(0, 0, ButtonSize + 4, 0);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            if ((paintParts & DataGridViewPaintParts.ContentBackground) == 0)
            {
                return;
            }

            // A filtered column shows its button highlighted.
            Rectangle button = ButtonBounds(cellBounds);
            graphics.FillRectangle(currentAutoFilterSettings.ShowAll ? SystemBrushes.Control : SystemBrushes.Highlight, button);
            ControlPaint.DrawBorder(graphics, button, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            int x = button.Left + button.Width / 2;
            int y = button.Top + button.Height / 2;
            graphics.FillPolygon(SystemBrushes.ControlText, new[] { new Point(x - 4, y - 2), new Point(x + 4, y - 2), new Point(x, y + 2) });
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            Rectangle cell = new Rectangle(0, 0, OwningColumn.Width, DataGridView.ColumnHeadersHeight);
            if (e.Button == MouseButtons.Left && ButtonBounds(cell).Contains(e.Location))
            {
                ShowFilterBox();
                return;
            }

            base.OnMouseDown(e);
        }

        private static Rectangle ButtonBounds(Rectangle cell)
        {
            int size = Math.Max(0, Math.Min(ButtonSize, cell.Height - 4));
            return new Rectangle(cell.Right - size - 3, cell.Top + (cell.Height - size) / 2, size, size);
        }

        private void ShowFilterBox()
        {
            var source = DataGridView.DataSource as BindingSource;
            DataTable table = Table(source);
            if (table == null)
            {
                return;
            }

            // The values of all rows, also of those that a filter hides now.
            bool blanks = false;
            var values = new SortedSet<string>(StringComparer.CurrentCulture);
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }

                string text = Convert.ToString(row[OwningColumn.DataPropertyName]);
                if (string.IsNullOrEmpty(text))
                {
                    blanks = true;
                }
                else
                {
                    values.Add(text);
                }
            }

            using (var box = new AutoFilterBox())
            {
                box.RegexHelpCommand = (OwningColumn as DataGridViewAutoFilterTextBoxColumn)?.RegexHelpCommand;
                box.SetItems(values.ToArray(), blanks);
                if (currentAutoFilterSettings.ShowAll)
                {
                    box.SetAllItemsCheckState(CheckState.Checked);
                }
                else
                {
                    var shown = new List<string>(currentAutoFilterSettings.CheckedItems);
                    if (currentAutoFilterSettings.ShowBlanks)
                    {
                        shown.Add(Strings.AutoFilterBlanks);
                    }

                    box.SetCheckedItems(shown);
                }

                box.RegexText = currentAutoFilterSettings.RegexText;
                bool accepted = false;
                // Both buttons end the box (their dialog result); only OK takes the choice.
                box.OkButton.Click += (s, e) => accepted = true;
                box.LostFocus += (s, e) =>
                {
                    // A click beside the box ends it, as Cancel does.
                    if (box.Visible && box.DialogResult == DialogResult.None)
                    {
                        box.DialogResult = DialogResult.Cancel;
                    }
                };

                Rectangle header = DataGridView.GetCellDisplayRectangle(ColumnIndex, -1, false);
                box.MaxLines = Math.Min(20, values.Count + 2);
                box.StartPosition = FormStartPosition.Manual;
                box.Size = new Size(Math.Max(header.Width, 200), box.GetPreferredSize(Size.Empty).Height);
                box.Location = DataGridView.PointToScreen(new Point(header.Left, header.Bottom));
                box.ShowDialog(DataGridView.FindForm());
                if (!accepted)
                {
                    return;
                }

                currentAutoFilterSettings.ShowAll = box.IsShowAllChecked;
                currentAutoFilterSettings.ShowBlanks = box.IsShowBlanksChecked;
                currentAutoFilterSettings.CheckedItems = box.GetCheckedItems().Where(values.Contains).ToList();
                currentAutoFilterSettings.RegexText = box.RegexText;
            }

            ApplyFilters();
        }

        private static DataTable Table(BindingSource source)
        {
            if (source == null)
            {
                return null;
            }

            var view = source.List as DataView;
            return view != null ? view.Table : source.List as DataTable;
        }

        /// <summary>
        /// The filter expression of this column; null when it keeps every row.
        /// </summary>
        private string FilterExpression()
        {
            if (currentAutoFilterSettings.ShowAll)
            {
                return null;
            }

            string text = "Convert([" + OwningColumn.DataPropertyName.Replace("\\", "\\\\").Replace("]", "\\]") + "], 'System.String')";
            var parts = new List<string>();
            if (currentAutoFilterSettings.CheckedItems.Count > 0)
            {
                parts.Add(text + " IN (" + string.Join(", ", currentAutoFilterSettings.CheckedItems.Select(v => "'" + v.Replace("'", "''") + "'")) + ")");
            }

            if (currentAutoFilterSettings.ShowBlanks)
            {
                parts.Add("ISNULL(" + text + ", '') = ''");
            }

            return parts.Count == 0 ? "1 = 0" : "(" + string.Join(" OR ", parts) + ")";
        }

        /// <summary>
        /// Sets the grid's filter from the filters of all its columns.
        /// </summary>
        private void ApplyFilters()
        {
            var source = DataGridView.DataSource as BindingSource;
            if (source == null || !source.SupportsFiltering)
            {
                return;
            }

            List<string> filters = DataGridView.Columns.Cast<DataGridViewColumn>()
                .Select(c => c.HeaderCell as DataGridViewAutoFilterColumnHeaderCell)
                .Where(h => h != null)
                .Select(h => h.FilterExpression())
                .Where(f => f != null)
                .ToList();
            source.Filter = filters.Count == 0 ? null : string.Join(" AND ", filters);

            DataGridView.Invalidate();
        }
    }
}
