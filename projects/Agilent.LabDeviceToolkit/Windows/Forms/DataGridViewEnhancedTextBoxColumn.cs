using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// A custom DataGridViewColumn class that behaves the same as the base 
    /// DataGridViewTextBoxColumn class, except that it uses a special 
    /// DataGridViewEnhancedTextBoxCell cell type as its default cell template.
    /// </summary>
    public class DataGridViewEnhancedTextBoxColumn : DataGridViewTextBoxColumn
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the DataGridViewEnhancedTextBoxColumn class.
        /// </summary>
        public DataGridViewEnhancedTextBoxColumn()
        {
            CellTemplate = new DataGridViewEnhancedTextBoxCell();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets whether the editing control for this column should use the 
        /// system error icon for its validation failure indicator or the DataGridView
        /// error icon.
        /// </summary>
        [Browsable(true)]
        public bool UseSystemErrorIcon
        {
            get
            {
                // The constructor sets the template to the enhanced cell type; another template
                // type would make this cast give null.
                return (CellTemplate as DataGridViewEnhancedTextBoxCell).UseSystemErrorIcon;
            }
            set
            {
                (CellTemplate as DataGridViewEnhancedTextBoxCell).UseSystemErrorIcon = value;
                // A column not yet added to a grid has no rows; only the template changes, and new
                // cells copy it.
                if (DataGridView != null)
                {
                    DataGridViewRowCollection dataGridViewRows = DataGridView.Rows;
                    for (int i = 0, count = dataGridViewRows.Count; i < count; i++)
                    {
                        // SharedRow avoids unsharing rows: cells of shared rows are updated in
                        // place, so rows stay shared and memory use is unchanged.
                        DataGridViewEnhancedTextBoxCell cell = dataGridViewRows.SharedRow(i).Cells[Index] as DataGridViewEnhancedTextBoxCell;
                        if (cell != null)
                        {
                            cell.UseSystemErrorIcon = value;
                        }
                    }
                    // Cells draw their error icon when painted, so the column is repainted to show
                    // the new choice at once.
                    DataGridView.InvalidateColumn(Index);
                }
            }
        }

        #endregion
    }
}
