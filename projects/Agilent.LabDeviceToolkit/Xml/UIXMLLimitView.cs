/*
 * Shows the limits of a test in two read-only grids: single limit values with name, value and
 * description, and lower/upper pairs from both relative and range limits. Each grid is bound to a
 * DataTable keyed on the name column, so a limit whose name is already present is skipped. Limits
 * arrive either all at once from the test's LIMITS element in Initialize, or one at a time through
 * the LimitAdded observer callback in run mode. Both paths move the work onto the UI thread,
 * filter entries by VisibilityLevel, and then resize the grids so each is as tall as its rows.
 * Reset empties both tables, unregisters the observer and hides the grids, and HasDataToShow
 * reports through PropertyChanged whether any row has been added since.
 */
namespace Agilent.LabDeviceToolkit.Xml
{
	using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Linq;
	using System.Globalization;
    using System.Data;
    using System.Runtime.CompilerServices;

	public partial class UIXMLLimitView : System.Windows.Forms.UserControl, IResultObserver, INotifyPropertyChanged, ILdtVisualStyleSupport, IVisibilityAware
	{
		/// <summary>
		/// Backs gridLimitValues, with one row per LIMITVALUE and the columns Name, Value and
		/// Description.
		/// </summary>
		private DataTable mLimitValueTable;
		/// <summary>
		/// Backs gridLimitsMisc and holds both LIMITRELATIVE and LIMITRANGE rows (Name, LowerLimit,
		/// UpperLimit, Description), so the two kinds share one set of names for the duplicate
		/// check.
		/// </summary>
		private DataTable mLimitMiscTable;
		/// <summary>
		/// Backing field of HasDataToShow; write it through the property so that PropertyChanged is
		/// raised.
		/// </summary>
		private bool mHasDataToShow = false;
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Set by Initialize only in run mode.
		/// </summary>
		private TEST mCurrentTestXML;
		/// <summary>
		/// Results this view is registered with as an observer; Reset unregisters from them before
		/// any new registration.
		/// </summary>
		private TESTRESULT mCurrentTestResults;

		private LdtVisualStyle mVisualStyle = null;

		public UIXMLLimitView()
		{

			// workaround for window handle creation
			// otherwise: Invoke requested before handle creation
			if ((!this.IsHandleCreated) || 
				(this.Handle == System.IntPtr.Zero)
				)
			{
				// Reading Handle creates the window handle as a side effect; the local itself is
				// never read.
				System.IntPtr tmp = this.Handle;
			}

			InitializeComponent();

			// InitializeComponent can leave components null; a container is needed so that the
			// grids and tables added below are disposed together with the control in Dispose.
			if (components == null)
			{
				components = new System.ComponentModel.Container();
			}

			components.Add(gridLimitValues);
			components.Add(gridLimitsMisc);

			// CreateTables adds the tables to components, so it must run after the container
			// exists.
			CreateTables();

			// add sources to grid
			gridLimitValues.DataSource = mLimitValueTable;
			gridLimitsMisc.DataSource = mLimitMiscTable;

			// Runs after DataSource is set, when the grids have generated one column per table
			// column, with the column name as the header text.
			UpdateDataGridColumnHeaders();

			// set autosize mode of the last columns for the grids
			gridLimitValues.Columns[gridLimitValues.ColumnCount - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			// Both grids must already have columns at this point; the binding above provides them.
			gridLimitsMisc.Columns[gridLimitsMisc.ColumnCount - 1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			this.Resize += new System.EventHandler(this.UIXMLLimitView_Resize);
		}

		/// <summary>
		/// The primary key on Name lets the Add methods test for duplicates with Rows.Contains, and
		/// it makes each table reject a second row with the same name.
		/// </summary>
		private void CreateTables()
		{
			// initialize tables
			mLimitValueTable = new DataTable("LimitValues");
			mLimitValueTable.Locale = CultureInfo.CurrentUICulture;
			mLimitMiscTable = new DataTable(Strings.MiscTables);
			mLimitMiscTable.Locale = CultureInfo.CurrentUICulture;

			// create columns
			{
				var colName = mLimitValueTable.Columns.Add("Name");
				var colValue = mLimitValueTable.Columns.Add("Value");
				var colDescription = mLimitValueTable.Columns.Add("Description");
				colName.Caption = Strings.Name;
				colValue.Caption = Strings.Value;
				colDescription.Caption = Strings.Description;

				mLimitValueTable.PrimaryKey = new DataColumn[] { colName };
				// Registered in components so the table is disposed together with the control.
				components.Add(mLimitValueTable);
			}

			{
				var colName = mLimitMiscTable.Columns.Add("Name");
				var colLower = mLimitMiscTable.Columns.Add("LowerLimit");
				var colUpper = mLimitMiscTable.Columns.Add("UpperLimit");
				var colDescription = mLimitMiscTable.Columns.Add("Description");
				colName.Caption = Strings.Name;
				colLower.Caption = Strings.LowerLimit;
				colUpper.Caption = Strings.UpperLimit;
				colDescription.Caption = Strings.Description;

				mLimitMiscTable.PrimaryKey = new DataColumn[] { colName };
				components.Add(mLimitMiscTable);
			}
		}

		/// <summary>
		/// Update data grids columns headers
		/// </summary>
		private void UpdateDataGridColumnHeaders()
		{
			foreach (DataGridViewColumn col in gridLimitValues.Columns)
			{
				// The header text is still the column name here; it is looked up in the table and
				// replaced by that column's localized Caption.
				col.HeaderText = mLimitValueTable.Columns[col.HeaderText].Caption;
			}

			foreach (DataGridViewColumn col in gridLimitsMisc.Columns)
			{
				col.HeaderText = mLimitMiscTable.Columns[col.HeaderText].Caption;
			}
		}

		/// <summary>
		/// Provides whether or not the control has limit data to show
		/// </summary>
		public bool HasDataToShow
		{
			get => mHasDataToShow;
			// Private so that only this class changes it; the equality check raises
			// PropertyChanged only on a real change, e.g. from false to true when the first row is
			// added, and not for later rows.
			private set
			{
				if (value != mHasDataToShow)
				{
					mHasDataToShow = value;
					// Listeners get the name of the changed property; HasDataToShow is the only raiser.
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasDataToShow)));
				}
			}
		}

		/// <inheritdoc />
		public int VisibilityLevel { internal get; set; }

		/// <summary>
		/// Initializes this user control.
		/// </summary>
		public void Initialize(TEST testXML, RESULT result, bool runMode, TESTRESULT testResults)
		{
			// Reset runs first, so rows and the observer registration from an earlier test do not
			// carry over into the new one.
			Reset();

			// Only in run mode does the view subscribe to the results, so that limits added during
			// the run arrive through LimitAdded; otherwise only the limits in testXML are shown.
			if (runMode)
			{
				mCurrentTestXML = testXML;
				mCurrentTestResults = testResults;

				if (mCurrentTestResults != null)
					mCurrentTestResults.RegisterResultObserver(this);
			}

			if (testXML != null)
			{
				// VisibilityLevel must be set before this call, because entries are filtered when
				// they are added, not when they are shown.
				AddLimits(testXML);
			}
		}

		/// <summary>
		/// Resets UI
		/// </summary>
		public void Reset()
		{
			// The flag is set through the property, so PropertyChanged is raised when data disappears on
			// reset.
			HasDataToShow = false;

			// Clear mLimitValueTable content...
			mLimitValueTable.Clear();

			// Clear mMiscTable content...
			mLimitMiscTable.Clear();

			// Unregisters but keeps the reference; Initialize overwrites it in run mode.
			if (mCurrentTestResults != null)
				mCurrentTestResults.UnregisterResultObserver(this);

			// With both tables empty, this hides both grids and sets their heights to 0; the null
			// arguments are not read.
			UIXMLLimitView_Resize(null, null);
		}


		/// <summary>
		/// Falls back only on null. An empty localized string is returned as it is, so an empty
		/// DESCRIPTION_LOCALIZED hides DESCRIPTION, and the Add methods then show
		/// Strings.NoDescription.
		/// </summary>
		private string TakeLocalizedIfNotNull(string localized, string unlocalized)
		{
			if (localized == null)
				return unlocalized;
			else
				return localized;
		}

		/// <summary>
		/// Delegate types used to run AddLimits and AddLimit again on the UI thread through Invoke.
		/// </summary>
		private delegate void AddLimitsInvoker(TEST testXML);
		private delegate void AddLimitInvoker(object limit);

		/// <summary>
		/// Fixed widths are applied only when a grid has exactly the expected number of columns;
		/// each grid's height is then set to fit its visible rows plus the header.
		/// </summary>
		private void UIXMLLimitView_Resize(object sender, System.EventArgs e)
		{
			// set column widths
			if (gridLimitValues.Columns.Count == 3)
			{
				gridLimitValues.Columns[0].Width = 250;
				gridLimitValues.Columns[1].Width = 200;
				gridLimitValues.Columns[2].MinimumWidth = 150;
				// The last column takes the remaining width but never less than its minimum of 150. For example,
				// width 700 gives 700 - 452 = 248, and width 400 gives 150.
				gridLimitValues.Columns[2].Width = System.Math.Max(150, gridLimitValues.Width - (250 + 200 + 2));
			}

			// Same scheme for the four misc columns: width 800 leaves 800 - 452 = 348 for the
			// description, and any width under 602 gives the minimum of 150.
			if (gridLimitsMisc.Columns.Count == 4)
			{
				gridLimitsMisc.Columns[0].Width = 250;
				gridLimitsMisc.Columns[1].Width = 100;
				gridLimitsMisc.Columns[2].Width = 100;
				gridLimitsMisc.Columns[3].MinimumWidth = 150;
				gridLimitsMisc.Columns[3].Width = System.Math.Max(150, gridLimitsMisc.Width - (250 + 100 + 100 + 2));
			}

			// adapt the height of the grids

			if (gridLimitValues.Rows.Count > 0)
			{
				gridLimitValues.Visible = true;
				// The sum of the visible rows' heights plus the header row, so the grid is as tall
				// as its content.
				gridLimitValues.Height = gridLimitValues.Rows.GetRowsHeight(DataGridViewElementStates.Visible) + gridLimitValues.ColumnHeadersHeight;
			}
			else
			{
				// An empty grid is hidden and takes no height.
				gridLimitValues.Visible = false;
				gridLimitValues.Height = 0;
			}

			if (gridLimitsMisc.Rows.Count > 0)
			{
				gridLimitsMisc.Visible = true;
				gridLimitsMisc.Height = gridLimitsMisc.Rows.GetRowsHeight(DataGridViewElementStates.Visible) + gridLimitsMisc.ColumnHeadersHeight;
			}
			else
			{
				gridLimitsMisc.Visible = false;
				gridLimitsMisc.Height = 0;
			}
		}

		private void AddLimits(TEST testXML)
		{
			// Exception handling
			if (this.InvokeRequired)
			{
				// Invoke runs this same method synchronously on the UI thread with the same
				// argument.
				try
				{
					this.Invoke(new AddLimitsInvoker(AddLimits), new object[] { testXML });
				}
				catch (System.ObjectDisposedException)
				{
					// do nothing
				}
				catch (System.InvalidOperationException)
				{
					// do nothing
				}

				// Returns on the calling thread in every case; a disposed control or a missing
				// handle ends the call without adding anything.
				return;
			}

			// Walk through the XML-Tree.
			LIMITS limits = testXML.LIMITS;

			// Both this branch and the next leave the flag false, which Reset has already set when
			// this is reached from Initialize.
			if (limits == null)
			{
				HasDataToShow = false;
			}
			else if ((limits.LIMITRANGE == null) &&
				(limits.LIMITRELATIVE == null) &&
				(limits.LIMITVALUE == null)
			)
			{
				// no limits defined
				HasDataToShow = false;
			}
			else
			{
				// LimitValues
				if (limits.LIMITVALUE != null)
				{
					foreach (LIMITVALUE limitValue in limits.LIMITVALUE)
					{
						AddToLimitValueTable(limitValue);
					}
				}

				// LimitRelative
				if (limits.LIMITRELATIVE != null)
				{
					// Relative limits are added before range limits, so when a relative and a
					// range limit share a name, only the relative one appears in the misc table.
					foreach (LIMITRELATIVE limitRelative in limits.LIMITRELATIVE)
					{
						AddToLimitMiscTable(limitRelative);
					}
				}

				// LimitRange
				if (limits.LIMITRANGE != null)
				{
					foreach (LIMITRANGE limitRange in limits.LIMITRANGE)
					{
						AddToLimitMiscTable(limitRange);
					}
				}
			}

			// True only if at least one row passed the visibility and duplicate checks; otherwise
			// the grids stay hidden, as Reset left them.
			if (HasDataToShow)
				UIXMLLimitView_Resize(null, null);
		}

		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated(e);
		}

		/// <summary>
		/// Handles one limit reported during a run and marshals itself to the UI thread in the same
		/// way as AddLimits.
		/// </summary>
		private void AddLimit(object limit)
		{
			// Exception handling
			if (this.InvokeRequired)
			{
				try
				{
					this.Invoke(new AddLimitInvoker(AddLimit), new object[] { limit });
				}
				catch (System.ObjectDisposedException)
				{
					// do nothing
				}
				catch (System.InvalidOperationException)
				{
					// do nothing
				}

				return;
			}

			// Dispatches on the runtime type; an object of any other type adds nothing.
			if (limit is LIMITVALUE)
			{
				AddToLimitValueTable((LIMITVALUE)limit);
			}
			else if (limit is LIMITRELATIVE)
			{
				AddToLimitMiscTable((LIMITRELATIVE)limit);
			}
			else if (limit is LIMITRANGE)
			{
				AddToLimitMiscTable((LIMITRANGE)limit);
			}

			// The flag can already be true from earlier rows, so this also relays out the grids
			// when the new limit was skipped.
			if (HasDataToShow)
				UIXMLLimitView_Resize(null, null);
		}

		/// <summary>
		/// Returns false when the limit is skipped because its MIN_VISIBILITY_LEVEL is above
		/// VisibilityLevel or its name is already in the table, and true after a row is added. For
		/// example, with VisibilityLevel 0, a limit with MIN_VISIBILITY_LEVEL 1 is skipped.
		/// </summary>
		private bool AddToLimitValueTable(LIMITVALUE limit)
		{
			// if visibility level requirements are not fulfilled skip the entry
			if (limit.MIN_VISIBILITY_LEVEL > VisibilityLevel)
				return false;

			// duplicate names
			string name = TakeLocalizedIfNotNull(limit.NAME_LOCALIZED, limit.NAME);
			// The lookup uses the localized name when there is one, so two limits with equal
			// localized names collide even if their NAME values differ; the first one stays.
			if (mLimitValueTable.Rows.Contains(name))
				return false;

			// The value cell is Strings.ValueWithUnit, after ConvertLiteralEscapeCharacters,
			// formatted with the culture-formatted value as argument 0 and the unit (localized if
			// present) as argument 1.
			DataRow entry = mLimitValueTable.NewRow();

			// set name
			entry["Name"] = name;

			// set value
			entry[1] = String.Format(CultureInfo.CurrentUICulture, Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ValueWithUnit), limit.GetFormattedValue(CultureInfo.CurrentUICulture), TakeLocalizedIfNotNull(limit.LIMITUNIT_LOCALIZED, limit.LIMITUNIT));

			// set description
			if (String.IsNullOrEmpty(TakeLocalizedIfNotNull(limit.DESCRIPTION_LOCALIZED, limit.DESCRIPTION)))
			{
				// Used for both a null and an empty description.
				entry[2] = Strings.NoDescription;
			}
			else
			{
				entry[2] = TakeLocalizedIfNotNull(limit.DESCRIPTION_LOCALIZED, limit.DESCRIPTION);
			}

			// update limits table
			mLimitValueTable.Rows.Add(entry);
			HasDataToShow = true;

			return true;
		}

		/// <summary>
		/// Same checks and return values as AddToLimitValueTable; the lower and upper columns come
		/// from GetFormattedLowerValue and GetFormattedUpperValue with the shared unit.
		/// </summary>
		private bool AddToLimitMiscTable(LIMITRANGE limit)
		{
			// if visibility level requirements are not fulfilled skip the entry
			if (limit.MIN_VISIBILITY_LEVEL > VisibilityLevel)
				return false;

			// duplicate names
			string name = TakeLocalizedIfNotNull(limit.NAME_LOCALIZED, limit.NAME);
			if (mLimitMiscTable.Rows.Contains(name))
				return false;

			DataRow entry = mLimitMiscTable.NewRow();

			// set name
			entry["Name"] = TakeLocalizedIfNotNull(limit.NAME_LOCALIZED, limit.NAME);

			// set lower limit
			entry[1] = String.Format(CultureInfo.CurrentUICulture, Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ValueWithUnit), limit.GetFormattedLowerValue(CultureInfo.CurrentUICulture), TakeLocalizedIfNotNull(limit.LIMITUNIT_LOCALIZED, limit.LIMITUNIT));

			// set upper limit
			entry[2] = String.Format(CultureInfo.CurrentUICulture, Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ValueWithUnit), limit.GetFormattedUpperValue(CultureInfo.CurrentUICulture), TakeLocalizedIfNotNull(limit.LIMITUNIT_LOCALIZED, limit.LIMITUNIT));

			// set description
			if (String.IsNullOrEmpty(TakeLocalizedIfNotNull(limit.DESCRIPTION_LOCALIZED, limit.DESCRIPTION)))
			{
				entry[3] = Strings.NoDescription;
			}
			else
			{
				entry[3] = TakeLocalizedIfNotNull(limit.DESCRIPTION_LOCALIZED, limit.DESCRIPTION);
			}

			// update limits table
			mLimitMiscTable.Rows.Add(entry);
			HasDataToShow = true;

			return true;
		}

		/// <summary>
		/// Mirrors the LIMITRANGE overload for relative limits; both write to the misc table, so
		/// names are unique across the two kinds.
		/// </summary>
		private bool AddToLimitMiscTable(LIMITRELATIVE limit)
		{
			// if visibility level requirements are not fulfilled skip the entry
			if (limit.MIN_VISIBILITY_LEVEL > VisibilityLevel)
				return false;

			// duplicate names
			string name = TakeLocalizedIfNotNull(limit.NAME_LOCALIZED, limit.NAME);
			if (mLimitMiscTable.Rows.Contains(name))
				return false;

			DataRow entry = mLimitMiscTable.NewRow();

			// set name
			entry["Name"] = TakeLocalizedIfNotNull(limit.NAME_LOCALIZED, limit.NAME);

			// set lower limit
			entry[1] = String.Format(CultureInfo.CurrentUICulture, Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ValueWithUnit), limit.GetFormattedLowerValue(CultureInfo.CurrentUICulture), TakeLocalizedIfNotNull(limit.LIMITUNIT_LOCALIZED, limit.LIMITUNIT));

			// set upper limit
			entry[2] = String.Format(CultureInfo.CurrentUICulture, Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ValueWithUnit), limit.GetFormattedUpperValue(CultureInfo.CurrentUICulture), TakeLocalizedIfNotNull(limit.LIMITUNIT_LOCALIZED, limit.LIMITUNIT));

			// set description
			if (String.IsNullOrEmpty(TakeLocalizedIfNotNull(limit.DESCRIPTION_LOCALIZED, limit.DESCRIPTION)))
			{
				entry[3] = Strings.NoDescription;
			}
			else
			{
				entry[3] = TakeLocalizedIfNotNull(limit.DESCRIPTION_LOCALIZED, limit.DESCRIPTION);
			}

			// update limits table
			mLimitMiscTable.Rows.Add(entry);
			HasDataToShow = true;

			return true;
		}

		/// <summary>
		/// Can be called from any thread, because AddLimit marshals the work to the UI thread.
		/// </summary>
		void IResultObserver.LimitAdded(object limit)
		{
			AddLimit(limit);
		}

		#region Not implemented IResultObserver methods
		/// <summary>
		/// These notifications have empty bodies and do not change the grids.
		/// </summary>
		void IResultObserver.NamedValueAdded(NAMEDVALUE namedValue) { }
		void IResultObserver.NamedValueChanged(NAMEDVALUE namedValue) { }
		void IResultObserver.SignalChanged(SIGNAL signal) { }
		void IResultObserver.SignalGraphScaleChanged(SIGNAL signal) { }
		void IResultObserver.SignalCollectionAdded(SIGNALCOLLECTION sigColl) { }
		void IResultObserver.SignalCollectionSignalAdded(SIGNALCOLLECTION sigColl, SIGNAL signal) { }
		void IResultObserver.SignalCollectionSignalChanged(SIGNALCOLLECTION sigColl, SIGNAL signal) { }
		void IResultObserver.SignalCollectionsGraphScaleChanged(SIGNALCOLLECTION sigColl) { }
		void IResultObserver.TestApproximateTimeChanged(string newTimeLabel) { }
		void IResultObserver.TestStatusChanged(TESTSTATUS newState, TESTSTATUS oldState) { }
		void IResultObserver.TestStartTimeChanged(System.DateTime newTime, System.DateTime oldTime) { }
		void IResultObserver.TestStopTimeChanged(System.DateTime newTime, System.DateTime oldTime) { }
		void IResultObserver.TestEnvironmentIDChanged(string newID, string oldID) { }
		void IResultObserver.TestCommentChanged(string newComment, string oldComment) { }
		void IResultObserver.TestProgressChanged(PROGRESS progress) { }
		void IResultObserver.TablesRowAdded(TABLE table, ROW row) { }
		void IResultObserver.TablesCellChanged(TABLE table, ROW row, CELL cell) { }
		void IResultObserver.TestConfigurationChanged(string confDescription) { }
        #endregion

		/// <inheritdoc />
		public void ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			// Stored even when null; a null style leaves BackColor unchanged, and the grids' own
			// colors are not touched here.
			this.mVisualStyle = visualStyle;

			if (this.mVisualStyle != null)
			{
				this.BackColor = this.mVisualStyle.TestResult.BackColor;
			}
		}
	}
}
