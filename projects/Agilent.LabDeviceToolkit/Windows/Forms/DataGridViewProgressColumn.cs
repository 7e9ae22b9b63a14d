/*
 * Adds a grid column whose cells are DataGridViewProgressCell instances and whose appearance
 * properties apply to the whole column. Each getter reads the cell template. Each setter writes
 * the template, which cells of rows added later are built from, then walks every existing row and
 * sets the same property on that row's progress cell, and finally repaints the column once. The
 * setters use an "as" cast on CellTemplate, so the template must stay a DataGridViewProgressCell
 * or these properties fail with a NullReferenceException.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	public class DataGridViewProgressColumn : DataGridViewImageColumn
	{
		public DataGridViewProgressColumn() : base() 
		{
			// New rows get their cells from this template, so values set here become the defaults
			// for later rows.
			this.CellTemplate = new DataGridViewProgressCell();
		}

		/// <summary>
		/// Browsable(true) shows the property in the designer's property grid.
		/// </summary>
		[Browsable(true)]
		public Color ColorInnerValid
		{
			get { return (this.CellTemplate as DataGridViewProgressCell).ColorInnerValid; }
			set 
			{ 
				(this.CellTemplate as DataGridViewProgressCell).ColorInnerValid = value;
				// Changing the template does not touch cells that already exist, so each row is
				// updated by hand once the column belongs to a grid.
				if (this.DataGridView != null)
				{
					DataGridViewRowCollection rows = this.DataGridView.Rows;
					int rowCount = rows.Count;
					for (int i = 0; i < rowCount; i++)
					{
						// SharedRow returns the row without unsharing it. A cell of a shared row
						// may be the same object for many rows, so one assignment can cover them
						// all.
						DataGridViewCell dataGridViewCell = rows.SharedRow(i).Cells[this.Index];
						DataGridViewProgressCell pc = dataGridViewCell as DataGridViewProgressCell;
						if( pc != null ) 
						{
							// The cell's own setter also invalidates that cell when it belongs to
							// a grid.
							pc.ColorInnerValid = value;
						}
					}
					// One column-wide invalidation repaints every row, including rows whose cells
					// were set in shared form.
					this.DataGridView.InvalidateColumn(this.Index);				
				}
			}
		}

		/// <summary>
		/// Same template-then-rows pattern as ColorInnerValid, for the outer gradient color of
		/// values below 100.
		/// </summary>
		[Browsable(true)]
		public Color ColorOuterValid
		{
			get { return (this.CellTemplate as DataGridViewProgressCell).ColorOuterValid; }
			set 
			{ 
				(this.CellTemplate as DataGridViewProgressCell).ColorOuterValid = value;
				if (this.DataGridView != null)
				{
					DataGridViewRowCollection rows = this.DataGridView.Rows;
					int rowCount = rows.Count;
					for (int i = 0; i < rowCount; i++)
					{
						DataGridViewCell dataGridViewCell = rows.SharedRow(i).Cells[this.Index];
						DataGridViewProgressCell pc = dataGridViewCell as DataGridViewProgressCell;
						if( pc != null ) 
						{
							pc.ColorOuterValid = value;
						}
					}
					this.DataGridView.InvalidateColumn(this.Index);				
				}
			}
		}

		/// <summary>
		/// Same pattern, for the inner color that the cell uses only when its value is exactly 100.
		/// </summary>
		[Browsable(true)]
		public Color ColorInnerExeeded
		{
			get { return (this.CellTemplate as DataGridViewProgressCell).ColorInnerExeeded; }
			set 
			{ 
				(this.CellTemplate as DataGridViewProgressCell).ColorInnerExeeded = value;
				if (this.DataGridView != null)
				{
					DataGridViewRowCollection rows = this.DataGridView.Rows;
					int rowCount = rows.Count;
					for (int i = 0; i < rowCount; i++)
					{
						DataGridViewCell dataGridViewCell = rows.SharedRow(i).Cells[this.Index];
						DataGridViewProgressCell pc = dataGridViewCell as DataGridViewProgressCell;
						if( pc != null ) 
						{
							pc.ColorInnerExeeded = value;
						}
					}
					this.DataGridView.InvalidateColumn(this.Index);				
				}
			}
		}

		/// <summary>
		/// Same pattern, for the outer color used at exactly 100.
		/// </summary>
		[Browsable(true)]
		public Color ColorOuterExeeded
		{
			get { return (this.CellTemplate as DataGridViewProgressCell).ColorOuterExeeded; }
			set 
			{ 
				(this.CellTemplate as DataGridViewProgressCell).ColorOuterExeeded = value;
				if (this.DataGridView != null)
				{
					DataGridViewRowCollection rows = this.DataGridView.Rows;
					int rowCount = rows.Count;
					for (int i = 0; i < rowCount; i++)
					{
						DataGridViewCell dataGridViewCell = rows.SharedRow(i).Cells[this.Index];
						DataGridViewProgressCell pc = dataGridViewCell as DataGridViewProgressCell;
						if( pc != null ) 
						{
							pc.ColorOuterExeeded = value;
						}
					}
					this.DataGridView.InvalidateColumn(this.Index);				
				}
			}
		}

		/// <summary>
		/// Same pattern. Color.Transparent turns the outline off in every cell.
		/// </summary>
		[Browsable(true)]
		public Color ColorBorder
		{
			get { return (this.CellTemplate as DataGridViewProgressCell).ColorBorder; }
			set 
			{ 
				(this.CellTemplate as DataGridViewProgressCell).ColorBorder = value;
				if (this.DataGridView != null)
				{
					DataGridViewRowCollection rows = this.DataGridView.Rows;
					int rowCount = rows.Count;
					for (int i = 0; i < rowCount; i++)
					{
						DataGridViewCell dataGridViewCell = rows.SharedRow(i).Cells[this.Index];
						DataGridViewProgressCell pc = dataGridViewCell as DataGridViewProgressCell;
						if( pc != null ) 
						{
							pc.ColorBorder = value;
						}
					}
					this.DataGridView.InvalidateColumn(this.Index);				
				}
			}
		}		[Browsable(true)]
		public bool ShowSeparators
		{
			// Separator lines are spaced from each cell's bar height, so rows of different height
			// get different spacing.
			get { return (this.CellTemplate as DataGridViewProgressCell).ShowSeparators; }
			set 
			{ 
				(this.CellTemplate as DataGridViewProgressCell).ShowSeparators = value;
				if (this.DataGridView != null)
				{
					DataGridViewRowCollection rows = this.DataGridView.Rows;
					int rowCount = rows.Count;
					for (int i = 0; i < rowCount; i++)
					{
						DataGridViewCell dataGridViewCell = rows.SharedRow(i).Cells[this.Index];
						DataGridViewProgressCell pc = dataGridViewCell as DataGridViewProgressCell;
						if( pc != null ) 
						{
							pc.ShowSeparators = value;
						}
					}
					this.DataGridView.InvalidateColumn(this.Index);				
				}
			}
		}
		/// <summary>
		/// Changing Layout moves both the bar and the text in every cell of the column.
		/// </summary>
		[Browsable(true)]
		public DataGridViewProgressCellLayout Layout
		{
			get { return (this.CellTemplate as DataGridViewProgressCell).Layout; }
			set 
			{ 
				(this.CellTemplate as DataGridViewProgressCell).Layout = value;
				if (this.DataGridView != null)
				{
					DataGridViewRowCollection rows = this.DataGridView.Rows;
					int rowCount = rows.Count;
					for (int i = 0; i < rowCount; i++)
					{
						DataGridViewCell dataGridViewCell = rows.SharedRow(i).Cells[this.Index];
						DataGridViewProgressCell pc = dataGridViewCell as DataGridViewProgressCell;
						if( pc != null ) 
						{
							pc.Layout = value;
						}
					}
					this.DataGridView.InvalidateColumn(this.Index);				
				}
			}
		}
	}

}
