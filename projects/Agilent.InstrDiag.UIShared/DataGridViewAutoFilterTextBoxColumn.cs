using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIShared
{
    /// <summary>
    /// A text column whose header holds a filter button (<see cref="DataGridViewAutoFilterColumnHeaderCell"/>):
    /// the user picks the values of the column whose rows stay shown.
    /// </summary>
    public class DataGridViewAutoFilterTextBoxColumn : DataGridViewTextBoxColumn
    {
        public DataGridViewAutoFilterTextBoxColumn()
        {
            HeaderCell = new DataGridViewAutoFilterColumnHeaderCell();
            PrimaryKeyColumnNames = new List<string>();
        }

        /// <summary>
        /// The command that the filter box starts for help on regular expressions (F1).
        /// </summary>
        public string RegexHelpCommand { get; set; }

        /// <summary>
        /// The names of the key columns of the grid's data.
        /// </summary>
        public List<string> PrimaryKeyColumnNames { get; private set; }

        /// <summary>
        /// Removes the filters of every auto-filter column of the grid: all rows show again.
        /// </summary>
        public static void RemoveFilter(DataGridView dataGridView)
        {
            foreach (DataGridViewColumn column in dataGridView.Columns)
            {
                var headerCell = column.HeaderCell as DataGridViewAutoFilterColumnHeaderCell;
                if (headerCell != null)
                {
                    headerCell.ResetAutoFilterSettings();
                }
            }

            var source = dataGridView.DataSource as BindingSource;
            if (source != null && source.SupportsFiltering)
            {
                source.RemoveFilter();
            }
        }
    }
}
