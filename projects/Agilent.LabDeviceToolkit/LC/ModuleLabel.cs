/*
 * A WinForms user control that shows one LC module as a card with three column panels: the module
 * picture, its identity (type, name, serial, firmware, options) and its current state with an EMF
 * indicator. The module is given with SetModule, and the state source is either an instrument
 * (SetInstrument, pushed events) or a device driver (SetDeviceDriver, drained from the driver's
 * received-data cache on each timer tick). Both paths lead to ShowCurrentDeviceState, which calls
 * GetCurrentStateColorAndText to turn the module's state machines into a color, a text and a
 * ModuleLabelDeviceState, then updates the panels. When CellToDrawTo is an Image cell of a
 * DataGridView, RefreshCellImage draws the whole control into a bitmap and stores it as the cell
 * value. Many public members re-enter themselves on the UI thread through Invoke when called from
 * another thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Remoting;
using System.Drawing;
using System.Threading;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Globalization;

using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC{
  /// <summary>
  /// Layout lives in InitializeComponent; the constructor then links the three column panels, the
  /// picture overlay and the bitmap buffer that RefreshCellImage draws into.
  /// </summary>
  public class ModuleLabel : UserControl{

    /// <summary>
    /// Read through CurrentDeviceState; only GetCurrentStateColorAndText assigns it, and a change
    /// of value there raises StateChanged.
    /// </summary>
    public enum ModuleLabelDeviceState{
      Unknown,
      Error,
      NotReady,
      Ready,
      Run,
      PostRun,
      PreRun,
      Offline,
      Test,
      Analysis,
      Resident
    }

    /// <summary>
    /// Warning and Critical make SetEMFStateInternal show the EMF panel; Unknown and NotUsed gray
    /// out its text.
    /// </summary>
    public enum ModuleLabelEMFState{
      Unknown,
      OK,
      Warning,
      Critical,
      NotUsed
    }

    private delegate bool RetBoolDelegate();
    public delegate void RefreshDelegate();
    private delegate void IntDelegate( int param );
    private delegate int RetIntDelegate();
    private delegate int RetIntDelegateWithIntParam( int value );
    private delegate Bitmap RetBitmapDelegate();
    public delegate void DeviceDriverDelegate( IxteVexDevDrv deviceDriver );
    public delegate void InstrumentDelegate( LCBase.InstrumentControl instrument );
    public delegate void OnDeviceEventDelegate( object sender, ComponentDataEventArgs e );

    /// <summary>
    /// Raised once per feedback event whose ParamNumber is 1, with eState preset to Critical and
    /// the event's localized text; the handler may change both through ref. Only a result of
    /// Warning or Critical is taken, and it ends the scan; any other result lets the next event be
    /// tried. Exceptions thrown by a handler are swallowed.
    /// </summary>
    public delegate void EMFErrorLevelReachedEventHandler( object sender, ref LC1100Module module, string code, ref ModuleLabelEMFState emfState, ref string emfStateText );
	
	public delegate void RefreshCellImageDelegate(); 
  public delegate void ShowCurrentDeviceStateDelegate();

    [System.ComponentModel.Category( "Lab Device Toolkit" )]
    public event System.EventHandler Refreshed;

    [System.ComponentModel.Category( "Lab Device Toolkit" )]
    public event EMFErrorLevelReachedEventHandler EMFErrorLevelReached;

    [System.ComponentModel.Category( "Lab Device Toolkit" )]
    public event System.EventHandler StateChanged;

    /// <summary>
    /// Pairs one column panel with its index in the owner's columns list, so that setting Visible
    /// goes through the owner and its border and width bookkeeping instead of touching the panel
    /// alone.
    /// </summary>
    public class ModuleLabelColumn{
      private Control column = null;
      private ModuleLabel moduleLabel = null;
      private int columnNumber = -1;

      public ModuleLabelColumn( Panel panel, ModuleLabel parent, int colNumber ){
        column = panel;
        moduleLabel = parent;
        columnNumber = colNumber;
      }

      public Control Control{
        get{ return column; }
      }

      public bool Visible{
        get{ 
          if( null == column ) return false;
          return column.Visible;
        }
        // Routed through ShowColumn/HideColumn so the border lines and total width are recomputed;
        // with no owner the value is dropped.
        set{
          if( null != moduleLabel ){
            if( value )
              moduleLabel.ShowColumn( columnNumber );
            else
              moduleLabel.HideColumn( columnNumber );
          }
        }
      }

      /// <summary>
      /// Reports zero when no panel is attached, so SetColumnVisibility can sum widths without null
      /// checks.
      /// </summary>
      public int Width{
        get{
          if( null == column ) return 0;
          return column.Width;
        }
      }
    }
    
    /// <summary>
    /// Expected to hold Module elements with type and image attributes, image naming a manifest
    /// resource; GetModuleImage falls back to Unknown.png when this is null or matching fails.
    /// </summary>
    protected XmlDocument moduleImages = null;

    /// <summary>
    /// Last state computed by GetCurrentStateColorAndText; compared before and after each
    /// computation to decide whether StateChanged fires.
    /// </summary>
    private ModuleLabelDeviceState mModuleLabelDeviceState = ModuleLabelDeviceState.Unknown;

    /// <summary>
    /// Area passed to DrawToBitmap; ModuleLabel_Resize keeps it equal to the control size so the
    /// whole card is drawn.
    /// </summary>
    protected Rectangle mRectangle;
    /// <summary>
    /// When set and its ValueType is Image, every RefreshCellImage writes the rendered card into
    /// this cell; CalculateControlPositions also sizes its row and column from it.
    /// </summary>
    protected DataGridViewCell cellToDrawTo = null;
    /// <summary>
    /// Target size of the cell image; used only when bitmapSizeSetManually is true and the owning
    /// column does not auto-size.
    /// </summary>
    private int bitmapHeight = 0;
    private int bitmapWidth = 0;
    /// <summary>
    /// When true, setting one bitmap dimension derives the other from sizeRatio.
    /// </summary>
    private bool bitmapKeepRatio = true;
    /// <summary>
    /// Set by the BitmapHeight/BitmapWidth setters; the Width, Height and SetColumnVisibility paths
    /// reset or avoid it so that their own size tracking does not count as a manual choice.
    /// </summary>
    private bool bitmapSizeSetManually = false;
    private int cellPadding = 0;
    protected ImageList emfStateImages = null;

    protected LC1100Module mModule = null;
    private ItemSponsor mModuleItemSponsor = null;
    protected LCBase.InstrumentControl mInstrument = null;
    protected IxteVexDevDrv mDeviceDriver = null;
    private ItemSponsor mDeviceDriverItemSponsor = null;

    /// <summary>
    /// When true and a cell is attached, CalculateControlPositions writes the control height into
    /// the cell's grid row.
    /// </summary>
    private bool autoRowHeight = true;
    /// <summary>
    /// When true and a cell is attached, CalculateControlPositions writes the control width into
    /// the cell's owning column.
    /// </summary>
    private bool autoColWidth = false;
    /// <summary>
    /// Width divided by height, e.g. a 300 by 100 control gives 3.0; used to derive one bitmap or
    /// preferred dimension from the other.
    /// </summary>
    private double sizeRatio = 0.0;
    /// <summary>
    /// GetThumbnailImage takes an abort callback; this one points at ThumbnailCallback, which
    /// returns false.
    /// </summary>
    private Bitmap.GetThumbnailImageAbort thumbnailCallback = null;
    /// <summary>
    /// Filled in the constructor with exactly three entries, indexes 0 to 2 standing for Column1 to
    /// Column3; HideColumn and ShowColumn use these indexes.
    /// </summary>
    protected List<ModuleLabelColumn> columns = null;

    // selection and states

    private bool mSelected = false;
    private bool mMarked = false;
    private SelectionStyle mSelectionStyle = SelectionStyle.Default;
    private Color mSelectionBackColor = Color.FromKnownColor( KnownColor.Highlight );
    private Color mSelectionForeColor = Color.FromKnownColor( KnownColor.HighlightText );
    /// <summary>
    /// Overwritten in the constructor with the designer's BackColor, so deselecting restores that
    /// color.
    /// </summary>
    private Color mNoSelectionBackColor = Color.Transparent;
    private Color mNoSelectionForeColor = Color.FromKnownColor( KnownColor.ControlText );

    /// <summary>
    /// Last color from GetCurrentStateColorAndText; ShowCurrentDeviceState compares against it to
    /// detect a change, and GetToolTipText uses Yellow to pick the not-ready wording.
    /// </summary>
    protected Color mCurrentStateColor = Color.Gray;
    /// <summary>
    /// Last EMF state shown; when IgnoreEMFEvents is set, GetCurrentStateColorAndText reports this
    /// value back instead of reading feedback events.
    /// </summary>
    protected ModuleLabelEMFState mCurrentEmfState = ModuleLabelEMFState.Unknown;

    // timer

    private int mEventTimerInterval = 0;
    /// <summary>
    /// Set when a timer tick finds the control hidden; ModuleLabel_VisibleChanged uses it to
    /// refresh once and restart the timer.
    /// </summary>
    private bool mTimerSuspended = false;

    // differences

    private bool mEMFHiddenWhenOK = true;
    /// <summary>
    /// When true, feedback events are not read and the EMF state stays whatever SetEMFState or
    /// IgnoreEMFEvents last showed.
    /// </summary>
    private bool mIgnoreEMFEvents = false;
    /// <summary>
    /// Set on the device-driver path once an error reason cannot be looked up; while set, the Error
    /// state shows the plain error text without further lookups.
    /// </summary>
    private bool mDoNotAskForErrorReason = false;
    private bool mDetailedStateText = true;

    /// <summary>
    /// While true, AsBitmapInOriginalSize hands back the existing bitmap without redrawing.
    /// </summary>
    private bool mSuppressDrawing = false;
    /// <summary>
    /// Tracks whether the labels are italic; SetOfflineMode(bool) skips a second switch to offline.
    /// </summary>
    private bool mOfflineMode = false;
    /// <summary>
    /// When true, each state update asks the device whether it is occupied and shows pictureBox2
    /// accordingly.
    /// </summary>
    private bool mShowDeviceOccupiedIcon = false;

    // status display mode

    public enum ModuleLabelStatusVisibility {
      /// <summary>
      /// Declaration order matters: ShowCurrentDeviceState compares values with &gt; for the yellow
      /// case, so Always and WarningOrError rank below ErrorOnly.
      /// </summary>
      Always, // default
      WarningOrError,
      ErrorOnly,
      Never,
    }

    private ModuleLabelStatusVisibility mModuleLabelStatusVisibility = ModuleLabelStatusVisibility.Always;
    /// <summary>
    /// Set while a device driver is attached; cleared when a driver is detached or a state update
    /// throws.
    /// </summary>
    private bool mWriteDeviceDriverRelatedEventLog = false;
    /// <summary>
    /// Number of ShowCurrentDeviceState calls still to skip; the catch in that method sets it to 15
    /// and each skipped call counts it down by one.
    /// </summary>
    protected int mUpdateWhileDisabled = 0;
      /// <summary>
      /// Identifier of the module whose identity labels are currently shown; SetInstrument and
      /// SetDeviceDriver clear it so the next update reloads them.
      /// </summary>
      protected string mModuleUniqueIdentifier = "";
      /// <summary>
      /// Localized long name loaded with the identity labels and used as the tooltip header.
      /// </summary>
      protected string mModuleLongName = "";
      /// <summary>
      /// Token from ReceivedDataCacheRegister; -1 means no registration, and only a valid token is
      /// unregistered in Dispose.
      /// </summary>
      protected int mReceiveEventDataToken = -1;
      /// <summary>
      /// Reusable render target for AsBitmapInOriginalSize; replaced on every resize and every
      /// redraw.
      /// </summary>
      protected Bitmap mBitmap = null;
      /// <summary>
      /// Created once on the first cross-thread call of AsBitmapInOriginalSize and reused for later
      /// Invoke calls.
      /// </summary>
      protected Delegate mAsBitmapInOriginalSizeDelegate = null;
  
    /// <summary>
    /// InitializeComponent must run first because every later step uses its controls; the bitmap
    /// size and sizeRatio start from the designer size before CalculateControlPositions lays out
    /// the panels.
    /// </summary>
    public ModuleLabel(){
      SuspendLayout();
      InitializeComponent();
      bitmapHeight = Height;
      bitmapWidth = Width;
      // moduleImages is still null here, so this always loads the Unknown.png resource until a
      // module supplies its own image.
      pictureBox1.Image = GetModuleImage( "" );
      // Making pictureBox2 a child of pictureBox1 lets the occupied icon sit on top of the module
      // picture, 6 pixels from its top-left corner.
      pictureBox2.Parent = pictureBox1;
      pictureBox2.Left = 6;
      pictureBox2.Top = 6;

      emfStateImages = EmfImages;

      columns = new List<ModuleLabelColumn>();
      columns.Add( new ModuleLabelColumn( Column1, this, 0 ) );
      columns.Add( new ModuleLabelColumn( Column2, this, 1 ) );
      columns.Add( new ModuleLabelColumn( Column3, this, 2 ) );

      // Keeps the designer background as the unselected color that Selected restores.
      mNoSelectionBackColor = BackColor;
      mNoSelectionForeColor = Color.FromKnownColor( KnownColor.ControlText );
      base.ForeColor = mNoSelectionForeColor;

      thumbnailCallback = new Bitmap.GetThumbnailImageAbort( ThumbnailCallback );
      sizeRatio = (double)Width / (double)Height;
      OptionsHeaderLabel.TextAlign = ContentAlignment.TopLeft;
      OptionsLabel.TextAlign = ContentAlignment.TopRight;
      OptionsHeaderLabel.AutoSize = false;

      // The buffer and draw rectangle must exist before the first resize or redraw;
      // ModuleLabel_Resize disposes and replaces them later.
      mBitmap = new Bitmap( Width, Height );
      mRectangle = Rectangle.FromLTRB( 0, 0, Width, Height );

      CalculateControlPositions();
      ResumeLayout();
    }
    
    /// <summary>
    /// Teardown below the disposing check runs on every call: it stops the timer, detaches the
    /// instrument handlers, unregisters the cache token and disposes both sponsors before the base
    /// class releases the handle. Removing a freshly built handler works because delegates compare
    /// equal by target and method.
    /// </summary>
    protected override void Dispose( bool disposing ){
      if( disposing ){
        if( null != components ){
          components.Dispose();
        }
      }
      UpdateModuleStateTimer.Enabled = false;
      if( null != mInstrument ){
        mInstrument.OnProtocolEvent -= OnProtocolEvent;
        mInstrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(OnDeviceEvent);
      }
      if( ( null != mDeviceDriver ) && ( -1 != mReceiveEventDataToken ) ){
        mDeviceDriver.ReceivedDataCacheUnregister( mReceiveEventDataToken );
        mReceiveEventDataToken = -1;
      }
      if( null != mModuleItemSponsor ){
        mModuleItemSponsor.Dispose();
        mModuleItemSponsor = null;
      }
      if( null != mDeviceDriverItemSponsor ){
        mDeviceDriverItemSponsor.Dispose();
        mDeviceDriverItemSponsor = null;
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Returns the stream of the first resource in this assembly whose name ends with fileName, so
    /// a bare file name matches its namespace-prefixed resource name; returns null when none
    /// matches.
    /// </summary>
    public static Stream GetStream( string fileName ){
      Assembly _thisExe;
      _thisExe = System.Reflection.Assembly.GetExecutingAssembly();
      foreach( string resource in _thisExe.GetManifestResourceNames() ){
        if( resource.EndsWith( fileName ) ) return _thisExe.GetManifestResourceStream( resource );
      }
      return null;
    }

    /// <summary>
    /// First pass looks for an entry whose type equals the given type; the second takes the first
    /// entry whose type is a prefix of it, so for type AB12 an exact AB12 entry beats an AB entry.
    /// An entry with an empty type attribute matches every type in the second pass. Any exception,
    /// such as a missing attribute or resource, ends in the Unknown.png fallback.
    /// </summary>
    private Image GetModuleImage( string type ){
      if( null == moduleImages ){
        return Image.FromStream( GetStream( "Unknown.png" ) );
      } else {
        try{
          XmlNodeList nodeList = moduleImages.GetElementsByTagName( "Module" );
          foreach( XmlNode node in nodeList ){
            if( node.Attributes[ "type" ].Value == type ){
              return Image.FromStream( GetStream( node.Attributes[ "image" ].Value ) );
            }
          }
          foreach( XmlNode node in nodeList ){
            if( true == type.StartsWith( node.Attributes[ "type" ].Value ) ){
              return Image.FromStream( GetStream( node.Attributes[ "image" ].Value ) );
            }
            
          }
        } catch{
        }
        return Image.FromStream( GetStream( "Unknown.png" ) );
      }
    }

    #region Color
    
    /// <summary>
    /// Only stored; Refresh and the foreground setters read it to decide how far the selection
    /// colors reach into the child panels.
    /// </summary>
    public SelectionStyle SelectionStyle{
      get{ return mSelectionStyle; }
      set{ mSelectionStyle = value; }
    }
    
    /// <summary>
    /// Setting BackColor raises BackColorChanged, whose handler calls Refresh, so the new color is
    /// painted at once.
    /// </summary>
    public Color SelectionBackColor{
      get{ return mSelectionBackColor; }
      set{
        mSelectionBackColor = value;
        if( mSelected )
          BackColor = mSelectionBackColor;
        else
          BackColor = mNoSelectionBackColor;
      }
    }

    /// <summary>
    /// The selection foreground is only applied while selected with the Filled style; otherwise the
    /// unselected color is reapplied to the control and its labels.
    /// </summary>
    public Color SelectionForeColor{
      get{ return mSelectionForeColor; }
      set{ 
        mSelectionForeColor = value;
        if( ( mSelected ) && ( SelectionStyle.Filled == mSelectionStyle ) ){
          base.ForeColor = mSelectionForeColor;
          SetLabelFontColor( mSelectionForeColor );
        } else {
          base.ForeColor = mNoSelectionForeColor;
          SetLabelFontColor( mNoSelectionForeColor );
        }
      }
    }

    /// <summary>
    /// The getter returns the unselected color rather than the current base value, so while
    /// selected it still reports the normal foreground.
    /// </summary>
    public override Color ForeColor{
      get{ return mNoSelectionForeColor; }
      set{ 
        base.ForeColor = value;
        mNoSelectionForeColor = value;
        Refresh();
      }
    }
    
    /// <summary>
    /// Writing base.BackColor raises BackColorChanged, which runs Refresh and so recolors panels
    /// and labels.
    /// </summary>
    public bool Selected{
      get{ return mSelected; }
      set{ 
        mSelected = value; 
        if( mSelected ){
          base.ForeColor = mSelectionForeColor;
          base.BackColor = mSelectionBackColor;
        } else {
          base.ForeColor = mNoSelectionForeColor;
          base.BackColor = mNoSelectionBackColor;
        }
      }
    }

    /// <summary>
    /// The border change alters the drawn card, so the cell image is re-rendered.
    /// </summary>
    public bool Marked{
      get{ return mMarked; }
      set{ 
        mMarked = value;
        if( mMarked ){
          BorderStyle = BorderStyle.FixedSingle;
        } else {
          BorderStyle = BorderStyle.None;
        }
        RefreshCellImage();
      }
    }    

    /// <summary>
    /// Walks every column panel: direct labels are recolored and any other child is searched
    /// recursively; the search does not descend into a label's own children.
    /// </summary>
    public void SetLabelFontColor( Color color ){
      foreach( ModuleLabelColumn c in columns ){
        foreach( Control col in c.Control.Controls ){
          Label label = col as Label;
          if( null != label ){
            label.ForeColor = color;
          } else {
            SetLabelFontColor( col, color );
          }
        }
      }
    }

    /// <summary>
    /// Stops at labels the same way as the public overload, so only the outermost label on each
    /// branch is recolored.
    /// </summary>
    private void SetLabelFontColor( Control control, Color color ){
      if( null == control ) return; // don't throw the exception, recursion
      foreach( Control child in control.Controls ){
        Label label = child as Label;
        if( null != label ){
          label.ForeColor = color;
        } else {
          SetLabelFontColor( child, color );
        }
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Recalculating first lets the new cell's row height and column width follow the control
    /// before the image is rendered into it.
    /// </summary>
    public DataGridViewCell CellToDrawTo{
      get{ return cellToDrawTo; }
      set{ 
        cellToDrawTo = value;
        CalculateControlPositions();
        RefreshCellImage();
      }
    }

    /// <summary>
    /// Re-renders only on the change from suppressed to not suppressed, so the cell catches up with
    /// updates skipped meanwhile.
    /// </summary>
    public bool SuppressBitmapDrawing{
      get{ return mSuppressDrawing; }
      set{
        bool old = mSuppressDrawing;
        mSuppressDrawing = value;
        if( ( !mSuppressDrawing ) && ( old ) ){
          RefreshCellImage();
        }
      }
    }

    public bool AutoRowHeight{
      get{ return autoRowHeight; }
      set{
        autoRowHeight = value;
        CalculateControlPositions();
      }
    }
    
    public bool AutoColWidth{
      get{ return autoColWidth; }
      set{
        autoColWidth = value;
        CalculateControlPositions();
      }
    }

    /// <summary>
    /// With the ratio kept, width is rounded up: at sizeRatio 3.0 a height of 41 gives a width of
    /// 123, and at 2.5 a height of 41 gives ceil(102.5) = 103.
    /// </summary>
    public int BitmapHeight{
      get{ return bitmapHeight; }
      set{
        bitmapSizeSetManually = true;
        bitmapHeight = value;
        if( bitmapKeepRatio ){
          bitmapWidth = (int)( Math.Ceiling( bitmapHeight * sizeRatio ) );
        }
        RefreshCellImage();
      }
    }

    /// <summary>
    /// With the ratio kept, height is rounded up: at sizeRatio 3.0 a width of 100 gives ceil(33.33)
    /// = 34.
    /// </summary>
    public int BitmapWidth{
      get{ return bitmapWidth; }
      set{
        bitmapSizeSetManually = true;
        bitmapWidth = value;
        if( bitmapKeepRatio ){
          bitmapHeight = (int)( Math.Ceiling( bitmapWidth / sizeRatio ) );
        }
        RefreshCellImage();
      }
    }

    /// <summary>
    /// Hides Control.Width, so this logic runs only through a ModuleLabel-typed reference.
    /// autoColWidth is switched off while the base width changes so the Resize path does not push
    /// the width into the grid column, then restored. Failures of the base setter are swallowed.
    /// </summary>
    new public int Width{
      get{ return base.Width; }
      set{ 
        bool oldAutoColWidth = autoColWidth;
        autoColWidth = false;
        try{
          base.Width = value;
        } catch {}
        autoColWidth = oldAutoColWidth;
        sizeRatio = (double)base.Width / (double)Height;
        // BitmapWidth marks the size as manual and derives the height; clearing the flag
        // afterwards keeps the bitmap size following the control.
        if( false == bitmapSizeSetManually ){
          BitmapWidth = value;
          bitmapSizeSetManually = false;
        }
        Refresh();
      }
    }

    /// <summary>
    /// Mirrors Width but leaves sizeRatio unchanged, so a height change alone keeps the old ratio
    /// for later derivations.
    /// </summary>
    new public int Height{
      get{ return base.Height; }
      set{ 
        bool oldAutoRowHeight = autoRowHeight;
        autoRowHeight = false;
        try{
          base.Height = value;
        } catch {}
        autoRowHeight = oldAutoRowHeight;
        if( false == bitmapSizeSetManually ){
          BitmapHeight = value;
          bitmapSizeSetManually = false;
        }
      }
    }

    public int CellPadding{
      get{ return cellPadding; }
      set{ 
        cellPadding = value; 
        RefreshCellImage();
      }
    }

    public bool DetailedStateText{
      get{ return mDetailedStateText; }
      set{ mDetailedStateText = value; }
    }
    
    /// <summary>
    /// Whatever the new value, the EMF display is first reset to NotUsed and shown, then the flag
    /// is stored.
    /// </summary>
    public bool IgnoreEMFEvents{
      get{ return mIgnoreEMFEvents; }
      set{ 
        mCurrentEmfState = ModuleLabelEMFState.NotUsed;
        SetEMFStateInternal( mCurrentEmfState, Strings.EmfNotUsed );
        mIgnoreEMFEvents = value;
        RefreshCellImage();
      }
    }

    /// <summary>
    /// Height for a given width at the current ratio, rounded up: width 150 at sizeRatio 3.0 gives
    /// 50, width 151 gives 51.
    /// </summary>
    public int GetPreferedHeight( int width ){
      if( InvokeRequired ){
        return (int)Invoke( new RetIntDelegateWithIntParam( GetPreferedHeight ), width );
      }      
      return (int)Math.Ceiling( width / sizeRatio );
    }

    /// <summary>
    /// Width for a given height at the current ratio, rounded up: height 40 at sizeRatio 2.5 gives
    /// 100.
    /// </summary>
    public int GetPreferedWidth( int height ){
      if( InvokeRequired ){
        return (int)Invoke( new RetIntDelegateWithIntParam( GetPreferedWidth ), height );
      }
      return (int)Math.Ceiling( height * sizeRatio );
    }

    #endregion    
    #region drawing of standard properties

    public ModuleLabelStatusVisibility StatusVisibility {
      get {
        return mModuleLabelStatusVisibility;
      }
      set {
        mModuleLabelStatusVisibility = value;
      }
    }
    
    #endregion
    
    /// <summary>
    /// Returning false tells GetThumbnailImage never to abort.
    /// </summary>
    public bool ThumbnailCallback(){
      return false;
    }
    
    /// <summary>
    /// Renders the control at its own size into a new bitmap after forcing a repaint, disposing the
    /// previous buffer first. The returned object is the shared mBitmap, so a bitmap from an
    /// earlier call is the one disposed by the next redraw or resize.
    /// </summary>
    public Bitmap AsBitmapInOriginalSize(){
      if( InvokeRequired ){
        if( null == mAsBitmapInOriginalSizeDelegate ){
          mAsBitmapInOriginalSizeDelegate = Delegate.CreateDelegate(typeof(RetBitmapDelegate), this, "AsBitmapInOriginalSize" );
        }
        return Invoke( mAsBitmapInOriginalSizeDelegate ) as Bitmap;
      }
      if( !mSuppressDrawing ){
        base.Refresh();
        mBitmap.Dispose();
        mBitmap = new Bitmap( Width, Height );
        DrawToBitmap( mBitmap, mRectangle );
      }
      return mBitmap;
    }

    /// <summary>
    /// The children are copied to an array first because SendToBack reorders the live collection
    /// while it would be enumerated.
    /// </summary>
    private void ReverseZOrder( Control control ){
      Control[] controls = new Control[control.Controls.Count];
      control.Controls.CopyTo( controls, 0 );
      foreach( Control ctrl in controls ){
        ctrl.SendToBack();
      }
    }

    /// <summary>
    /// Sending children to the back from last to first reverses their order: children A, B, C
    /// (front to back) end up as C, B, A.
    /// </summary>
    private void RestoreZOrder( Control control ){
      Control[] controls = new Control[control.Controls.Count];
      control.Controls.CopyTo( controls, 0 );
      for( int i=controls.Length-1; i>=0; --i ){
        controls[i].SendToBack();
      }
    }

    /// <summary>
    /// Only Image-typed cells are updated. The bitmap is shrunk to BitmapWidth by BitmapHeight only
    /// when the size was set manually and the owning column does not auto-size, since an
    /// auto-sizing column takes the full bitmap; if the thumbnail fails the full bitmap is stored.
    /// Refreshed is raised through Invoke, which needs a window handle, so it is skipped before the
    /// handle exists.
    /// </summary>
    public void RefreshCellImage(){
      if( InvokeRequired ){
        Invoke( new RefreshCellImageDelegate( RefreshCellImage ) );
        return;
      }
      if( null != cellToDrawTo )
        if( typeof( Image ).Equals( cellToDrawTo.ValueType ) ){
          Bitmap bm = AsBitmapInOriginalSize();
          bool doActualResize = bitmapSizeSetManually;
          if( doActualResize )
            doActualResize &= ( System.Windows.Forms.DataGridViewAutoSizeColumnMode.NotSet == cellToDrawTo.OwningColumn.InheritedAutoSizeMode )
                              || ( System.Windows.Forms.DataGridViewAutoSizeColumnMode.None == cellToDrawTo.OwningColumn.InheritedAutoSizeMode );
          if( !doActualResize ){
            cellToDrawTo.Value = bm;
          } else {
            try{
              cellToDrawTo.Value = bm.GetThumbnailImage( bitmapWidth, bitmapHeight, thumbnailCallback, IntPtr.Zero );
            } catch{
              cellToDrawTo.Value = bm;
            }
          }
        }
      if( null != Refreshed ){
        if( IsHandleCreated )
          Invoke( Refreshed, this, new EventArgs() );
      }
    }

    /// <summary>
    /// Copies the control's background into the column panels for non-Default styles, and into the
    /// picture and inner panels for Filled, then resets the label panel and label colors for the
    /// unselected case before repainting and re-rendering the cell image.
    /// </summary>
    public override void Refresh(){
      if( InvokeRequired ){
        Invoke( new RefreshDelegate( Refresh ) );
        return;
      }
      if( SelectionStyle.Default != mSelectionStyle ){
        Column1.BackColor = this.BackColor;
        Column2.BackColor = this.BackColor;
        Column3.BackColor = this.BackColor;
      }
      if( SelectionStyle.Filled == mSelectionStyle ){
        pictureBox1.BackColor = this.BackColor;
        DeviceLabelPanel.BackColor = this.BackColor;
        DeviceStatePanel.BackColor = this.BackColor;
      }
      if( false == mSelected ){
        DeviceLabelPanel.BackColor = Color.GhostWhite;
        SetLabelFontColor( mNoSelectionForeColor );
      } else {
        if( SelectionStyle.Filled == mSelectionStyle ){
          SetLabelFontColor( mSelectionForeColor );
        }
      }
      base.Refresh();
      RefreshCellImage();
    }
    
    /// <summary>
    /// Shrinks the font in 0.025 point steps until the text fits the label width or the size drops
    /// below 6 points; the font built in the last step is still applied, so the final size may be
    /// just under 6. It only ever shrinks, starting from the label's current font.
    /// </summary>
    private void CorrectFontSize( Label label ){
      Font f1 = label.Font;
      label.SuspendLayout();
      float size = label.Font.Size;
      while( label.ClientRectangle.Width < label.PreferredSize.Width ){
        size -= 0.025f;
        f1 = new Font( f1.FontFamily, size, f1.Style );
        if( 6.0 > size ) break;
        label.Font = f1;
      }
      label.Font = f1;
      label.ResumeLayout( true );
    }

    /// <summary>
    /// The last visible column, searched from the right, is stretched to the right edge of the
    /// client area; the label and state panels are then centered vertically with integer division,
    /// e.g. a client height of 100 and a panel height of 60 give a top of 50 - 30 = 20.
    /// </summary>
    public void CalculateControlPositions(){
      ModuleLabelColumn sizeControl = null;
      ModuleLabelColumn resizeControl = null;
      for( int i=columns.Count-1; -1<i; --i ){
        sizeControl = columns[i];
        if( sizeControl.Visible ){
          resizeControl = sizeControl;
          break;
        }
      }
      if( resizeControl != null ){
        resizeControl.Control.Width = ClientRectangle.Width - resizeControl.Control.Left;
      }
      // set the device label panel to the vertical middle
      DeviceLabelPanel.Top = Math.Abs( ClientSize.Height / 2 ) - Math.Abs( DeviceLabelPanel.Height / 2 );
      // set the state panel to the middle or depending on original type label visibility if state panel would touch the type label
      if( OrigTypeLabel.Visible ){
        DeviceStatePanel.Top = Math.Abs( ClientSize.Height / 2 ) - Math.Abs( DeviceStatePanel.Height / 2 );
      } else {
        // With the original-type label hidden, the state panel is moved down by half that label's
        // height.
        DeviceStatePanel.Top = Math.Abs( ClientSize.Height / 2 ) - Math.Abs( DeviceStatePanel.Height / 2 ) + Math.Abs( OrigTypeLabel.Height / 2 );
      }
    
      if( null != cellToDrawTo ){
        if( autoRowHeight ){
          // A RowIndex of -1 means the cell is not in a concrete row, so no row height is written.
          if( -1 != cellToDrawTo.RowIndex ){
            DataGridViewRow row = cellToDrawTo.DataGridView.Rows[cellToDrawTo.RowIndex];
            row.Height = Height;
          }
        }
        if( autoColWidth ){
          // The automatic width is written to the column the cell belongs to.
          DataGridViewColumn col = cellToDrawTo.OwningColumn;
          col.Width = Width;
        }
      }
      // Sizes the options header to its preferred size because AutoSize is switched off for it in
      // the constructor.
      OptionsHeaderLabel.Size = new Size( OptionsHeaderLabel.PreferredWidth, OptionsHeaderLabel.PreferredHeight );
    }
    
    /// <summary>
    /// Replaces the render buffer and rectangle with the new size before layout, so the next
    /// DrawToBitmap matches the control.
    /// </summary>
    private void ModuleLabel_Resize(object sender, EventArgs e){
      if( null != mBitmap ){
        mBitmap.Dispose();
      }
      mBitmap = new Bitmap( Width, Height );
      mRectangle.Width = Width;
      mRectangle.Height = Height;
      CalculateControlPositions();
    }

    /// <summary>
    /// Codes 0 to 2 map to Blue, 3 and 5 to Yellow, 4 to Red, and any other code to the current
    /// background.
    /// </summary>
    private Color GetRunStateColor( int runStateCode ){
      switch( runStateCode ){
        case 0:
        case 1:
        case 2:
          return Color.Blue;
        case 3:
        case 5:
          return Color.Yellow;
        case 4:
          return Color.Red;
        default:
          return this.BackColor;
      }
    }

    #region device specific overrideables

    /// <summary>
    /// Stored and re-rendered only; SetEMFStateInternal reads it on its next call to decide whether
    /// to hide the EMF panel.
    /// </summary>
    public bool EMFHiddenWhenOK{
      get{ return mEMFHiddenWhenOK; }
      set{ mEMFHiddenWhenOK = value; RefreshCellImage(); }
    }

    #endregion

    #region version related propertys

    /// <summary>
    /// Read by GetModuleImage; the setter itself changes no picture.
    /// </summary>
    public XmlDocument ModuleImages{
      get{ return moduleImages; }
      set{ 
        moduleImages = value; 
      }
    }

    /// <summary>
    /// Null restores the built-in EmfImages list, so emfStateImages is set to a list whenever this
    /// setter runs.
    /// </summary>
    public System.Windows.Forms.ImageList EMFStateImages{
      get { return emfStateImages; }
      set {
        if( null == value ){
          emfStateImages = EmfImages;
        } else {
          emfStateImages = value;
        }
        RefreshCellImage();
      }
    }

    #endregion

    #region new instr stuff

    public List<ModuleLabelColumn> Columns{
      get{ return columns; }
    }
    
    public ModuleLabelDeviceState CurrentDeviceState{
      get{ return mModuleLabelDeviceState; }
    }

    /// <summary>
    /// Every read sends commands to the device through GetDeviceOccupiedByAnotherController.
    /// </summary>
    public bool DeviceOccupiedByAnotherController {
      get {
        return GetDeviceOccupiedByAnotherController();
      }
    }
    
    /// <summary>
    /// Turning it on queries the device immediately; turning it off hides the icon without a query.
    /// </summary>
    public bool ShowDeviceOccupiedIcon {
      get {
        return mShowDeviceOccupiedIcon;
      }
      set {
        mShowDeviceOccupiedIcon = value;
        if( mShowDeviceOccupiedIcon ) {
          pictureBox2.Visible = GetDeviceOccupiedByAnotherController();
        } else {
          pictureBox2.Visible = false;
        }
        RefreshCellImage();
      }
    }

    /// <summary>
    /// Zero stops the timer and keeps the old interval; any other value becomes the interval and
    /// starts the timer.
    /// </summary>
    public int EventTimerInterval{
      get{ return mEventTimerInterval; }
      set {
        mEventTimerInterval = value;
        if( 0 != mEventTimerInterval ){
          UpdateModuleStateTimer.Interval = mEventTimerInterval;
        }
        UpdateModuleStateTimer.Enabled = ( 0 != mEventTimerInterval );
      }
    }
    
    /// <summary>
    /// A previous sponsor is disposed before a new one is made for the new module; the state
    /// display is refreshed only when a module is set.
    /// </summary>
    public void SetModule( LC1100Module value ){
      mModule = value;
      if( null != mModule ){
        if( null != mModuleItemSponsor ){
          mModuleItemSponsor.Dispose();
        }
        mModuleItemSponsor = new ItemSponsor( mModule );
        ShowCurrentDeviceState();
      } else {
        if( null != mModuleItemSponsor ){
          mModuleItemSponsor.Dispose();
          mModuleItemSponsor = null;
        }
      }
    }

    public LC1100Module Module{
      get{ return mModule; }
      set{ SetModule( value ); }
    }

    /// <summary>
    /// Handlers of the old instrument are removed first so events of two instruments never both
    /// reach this control. The identifier is cleared so the next update reloads identity labels,
    /// and the new handlers are attached after the first state update.
    /// </summary>
    public virtual void SetInstrument( LCBase.InstrumentControl instrument ){
      if( InvokeRequired ){
        Invoke( new InstrumentDelegate( SetInstrument ), instrument );
        return;
      }
      if (mInstrument != null)
      {
          mInstrument.OnProtocolEvent -= OnProtocolEvent;
          mInstrument.OnEvent -= new EventHandler<ComponentDataEventArgs>(OnDeviceEvent);
      }
      mModuleUniqueIdentifier = "";
      mInstrument = instrument;
      if( null != mInstrument ){
        ShowCurrentDeviceState();
        mInstrument.OnEvent += new EventHandler<ComponentDataEventArgs>(OnDeviceEvent);
          mInstrument.OnProtocolEvent += new EventHandler<ComponentDataEventArgs>(OnProtocolEvent);
      }
    }

    public LCBase.InstrumentControl Instrument{
      get{ return mInstrument; }
      set{ SetInstrument( value ); }
    }

    /// <summary>
    /// Detaching the old driver unregisters its cache token, stops the timer and disposes its
    /// sponsor. For a new driver a sponsor is made, the state is shown, a cache token is registered
    /// and the timer starts only if EventTimerInterval is not zero.
    /// </summary>
    public virtual void SetDeviceDriver( IxteVexDevDrv deviceDriver ){
      if( InvokeRequired ){
        Invoke( new DeviceDriverDelegate( SetDeviceDriver ), deviceDriver );
        return;
      }
      mModuleUniqueIdentifier = "";
      if( null != mDeviceDriver ){
        if( -1 != mReceiveEventDataToken ){
          mDeviceDriver.ReceivedDataCacheUnregister( mReceiveEventDataToken );
        }
        UpdateModuleStateTimer.Enabled = false;
        mWriteDeviceDriverRelatedEventLog = false;
        if( null != mDeviceDriverItemSponsor ){
          mDeviceDriverItemSponsor.Dispose();
          mDeviceDriverItemSponsor = null;
        }
      }
      mDeviceDriver = deviceDriver;
      if( null != mDeviceDriver ){
        mDeviceDriverItemSponsor = new ItemSponsor( mDeviceDriver );
        mWriteDeviceDriverRelatedEventLog = true;
        ShowCurrentDeviceState();
        mReceiveEventDataToken = mDeviceDriver.ReceivedDataCacheRegister();
        UpdateModuleStateTimer.Enabled = ( 0 != mEventTimerInterval );
      }
    }

    public IxteVexDevDrv DeviceDriver{
      get{ return mDeviceDriver; }
      set{ SetDeviceDriver( value ); }
    }

    /// <summary>
    /// Builds a format string from StringListStart plus one StringListElement per further item,
    /// each carrying the placeholder {i}; for three items that is StringListStart, element({1}),
    /// element({2}). The string array is then passed as the format arguments, each entry filling
    /// its {i}. An empty array gives an empty string.
    /// </summary>
    protected string ConvertArrayToString( string[] strings ){
      if( 0 == strings.Length ) return "";
      string listDescrElement = Strings.StringListStart;
      for( int i = 1; i < strings.Length; ++i ){
        listDescrElement += String.Format( System.Globalization.CultureInfo.CurrentUICulture, Strings.StringListElement, "{" + System.Convert.ToString( i ) + "}" );
      }
      return String.Format( System.Globalization.CultureInfo.CurrentUICulture, listDescrElement, strings );
    }

    /// <summary>
    /// Asks the device with ACT:NRDY?, preferring the instrument over the driver, and reads the
    /// reply as a bit mask. For each of bits 0 to 30 the masked value as text is looked up as a
    /// not-ready name: reply 6 gives keys 0, 2, 4, then 0 for every higher bit. Non-empty names are
    /// joined with ConvertArrayToString.
    /// </summary>
    protected string GetNotReadyStateString( LC1100Module module ){
      if( null == module ) return "";
      string s = "";
      LCReplyData lrd = null;
      if( null != mInstrument ){
            try
            {
                lrd = mInstrument.SendCommand(module, "ACT:NRDY?");
            }
            catch{
                lrd = null;
            }
      } else {
        if( null != mDeviceDriver ){
            try
            {
             lrd = mDeviceDriver.Send(module, "ACT:NRDY?");
            }
            catch{
                lrd = null;
            }
        }
      }
      // A failed or missing reply, or a parse error, leaves s null or empty, which selects the
      // Ready state machine text below and then NotApplicable.
      if( null != lrd ){
        try{
          int value = Convert.ToInt32( lrd.Reply );
          List<string> stringsList = new List<string>();
          for( int iBit = 0; iBit < 31; ++iBit ){
            string bitPos = Convert.ToString( (int)( value & (int)Math.Pow( 2, (double)iBit ) ) );
            if( null != mInstrument ){
                try
                {
                    s = mInstrument.LookupDescription(IxteVexDevDrv.LookupTypes.NotReadyNames, bitPos, module.ModuleType);
                }
                catch{
                    s = null;
                }
            } else {
              if( null != mDeviceDriver ){
                try{
                  s = mDeviceDriver.LookupDescriptionLocalized( IxteVexDevDrv.LookupTypes.NotReadyNames, bitPos, module.ModuleType );
                } catch{
                  s = null;
                }
              }
            }
            if( !string.IsNullOrEmpty( s ) ){
              stringsList.Add( s );
            }
          }
          s = ConvertArrayToString( stringsList.ToArray() );
        } catch{
          s = null;
        }
      }
      if( string.IsNullOrEmpty( s ) ){
        LCEventData evd = null;
        if( null != mInstrument ){
            try
            {
                evd = mInstrument.LookupStateMachine(module, "Ready");
            }
            catch{
                evd = null;
            }
        } else {
          if( null != mDeviceDriver ){
            try{
              evd = mDeviceDriver.LookupStateMachine( module, "Ready" );
            } catch{
              evd = null;
            }
          }
        }
        if( null != evd ){
          s = evd.CodeDescriptionLocalized;
        } else {
          s = Strings.NotApplicable;
        }
      }
      return s;
    }

    /// <summary>
    /// Uses the module set on this control.
    /// </summary>
    protected virtual void GetCurrentStateColorAndText( ref Color color, ref string state, ref ModuleLabelEMFState emfState, ref string emfStateText ){
      GetCurrentStateColorAndText( mModule, ref color, ref state, ref emfState, ref emfStateText );
    }

    /// <summary>
    /// Returns its result through the ref parameters and mModuleLabelDeviceState. The instrument is
    /// used when set, else the device driver; with neither or no module the state becomes Unknown
    /// and color and text stay as passed in. State machines are checked in a fixed priority: Error,
    /// Test, NotReady, Analysis, then the run state machine.
    /// </summary>
    protected virtual void GetCurrentStateColorAndText( LC1100Module module, ref Color color, ref string state, ref ModuleLabelEMFState emfState, ref string emfStateText ){
      // With EMF events ignored the last shown EMF state is returned unchanged; otherwise the
      // start is NotUsed, raised to OK once a non-empty feedback list arrives.
      if( mIgnoreEMFEvents ){
        // we're the one setting the status
        emfState = mCurrentEmfState;
      } else {
        emfState = ModuleLabelEMFState.NotUsed;
      }
      ModuleLabelDeviceState oldDeviceState = mModuleLabelDeviceState;
      mModuleLabelDeviceState = ModuleLabelDeviceState.Unknown;
      if( null != module ){
        if( null != mInstrument ){
          if( !mIgnoreEMFEvents ){
            List<LCEventData> evDataList = mInstrument.DeviceDriver.GetFeedbackEventList( module );
            if( null != evDataList ){
              if( 0 < evDataList.Count ) {
                emfState = ModuleLabelEMFState.OK;
              }
              // With no handler attached, the first event with ParamNumber 1 becomes a Critical
              // EMF state carrying its localized text.
              foreach( LCEventData evData in evDataList ){
                if( 1 == evData.ParamNumber ){
                  ModuleLabelEMFState eState = ModuleLabelEMFState.Critical;
                  string eStateText = evData.CodeDescriptionLocalized;
                  if( null != EMFErrorLevelReached ){
                    try {
                      EMFErrorLevelReached( this, ref module, evData.Code, ref eState, ref eStateText );
                    } catch {
                    }
                  }
                  if( ( ModuleLabelEMFState.Critical == eState ) || ( ModuleLabelEMFState.Warning == eState ) ){
                    emfState = eState;
                    emfStateText = eStateText;
                    break;
                  }
                }
              }
            }
          }
          if( LC1100ErrorSTM.Error == mInstrument.DeviceDriver.GetCommonStateMachines( module ).ErrorSTM ){
            color = Color.Red;
            mModuleLabelDeviceState = ModuleLabelDeviceState.Error;
            LCEventData evd = mInstrument.DeviceDriver.LookupStateMachine( module, "Error" );
            if( null != evd ){
              // For error code 102 the instrument's last error is looked up and used instead of
              // the state machine entry.
              if( 102 == evd.CodeNumber ){
                evd = mInstrument.LookupLastError( module );
              }
              if( null != evd ){
                state = mInstrument.DeviceDriver.LookupDescription( IxteVexDevDrv.LookupTypes.Events, evd.Code, evd.Param );
                if( string.IsNullOrEmpty ( state ) ){
                  state = Strings.Error;
                }
                // Combines the description, event type and code using the localized message
                // format.
                state = String.Format( System.Globalization.CultureInfo.CurrentUICulture, Strings.DeviceMessageWithCode, state, evd.EventType, evd.Code );
              } else {
                state = Strings.Error;
              }
            } else {
              state = Strings.NotApplicable;
            }
          } else if( LC1100TestSTM.Test == mInstrument.DeviceDriver.GetCommonStateMachines( module ).TestSTM ) {
            color = Color.Blue;
            mModuleLabelDeviceState = ModuleLabelDeviceState.Test;
            LCEventData evd = mInstrument.DeviceDriver.LookupStateMachine( module, "Test" );
            if( null != evd ){
              state = mInstrument.DeviceDriver.LookupDescription( IxteVexDevDrv.LookupTypes.Events, evd.Code, evd.Param );
              if( string.IsNullOrEmpty( state ) ){
                state = evd.CodeDescriptionLocalized;
              }
            } else {
              if( module.IsResidentSystemActive ){
                state = Strings.ResidentModeAcitve;
              } else {
                state = Strings.NotApplicable;
              }
            }
          } else if( LC1100ReadySTM.NotReady == mInstrument.DeviceDriver.GetCommonStateMachines( module ).ReadySTM ) {
            color = Color.Yellow;
            mModuleLabelDeviceState = ModuleLabelDeviceState.NotReady;
            if( mDetailedStateText ){
              state = GetNotReadyStateString( module );
            } else {
              LCEventData evd = mInstrument.DeviceDriver.LookupStateMachine( module, "Ready" );
              if( null != evd ){
                state = evd.CodeDescriptionLocalized;
              } else {
                state = Strings.NotApplicable;
              }
            }

          } else if( ( LC1100AnalysisSTM.AnalysisPending == mInstrument.DeviceDriver.GetCommonStateMachines( module ).AnalysisSTM )
                     || ( LC1100AnalysisSTM.Analysis == mInstrument.DeviceDriver.GetCommonStateMachines( module ).AnalysisSTM ) ){
            color = Color.Fuchsia;
            mModuleLabelDeviceState = ModuleLabelDeviceState.Analysis;
            LCEventData evd = Instrument.DeviceDriver.LookupStateMachine( module, "Analysis" );
            if( null != evd ){
              state = evd.CodeDescriptionLocalized;
            } else {
              state = Strings.NotApplicable;
            }
          } else {
            // Reached only when none of the error, test, not-ready or analysis checks matched;
            // PostRun and Run show Blue, PreRun Lime, and an unknown run state is Lime only if the
            // ready state machine says Ready.
            switch( mInstrument.DeviceDriver.GetCommonStateMachines( module ).RunSTM ){
              case LC1100RunSTM.PostRun:
                color = Color.Blue;
                mModuleLabelDeviceState = ModuleLabelDeviceState.PostRun;
                break;
              case LC1100RunSTM.PreRun:
                color = Color.Lime;
                mModuleLabelDeviceState = ModuleLabelDeviceState.PreRun;
                break;
              case LC1100RunSTM.Run:
                color = Color.Blue;
                mModuleLabelDeviceState = ModuleLabelDeviceState.Run;
                break;
              case LC1100RunSTM.Unknown:
                if( LC1100ReadySTM.Ready == mInstrument.DeviceDriver.GetCommonStateMachines( module ).ReadySTM ){
                  color = Color.Lime;
                  mModuleLabelDeviceState = ModuleLabelDeviceState.Ready;
                } else {
                  color = Color.Gray;
                  mModuleLabelDeviceState = ModuleLabelDeviceState.Unknown;
                }
                break;
              default:
                color = Color.Gray;
                mModuleLabelDeviceState = ModuleLabelDeviceState.Unknown;
                break;
            }
            // A gray module in resident mode becomes Resident here, but the text set here is
            // replaced below whenever a Run event description is found.
            if( Color.Gray == color ){
              if( module.IsResidentSystemActive ){
                state = Strings.ResidentModeAcitve;
                mModuleLabelDeviceState = ModuleLabelDeviceState.Resident;
              }
            }
            LCEventData evd = mInstrument.DeviceDriver.LookupStateMachine( module, "Run" );
            // Without a Run entry a CAN slave falls back to the Ready state machine: code 109
            // gives Ready and Lime, any other code NotReady and Yellow. Without a Ready entry too,
            // LEDState code 522 gives Yellow and 520 Lime, and other codes keep the color chosen
            // above.
            if( ( null == evd ) && ( module.IsCANSlave ) ){
              evd = mInstrument.DeviceDriver.LookupStateMachine( module, "Ready" );
              if( null != evd ){
                if( 109 == evd.CodeNumber ){
                  color = Color.Lime;
                  mModuleLabelDeviceState = ModuleLabelDeviceState.Ready;
                } else {
                  color = Color.Yellow;
                  mModuleLabelDeviceState = ModuleLabelDeviceState.NotReady;
                }
                state = evd.CodeDescriptionLocalized;
              } else {
                evd = mInstrument.DeviceDriver.LookupStateMachine( module, "LEDState" );
                if( null != evd ){
                  if( 522 == evd.CodeNumber ){
                    color = Color.Yellow;
                    mModuleLabelDeviceState = ModuleLabelDeviceState.NotReady;
                  } else if( 520 == evd.CodeNumber ){
                    color = Color.Lime;
                    mModuleLabelDeviceState = ModuleLabelDeviceState.Ready;
                  }
                }
              }
            }
            if( null != evd ){
              state = evd.CodeDescriptionLocalized;
            } else {
              if( module.IsResidentSystemActive ){
                state = Strings.ResidentModeAcitve;
              } else {
                state = Strings.NotApplicable;
              }
            }
          }
        } else if( null != mDeviceDriver ) {
          if( !mIgnoreEMFEvents ){
            List<LCEventData> evArray = mDeviceDriver.GetFeedbackEventList( module );
            if( null != evArray ){
              if( 0 < evArray.Count ) {
                emfState = ModuleLabelEMFState.OK;
              }
              try{
                foreach( LCEventData ev in evArray ){
                  if( 1 == ev.ParamNumber ){
                    ModuleLabelEMFState eState = ModuleLabelEMFState.Critical;
                    string eStateText = ev.CodeDescriptionLocalized;
                    if( null != EMFErrorLevelReached ){
                      try {
                        EMFErrorLevelReached( this, ref module, ev.Code, ref eState, ref eStateText );
                      } catch {
                      }
                    }
                    if( ( ModuleLabelEMFState.Critical == eState ) || ( ModuleLabelEMFState.Warning == eState ) ){
                      emfState = eState;
                      emfStateText = eStateText;
                      break;
                    }
                  }
                }
              } catch( RemotingException ){
              }
            }
          }
          if( LC1100ErrorSTM.Error == mDeviceDriver.GetCommonStateMachines( module ).ErrorSTM ){
            color = Color.Red;
            mModuleLabelDeviceState = ModuleLabelDeviceState.Error;
            if( !mDoNotAskForErrorReason ){
              LCEventData evd = mDeviceDriver.LookupStateMachine( module, "Error" );
              if( null != evd ){
                // For error code 102 the driver's last error is read instead of the state machine
                // entry.
                if( 102 == evd.CodeNumber ){
                  evd = mDeviceDriver.GetLastError( module );
                }
                if( null != evd ){
                  state = mDeviceDriver.LookupDescriptionLocalized( IxteVexDevDrv.LookupTypes.Events, evd.Code, evd.Param );
                  if( string.IsNullOrEmpty( state ) ){
                    state = Strings.Error;
                  }
                  state = String.Format( System.Globalization.CultureInfo.CurrentUICulture, Strings.DeviceMessageWithCode, state, evd.EventType, evd.Code );
                } else {
                  // With no last error available, reason lookups stop for later updates and the
                  // generic error text is shown.
                  mDoNotAskForErrorReason = true;
                  state = Strings.Error;
                }
              } else {
                mDoNotAskForErrorReason = true;
                if( module.IsResidentSystemActive ){
                  state = Strings.ResidentModeAcitve;
                  mModuleLabelDeviceState = ModuleLabelDeviceState.Resident;
                } else {
                  state = Strings.NotApplicable;
                }
              }
            } else {
              state = Strings.Error;
            }
          } else if( LC1100TestSTM.Test == mDeviceDriver.GetCommonStateMachines( module ).TestSTM ) {
            color = Color.Blue;
            mModuleLabelDeviceState = ModuleLabelDeviceState.Test;
            LCEventData evd = mDeviceDriver.LookupStateMachine( module, "Test" );
            if( null != evd ){
              state = mDeviceDriver.LookupDescriptionLocalized( IxteVexDevDrv.LookupTypes.Events, evd.Code, evd.Param );
              if( string.IsNullOrEmpty( state ) ){
                state = evd.CodeDescriptionLocalized;
              }
            } else {
              if( module.IsResidentSystemActive ){
                state = Strings.ResidentModeAcitve;
              } else {
                state = Strings.NotApplicable;
              }
            }
          } else if( LC1100ReadySTM.NotReady == mDeviceDriver.GetCommonStateMachines( module ).ReadySTM ) {
            color = Color.Yellow;
            mModuleLabelDeviceState = ModuleLabelDeviceState.NotReady;
            if( mDetailedStateText ){
              state = GetNotReadyStateString( module );
            } else {
              LCEventData evd = mDeviceDriver.LookupStateMachine( module, "Ready" );
              if( null != evd ){
                state = evd.CodeDescriptionLocalized;
              } else {
                if( module.IsResidentSystemActive ){
                  state = Strings.ResidentModeAcitve;
                } else {
                  state = Strings.NotApplicable;
                }
              }
            }

          } else if( ( LC1100AnalysisSTM.AnalysisPending == mDeviceDriver.GetCommonStateMachines( module ).AnalysisSTM )
                     || ( LC1100AnalysisSTM.Analysis == mDeviceDriver.GetCommonStateMachines( module ).AnalysisSTM ) ){
            color = Color.Fuchsia;
            mModuleLabelDeviceState = ModuleLabelDeviceState.Analysis;
            LCEventData evd = mDeviceDriver.LookupStateMachine( module, "Analysis" );
            if( null != evd ){
              state = evd.CodeDescriptionLocalized;
            } else {
              if( module.IsResidentSystemActive ){
                state = Strings.ResidentModeAcitve;
              } else {
                state = Strings.NotApplicable;
              }
            }
          } else {
            switch( mDeviceDriver.GetCommonStateMachines( module ).RunSTM ){
              case LC1100RunSTM.PostRun:
                color = Color.Blue;
                mModuleLabelDeviceState = ModuleLabelDeviceState.PostRun;
                break;
              case LC1100RunSTM.PreRun:
                color = Color.Lime;
                mModuleLabelDeviceState = ModuleLabelDeviceState.PreRun;
                break;
              case LC1100RunSTM.Run:
                color = Color.Blue;
                mModuleLabelDeviceState = ModuleLabelDeviceState.Run;
                break;
              case LC1100RunSTM.Unknown:
                if( LC1100ReadySTM.Ready == mDeviceDriver.GetCommonStateMachines( module ).ReadySTM ){
                  color = Color.Lime;
                  mModuleLabelDeviceState = ModuleLabelDeviceState.Ready;
                } else {
                  color = Color.Gray;
                  mModuleLabelDeviceState = ModuleLabelDeviceState.Unknown;
                }
                break;
              default:
                color = Color.Gray;
                mModuleLabelDeviceState = ModuleLabelDeviceState.Unknown;
                break;
            }
            LCEventData evd = mDeviceDriver.LookupStateMachine( module, "Run" );
            if( ( null == evd ) && ( module.IsCANSlave ) ){
              evd = mDeviceDriver.LookupStateMachine( module, "Ready" );
              if( null != evd ){
                if( 109 == evd.CodeNumber ){
                  color = Color.Lime;
                  mModuleLabelDeviceState = ModuleLabelDeviceState.Ready;
                } else {
                  color= Color.Yellow;
                  mModuleLabelDeviceState = ModuleLabelDeviceState.NotReady;
                }
                state = evd.CodeDescriptionLocalized;
              } else {
                evd = mDeviceDriver.LookupStateMachine( module, "LEDState" );
                if( null != evd ){
                  if( 522 == evd.CodeNumber ){
                    color = Color.Yellow;
                    mModuleLabelDeviceState = ModuleLabelDeviceState.NotReady;
                  } else if( 520 == evd.CodeNumber ){
                    color = Color.Lime;
                    mModuleLabelDeviceState = ModuleLabelDeviceState.Ready;
                  }
                }
              }
            }
            if( null != evd ){
              state = evd.CodeDescriptionLocalized;
            } else {
              if( module.IsResidentSystemActive ){
                state = Strings.ResidentModeAcitve;
                mModuleLabelDeviceState = ModuleLabelDeviceState.Resident;
              } else {
                state = Strings.NotApplicable;
                mModuleLabelDeviceState = ModuleLabelDeviceState.Unknown;
              }
            }
          }
        }
      }
      // StateChanged is raised with null event arguments, and only when the value differs from the
      // one at entry.
      if( oldDeviceState != mModuleLabelDeviceState ) {
        if( null != StateChanged ){
          StateChanged( this, null );
        }
      }
    }

    /// <summary>
    /// When ModuleTypeIntegral is set and differs from ModuleType, it is returned and ModuleType
    /// becomes the sub type, e.g. X and X-1 give X with sub type X-1; otherwise ModuleType is
    /// returned with no sub type. An exception gives ??? and no sub type.
    /// </summary>
    private string GetModuleType( LC1100Module module, ref string subType ){
      if( null == module ) return "";
      try{
        if( ( !String.IsNullOrEmpty( module.ModuleTypeIntegral ) ) && ( module.ModuleTypeIntegral != module.ModuleType ) ){
          subType = module.ModuleType;
          return module.ModuleTypeIntegral;
        }
      } catch {
        subType = null;
        return "???";
      }
      subType = null;
      return module.ModuleType;
    }

    /// <summary>
    /// Refreshes the whole card from the current module and state source. Cross-thread calls are
    /// marshaled only when a module is set, with Invoke failures swallowed. A failure during the
    /// update makes the next 15 calls return at once.
    /// </summary>
    public void ShowCurrentDeviceState(){
      if( InvokeRequired ){
        if( null != mModule ){
          try
          {
            Invoke(new ShowCurrentDeviceStateDelegate(ShowCurrentDeviceState));
          } catch ( Exception ){
          }
          return;
        }
      }
      if( 0 < mUpdateWhileDisabled ){ // the device has been disconnected; try some time before checking again
        mUpdateWhileDisabled--;
        return;
      }
      // A driver whose connection reports disconnected leaves the display untouched; an exception
      // while checking the connection detaches the driver entirely.
      try{
        if( null != mDeviceDriver ){
          if( null != mDeviceDriver.Connection ){
            if( !mDeviceDriver.Connection.Connected ){
              return;
            }
          }
        }
      } catch ( Exception ){
        SetDeviceDriver( null );
        return;
      }
      Color color = BackColor;
      int state = -1;
      string stateString = "";
      ModuleLabelEMFState emfState = ModuleLabelEMFState.Unknown;
      string emfStateText = "";
      bool modData = false;
      bool modDevData = false;
      // Because a disconnected driver returned above, offline mode here is entered for a driver
      // without a connection object, or when neither an instrument nor a driver is attached.
      if( null != mDeviceDriver ){
        if( ( null == mDeviceDriver.Connection ) || ( !mDeviceDriver.Connection.Connected ) ){
          SetOfflineMode( true );
        } else {
          SetOfflineMode( false );
        }
      } else {
        if( ( null == mInstrument ) && ( null == mDeviceDriver ) ){
          SetOfflineMode( true );
        } else {
          SetOfflineMode( false );
        }
      }
      if( null != mModule ){
        try{
          // update module information by using unique branded value (should never be null)
          if( mModule.ModuleUniqueIdentifier != mModuleUniqueIdentifier ){
            // module initialisation (may be calles minutes if device went offline and now is back online)
            mModuleUniqueIdentifier = mModule.ModuleUniqueIdentifier;
            // Identity labels are reloaded only when the module's unique identifier differs from
            // the one shown, which marks device data as changed.
            mModuleLongName = mModule.ModuleLongNameLocalized;
            modDevData = true;
            Image img = null;
            string imgName = mModule.ModuleImageName;
            if( !String.IsNullOrEmpty( imgName ) ){
              // The picture comes from the manifest resources of the assembly that defines the
              // module's runtime type; it is zoomed when larger than the picture box and centered
              // otherwise.
              Assembly ass = System.Reflection.Assembly.GetAssembly( mModule.GetType() );
              img = Image.FromStream( ass.GetManifestResourceStream( imgName ) );
            }
            if( null != img ){
              if( ( img.Width > pictureBox1.ClientRectangle.Width ) || ( img.Height > pictureBox1.ClientRectangle.Height ) ){
                pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
              } else {
                pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
              }
              pictureBox1.Image = img;
            }
            string subType = null;
            TypeLabel.Text = GetModuleType( mModule, ref subType );
            TypeNameLabel.Text = mModule.ModuleLabelName;
            // The sub type row is shown only when GetModuleType returned a sub type.
            panel6.Visible = !string.IsNullOrEmpty( subType );
            if( panel6.Visible ){
              SubTypeLabel.Text = subType;
              CorrectFontSize( SubTypeLabel );
            }
            CorrectFontSize( TypeNameLabel );
            SerialNumberLabel.Text = mModule.ModuleSerial;
            FirmwareLabel.Text = mModule.ModuleFWRevision;
          } else {
            // update font sizes according to possible new localized strings
            CorrectFontSize( SubTypeLabel );
            CorrectFontSize( TypeNameLabel );
          }
          // allways refresh options, will not change that frequently
          String[] values = mModule.ModuleOptionsNamesLocalizedList;
          String oldLabelText = OptionsLabel.Text;
          OptionsLabel.Text = "";
          String tooltipText = "";
          // Entry 0 is skipped; later entries are joined with the culture's list separator in the
          // label and with line breaks in the tooltip, e.g. entries S, A, B give A and B joined by
          // the separator, A and B on two tooltip lines.
          if( ( null != values ) && ( 1 < values.Length ) ) {
            // index 0 is serial
            for( int i = 1; i < values.Length; ++i ) {
              OptionsLabel.Text += values[i];
              tooltipText += values[i];
              if( i < values.Length - 1 ){
                OptionsLabel.Text += CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
                tooltipText += Environment.NewLine;
              }
            }
          }
          // A changed options text counts as changed device data so the cell image is redrawn.
          modDevData = modDevData || ( OptionsLabel.Text != oldLabelText );
          OptionsToolTip.SetToolTip( OptionsLabel, tooltipText );
          OptionsHeaderLabel.Visible = !string.IsNullOrEmpty( OptionsLabel.Text );
	  // In resident mode the options text is replaced by the resident notice and the options panel
	  // keeps its current visibility.
	  if( mModule.IsResidentSystemActive ) {
            OptionsLabel.Text = Strings.ResidentModeAcitve;
          } else {
            panel1.Visible = OptionsHeaderLabel.Visible;
          }
          if( !OptionsLabel.AutoEllipsis ){
            CorrectFontSize( OptionsLabel );
          }

          // check original module type
          if( mModule.IsModuleTypeFaked ) {
            OrigTypeLabel.Text = String.Format( CultureInfo.CurrentUICulture, Strings.OriginalType, mModule.ModuleTypeOriginal );
          }
          // A change of the original-type label's visibility changes the layout, so it also marks
          // device data as changed.
          bool oldVisibility = OrigTypeLabel.Visible;
          OrigTypeLabel.Visible = mModule.IsModuleTypeFaked;
          modDevData = modDevData || ( OrigTypeLabel.Visible != oldVisibility );

          // check current device state
          emfState = ModuleLabelEMFState.OK;
          emfStateText = "";
          // Fills color, text and EMF state from the state machines and may raise StateChanged.
          GetCurrentStateColorAndText( ref color, ref stateString, ref emfState, ref emfStateText );

          modData = modData || ( color != mCurrentStateColor );
          mCurrentStateColor = color;

          // Only a real change of EMF state redraws the EMF panel; compared as integers.
          if( (int)emfState != (int)mCurrentEmfState ){
            mCurrentEmfState = (ModuleLabelEMFState)emfState;
            modData = true;
            SetEMFStateInternal( mCurrentEmfState, emfStateText );
          }

          // The state picture is taken from StateImages by the color's name, so those key names
          // must stay in step with the colors GetCurrentStateColorAndText returns.
          if( color == Color.Red ){
            InstStatPicture.Image = StateImages.Images["Red"];
            StatusPanel.Visible = !( ModuleLabelStatusVisibility.Never == mModuleLabelStatusVisibility );
          } else if( color == Color.Yellow ){
            InstStatPicture.Image = StateImages.Images["Yellow"];
            StatusPanel.Visible = ( ModuleLabelStatusVisibility.ErrorOnly > mModuleLabelStatusVisibility );
          } else if( color == Color.Lime ){
            InstStatPicture.Image = StateImages.Images["Lime"];
            StatusPanel.Visible = ( ModuleLabelStatusVisibility.Always == mModuleLabelStatusVisibility );
          } else if( color == Color.Blue ){
            InstStatPicture.Image = StateImages.Images["Blue"];
            StatusPanel.Visible = !( ModuleLabelStatusVisibility.Never == mModuleLabelStatusVisibility );
          } else if( color == Color.Fuchsia ){
            InstStatPicture.Image = StateImages.Images["Fuchsia"];
            StatusPanel.Visible = !( ModuleLabelStatusVisibility.Never == mModuleLabelStatusVisibility );
          } else if( color == Color.Gray ){
            InstStatPicture.Image = StateImages.Images["Gray"];
            StatusPanel.Visible = ( ModuleLabelStatusVisibility.Always == mModuleLabelStatusVisibility );
          }

          modData = modData || ( stateString != StatusLabel.Text );
          StatusLabel.Text = stateString;

          if( "" == stateString ){
            StatusPanel.Visible = false;
          } else {
            StatusPanel.Visible = true;
          }

          // Sends occupancy commands to the device on each update while the icon is enabled.
          if( mShowDeviceOccupiedIcon ) {
            bool guiVisible = pictureBox2.Visible;
            pictureBox2.Visible = GetDeviceOccupiedByAnotherController();
            modData = modData || ( guiVisible != pictureBox2.Visible ); 
          }

          // The cell image is re-rendered only when the shown state, EMF state, icon or identity
          // data changed.
          if( modData || modDevData ) {
            RefreshCellImage();
          }
        } catch(Exception) {
          // Skips the next 15 updates so a failing device is not queried on every call.
          mUpdateWhileDisabled = 15;
          if( mWriteDeviceDriverRelatedEventLog ){
            mWriteDeviceDriverRelatedEventLog = false;
          }
        }
      }
    }


            /// <summary>
            /// Routes data drained from the driver cache: event data on the EV or CS_IO channels
            /// goes to OnDeviceEvent, protocol data to OnProtocolEvent, and anything else is
            /// dropped.
            /// </summary>
            internal void OnDataReceived(object sender, ComponentDataEventArgs args)
            {
                if (args.Data is LCLabDeviceData)
                {
                    LCLabDeviceData curData = args.Data as LCLabDeviceData;
                    List<string> eventChannels = new List<string>();
                    eventChannels.Add("EV");
                    eventChannels.Add("CS_IO");
                    if (eventChannels.IndexOf(curData.ChannelName) >= 0)
                    {
                        if (args.Data is LCEventData)
                        {
                            OnDeviceEvent(sender, args);
                        }
                    }
                }
                else if (args.Data is LCProtocolData)
                {
                    OnProtocolEvent(sender, args);
                }
            }

            /// <summary>
            /// Empty hook for derived labels; it is attached to the instrument's protocol events
            /// and fed from the driver cache.
            /// </summary>
            public virtual void OnProtocolEvent(object sender, ComponentDataEventArgs e)
            {
            }

    /// <summary>
    /// An event counts for this label when type and serial joined by a colon equal the module's
    /// unique identifier, e.g. type T with serial S gives T:S; only then is the display refreshed.
    /// </summary>
    public virtual void OnDeviceEvent( object sender, ComponentDataEventArgs e ){
      if( InvokeRequired ){
        Invoke( new OnDeviceEventDelegate( OnDeviceEvent ), sender, e );
        return;
      }
      LCEventData evData = e.Data as LCEventData;
      if( null == evData ) return;
      if( null == mModule ) return;
      if( mModule.ModuleUniqueIdentifier == ( evData.ModuleType + ":" + evData.ModuleSerial ) ){
        ShowCurrentDeviceState();
      }
    }

    /// <summary>
    /// Switches to caller-driven EMF display; mCurrentEmfState is not written, so later updates,
    /// which then report mCurrentEmfState back unchanged, see no EMF change and leave the shown
    /// state alone.
    /// </summary>
    public void SetEMFState( ModuleLabelEMFState state, string stateText ){
      mIgnoreEMFEvents = true;
      SetEMFStateInternal( state, stateText );
    }

    /// <summary>
    /// Picks the EMF image by key from emfStateImages, or hides the picture when there is no list.
    /// With EMFHiddenWhenOK the panel is hidden first and only Warning or Critical show it again.
    /// An empty text falls back to the state's localized default, and Unknown and NotUsed gray the
    /// label out.
    /// </summary>
    protected void SetEMFStateInternal( ModuleLabelEMFState state, string stateText ){
      if( null != emfStateImages ){
        switch(state){
          case ModuleLabelEMFState.OK:
            EMFPictureBox.Image = emfStateImages.Images["EMF_OK"];
            break;
          case ModuleLabelEMFState.Warning:
            EMFPictureBox.Image = emfStateImages.Images["EMF_Warning"];
            break;
          case ModuleLabelEMFState.Critical:
            EMFPictureBox.Image = emfStateImages.Images["EMF_Critical"];
            break;
          case ModuleLabelEMFState.Unknown:
            EMFPictureBox.Image = emfStateImages.Images["EMF_Unknown"];
            break;
          case ModuleLabelEMFState.NotUsed:
            EMFPictureBox.Image = emfStateImages.Images["EMF_NotUsed"];
            break;
        }
        EMFPictureBox.Visible = true;
      } else {
        EMFPictureBox.Visible = false;
      }
      if( mEMFHiddenWhenOK ){
        EMFPanel.Visible = false;
      }
      switch( state ){
        case ModuleLabelEMFState.OK:
          if( string.IsNullOrEmpty( stateText ) ){
            EMFLabel.Text = Strings.EmfOK;
          } else {
            EMFLabel.Text = stateText;
          }
          EMFLabel.Enabled = true;
          break;
        case ModuleLabelEMFState.Warning:
          if( string.IsNullOrEmpty( stateText ) ){
            EMFLabel.Text = Strings.EmfWarning;
          } else {
            EMFLabel.Text = stateText;
          }
          EMFLabel.Enabled = true;
          EMFPanel.Visible = true;
          break;
        case ModuleLabelEMFState.Critical:
          if( string.IsNullOrEmpty( stateText ) ){
            EMFLabel.Text = Strings.EmfCritical;
          } else {
            EMFLabel.Text = stateText;
          }
          EMFLabel.Enabled = true;
          EMFPanel.Visible = true;
          break;
        case ModuleLabelEMFState.Unknown:
          if( string.IsNullOrEmpty( stateText ) ){
            EMFLabel.Text = Strings.EmfUnknown;
          } else {
            EMFLabel.Text = stateText;
          }
          EMFLabel.Enabled = false;
          break;
        case ModuleLabelEMFState.NotUsed:
          if( string.IsNullOrEmpty( stateText ) ){
            EMFLabel.Text = Strings.EmfNotUsed;
          } else {
            EMFLabel.Text = stateText;
          }
          EMFLabel.Enabled = false;
          break;
      }
      RefreshCellImage();
    }

    #endregion

    public void HideColumn( int index ) {
      SetColumnVisibility( index, false );
    }

    public void ShowColumn( int index ) {
      SetColumnVisibility( index, true );
    }
    
    /// <summary>
    /// An index outside the list changes no column but still recomputes the width. Border lines
    /// show only between Column1 and each visible neighbor, and the width is padding plus visible
    /// borders plus visible columns: padding 0, borders 1 each and columns 100, 150 and 120 give
    /// 372.
    /// </summary>
    private void SetColumnVisibility( int index, bool visible ) {
      if( ( index < columns.Count ) && ( null != columns[index].Control ) ){
        columns[index].Control.Visible = visible;
      }
      // fix borders
      int totalWidth = Padding.Left + Padding.Right;
      Column2BorderLine.Visible = ( Column1.Visible && Column2.Visible );
      Column3BorderLine.Visible = ( Column1.Visible && Column3.Visible );
      if( Column2BorderLine.Visible ) {
        totalWidth += Column2BorderLine.Width;
      }
      if( Column3BorderLine.Visible ) {
        totalWidth += Column3BorderLine.Width;
      }
      // update size (update() behaviour may have changed)
      foreach( ModuleLabelColumn c in columns ) {
        if( c.Visible ) {
          totalWidth += c.Width;
        }
      }
      // Goes through this class's Width property, so the ratio and automatic bitmap size are
      // updated there too.
      Width = totalWidth;
      sizeRatio = (double)Width / (double)Height;
      if( false == bitmapSizeSetManually ) {
        BitmapWidth = totalWidth;
      }
    }

    /// <summary>
    /// Any background change re-applies selection coloring through Refresh.
    /// </summary>
    private void ModuleLabel_BackColorChanged( object sender, EventArgs e ) {
      Refresh();
    }

    /// <summary>
    /// While visible with a driver attached, each tick drains the driver's cache for this token and
    /// routes every item through OnDataReceived. The handler detaches itself during the drain so no
    /// second tick runs it meanwhile, and reattaches afterwards; errors are swallowed. A hidden
    /// control stops the timer and marks it suspended instead.
    /// </summary>
    private void UpdateModuleStateTimer_Tick( object sender, EventArgs e ){
      if( Visible ){
        if( null != mDeviceDriver ){
          UpdateModuleStateTimer.Tick -= UpdateModuleStateTimer_Tick;
          // get data from device driver cache
          try{
            List<LCBaseData> tmpData = mDeviceDriver.ReceivedDataCacheGet( mReceiveEventDataToken );
            if( null != tmpData ){
              try{
                foreach( LCBaseData data in tmpData ){
                  ComponentDataEventArgs args = new ComponentDataEventArgs( mDeviceDriver, data );
                  OnDataReceived( this, args );
                }
              } catch( RemotingException ){
              }
            }
          } catch( Exception ){
          }
          UpdateModuleStateTimer.Tick += UpdateModuleStateTimer_Tick;
        }
      } else {
        UpdateModuleStateTimer.Enabled = false;
        mTimerSuspended = true;
      }
    }
    
    /// <summary>
    /// Chooses one of four formats by offline mode and by whether an options list is shown; online,
    /// a yellow state uses the not-ready wording around the status text.
    /// </summary>
    public string GetToolTipText( Point mousePos ) {
      string stateString = null;
      if( !mOfflineMode ) {
        if( Color.Yellow == mCurrentStateColor ){
          stateString = String.Format( CultureInfo.CurrentUICulture, Strings.ToolTipReadyStateNotReady, StatusLabel.Text );
        } else {
          stateString = StatusLabel.Text;
        }
        if( OptionsHeaderLabel.Visible ) {
          return String.Format( CultureInfo.CurrentUICulture, Strings.ModuleLabelToolTipWithOption, mModuleLongName, stateString, OptionsToolTip.GetToolTip( OptionsLabel ) );
        } else {
          return String.Format( CultureInfo.CurrentUICulture, Strings.ModuleLabelToolTipStateOnly, mModuleLongName, stateString );
        }
      } else {
        if( OptionsHeaderLabel.Visible ) {
          return String.Format( CultureInfo.CurrentUICulture, Strings.ModuleLabelToolTipOptionOnly, mModuleLongName, OptionsToolTip.GetToolTip( OptionsLabel ) );
        } else {
          return String.Format( CultureInfo.CurrentUICulture, Strings.ModuleLabelToolTipHeaderOnly, mModuleLongName );
        }
      }
    }

    /// <summary>
    /// Only a timer stopped by a hidden tick is resumed here, after one immediate state update, and
    /// only if an interval is set.
    /// </summary>
    private void ModuleLabel_VisibleChanged( object sender, EventArgs e ) {
      if( Visible ) {
        if( mTimerSuspended ) {
          ShowCurrentDeviceState();
          mTimerSuspended = false;
          UpdateModuleStateTimer.Enabled = ( 0 != mEventTimerInterval );
        }
      }
    }
    
    /// <summary>
    /// Before italics are applied, the normal font is kept in the label's Tag so it can be
    /// restored. Tag must not be used for anything else on these labels. Applying offline twice
    /// stores the italic font, so SetOfflineMode( bool ) applies it only once.
    /// </summary>
    public void SetOfflineMode( Control parentControl, bool offline ) {
      // The null check guards the recursive calls on children.
      if( null == parentControl ) return; // don't throw the exception, recursion
      if( offline ){
        Label label = parentControl as Label;
        if( null != label ) {
          label.Tag = label.Font;
          label.Font = new Font( label.Font, FontStyle.Italic );
        }
        foreach( Control child in parentControl.Controls ) {
          SetOfflineMode( child, offline );
          label = child as Label;
          if( null != label ) {
            label.Tag = label.Font;
            label.Font = new Font( label.Font, FontStyle.Italic );
          }
        }
      } else {
        Label label = parentControl as Label;
        if( null != label ) {
          if( null != label.Tag ) {
            label.Font = label.Tag as Font;
          } else { // no other chance
            label.Font = new Font( label.Font, label.Font.Style | FontStyle.Regular );
          }
        }
        foreach( Control child in parentControl.Controls ) {
          SetOfflineMode( child, offline );
          label = child as Label;
          if( null != label ) {
            if( null != label.Tag ) {
              label.Font = label.Tag as Font;
            } else {
              label.Font = new Font( label.Font, label.Font.Style | FontStyle.Regular );
            }
          }
        }
      }
    }

    /// <summary>
    /// Applies the italic switch to each of the state and identity value labels; the header labels
    /// keep their font.
    /// </summary>
    public void SetOfflineMode( bool offline ) {
      if( offline && mOfflineMode ) return;
      SetOfflineMode( StatusLabel, offline );
      SetOfflineMode( EMFLabel, offline );
      SetOfflineMode( OrigTypeLabel, offline );
      SetOfflineMode( SerialNumberLabel, offline );
      SetOfflineMode( FirmwareLabel, offline );
      SetOfflineMode( SubTypeLabel, offline );
      SetOfflineMode( OptionsLabel, offline );
      mOfflineMode = offline;
    }

    /// <summary>
    /// Analysis or Test count as occupied without asking the device. Otherwise AOCP? must be
    /// accepted with a reply other than 0, and then OCPY? must be accepted with reply 0 for the
    /// result to be true. Any failed or refused command gives false.
    /// </summary>
    public bool GetDeviceOccupiedByAnotherController() {
      if( ( ModuleLabelDeviceState.Analysis == mModuleLabelDeviceState ) ||
          ( ModuleLabelDeviceState.Test == mModuleLabelDeviceState ) ){
        return true;
      }
      if( null == mModule ) return false;
      LCReplyData lrd = null;
      if( null != mInstrument ){
            try
            {
                lrd = mInstrument.SendCommand(mModule, "AOCP?");
            }
            catch{
                lrd = null;
            }
      } else {
        if( null != mDeviceDriver ){
            try
            {
          lrd = mDeviceDriver.Send(mModule, "AOCP?");
            }
            catch{
                lrd = null;
            }
        }
      }
      if( null != lrd ){
        if( lrd.IsAcceptedCommand ){
          if( "0" != lrd.Reply ){
            if( null != mInstrument ){
                try
                {
                    lrd = mInstrument.SendCommand(mModule, "OCPY?");
                }
                catch{
                    lrd = null;
                }
            } else {
              if( null != mDeviceDriver ){
                try{
                  lrd = mDeviceDriver.Send(mModule, "OCPY?");
                } catch{
                lrd = null;
                }
              }
            }
            if( null != lrd ){
              if( lrd.IsAcceptedCommand ){
                return "0" == lrd.Reply;
              }
            }
          }
        }
      }
      return false;
    }

    #region designer

    /// <summary>
    /// Owns the image lists, timer and tooltip so that Dispose releases them.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    protected internal Panel Column1;
    protected internal Panel Column2;
    protected internal Panel DeviceLabelPanel;
    protected internal Panel panel5;
    protected internal Label label6;
    protected internal Label FirmwareLabel;
    protected internal Panel panel2;
    protected internal Label label2;
    protected internal Label SerialNumberLabel;
    protected internal GroupBox groupBox1;
    protected internal Panel panel3;
    protected internal Label TypeLabel;
    protected internal Label TypeNameLabel;
    protected internal Panel Column3;
    protected internal Panel panel4;
    protected internal Panel DeviceStatePanel;
    protected internal PictureBox pictureBox1;
    protected internal Label OrigTypeLabel;
    /// <summary>
    /// Keys Blue, Fuchsia, Red, Yellow, Gray and Lime are looked up by ShowCurrentDeviceState.
    /// </summary>
    protected internal ImageList StateImages;
    protected internal Panel panel1;
    protected internal Label OptionsHeaderLabel;
    protected internal Label OptionsLabel;
    protected internal Panel Column3BorderLine;
    protected internal Panel Column2BorderLine;
    /// <summary>
    /// Default source for emfStateImages; its EMF_ keys are the ones SetEMFStateInternal looks up.
    /// </summary>
    private ImageList EmfImages;
    private Panel EMFPanel;
    protected internal Label EMFHeaderLabel;
    protected internal PictureBox EMFPictureBox;
    protected internal Label EMFLabel;
    private Panel StatusPanel;
    protected internal Label StatusLabel;
    protected internal PictureBox InstStatPicture;
    protected internal Label StatusHeaderLabel;
    /// <summary>
    /// Starts with a 400 ms interval and disabled; EventTimerInterval and SetDeviceDriver decide
    /// when it runs.
    /// </summary>
    private System.Windows.Forms.Timer UpdateModuleStateTimer;
    /// <summary>
    /// Holds the full options list, one per line, which GetToolTipText reads back.
    /// </summary>
    private ToolTip OptionsToolTip;
    protected internal Panel panel6;
    protected internal Label SubTypeLabel;
    protected internal Label label3;
    /// <summary>
    /// Overlay icon on the module picture, shown by the occupied check.
    /// </summary>
    private PictureBox pictureBox2;

    /// <summary>
    /// Creates the nested panels and labels, applies sizes and texts from the resources, names the
    /// image list keys and wires the visibility, background and resize handlers that drive the
    /// refresh logic above.
    /// </summary>
    private void InitializeComponent(){
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ModuleLabel ) );
      Column1 = new Panel();
      pictureBox1 = new PictureBox();
      Column2 = new Panel();
      DeviceLabelPanel = new Panel();
      panel1 = new Panel();
      OptionsLabel = new Label();
      OptionsHeaderLabel = new Label();
      panel6 = new Panel();
      label3 = new Label();
      SubTypeLabel = new Label();
      panel5 = new Panel();
      label6 = new Label();
      FirmwareLabel = new Label();
      panel2 = new Panel();
      label2 = new Label();
      SerialNumberLabel = new Label();
      groupBox1 = new GroupBox();
      panel3 = new Panel();
      TypeNameLabel = new Label();
      TypeLabel = new Label();
      Column3 = new Panel();
      panel4 = new Panel();
      DeviceStatePanel = new Panel();
      OrigTypeLabel = new Label();
      EMFPanel = new Panel();
      EMFLabel = new Label();
      EMFPictureBox = new PictureBox();
      EMFHeaderLabel = new Label();
      StatusPanel = new Panel();
      StatusLabel = new Label();
      InstStatPicture = new PictureBox();
      StatusHeaderLabel = new Label();
      StateImages = new ImageList( components );
      Column3BorderLine = new Panel();
      Column2BorderLine = new Panel();
      EmfImages = new ImageList( components );
      UpdateModuleStateTimer = new System.Windows.Forms.Timer( components );
      OptionsToolTip = new ToolTip( components );
      pictureBox2 = new PictureBox();
      Column1.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)pictureBox1 ).BeginInit();
      Column2.SuspendLayout();
      DeviceLabelPanel.SuspendLayout();
      panel1.SuspendLayout();
      panel6.SuspendLayout();
      panel5.SuspendLayout();
      panel2.SuspendLayout();
      panel3.SuspendLayout();
      Column3.SuspendLayout();
      panel4.SuspendLayout();
      DeviceStatePanel.SuspendLayout();
      EMFPanel.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)EMFPictureBox ).BeginInit();
      StatusPanel.SuspendLayout();
      ( (System.ComponentModel.ISupportInitialize)InstStatPicture ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)pictureBox2 ).BeginInit();
      SuspendLayout();
      // Column1
      Column1.BackColor = Color.White;
      Column1.Controls.Add( pictureBox2 );
      Column1.Controls.Add( pictureBox1 );
      resources.ApplyResources( Column1, "Column1" );
      Column1.Name = "Column1";
      // pictureBox1
      pictureBox1.BackColor = Color.Transparent;
      resources.ApplyResources( pictureBox1, "pictureBox1" );
      pictureBox1.Name = "pictureBox1";
      pictureBox1.TabStop = false;
      // Column2
      Column2.BackColor = Color.White;
      Column2.Controls.Add( DeviceLabelPanel );
      resources.ApplyResources( Column2, "Column2" );
      Column2.Name = "Column2";
      // DeviceLabelPanel
      DeviceLabelPanel.BackColor = Color.WhiteSmoke;
      DeviceLabelPanel.Controls.Add( panel1 );
      DeviceLabelPanel.Controls.Add( panel6 );
      DeviceLabelPanel.Controls.Add( panel5 );
      DeviceLabelPanel.Controls.Add( panel2 );
      DeviceLabelPanel.Controls.Add( groupBox1 );
      DeviceLabelPanel.Controls.Add( panel3 );
      resources.ApplyResources( DeviceLabelPanel, "DeviceLabelPanel" );
      DeviceLabelPanel.Name = "DeviceLabelPanel";
      // panel1
      panel1.Controls.Add( OptionsLabel );
      panel1.Controls.Add( OptionsHeaderLabel );
      resources.ApplyResources( panel1, "panel1" );
      panel1.Name = "panel1";
      // OptionsLabel
      OptionsLabel.AutoEllipsis = true;
      resources.ApplyResources( OptionsLabel, "OptionsLabel" );
      OptionsLabel.Name = "OptionsLabel";
      OptionsLabel.UseMnemonic = false;
      // OptionsHeaderLabel
      resources.ApplyResources( OptionsHeaderLabel, "OptionsHeaderLabel" );
      OptionsHeaderLabel.Name = "OptionsHeaderLabel";
      // panel6
      panel6.Controls.Add( label3 );
      panel6.Controls.Add( SubTypeLabel );
      resources.ApplyResources( panel6, "panel6" );
      panel6.Name = "panel6";
      // label3
      label3.AutoEllipsis = true;
      resources.ApplyResources( label3, "label3" );
      label3.Name = "label3";
      // SubTypeLabel
      resources.ApplyResources( SubTypeLabel, "SubTypeLabel" );
      SubTypeLabel.MinimumSize = new Size( 46, 0 );
      SubTypeLabel.Name = "SubTypeLabel";
      // panel5
      panel5.Controls.Add( label6 );
      panel5.Controls.Add( FirmwareLabel );
      resources.ApplyResources( panel5, "panel5" );
      panel5.Name = "panel5";
      // label6
      label6.AutoEllipsis = true;
      resources.ApplyResources( label6, "label6" );
      label6.Name = "label6";
      // FirmwareLabel
      resources.ApplyResources( FirmwareLabel, "FirmwareLabel" );
      FirmwareLabel.Name = "FirmwareLabel";
      // panel2
      panel2.Controls.Add( label2 );
      panel2.Controls.Add( SerialNumberLabel );
      resources.ApplyResources( panel2, "panel2" );
      panel2.Name = "panel2";
      // label2
      label2.AutoEllipsis = true;
      resources.ApplyResources( label2, "label2" );
      label2.Name = "label2";
      // SerialNumberLabel
      resources.ApplyResources( SerialNumberLabel, "SerialNumberLabel" );
      SerialNumberLabel.Name = "SerialNumberLabel";
      // groupBox1
      groupBox1.BackColor = Color.Black;
      resources.ApplyResources( groupBox1, "groupBox1" );
      groupBox1.Name = "groupBox1";
      groupBox1.TabStop = false;
      // panel3
      panel3.Controls.Add( TypeNameLabel );
      panel3.Controls.Add( TypeLabel );
      resources.ApplyResources( panel3, "panel3" );
      panel3.Name = "panel3";
      // TypeNameLabel
      TypeNameLabel.BackColor = Color.Transparent;
      resources.ApplyResources( TypeNameLabel, "TypeNameLabel" );
      TypeNameLabel.Name = "TypeNameLabel";
      // TypeLabel
      TypeLabel.BackColor = Color.Transparent;
      resources.ApplyResources( TypeLabel, "TypeLabel" );
      TypeLabel.Name = "TypeLabel";
      // Column3
      Column3.BackColor = Color.Transparent;
      Column3.Controls.Add( panel4 );
      resources.ApplyResources( Column3, "Column3" );
      Column3.Name = "Column3";
      // panel4
      panel4.Controls.Add( DeviceStatePanel );
      resources.ApplyResources( panel4, "panel4" );
      panel4.Name = "panel4";
      // DeviceStatePanel
      resources.ApplyResources( DeviceStatePanel, "DeviceStatePanel" );
      DeviceStatePanel.BackColor = Color.White;
      DeviceStatePanel.Controls.Add( OrigTypeLabel );
      DeviceStatePanel.Controls.Add( EMFPanel );
      DeviceStatePanel.Controls.Add( StatusPanel );
      DeviceStatePanel.Name = "DeviceStatePanel";
      // OrigTypeLabel
      OrigTypeLabel.BackColor = Color.Transparent;
      resources.ApplyResources( OrigTypeLabel, "OrigTypeLabel" );
      OrigTypeLabel.ForeColor = Color.DarkSlateGray;
      OrigTypeLabel.Name = "OrigTypeLabel";
      // EMFPanel
      EMFPanel.Controls.Add( EMFLabel );
      EMFPanel.Controls.Add( EMFPictureBox );
      EMFPanel.Controls.Add( EMFHeaderLabel );
      resources.ApplyResources( EMFPanel, "EMFPanel" );
      EMFPanel.Name = "EMFPanel";
      // EMFLabel
      EMFLabel.BackColor = Color.Transparent;
      resources.ApplyResources( EMFLabel, "EMFLabel" );
      EMFLabel.ForeColor = Color.DarkSlateGray;
      EMFLabel.Name = "EMFLabel";
      // EMFPictureBox
      EMFPictureBox.BackColor = Color.Transparent;
      resources.ApplyResources( EMFPictureBox, "EMFPictureBox" );
      EMFPictureBox.Name = "EMFPictureBox";
      EMFPictureBox.TabStop = false;
      // EMFHeaderLabel
      EMFHeaderLabel.BackColor = Color.Transparent;
      resources.ApplyResources( EMFHeaderLabel, "EMFHeaderLabel" );
      EMFHeaderLabel.ForeColor = Color.DarkSlateGray;
      EMFHeaderLabel.Name = "EMFHeaderLabel";
      // StatusPanel
      StatusPanel.Controls.Add( StatusLabel );
      StatusPanel.Controls.Add( InstStatPicture );
      StatusPanel.Controls.Add( StatusHeaderLabel );
      resources.ApplyResources( StatusPanel, "StatusPanel" );
      StatusPanel.Name = "StatusPanel";
      // StatusLabel
      StatusLabel.AutoEllipsis = true;
      StatusLabel.BackColor = Color.Transparent;
      resources.ApplyResources( StatusLabel, "StatusLabel" );
      StatusLabel.ForeColor = Color.DarkSlateGray;
      StatusLabel.Name = "StatusLabel";
      // InstStatPicture
      InstStatPicture.BackColor = Color.Transparent;
      resources.ApplyResources( InstStatPicture, "InstStatPicture" );
      InstStatPicture.Name = "InstStatPicture";
      InstStatPicture.TabStop = false;
      // StatusHeaderLabel
      StatusHeaderLabel.AutoEllipsis = true;
      StatusHeaderLabel.BackColor = Color.Transparent;
      resources.ApplyResources( StatusHeaderLabel, "StatusHeaderLabel" );
      StatusHeaderLabel.ForeColor = Color.DarkSlateGray;
      StatusHeaderLabel.Name = "StatusHeaderLabel";
      // StateImages
      StateImages.ImageStream = (ImageListStreamer)resources.GetObject( "StateImages.ImageStream" );
      StateImages.TransparentColor = Color.Teal;
      StateImages.Images.SetKeyName( 0, "Blue" );
      StateImages.Images.SetKeyName( 1, "Fuchsia" );
      StateImages.Images.SetKeyName( 2, "Red" );
      StateImages.Images.SetKeyName( 3, "Yellow" );
      StateImages.Images.SetKeyName( 4, "Gray" );
      StateImages.Images.SetKeyName( 5, "Lime" );
      // Column3BorderLine
      Column3BorderLine.BackColor = Color.Black;
      resources.ApplyResources( Column3BorderLine, "Column3BorderLine" );
      Column3BorderLine.Name = "Column3BorderLine";
      // Column2BorderLine
      Column2BorderLine.BackColor = Color.Black;
      resources.ApplyResources( Column2BorderLine, "Column2BorderLine" );
      Column2BorderLine.Name = "Column2BorderLine";
      // EmfImages
      EmfImages.ImageStream = (ImageListStreamer)resources.GetObject( "EmfImages.ImageStream" );
      EmfImages.TransparentColor = Color.Fuchsia;
      EmfImages.Images.SetKeyName( 0, "Progress" );
      EmfImages.Images.SetKeyName( 1, "EMF_OK" );
      EmfImages.Images.SetKeyName( 2, "EMF_Unknown" );
      EmfImages.Images.SetKeyName( 3, "EMF_Critical" );
      EmfImages.Images.SetKeyName( 4, "EMF_Warning" );
      EmfImages.Images.SetKeyName( 5, "EMF_NotUsed" );
      // UpdateModuleStateTimer
      UpdateModuleStateTimer.Interval = 400;
      UpdateModuleStateTimer.Tick += new EventHandler( UpdateModuleStateTimer_Tick );
      // pictureBox2
      pictureBox2.BackColor = Color.Transparent;
      resources.ApplyResources( pictureBox2, "pictureBox2" );
      pictureBox2.Name = "pictureBox2";
      pictureBox2.TabStop = false;
      // ModuleLabel
      resources.ApplyResources( this, "$this" );
      AutoScaleMode = AutoScaleMode.Font;
      BackColor = Color.White;
      Controls.Add( Column3 );
      Controls.Add( Column3BorderLine );
      Controls.Add( Column2 );
      Controls.Add( Column2BorderLine );
      Controls.Add( Column1 );
      Name = "ModuleLabel";
      VisibleChanged += new EventHandler( ModuleLabel_VisibleChanged );
      BackColorChanged += new EventHandler( ModuleLabel_BackColorChanged );
      Resize += new EventHandler( ModuleLabel_Resize );
      Column1.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)pictureBox1 ).EndInit();
      Column2.ResumeLayout( false );
      DeviceLabelPanel.ResumeLayout( false );
      panel1.ResumeLayout( false );
      panel6.ResumeLayout( false );
      panel6.PerformLayout();
      panel5.ResumeLayout( false );
      panel5.PerformLayout();
      panel2.ResumeLayout( false );
      panel2.PerformLayout();
      panel3.ResumeLayout( false );
      Column3.ResumeLayout( false );
      panel4.ResumeLayout( false );
      panel4.PerformLayout();
      DeviceStatePanel.ResumeLayout( false );
      EMFPanel.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)EMFPictureBox ).EndInit();
      StatusPanel.ResumeLayout( false );
      ( (System.ComponentModel.ISupportInitialize)InstStatPicture ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)pictureBox2 ).EndInit();
      ResumeLayout( false );
    }

    #endregion

  }
}
