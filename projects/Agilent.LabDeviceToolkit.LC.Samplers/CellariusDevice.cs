/*
 * Controls a sampler and fraction-collector module through the base device class, sending text
 * commands with SendCommandSynchronously or InternalSendCommand and turning the replies into typed
 * results. The bed layout is read from the instrument and cached in bedConfiguration.
 * GetBedConfiguration first tries the key/value BED_LOCATIONS2 listing and falls back to the
 * comma-separated BED_LOCATIONS listing only when that returns null; most tray and location
 * queries combine this cache with container data from CellariusOdfDataCache. Arm moves record an
 * expected pusher state before sending, and DeviceDriver_DataReceived reconciles it with the faked
 * pusher state as events 37600, 37601 and 37602 arrive; bed-change events clear the cache. Results
 * are reported through DeviceError and DeviceCommandSucceeded, posted to the
 * SynchronizationContext captured in the constructor, so a device created on a thread without a
 * context raises neither event.
 */
using System;
using System.Globalization;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
  public class CellariusDevice : AfracoDevice
  {
    #region Nested types
    public enum ModuleKind
    {
      Unknown = 0,
      FractionCollector = 1,
      Sampler = 2,
      Combined = 3,
    }

    /// <summary>
    /// Left starts at 1 so each value equals a tray key of the bed configuration;
    /// TrayConfiguration.TrayNumber and FindBedLocations cast between the two, e.g. Middle = 2
    /// selects tray 2.
    /// </summary>
    public enum TrayPositionType
    {
      Left = 1,
      Middle,
      Right,
      Unknown = 99,
    };

    /// <summary>
    /// These values are not the location codes of the ROBOT:POS? reply. GetArmLocation maps reply
    /// prefixes such as "4,1" onto them by switch, e.g. to Draw = 42, and ConvertToUserName maps
    /// them to localized text.
    /// </summary>
    public enum ArmLocationType
    {
      Home = 0,
      Park = 1,
      Bed = 12,
      DelaySensor = 22,
      NeedleWash = 31,
      Draw = 42,

      Unknown = 99,
    }

    public enum Tool
    {
      Needle = 1,
      FCValve = 2,
      Unknown = 3,
    }

    /// <summary>
    /// Waste and Needle are sent as their numbers by SwitchFCValve and match the 0/1 reply of
    /// ACT:AFC:VALVE?; Unknown only appears as a result.
    /// </summary>
    public enum FCValveSwitchPositionType
    {
        Waste = 0,
        Needle = 1,
        Unknown = 99,
    }

    /// <summary>
    /// The values are event code numbers. IsPusherAdapterEvent tests an event code against the
    /// names of this enum, and IsPusherState looks for a state machine entry with the same code.
    /// </summary>
    public enum PusherAdapterStates : int
    {
      NoPusher = 37712,
      ShortPusher = 37713,
      LongPusher = 37714,
      NeedleAdapter = 37715,
      Unknown = 37716
    }

    /// <summary>
    /// GetCurrentPusherType casts the numeric reply of ACT:AFC:PUSHER? straight to this type. The
    /// by-reply values 98 and 99 are set as expected states before arm moves and copied into
    /// fakedPusherState by the event handler.
    /// </summary>
    public enum PusherType
    {
      Undefined = -1,
      NoPusher = 0,
      LongPusher = 1,
      ShortPusher = 2,
      NeedleAdapter = 3,
      PusherAdapterByLCReply = 98,
      NoPusherByLCReply = 99,
    }

    /// <summary>
    /// Two-level map tray -&gt; rack -&gt; BedLocation filled by the bed-listing parsers; the
    /// Highest values are running maxima of the parsed tray and rack numbers and stay 0 when
    /// nothing was parsed.
    /// </summary>
    public class BedConfiguration
    {
      public int HighestTrayNumber { get; internal set; }

      public int HighestRackNumber { get; internal set; }

      /// <summary>
      /// Recomputed on every read by walking all locations.
      /// </summary>
      public int NumberOfLocationsWithPlateNameData { get { return GetNumberOfLocationsWithPlateNameData(); } }

      public Dictionary<int, Dictionary<int, BedLocation>> ConfigurationData { get; private set; }

      public BedConfiguration()
      {
        ConfigurationData = new Dictionary<int, Dictionary<int, BedLocation>>();

        HighestTrayNumber = 0;
        HighestRackNumber = 0;
      }

      public int GetNumberOfLocationsWithPlateNameData()
      {
        int number = 0;
        List<BedLocation> locations = GetBedLocations();
        foreach (BedLocation location in locations)
        {
          // Counts only associated locations with a non-empty shadow key; the row parser leaves
          // the shadow key null when a record has no NameKeyPlateActual field.
          if (location.IsAssociated && !string.IsNullOrEmpty(location.PlateNameKeyShadowCopy))
            ++number;
        }
        return number;
      }

      /// <summary>
      /// Flattens the map in dictionary enumeration order, which the Dictionary type does not
      /// promise to follow tray or rack number.
      /// </summary>
      public List<BedLocation> GetBedLocations()
      {
        List<BedLocation> locations = new List<BedLocation>();
        Dictionary<int, Dictionary<int, BedLocation>> configurationData = ConfigurationData;
        foreach (int key1 in ConfigurationData.Keys)
        {
          foreach (int key2 in configurationData[key1].Keys)
            locations.Add(configurationData[key1][key2]);
        }
        return locations;
      }
    }

    public class BedLocation
    {
      #region Nested types
      public enum LoadingLocationType
      {
        BuiltIn = 0,
        Plate = 1,
        Unknown = 99,
      }

      public enum PlateRotationType
      {
        Degree90 = 2,
        Degree270 = 4,
        Unknown = 99,
      }

      /// <summary>
      /// Field positions in one comma-separated BED_LOCATIONS record. Tray is field 0 and
      /// LocationIndexBackRefToPayLoad field 13, so a full record has 14 fields; the parser
      /// requires more than 10 and bounds-checks fields 11 to 13.
      /// </summary>
      public enum BedLocationIndex
      {
        Tray,
        Rack,
        IsAssociated,
        PayLoadContainerNameKey,
        DatabaseName,
        ContainerNameKey,
        NiceName,
        SerialNumber,
        IsLoadingLocation,
        NameKeyPlateController,
        Rotation,
        NameKeyPlateActual,
        IsWellplateMismatch,
        LocationIndexBackRefToPayLoad,
      }
      #endregion  // Nested types

      public int Tray { get; internal set; }

      public int Rack { get; internal set; }

      public bool IsAssociated { get; internal set; }

      /// <summary>
      /// Set only by the row parser, from the numeric PayLoadContainerNameKey field; the key/value
      /// parser leaves it 0.
      /// </summary>
      public int TrayType { get; internal set; }

      public string NameKey { get; internal set; }

      public string NiceName { get; internal set; }

      public string UserName { get; internal set; }

      public string Serial { get; internal set; }

      /// <summary>
      /// BuiltIn locations are looked up by NameKey in FindContainerData, Plate locations by their
      /// plate keys.
      /// </summary>
      public LoadingLocationType LoadingLocation { get; internal set; }

      /// <summary>
      /// Takes priority over PlateNameKeyShadowCopy in FindContainerData unless it is null or
      /// empty.
      /// </summary>
      public string PlateNameKeyFromController { get; internal set; }

      public PlateRotationType PlateRotation { get; internal set; }

      public string PlateNameKeyShadowCopy { get; internal set; }

      public bool IsPlateNameMismatch { get; internal set; }

      /// <summary>
      /// -1 when the record has no usable back-reference.
      /// </summary>
      public int OdfLocationIndex { get; internal set; }

      public bool IsSBSPlateLocation { get { return LoadingLocation == LoadingLocationType.Plate; } }

      public BedLocation()
      {
      }
    }

    public class UnitConfiguration
    {
      public int HighestTrayNumber { get; internal set; }

      public int HighestRackNumber { get; internal set; }

      public int NumberOfAssociatedUnits { get { return GetNumberOfAssociatedUnits(); } }

      public Dictionary<int, Dictionary<int, UnitLocation>> ConfigurationData { get; private set; }

      public UnitConfiguration()
      {
        ConfigurationData = new Dictionary<int, Dictionary<int, UnitLocation>>();

        HighestTrayNumber = 0;
        HighestRackNumber = 0;
      }

      /// <summary>
      /// Counts units rather than locations: an associated location holding three entries in Units
      /// adds 3.
      /// </summary>
      public int GetNumberOfAssociatedUnits()
      {
        int count = 0;
        foreach (int tray in ConfigurationData.Keys)
        {
          foreach (int rack in ConfigurationData[tray].Keys)
          {
            UnitLocation location = ConfigurationData[tray][rack];
            if (location.IsAssociated)
              count += location.Units.Count;
          }
        }
        return count;
      }
    }

    public class UnitLocation
    {
      public UnitLocation()
      {
        Units = new Dictionary<int, UnitType>();

        RecordData = string.Empty;
      }

      public int Tray  { get; internal set; }

      public int Rack { get; internal set; }

      public Dictionary<int, UnitType> Units { get; private set; }

      public bool IsAssociated { get; internal set; }

      internal string RecordData { get; set; }

      public string GetLocationUserName()
      {
        return GetLocationUserName(false);
      }

      public string GetLocationUserName(bool useClassicStyle)
      {
        // Numbers positions tray by tray with three racks each: tray 2, rack 3 gives (2 - 1) * 3 +
        // 3 = 6, so the classic style yields "P6".
        int position = (Tray - 1) * BedNumberOfRacks + Rack;
        if (useClassicStyle)
          return string.Format(CultureInfo.InvariantCulture, "P{0}", position);

        // Default style is "D" plus the tray number plus a rack letter: rack 1 gives F, 2 gives M,
        // 3 gives B, and any other rack keeps the default B, so tray 2, rack 1 gives "D2F".
        int drawerNumber = Tray;
        char rack = 'B';
        switch (Rack)
        {
          case 1:
            rack = 'F';
            break;

          case 2:
            rack = 'M';
            break;

          case 3:
            rack = 'B';
            break;
        }

        return string.Format(CultureInfo.InvariantCulture, "D{0}{1}", drawerNumber, rack);
      }

      public override string ToString()
      {
        return GetLocationUserName();
      }
    }

    public class UnitType
    {
      #region Nested types
      public enum LoadingLocationType
      {
        BuiltIn = 0,
        Plate = 1,
        Unknown = 99,
      }

      public enum PlateRotationType
      {
        Degree90 = 2,
        Degree270 = 4,
        Unknown = 99,
      }

      public enum UnitGridType
      {
        Well = 1,
        Vial = 2,
        Tube = 3,
        Unknown = 99,
      }
      #endregion  // Nested types

      public int Tray { get; internal set; }

      public int Rack { get; internal set; }

      public int UnitNumber { get; internal set; }

      public int RowStart { get; internal set; }

      public int RowEnd { get; internal set; }

      public int ColumnStart { get; internal set; }

      public int ColumnEnd { get; internal set; }

      public int Volume { get; internal set; }

      public UnitGridType GridType { get; internal set; }

      public UnitType()
      {
      }
    }

    /// <summary>
    /// Built by GetDrawerStates from pairs of reply flags, with drawers numbered from 1.
    /// </summary>
    public class DrawerState
    {
      public int DrawerNumber { get; set; }

      public bool IsPresent { get; set; }

      public bool IsLocked { get; set; }


      public DrawerState(int drawerNumber, bool isPresent, bool IsLocked)
      {
        this.DrawerNumber = drawerNumber;
        this.IsPresent = isPresent;
        this.IsLocked = IsLocked;
      }
    }

    public class TrayConfiguration
    {
      public int TrayType { get; set; }

      public TrayPositionType Position { get; set; }

      public string Name { get; set; }

      /// <summary>
      /// The position value doubles as the tray number, e.g. Right gives 3.
      /// </summary>
      public int TrayNumber { get { return (int)Position; } }

      /// <summary>
      /// A tray type of 0 means no tray; GetTrayConfiguration sets the type from the container's
      /// internal id.
      /// </summary>
      public bool IsPresent { get { return this.TrayType != 0; } }

      public TrayConfiguration(int trayType, TrayPositionType position)
      {
        this.TrayType = trayType;
        this.Position = position;
      }

      public TrayConfiguration(int trayType, TrayPositionType position, string name)
      {
        this.TrayType = trayType;
        this.Position = position;
        this.Name = name;
      }
    }
    #endregion  // Nested types

    #region Members
    /// <summary>
    /// Fixed bed geometry; BedNumberOfRacks is the stride in UnitLocation's classic P numbering.
    /// </summary>
    private const int BedNumberOfTrays = 3;
    private const int BedNumberOfRacks = 3;

    /// <summary>
    /// Holds the BedConfiguration table created by CreateDataTables and read by
    /// QueryBedConfiguration.
    /// </summary>
    private DataSet configurationDataSet;
    private CellariusODFObjects odfObjects;
    /// <summary>
    /// Cached bed layout. Null means not yet loaded or cleared by a bed-change event, and the next
    /// GetBedConfiguration call then reloads it.
    /// </summary>
    private BedConfiguration bedConfiguration;
    /// <summary>
    /// Held during the row-based reload and during the clearing done in DeviceDriver_DataReceived.
    /// </summary>
    private object bedConfigurationLock;
    private ModuleKind kind;
    /// <summary>
    /// Last pusher type read from the device, refreshed on pusher adapter events.
    /// </summary>
    private PusherType pusherState;
    /// <summary>
    /// Pusher state inferred from commands and events; InstallOrRemovePusherAdapter uses it to skip
    /// work that already matches the request.
    /// </summary>
    private PusherType fakedPusherState;
    /// <summary>
    /// Set by an arm move just before sending and consumed by the next 37600, 37601 or 37602 event.
    /// </summary>
    private PusherType expectedPusherState;

    private bool isInServiceMode;

    protected System.Threading.SynchronizationContext synchronizationContext;
    #endregion  // Members

    #region Events
    public event EventHandler<DeviceEventEventArgs> DeviceError;
    public event EventHandler<DeviceEventEventArgs> DeviceCommandSucceeded;
    #endregion  // Events

    #region Construction
    public CellariusDevice(IxteVexDevDrv deviceDriver, LC1100Module module)
      : base(deviceDriver, module)
    {
      // Captured so event callbacks run on the creating thread's context; on a thread without a
      // context it is null and the Raise methods post nothing.
      this.synchronizationContext = System.Threading.SynchronizationContext.Current;
      this.bedConfigurationLock = new object();
      base.DeviceDriver = deviceDriver;
      base.Module = module;
      this.isInServiceMode = false;
      odfObjects = null;
      kind = ModuleKind.Unknown;

      // Must run before GetContainerNameKey, which reads the BedConfiguration table.
      CreateDataTables();

      fakedPusherState = PusherType.Undefined;
      // Queries ACT:AFC:PUSHER? while constructing, so building the object already talks to the
      // instrument; a failed query gives Undefined.
      pusherState = GetCurrentPusherType();
      expectedPusherState = PusherType.Undefined;

      var icl = new InstrumentControl.ICL_Instrument(deviceDriver);
      // Register events
      base.DeviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(DeviceDriver_DataReceived);
    }
    #endregion  // Construction

    #region Properties
    public PusherType FakedPusherState { get { return fakedPusherState; } }
    public PusherType PusherState { get { return pusherState; } }
    #endregion  // Properties

    #region Static methods
    /// <summary>
    /// Unanchored search, so any module type string containing 1364 followed by E or F, or
    /// containing 5664B, matches.
    /// </summary>
    public static bool IsMatch(string moduleType)
    {
      Regex rx = new Regex(@"1364[EF]|5664B");
      return rx.IsMatch(moduleType);
    }

    /// <summary>
    /// Unknown and any unnamed value fall back to the enum's ToString text.
    /// </summary>
    public static string ConvertToUserName(TrayPositionType trayPosition)
    {
      switch (trayPosition)
      {
        case TrayPositionType.Left:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.TrayPositionLeft;

        case TrayPositionType.Middle:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.TrayPositionMiddle;

        case TrayPositionType.Right:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.TrayPositionRight;

        default:
          return trayPosition.ToString();
      }
    }

    /// <summary>
    /// Every named value has its own localized string, so only numbers outside the enum reach the
    /// final ToString, which then yields the number as text.
    /// </summary>
    public static string ConvertToUserName(ArmLocationType location)
    {
      switch (location)
      {
        case ArmLocationType.Home:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.HathiArmLocationHome;

        case ArmLocationType.Park:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.HathiArmLocationPark;

        case ArmLocationType.Draw:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.HathiArmLocationDraw;

        case ArmLocationType.NeedleWash:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.HathiArmLocationWash;

        case ArmLocationType.Bed:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.HathiArmLocationBed;

        case ArmLocationType.DelaySensor:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.ArmLocationDelaySensor;

        case ArmLocationType.Unknown:
          return Agilent.LabDeviceToolkit.LC.Samplers.Strings.HathiArmLocationUnknown;
      }

      return location.ToString();
    }

    /// <summary>
    /// Localized SBS plate type description; returns the input unchanged when there is no driver or
    /// the lookup gives an empty result.
    /// </summary>
    public string ConvertPlateTypeToUserName(string plateType)
    {
      if (DeviceDriver != null)
      {
        string name = DeviceDriver.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.SBSPlateType, plateType, string.Empty);
        if (!string.IsNullOrEmpty(name))
          return name;
      }
      return plateType;
    }
    #endregion // Static Methods

    #region Device properties
    public bool IsInServiceMode
    {
      get { return GetIsInServiceMode(); }
    }

    public bool IsDoorOpened
    {
      get { return GetIsDoorOpened(); }
    }

    public bool IsIndoorLightOn
    {
      get { return GetIsIndoorLightOn(); }
      set { SetIsIndoorLightOn(value); }
    }

    public bool IsAutomaticLightOnAllowed
    {
      get { return GetIsAutomaticLightOnAllowed(); }
    }
    #endregion  // Device properties

    /// <summary>
    /// A wrapper method for the Cellarius ODF data cache.
    /// </summary>
    internal CellariusODFObjects GetODFObjects()
    {
      // The held objects are reused only when they contain at least one container; an empty or
      // missing set is fetched again from the shared cache on every call.
      if ((this.odfObjects != null) && this.odfObjects.ContainerData != null && this.odfObjects.ContainerData.Count > 0)
        return this.odfObjects;

      this.odfObjects = CellariusOdfDataCache.Instance.GetODFObjects(base.DeviceDriver, base.Module);
      return this.odfObjects;
    }

    public CustomContainerData FindContainerDataByNameKey(string nameKey)
    {
      // Matches keys case-insensitively through ToLower on both sides and returns the first match
      // or null; a null nameKey throws inside the predicate once the list has entries.
      return CellariusOdfDataCache.Instance.GetContainerData(DeviceDriver, Module).Find(temp => temp.ObjectNameKey.ToLower() == nameKey.ToLower());
    }

    public CustomContainerData FindContainerData(BedLocation bedLocation)
    {
      if (bedLocation == null)
        return null;

      // Built-in locations use their own key; plate locations prefer the controller's plate key
      // and fall back to the shadow copy when it is empty, e.g. an empty controller key with
      // shadow copy "P1" searches for "P1".
      string nameKey = (bedLocation.LoadingLocation == BedLocation.LoadingLocationType.BuiltIn) ? bedLocation.NameKey :
        string.IsNullOrEmpty(bedLocation.PlateNameKeyFromController) ? bedLocation.PlateNameKeyShadowCopy : bedLocation.PlateNameKeyFromController;
      // Null becomes empty so the ToLower call in the predicate cannot throw; an empty key then
      // matches only containers whose key is empty.
      if (nameKey == null)
        nameKey = string.Empty;

      return CellariusOdfDataCache.Instance.GetContainerData(DeviceDriver, Module).Find(temp => temp.ObjectNameKey.ToLower() == nameKey.ToLower());
    }

    public List<OdfItem> GetPlateData()
    {
      var plates = new List<OdfItem>();

      // Any exception from the cache or from item access ends the scan and returns the plates
      // collected so far.
      try
      {
        var odfObjects = CellariusOdfDataCache.Instance.GetODFObjects(DeviceDriver, Module);
        var containerData = odfObjects.GetObjects();

        if (containerData != null)
        {
          foreach (var tableName in containerData.Keys)
          {
            foreach (var item in containerData[tableName])
            {
              // Items are kept only when their TYPENAME subitem is exactly "sbsplate", compared
              // case-sensitively; items without that subitem are skipped.
              if (item.SubItems.ContainsKey("TYPENAME"))
              {
                // Check only type name
                if (Convert.ToString(item.SubItems["TYPENAME"].Value) == "sbsplate")
                  plates.Add(item);
              }
            }
          }
        }
      }
      catch(Exception)
      {
      }
      return plates;
    }

    public List<TrayConfiguration> GetTrayConfiguration()
    {
      return GetTrayConfiguration(false);
    }

    public List<TrayConfiguration> GetTrayConfiguration(bool refreshCache)
    {
      List<TrayConfiguration> trayConfiguration = new List<TrayConfiguration>();
      Dictionary<int, List<BedLocation>> drawerLocations = GetTrayLocations(refreshCache);
      foreach (int trayNumber in drawerLocations.Keys)
      {
        foreach (BedLocation location in drawerLocations[trayNumber])
        {
          // Looks up the location's own NameKey, not its plate key. The first location of a tray
          // with a matching container decides that tray's entry, and the break skips the rest.
          CustomContainerData containerData = FindTrayContainerData(location);
          if (containerData != null)
          {
            // The container's internal id becomes TrayType and the tray key becomes the position,
            // e.g. key 2 gives Middle; Convert.ToInt32 throws if the id cannot be converted.
            trayConfiguration.Add(new TrayConfiguration(Convert.ToInt32(containerData.ObjectInternalId), (TrayPositionType)trayNumber, containerData.ObjectNameKey));
            break;
          }
        }
      }
      return trayConfiguration;
    }

    /// <summary>
    /// Groups associated locations by tray; unassociated ones are left out, so a tray with no
    /// associated location has no key at all.
    /// </summary>
    public Dictionary<int, List<BedLocation>> GetTrayLocations(bool refreshCache)
    {
      List<BedLocation> bedLocations = GetBedConfiguration(refreshCache).GetBedLocations();
      Dictionary<int, List<BedLocation>> trayLocations = new Dictionary<int, List<BedLocation>>();
      foreach (BedLocation location in bedLocations)
      {
        if (location.IsAssociated)
        {
          CustomContainerData containerData = FindContainerData(location);
          if (!trayLocations.ContainsKey(location.Tray))
            trayLocations.Add(location.Tray, new List<BedLocation>());
          trayLocations[location.Tray].Add(location);
        }
      }
      return trayLocations;
    }

    /// <summary>
    /// Builds the same grouping of associated locations by tray as GetTrayLocations.
    /// </summary>
    public Dictionary<int, List<BedLocation>> GetTrayLocationsInUse(bool refreshCache)
    {
      List<BedLocation> bedLocations = GetBedConfiguration(refreshCache).GetBedLocations();
      Dictionary<int, List<BedLocation>> trayLocations = new Dictionary<int, List<BedLocation>>();
      foreach (BedLocation location in bedLocations)
      {
        if (location.IsAssociated)
        {
          CustomContainerData containerData = FindContainerData(location);
          if (!trayLocations.ContainsKey(location.Tray))
            trayLocations.Add(location.Tray, new List<BedLocation>());
          trayLocations[location.Tray].Add(location);
        }
      }
      return trayLocations;
    }

    public List<TrayConfiguration> FindTrayByNameKey(string nameKey, bool refreshCache)
    {
      List<TrayConfiguration> result = new List<TrayConfiguration>();

      List<TrayConfiguration> trayConfiguration = GetTrayConfiguration(refreshCache);
      if (trayConfiguration != null)
      {
        foreach (TrayConfiguration configuation in trayConfiguration)
        {
          // Substring match ignoring case, so the key "vial" also matches a tray named "Vial54".
          if (configuation.Name.ToLower().Contains(nameKey.ToLower()))
            result.Add(configuation);
        }
      }

      return result;
    }

    public CustomContainerData FindTrayContainerData(BedLocation bedLocation)
    {
      if (bedLocation == null)
        return null;

      return FindTrayContainerData(bedLocation.NameKey);
    }

    public CustomContainerData FindTrayContainerData(string nameKey)
    {
      return FindContainerDataByNameKey(nameKey);
    }

    public List<BedLocation> FindBedLocations(TrayConfiguration tray, bool refreshCache)
    {
      Dictionary<int, List<BedLocation>> drawerLocations = GetTrayLocations(refreshCache);
      // Looks up the tray by the numeric position, e.g. Right reads tray 3; a tray without
      // associated locations yields a new empty list.
      if (drawerLocations.ContainsKey((int)tray.Position))
        return drawerLocations[(int)tray.Position];

      return new List<BedLocation>();
    }

    public List<BedLocation> FindSBSPlateBedLocations(TrayConfiguration tray)
    {
      // Uses the cached layout without refresh and keeps only locations whose LoadingLocation is
      // Plate.
      Dictionary<int, List<BedLocation>> drawerLocations = GetTrayLocations(false);
      List<BedLocation> plateBedLocations = new List<BedLocation>();
      if (drawerLocations.ContainsKey((int)tray.Position))
      {
        foreach (BedLocation bedLocation in drawerLocations[(int)tray.Position])
        {
          if (bedLocation.IsSBSPlateLocation)
            plateBedLocations.Add(bedLocation);
        }
      }
      return plateBedLocations;
    }

    public string GetTrayUserName(string trayNameKey)
    {
      if (string.IsNullOrEmpty(trayNameKey))
        return string.Empty;

      // Preference order: localized plate type name, then the container's tray description, then
      // the key itself.
      string name = GetLookupString(IxteVexDevDrv.LookupTypes.SBSPlateType, trayNameKey, string.Empty);
      if (!string.IsNullOrEmpty(name))
        return name;

      CustomContainerData containerData = FindContainerDataByNameKey(trayNameKey);
      // If nothing is found under the key, containerData is null and the key is returned.
      if(containerData != null && containerData.HasAfracoTrayData)
      {
        return containerData.AfracoTray.Description;
      }

      return trayNameKey;
    }

    public BedConfiguration GetBedConfiguration(bool refreshCache)
    {
      // Read into a local once, so clearing of the field between the check and the return cannot
      // hand back null.
      BedConfiguration cachedConfiguration = this.bedConfiguration;
      if (refreshCache == false && cachedConfiguration != null)
        return cachedConfiguration;

      // GetBedConfiguration2 returns the existing cache when there is one, so the cache is
      // dropped first when a refresh is asked for.
      if (refreshCache)
        this.bedConfiguration = null;
      // BED_LOCATIONS2 returns null when the field is already set, when the command is rejected
      // with code 501, or when a record cannot be read as a key/value object; only then does the
      // row-based BED_LOCATIONS listing below run.
      BedConfiguration configuration = GetBedConfiguration2();
      // Stored even when empty, e.g. after a rejected command with another code, so later calls
      // without refresh return that empty layout instead of asking again.
      this.bedConfiguration = configuration;
      if (configuration != null)
        return configuration;

      // Holding the lock keeps the bed-change handler from clearing the field while the row-based
      // layout is being filled.
      lock (this.bedConfigurationLock)
      {
        // A new object replaces the cache before parsing, so an exception part way leaves a partly
        // filled layout rather than the previous one.
        this.bedConfiguration = new BedConfiguration();

        try
        {
          LCReplyData replyData = base.SendCommandSynchronously("LIST \"BED_LOCATIONS\"");

          if (replyData != null && replyData.IsAcceptedCommand)
          {
            if (replyData.AdditionalLabDeviceData != null)
            {
              LCListData listData = replyData.AdditionalLabDeviceData as LCListData;
              if (listData != null)
              {
                // Counter of accepted records; it is overwritten when a record's back-reference
                // field is parsed further down.
                int locationIndex = -1;

                int tray = -1;
                int rack = -1;
                foreach (LCListDataRecord record in listData.Data)
                {
                  foreach (string recordData in record.Values)
                  {
                    if (!string.IsNullOrEmpty(recordData))
                    {
                      // Example record "1,2,1,5,..." gives tray 1, rack 2 and associated,
                      // following the BedLocationIndex positions.
                      string[] valueList =  recordData.Split(',');

                      // Remove quotation marks, if any
                      for (int indexOfReplayData = 0; indexOfReplayData < valueList.Length; indexOfReplayData++)
                      {
                        valueList[indexOfReplayData] = valueList[indexOfReplayData].Replace("\"", string.Empty).Trim();
                      }

                      // Ignore tray and rack location not available
                      if (valueList.Length > 10 && valueList[(int)BedLocation.BedLocationIndex.PayLoadContainerNameKey] != "0")
                      {
                        ++locationIndex;

                        // A non-numeric tray or rack skips the record after it was counted but
                        // before any maximum or map entry changes.
                        if (!int.TryParse(valueList[(int)BedLocation.BedLocationIndex.Tray], out tray))
                          continue;

                        if (!int.TryParse(valueList[(int)BedLocation.BedLocationIndex.Rack], out rack))
                          continue;

                        // Find the highest tray number
                        this.bedConfiguration.HighestTrayNumber = Math.Max(this.bedConfiguration.HighestTrayNumber, tray);

                        // Find the highest rack number
                        this.bedConfiguration.HighestRackNumber = Math.Max(this.bedConfiguration.HighestRackNumber, rack);

                        // Create tray if missing
                        if (!this.bedConfiguration.ConfigurationData.ContainsKey(tray))
                          this.bedConfiguration.ConfigurationData.Add(tray, new Dictionary<int, BedLocation>());

                        // Create tray location if not existing
                        BedLocation bedLocation;
                        // A repeated tray/rack pair reuses the existing entry, so the later record
                        // overwrites its fields.
                        if (this.bedConfiguration.ConfigurationData[tray].ContainsKey(rack))
                        {
                          bedLocation = this.bedConfiguration.ConfigurationData[tray][rack];
                        }
                        else
                        {
                          bedLocation = new BedLocation();
                          this.bedConfiguration.ConfigurationData[tray].Add(rack, bedLocation);
                        }

                        // Location data
                        bedLocation.Tray = tray;
                        bedLocation.Rack = rack;
                        // Only the exact text "1" counts as associated.
                        bedLocation.IsAssociated = valueList[(int)BedLocation.BedLocationIndex.IsAssociated] == "1";
                        int trayType;
                        if (int.TryParse(valueList[(int)BedLocation.BedLocationIndex.PayLoadContainerNameKey], out trayType))
                          bedLocation.TrayType = trayType;

                        // Tray data
                        // Needed for cache or initialisation
                        string temp = valueList[(int)BedLocation.BedLocationIndex.ContainerNameKey];
                        bedLocation.NameKey = temp;
                        bedLocation.NiceName = valueList[(int)BedLocation.BedLocationIndex.NiceName];
                        // An empty nice name falls back to the name key.
                        if (string.IsNullOrEmpty(bedLocation.NiceName))
                          bedLocation.NiceName = bedLocation.NameKey;
                        bedLocation.Serial = valueList[(int)BedLocation.BedLocationIndex.SerialNumber];
                        try
                        {
                          // An empty loading-location field means BuiltIn; any text Enum.Parse
                          // rejects gives Unknown.
                          if (string.IsNullOrEmpty(valueList[(int)BedLocation.BedLocationIndex.IsLoadingLocation]))
                            bedLocation.LoadingLocation = BedLocation.LoadingLocationType.BuiltIn;
                          else
                            bedLocation.LoadingLocation = (BedLocation.LoadingLocationType)Enum.Parse(typeof(BedLocation.LoadingLocationType), valueList[(int)BedLocation.BedLocationIndex.IsLoadingLocation]);
                        }
                        catch
                        {
                          bedLocation.LoadingLocation = BedLocation.LoadingLocationType.Unknown;
                        }

                        // Tray filling configuration
                        bedLocation.PlateNameKeyFromController = valueList[(int)BedLocation.BedLocationIndex.NameKeyPlateController];
                        try
                        {
                          // Enum.Parse throws on an empty or non-matching field, which maps to
                          // Unknown.
                          bedLocation.PlateRotation = (BedLocation.PlateRotationType)Enum.Parse(typeof(BedLocation.PlateRotationType), valueList[(int)BedLocation.BedLocationIndex.Rotation]);
                        }
                        catch
                        {
                          bedLocation.PlateRotation = BedLocation.PlateRotationType.Unknown;
                        }
                        // Fields 11 to 13 are optional: a missing shadow key becomes null, a
                        // missing mismatch flag false, and a missing or non-numeric back-reference
                        // -1.
                        bedLocation.PlateNameKeyShadowCopy = valueList.Length > (int)BedLocation.BedLocationIndex.NameKeyPlateActual ? valueList[(int)BedLocation.BedLocationIndex.NameKeyPlateActual] : null;
                        bedLocation.IsPlateNameMismatch = valueList.Length > (int)BedLocation.BedLocationIndex.IsWellplateMismatch && valueList[(int)BedLocation.BedLocationIndex.IsWellplateMismatch] == "1";
                        if (valueList.Length > (int)BedLocation.BedLocationIndex.LocationIndexBackRefToPayLoad && int.TryParse(valueList[(int)BedLocation.BedLocationIndex.LocationIndexBackRefToPayLoad], out locationIndex))
                        {
                          // Secure valid values. Otherwise locationIndex is the last known index
                          bedLocation.OdfLocationIndex = locationIndex;
                        }
                        else
                        {
                          bedLocation.OdfLocationIndex = -1;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
          else
          {
            // Posts DeviceError with the reply; a null reply also lands here and raises nothing.
            RaiseDeviceError(replyData);
          }
        }
        catch
        {
        }
      }
      // Any exception during parsing is swallowed, leaving the records read until then.
      return this.bedConfiguration;
    }

    // Get the latest Bed Configuration. CellariusFirmware release B.01.20 is required.
    // NOTE: Since this change is intended for specific application and dark release, it's implemented
    // in a separate method.
    private BedConfiguration GetBedConfiguration2()
    {
        // Check the least latest updated Bed configuration data before going ahead
        if (this.bedConfiguration != null)
            return this.bedConfiguration;

        // Initialize the new data
        BedConfiguration bedConfiguration = new BedConfiguration();

        try
        {
            // Retrieve updated Bed Configuration list from HPLC side
            LCReplyData replyData = base.SendCommandSynchronously("LIST \"BED_LOCATIONS2\"");

            // Sample result of replyData.Reply = "\"(@2104)\""
            // The above reply is valid only if "CellariusFirmware R.xx.xx" release supports "LIST BED_LOCATIONS2" command.
            if ((replyData != null && replyData.IsAcceptedCommand == false) && (replyData.CodeNumber == 501))
            {
                // A rejected reply with code 501 is taken to mean the listing is not available;
                // null sends GetBedConfiguration to the row-based listing.
                return null;
            }

            if (replyData != null && replyData.IsAcceptedCommand)
            {
                if (replyData.AdditionalLabDeviceData != null)
                {
                    LCListData listData = replyData.AdditionalLabDeviceData as LCListData;
                    if (listData != null)
                    {
                        int locationIndex = -1;
                        int tray = -1;
                        int rack = -1;

                        foreach (LCListDataRecord record in listData.Data)
                        {
                            foreach (string recordData in record.Values)
                            {
                                // Remove double quotation marks, then remove all trailing marks (both start and end ' marks)
                                // Sample format: [{'DRAWER':1,'CONTAINER':1,'AVAILABLE':1,'KEY':'<name>','NICENAME':'<nice name>','serial':'<serial number>','LOCATIONINDEXBACKREF':-1,'LOCATIONTYPE':0,'assignment':'<plate info>' or {'KEY':'<name>','MISSMATCH':0,'ROTATION':0,'shadowkey':'5511_1200mL','locationindex':-1}}]
                                Dictionary<string, object> locationInfoDictionary = OdfItem.ParseJSON(recordData.Replace("\"", "'").Trim(new char[] { '\'' }));
                                // One unreadable or empty record abandons the whole listing,
                                // including records already read, and triggers the row-based
                                // fallback.
                                if (null == locationInfoDictionary || locationInfoDictionary.Count == 0)
                                {
                                    return null;
                                }

                                ++locationIndex;

                                // A missing or non-numeric DRAWER or CONTAINER skips the record
                                // before any map entry is made.
                                if (locationInfoDictionary.ContainsKey("DRAWER"))
                                {
                                    try
                                    {
                                        tray = System.Convert.ToInt32(locationInfoDictionary["DRAWER"]);
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }

                                if (locationInfoDictionary.ContainsKey("CONTAINER"))
                                {
                                    try
                                    {
                                        rack = System.Convert.ToInt32(locationInfoDictionary["CONTAINER"]);
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }

                                // Find the highest tray number
                                bedConfiguration.HighestTrayNumber = Math.Max(bedConfiguration.HighestTrayNumber, tray);

                                // Find the highest rack number
                                bedConfiguration.HighestRackNumber = Math.Max(bedConfiguration.HighestRackNumber, rack);

                                // Create tray if missing
                                if (!bedConfiguration.ConfigurationData.ContainsKey(tray))
                                {
                                    bedConfiguration.ConfigurationData.Add(tray, new Dictionary<int, BedLocation>());
                                }

                                // Create tray location if not existing
                                BedLocation bedLocation;
                                if (bedConfiguration.ConfigurationData[tray].ContainsKey(rack))
                                {
                                    bedLocation = bedConfiguration.ConfigurationData[tray][rack];
                                }
                                else
                                {
                                    bedLocation = new BedLocation();
                                    bedConfiguration.ConfigurationData[tray].Add(rack, bedLocation);
                                }

                                bedLocation.Tray = tray;
                                bedLocation.Rack = rack;

                                // From AVAILABLE onward a missing or bad required field skips the
                                // rest of the record, but the entry is already in the map with
                                // Tray and Rack set, e.g. a record without KEY keeps IsAssociated
                                // but has a null NameKey.
                                if (locationInfoDictionary.ContainsKey("AVAILABLE"))
                                {
                                    try
                                    {
                                        bedLocation.IsAssociated = System.Convert.ToInt32(locationInfoDictionary["AVAILABLE"]) == 1;
                                    }
                                    catch
                                    {
                                        continue;
                                    }
                                }
                                else
                                {
                                    continue;
                                }

                                // Tray data
                                // Needed for cache or initialisation
                                if (locationInfoDictionary.ContainsKey("KEY"))
                                {
                                    bedLocation.NameKey = Convert.ToString(locationInfoDictionary["KEY"]);
                                }
                                else
                                {
                                    continue;
                                }

                                if (locationInfoDictionary.ContainsKey("NICENAME"))
                                {
                                    bedLocation.NiceName = Convert.ToString(locationInfoDictionary["NICENAME"]);
                                    if (string.IsNullOrEmpty(bedLocation.NiceName))
                                        bedLocation.NiceName = bedLocation.NameKey;
                                }
                                else
                                {
                                    continue;
                                }

                                // serial is optional; without it Serial stays unset.
                                if (locationInfoDictionary.ContainsKey("serial"))
                                {
                                    bedLocation.Serial = Convert.ToString(locationInfoDictionary["serial"]);
                                }

                                // A present but unconvertible back-reference gives -1, while a
                                // missing one skips the rest of the record.
                                if (locationInfoDictionary.ContainsKey("LOCATIONINDEXBACKREF"))
                                {
                                    try
                                    {
                                        bedLocation.OdfLocationIndex = Convert.ToInt32(locationInfoDictionary["LOCATIONINDEXBACKREF"]);
                                    }
                                    catch
                                    {
                                        bedLocation.OdfLocationIndex = -1;
                                    }
                                }
                                else
                                {
                                    continue;
                                }

                                if (locationInfoDictionary.ContainsKey("LOCATIONTYPE"))
                                {
                                    try
                                    {
                                        // Converted to int and parsed from its text, so 1 gives
                                        // Plate; a non-numeric value gives Unknown.
                                        int loadingLocation = Convert.ToInt32(locationInfoDictionary["LOCATIONTYPE"]);
                                        bedLocation.LoadingLocation = (BedLocation.LoadingLocationType)Enum.Parse(typeof(BedLocation.LoadingLocationType), loadingLocation.ToString());
                                    }
                                    catch
                                    {
                                        bedLocation.LoadingLocation = BedLocation.LoadingLocationType.Unknown;
                                    }
                                }
                                else
                                {
                                    continue;
                                }

                                // New firmware release supports rotation and shadowkey info
                                if (locationInfoDictionary.ContainsKey("assignment"))
                                {
                                    try
                                    {
                                        // A missing or non-object assignment leaves the plate
                                        // fields unset. Inside it KEY, MISSMATCH and ROTATION are
                                        // required in that order and shadowkey is optional.
                                        var plateInfoDictionary = locationInfoDictionary["assignment"] as Dictionary<string, object>;

                                        if (plateInfoDictionary != null)
                                        {
                                            if (plateInfoDictionary.ContainsKey("KEY"))
                                            {
                                                bedLocation.PlateNameKeyFromController = Convert.ToString(plateInfoDictionary["KEY"]);
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            if (plateInfoDictionary.ContainsKey("MISSMATCH"))
                                            {
                                                try
                                                {
                                                    // Only exactly 1 marks a mismatch; an unconvertible
                                                    // value counts as no mismatch.
                                                    bedLocation.IsPlateNameMismatch = (1 == System.Convert.ToInt32(plateInfoDictionary["MISSMATCH"]));
                                                }
                                                catch
                                                {
                                                    bedLocation.IsPlateNameMismatch = false;
                                                }
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            if (plateInfoDictionary.ContainsKey("ROTATION"))
                                            {
                                                try
                                                {
                                                    int rotation = Convert.ToInt32(plateInfoDictionary["ROTATION"]);
                                                    bedLocation.PlateRotation = (BedLocation.PlateRotationType)Enum.Parse(typeof(BedLocation.PlateRotationType), rotation.ToString());
                                                }
                                                catch
                                                {
                                                    bedLocation.PlateRotation = BedLocation.PlateRotationType.Unknown;
                                                }
                                            }
                                            else
                                            {
                                                continue;
                                            }

                                            if (plateInfoDictionary.ContainsKey("shadowkey"))
                                            {
                                                bedLocation.PlateNameKeyShadowCopy = Convert.ToString(plateInfoDictionary["shadowkey"]);
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                RaiseDeviceError(replyData);
            }
        }
        catch
        {
        }

        // Returns an empty layout, not null, when the command fails for any reason other than a
        // 501 rejection or when an exception is swallowed.
        return bedConfiguration;
    }

    public string GetContainerNameKey(int tray, int rack)
    {
      // First looks for an associated row in the BedConfiguration DataTable and falls back to the
      // cached bed layout when there is none.
      DataRow[] rows = QueryBedConfiguration(tray, rack, true);
      if (rows == null || rows.Length == 0)
      {
        BedLocation location = GetBedLocationData(tray, rack, false);
        // Unknown tray/rack pairs get an unassociated placeholder from GetBedLocationData, so they
        // yield an empty string.
        return (location.IsAssociated && location.NameKey != null) ? location.NameKey : string.Empty;
      }

      return Convert.ToString(rows[0]["NameKey"]);
    }

    public BedLocation GetBedLocationData(int tray, int rack, bool refreshCache)
    {
      BedConfiguration bedConfiguration = GetBedConfiguration(refreshCache);
      if (bedConfiguration.ConfigurationData.ContainsKey(tray))
      {
        if (bedConfiguration.ConfigurationData[tray].ContainsKey(rack))
          return bedConfiguration.ConfigurationData[tray][rack];
      }
      // The placeholder is not stored in the map; callers can test IsAssociated without a null
      // check.
      return new BedLocation { IsAssociated = false };
    }

    /// <summary>
    /// Retrieve FC6 valve selection position.
    /// </summary>
    /// <param name="position">FC valve selection position.</param>
    public void GetFCValveSwitchPosition(out FCValveSwitchPositionType position)
    {
        // Default
        int positionNumber = -1;

        // The direct query replies 0 or 1; a missing, rejected or non-numeric reply falls through
        // to the state machine lookup.
        LCReplyData replyData = base.SendCommandSynchronously("ACT:AFC:VALVE?");
        if ((replyData == null) ||
            (replyData.IsAcceptedCommand == false) ||
            (int.TryParse(replyData.Reply, out positionNumber) == false))
        {
            // Firmware failsafe to retrieve from state machine container
            positionNumber = -1;
            // Takes the code number of the state machine entry among 37700 and 37701, or keeps -1
            // when none is found.
            LCEventData eventData = base.DeviceDriver.LookupStateMachine(base.Module, new int[] { 37700, 37701 });
            if (eventData != null)
            {
                positionNumber = eventData.CodeNumber;
            }
        }

        // Both the direct reply and the state machine code are mapped, e.g. reply "1" or code
        // 37701 gives Needle; -1 or any other value gives Unknown.
        switch (positionNumber)
        {
            case 0:
            case 37700:
                position = FCValveSwitchPositionType.Waste;
                break;

            case 1:
            case 37701:
                position = FCValveSwitchPositionType.Needle;
                break;

            default:
                position = FCValveSwitchPositionType.Unknown;
                break;
        }
    }

    /// <summary>
    /// Switch FC valve to a new position.
    /// </summary>
    /// <param name="position">FC valve selection position.</param>
    public LCReplyData SwitchFCValve(FCValveSwitchPositionType position)
    {
        // Sends the enum value as a number, e.g. Needle gives "AFC:SWITCHVALVE 1".
        LCReplyData replyData = base.SendCommandSynchronously($"AFC:SWITCHVALVE {(int)position}");
        if (replyData.IsAcceptedCommand)
        {
            // Waits 200 ms after an accepted switch before posting success and returning.
            Thread.Sleep(200);
            RaiseDeviceCommandSucceeded(replyData);
            return replyData;
        }

        RaiseDeviceError(replyData);
        return replyData;
    }

    /// <summary>
    /// A convenient method will be used, instead of accessing the private base.DeviceDriver outside the class.
    /// </summary>
    public LCReplyData GotoHomePosition()
    {
        // Sends ROBOT:HOME directly, unlike MoveArmToHomePosition, so no pusher expectation is set
        // and no device event is posted.
        return base.SendCommandSynchronously("ROBOT:HOME");
    }

    public LCReplyData GotoChangeNeedlePosition()
    {
        // Secret command for Robot Service to change needle
        return base.SendCommandSynchronously("ROBOT:POS 10,0");
    }

    public LCReplyData GotoChangeFCValvePosition()
    {
        // Secret command for Robot Service to change FC valve
        return base.SendCommandSynchronously("ROBOT:POS 11,0");
    }

    public LCReplyData GetArmLocation(out ArmLocationType location, out Tool tool, out int tray, out int unit, out int rack, out int row, out int column)
    {
      // Defaults returned for a rejected reply or an unlisted location/tool prefix.
      location = ArmLocationType.Unknown;
      tool = Tool.Unknown;

      LCReplyData replyData = base.SendCommandSynchronously("ROBOT:POS?");

      // All coordinates stay 0 unless the reply is a bed position that ReadPositionData can read.
      tray  = 0;
      unit  = 0;
      rack   = 0;
      row    = 0;
      column = 0;

      if (replyData.IsAcceptedCommand)
      {
        // Return data
        // <location>, <tool>[, bed1, bed2, drawer, container, row, column ]

        // Location
        // 0: home
        // 1: bed
        // 2: sensor
        // 3: wash
        // 4: draw
        // Tool
        // 1: needle
        // 2: FC valve

        // Distinguis between different park positions
        if (replyData.Reply.Contains("RobotPark"))
        {
          // A reply containing RobotPark is checked before the prefix switch and reported as Park
          // with the FC valve tool.
          location = ArmLocationType.Park;
          // Tool to accept park position
          tool = Tool.FCValve;
        }
        else
        {
          // Only the first three characters, "<location>,<tool>", select the case; an unlisted
          // prefix such as "3,2" leaves Unknown/Unknown, and a reply shorter than three characters
          // makes Substring throw.
          switch (replyData.Reply.Substring(0, 3))
          {
            case "0,1":
              location = ArmLocationType.Home;
              // Needle is in home position or ready to switch FC valve or vise versa
              tool = Tool.FCValve;
              break;

            case "1,1":
              location = ArmLocationType.Bed;
              tool = Tool.Needle;
              // Only bed positions carry coordinate fields.
              ReadPositionData(replyData, out tray, out unit, out rack, out row, out column);
              break;

            case "1,2":
              location = ArmLocationType.Bed;
              tool = Tool.FCValve;
              ReadPositionData(replyData, out tray, out unit, out rack, out row, out column);
              break;

            case "2,1":
              location = ArmLocationType.DelaySensor;
              tool = Tool.Needle;
              break;

            case "2,2":
              location = ArmLocationType.DelaySensor;
              tool = Tool.FCValve;
              break;

            case "3,1":
              location = ArmLocationType.NeedleWash;
              tool = Tool.Needle;
              break;

            case "4,1":
              location = ArmLocationType.Draw;
              tool = Tool.Needle;
              break;

            case "4,2":
              location = ArmLocationType.Draw;
              tool = Tool.FCValve;
              break;
          }
        }
      }

      return replyData;
    }
    #region Overriden Methods and Lookup tables
    private string GetLookupString(IxteVexDevDrv.LookupTypes lookupType, string key, string param)
    {
      // Trims the localized description; callers treat an empty result as not found.
      return base.DeviceDriver.LookupDescriptionLocalized(lookupType, key, param).Trim();
    }
    #endregion // Overridden methods

    private bool ReadPositionData(LCReplyData replyData, out int tray, out int unit, out int rack, out int row, out int column)
    {
      if (replyData != null || replyData.IsAcceptedCommand)
      {
        string[] reply = replyData.Reply.Split(',');
        // Needs exactly nine fields and reads fields 2 to 6 as tray, unit, rack, row and column,
        // e.g. "1,1,2,1,3,5,7,0,0" gives tray 2, unit 1, rack 3, row 5, column 7; a non-numeric
        // field throws.
        if (reply != null && reply.Length == 9)
        {
          tray = Convert.ToInt32(reply[2]);
          unit = Convert.ToInt32(reply[3]);
          rack = Convert.ToInt32(reply[4]);
          row = Convert.ToInt32(reply[5]);
          column = Convert.ToInt32(reply[6]);
          return true;
        }
      }

      // Any other field count gives all zeros and false.
      tray = 0;
      unit = 0;
      rack = 0;
      row = 0;
      column = 0;
      return false;
    }

    #region Service operations
    public LCReplyData MoveArm(ArmLocationType location)
    {
      // Starts as an error reply, so Bed, Draw, Unknown and other values return it without sending
      // anything.
      LCReplyData replyData = new LCReplyData { Type = LCReplyData.ReplyType.ReplyError };

      switch (location)
      {
        case ArmLocationType.Home:
          replyData = MoveArmToHomePosition();
          break;

        case ArmLocationType.NeedleWash:
          replyData = MoveArmToWashPosition();
          break;

        case ArmLocationType.DelaySensor:
          replyData = MoveArmToDelaySensorPosition();
          break;

        case ArmLocationType.Park:
          replyData = MoveArmToParkPosition();
          break;
      }

      return replyData;
    }

    public LCReplyData MoveArmToHomePosition()
    {
      // Set before sending so that the following 37600 event can copy NoPusherByLCReply into
      // fakedPusherState.
      this.expectedPusherState = PusherType.NoPusherByLCReply;
      // Passes timeout 5000 and the event codes 37600 to 37602; code 37602 counts as failure even
      // on an accepted reply.
      LCReplyData replyData = base.InternalSendCommand("AFC:MOVENEEDLE:HOME", 5000, false, new string[] { "37600", "37601", "37602" }, true, false);
      if (replyData != null && replyData.IsAcceptedCommand && replyData.CodeNumber != 37602)
      {
        RaiseDeviceCommandSucceeded(replyData);
      }
      else
      {
        RaiseDeviceError(replyData);
      }
      return replyData;
    }

    public LCReplyData MoveArmToWashPosition()
    {
      this.expectedPusherState = PusherType.NoPusherByLCReply;

      // Unlike the other moves this one waits on event 29520 and treats no code as failure.
      LCReplyData replyData = base.InternalSendCommand("ROBOT:POS 3,1", 3000, false, new string[] { "29520" }, true, false);
      // A null reply is replaced by a timeout reply, so callers and the error path get an object
      // instead of null.
      if (replyData == null)
      {
        // pretend that it is ok
        replyData = new LCReplyData();
        replyData.Type = LCReplyData.ReplyType.ReplyTimeout;
      }

      if (replyData != null && replyData.IsAcceptedCommand)
      {
        RaiseDeviceCommandSucceeded(replyData);
      }
      else
      {
        RaiseDeviceError(replyData);
      }
      return replyData;
    }

    public LCReplyData MoveArmToParkPosition()
    {
      this.expectedPusherState = PusherType.NoPusherByLCReply;

      LCReplyData replyData = base.InternalSendCommand("AFC:MOVENEEDLE:PARK", 5000, false, new string[] { "37600", "37601", "37602" }, true, false);
      if (replyData != null && replyData.IsAcceptedCommand && replyData.CodeNumber != 37602)
      {
        RaiseDeviceCommandSucceeded(replyData);
      }
      else
      {
        RaiseDeviceError(replyData);
      }
      return replyData;
    }

    public LCReplyData MoveArmToDelaySensorPosition()
    {
      // The delay sensor move expects PusherAdapterByLCReply, while the other moves expect
      // NoPusherByLCReply.
      this.expectedPusherState = PusherType.PusherAdapterByLCReply;
      LCReplyData replyData = base.InternalSendCommand("AFC:MOVENEEDLE:DELAYSENSOR", 5000, false, new string[] { "37600", "37601", "37602" }, true, false);
      if (replyData != null && replyData.IsAcceptedCommand && replyData.CodeNumber != 37602)
      {
        RaiseDeviceCommandSucceeded(replyData);
      }
      else
      {
        RaiseDeviceError(replyData);
      }
      return replyData;
    }

    public LCReplyData MoveToNeedleTubingChangePosition()
    {
      // Forced entry into service mode; MOVR:Z 15 is sent only when the accepted reply carries
      // additional data.
      LCReplyData replyData = EnterServiceMode(true);
      if (replyData.IsAcceptedCommand && replyData.AdditionalLabDeviceData != null)
        replyData = base.SendCommandSynchronously("MOVR:Z 15");
      return replyData;
    }

    public LCReplyData EnterServiceMode(bool doForce)
    {
      return EnterServiceMode(5000, doForce);
    }

    public LCReplyData EnterServiceMode(int timeout, bool doForce)
    {
      LCReplyData replyData = null;
      // The non-short-circuit | still evaluates IsInServiceMode, so ~RDY? is queried even when
      // doForce is true; without driver or module, or when already in service mode and not forced,
      // a local accepted reply is used.
      if ((base.DeviceDriver != null) && (base.Module != null) && ((IsInServiceMode == false) | doForce))
      {
        replyData = base.InternalSendCommand("AFC:MOVENEEDLE:SERVICE", timeout, false, new string[] { "37600", "37601", "37602" }, true, false);
      }
      else
      {
        // The local reply goes through the same success check below as a real one.
        replyData = CreateReplyData(LCReplyData.ReplyType.ReplyAccepted);
      }

      if (replyData != null && replyData.IsAcceptedCommand && replyData.CodeNumber != 37602)
      {
        RaiseDeviceCommandSucceeded(replyData);
      }
      else
      {
        RaiseDeviceError(replyData);
      }
      return replyData;
    }

    public LCReplyData LeaveServiceMode()
    {
      return LeaveServiceMode(5000);
    }

    public LCReplyData LeaveServiceMode(int timeout)
    {
      LCReplyData replyData = null;
      // Sends AFC:SERVICEMODE 0 only when ~RDY? reports service mode; here no code is treated as
      // failure, unlike on entry.
      if ((base.DeviceDriver != null) && (base.Module != null) && IsInServiceMode)
      {
        replyData = base.InternalSendCommand("AFC:SERVICEMODE 0", timeout, false, new string[] { "37702" }, true, false);
      }
      else
      {
        replyData = CreateReplyData(LCReplyData.ReplyType.ReplyAccepted);
      }

      if (replyData != null && replyData.IsAcceptedCommand)
      {
        RaiseDeviceCommandSucceeded(replyData);
      }
      else
      {
        RaiseDeviceError(replyData);
      }
      return replyData;
    }

    public void ResetFakedPusherState()
    {
      // Undefined lets the next install or remove request run the full dialog sequence.
      this.fakedPusherState = PusherType.Undefined;
    }

    public void ReadPusherState()
    {
      // NoPusher is stored as Undefined, so a later remove request is not skipped; LongPusher
      // makes a later install return early, and other values are stored as they are.
      PusherType pusherType = GetCurrentPusherType();
      if (pusherType == PusherType.NoPusher)
      {
        fakedPusherState = PusherType.Undefined;
      }
      else
      {
        fakedPusherState = pusherType;
      }
    }

    public bool InstallPusherAdapter(Control parent, string message, out DialogResult dialogResult)
    {
      return InstallOrRemovePusherAdapter(parent, true, message, out dialogResult);
    }

    public bool RemovePusherAdapter(Control parent, string message, out DialogResult dialogResult)
    {
      return InstallOrRemovePusherAdapter(parent, false, message, out dialogResult);
    }

    public bool InstallOrRemovePusherAdapter(Control parent, bool doInstallAdapter, string message, out DialogResult dialogResult)
    {
      string errorMessage;
      return InstallOrRemovePusherAdapter(parent, doInstallAdapter, message, out dialogResult, out errorMessage);
    }

    public bool InstallOrRemovePusherAdapter(Control parent, bool doInstallAdapter, string message, out DialogResult dialogResult, out string errorMessage)
    {
      dialogResult = DialogResult.None;
      errorMessage = string.Empty;

      // Any version other than CellariusPreparative returns true without contacting the device.
      if (this.Version != AfracoVersion.CellariusPreparative)
        return true;

      if (doInstallAdapter)
      {
        // Returns early when the faked state already matches: LongPusher or PusherAdapterByLCReply
        // for install, NoPusher or NoPusherByLCReply for remove.
        if (this.fakedPusherState == PusherType.LongPusher || this.fakedPusherState == PusherType.PusherAdapterByLCReply)
          return true;
      }
      else
      {
        if (this.fakedPusherState == PusherType.NoPusher || this.fakedPusherState == PusherType.NoPusherByLCReply)
          return true;
      }

      LCReplyData replyData = EnterServiceMode(true);
      // A null reply from forced service-mode entry is reported as a timeout.
      if (replyData == null)
      {
        errorMessage = Strings.ErrorTimeout;
        return false;
      }

      LCEventData eventData = replyData.AdditionalLabDeviceData as LCEventData;
      if (replyData.IsAcceptedCommand == false || replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
      {
        // A rejected reply reports its localized code description; an accepted reply of timeout
        // type reports the timeout text.
        errorMessage = replyData.IsAcceptedCommand ? Strings.ErrorTimeout : replyData.CodeDescriptionLocalized;
        return false;
      }

      // An error event (type EE) attached to the reply also aborts, with that event's description.
      if (eventData != null && eventData.EventType == "EE")
      {
        errorMessage = eventData.CodeDescriptionLocalized;
        return false;
      }

      bool isOpened = false;
      // Opens the door, then shows the dialog again every 500 ms until the user cancels or the
      // ~RDY? reply no longer mentions FRONTDOOR; OK alone does not end the loop.
      DoOpenFrontDoor();
      while (DialogResult.Cancel != dialogResult && !isOpened)
      {
        dialogResult = ShowMessageBox(parent, message, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
        Thread.Sleep(500);
        isOpened = !(IsFrontDoorOpened());
      }

      // Service mode is left after the loop even on cancel; the result is true only if leaving
      // succeeds and the last answer was OK.
      replyData = LeaveServiceMode();
      if (replyData.IsAcceptedCommand == false || replyData.Type == LCReplyData.ReplyType.ReplyTimeout)
        return false;

      return dialogResult == DialogResult.OK;
    }

    public PusherType GetCurrentPusherType()
    {
      if (DeviceDriver != null || Module != null)
      {
        // Casts the numeric reply, e.g. "1" gives LongPusher; a rejected or non-numeric reply ends
        // in Undefined.
        LCReplyData replyData = base.SendCommandSynchronously("ACT:AFC:PUSHER?");
        if (replyData != null && replyData.IsAcceptedCommand)
        {
          int type;
          if (int.TryParse(replyData.Reply, out type))
            return (PusherType)type;
        }
      }

      return PusherType.Undefined;
    }


    public bool IsPusherState(PusherAdapterStates state)
    {
      if (DeviceDriver == null || Module == null)
        return false;

      List<LCEventData> list = DeviceDriver.GetStateMachineList(Module);
      // True when the module's state machine list holds an entry with the enum's code, e.g.
      // NeedleAdapter looks for 37715.
      LCEventData ret = list.Find(temp => temp.CodeNumber == (int)state);

      return ret != null;
    }
    #endregion  // Service operations

    #region Instrument Operations
    private DialogResult ShowMessageBox(Control parent, string message, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      // Warning: When MessabeBox is instance of parent window, a runtime exception will occur if handler is incorrect (e.g., parent is disposed, neither showing nor not created)
      if (parent == null || !parent.IsHandleCreated || parent.IsDisposed)
        return MessageBox.Show(message, Application.ProductName, buttons, icon);

      DialogResult result = DialogResult.None;
      // Control.Invoke runs the dialog on the parent's UI thread and blocks until it closes, so
      // result is set on return.
      parent.Invoke((MethodInvoker)delegate
      {
        result = MessageBox.Show(parent, message, Application.ProductName, buttons, icon);
      });
      return result;
    }

    public bool IsFrontDoorOpened()
    {
      LCReplyData replyData = base.SendCommandSynchronously("~RDY?");
      if (replyData != null && replyData.IsAcceptedCommand)
      {
        // Upper-cased before the check, so the match ignores case.
        return replyData.Reply.ToUpper().Contains("FRONTDOOR");
      }
      return false;
    }

    public LCReplyData MoveToPosition(TrayPositionType trayPosition, int rack, int unit, int row, int column)
    {
      return MoveToPosition((int)trayPosition, rack, unit, row, column);
    }

    public LCReplyData MoveToPosition(int tray, int rack, int unit, int row, int column)
    {
      this.expectedPusherState = PusherType.NoPusherByLCReply;

      // Invariant culture keeps numbers free of locale formatting, e.g. tray 1, rack 2, unit 0,
      // row 3, column 4 gives "AFC:MOVENEEDLE:POSITION 1,2,0,3,4".
      string body = string.Format(CultureInfo.InvariantCulture, "AFC:MOVENEEDLE:POSITION {0},{1},{2},{3},{4}", tray, rack, unit, row, column);
      LCReplyData replyData = base.InternalSendCommand(body, 5000, false, new string[] { "37600", "37601", "37602" }, true, false);
      if (replyData != null && replyData.IsAcceptedCommand && replyData.CodeNumber != 37602)
      {
        RaiseDeviceCommandSucceeded(replyData);
      }
      else
      {
        RaiseDeviceError(replyData);
      }
      return replyData;
    }

    private bool GetIsIndoorLightOn()
    {
      LCReplyData replyData = base.SendCommandSynchronously("AFC:LIGHT?");
      // Only the exact reply "1" means on.
      return replyData.Reply == "1" ? true : false;
    }

    private bool SetIsIndoorLightOn(bool isOn)
    {
      base.SendCommandSynchronously(string.Format(CultureInfo.InvariantCulture, "AFC:LIGHT {0}", isOn ? 1 : 0));
      // Returns the re-read state rather than the command result; the property setter discards it.
      return GetIsIndoorLightOn();
    }

    private bool GetIsAutomaticLightOnAllowed()
    {
      LCReplyData replyData = base.SendCommandSynchronously("FILE:DATA? \"LABADVISOR\",\"SAMPLER.MAINT_POS.NO_AUTO_LIGHT_ON\"");
      if (replyData != null && replyData.IsAcceptedCommand)
      {
        // Command response example: <"LABADVISOR.MTL">,<"SAMPLER.MAINT_POS.NO_AUTO_LIGHT_ON">,<"1">
        string[] values = replyData.Reply.Split(',');
        // Automatic light is disallowed only when the reply has exactly three fields and the
        // third, without quotes, is "1"; any other shape or a failed query means allowed.
        return values.Length != 3 || values[2].Trim(new char[] { '\"' }) != "1";
      }
      return true;
    }
    #endregion  // Instrument Operations

    #region Error handling
    public LCReplyData DoClearError()
    {
      LCReplyData replyData = base.SendCommandSynchronously("CLER");
      if (replyData != null && replyData.IsAcceptedCommand)
      {
        RaiseDeviceCommandSucceeded(replyData);
      }
      else
      {
        RaiseDeviceError(replyData);
      }
      return replyData;
    }
    #endregion  // Error handling

    #region Auxiliary methods
    public LCReplyData GetDrawerStates(out List<DrawerState> drawerStates)
    {
      drawerStates = new List<DrawerState>();

      // Get states of all trays
      LCReplyData replyData = base.SendCommandSynchronously("ACT:BED:DRAWERS?");
      if (replyData != null && replyData.IsAcceptedCommand)
      {
        // Reply: present,locked,present,locked,...
        string[] items = replyData.Reply.Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
        int drawerNumber = 1;
        // Pairs of present/locked flags numbered from 1, with a trailing odd field ignored, e.g.
        // "1,0,0,0,1,1" gives drawer 1 present, drawer 2 absent, drawer 3 present and locked;
        // empty fields are dropped before pairing.
        for (int index = 0; index < items.Length - 1; index += 2)
        {
          drawerStates.Add(new DrawerState(drawerNumber, items[index] == "1", items[index + 1] == "1"));
          ++drawerNumber;
        }
      }
      return replyData;
    }

    public bool IsDrawerPresent(int drawerNumber)
    {
      List<DrawerState> states;
      LCReplyData replyData = GetDrawerStates(out states);
      // drawerNumber is 1-based; values below 1, above the reported count, or a failed query give
      // false.
      if ((replyData == null) || !replyData.IsAcceptedCommand || (states.Count < drawerNumber) || drawerNumber < 1)
      {
        // Tray does not exist
        return false;
      }

      return states[drawerNumber - 1].IsPresent;
    }

    public int GetEnclosureValue()
    {
      LCReplyData replyData = base.SendCommandSynchronously("ROBOT:SERVICE:ENCLOSURE?");
      if (replyData != null && replyData.IsAcceptedCommand)
      {
        int value;
        if (int.TryParse(replyData.Reply, out value))
        {
          return value;
        }
      }
      {
        // -1 stands for a failed or non-numeric reply.
        return -1;
      }
    }

    public bool SetEnclosureValue(int value)
    {
      LCReplyData replyData = base.SendCommandSynchronously(string.Format(CultureInfo.InvariantCulture, "ROBOT:SERVICE:ENCLOSURE {0}", value));
      return (replyData != null && replyData.IsAcceptedCommand);
    }

    public bool DoOpenFrontDoor()
    {
      // The open command's reply is ignored; the result comes from the door status query that
      // follows.
      base.SendCommandSynchronously("AFC:DOOR:OPEN");
      return GetIsDoorOpened();
    }
    #endregion  // Auxiliary methods

    #region Private stuff
    private LCReplyData CreateReplyData(LCReplyData.ReplyType replyType)
    {
      LCReplyData replyData = new LCReplyData();
      replyData.Type = replyType;

      if (base.Module != null)
      {
        // Gives local replies the module's serial and type like a device reply.
        replyData.ModuleSerial = base.Module.ModuleSerial;
        replyData.ModuleType = base.Module.ModuleType;
      }

      return replyData;
    }

    private LCEventData GetStateMachine(string name)
    {
      if (DeviceDriver == null || Module == null || string.IsNullOrEmpty(name))
        return null;

      List<LCEventData> list = DeviceDriver.GetStateMachineList(Module);
      // First state machine entry with that exact name, or null.
      LCEventData ret = list.Find(temp => temp.StateMachine == name);

      return ret;
    }

    private bool GetIsInServiceMode()
    {
      LCReplyData replyData = base.SendCommandSynchronously("~RDY?");
      if (replyData.IsAcceptedCommand)
      {
        // Case-sensitive match on "Service" in the ~RDY? reply.
        return replyData.Reply.Contains("Service");
      }

      return false;
    }

    private bool GetIsDoorOpened()
    {
      // Reply Door status from All Doors as reference. Although Cover split may have only Bed door closed.
      LCReplyData replyData = base.SendCommandSynchronously("ACT:AFC:DOORS?");
      if (replyData != null && replyData.IsAcceptedCommand)
      {
        // Any '1' character in the reply counts as an open door.
        return replyData.Reply.Contains("1");
      }

      // Failsafe to manual door status
      replyData = base.SendCommandSynchronously("~RDY?");
      if (replyData != null && replyData.IsAcceptedCommand)
      {
        // This fallback matches "FrontDoor" case-sensitively, unlike IsFrontDoorOpened.
        return replyData.Reply.Contains("FrontDoor");
      }
      return false;
    }

    private void CreateDataTables()
    {
      if (this.configurationDataSet == null)
      {
        this.configurationDataSet = new DataSet();
      }

      DataTable configuration = new DataTable("BedConfiguration");
      DataColumn column;

      column = configuration.Columns.Add("Tray", typeof(int), string.Empty);
      column = configuration.Columns.Add("Rack", typeof(int), string.Empty);
      column = configuration.Columns.Add("IsAssociated", typeof(bool), string.Empty);
      column = configuration.Columns.Add("NameKey", typeof(string), string.Empty);
      column = configuration.Columns.Add("Serial", typeof(string), string.Empty);
      column = configuration.Columns.Add("LoadingLocation", typeof(int), string.Empty);
      column = configuration.Columns.Add("PlateNameKeyFromController", typeof(string), string.Empty);
      column = configuration.Columns.Add("PlateRotation", typeof(int), string.Empty);
      column = configuration.Columns.Add("PlateNameKeyShadowCopy", typeof(string), string.Empty);
      column = configuration.Columns.Add("IsPlateNameMismatch", typeof(bool), string.Empty);
      column = configuration.Columns.Add("OdfLocationIndex", typeof(int), string.Empty);

      // The table is added only once per DataSet, so a later call keeps the existing table.
      if (!this.configurationDataSet.Tables.Contains(configuration.TableName))
        this.configurationDataSet.Tables.Add(configuration);
    }

    private DataRow[] QueryBedConfiguration(int tray, int rack, bool associatedOnly)
    {
      DataTable configuration = this.configurationDataSet.Tables["BedConfiguration"];
      if (associatedOnly == true)
        return configuration.Select(string.Format(CultureInfo.InvariantCulture, "Tray={0} AND Rack={1} AND IsAssociated=True", tray, rack));

      return configuration.Select(string.Format(CultureInfo.InvariantCulture, "Tray={0} AND Rack={1}", tray, rack));
    }
    #endregion  // Private stuff

    #region DeviceDriver Events
    private void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
    {
      // Ignore non event data (e.g., responses from commands)
      LCEventData eventData = e.Data as LCEventData;
      // Command responses arrive as other data types and are ignored here.
      if (eventData == null)
            {
        return;
            }

      // The events for coverplate and pusher adapter are generated in all situations.
      // Not only when working with service commands.
      // Instead firmware generates also events when user works with the cover or pusher adapter
      switch (eventData.CodeNumber)
      {
          // OD rack has been associated or unassociated
        case 29520:
          RaiseDeviceCommandSucceeded(eventData);
          break;

          // Bed state has changed (16 vials rack installed or uninstalled)
        case 29703:
        case 37609:
          // Clearing the cache under the lock makes the next GetBedConfiguration reload; the
          // property-changed notice lets listeners ask for it.
          lock (this.bedConfigurationLock)
          {
            this.bedConfiguration = null;
          }
          base.RaisePropertyChangedEvent("BedConfiguration");
          break;

          // Prepare for known expected events
        case 37600:
            // An expectation is applied only when the faked state is Undefined or a by-reply
            // state, so a state read by ReadPusherState is kept; the expectation is consumed
            // either way.
            if (this.expectedPusherState != PusherType.Undefined)
            {
              if (this.fakedPusherState == PusherType.Undefined ||
                  this.fakedPusherState == PusherType.PusherAdapterByLCReply ||
                  this.fakedPusherState == PusherType.NoPusherByLCReply)
              {
                this.fakedPusherState = this.expectedPusherState;
              }

              this.expectedPusherState = PusherType.Undefined;
            }
          break;
        case 37601:
        case 37602:
          // Completion or failure codes drop a by-reply faked state and the expectation, leaving
          // device-read states untouched.
          if (this.fakedPusherState == PusherType.PusherAdapterByLCReply || this.fakedPusherState == PusherType.NoPusherByLCReply)
          {
            this.fakedPusherState = PusherType.Undefined;
          }
          this.expectedPusherState = PusherType.Undefined;
          break;
      }

      // Update state
      if (IsPusherAdapterEvent(eventData.CodeNumber))
        pusherState = GetCurrentPusherType();

      // Raise errors
      if (eventData.EventType == "EE")
        RaiseDeviceError(eventData);
    }
    #endregion  // DeviceDriver Events

    #region AgilentHPLC updated methods
    private bool IsPusherAdapterEvent(int eventNumber)
    {
      // True for codes 37712 to 37716, the values named in PusherAdapterStates.
      return !string.IsNullOrEmpty(Enum.GetName(typeof(PusherAdapterStates), eventNumber));
    }

    private void RaiseDeviceError(LCEventData eventData)
    {
      if (eventData != null && DeviceError != null)
      {
        if (this.synchronizationContext != null)
        {
          // Posted asynchronously; the handler is read again inside the delegate, so unsubscribing
          // before it runs drops the event.
          this.synchronizationContext.Post(delegate(object a)
          {
            DeviceError?.Invoke(this, new DeviceEventEventArgs(eventData));
          }, null);
        }
      }
    }

    private void RaiseDeviceError(LCReplyData replyData)
    {
      if (replyData != null && DeviceError != null)
      {
        if (this.synchronizationContext != null)
        {
          // Same posting rules as the event-data overload, carrying the reply instead.
          this.synchronizationContext.Post(delegate(object a)
          {
            DeviceError?.Invoke(this, new DeviceEventEventArgs(replyData));
          }, null);
        }
      }
    }

    private void RaiseDeviceCommandSucceeded(LCEventData eventData)
    {
      if (eventData != null && DeviceCommandSucceeded != null)
      {
        if (this.synchronizationContext != null)
        {
          // Posted asynchronously to the captured context and skipped when there is none or no
          // subscriber.
          this.synchronizationContext.Post(delegate(object a)
          {
            DeviceCommandSucceeded?.Invoke(this, new DeviceEventEventArgs(eventData));
          }, null);
        }
      }
    }

    private void RaiseDeviceCommandSucceeded(LCReplyData replyData)
    {
      if (replyData != null && DeviceCommandSucceeded != null)
      {
        if (this.synchronizationContext != null)
        {
          // Reply-based counterpart, used after accepted commands.
          this.synchronizationContext.Post(delegate(object a)
          {
            DeviceCommandSucceeded?.Invoke(this, new DeviceEventEventArgs(replyData));
          }, null);
        }
      }
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      // Removing a new delegate for the same method and target detaches the handler added in the
      // constructor; base disposal follows.
      if (base.DeviceDriver != null)
        base.DeviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(DeviceDriver_DataReceived);

      base.Dispose(disposing);
    }
  }
}
