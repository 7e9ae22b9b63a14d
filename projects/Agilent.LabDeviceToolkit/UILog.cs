using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Globalization;

using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Globalization;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit
{
	/// <summary>
	/// Summary description for UILog.
	/// </summary>
	public class UILog : UserControl, ILdtVisualStyleSupport
	{
		#region user defined variables
		/// <summary>
		/// Backing table for the grid. Each row's RowError holds the row's colour, not an error
		/// text.
		/// </summary>
		DataTable	logData = null;

		Color		logTextColorDefault = Color.Green;
		Color		logTextColorError = Color.Red;
		Color		logTextColorWarning = Color.Yellow;

		private Xml.LOGLINE_HISTORY	logHistory = null;

		#endregion
		#region Constructors
		/// <summary>
		/// Public default constructor for the control
		/// </summary>
		public UILog()
		{
			InitializeComponent();

			//Data table to which to populate log entries
			this.logData = new DataTable("Logging");

			//locale
			this.logData.Locale = CultureInfo.CurrentUICulture;

			//define columns for the log data table
			this.logData.Columns.Add("Category").Caption = Strings.Category;
			this.logData.Columns.Add("Source").Caption = Strings.Source;
			this.logData.Columns.Add("Time").Caption = Strings.Time;
			this.logData.Columns.Add("Message").Caption = Strings.Message;

			//bind the log data table to the grid
			this.gridLog.DataSource = logData;
			// Header captions are copied by index, so this relies on the grid generating its
			// columns in the same order as the table's columns.
			for(int i=0; i<this.logData.Columns.Count; i++)
			{
				gridLog.Columns[i].HeaderText = this.logData.Columns[i].Caption;
			}
			
			//add event subscription for sorting event
			this.gridLog.Sorted += new EventHandler(gridLog_Sorted);

		}
		#endregion

		#region Public properties
		/// <summary>
		/// Get/Set the log history.
		/// </summary>
		public LOGLINE_HISTORY LogHistory
		{
			get { return this.logHistory; }
			set 
			{
				this.logHistory = value;
				// A null history, or one without entries, empties the view instead of showing old
				// lines.
				if(this.logHistory == null || this.logHistory.LOG_ENTRY == null)
				{
					ClearLog();
					return;
				}

				//if visible then view the log lines
				if (this.Visible)
				{
					// Lines are only replayed while visible. Otherwise the Load handler replays
					// them. Rows already in the table are removed before the replay.
					ClearLog();
					foreach(LOG_ENTRY loggedLine in this.logHistory.LOG_ENTRY)
					{
						ViewLogline(loggedLine.LOG_MESSAGE, loggedLine.LOG_SOURCE, loggedLine.LOG_CATEGORY, loggedLine.LOG_TIMESTAMP);
					}
				}
			}
		}
		#endregion

		#region Public (internal) methods
		/// <summary>
		/// Method for logging a log message. - This method can be called from the setup UI to log user errors,warnings or any other text messages.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="source"></param>
		/// <param name="category"></param>
		internal void LogLine(string message, string source, LOG_CATEGORY category)
		{
			// Calls from other threads are marshalled to the UI thread. Invoke blocks the caller
			// until the line has been added.
			if (this.InvokeRequired == true) 
			{ 
				this.Invoke(new LogLineCall(LogLine), new object[] { message, source, category }); 
			} 
			else 
			{
				// One timestamp is taken so the grid row and the stored history entry show the
				// same time.
				DateTime dt = DateTime.Now;
				ViewLogline(message, source, category, dt);

				// Log the log line.
				if (this.logHistory != null)
					this.logHistory.LogLine(message, source, category, dt);
			}
		}
		#endregion

		#region Delegate functions for Accessing Cross-thread operations.
		private delegate void LogLineCall(string message, string source, LOG_CATEGORY category);
		private delegate void ClearLogCall();
		#endregion

		#region utility functions
		void ViewLogline(string message, string source, LOG_CATEGORY category, DateTime timeStamp)
		{
			// Any category other than WARNING or ERROR is shown in the default green.
			Color	color = logTextColorDefault;
			DataRow	dataRow = null;

			switch(category)
			{
				case LOG_CATEGORY.LogWarning:
					color = logTextColorWarning;
					break;
				case LOG_CATEGORY.LogError:
					color = logTextColorError;
					break;
			}

			dataRow = this.logData.NewRow();
			// The category column is left blank. The cell's background colour is what shows the
			// category.
			dataRow[0] = Strings.EmptyString;//Log Category
			dataRow[1] = source;
			// The time is stored as formatted text in the current UI culture, so sorting by this
			// column sorts the text, not the time.
			dataRow[2] = String.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.LogDateTimeFormat), timeStamp);
			dataRow[3] = message;
			// The colour is stored as a decimal OLE colour string so gridLog_Sorted can rebuild
			// cell colours after a sort.
			dataRow.RowError = ColorTranslator.ToOle(color).ToString();
			this.logData.Rows.Add(dataRow);

			//if the log data has more than 1000 entries, remove the first 100 entries
			if(this.logData.Rows.Count > 1000)
			{
				// This caps the log. When the count passes 1000, the oldest 100 rows are dropped,
				// e.g. 1001 rows become 901.
				for(int i=0; i < 100; i++)
					this.logData.Rows.RemoveAt(0);
			}
			
			//style the grid appropriately
			int rowIndex = gridLog.Rows.Count-1;
			for(int i=0; i<gridLog.Rows.Count; i++)
			{
				DataRowView rowView = gridLog.Rows[i].DataBoundItem as DataRowView;
				if(rowView != null && rowView.Row == dataRow)
				{
					rowIndex = i;
					break;
				}
			}
			gridLog.Rows[rowIndex].Cells[0].Style.BackColor = color;
			gridLog.AutoResizeRow(rowIndex,DataGridViewAutoSizeRowMode.AllCells);
			// Mono sizes a row to its text's height alone but draws a cell's text only where its
			// lines fit in the cell less 4 px, so the visual style's font left the cells empty.
			gridLog.Rows[rowIndex].Height += 4;
			gridLog.ClearSelection();

			//scroll the grid to the last row
			if(gridLog.Rows.Count>0)
			{
				try
				{
					// Setting the scroll index can throw InvalidOperationException when the grid
					// cannot scroll, for example before it has room to show rows. The scroll is
					// then skipped.
					gridLog.FirstDisplayedScrollingRowIndex = gridLog.Rows.Count-1;
				}
				catch (InvalidOperationException excep)
				{
					excep.GetType();
				}
			}
			// Mono sizes the DisplayedCells columns as a bound row is added without taking that row
			// in, so they kept their headers' widths; they are sized to the shown rows here.
			gridLog.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
		}

		/// <summary>
		/// Clear all messages in the log view grid.
		/// </summary>
		internal void ClearLog() 
		{
			if (this.InvokeRequired == true) 
			{ 
				// We were called from a thread other than the one that created the control, so we invoke ourself using the correct thread.
				this.Invoke(new ClearLogCall(ClearLog)); 
			} 
			else 
			{
				// Only the rows are removed. The columns and the grid binding stay.
				this.logData.Clear();
			}
		}

		#endregion

		#region events

		private void UILog_LoadEventHandler(object sender, EventArgs e)
		{
			// History lines set before the control loaded are shown here, and the column widths
			// are applied once.
			if(this.logData != null)
			{
				//loglines from log history
				if(this.logHistory != null && this.logHistory.LOG_ENTRY != null)
				{
					foreach(LOG_ENTRY loggedLine in this.logHistory.LOG_ENTRY)
					{
						ViewLogline(loggedLine.LOG_MESSAGE, loggedLine.LOG_SOURCE, loggedLine.LOG_CATEGORY, loggedLine.LOG_TIMESTAMP);
					}
				}

				//Adjust grid column properties
				gridLog.Columns["Category"].Width = 50;
				gridLog.Columns["Source"].Width = 150;
				gridLog.Columns["Time"].Width = 100;
				gridLog.Columns["Message"].MinimumWidth = 200;
				gridLog.Columns["Message"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			}
		}

		private void gridLog_Sorted(object sender, EventArgs e)
		{
			//preserve row coloring on sorting
			for(int i=0; i<gridLog.Rows.Count; i++)
			{
				// Cell styles belong to grid rows, not data rows, so a sort leaves colours on the
				// wrong lines. They are rebuilt from each data row's RowError.
				DataRowView		dataRowView = gridLog.Rows[i].DataBoundItem as DataRowView;
				
				if(dataRowView.Row.RowError != null)
				{
					// This reverses the ToOle conversion done in ViewLogline.
					gridLog.Rows[i].Cells[0].Style.BackColor = ColorTranslator.FromOle(System.Convert.ToInt32(dataRowView.Row.RowError));
					gridLog.AutoResizeRow(i, DataGridViewAutoSizeRowMode.AllCells);
					gridLog.Rows[i].Height += 4;
				}
			}
		}

		private void gridLog_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{

		}

		public void ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			if (visualStyle != null)
			{
				visualStyle.ApplyVisualStyle(gridLog);
			}
		}

		#endregion

		#region internal variables and controls
		internal System.Windows.Forms.DataGridView gridLog;
		#endregion
		#region Windows Form Designer generated code
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UILog));
			this.gridLog = new System.Windows.Forms.DataGridView();
			((System.ComponentModel.ISupportInitialize)(this.gridLog)).BeginInit();
			this.SuspendLayout();
			// 
			// gridLog
			// 
			this.gridLog.AllowUserToAddRows = false;
			this.gridLog.AllowUserToDeleteRows = false;
			this.gridLog.AllowUserToResizeRows = false;
			this.gridLog.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
			this.gridLog.BackgroundColor = System.Drawing.Color.White;
			this.gridLog.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridLog.DefaultCellStyle = dataGridViewCellStyle2;
			resources.ApplyResources(this.gridLog, "gridLog");
			this.gridLog.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
			this.gridLog.MultiSelect = false;
			this.gridLog.Name = "gridLog";
			this.gridLog.ReadOnly = true;
			this.gridLog.RowHeadersVisible = false;
			this.gridLog.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
			this.gridLog.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridLog.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.gridLog.ShowEditingIcon = false;
			this.gridLog.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridLog_DataError);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gridLog);
			this.Name = "UILog";
			this.Load += new System.EventHandler(this.UILog_LoadEventHandler);
			((System.ComponentModel.ISupportInitialize)(this.gridLog)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion



	}
}
