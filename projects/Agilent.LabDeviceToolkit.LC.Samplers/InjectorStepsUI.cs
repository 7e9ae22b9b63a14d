/*
 * Drives an LC sampler step by step from buttons. Most button presses check the door, add an
 * in-progress row to the step log, and run a virtual On... operation on a background thread. They
 * then marshal back to the UI thread to set that row's status and re-enable the controls. The base
 * On... methods only show a not-implemented message, so a derived class supplies the real device
 * commands. Initialize builds the log, reads the syringe volume, can switch door checks off, and
 * starts a two-second timer that polls the module until it leaves its initializing state and then
 * reads the tray configuration. Each log row is mirrored into a "Log" result table, and closing is
 * refused while mCanClose is false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Data;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;

using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using System.Drawing;


namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using ProgressBar = System.Windows.Forms.ProgressBar;
    
	/// <summary>
	/// Test closing goes through CanClose (ITestClosing). Colour changes go through the explicit
	/// ApplyVisualStyle (ILdtVisualStyleSupport). The mutable state below is shared between the UI
	/// thread, the polling timer thread and the PerformIOAsync worker threads.
	/// </summary>
	public class InjectorStepsUI : LCCustomUIBase, ITestClosing, ILdtVisualStyleSupport
	{
        /// <summary>
        /// Helper built from the test in Initialize. Door checks and tray unit id queries are
        /// passed on to it.
        /// </summary>
        protected SamplerUtilities mSamplerUtilities;
        /// <summary>
        /// Backing table of the step log grid. Its four columns are Number, Step, Status and the
        /// hidden IsError flag, in that order. Later code reads grid columns 0 to 3 by index, so
        /// the order must not change.
        /// </summary>
        protected DataTable mDataTable;
        /// <summary>
        /// Starts as a no-tray placeholder in Initialize. It is replaced by GetTrayConfiguration
        /// once polling ends and after the tray-related device events. GetPosition and
        /// GetDefaultTrayLocation read it.
        /// </summary>
        protected TrayInformation mTrayConfig;
        /// <summary>
        /// Upper limit accepted by the Draw button. It is set in Initialize from MPRM?, from the
        /// object data, or to 8.
        /// </summary>
        protected double mSyringeVolume;
        protected bool mIgnoreDoors;
        /// <summary>
        /// True while the polling timer sees one of the initializing event codes. While it is set,
        /// the device event handler does not re-read the trays.
        /// </summary>
        protected bool mInitializing;
        /// <summary>
        /// When true, GetPosition asks GetRotation for the plate rotation. Rotations 2 and 4 swap
        /// column and well.
        /// </summary>
        protected bool isWellplateSampler;
        /// <summary>
        /// Thread-pool timer that drives OnTimer. It is created stopped and only armed by
        /// Initialize, by OnTimer itself and by the Reset button.
        /// </summary>
        protected System.Threading.Timer mTimer;
        protected ToolTip mLocationToolTip;
        protected Panel mMainPanel;
        protected Panel mProgressPanel;
        protected TextBox mLocationTextBox;
        protected Label mVolumeUnitLabel;
        protected Label mLocationLabel;
        protected Label mVolumeLabel;
        protected TextBox mVolumeTextBox;
        protected Button mResetButton;
        protected Button mMainpassButton;
        protected Button mSeatButton;
        protected Button mNeedleUpButton2;
        protected Button mDrawButton;
        protected Button mSampleButton;
        protected Button mMoveButton;
        protected Button mNeedleUpButton;
        protected Button mHomeButton;
        protected Button mBypassButton;
        private Label mProgressLabel;
        protected PictureBox samplerPicture;
        /// <summary>
        /// Wait bar on the progress panel. Its Maximum of 20 is set in InitializeComponent, so
        /// StepProgressBar cycles it through 0 to 20.
        /// </summary>
        public ProgressBar mProgressBar;
        protected Label mDeviceNameLabel;
        protected Label mDeviceSerialNumberLabel;
        protected Label mDeviceTypeLabel;
        private Panel errorMessagePanel;
        private Button errorOkButton;
        private Label errorLabel;
        protected LCStatusBox deviceStatusBox;
        /// <summary>
        /// Marquee bar inside the main panel. It is shown only between DisableButtons and
        /// EnableButtons.
        /// </summary>
        protected ProgressBar showActivityBar;
        protected DataGridView mGrid;
        /// <summary>
        /// False while a step runs. CanClose returns this value and refuses to close while it is
        /// false.
        /// </summary>
        protected bool mCanClose = true;
        protected SamplerDevice mSampler = null;
        private IContainer components = null;

        /// <summary>
        /// The parameterless constructor leaves Initialize to the caller. The other constructor
        /// calls it directly.
        /// </summary>
        public InjectorStepsUI() {
            InitializeComponent();
            // Must follow InitializeComponent. It replaces the location tooltip text that the
            // designer loaded from resources with the text from Strings.
            LocalizeComponent();
            this.Resize += new EventHandler( InjectorStepsUI_Resize );
        }

        public InjectorStepsUI( LCBase test ) {
            InitializeComponent();
            LocalizeComponent();

            // Initialize also returns early once Test is set, so this check only avoids a second
            // call.
            if( Test == null ) {
                Initialize( test );
            }

            this.Resize += new EventHandler( InjectorStepsUI_Resize );
        }

        private void InjectorStepsUI_Resize( object sender, EventArgs e ) {
            ArrangeSamplerImage();
        }

        /// <summary>
        /// Builds everything that needs the test and the instrument, and ends by starting the
        /// polling timer. The early return below makes repeated calls harmless. It also keeps the
        /// error button handler from being attached twice.
        /// </summary>
        public override void Initialize( LCBase test ) {
            // initialize only once
            if( Test != null )
                return;

            base.Initialize( test );

            // The OK button only hides the red error banner. Hiding is posted with BeginInvoke, so
            // the click never blocks.
            errorOkButton.Click += ( s, args ) => {
                if( IsHandleCreated && !IsDisposed ) {
                    DoBeginInvoke( new MethodInvoker( () => {
                        errorMessagePanel.Visible = false;
                    } ) );
                }
            };

            // This turns off the WinForms cross-thread check for every control in the process, not
            // only this one. Several paths touch controls from the timer or worker threads.
            Control.CheckForIllegalCrossThreadCalls = false;

            mSamplerUtilities = new SamplerUtilities( test );

            // If the base call left Test unset, the control stays half-built: no device, no log
            // table and no timer.
            if( Test == null )
                return;

            HasTestResult = true;
            EnsureThatTestResultBlockExists();
            CreateTestResultValues();

            mSampler = new SamplerDevice( Instrument.DeviceDriver, ModuleUnderTest );

            mSyringeVolume = 0;
            mIgnoreDoors = false;
            mInitializing = false;

            mTrayConfig = new TrayInformation( TrayType.NoTray, TrayType.NoTray );
            // The tray placeholder is marked by module generation; anything that is not a 1200
            // module counts here.
            mTrayConfig.IsLeonardo = ModuleUnderTest != null && !ModuleUnderTest.Is1200Module;

            // build up the step log
            mDataTable = new DataTable();
            // The Number column is an int and the others are strings. Captions come from Strings
            // and are copied into the grid headers below.
            mDataTable.Locale = CultureInfo.CurrentUICulture;
            mDataTable.Columns.Add( "Number", typeof( int ) ).Caption = Strings.Number;
            mDataTable.Columns.Add( "Step", typeof( string ) ).Caption = Strings.Step;
            mDataTable.Columns.Add( "Status", typeof( string ) ).Caption = Strings.Status;

            DataColumn errorColumn = mDataTable.Columns.Add( "IsError", typeof( bool ) );
            errorColumn.Caption = Strings.StatusError;
            errorColumn.DefaultValue = false;

            // Binding generates the grid columns in table order. That is why the header loop can
            // pair grid column i with table column i.
            mGrid.DataSource = mDataTable;

            for( int i = 0; i < mGrid.Columns.Count; i++ ) {
                mGrid.Columns[i].HeaderText = mDataTable.Columns[i].Caption;
            }

            // the error flag is not shown
            mGrid.Columns[3].Visible = false;
            // Column 3 is IsError. It stays in the grid only so that the error flag can be read
            // back. A column is never narrower than its minimum width.
            mGrid.Columns[3].Width = mGrid.Columns[3].MinimumWidth;
            // Rows grow in height to fit the wrapped status text of the rows on screen.
            mGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;

            // Columns other than Status (2) size to their content and never wrap. Status fills
            // whatever width is left.
            for( int i = 0; i < mGrid.Columns.Count; i++ ) {
                mGrid.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                mGrid.Columns[i].DefaultCellStyle.WrapMode = DataGridViewTriState.False;

                // the status column takes the remaining space and wraps its text
                if( i == 2 ) {
                    mGrid.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                    mGrid.Columns[i].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                }
                else {
                    mGrid.Columns[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
            }

            // SetProgressPanelVisible returns at once while no handle exists. It is called again
            // after CreateControl so the panel is actually shown.
            SetProgressPanelVisible( true );

            // The timer is created with infinite due time and period, so it stays idle until the
            // Change call at the end of Initialize.
            mTimer = new System.Threading.Timer( new TimerCallback( OnTimer ), null, Timeout.Infinite, Timeout.Infinite );

            ShowDeviceActualsAndType();
            CreateControl();

            // read the syringe volume
            LCReplyData reply = Instrument.SendCommand( ModuleUnderTest, "MPRM?" );

            if( reply.IsAcceptedCommand ) {
                string[] parts = reply.Reply.Split( ',' );
                double.TryParse( parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out mSyringeVolume );
            }
            else if( reply.CodeNumber == 503 ) {
                // command not known, try the object data of the module
                double volume;

                if( GetODFSyringeData( out volume ) )
                    mSyringeVolume = volume;
                else
                    mSyringeVolume = 8;
            }
            else {
                mSyringeVolume = 8;
            }

            // ignore the door states, if requested
            if( Test.Values != null && Test.Values.VALUE != null && Test.Values["IgnoreDoors"] != null ) {
                reply = Instrument.SendCommand( ModuleUnderTest, "~DOR 1" );

                // 503: Command not recognized; command keyword/abbreviation is unknown.
                if( !reply.IsAcceptedCommand && reply.CodeNumber == 503 ) {
                    Instrument.SendCommand( ModuleUnderTest, "~DOOR 0" );
                }

                mIgnoreDoors = true;
            }

            SetProgressPanelVisible( true );
            // The first poll runs at once, and later ones follow every 2000 ms. OnTimer stops and
            // re-arms the timer itself.
            mTimer.Change( 0, 2000 );
        }

        /// <summary>
        /// Reads the injection volume of the installed metering device from the object data of the module.
        /// </summary>
        /// <returns>false, if the volume could not be read</returns>
        protected bool GetODFSyringeData( out double syringeVolume ) {
            // Preset to 8 only for the early return. The TryParse below overwrites it, with 0 when
            // parsing fails.
            syringeVolume = 8;

            LCReplyData reply = Instrument.SendCommand( ModuleUnderTest, "METER:TYPE?" );

            if( !reply.IsAcceptedCommand )
                return false;

            string meterType = reply.Reply;

            // This reply is checked for null, but the METER:TYPE? reply above is not.
            reply = Instrument.SendCommand( ModuleUnderTest, "LIST \"~ODF:OBJECTDATA\"" );

            if( reply != null && reply.IsAcceptedCommand ) {
                Dictionary<string, List<OdfItem>> objectData = OdfItem.ParseODFCommandReply( reply );
                List<OdfItem> meteringItems;

                if( objectData.TryGetValue( "metering", out meteringItems ) ) {
                    bool isInstalledMeter = false;

                    // Items are read in order. An item with a NAMEKEY sub-item opens a new device
                    // block and sets whether that block matches meterType. An INJECTIONVOLUME item
                    // counts only inside a matching block. For example, with meterType "X", the
                    // blocks X then Y take X's volume, and the search stops at the first match.
                    foreach( OdfItem item in meteringItems ) {
                        if( item.SubItems.ContainsKey( "NAMEKEY" ) ) {
                            // a new metering device starts here
                            string nameKey = item.SubItems["NAMEKEY"].Value.ToString();
                            isInstalledMeter = nameKey == meterType;
                        }
                        else if( isInstalledMeter && item.Key == "INJECTIONVOLUME" ) {
                            // Parsed with the current culture, unlike the invariant-culture parse
                            // of the MPRM? reply in Initialize.
                            return double.TryParse( item.Value.ToString(), out syringeVolume );
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Writes stop time, comment and status into the test result.
        /// </summary>
        protected void CreateTestResultValues() {
            // Scans the log for any row flagged IsError. Only the comment depends on it: the
            // status is Done in both branches.
            bool hasErrors = false;
            // Reads the table through the grid binding. Before the grid is bound, hasErrors stays
            // false.
            DataTable table = mGrid.DataSource as DataTable;

            if( table != null ) {
                for( int i = 0; i < table.Rows.Count; i++ ) {
                    if( Convert.ToBoolean( table.Rows[i]["IsError"] ) ) {
                        hasErrors = true;
                        break;
                    }
                }
            }

            Test.TestResult.SET_STOPTIME = DateTime.Now;

            if( hasErrors ) {
                Test.TestResult.SET_COMMENT = Strings.LogContainsErrors;
                Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Done;
            }
            else {
                Test.TestResult.SET_COMMENT = string.Empty;
                Test.TestResult.SET_TESTSTATUS = TESTSTATUS.Done;
            }
        }

        /// <summary>
        /// Shows the picture of the sampler; hides the picture box, if there is no picture.
        /// </summary>
        protected void SetSamplerImage( Bitmap bmp, Color transparentColor ) {
            if( bmp == null ) {
                samplerPicture.Visible = false;
                return;
            }

            // MakeTransparent changes the bitmap that was passed in, not a copy.
            bmp.MakeTransparent( transparentColor );

            // small pictures are not enlarged
            if( bmp.Width < samplerPicture.ClientRectangle.Width && bmp.Height < samplerPicture.ClientRectangle.Height )
                samplerPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            else
                samplerPicture.SizeMode = PictureBoxSizeMode.Zoom;

            // Only if both sides are smaller than the box is the image centred unscaled. For
            // example, a 100x300 image in a 200x200 box is zoomed to fit.
            samplerPicture.Image = bmp;

            if( !samplerPicture.Visible )
                samplerPicture.Visible = true;

            // Repositions the picture and labels now, because Resize may not fire when only the
            // image changes.
            ArrangeSamplerImage();
        }

        /// <summary>
        /// Places the sampler picture and the device labels at the right border and fits the grid beside them.
        /// </summary>
        protected void ArrangeSamplerImage() {
            if( !samplerPicture.Visible )
                return;

            int width = samplerPicture.Width;
            width = Math.Max( width, mDeviceNameLabel.Width );
            width = Math.Max( width, mDeviceTypeLabel.Width );
            width = Math.Max( width, mDeviceSerialNumberLabel.Width );

            samplerPicture.Width = width;
            mDeviceTypeLabel.Width = width;
            mDeviceSerialNumberLabel.Width = width;

            int left = Width - width - 1;

            samplerPicture.Left = left;
            mDeviceNameLabel.Left = left;
            mDeviceTypeLabel.Left = left;
            mDeviceSerialNumberLabel.Left = left;

            mGrid.Width = left - mGrid.Left;
            // The wait bar is given the grid's left edge and width so the two line up.
            mProgressBar.Width = mGrid.Width;
            mProgressBar.Left = mGrid.Left;
        }

        protected virtual void mGrid_SelectionChanged( object sender, EventArgs e ) {
            // Clears any selection so that no log row ever shows as selected.
            mGrid.ClearSelection();
        }

        private void LocalizeComponent() {
            mLocationToolTip.SetToolTip( mLocationTextBox, Strings.LocationToolTipText );
        }

        /// <summary>
        /// Adds a step to the log and to the test result.
        /// </summary>
        protected void AddStep( string step, string status ) {
            DataRow row = mDataTable.NewRow();
            row["Number"] = mDataTable.Rows.Count + 1;
            row["Step"] = step;
            row["Status"] = status;
            mDataTable.Rows.Add( row );

            // scroll to the new step
            if( mGrid.Rows.Count > 1 )
                mGrid.FirstDisplayedScrollingRowIndex = mGrid.Rows.Count - 1;

            // The result table takes the names of the first three grid columns, so IsError is not
            // written to the result.
            TABLE resultTable = AddOrGetResultTable( "Log", new List<string>( new string[] { mGrid.Columns[0].Name, mGrid.Columns[1].Name, mGrid.Columns[2].Name } ), DISPLAYLEVEL.Standard );
            AddResultTableRow( resultTable, new string[] { mDataTable.Rows.Count.ToString(), step, status } );

            mGrid.Refresh();
        }

        /// <summary>
        /// Sets the status of the last step in the log and in the test result.
        /// </summary>
        protected void UpdateStep( string status, bool isError ) {
            if( mDataTable.Rows.Count == 0 )
                return;

            mDataTable.Rows[mDataTable.Rows.Count - 1]["Status"] = status;
            mDataTable.Rows[mDataTable.Rows.Count - 1]["IsError"] = isError;

            TABLE resultTable = AddOrGetResultTable( "Log", new List<string>( new string[] { mGrid.Columns[0].Name, mGrid.Columns[1].Name, mGrid.Columns[2].Name } ), DISPLAYLEVEL.Standard );
            resultTable.ROWS[resultTable.ROWS.Length - 1].CELL[2].CELLVAL = status;

            mGrid.Refresh();
        }

        /// <summary>
        /// Disables all buttons and text boxes while a step is running.
        /// </summary>
        protected virtual void DisableButtons() {
            mCanClose = false;
            Cursor.Current = Cursors.WaitCursor;

            foreach( Control control in mMainPanel.Controls ) {
                Button button = control as Button;

                if( button != null ) {
                    button.Enabled = false;
                    // Refresh repaints at once, because the caller may keep the UI thread busy
                    // before the next paint.
                    button.Refresh();
                }

                TextBox textBox = control as TextBox;

                if( textBox != null ) {
                    textBox.Enabled = false;
                    textBox.Refresh();
                }
            }

            showActivityBar.Visible = true;
        }

        /// <summary>
        /// Enables all buttons and text boxes again after a step.
        /// </summary>
        protected virtual void EnableButtons() {
            foreach( Control control in mMainPanel.Controls ) {
                Button button = control as Button;

                if( button != null ) {
                    button.Enabled = true;
                    button.Refresh();
                }

                TextBox textBox = control as TextBox;

                if( textBox != null ) {
                    textBox.Enabled = true;
                    textBox.Refresh();
                }
            }

            Cursor.Current = Cursors.Default;
            showActivityBar.Visible = false;
            mCanClose = true;
        }

        /// <summary>
        /// Returns the location that is proposed for the installed trays.
        /// </summary>
        protected string GetDefaultTrayLocation() {
            // Measures the trays on demand when no configuration has been read yet.
            if( mTrayConfig == null ) {
                mTrayConfig = GetTrayConfiguration();
            }

            // vial trays
            if( mTrayConfig.LeftTray == TrayType.V100 || mTrayConfig.RightTray == TrayType.V100 ||
                mTrayConfig.LeftTray == TrayType.V15 || mTrayConfig.RightTray == TrayType.V15 ||
                mTrayConfig.LeftTray == TrayType.V40 || mTrayConfig.RightTray == TrayType.V40 ||
                mTrayConfig.LeftTray == TrayType.V66 || mTrayConfig.RightTray == TrayType.V66 )
                return "1";

            // well plate trays
            if( mTrayConfig.LeftTray == TrayType.WP2V10 || mTrayConfig.RightTray == TrayType.WP2V10 ||
                mTrayConfig.LeftTray == TrayType.WP2V10LOW || mTrayConfig.RightTray == TrayType.WP2V10LOW ||
                mTrayConfig.LeftTray == TrayType.WP2FUN10 || mTrayConfig.RightTray == TrayType.WP2FUN10 )
                return "P3-A-1";

            return "";
        }

        protected LCReplyData GetTrayUnitId( int tray, int unit, out string trayUnitId ) {
            // The reply reports whether the module accepted the query. trayUnitId carries the id.
            return mSamplerUtilities.GetTrayUnitId( tray, unit, out trayUnitId );
        }

        /// <summary>
        /// Computes the Lab Device Toolkit's position string. 
        /// </summary>
        /// <returns>false, if the string could not be computed</returns>
        protected virtual bool GetPosition( ref string position )
		{
            string pos;
            string tmp;

            pos = mLocationTextBox.Text;
            pos = pos.Trim();

            // cancel, if the position string is empty
            if( pos == string.Empty )
                return false;

            // no tray, cancel
            if( mTrayConfig.LeftTray == TrayType.NoTray && mTrayConfig.RightTray == TrayType.NoTray )
                return false;

            // Upper-casing lets "p3-a-1" pass the same checks as "P3-A-1".
            pos = pos.ToUpper();

            if( pos.StartsWith( "P" ) )
            {
                // split it
                string[] split = pos.Split( '-' );
                int TRAY, ROW, COLUMN, WELL;

                // handling the special case where the WELL is given without the dash
                if( split.Length == 2 )
                {
                    int wellNumber;
                    
                    // check second part; if it starts with a letter and is longer than 1 letter,
                    // contains a number
                    if( split[1].Length > 1 && char.IsLetter( split[1][0] ) && int.TryParse( split[1].Substring(1), out wellNumber ) )
                    {
                        // split the second part and the write the components into the splitted array
                        tmp = split[1];
                        Array.Resize( ref split, 3 );
                        split[1] = tmp.Substring( 0, 1 );
                        split[2] = tmp.Substring( 1 );
                    }
                }
                
                // check the string
                if( split.Length != 3 || split[0].Length != 2 || split[1].Length != 1 || split[2].Length > 3 )
                    return false;

                TRAY = 1;
                ROW = 0;
                COLUMN = 0;
                WELL = 0;

                // compute the position values
                int.TryParse( split[0][1].ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out ROW );
                // The column is the letter's place in the alphabet: 'A' gives 1 and 'C' gives 3.
                COLUMN = split[1][0] - 'A' + 1;
                int.TryParse( split[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out WELL );

                // for the Mosquito y is the row and x is the plate number.
                if( IsMosquito() )
                {
                    TRAY = ROW;
                    ROW = 1;
                }
                int rotation = 0;
                if ( isWellplateSampler )
                    rotation = GetRotation(TRAY, ROW);

                // some trays have inversed columns and rows, inverse the letter and the number again
                if ( TrayInformation.IsColumnAndRowInversed( (TRAY < 2) ? mTrayConfig.LeftTray : mTrayConfig.RightTray) || rotation == 2 || rotation == 4 )
                {
                    int tmp2 = WELL;

                    WELL = COLUMN;
                    COLUMN = tmp2;
                }

                // build up the replacement position
                position = string.Format( CultureInfo.InvariantCulture, "{0},{1},{2},{3}", TRAY, ROW, COLUMN, WELL );

                // Except on a generic ALS, the tray unit is looked up for tray 1 and the computed
                // row. An accepted query that returns no id rejects the location. A rejected query
                // still lets it through.
                if( !IsGenericALS() ) {
                    string trayUnitId;

                    LCReplyData tmpReply = GetTrayUnitId( 1, ROW, out trayUnitId );

                    if( tmpReply != null && tmpReply.IsAcceptedCommand && String.IsNullOrEmpty( trayUnitId ) )
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                // if the string begins with "vial", remove that word
                // this is also just a word to make the location more readable.
                if( pos.StartsWith( "VIAL" ) )
                    pos = pos.Substring( 4 );
                else if ( pos.StartsWith( "V" ) )
                    pos = pos.Substring( 1 );

                pos = pos.Trim();

                int VialPos = 0;

                if( !int.TryParse( pos, NumberStyles.Integer, CultureInfo.InvariantCulture, out VialPos ) )
                    return false;

                // correction of buggy user input for 5004X with 50 position tray
                // if user typed a number greater than 100 and the tray is a 50 position tray
				// --> Correction: User expects value in regular rack even if the number is greater than 100
                if((VialPos > 100 && VialPos < 200) && (mTrayConfig.RightTray == TrayType.V50R))
                {
					VialPos = VialPos - 50;                
                }

                // The flag is false on modules matching 7129 or 7157 and true for all others. The
                // tray configuration decides whether the vial number is valid.
                return mTrayConfig.MakePositionString( VialPos, !(IsMosquito()), ref position ); ;
            }
		}


		/// <summary>
		/// Base plates are never rotated. A derived class that sets isWellplateSampler can return 2
		/// or 4 to make GetPosition swap column and well.
		/// </summary>
		protected virtual int GetRotation(int tray, int unit)
		{
			return 0;
		}



        private bool IsMosquito() {
            // Matches the two numbers anywhere in the module type text, so a longer type name that
            // contains one also counts.
            return new Regex( "7129|7157" ).IsMatch( ModuleUnderTest.ModuleType );
        }

        /// <summary>
        /// Measures the current tray configuration.
        /// </summary>
        /// <returns>a new TrayConfiguration</returns>
        protected TrayInformation GetTrayConfiguration() {
            int sensorV = 0;
            int sensorW = 0;

            TrayHandler trayHandler = new TrayHandler( Test );
            trayHandler.GetTraySensorValues( out sensorV, out sensorW );

            // check sensors for third tray type
            TrayType thirdTray = trayHandler.GetThirdTray();

            TrayInformation traycfg2;
            if (thirdTray == TrayType.NoTray)
                traycfg2 = new TrayInformation( sensorV, sensorW );
			else
				traycfg2 = new TrayInformation(sensorV, sensorW, (int)thirdTray);

			if ( ModuleUnderTest != null )
                traycfg2.IsLeonardo = !(ModuleUnderTest.Is1200Module);

            return traycfg2;
        }

        /// <summary>
        /// Checks whether the door of the sampler is open, displays a message box, if so.
        /// </summary>
        /// <returns>true if the door is open, else if closed.</returns>
        protected virtual bool IsDoorOpen( bool showMessageBox ) {
            // The helper returns true when a door is open. With showMessageBox true it also shows
            // the given text. Handlers use this to stop before any step is logged.
            return mSamplerUtilities.IsDoorOpen( showMessageBox, Strings.MessageDoorOpen );
        }

        /// <summary>
        /// Displays the message box that a function is not yet implemented.
        /// </summary>
        /// <returns>An artificial reply.</returns>
        protected virtual LCReplyData ShowNotYetImplementedMessageBox() {
            Test.ShowMessageBox( Strings.MessageNotYetImplemented, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok );
            LCReplyData reply = new LCReplyData();
            reply.Type = LCReplyData.ReplyType.ReplyAccepted;
            return reply;
        }

        /// <summary>
        /// Returns true if the sampler is a generic ALS
        /// </summary>
        protected bool IsGenericALS() {
            if( ModuleUnderTest != null )
            {
                return SamplerUtilities.IsGenericALS( ModuleUnderTest.ModuleType );
            }
            return false;
        }

        /// <summary>
        /// Runs the delegate synchronously on the UI thread and returns its result. A MethodInvoker
        /// has no return value, so this is null. Also returns null when no handle exists or the
        /// control was disposed during the call.
        /// </summary>
        protected object DoInvokeMethod( MethodInvoker methodInvoker ) {
            if( IsHandleCreated && !IsDisposed ) {
                try {
                    return Invoke( methodInvoker );
                }
                catch( ObjectDisposedException ) {
                    // if the surrounding window is already closed, we do not have a valid handle
                    // and the invoke can not be performed.
                }
            }
            return null;
        }

        /// <summary>
        /// Runs on a thread-pool thread. The timer is stopped first so that a slow device query
        /// cannot overlap the next tick. Each branch that must keep waiting re-arms it for 2000 ms,
        /// so polling stops as soon as no branch re-arms it.
        /// </summary>
        protected void OnTimer( object state ) {
            mTimer.Change( Timeout.Infinite, Timeout.Infinite );

            // A generic ALS that does not match 7129/7157 skips polling. It goes straight to the
            // finished state and reads the trays.
            if( IsGenericALS() && !IsMosquito() ) {
                mInitializing = false;
                SetProgressPanelVisible( false );
                
                // measure tray configuration for left and right tray
                mTrayConfig = GetTrayConfiguration();
                
                // warn if no usable tray is present
                CheckTrayConfiguration();
            }
            else {
                LCEventData lookup;

                // for mosquito module, check whether the module is busy or not
                // for anything else, look for the not initialized events of the sampler module
                if( IsMosquito() ) {
                    LCReplyData rt = Instrument.SendCommand( ModuleUnderTest, "ACT:NRDY?" );

                    // is ready?
                    if( rt != null ) {
                        // The module counts as busy when it accepts the query, the reply is not
                        // "8192", and bit 0x0100 is set. For example, "256" (0x0100) or "257" keep
                        // polling, while "0" or "8192" fall through to the state machine lookup.
                        if( rt.IsAcceptedCommand && rt.Reply != "8192" && (Convert.ToInt32( rt.Reply ) & 0x0100) == 0x0100 ) {
                            StepProgressBar();
                            mTimer.Change( 2000, 2000 );
                            return;
                        }
                    }
                    lookup = Instrument.LookupStateMachine( ModuleUnderTest, "Sampler" );
                }
                else {
                    // serial numbers are not updated until the module is ready again
                    lookup = Instrument.LookupStateMachine( ModuleUnderTest, "SamplerInit" );
                }

                // With no state machine entry yet, polling simply continues.
                if( lookup == null ) {
                    mTimer.Change( 2000, 2000 );
                }
                else if( lookup.CodeNumber == 4022 || lookup.CodeNumber == 4600 || lookup.CodeNumber == 34022 || lookup.CodeNumber == 34392 ) {
                    mInitializing = true;

                    // are all doors open?
                    DoInvokeMethod( delegate() {
                        if( IsDoorOpen( false ) ) {
                            // show message box
                            Test.ShowMessageBox( Strings.MessageCloseDoorBeforeInit, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok );
                        }
                    } );

                    StepProgressBar();
                    mTimer.Change( 2000, 2000 );
                }
                else {
                    // Any other state ends polling. The main panel replaces the progress panel,
                    // the trays are read and checked, and the timer is not re-armed.
                    mInitializing = false;
                    SetProgressPanelVisible( false );

                    // measure tray configuration for left and right tray
                    mTrayConfig = GetTrayConfiguration();

                    // warn if no usable tray is present
                    CheckTrayConfiguration();
                }
            }
        }

        /// <summary>
        /// Runs the same busy test and state machine lookup as OnTimer once, without touching the
        /// timer or the UI.
        /// </summary>
        protected bool IsInitializing() {
            LCEventData lookup;

            // for mosquito module, check whether the module is busy or not
            // for anything else, look for the not initialized events of the sampler module
            if( IsMosquito() ) {
                LCReplyData rt = Instrument.SendCommand( ModuleUnderTest, "ACT:NRDY?" );

                // is ready?
                if( rt != null ) {
                    if( rt.IsAcceptedCommand && rt.Reply != "8192" && ( Convert.ToInt32( rt.Reply ) & 0x0100 ) == 0x0100 ) {
                        return true;
                    }
                }

                lookup = Instrument.LookupStateMachine( ModuleUnderTest, "Sampler" );
            }
            else {
                // serial numbers are not updated until the module is ready again
                lookup = Instrument.LookupStateMachine( ModuleUnderTest, "SamplerInit" );
            }

            // As in OnTimer, only these event codes count as initializing; an initialized sampler
            // (4023) is not.
            if( lookup != null && ( lookup.CodeNumber == 4022 || lookup.CodeNumber == 4600 || lookup.CodeNumber == 34022 || lookup.CodeNumber == 34392 ) ) {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Increases the value of the wait bar by one, starting again at zero after its maximum.
        /// </summary>
        protected void StepProgressBar() {
            if( IsDisposed || !IsHandleCreated )
                return;

            if( mProgressBar.InvokeRequired ) {
                DoInvoke( new NoParamsDelegate( StepProgressBar ) );
            }
            else
                mProgressBar.Value = ( mProgressBar.Value + 1 ) % ( mProgressBar.Maximum + 1 );
        }

        protected delegate void NoParamsDelegate();
        protected delegate void BoolParamDelegate( bool param );

        /// <summary>
        /// Marshals itself to the UI thread when needed. Each call also clears the error banner and
        /// resets the wait bar to 0. The main panel is always shown opposite the progress panel,
        /// and nothing is swapped when the visibility already matches.
        /// </summary>
        protected void SetProgressPanelVisible( bool visible ) {
            if( IsDisposed || !IsHandleCreated )
                return;

            if( mProgressPanel.InvokeRequired ) {
                DoInvoke( new BoolParamDelegate( SetProgressPanelVisible ), visible );
                return;
            }
            // just to be save
            ShowError( string.Empty );

            mProgressBar.Value = 0;

            if( mProgressPanel.Visible != visible ) {
                mProgressPanel.Visible = visible;
                mMainPanel.Visible = !mProgressPanel.Visible;
            }
        }


        /// <summary>
        /// Does nothing until the test, module, instrument and labels exist. That matters because
        /// VisibleChanged can call it before Initialize.
        /// </summary>
        protected virtual void ShowDeviceActualsAndType() {
            if( Test == null || ModuleUnderTest == null || Test.Instrument == null ||
                mDeviceTypeLabel == null || mDeviceNameLabel == null )
                return;

            // Modules matching 5629A, 7129 or 7157 show the current type and long name. All others
            // show the ModuleTypeOriginal and ModuleLongNameOriginalLocalized values. Each label
            // is hidden when its text is empty.
            if( new Regex( "5629A|7129|7157" ).IsMatch( ModuleUnderTest.ModuleType ) ) {
                mDeviceTypeLabel.Text = ModuleUnderTest.ModuleType;
                mDeviceTypeLabel.Visible = !string.IsNullOrEmpty( mDeviceTypeLabel.Text );

                mDeviceNameLabel.Text = ModuleUnderTest.ModuleLongNameLocalized;
                mDeviceNameLabel.Visible = !string.IsNullOrEmpty( mDeviceNameLabel.Text );
            }
            else {
                mDeviceTypeLabel.Text = ModuleUnderTest.ModuleTypeOriginal;
                mDeviceTypeLabel.Visible = !string.IsNullOrEmpty( mDeviceTypeLabel.Text );

                mDeviceNameLabel.Text = ModuleUnderTest.ModuleLongNameOriginalLocalized;
                mDeviceNameLabel.Visible = !string.IsNullOrEmpty( mDeviceNameLabel.Text );
            }

            mDeviceSerialNumberLabel.Text = string.Format( CultureInfo.CurrentUICulture, Strings.DeviceSerialNumber, ModuleUnderTest.ModuleSerial );
            mDeviceSerialNumberLabel.Visible = !string.IsNullOrEmpty( mDeviceSerialNumberLabel.Text );
        }

        /// <summary>
        /// Receives every device event that the event handler does not use to re-read the trays.
        /// Derived classes can show positions or other live values from it.
        /// </summary>
        protected virtual void ShowDeviceActuals( LCEventData data ) {
            // do nothing, override this method in derived classes to show event data like current positions
        }


        private void InjectorStepsUI_VisibleChanged( object sender, EventArgs e ) {
            ShowDeviceActualsAndType();
        }



        /// <summary>
        /// Sets the status of the last log row from an operation's reply. A rejected reply shows
        /// its description and code as an error. An accepted reply with an "EE" event also counts
        /// as an error. Any other event means done, and an accepted reply with no event data gives
        /// the timeout status.
        /// </summary>
        protected virtual void DisplayReplyTypeInLog( LCReplyData reply ) {
            if( reply == null )
                return;

            if( !reply.IsAcceptedCommand ) {
                UpdateStep( String.Format( CultureInfo.CurrentUICulture, Strings.StatusErrorWithMessageAndErrorCode, reply.CodeDescriptionLocalized, reply.Code ), true );
            }
            else {
                if( reply.AdditionalLabDeviceData != null ) {
                    LCEventData data = (reply.AdditionalLabDeviceData as LCEventData);

                    if( data != null && data.EventType == "EE" ) {
                        UpdateStep( String.Format( CultureInfo.CurrentUICulture, Strings.StatusErrorWithMessageAndErrorCode, data.CodeDescriptionLocalized, data.Code ), true );
                    }
                    else {
                        UpdateStep( Strings.StatusDone, false );
                    }
                }
                else {
                    UpdateStep( Strings.StatusTimeout, true );
                }
            }
        }

        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Bypass' button
        /// </summary>
        protected virtual void mBypassButton_Click( object sender, EventArgs e ) {
            if( IsDoorOpen( true ) ) return;

            DisableButtons();
            
            // The log text is built from the pressed button's caption, so the sender must be a
            // Button.
            AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGeneric, ((Button)sender).Text), Strings.StatusInProgress );

            PerformIOAsync( () => {
                mCanClose = false;
                LCReplyData rt = OnValveBypass( sender, e );

                // If the control is gone, DoInvoke does nothing, so the row stays in progress and
                // the buttons stay disabled.
                DoInvoke( new Action( delegate() {
                    DisplayReplyTypeInLog( rt );
                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );
        }

        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Bypass' button
        /// </summary>
        protected virtual LCReplyData OnValveBypass( object sender, EventArgs e ) {            
            return ShowNotYetImplementedMessageBox();
        }


        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Plunger Home' button
        /// </summary>
        protected virtual void mHomeButton_Click( object sender, EventArgs e ) {
            if( IsDoorOpen( true ) ) return;

            DisableButtons();

            AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGeneric, ((Button)sender).Text), Strings.StatusInProgress );

            PerformIOAsync( () => {
                mCanClose = false;

                LCReplyData rt = OnPlungerHome( sender, e );

                DoInvoke( new Action( delegate() {
                    DisplayReplyTypeInLog( rt );
                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );
        }

        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Plunger Home' button
        /// </summary>
        protected virtual LCReplyData OnPlungerHome( object sender, EventArgs e ) {            
            return ShowNotYetImplementedMessageBox();
        }


        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Needle Up' button
        /// </summary>
        protected virtual void mNeedleUpButton_Click( object sender, EventArgs e ) {
            if( IsDoorOpen( true ) ) return;

            DisableButtons();

            AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGeneric, ((Button)sender).Text), Strings.StatusInProgress );

            PerformIOAsync( () => {
                mCanClose = false;

                LCReplyData rt = OnNeedleUp( sender, e );

                DoInvoke( new Action( delegate() {

                    // Reply codes 3802 to 3805 are logged as an invalid location instead of the
                    // module's own error text. Other replies go through DisplayReplyTypeInLog.
                    if( !rt.IsAcceptedCommand && rt.CodeNumber >= 3802 && rt.CodeNumber <= 3805 )
                    {
                        UpdateStep( Strings.StatusInvalidLocation, true );
                    }
                    else
                    {
                        DisplayReplyTypeInLog( rt );
                    }

                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );
        }

        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Needle Up' button
        /// </summary>
        protected virtual LCReplyData OnNeedleUp( object sender, EventArgs e ) {
            return ShowNotYetImplementedMessageBox();
        }


        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Move' button
        /// </summary>
        protected virtual void mMoveButton_Click( object sender, EventArgs e ) {
            if( IsDoorOpen( true ) ) return;

            string pos = "";

            if( !GetPosition( ref pos ) ) {
                Test.ShowMessageBox( Strings.MessageInvalidLocation, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok );
                mLocationTextBox.Focus();
                return;
            }

            DisableButtons();

            AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGenericWithParam, ((Button)sender).Text, mLocationTextBox.Text ), Strings.StatusInProgress );

            PerformIOAsync( () => {
                LCReplyData rt = OnMoveToLocation( sender, e, pos );

                // Skips the UI update when the control was closed while the move ran.
                if( IsDisposed || ! IsHandleCreated )
                    return;

                DoInvoke( new Action( delegate() {
                    if( !rt.IsAcceptedCommand && rt.CodeNumber >= 3802 && rt.CodeNumber <= 3805 ) {
                        UpdateStep( Strings.StatusInvalidLocation, true );
                    }
                    else {
                        // A rejection outside 3802 to 3805 is logged with its description and code
                        // directly, which matches what DisplayReplyTypeInLog would write.
                        if( !rt.IsAcceptedCommand ) {
                            UpdateStep( String.Format( CultureInfo.CurrentUICulture, Strings.StatusErrorWithMessageAndErrorCode, rt.CodeDescriptionLocalized, rt.Code ), true );
                        }
                        else {
                            DisplayReplyTypeInLog( rt );
                        }
                    }

                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );
        }

        
        /// <summary>
        /// Synchronous, so the calling worker thread waits until the UI thread has run the
        /// delegate. ObjectDisposedException is swallowed when the window closes in between.
        /// </summary>
        protected void DoInvoke( Delegate method ) {
            if( IsHandleCreated && !IsDisposed ) {
                try {
                    Invoke( method );
                }
                catch( ObjectDisposedException ) {
                    // if the surrounding window is already closed, we do not have a valid handle
                    // and the invoke can not be performed.
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but passes arguments, as SetProgressPanelVisible does with
        /// its bool.
        /// </summary>
        protected void DoInvoke( Delegate method, params Object[] args ) {
            if( IsHandleCreated && !IsDisposed ) {
                try {
                    Invoke( method, args );
                }
                catch( ObjectDisposedException ) {
                    // if the surrounding window is already closed, we do not have a valid handle
                    // and the invoke can not be performed.
                }
            }
        }

        /// <summary>
        /// Posts the delegate without waiting. ShowError and the error OK button use it so that
        /// they never block their caller.
        /// </summary>
        protected void DoBeginInvoke( Delegate method ) {
            if( IsHandleCreated && !IsDisposed ) {
                try {
                    BeginInvoke( method );
                } catch( ObjectDisposedException ) {
                    // if the surrounding window is already closed, we do not have a valid handle
                    // and the invoke can not be performed.
                }
            }
        }

        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Move' button
        /// </summary>
        protected virtual LCReplyData OnMoveToLocation( object sender, EventArgs e, string apos ) {
            return ShowNotYetImplementedMessageBox();
        }


        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Needle into Sample' button
        /// </summary>
        protected virtual void mSampleButton_Click( object sender, EventArgs e ) {
            if( IsDoorOpen( true ) ) return;

            string pos = "";

            if( !GetPosition( ref pos ) ) {
                Test.ShowMessageBox( Strings.MessageInvalidLocation, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok );
                mLocationTextBox.Focus();
                return;
            }

            DisableButtons();

            AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGenericWithParam, ((Button)sender).Text, mLocationTextBox.Text ), Strings.StatusInProgress );

            PerformIOAsync( () => {
                mCanClose = false;
                LCReplyData rt = OnNeedleIntoSample( sender, e, pos );

                DoInvoke( new Action( delegate() {
                    if( !rt.IsAcceptedCommand && rt.CodeNumber >= 3802 && rt.CodeNumber <= 3805 ) {
                        UpdateStep( Strings.StatusInvalidLocation, true );
                    }
                    else {
                        if( !rt.IsAcceptedCommand ) {
                            UpdateStep( String.Format( CultureInfo.CurrentUICulture, Strings.StatusErrorWithMessageAndErrorCode, rt.CodeDescriptionLocalized, rt.Code ), true );
                        }
                        else {
                            DisplayReplyTypeInLog( rt );
                        }
                    }
                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );
        }

        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Needle into Sample' button
        /// </summary>
        protected virtual LCReplyData OnNeedleIntoSample( object sender, EventArgs e, string apos ) {
            return ShowNotYetImplementedMessageBox();
        }


        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Draw' button
        /// </summary>
        protected virtual void mDrawButton_Click( object sender, EventArgs e ) {
            if( IsDoorOpen( true ) ) return;

            double volume = 0f;

            if( !double.TryParse( mVolumeTextBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out volume ) || volume < 0 || volume > mSyringeVolume ) {
                // Only the error message uses this 5, shown as "5.00". The text box keeps the
                // user's entry.
                volume = 5;
                Test.ShowMessageBox( string.Format( CultureInfo.CurrentUICulture, Strings.MessageInvalidVolume, volume.ToString( "0.00", CultureInfo.CurrentCulture ) ), UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok );
                mVolumeTextBox.Focus();
                return;
            }

			DisableButtons();

			// The logged volume always has two decimals in the current culture. For example, 2.5
			// is logged as 2.50 with the unit format from Strings.
			string s_volume = String.Format(CultureInfo.CurrentUICulture, Strings.FormatVolumeWithUnit, volume.ToString("0.00", CultureInfo.CurrentCulture) );

			AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGenericWithParam, ((Button)sender).Text, s_volume ), Strings.StatusInProgress );

            PerformIOAsync( () => {
                mCanClose = false;
                
                LCReplyData rt = OnDraw( sender, e, volume );

                DoInvoke( new Action( delegate() {
                    DisplayReplyTypeInLog( rt );
                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );

            // Set after the thread has started. The worker's Invoke cannot run EnableButtons until
            // this handler returns the UI thread, so this line cannot undo the re-enable.
            mCanClose = false;
        }

        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Draw' button
        /// </summary>
        protected virtual LCReplyData OnDraw( object sender, EventArgs e, double volume ) {
            return ShowNotYetImplementedMessageBox();
        }


        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Needle Up 2' button
        /// </summary>
        protected virtual void mNeedleUpButton2_Click( object sender, EventArgs e ) {
            if( IsDoorOpen( true ) ) return;

            DisableButtons();

            AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGeneric, ((Button)sender).Text), Strings.StatusInProgress );

            PerformIOAsync( () => {
                LCReplyData rt = OnNeedleUp( sender, e );

                DoInvoke( new Action( delegate() {
                    DisplayReplyTypeInLog( rt );
                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );
        }


        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Needle into Seat' button
        /// </summary>
        protected virtual void mSeatButton_Click( object sender, EventArgs e ) {
            if( IsDoorOpen( true ) ) return;

            DisableButtons();

            AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGeneric, ((Button)sender).Text), Strings.StatusInProgress );
            mCanClose = false;

            PerformIOAsync( () => {
                LCReplyData rt = OnNeedleIntoSeat( sender, e );

                DoInvoke( new Action( delegate() {
                    DisplayReplyTypeInLog( rt );
                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );
        }

        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Needle into Seat' button
        /// </summary>
        protected virtual LCReplyData OnNeedleIntoSeat( object sender, EventArgs e ) {
            return ShowNotYetImplementedMessageBox();
        }


        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Main-Pass' button
        /// </summary>
        protected virtual void mMainpassButton_Click( object sender, EventArgs e ) {
            if( IsDoorOpen( true ) ) return;

            DisableButtons();

            AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGeneric, ((Button)sender).Text), Strings.StatusInProgress );
            mCanClose = false;

            PerformIOAsync( () => {
                LCReplyData rt = OnValveMainpass( sender, e );

                DoInvoke( new Action( delegate() {
                    DisplayReplyTypeInLog( rt );
                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );
        }

        /// <summary>
        /// Override this in derived classes to deliver the custom sampler 
        /// specific implementation
        /// 
        /// --handles 'Main-Pass' button
        /// </summary>
        protected virtual LCReplyData OnValveMainpass( object sender, EventArgs e ) {
            return ShowNotYetImplementedMessageBox();
        }


        /// <summary>
        /// Resets the module and waits for its initialization again.
        /// 
        /// --handles 'Reset' button
        /// </summary>
        protected virtual void mResetButton_Click( object sender, EventArgs e ) {
            DisableButtons();
            AddStep( string.Format( CultureInfo.CurrentUICulture, Strings.LogbookEntryGeneric, ((Button)sender).Text), Strings.StatusInProgress );

            PerformIOAsync( () => {
                mCanClose = false;
                
                // Sends RSET and waits for event 0109, with 1000 passed as the wait value.
                LCReplyData reply = Instrument.SendAndWaitForEvent( ModuleUnderTest, "RSET", 1000, true, new[] { "0109" } );

                DoInvoke( new Action( delegate() {
                    if( !reply.IsAcceptedCommand ) {
                        UpdateStep( String.Format( CultureInfo.CurrentUICulture, Strings.StatusErrorWithMessageAndErrorCode, reply.CodeDescriptionLocalized, reply.Code ), true );
                    }
                    else  {
                        UpdateStep( Strings.StatusDone, false );
                        SetProgressPanelVisible( true );
                        this.Refresh();
                        mTimer.Change( 2000, 2000 );
                    }

                    ShowDeviceActualsAndType();
                    EnableButtons();
                } ) );
            } );
        }

        /// <summary>
        /// Handles the UpdateRelease event
        /// </summary>
		protected void InjectorStepsUI_UIReleasing( object sender, EventArgs e ) {
            mTimer.Change( Timeout.Infinite, Timeout.Infinite );            
            SetProgressPanelVisible( false );

            // reset door state to not ignore door states
            if( Test.Values != null && Test.Values.VALUE != null && Test.Values["IgnoreDoors"] != null ) {
                LCReplyData rt = Instrument.SendCommand( ModuleUnderTest, "~DOR 0" );

                // 503: Command not recognized; command keyword/abbreviation is unknown.
                if( !rt.IsAcceptedCommand && rt.CodeNumber == 503 ) {
                    Instrument.SendCommand( ModuleUnderTest, "~DOOR 1" );
                }

                mIgnoreDoors = false;
            }
		}


        /// <summary>
        /// The description is copied first because a ref parameter cannot be captured by a lambda.
        /// The worker thread only calls ShowError, which posts to the UI thread.
        /// </summary>
        protected virtual void HandleErrorEvent( ref LCEventData e ) {
            string errorText = e.CodeDescriptionLocalized;
            
            PerformIOAsync( () => {
                ShowError( string.Format( CultureInfo.CurrentUICulture, FormatString.Repair( Strings.MessageErrorEventWithDescriptionNoHint ), errorText ) );
            } );
        }

		/// <summary>
		/// Shows the error message in the error panel; hides the panel for an empty message.
		/// </summary>
        protected virtual void ShowError( string errorMessage ) {
            if( !IsHandleCreated || IsDisposed )
                return;
            
            DoBeginInvoke( new MethodInvoker( () => {
                errorLabel.Text = errorMessage;
                errorMessagePanel.Visible = ( !string.IsNullOrEmpty( errorMessage ) );
            } ) );
		}

        /// <summary>
        /// Sends CLER only when an instrument and module exist. The banner is hidden in either
        /// case.
        /// </summary>
        protected virtual void ClearError() {
            if( Instrument != null && ModuleUnderTest != null ) {
				Instrument.SendCommand( ModuleUnderTest, "CLER" );
            }

            ShowError( string.Empty );
        }


        /// <summary>
        /// Returns true only when at least one tray is present and neither side is Unsupported.
        /// Each failing case shows its own warning. A null configuration returns false silently.
        /// </summary>
        private bool CheckTrayConfiguration() {
            if( mTrayConfig == null ) {
                return false;
            }

            // neither left or right tray?
            if( mTrayConfig.LeftTray == TrayType.NoTray && mTrayConfig.RightTray == TrayType.NoTray ) {
                Test.ShowMessageBox( Strings.MessageNoTray, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok );
                return false;
            }

            // is this product supported
            if( mTrayConfig.LeftTray == TrayType.Unsupported || mTrayConfig.RightTray == TrayType.Unsupported ) {
                Test.ShowMessageBox( Strings.MessageWrongTray, UIMessageDialog.Icons.WarningIcon, UIMessageDialog.Buttons.Ok );
                return false;
            }

            return true;
        }


        /// <summary>
        /// Error events ("EE") go to the banner. When polling is not in an initializing state,
        /// codes 4021, 4263 and 34120 re-read the trays and, if they pass the check, replace the
        /// location text with the default location. All other events, including error events with
        /// other codes, are passed to ShowDeviceActuals.
        /// </summary>
        private void InjectorStepsUI_DeviceEventModuleUnderTest( object sender, ref LCEventData e ) {
            // show all LC errors on the screen
            if( e.EventType == "EE" ) {
                HandleErrorEvent( ref e );
            }

            // if done initializing, read tray configuration again
            if( !mInitializing && ( e.CodeNumber == 4021 || e.CodeNumber == 4263 || e.CodeNumber == 34120 ) ) {
                // measure tray configuration for left and right tray
                mTrayConfig = GetTrayConfiguration();

                // propose a location only for a usable tray configuration
                if( CheckTrayConfiguration() ) {
                    mLocationTextBox.Text = GetDefaultTrayLocation();
                }
            }
            else {
                // show more events like current positions etc.
                ShowDeviceActuals( e );
            }
        }

        private void mLocationTextBox_KeyPress( object sender, KeyPressEventArgs e ) {
            // Enter in the location box clicks Move. The door and location checks then run in the
            // Move handler.
            if( e.KeyChar == '\r' ) {
                // fire move button, but only if door is closed
                mMoveButton.PerformClick();
            }
        }




		/// <summary>
		/// Returns whether the UI may be closed now; if so, the test results are written.
		/// </summary>
		/// <returns></returns>
		public bool CanClose() {
            bool result = mCanClose;

            if( !result ) {
                // you cannot stop here
                MessageBox.Show( this, Strings.TaskListUICantCloseNow, Test.TestXML.NameForLocalizedUI, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information );
            } else {
            	CreateTestResultValues();
            	UpdateLRSFile();
			}

            return result;
		}

		/// <summary>
		/// Starts a new background thread on each call, so a pending operation does not keep the
		/// process alive at exit. Calls are not queued. The disabled buttons are what keep button
		/// operations from running at the same time.
		/// </summary>
		protected void PerformIOAsync( Action callback ) {
			Thread t = new Thread( delegate() {
				callback();
			} ) {
				IsBackground = true,
				Name = "InjectorStepsAsyncIO"
			};
			t.Start();
		}

		/// <summary>
		/// Called from another thread, it re-enters itself through a synchronous Invoke. Without a
		/// handle, it applies the style on the calling thread.
		/// </summary>
		void ILdtVisualStyleSupport.ApplyVisualStyle(LdtVisualStyle visualStyle) {
			// The red banner colours are set on the UI thread, after the base style.
			if( InvokeRequired && IsHandleCreated && !IsDisposed ) {
				Invoke( new MethodInvoker( () => {
					((ILdtVisualStyleSupport)this).ApplyVisualStyle( visualStyle );
				} ) );
			}
			else {
				base.ApplyVisualStyle(visualStyle);

				errorLabel.ForeColor = Color.White;
				// A new bold Font is built from the current font on each call.
				errorLabel.Font = new Font(errorLabel.Font, FontStyle.Bold);
				errorLabel.BackColor = Color.Red;
				errorMessagePanel.BackColor = Color.Red;
			}
		}

        /// <summary>
        /// Disposes the designer components and the polling timer together with the control.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing && components != null ) {
                components.Dispose();
            }
            if( disposing && mTimer != null ) {
                mTimer.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer layout. Text, sizes and positions of most controls come from the resource file
        /// of this class. Button clicks, the Enter key in the location box, UIReleasing, device
        /// events and VisibleChanged are wired here. The main, error and progress panels are added
        /// directly to the control.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager( typeof( InjectorStepsUI ) );
            this.mLocationToolTip = new ToolTip( this.components );
            this.mLocationTextBox = new TextBox();
            this.mMainPanel = new Panel();
            this.deviceStatusBox = new LCStatusBox();
            this.showActivityBar = new ProgressBar();
            this.mDeviceTypeLabel = new Label();
            this.mDeviceSerialNumberLabel = new Label();
            this.mDeviceNameLabel = new Label();
            this.samplerPicture = new PictureBox();
            this.mVolumeUnitLabel = new Label();
            this.mLocationLabel = new Label();
            this.mVolumeLabel = new Label();
            this.mVolumeTextBox = new TextBox();
            this.mResetButton = new Button();
            this.mGrid = new DataGridView();
            this.mMainpassButton = new Button();
            this.mSeatButton = new Button();
            this.mNeedleUpButton2 = new Button();
            this.mDrawButton = new Button();
            this.mSampleButton = new Button();
            this.mMoveButton = new Button();
            this.mNeedleUpButton = new Button();
            this.mHomeButton = new Button();
            this.mBypassButton = new Button();
            this.mProgressPanel = new Panel();
            this.mProgressBar = new ProgressBar();
            this.mProgressLabel = new Label();
            this.errorMessagePanel = new Panel();
            this.errorOkButton = new Button();
            this.errorLabel = new Label();
            this.mMainPanel.SuspendLayout();
            ((ISupportInitialize)(this.samplerPicture)).BeginInit();
            ((ISupportInitialize)(this.mGrid)).BeginInit();
            this.mProgressPanel.SuspendLayout();
            this.errorMessagePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mLocationToolTip
            // 
            this.mLocationToolTip.AutoPopDelay = 10000;
            this.mLocationToolTip.BackColor = Color.White;
            this.mLocationToolTip.InitialDelay = 500;
            this.mLocationToolTip.IsBalloon = true;
            this.mLocationToolTip.ReshowDelay = 100;
            this.mLocationToolTip.ToolTipIcon = ToolTipIcon.Info;
            this.mLocationToolTip.ToolTipTitle = "How to enter a location?";
            // 
            // mLocationTextBox
            // 
            resources.ApplyResources( this.mLocationTextBox, "mLocationTextBox" );
            this.mLocationTextBox.Name = "mLocationTextBox";
            this.mLocationToolTip.SetToolTip( this.mLocationTextBox, resources.GetString( "mLocationTextBox.ToolTip" ) );
            this.mLocationTextBox.KeyPress += new KeyPressEventHandler( this.mLocationTextBox_KeyPress );
            // 
            // mMainPanel
            // 
            this.mMainPanel.Controls.Add( this.deviceStatusBox );
            this.mMainPanel.Controls.Add( this.showActivityBar );
            this.mMainPanel.Controls.Add( this.mDeviceTypeLabel );
            this.mMainPanel.Controls.Add( this.mDeviceSerialNumberLabel );
            this.mMainPanel.Controls.Add( this.mDeviceNameLabel );
            this.mMainPanel.Controls.Add( this.samplerPicture );
            this.mMainPanel.Controls.Add( this.mLocationTextBox );
            this.mMainPanel.Controls.Add( this.mVolumeUnitLabel );
            this.mMainPanel.Controls.Add( this.mLocationLabel );
            this.mMainPanel.Controls.Add( this.mVolumeLabel );
            this.mMainPanel.Controls.Add( this.mVolumeTextBox );
            this.mMainPanel.Controls.Add( this.mResetButton );
            this.mMainPanel.Controls.Add( this.mGrid );
            this.mMainPanel.Controls.Add( this.mMainpassButton );
            this.mMainPanel.Controls.Add( this.mSeatButton );
            this.mMainPanel.Controls.Add( this.mNeedleUpButton2 );
            this.mMainPanel.Controls.Add( this.mDrawButton );
            this.mMainPanel.Controls.Add( this.mSampleButton );
            this.mMainPanel.Controls.Add( this.mMoveButton );
            this.mMainPanel.Controls.Add( this.mNeedleUpButton );
            this.mMainPanel.Controls.Add( this.mHomeButton );
            this.mMainPanel.Controls.Add( this.mBypassButton );
            resources.ApplyResources( this.mMainPanel, "mMainPanel" );
            this.mMainPanel.Name = "mMainPanel";
            // 
            // deviceStatusBox
            // 
            this.deviceStatusBox.BackColor = Color.Gray;
            this.deviceStatusBox.Black = Color.Black;
            this.deviceStatusBox.Blue = Color.Blue;
            this.deviceStatusBox.BorderStyle = BorderStyle.FixedSingle;
            this.deviceStatusBox.DeviceDriver = null;
            resources.ApplyResources( this.deviceStatusBox, "deviceStatusBox" );
            this.deviceStatusBox.ForeColor = Color.White;
            this.deviceStatusBox.Green = Color.Lime;
            this.deviceStatusBox.Grey = Color.Gray;
            this.deviceStatusBox.Magenta = Color.Magenta;
            this.deviceStatusBox.Module = null;
            this.deviceStatusBox.Name = "deviceStatusBox";
            this.deviceStatusBox.Red = Color.Red;
            this.deviceStatusBox.White = Color.White;
            this.deviceStatusBox.Yellow = Color.Yellow;
            // 
            // showActivityBar
            // 
            resources.ApplyResources( this.showActivityBar, "showActivityBar" );
            this.showActivityBar.MarqueeAnimationSpeed = 50;
            this.showActivityBar.Name = "showActivityBar";
            this.showActivityBar.Style = ProgressBarStyle.Marquee;
            this.showActivityBar.Value = 100;
            // 
            // mDeviceTypeLabel
            // 
            resources.ApplyResources( this.mDeviceTypeLabel, "mDeviceTypeLabel" );
            this.mDeviceTypeLabel.AutoEllipsis = true;
            this.mDeviceTypeLabel.Name = "mDeviceTypeLabel";
            // 
            // mDeviceSerialNumberLabel
            // 
            resources.ApplyResources( this.mDeviceSerialNumberLabel, "mDeviceSerialNumberLabel" );
            this.mDeviceSerialNumberLabel.Name = "mDeviceSerialNumberLabel";
            // 
            // mDeviceNameLabel
            // 
            resources.ApplyResources( this.mDeviceNameLabel, "mDeviceNameLabel" );
            this.mDeviceNameLabel.AutoEllipsis = true;
            this.mDeviceNameLabel.Name = "mDeviceNameLabel";
            // 
            // samplerPicture
            // 
            resources.ApplyResources( this.samplerPicture, "samplerPicture" );
            this.samplerPicture.Name = "samplerPicture";
            this.samplerPicture.TabStop = false;
            // 
            // mVolumeUnitLabel
            // 
            resources.ApplyResources( this.mVolumeUnitLabel, "mVolumeUnitLabel" );
            this.mVolumeUnitLabel.Name = "mVolumeUnitLabel";
            // 
            // mLocationLabel
            // 
            resources.ApplyResources( this.mLocationLabel, "mLocationLabel" );
            this.mLocationLabel.Name = "mLocationLabel";
            // 
            // mVolumeLabel
            // 
            resources.ApplyResources( this.mVolumeLabel, "mVolumeLabel" );
            this.mVolumeLabel.Name = "mVolumeLabel";
            // 
            // mVolumeTextBox
            // 
            resources.ApplyResources( this.mVolumeTextBox, "mVolumeTextBox" );
            this.mVolumeTextBox.Name = "mVolumeTextBox";
            // 
            // mResetButton
            // 
            resources.ApplyResources( this.mResetButton, "mResetButton" );
            this.mResetButton.Name = "mResetButton";
            this.mResetButton.UseVisualStyleBackColor = true;
            this.mResetButton.Click += new EventHandler( this.mResetButton_Click );
            // 
            // mGrid
            // 
            this.mGrid.AllowUserToAddRows = false;
            this.mGrid.AllowUserToDeleteRows = false;
            this.mGrid.AllowUserToResizeRows = false;
            resources.ApplyResources( this.mGrid, "mGrid" );
            this.mGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.mGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mGrid.Name = "mGrid";
            this.mGrid.ReadOnly = true;
            this.mGrid.RowHeadersVisible = false;
            this.mGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // mMainpassButton
            // 
            resources.ApplyResources( this.mMainpassButton, "mMainpassButton" );
            this.mMainpassButton.Name = "mMainpassButton";
            this.mMainpassButton.UseVisualStyleBackColor = true;
            this.mMainpassButton.Click += new EventHandler( this.mMainpassButton_Click );
            // 
            // mSeatButton
            // 
            resources.ApplyResources( this.mSeatButton, "mSeatButton" );
            this.mSeatButton.Name = "mSeatButton";
            this.mSeatButton.UseVisualStyleBackColor = true;
            this.mSeatButton.Click += new EventHandler( this.mSeatButton_Click );
            // 
            // mNeedleUpButton2
            // 
            resources.ApplyResources( this.mNeedleUpButton2, "mNeedleUpButton2" );
            this.mNeedleUpButton2.Name = "mNeedleUpButton2";
            this.mNeedleUpButton2.UseVisualStyleBackColor = true;
            this.mNeedleUpButton2.Click += new EventHandler( this.mNeedleUpButton2_Click );
            // 
            // mDrawButton
            // 
            resources.ApplyResources( this.mDrawButton, "mDrawButton" );
            this.mDrawButton.Name = "mDrawButton";
            this.mDrawButton.UseVisualStyleBackColor = true;
            this.mDrawButton.Click += new EventHandler( this.mDrawButton_Click );
            // 
            // mSampleButton
            // 
            resources.ApplyResources( this.mSampleButton, "mSampleButton" );
            this.mSampleButton.Name = "mSampleButton";
            this.mSampleButton.UseVisualStyleBackColor = true;
            this.mSampleButton.Click += new EventHandler( this.mSampleButton_Click );
            // 
            // mMoveButton
            // 
            resources.ApplyResources( this.mMoveButton, "mMoveButton" );
            this.mMoveButton.Name = "mMoveButton";
            this.mMoveButton.UseVisualStyleBackColor = true;
            this.mMoveButton.Click += new EventHandler( this.mMoveButton_Click );
            // 
            // mNeedleUpButton
            // 
            resources.ApplyResources( this.mNeedleUpButton, "mNeedleUpButton" );
            this.mNeedleUpButton.Name = "mNeedleUpButton";
            this.mNeedleUpButton.UseVisualStyleBackColor = true;
            this.mNeedleUpButton.Click += new EventHandler( this.mNeedleUpButton_Click );
            // 
            // mHomeButton
            // 
            resources.ApplyResources( this.mHomeButton, "mHomeButton" );
            this.mHomeButton.Name = "mHomeButton";
            this.mHomeButton.UseVisualStyleBackColor = true;
            this.mHomeButton.Click += new EventHandler( this.mHomeButton_Click );
            // 
            // mBypassButton
            // 
            resources.ApplyResources( this.mBypassButton, "mBypassButton" );
            this.mBypassButton.Name = "mBypassButton";
            this.mBypassButton.UseVisualStyleBackColor = true;
            this.mBypassButton.Click += new EventHandler( this.mBypassButton_Click );
            // 
            // mProgressPanel
            // 
            this.mProgressPanel.Controls.Add( this.mProgressBar );
            this.mProgressPanel.Controls.Add( this.mProgressLabel );
            resources.ApplyResources( this.mProgressPanel, "mProgressPanel" );
            this.mProgressPanel.Name = "mProgressPanel";
            // 
            // mProgressBar
            // 
            resources.ApplyResources( this.mProgressBar, "mProgressBar" );
            this.mProgressBar.Maximum = 20;
            this.mProgressBar.Name = "mProgressBar";
            // 
            // mProgressLabel
            // 
            resources.ApplyResources( this.mProgressLabel, "mProgressLabel" );
            this.mProgressLabel.Name = "mProgressLabel";
            // 
            // errorMessagePanel
            // 
            this.errorMessagePanel.BackColor = Color.Red;
            this.errorMessagePanel.BorderStyle = BorderStyle.FixedSingle;
            this.errorMessagePanel.Controls.Add( this.errorOkButton );
            this.errorMessagePanel.Controls.Add( this.errorLabel );
            resources.ApplyResources( this.errorMessagePanel, "errorMessagePanel" );
            this.errorMessagePanel.Name = "errorMessagePanel";
            // 
            // errorOkButton
            // 
            resources.ApplyResources( this.errorOkButton, "errorOkButton" );
            this.errorOkButton.Name = "errorOkButton";
            this.errorOkButton.UseVisualStyleBackColor = true;
            // 
            // errorLabel
            // 
            resources.ApplyResources( this.errorLabel, "errorLabel" );
            this.errorLabel.ForeColor = Color.White;
            this.errorLabel.Name = "errorLabel";
            // 
            // InjectorStepsUI
            // 
            resources.ApplyResources( this, "$this" );
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add( this.mMainPanel );
            this.Controls.Add( this.errorMessagePanel );
            this.Controls.Add( this.mProgressPanel );
            this.Name = "InjectorStepsUI";
            this.UIReleasing += new EventHandler( this.InjectorStepsUI_UIReleasing );
            this.DeviceEventModuleUnderTest += new DeviceEventHandler( this.InjectorStepsUI_DeviceEventModuleUnderTest );
            this.VisibleChanged += new EventHandler( this.InjectorStepsUI_VisibleChanged );
            this.mMainPanel.ResumeLayout( false );
            this.mMainPanel.PerformLayout();
            ((ISupportInitialize)(this.samplerPicture)).EndInit();
            ((ISupportInitialize)(this.mGrid)).EndInit();
            this.mProgressPanel.ResumeLayout( false );
            this.mProgressPanel.PerformLayout();
            this.errorMessagePanel.ResumeLayout( false );
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Wraps one LC reply. The property is read-only, so the reply is fixed at construction.
        /// </summary>
        protected class ReplyEventArgs : EventArgs {
            private LCReplyData replyData;

            public LCReplyData ReplyData {
                get {
                    return replyData;
                }
            }

            public ReplyEventArgs( LCReplyData replyData ) {
                this.replyData = replyData;
            }
        }
	}
}
