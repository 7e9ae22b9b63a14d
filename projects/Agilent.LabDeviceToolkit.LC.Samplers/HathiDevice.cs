/*
 * Drives a sampler, a fraction-collector robot or a combined module by sending text commands
 * through the device driver and turning the replies into typed results such as bed layouts, arm
 * positions, valve states and capillary lists. The bed configuration, ODF data, module kind,
 * selected solvent and linked pumps are cached in fields. Driver events arriving on the driver
 * thread clear or update those caches. Results are reported by posting DeviceError,
 * DeviceCommandSucceeded and the change events to the synchronization context captured in the
 * constructor. Commands go to Module, to the fraction-collector module or to the sampler module,
 * and AfracoSelector temporarily points Module at the fraction collector and then restores the
 * constructor's module.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using Agilent.LabDeviceToolkit.IO;
    using Agilent.LabDeviceToolkit.LC.InstrumentControl;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;

    public partial class HathiDevice : LCDeviceBase
    {
        /// <summary>
        /// Upper bound for drawer numbers in GetDrawerNotationString; drawers outside 1..3 are
        /// written with the invalid character there.
        /// </summary>
        private const int BedNumberOfTrays = 3;
        /// <summary>
        /// Racks per drawer used by UnitLocation.GetLocationUserName to number racks across drawers
        /// in the classic P-style names.
        /// </summary>
        private const int BedNumberOfRacks = 3;

        /// <summary>
        /// Created once by CreateDataTables in the constructor and holding the single
        /// BedConfiguration table that QueryBedConfiguration selects from; QueryBedConfiguration
        /// reads it without a null check, so it must exist before GetContainerNameKey is called.
        /// </summary>
        private DataSet configurationDataSet;
        /// <summary>
        /// Built lazily by GetODFObjects and then reused for the life of the instance; nothing in
        /// this class resets it, so container and plate definitions stay as first read.
        /// </summary>
        private HathiODFObjects odfObjects;
        /// <summary>
        /// Cached bed layout. GetBedConfiguration fills it and never leaves it null on return, and
        /// event 29702 in DeviceDriver_DataReceived sets it back to null so that the next read
        /// queries the device again.
        /// </summary>
        private BedConfiguration bedConfiguration;
        /// <summary>
        /// Cached ODF listing, replaced only when GetODFObjectData(true) gets an accepted reply.
        /// </summary>
        private Dictionary<string, List<OdfItem>> odfObjectData;

        /// <summary>
        /// Backing field for Kind; Unknown doubles as "not yet determined".
        /// </summary>
        private ModuleKind kind;
        /// <summary>
        /// Resolved once in the constructor by serial match and never updated, so a module that
        /// appears later on the driver is not picked up.
        /// </summary>
        private LC1100Module afracoModule;
        /// <summary>
        /// Resolved once in the constructor; null means HasSampler is false and every sampler-only
        /// send returns an error reply instead of going out.
        /// </summary>
        private LC1100Module samplerModule;
        /// <summary>
        /// The module passed to the constructor, which SwitchToDefaultModule writes back into
        /// Module when an AfracoSelector is disposed.
        /// </summary>
        private LC1100Module defaultModule;

        /// <summary>
        /// Cache for SelectedSolvent, updated from the driver thread when event 33120 reports a
        /// different solvent.
        /// </summary>
        private SolventType selectedSolvent;
        /// <summary>
        /// Cache for SelectedPumpNeedlePath; only event 33121 assigns a defined value.
        /// </summary>
        private PumpNeedlePathType selectedPumpNeedlePath;
        private bool isInServiceMode;
        /// <summary>
        /// Cached pump links. GetPumpsLinkedWithSampler trusts the cache only while both fields are
        /// non-null, and the sampler events handled in DeviceDriver_DataReceived set both back to
        /// null.
        /// </summary>
        private LinkedPump analyticalPump;
        private LinkedPump preparativePump;

        /// <summary>
        /// Null when the instance is created on a thread without a context; every Raise method then
        /// posts nothing.
        /// </summary>
        protected SynchronizationContext synchronizationContext;

        /// <summary>
        /// Both events carry either the reply or the event data in DeviceEventEventArgs, and
        /// handlers run through the captured synchronization context, not on the calling thread.
        /// </summary>
        public event EventHandler<DeviceEventEventArgs> DeviceError;
        public event EventHandler<DeviceEventEventArgs> DeviceCommandSucceeded;

        /// <summary>
        /// Raised only when a 33120 event reports a solvent that differs from the cached one.
        /// </summary>
        public event EventHandler SelectedSolventChanged;

        /// <summary>
        /// Raised for every 33121 event, even when the reported path equals the cached one.
        /// </summary>
        public event EventHandler SelectedPumpNeedpePathChanged;

        /// <summary>
        /// The synchronization context must be captured on the user-interface thread, because every
        /// event of this class is posted to it. The fraction-collector and sampler lookups use the
        /// module passed in, so they have to run after Module is set.
        /// </summary>
        public HathiDevice(IxteVexDevDrv deviceDriver, LC1100Module module)
        {
            synchronizationContext = SynchronizationContext.Current;
            this.DeviceDriver = deviceDriver;
            this.Module = module;
            // Kept separately from Module because AfracoSelector overwrites Module and needs this
            // value to restore it.
            this.defaultModule = module;
            // Both lookups build their pattern from this module's serial, so either can return the
            // constructor's module itself when its type number already matches.
            this.afracoModule = this.FindAfraco();
            this.samplerModule = this.FindSampler();
            this.isInServiceMode = false;
            this.odfObjects = null;
            this.odfObjectData = null;
            this.kind = ModuleKind.Unknown;
            this.selectedSolvent = SolventType.Undefined;
            this.selectedPumpNeedlePath = PumpNeedlePathType.Undefined;
            this.analyticalPump = null;
            this.preparativePump = null;
            // The table must exist before any call to GetContainerNameKey, which reaches
            // QueryBedConfiguration.
            this.CreateDataTables();
            ICL_Instrument instrument = new ICL_Instrument(deviceDriver);
            // Subscribing is the last step, so events that arrive at once find every field
            // initialised; Dispose removes this handler.
            this.DeviceDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(this.DeviceDriver_DataReceived);
        }

        /// <summary>
        /// Only Waste looks at the tool: the needle and the FC valve get their own labels, and any
        /// other tool gets the generic waste label.
        /// </summary>
        public static string ConvertToUserName(ArmLocationType location, Tool tool)
        {
            switch (location)
            {
                case ArmLocationType.Home: return Strings.HathiArmLocationHome;
                case ArmLocationType.Park: return Strings.HathiArmLocationPark;
                case ArmLocationType.Draw: return Strings.HathiArmLocationDraw;
                case ArmLocationType.NeedleWash: return Strings.HathiArmLocationWash;
                case ArmLocationType.Bed: return Strings.HathiArmLocationBed;
                case ArmLocationType.Waste:
                    {
                        switch (tool)
                        {
                            case Tool.Needle: return Strings.HathiArmLocationWasteNeedle;
                            case Tool.FCValve: return Strings.HathiArmLocationWasteValve;
                            default: return Strings.HathiArmLocationWaste;
                        }
                    }
                case ArmLocationType.ReferenceVial: return Strings.HathiArmLocationReferenceVial;
                case ArmLocationType.ChangeNeedle: return Strings.HathiArmLocationChangeNeedle;
                case ArmLocationType.ChangeFCValve: return Strings.HathiArmLocationChangeFCValve;
                case ArmLocationType.Unknown: return Strings.HathiArmLocationUnknown;
            }
            // Every declared ArmLocationType value has a case above, so this is only reached for a
            // value cast from an undeclared number, which Enum.ToString renders as that number.
            return location.ToString();
        }

        public static string ConvertToUserName(SolventType solvent)
        {
            // Solvent1..Solvent3 have the values 1..3, so the cast passes the solvent's number as
            // the format argument; Solvent2 is passed as 2.
            return solvent == SolventType.Undefined ? Strings.Undefined : string.Format(Strings.SolventWithNumber, (int)solvent);
        }

        public static string ConvertToUserName(PumpNeedlePathType path)
        {
            // All four declared paths have a case, so the fallback below is only reached for an
            // undeclared number cast to the enum.
            switch (path)
            {
                case PumpNeedlePathType.Close: return Strings.PathClosed;
                case PumpNeedlePathType.OpenPathToSolvent: return Strings.PathToSolvent;
                case PumpNeedlePathType.OpenPathToWaste: return Strings.PathToWaste;
                case PumpNeedlePathType.Undefined: return Strings.Undefined;
            }
            return path.ToString();
        }

        public ModuleKind Kind
        {
            get
            {
                // Kind reads Module at the moment of the first call. If that call happens while an
                // AfracoSelector has switched Module, as GetIsAfraco inside GetArmLocation can,
                // the fraction collector's type is the one cached.
                if (this.kind == ModuleKind.Unknown)
                {
                    this.kind = this.GetModuleKind();
                }
                return this.kind;
            }
        }

        public bool HasSampler
        {
            // True when the constructor found a module of type 7169 with this module's serial,
            // which may be the constructor's module itself.
            get { return this.samplerModule != null; }
        }

        public LC1100Module AfracoModule
        {
            // Null when no module of type 7159 shares this module's serial.
            get { return this.afracoModule; }
        }

        public LC1100Module SamplerModule
        {
            get { return this.samplerModule; }
        }

        /// <summary>
        /// The list has four front positions (columns 1..4) followed by five back positions
        /// (columns 1..5), nine in total.
        /// </summary>
        public List<ReferenceVialPosition> ReferenceVialPositions
        {
            get
            {
                // A new list is built on every read, so callers can change it without affecting
                // later reads.
                List<ReferenceVialPosition> vialPositions = new List<ReferenceVialPosition>();
                // The front loop covers columns 1..4 and the back loop 1..5, exactly the ranges
                // the constructor accepts, so every entry has IsValid true.
                for (int column = 1; column < 5; column++)
                {
                    vialPositions.Add(new ReferenceVialPosition(ReferenceVialPosition.FrontBackType.Front, column));
                }
                for (int column = 1; column < 6; column++)
                {
                    vialPositions.Add(new ReferenceVialPosition(ReferenceVialPosition.FrontBackType.Back, column));
                }
                return vialPositions;
            }
        }

        public SolventType SelectedSolvent
        {
            get
            {
                // DeviceDriver_DataReceived also writes this field when event 33120 arrives, so a
                // read after such an event returns that value without sending a query.
                if (this.selectedSolvent == SolventType.Undefined)
                {
                    this.selectedSolvent = this.GetSelectedSolvent();
                }
                return this.selectedSolvent;
            }
        }

        public PumpNeedlePathType SelectedPumpNeedlePath
        {
            get
            {
                // GetSelectedPumpNeedlePath sends nothing and returns Undefined, so a defined
                // value only appears after a 33121 event has set the field.
                if (this.selectedPumpNeedlePath == PumpNeedlePathType.Undefined)
                {
                    this.selectedPumpNeedlePath = this.GetSelectedPumpNeedlePath();
                }
                return this.selectedPumpNeedlePath;
            }
        }

        public HathiODFObjects GetODFObjects()
        {
            // Built from the DeviceDriver and Module in effect at the first call, then returned
            // unchanged on every later call.
            if (this.odfObjects != null)
            {
                return this.odfObjects;
            }
            this.odfObjects = new HathiODFObjects(this.DeviceDriver, this.Module);
            return this.odfObjects;
        }

        public Dictionary<string, List<OdfItem>> GetODFObjectData()
        {
            // Prefers the cached data; the device is only asked when nothing has been read yet or
            // the last read failed.
            return this.GetODFObjectData(false);
        }

        /// <summary>
        /// Results are cached. A failed or rejected reply keeps the previous data, or null if
        /// nothing has been read yet.
        /// </summary>
        public Dictionary<string, List<OdfItem>> GetODFObjectData(bool doRefresh)
        {
            if (!doRefresh && this.odfObjectData != null)
            {
                return this.odfObjectData;
            }
            // The reply is parsed by OdfItem.ParseODFCommandReply into a dictionary keyed by ODF
            // object name; QueryPossibleCapillaries and QueryCapillaryVolumes read its
            // obs_capillary and metering entries.
            LCReplyData replyData = this.SendCommandSynchronously("LIST \"~ODF:OBJECTDATA\"");
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.odfObjectData = OdfItem.ParseODFCommandReply(replyData);
            }

            return this.odfObjectData;
        }
        public List<string> GetContainerDefinitionFromODF(string database, string nameKey)
        {
            HathiODFObjects odfObjects = this.GetODFObjects();
            // Goes through the cached ODF objects, so definitions added on the device after the
            // first GetODFObjects call are not seen.
            return odfObjects.GetObjectDataByNameKey(database, nameKey);
        }

        public CustomContainerData GetContainerData(string nameKey)
        {
            // List.Find returns null when no container matches, and callers such as
            // GetUnitConfiguration2 test for that.
            HathiODFObjects odfObjects = this.GetODFObjects();

            // Name keys are compared without regard to case. A null key matches only an empty
            // object key.
            return odfObjects.ContainerDataDefaultAndUser.Find(temp => temp.ObjectNameKey.ToLower() == (nameKey?.ToLower() ?? string.Empty));
        }

        public CustomContainerDataPlate GetPlateData(string nameKey)
        {
            // Unlike GetContainerData, this is a plain key lookup, so the key must match the
            // stored plate key as the PlateData collection compares it; an unknown key gives null.
            HathiODFObjects odfObjects = this.GetODFObjects();

            return (odfObjects.PlateData.ContainsKey(nameKey)) ? odfObjects.PlateData[nameKey] : null;
        }

        /// <summary>
        /// The configuration is cached until event 29702 clears it. The newer listing is tried
        /// first; the old listing is only read when the newer one returns null. Any exception
        /// during parsing is swallowed, and whatever was parsed up to that point is returned.
        /// </summary>
        public BedConfiguration GetBedConfiguration()
        {
            if (this.bedConfiguration != null)
            {
                return this.bedConfiguration;
            }
            // The newer BED_LOCATIONS2 listing is tried first; the older listing below runs only
            // when that returns null.
            this.bedConfiguration = this.GetBedConfiguration2();
            if (this.bedConfiguration != null)
            {
                return this.bedConfiguration;
            }
            // The empty configuration is stored in the cache before the device is asked, so a
            // failed or rejected listing still leaves a non-null, possibly empty cache that later
            // calls return without asking again until event 29702 clears it.
            this.bedConfiguration = new BedConfiguration();
            try
            {
                // Each record value is a comma-separated line: field 0 tray, 1 rack, 2 association
                // flag, 5 name key, 6 display name, 7 serial, 8 loading location, 9 plate key from
                // the controller, 10 rotation, 11 shadow copy key, 12 mismatch flag and 13 ODF
                // location index.
                LCReplyData replyData = this.SendCommandSynchronously("LIST \"BED_LOCATIONS\"");
                if ((replyData != null) && replyData.IsAcceptedCommand)
                {
                    if (replyData.AdditionalLabDeviceData != null)
                    {
                        LCListData listReplyData = replyData.AdditionalLabDeviceData as LCListData;
                        if (listReplyData != null)
                        {
                            int listIndex = -1;
                            int tray = -1;
                            int rack = -1;
                            foreach (LCListDataRecord lCListDataRecord in listReplyData.Data)
                            {
                                foreach (string str in lCListDataRecord.Values)
                                {
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        // Quotes are removed and each field is trimmed, so a field
                                        // sent as a quoted key with spaces around it reaches the
                                        // comparisons below as the bare key.
                                        var split = str.Split(new char[] { ',' });
                                        for (int index = 0; index < split.Length; index++)
                                        {
                                            split[index] = split[index].Replace("\"", string.Empty).Trim();
                                        }
                                        // Records with 13 or fewer fields are skipped because
                                        // index 13 (ODF location index) is read below.
                                        if (split.Length <= 13)
                                        {
                                            continue;
                                        }
                                        listIndex++;
                                        // A tray or rack that is not an integer drops the record
                                        // before anything is added, so no empty tray entry is
                                        // created for it.
                                        if (!int.TryParse(split[0], out tray))
                                        {
                                            continue;
                                        }
                                        if (!int.TryParse(split[1], out rack))
                                        {
                                            continue;
                                        }
                                        // These are maxima, not counts: records for trays 1, 3 and
                                        // 2 give HighestTrayNumber 3, and gaps in the numbering
                                        // are possible.
                                        this.bedConfiguration.HighestTrayNumber = Math.Max(this.bedConfiguration.HighestTrayNumber, tray);
                                        this.bedConfiguration.HighestRackNumber = Math.Max(this.bedConfiguration.HighestRackNumber, rack);
                                        // A tray entry is created the first time any of its racks
                                        // is seen.
                                        if (!this.bedConfiguration.ConfigurationData.ContainsKey(tray))
                                        {
                                            this.bedConfiguration.ConfigurationData.Add(tray, new Dictionary<int, BedLocation>());
                                        }
                                        BedLocation bedLocation;
                                        // A repeated tray and rack reuses the existing location,
                                        // and the later record overwrites its fields.
                                        if (this.bedConfiguration.ConfigurationData[tray].ContainsKey(rack))
                                        {
                                            bedLocation = this.bedConfiguration.ConfigurationData[tray][rack];
                                        }

                                        
                                        else
                                        {
                                            bedLocation = new BedLocation();
                                            this.bedConfiguration.ConfigurationData[tray].Add(rack, bedLocation);
                                        }
                                        bedLocation.Tray = tray;
                                        bedLocation.Rack = rack;
                                        // Only the exact text 1 counts as associated; 0, an empty
                                        // field or anything else gives false.
                                        bedLocation.IsAssociated = split[2] == "1";
                                        bedLocation.NameKey = split[5];
                                        bedLocation.NiceName = split[6];
                                        // An empty display name falls back to the name key so that
                                        // the user interface always has a label.
                                        if (string.IsNullOrEmpty(bedLocation.NiceName))
                                        {
                                            bedLocation.NiceName = bedLocation.NameKey;
                                        }
                                        bedLocation.Serial = split[7];
                                        try
                                        {
                                            // Enum.Parse accepts a name or a number here. Text
                                            // that is neither falls back to Unknown.
                                            bedLocation.LoadingLocation = (BedLocation.LoadingLocationType)Enum.Parse(
                                                typeof(BedLocation.LoadingLocationType), split[8]);
                                        }
                                        catch { bedLocation.LoadingLocation = BedLocation.LoadingLocationType.Unknown; }
                                        bedLocation.PlateNameKeyFromController = split[9];
                                        try
                                        {
                                            bedLocation.PlateRotation = (BedLocation.PlateRotationType)
                                                Enum.Parse(typeof(BedLocation.PlateRotationType), split[10]);
                                        }
                                            catch { bedLocation.PlateRotation = BedLocation.PlateRotationType.Unknown; }
                                        bedLocation.PlateNameKeyShadowCopy = split[11];
                                        // Same rule as the association flag: only 1 marks a
                                        // mismatch between the plate keys.
                                        bedLocation.IsPlateNameMismatch = split[12] == "1";
                                        // The location index is read from the record itself. This
                                        // overwrites the running listIndex counter.
                                        if (int.TryParse(split[13], out listIndex))
                                        {
                                            bedLocation.OdfLocationIndex = listIndex;
                                        }
                                        else
                                        {
                                            // -1 marks a location whose ODF index could not be
                                            // read.
                                            bedLocation.OdfLocationIndex = -1;
                                        }
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A null reply also ends up here; RaiseDeviceError ignores null, so no error
                    // is posted in that case.
                    this.RaiseDeviceError(replyData);
                }
            }
            catch
            {
            }
            return this.bedConfiguration;
        }
        /// <summary>
        /// Reads the JSON-style BED_LOCATIONS2 listing. It returns null when the device rejects the
        /// command with code 0x1f5, or when any record is empty or cannot be parsed.
        /// GetBedConfiguration then falls back to the comma-separated BED_LOCATIONS listing.
        /// </summary>
        private BedConfiguration GetBedConfiguration2()
        {
            if (this.bedConfiguration != null)
            {
                return this.bedConfiguration;
            }
            // The result is built in a local object, not in the field, so GetBedConfiguration
            // alone decides what ends up cached.
            BedConfiguration bedConfiguration = new BedConfiguration();
            try
            {
                LCReplyData replyData = this.SendCommandSynchronously("LIST \"BED_LOCATIONS2\"");
                // Only a rejection with code 0x1f5 asks for the older listing. Any other
                // rejection, or a null reply, reaches the else branch below and returns an empty
                // configuration, which GetBedConfiguration then caches without trying the
                // fallback.
                if (((replyData != null) && !replyData.IsAcceptedCommand) && (replyData.CodeNumber == 0x1f5))
                {
                    return null;
                }
                if ((replyData != null) && replyData.IsAcceptedCommand)
                {
                    if (replyData.AdditionalLabDeviceData != null)
                    {
                        LCListData listReplyData = replyData.AdditionalLabDeviceData as LCListData;
                        if (listReplyData != null)
                        {
                            int listIndex = -1;
                            int tray = -1;
                            int rack = -1;
                            foreach (LCListDataRecord lCListDataRecord in listReplyData.Data)
                            {
                                foreach (string str in lCListDataRecord.Values)
                                {
                                    // Double quotes are swapped for single quotes and the outer
                                    // single quotes are trimmed before the record goes to the JSON
                                    // parser.
                                    Dictionary<string, object> data = OdfItem.ParseJSON(str.Replace("\"", "'").Trim(new char[] { '\'' }));
                                    // An empty or unparsable record returns null even after
                                    // earlier records were parsed, so those earlier records are
                                    // discarded and the older listing is read instead.
                                    if ((data == null) || (data.Count == 0))
                                    {
                                        return null;
                                    }
                                    listIndex++;
                                    // DRAWER and CONTAINER must both be present and numeric, or
                                    // the record is skipped. Later missing keys also skip the rest
                                    // of the record, but the location has already been created
                                    // with its tray and rack by then, so it stays in the result
                                    // with only the fields read so far.
                                    if (data.ContainsKey("DRAWER"))
                                    {
                                        try
                                        {
                                            // Convert.ToInt32 accepts numbers and numeric text as
                                            // the JSON parser may return them; anything else
                                            // throws and only this record is skipped.
                                            tray = Convert.ToInt32(data["DRAWER"]);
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
                                    if (data.ContainsKey("CONTAINER"))
                                    {
                                        try
                                        {
                                            rack = Convert.ToInt32(data["CONTAINER"]);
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
                                    // The maxima are raised as soon as tray and rack parse, before
                                    // the other keys are checked, so a record that is later cut
                                    // short still counts towards them.
                                    bedConfiguration.HighestTrayNumber = Math.Max(bedConfiguration.HighestTrayNumber, tray);
                                    bedConfiguration.HighestRackNumber = Math.Max(bedConfiguration.HighestRackNumber, rack);
                                    if (!bedConfiguration.ConfigurationData.ContainsKey(tray))
                                    {
                                        bedConfiguration.ConfigurationData.Add(tray, new Dictionary<int, BedLocation>());
                                    }
                                    BedLocation TheBedLocation;
                                    if (bedConfiguration.ConfigurationData[tray].ContainsKey(rack))
                                    {
                                        TheBedLocation = bedConfiguration.ConfigurationData[tray][rack];
                                    }
                                    else
                                    {
                                        TheBedLocation = new BedLocation();
                                        bedConfiguration.ConfigurationData[tray].Add(rack, TheBedLocation);
                                    }
                                    TheBedLocation.Tray = tray;
                                    TheBedLocation.Rack = rack;
                                    if (data.ContainsKey("AVAILABLE"))
                                    {
                                        try
                                        {
                                            // AVAILABLE equal to 1 marks the location associated;
                                            // any other number gives false.
                                            TheBedLocation.IsAssociated = Convert.ToInt32(data["AVAILABLE"]) == 1;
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
                                    if (data.ContainsKey("KEY"))
                                    {
                                        // Convert.ToString turns a null value into an empty
                                        // string, so a KEY present with no value still gives a
                                        // non-null name key.
                                        TheBedLocation.NameKey = Convert.ToString(data["KEY"]);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    if (data.ContainsKey("NICENAME"))
                                    {
                                        TheBedLocation.NiceName = Convert.ToString(data["NICENAME"]);
                                        // An empty display name falls back to the name key, as in
                                        // the comma-separated listing.
                                        if (string.IsNullOrEmpty(TheBedLocation.NiceName))
                                        {
                                            TheBedLocation.NiceName = TheBedLocation.NameKey;
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    // The key lookups are case-sensitive, and "serial",
                                    // "assignment" and "shadowkey" are looked up in lower case.
                                    // Serial and the shadow key are optional; a record without
                                    // them still completes.
                                    if (data.ContainsKey("serial"))
                                    {
                                        TheBedLocation.Serial = Convert.ToString(data["serial"]);
                                    }
                                    if (data.ContainsKey("LOCATIONINDEXBACKREF"))
                                    {
                                        try
                                        {
                                            // A back-reference that is present but not numeric
                                            // gives -1 and the record continues, unlike the
                                            // required keys above, which skip the record.
                                            TheBedLocation.OdfLocationIndex = Convert.ToInt32(data["LOCATIONINDEXBACKREF"]);
                                        }
                                        catch
                                        {
                                            TheBedLocation.OdfLocationIndex = -1;
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    if (data.ContainsKey("LOCATIONTYPE"))
                                    {
                                        try
                                        {
                                            // The number is turned back into text so that
                                            // Enum.Parse maps it by numeric value. A value outside
                                            // the enum is not rejected by Enum.Parse and gets
                                            // stored as that number.
                                            int theEnumAsInt = Convert.ToInt32(data["LOCATIONTYPE"]);
                                            TheBedLocation.LoadingLocation = (BedLocation.LoadingLocationType)Enum.Parse(
                                                typeof(BedLocation.LoadingLocationType), theEnumAsInt.ToString());
                                        }
                                        catch
                                        {
                                            TheBedLocation.LoadingLocation = BedLocation.LoadingLocationType.Unknown;
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                    if (data.ContainsKey("assignment"))
                                    {
                                        try
                                        {
                                            // A missing or non-object assignment leaves the plate
                                            // fields unset, and no exception is raised.
                                            Dictionary<string, object> temp = data["assignment"] as Dictionary<string, object>;
                                            if (temp != null)
                                            {
                                                if (temp.ContainsKey("KEY"))
                                                {
                                                    TheBedLocation.PlateNameKeyFromController = Convert.ToString(temp["KEY"]);
                                                }
                                                else
                                                {
                                                    continue;
                                                }
                                                if (temp.ContainsKey("MISSMATCH"))
                                                {
                                                    try
                                                    {
                                                        // A non-numeric mismatch flag counts as no mismatch
                                                        // instead of skipping the record.
                                                        TheBedLocation.IsPlateNameMismatch = Convert.ToInt32(temp["MISSMATCH"]) == 1;
                                                    }
                                                    catch
                                                    {
                                                        TheBedLocation.IsPlateNameMismatch = false;
                                                    }
                                                }
                                                else
                                                {
                                                    continue;
                                                }
                                                if (temp.ContainsKey("ROTATION"))
                                                {
                                                    try
                                                    {
                                                        int theEnumAsInt = Convert.ToInt32(temp["ROTATION"]);
                                                        // As with LOCATIONTYPE, the number is turned back
                                                        // into text so that Enum.Parse maps it by value; 2
                                                        // gives Degree90.
                                                        TheBedLocation.PlateRotation = (BedLocation.PlateRotationType)Enum.Parse(
                                                            typeof(BedLocation.PlateRotationType), theEnumAsInt.ToString());
                                                    }
                                                    catch
                                                    {
                                                        TheBedLocation.PlateRotation = BedLocation.PlateRotationType.Unknown;
                                                    }
                                                }
                                                else
                                                {
                                                    continue;
                                                }
                                                if (temp.ContainsKey("shadowkey"))
                                                {
                                                    TheBedLocation.PlateNameKeyShadowCopy = Convert.ToString(temp["shadowkey"]);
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
                    // As in the older listing, a null reply reaches this branch and posts nothing.
                    this.RaiseDeviceError(replyData);
                }
            }
            catch
            {
            }
            return bedConfiguration;
        }
        /// <summary>
        /// A tray and rack with no entry return a new, empty BedLocation instead of null. Callers
        /// therefore cannot use a null check to detect a missing location.
        /// </summary>
        public BedLocation GetBedLocation(int tray, int rack)
        {
            // GetBedConfiguration always leaves the field non-null on return, so the second check
            // below only matters if event 29702 cleared the cache in between.
            if (this.bedConfiguration == null)
            {
                this.GetBedConfiguration();
            }
            if (this.bedConfiguration != null)
            {
                Dictionary<int, Dictionary<int, BedLocation>> configurationData = this.bedConfiguration.ConfigurationData;
                if ((configurationData.ContainsKey(tray) && configurationData[tray].ContainsKey(rack)))
                {
                    return configurationData[tray][rack];
                }
            }
            return new BedLocation();
        }

        /// <summary>
        /// Builds per-unit geometry from the BED_UNITS listing. It then adds an empty entry for
        /// every bed location that has no units, so every tray and rack in the bed configuration
        /// appears in the result. Failures are swallowed, and a partial result is returned.
        /// </summary>
        public UnitConfiguration GetUnitConfiguration()
        {
            UnitConfiguration unitConfiguration = new UnitConfiguration();
            try
            {
                // Each BED_UNITS record describes one unit: field 0 drawer, 1 rack, 2 association
                // flag, 3 unit number, 4..7 row start, column start, row end and column end, 8
                // volume and 9 grid type.
                LCReplyData replyData = this.SendCommandSynchronously("LIST \"BED_UNITS\"");
                if ((replyData != null) && replyData.IsAcceptedCommand)
                {
                    if (replyData.AdditionalLabDeviceData != null)
                    {
                        LCListData listReplyData = replyData.AdditionalLabDeviceData as LCListData;
                        if (listReplyData != null)
                        {
                            int listIndex = -1;
                            int drawerNumber = -1;
                            int rackNumber = -1;
                            int unitNumber = -1;
                            foreach (LCListDataRecord lCListDataRecord in listReplyData.Data)
                            {
                                foreach (string str in lCListDataRecord.Values)
                                {
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        var split = str.Split(new char[] { ',' });
                                        for (int index = 0; index < split.Length; index++)
                                        {
                                            split[index] = split[index].Replace("\"", string.Empty).Trim();
                                        }
                                        // Records need at least ten fields because the grid type
                                        // is read from index 9.
                                        if (split.Length <= 9)
                                        {
                                            continue;
                                        }
                                        listIndex++;
                                        // A drawer or rack that is not an integer drops the record
                                        // before any location is created.
                                        if (!int.TryParse(split[0], out drawerNumber))
                                        {
                                            continue;
                                        }
                                        if (!int.TryParse(split[1], out rackNumber))
                                        {
                                            continue;
                                        }
                                        unitConfiguration.HighestTrayNumber = Math.Max(unitConfiguration.HighestTrayNumber, drawerNumber);
                                        unitConfiguration.HighestRackNumber = Math.Max(unitConfiguration.HighestRackNumber, rackNumber);
                                        if (!unitConfiguration.ConfigurationData.ContainsKey(drawerNumber))
                                        {
                                            unitConfiguration.ConfigurationData.Add(drawerNumber, new Dictionary<int, UnitLocation>());
                                        }
                                        UnitLocation location;
                                        // Several unit records for one rack share a single
                                        // UnitLocation, and each adds or updates one entry in its
                                        // Units dictionary.
                                        if (unitConfiguration.ConfigurationData[drawerNumber].ContainsKey(rackNumber))
                                        {
                                            location = unitConfiguration.ConfigurationData[drawerNumber][rackNumber];
                                        }
                                        else
                                        {
                                            location = new UnitLocation();
                                            unitConfiguration.ConfigurationData[drawerNumber].Add(rackNumber, location);
                                        }
                                        location.Drawer = drawerNumber;
                                        location.Rack = rackNumber;
                                        // The raw record is kept as it arrived, with quotes still
                                        // present. Each new unit record for the same rack
                                        // overwrites it.
                                        location.RecordData = str;
                                        if (!int.TryParse(split[3], out unitNumber))
                                        {
                                            continue;
                                        }
                                        // Unit numbers below 1 are raised to 1, so that unitNumber
                                        // - 1 is a valid index into the plate grid lists below.
                                        unitNumber = Math.Max(unitNumber, 1);
                                        UnitType unitType;
                                        // A repeated unit number on the same rack reuses the
                                        // UnitType, and the later record overwrites its fields.
                                        if (location.Units.ContainsKey(unitNumber))
                                        {
                                            unitType = location.Units[unitNumber];
                                        }
                                        else
                                        {
                                            unitType = new UnitType();
                                            location.Units.Add(unitNumber, unitType);
                                        }
                                        unitType.Drawer = drawerNumber;
                                        unitType.Rack = rackNumber;
                                        unitType.UnitNumber = unitNumber;
                                        // Rotation starts as Unknown and is only replaced when the
                                        // plate query below is accepted.
                                        unitType.PlateRotation = UnitType.PlateRotationType.Unknown;
                                        // The association flag is stored on the location, not the
                                        // unit, so the last record for a rack decides it.
                                        location.IsAssociated = split[2] == "1";
                                        // Numeric geometry fields that fail to parse are stored as
                                        // -1. The shared listIndex variable is only used as a
                                        // parse target here.
                                        if (int.TryParse(split[4], out listIndex))
                                        {
                                            unitType.RowStart = listIndex;
                                        }
                                        else
                                        {
                                            unitType.RowStart = -1;
                                        }
                                        if (int.TryParse(split[5], out listIndex))
                                        {
                                            unitType.ColumnStart = listIndex;
                                        }
                                        else
                                        {
                                            unitType.ColumnStart = -1;
                                        }
                                        if (int.TryParse(split[6], out listIndex))
                                        {
                                            unitType.RowEnd = listIndex;
                                        }
                                        else
                                        {
                                            unitType.RowEnd = -1;
                                        }
                                        if (int.TryParse(split[7], out listIndex))
                                        {
                                            unitType.ColumnEnd = listIndex;
                                        }
                                        else
                                        {
                                            unitType.ColumnEnd = -1;
                                        }
                                        if (int.TryParse(split[8], out listIndex))
                                        {
                                            unitType.Volume = listIndex;
                                        }
                                        else
                                        {
                                            unitType.Volume = -1;
                                        }
                                        try
                                        {
                                            // Enum.Parse accepts a member name or a number, so 2
                                            // gives Vial; text that is neither falls back to
                                            // Unknown.
                                            unitType.GridType = (UnitType.UnitGridType)Enum.Parse(typeof(UnitType.UnitGridType), split[9]);
                                        }
                                        catch { unitType.GridType = UnitType.UnitGridType.Unknown; }

                                        // GetBedLocation may load the bed configuration here, and
                                        // for an unknown tray and rack it returns a new empty
                                        // location rather than null, so the check below passes and
                                        // ContainerUserName and PlateName stay null.
                                        BedLocation tempBedLocation = this.GetBedLocation(drawerNumber, rackNumber);
                                        if (tempBedLocation != null)
                                        {
                                            unitType.ContainerUserName = tempBedLocation.NiceName;
                                            unitType.PlateName = tempBedLocation.PlateNameKeyShadowCopy;
                                        }
                                        string nameKey;
                                        int plateType;
                                        // This asks the device for each unit record, so listing a
                                        // bed costs one round trip for every unit.
                                        if (this.GetPlateTypeAndRotation(drawerNumber, rackNumber, out nameKey, out plateType).IsAcceptedCommand)
                                        {
                                            // The rotation number is cast directly, so a value
                                            // that is not a declared PlateRotationType is kept as
                                            // that number.
                                            unitType.PlateRotation = (UnitType.PlateRotationType)plateType;
                                            unitType.NameKey = nameKey;
                                            // For plates loaded into a rack, linear addressing is
                                            // taken from the plate definition matching the
                                            // device's name key. For built-in locations, the
                                            // container's own first plate is used instead and
                                            // overrides that value.
                                            if ((tempBedLocation == null || tempBedLocation.LoadingLocation != BedLocation.LoadingLocationType.BuiltIn)
                                                && !string.IsNullOrEmpty(nameKey))
                                            {
                                                CustomContainerDataPlate plateData = GetPlateData(nameKey);
                                                // unitNumber - 1 is at least 0 because of the raise
                                                // to 1 above, and the Count check keeps the index
                                                // inside the plate's grids.
                                                if (plateData != null && unitNumber - 1 < plateData.Grids.Count)
                                                {
                                                    unitType.IsLinearAddressed = plateData.Grids[unitNumber - 1].IsIndexAddressed == 1;
                                                }
                                            }
                                        }
                                        if (tempBedLocation != null && tempBedLocation.LoadingLocation == BedLocation.LoadingLocationType.BuiltIn)
                                        {
                                            // The container is looked up by the bed location's
                                            // name key, and only the first plate of its first
                                            // location is consulted.
                                            CustomContainerData containerData = GetContainerData(tempBedLocation.NameKey);
                                            if (containerData != null && containerData.Locations.Count > 0)
                                            {
                                                CustomContainerDataLocation location_ = containerData.Locations[0];
                                                if (location_.Plates.Count > 0 && unitNumber - 1 < location_.Plates[0].Grids.Count)
                                                {
                                                    unitType.IsLinearAddressed = location_.Plates[0].Grids[unitNumber - 1].IsIndexAddressed == 1;
                                                }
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
                    // A null reply posts nothing here as well, and the method goes on to add the
                    // placeholder locations below.
                    this.RaiseDeviceError(replyData);
                }
            }
            catch
            {
            }

            // GetBedConfiguration may answer from its cache here. The placeholders added below do
            // not raise HighestTrayNumber or HighestRackNumber, which reflect unit records only.
            BedConfiguration bedConfiguration = this.GetBedConfiguration();
            foreach (int drawerKey in bedConfiguration.ConfigurationData.Keys)
            {
                if (!unitConfiguration.ConfigurationData.ContainsKey(drawerKey))
                {
                    unitConfiguration.ConfigurationData.Add(drawerKey, new Dictionary<int, UnitLocation>());
                }
                foreach (int rackKey in bedConfiguration.ConfigurationData[drawerKey].Keys)
                {
                    if (!unitConfiguration.ConfigurationData[drawerKey].ContainsKey(rackKey))
                    {
                        UnitLocation emptyLocation = new UnitLocation();
                        emptyLocation.Drawer = drawerKey;
                        emptyLocation.Rack = rackKey;
                        // The placeholder takes its association flag from the bed listing, since
                        // there is no unit record to read it from.
                        emptyLocation.IsAssociated = bedConfiguration.ConfigurationData[drawerKey][rackKey].IsAssociated;
                        // The placeholder record holds the drawer, the rack and eight zeros,
                        // giving the same ten fields as a device record.
                        emptyLocation.RecordData = string.Format(CultureInfo.InvariantCulture, "{0},{1},0,0,0,0,0,0,0,0", drawerKey, rackKey);
                        unitConfiguration.ConfigurationData[drawerKey].Add(rackKey, emptyLocation);
                    }
                }
            }
            return unitConfiguration;
        }

        /// <summary>
        /// Builds the same structure as GetUnitConfiguration, but from the BED_LOCATIONS2 data and
        /// the container definitions. A device that rejects BED_LOCATIONS2 gives the bed of the
        /// BED_LOCATIONS listing, as GetBedConfiguration falls back to it.
        /// </summary>
        public UnitConfiguration GetUnitConfiguration2()
        {
            UnitConfiguration unitConfiguration = new UnitConfiguration();
            // Unlike GetUnitConfiguration, the maxima come from the bed configuration, and every
            // bed location gets a UnitLocation whether or not its container defines grids.
            BedConfiguration bedConfiguration = this.GetBedConfiguration();
            unitConfiguration.HighestRackNumber = bedConfiguration.HighestRackNumber;
            unitConfiguration.HighestTrayNumber = bedConfiguration.HighestTrayNumber;
            foreach (int tray in bedConfiguration.ConfigurationData.Keys)
            {
                if (!unitConfiguration.ConfigurationData.ContainsKey(tray))
                {
                    unitConfiguration.ConfigurationData.Add(tray, new Dictionary<int, UnitLocation>());
                }
                foreach (int rack in bedConfiguration.ConfigurationData[tray].Keys)
                {
                    BedLocation bedLocation = bedConfiguration.ConfigurationData[tray][rack];
                    UnitLocation location;
                    // The parsers store each location under the rack they also assign to Rack, so
                    // this normally finds nothing and creates a new location.
                    if (unitConfiguration.ConfigurationData[tray].ContainsKey(bedLocation.Rack))
                    {
                        location = unitConfiguration.ConfigurationData[tray][bedLocation.Rack];
                    }
                    else
                    {
                        location = new UnitLocation();
                        unitConfiguration.ConfigurationData[tray].Add(bedLocation.Rack, location);
                    }
                    location.Drawer = tray;
                    location.Rack = bedLocation.Rack;
                    location.IsAssociated = bedLocation.IsAssociated;
                    // This placeholder stays in place when the container is unknown or has no
                    // grids; otherwise it is rebuilt for each grid below.
                    location.RecordData = string.Format(
                        CultureInfo.InvariantCulture, "{0},{1},0,0,0,0,0,0,0,0", tray, bedLocation.Rack);

                    // A name key that matches no container leaves the location with no units.
                    CustomContainerData container = GetContainerData(bedLocation.NameKey);
                    if (container == null)
                    {
                        continue;
                    }
                    foreach (CustomContainerDataLocation location_ in container.Locations)
                    {
                        foreach (CustomContainerDataPlate plate in location_.Plates)
                        {
                            if (plate == null)
                            {
                                continue;
                            }
                            foreach (CustomContainerDataGrid grid in plate.Grids)
                            {
                                if (grid == null)
                                {
                                    continue;
                                }
                                UnitType unitType;
                                // Units are keyed by grid index, so grids with the same index in
                                // different plates or locations of one container merge into one
                                // UnitType, with the later grid overwriting its fields.
                                if (location.Units.ContainsKey(grid.Index))
                                {
                                    unitType = location.Units[grid.Index];
                                }
                                else
                                {
                                    unitType = new UnitType();
                                    location.Units.Add(grid.Index, unitType);
                                }

                                // Grid point counts are stored in the End fields, and grid start
                                // indexes in the Start fields.
                                unitType.ColumnEnd = grid.NumberOfPointsX;
                                unitType.ColumnStart = grid.StartIndexX;
                                unitType.Drawer = tray;
                                unitType.Rack = location.Rack;
                                try
                                {
                                    unitType.GridType = (UnitType.UnitGridType)grid.GridType;
                                }
                                catch
                                {
                                    unitType.GridType = UnitType.UnitGridType.Unknown;
                                }
                                bool updateGridData = true;
                                unitType.Rack = bedLocation.Rack;
                                if (updateGridData)
                                {
                                    unitType.RowEnd = grid.NumberOfPointsY;
                                    unitType.RowStart = grid.StartIndexY;
                                    unitType.UnitNumber = grid.Index;
                                    unitType.Volume = grid.Volume;
                                }

                                // The rotation from the bed listing is only an initial value. A
                                // successful plate query below replaces it with the device's
                                // current rotation.
                                switch (bedLocation.PlateRotation)
                                {
                                    case BedLocation.PlateRotationType.Unknown:
                                        unitType.PlateRotation = UnitType.PlateRotationType.Unknown;
                                        break;
                                    case BedLocation.PlateRotationType.Degree0:
                                        unitType.PlateRotation = UnitType.PlateRotationType.Degree0;
                                        break;
                                    case BedLocation.PlateRotationType.Degree90:
                                        unitType.PlateRotation = UnitType.PlateRotationType.Degree90;
                                        break;
                                    case BedLocation.PlateRotationType.Degree270:
                                        unitType.PlateRotation = UnitType.PlateRotationType.Degree270;
                                        break;
                                    default:
                                        unitType.PlateRotation = UnitType.PlateRotationType.Unknown;
                                        break;
                                }
                                // This normally returns the same object as bedLocation, read again
                                // through the cached configuration.
                                BedLocation tempBedLocation = this.GetBedLocation(tray, unitType.Rack);
                                if (tempBedLocation != null)
                                {
                                    unitType.ContainerUserName = tempBedLocation.NiceName;
                                    unitType.PlateName = tempBedLocation.PlateNameKeyShadowCopy;
                                }
                                string nameKey;
                                int plateType;
                                // The plate query runs once per grid, so a container with many
                                // grids costs as many round trips to the device.
                                if (this.GetPlateTypeAndRotation(tray, unitType.Rack, out nameKey, out plateType).IsAcceptedCommand)
                                {
                                    unitType.PlateRotation = (UnitType.PlateRotationType)plateType;
                                    unitType.NameKey = nameKey;
                                    if ((tempBedLocation == null || tempBedLocation.LoadingLocation != BedLocation.LoadingLocationType.BuiltIn)
                                        && !string.IsNullOrEmpty(nameKey))
                                    {
                                        CustomContainerDataPlate plateData = GetPlateData(nameKey);
                                        if (plateData != null && unitType.UnitNumber - 1 < plateData.Grids.Count)
                                        {
                                            unitType.IsLinearAddressed = plateData.Grids[unitType.UnitNumber - 1].IsIndexAddressed == 1;
                                        }
                                    }
                                }
                                // For built-in locations the container already in hand is used,
                                // rather than a second container lookup as GetUnitConfiguration
                                // does.
                                if (tempBedLocation != null && tempBedLocation.LoadingLocation == BedLocation.LoadingLocationType.BuiltIn)
                                {
                                    if (container.Locations.Count > 0)
                                    {
                                        CustomContainerDataLocation firstLocation = container.Locations[0];
                                        if (firstLocation.Plates.Count > 0 && unitType.UnitNumber - 1 < firstLocation.Plates[0].Grids.Count)
                                        {
                                            unitType.IsLinearAddressed = firstLocation.Plates[0].Grids[unitType.UnitNumber - 1].IsIndexAddressed == 1;
                                        }
                                    }
                                }

                                // The record is rebuilt for every grid, so after the loop it
                                // describes the last grid of the rack.
                                location.RecordData = string.Format(
                                    CultureInfo.InvariantCulture,
                                    "{0},{1},{2},{3},{4},{5},{6},{7},{8},{9}",
                                    tray,
                                    location.Rack,
                                    location.IsAssociated ? 1 : 0,
                                    grid.Index,
                                    unitType.RowStart,
                                    unitType.ColumnStart,
                                    unitType.RowEnd,
                                    unitType.ColumnEnd,
                                    unitType.Volume,
                                    grid.GridType);
                            }
                        }
                    }
                }
            }
            return unitConfiguration;
        }

        public string GetContainerNameKey(int tray, int rack)
        {
            // The local DataTable is never filled, so the bed configuration gives the name key
            // when it has no row.
            DataRow[] rows = this.QueryBedConfiguration(tray, rack, true);
            // No row is ever added to the table, so this branch is the one that supplies the name
            // key.
            if ((rows == null) || (rows.Length == 0))
            {
                BedLocation location = this.GetBedLocationData(tray, rack);
                // A location that is not associated gives an empty string even when a name key is
                // stored for it.
                return (location.IsAssociated && (location.NameKey != null)) ? location.NameKey : string.Empty;
            }
            return Convert.ToString(rows[0]["NameKey"]);
        }

        public BedLocation GetBedLocationData(int tray, int rack)
        {
            // Same lookup as GetBedLocation, but always through GetBedConfiguration, and a missing
            // slot gives a location explicitly marked as not associated.
            BedConfiguration bedConfiguration = this.GetBedConfiguration();
            if (bedConfiguration.ConfigurationData.ContainsKey(tray) && bedConfiguration.ConfigurationData[tray].ContainsKey(rack))
            {
                return bedConfiguration.ConfigurationData[tray][rack];
            }
            return new BedLocation { IsAssociated = false };
        }

        /// <summary>
        /// Sends "~RDY?" and tests for an exact match in the comma-separated not-ready list. A null
        /// module, an empty state or a rejected reply gives false.
        /// </summary>
        internal bool NotReadyContains(LC1100Module module, string notReadyState)
        {
            if ((module == null) || string.IsNullOrEmpty(notReadyState))
            {
                return false;
            }
            // The query goes to the given module, not to Module.
            LCReplyData replyData = this.SendCommandSynchronously(module, "~RDY?");
            if (!replyData.IsAcceptedCommand)
            {
                return false;
            }
            // The comparison is exact and case-sensitive, and entries are not trimmed, so an entry
            // with a space after the comma does not match.
            List<string> notReadyStates = new List<string>(replyData.Reply.Split(new char[] { ',' }));
            return !string.IsNullOrEmpty(notReadyStates.Find(temp => temp == notReadyState));
        }

        public LCReplyData GetInjectionValveSwitchPosition(out InjectorValveSwitchPositionType position)
        {
            position = InjectorValveSwitchPositionType.Unknown;
            // The query goes to the sampler module, and the position code is read from reply
            // parameter 1.
            LCReplyData replyData = this.SendCommandToSamplerSynchronously("ACT:FLOWPATH:STATE?");
            if (replyData.IsAcceptedCommand)
            {
                try
                {
                    // Position code 0 is ambiguous: it is reported as InjValveInvalid only when
                    // the sampler's not-ready list says so, and as Unknown otherwise.
                    switch (replyData.GetStringParam(1))
                    {
                        case "0":
                            if (this.NotReadyContains(this.samplerModule, "InjValveInvalid"))
                            {
                                position = InjectorValveSwitchPositionType.InjValveInvalid;
                                return replyData;
                            }
                            position = InjectorValveSwitchPositionType.Unknown;
                            return replyData;

                        case "1":
                            position = InjectorValveSwitchPositionType.Mainpass;
                            return replyData;

                        case "2":
                            position = InjectorValveSwitchPositionType.Bypass;
                            return replyData;
                    }
                    // Any code other than 0, 1 or 2 gives Unknown.
                    position = InjectorValveSwitchPositionType.Unknown;
                    return replyData;
                }
                catch
                {
                    position = InjectorValveSwitchPositionType.Unknown;
                    return replyData;
                }
            }
            // A rejected reply keeps position Unknown and raises no event.
            return replyData;
        }

        public LCReplyData GetFCValveSwitchPosition(out FCValveSwitchPositionType position)
        {
            position = FCValveSwitchPositionType.Unknown;
            LCReplyData replyData = this.SendCommandSynchronously("ROBOT:FCVALVE?");
            if (replyData.IsAcceptedCommand)
            {
                try
                {
                    // The whole reply text goes to Enum.Parse, so a member name or a number is
                    // accepted; a number maps by value, with Collect 0, Waste 1, Bypass 2 and
                    // Mainpass 3.
                    position = (FCValveSwitchPositionType)Enum.Parse(typeof(FCValveSwitchPositionType), replyData.Reply);
                }
                catch
                {
                    position = FCValveSwitchPositionType.Unknown;
                }
            }
            return replyData;
        }

        public LCReplyData SwitchFCValve(FCValveSwitchPositionType position)
        {
            // The position is sent as its number, so Waste sends ROBOT:FCVALVE 1.
            LCReplyData replyData = this.SendCommandSynchronously(string.Format(CultureInfo.InvariantCulture, "ROBOT:FCVALVE {0}", (int)position));
            if (replyData.IsAcceptedCommand)
            {
                // After switching, the class waits 200 ms and reads the valve back. Success is
                // only raised when the read-back position matches the one requested; a mismatch
                // raises neither success nor error.
                Thread.Sleep(200);
                FCValveSwitchPositionType actualPosition;
                // The read-back reply is not examined; a failed read leaves Unknown, which never
                // equals a requested position, so no success event is raised.
                this.GetFCValveSwitchPosition(out actualPosition);
                if (actualPosition == position)
                {
                    this.RaiseDeviceCommandSucceeded(replyData);
                }
                return replyData;
            }
            this.RaiseDeviceError(replyData);
            return replyData;
        }

        public LCReplyData SwitchInjectorValve(InjectorValveSwitchPositionType position)
        {
            string command = string.Empty;
            switch (position)
            {
                case InjectorValveSwitchPositionType.Bypass:
                    command = "VALVE:BYPASS";
                    break;

                case InjectorValveSwitchPositionType.Mainpass:
                    command = "VALVE:MAINPASS";
                    break;
            }
            // Execution start and finish are signalled around the wait, so listeners see both even
            // when the switch fails.
            this.RaiseCommandExecutionStarted();
            // This waits up to 3000 ms for one of the three valve events. Positions other than
            // Bypass and Mainpass send an empty command.
            LCReplyData replyData = this.DeviceDriver.SendAndWaitForEvent(this.Module, command, 0xbb8, false, new string[] { "33005", "33006", "33007" });
            this.RaiseCommandExecutionFinished(replyData);
            if (replyData.IsAcceptedCommand)
            {
                Thread.Sleep(200);
                InjectorValveSwitchPositionType actualPosition;
                // The read-back goes to the sampler module through
                // SendCommandToSamplerSynchronously, while the switch itself was sent to Module.
                this.GetInjectionValveSwitchPosition(out actualPosition);
                if (actualPosition == position)
                {
                    this.RaiseDeviceCommandSucceeded(replyData);
                }
                return replyData;
            }
            this.RaiseDeviceError(replyData);
            return replyData;
        }

        /// <summary>
        /// The three digits select the path flags. Close is 0,0,0, solvent is 1,0,0 and waste is
        /// 1,1,0. Other values send a placeholder command, which the device is expected to reject.
        /// </summary>
        public LCReplyData SwitchPumpNeedlePathSelectionValve(PumpNeedlePathType path)
        {
            string command;
            switch (path)
            {
                case PumpNeedlePathType.Close:
                    command = "SERVICE:SV:PUTONE:PATH 0,0,0";
                    break;

                case PumpNeedlePathType.OpenPathToSolvent:
                    command = "SERVICE:SV:PUTONE:PATH 1,0,0";
                    break;

                case PumpNeedlePathType.OpenPathToWaste:
                    command = "SERVICE:SV:PUTONE:PATH 1,1,0";
                    break;

                default:
                    command = "NOT_IMPLEMENTED";
                    break;
            }
            // No event is raised and the cached SelectedPumpNeedlePath is not touched here; only a
            // 33121 event updates it.
            return this.SendCommandSynchronously(command);
        }

        public LCReplyData SwitchSolventSelectionValve(SolventType solvent)
        {
            string command;
            // Undefined falls to the default branch and sends the placeholder command.
            switch (solvent)
            {
                case SolventType.Solvent1:
                    command = "SERVICE:SV:SOLVENT 0,0";
                    break;

                case SolventType.Solvent2:
                    command = "SERVICE:SV:SOLVENT 1,0";
                    break;

                case SolventType.Solvent3:
                    command = "SERVICE:SV:SOLVENT 1,1";
                    break;

                default:
                    command = "NOT_IMPLEMENTED";
                    break;
            }
            // As with the path valve, no event is raised here, and the cached solvent changes only
            // when event 33120 arrives.
            return this.SendCommandSynchronously(command);
        }

        /// <summary>
        /// The device reply must be a defined SolventType value. Anything else, or a missing
        /// sampler, yields Undefined, which makes SelectedSolvent query the device again on its
        /// next read.
        /// </summary>
        private SolventType GetSelectedSolvent()
        {
            if (this.samplerModule != null)
            {
                LCReplyData replyData = this.SendCommandSynchronously(this.samplerModule, "ACT:SOLVENT?");
                if ((replyData == null) || !replyData.IsAcceptedCommand)
                {
                    // The error is posted and Undefined is returned, so every later
                    // SelectedSolvent read queries again and may post the error again.
                    this.RaiseDeviceError(replyData);
                }
                else
                {
                    int result;
                    // A reply of 2 gives Solvent2, while 4 is not defined and gives Undefined.
                    if (int.TryParse(replyData.Reply, out result) && Enum.IsDefined(typeof(SolventType), result))
                    {
                        return (SolventType)result;
                    }
                }
            }
            return SolventType.Undefined;
        }

        /// <summary>
        /// The result is cached only once both pumps are found. A sampler event with code 180 or
        /// code 3515..3529 clears the cache. When a pump is linked in both modes it fills both
        /// outputs and the search stops.
        /// </summary>
        public bool GetPumpsLinkedWithSampler(out LinkedPump analyticalPump, out LinkedPump preparativePump)
        {
            if ((this.analyticalPump != null) && (this.preparativePump != null))
            {
                analyticalPump = this.analyticalPump;
                preparativePump = this.preparativePump;
                return true;
            }
            // Placeholders with a null Module are returned on every path that finds no link, so
            // callers can read Module without checking the LinkedPump for null.
            analyticalPump = new LinkedPump(null, SamplerMode.Undefined);
            preparativePump = new LinkedPump(null, SamplerMode.Undefined);
            if ((this.DeviceDriver == null) || (this.samplerModule == null))
            {
                return false;
            }
            ICL_Instrument instrument = new ICL_Instrument(this.DeviceDriver);
            // The sampler is looked up through ICL_Instrument by its unique identifier; if it is
            // not found, false is returned and nothing is cached.
            InstrumentControl.Sampler.ICL_HathiSampler moduleDevice = instrument.GetModule<InstrumentControl.Sampler.ICL_HathiSampler>(this.samplerModule.ModuleUniqueIdentifier);
            if (moduleDevice != null)
            {
                List<InstrumentControl.Pumps.ICL_Pump> pumps = instrument.GetModules<InstrumentControl.Pumps.ICL_Pump>();
                foreach (InstrumentControl.Pumps.ICL_Pump pump in pumps)
                {
                    // Each pump is asked on its own and failed queries are skipped; a later pump
                    // linked in the same mode replaces an earlier one.
                    ICL_ReplyLoad<InstrumentControl.Sampler.HathiSampler.PumpLinkState> replyValue = moduleDevice.Clustering.IsClusteredWithPump(pump);
                    if (replyValue.Succeeded)
                    {
                        switch (replyValue.ReturnValue)
                        {
                            case InstrumentControl.Sampler.HathiSampler.PumpLinkState.Analytical:
                                analyticalPump = new LinkedPump(pump.LcModule, SamplerMode.Analytical);
                                break;

                            case InstrumentControl.Sampler.HathiSampler.PumpLinkState.Preparative:
                                preparativePump = new LinkedPump(pump.LcModule, SamplerMode.Preparative);
                                break;

                            case InstrumentControl.Sampler.HathiSampler.PumpLinkState.Both:
                                {
                                    analyticalPump = new LinkedPump(pump.LcModule, SamplerMode.Both);
                                    preparativePump = new LinkedPump(pump.LcModule, SamplerMode.Both);
                                    this.analyticalPump = analyticalPump;
                                    this.preparativePump = preparativePump;
                                    return true;
                                }
                        }
                    }
                }
                // The result is stored even if no pump matched. Those placeholders have a null
                // Module, so the early return above reuses them until the cache is cleared.
                this.analyticalPump = analyticalPump;
                this.preparativePump = preparativePump;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A pump that holds both links is reported as Both.
        /// </summary>
        public SamplerMode GetPumpSamplerMode(LC1100Module pump)
        {
            // A null pump never matches, and no query is sent for it.
            if (pump == null)
            {
                return SamplerMode.Undefined;
            }
            LinkedPump analytical, preparative;
            if (this.GetPumpsLinkedWithSampler(out analytical, out preparative))
            {
                // When the cache holds the null-module placeholders, no non-null pump is equal to
                // them, so Undefined is returned.
                if (analytical.Module == pump)
                {
                    return (preparative.Module == pump) ? SamplerMode.Both : SamplerMode.Analytical;
                }
                if (preparative.Module == pump)
                {
                    return SamplerMode.Preparative;
                }
            }
            return SamplerMode.Undefined;
        }
        
        private PumpNeedlePathType GetSelectedPumpNeedlePath()
        {
            return PumpNeedlePathType.Undefined;
        }

        /// <summary>
        /// The cad height is measured first. Touch-bottom is only measured if the first measurement
        /// succeeded. The needle vertical mode read at the start is written back afterwards,
        /// whatever the outcome.
        /// </summary>
        public LCReplyData DoDetermineNeedleHeightValues(int drawer, int rack, int unit, int row, int column, out decimal cadZValue, out decimal touchZValue)
        {
            LCDeviceBase.DeviceBoolean originalVMode;
            // This first reply is overwritten by the measurement replies; only the mode it reads
            // is used, for the restore below.
            LCReplyData replyData = this.GetVMode(false, out originalVMode);
            cadZValue = 0m;
            touchZValue = 0m;
            // If the cad measurement fails, touchZValue stays 0 and the failing reply is returned.
            replyData = this.DoDetermineNeedleHeightValueInternal(drawer, rack, unit, row, column, false, out cadZValue);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                replyData = this.DoDetermineNeedleHeightValueInternal(drawer, rack, unit, row, column, true, out touchZValue);
            }
            // The result of the restore is ignored; the returned reply is the last measurement
            // reply.
            this.SetVMode(false, originalVMode);
            return replyData;
        }

        public LCReplyData DoDetermineNeedleHeightValue(int drawer, int rack, int unit, int row, int column, bool doTouchBottom, out decimal zValue)
        {
            LCDeviceBase.DeviceBoolean originalVMode;
            // Single measurement with the same save and restore of the needle vertical mode as the
            // two-value variant.
            LCReplyData replyData = this.GetVMode(false, out originalVMode);
            replyData = this.DoDetermineNeedleHeightValueInternal(drawer, rack, unit, row, column, doTouchBottom, out zValue);
            this.SetVMode(false, originalVMode);
            return replyData;
        }

        private LCReplyData DoDetermineNeedleHeightValueInternal(int drawer, int rack, int unit, int row, int column, bool doTouchBottom, out decimal zValue)
        {
            zValue = 0m;
            if (this.samplerModule == null)
            {
                // Without a sampler an empty reply is returned and no error is posted.
                return new LCReplyData();
            }
            // Mode 2 touches the bottom and mode 1 does not. The offset is cleared and the needle
            // raised before moving, so the measured Z is not shifted by a stored offset.
            LCReplyData replyData = this.SendCommandSynchronously(this.samplerModule, string.Format("NEEDLE:VMODE {0}", doTouchBottom ? 2 : 1));
            if ((replyData == null) || !replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceError(replyData);
                return replyData;
            }
            replyData = this.SendCommandSynchronously(this.samplerModule, "NEEDLE:VOFFSET 0");
            if ((replyData == null) || !replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceError(replyData);
                return replyData;
            }
            // DoNeedleUp goes through the single-argument send rather than straight to
            // samplerModule, and it posts its own success or error event, so a failed raise also
            // posts the error below a second time.
            replyData = this.DoNeedleUp();
            if (!((replyData != null) && replyData.IsAcceptedCommand) || (replyData.Type == LCReplyData.ReplyType.ReplyError))
            {
                this.RaiseDeviceError(replyData);
                return replyData;
            }
            // Drawer 1, rack 2, unit 1, row 3, column 4 sends SERVICE:NEEDLE:TO:POS 1,2,1,3,4.
            string command = string.Format("SERVICE:NEEDLE:TO:POS {0},{1},{2},{3},{4}", new object[] { drawer, rack, unit, row, column });
            // This waits up to 10 s for the three needle-move events. Only event 33197 counts as
            // arrival; any other event aborts before the height is read.
            replyData = this.DeviceDriver.SendAndWaitForEvent(this.samplerModule, command, 10000, false, new string[] { "33197", "33198", "33199" });
            // An accepted reply without event data is still treated as a failure, because the
            // event code is needed below.
            if (!((replyData != null) && replyData.IsAcceptedCommand && (replyData.Type != LCReplyData.ReplyType.ReplyError)) || (replyData.AdditionalLabDeviceData == null))
            {
                this.RaiseDeviceError(replyData);
                return replyData;
            }
            int eventCode = ((LCEventData)replyData.AdditionalLabDeviceData).CodeNumber;
            if (eventCode != 33197)
            {
                this.RaiseDeviceError(replyData);
                return replyData;
            }
            // The Z position is read from the fraction-collector module even though the move went
            // to the sampler.
            replyData = this.SendCommandSynchronously(this.afracoModule, "ROBOT:ZAXIS:POS?");
            if ((replyData == null) || !replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceError(replyData);
                return replyData;
            }
            // The reply is parsed as an invariant-culture decimal. Text that is not a number
            // throws.
            zValue = Convert.ToDecimal(replyData.Reply, CultureInfo.InvariantCulture);
            // Success is posted only after a Z value has been read and parsed.
            this.RaiseDeviceCommandSucceeded(replyData);
            return replyData;
        }

        public LCReplyData GetVOffset(bool doRaiseError, out double vOffsetValue)
        {
            vOffsetValue = double.NaN;
            LCReplyData replyData = this.SendCommandToSamplerSynchronously("NEEDLE:VOFFSET?");
            // With doRaiseError false, a rejected reply is not returned here and goes on to the
            // parse below.
            if (doRaiseError && ((replyData == null) || !replyData.IsAcceptedCommand))
            {
                this.RaiseDeviceError(replyData);
                return replyData;
            }
            // A reply that does not parse replaces the result with a synthetic code 502 "Invalid
            // Number" reply, and vOffsetValue is left at 0.
            if (!double.TryParse(replyData.Reply, NumberStyles.Float, CultureInfo.InvariantCulture, out vOffsetValue))
            {
                replyData = new LCReplyData();
                replyData.Code = "0502";
                replyData.CodeNumber = 502;
                replyData.CodeDescription = "Invalid Number";
                replyData.CodeDescriptionLocalized = "Invalid Number";
                return replyData;
            }
            return replyData;
        }

        public LCReplyData SetVOffset(bool doRaiseError, double vOffsetValue)
        {
            LCReplyData replyData = this.SendCommandToSamplerSynchronously(
                string.Format(CultureInfo.InvariantCulture, "NEEDLE:VOFFSET {0}", vOffsetValue));
            // Invariant culture keeps the decimal point, so 0.5 is sent as NEEDLE:VOFFSET 0.5 on
            // any system locale.
            if (doRaiseError && ((replyData == null) || !replyData.IsAcceptedCommand))
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }
        public LCReplyData GetVMode(bool doRaiseError, out LCDeviceBase.DeviceBoolean isVModeOn)
        {
            isVModeOn = DeviceBoolean.True;
            LCReplyData replyData = this.SendCommandToSamplerSynchronously("NEEDLE:VMODE?");
            if (doRaiseError && ((replyData == null) || !replyData.IsAcceptedCommand))
            {
                this.RaiseDeviceError(replyData);
            }
            // Only a reply of exactly 1 gives False; 2, any other text and a rejected reply all
            // give True.
            isVModeOn = (replyData.Reply == "1") ? DeviceBoolean.False : DeviceBoolean.True;
            return replyData;
        }

        public LCReplyData SetVMode(bool doRaiseError, LCDeviceBase.DeviceBoolean isVModeOn)
        {
            // IsSet means no state was read, so nothing is sent and an empty reply is returned.
            if (isVModeOn == DeviceBoolean.True)
            {
                return new LCReplyData();
            }
            return this.SetVMode(doRaiseError, isVModeOn == DeviceBoolean.True ? true : false);
        }

        public LCReplyData SetVMode(bool doRaiseError, bool isVModeOn)
        {
            // True sends mode 2 and false sends mode 1, the same mapping
            // DoDetermineNeedleHeightValueInternal uses for touch-bottom.
            LCReplyData replyData = this.SendCommandToSamplerSynchronously(
                string.Format("NEEDLE:VMODE {0}", isVModeOn ? 2 : 1));
            if (doRaiseError && ((replyData == null) || !replyData.IsAcceptedCommand))
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }

        public SamplerMode GetSamplerMode()
        {
            if (this.samplerModule == null)
            {
                // Without a sampler nothing is sent, and the answer is Undefined.
                return SamplerMode.Undefined;
            }
            LCReplyData replyData = this.SendCommandToSamplerSynchronously("SAMPLER:MODE?");
            if (!replyData.IsAcceptedCommand)
            {
                return SamplerMode.Undefined;
            }
            // Reply "1" means Analytical; every other accepted reply means Preparative.
            return (replyData.Reply == "1") ? SamplerMode.Analytical : SamplerMode.Preparative;
        }

        public LCReplyData SetSamplerMode(SamplerMode samplerMode)
        {
            // Every mode other than Analytical, including Both and Undefined, sends 2.
            return this.SendCommandToSamplerSynchronously(string.Format("SAMPLER:MODE {0}", (samplerMode == SamplerMode.Analytical) ? "1" : "2"));
        }

        public LCReplyData GotoHomePositionWaitForEvent()
        {
            // This waits up to 3000 ms for event 29520 and prefers the fraction-collector module
            // when one is present.
            return ((this.afracoModule != null) ?
                this.SendCommandSynchronously(this.afracoModule, "ROBOT:HOME", 0xbb8, false, new string[] { "29520" }) :
                this.SendCommandSynchronously("ROBOT:HOME", 0xbb8, false, new string[] { "29520" }));
        }

        public LCReplyData GotoHomePosition()
        {
            // Without a fraction collector the base class's send to Module is used, with no event
            // to wait for, and no success or error event is posted.
            return ((this.afracoModule != null) ?
                this.SendCommandSynchronously(this.afracoModule, "ROBOT:HOME") :
                base.SendCommandSynchronously("ROBOT:HOME"));
        }

        public LCReplyData GotoChangeNeedlePosition()
        {
            // Location code 10 is the one GetArmLocation reads back as ChangeNeedle.
            return ((this.afracoModule != null) ?
                this.SendCommandSynchronously(this.afracoModule, "ROBOT:POS 10,0") :
                base.SendCommandSynchronously("ROBOT:POS 10,0"));
        }

        public LCReplyData GotoChangeFCValvePosition()
        {
            // Location code 11 is the one GetArmLocation reads back as ChangeFCValve.
            return ((this.afracoModule != null) ?
                this.SendCommandSynchronously(this.afracoModule, "ROBOT:POS 11,0") :
                base.SendCommandSynchronously("ROBOT:POS 11,0"));
        }

        public LCReplyData GetArmLocation(out ArmLocationType armLocation, out Tool tool, out int drawer, out int rack, out int unit, out int row, out int column)
        {
            // Base sends inside this block go to the fraction-collector module when one exists.
            // Module is restored when the block exits, including on the early returns below.
            using (new AfracoSelector(this))
            {
                armLocation = ArmLocationType.Unknown;
                tool = Tool.Unknown;

                LCReplyData replyData =
                    (this.afracoModule == null) ? base.SendCommandSynchronously("ACT:ROBOT:POS?") : SendCommandSynchronously(this.afracoModule, "ACT:ROBOT:POS?");

                // Code 503 from the position query makes the method retry with ROBOT:POS? on the
                // current module.
                if (!replyData.IsAcceptedCommand && replyData.CodeNumber == 503)
                {
                    replyData = base.SendCommandSynchronously("ROBOT:POS?");
                }
                // The outputs are reset after the query, so every return below leaves them 0
                // unless a bed position is read.
                drawer = 0;
                unit = 0;
                rack = 0;
                row = 0;
                column = 0;
                if (replyData.IsAcceptedCommand)
                {
                    // The reply is checked for "RobotPark" before the prefix switch, because that
                    // reply does not start with the "n,n" codes matched below.
                    if (replyData.Reply.Contains("RobotPark"))
                    {
                        armLocation = ArmLocationType.Park;
                        // GetIsAfraco reads Kind while Module points at the fraction collector,
                        // which affects Kind if it has not been cached yet.
                        tool = this.GetIsAfraco() ? Tool.FCValve : Tool.Needle;
                        return replyData;
                    }
                    // Only the first three characters are matched: "n,t" is the location code and
                    // tool, and "10," to "13," and "-1," are the two-character codes. A reply
                    // shorter than three characters throws here.
                    switch (replyData.Reply.Substring(0, 3))
                    {
                        case "0,1":
                            armLocation = ArmLocationType.Home;
                            tool = this.GetIsAfraco() ? Tool.FCValve : Tool.Needle;
                            return replyData;

                        case "1,1":
                            armLocation = ArmLocationType.Bed;
                            tool = Tool.Needle;
                            // A reply with 9 fields such as 1,1,2,3,1,4,5,0,0 gives drawer 2, rack
                            // 3, unit 1, row 4, column 5.
                            this.ReadPositionData(replyData, out drawer, out rack, out unit, out row, out column);
                            // Rack 10 in a bed position marks the reference vial tray.
                            // DoDrawFromReferenceVial sends drawer 0 with rack 10 for the same
                            // reason.
                            if (rack == 10)
                            {
                                armLocation = ArmLocationType.ReferenceVial;
                            }
                            return replyData;

                        case "1,2":
                            armLocation = ArmLocationType.Bed;
                            tool = Tool.FCValve;
                            this.ReadPositionData(replyData, out drawer, out rack, out unit, out row, out column);
                            if (rack == 10)
                            {
                                armLocation = ArmLocationType.ReferenceVial;
                            }
                            return replyData;

                        case "2,1":
                            armLocation = ArmLocationType.Waste;
                            tool = Tool.Needle;
                            return replyData;

                        case "2,2":
                            armLocation = ArmLocationType.Waste;
                            tool = Tool.FCValve;
                            return replyData;

                        case "3,1":
                            armLocation = ArmLocationType.NeedleWash;
                            tool = Tool.Needle;
                            return replyData;

                        case "4,1":
                            armLocation = ArmLocationType.Draw;
                            tool = Tool.Needle;
                            return replyData;

                        case "4,2":
                            armLocation = ArmLocationType.Draw;
                            tool = Tool.FCValve;
                            return replyData;

                        // Two-digit codes are matched with their trailing comma, so a reply
                        // starting 11,2 matches this group and not 1,1.
                        case "10,":
                            armLocation = ArmLocationType.ChangeNeedle;
                            tool = Tool.Needle;
                            return replyData;

                        case "11,":
                            armLocation = ArmLocationType.ChangeFCValve;
                            tool = Tool.FCValve;
                            return replyData;

                        case "12,":
                            armLocation = ArmLocationType.Park;
                            tool = this.GetIsAfraco() ? Tool.FCValve : Tool.Needle;
                            return replyData;

                        case "13,":
                            armLocation = ArmLocationType.Home;
                            tool = this.GetIsAfraco() ? Tool.FCValve : Tool.Needle;
                            return replyData;

                        case "-1,":
                            armLocation = ArmLocationType.Unknown;
                            tool = this.GetIsAfraco() ? Tool.FCValve : Tool.Needle;
                            return replyData;
                    }
                    // Replies naming a location in text instead of a numeric code are matched
                    // last, after the prefix switch has had no match.
                    if (replyData.Reply.Contains("TransportLink"))
                    {
                        armLocation = ArmLocationType.Unknown;
                        tool = this.GetIsAfraco() ? Tool.FCValve : Tool.Needle;
                        return replyData;
                    }
                    if (replyData.Reply.Contains("NeedleMaintenance_Right"))
                    {
                        armLocation = ArmLocationType.ChangeNeedle;
                        tool = Tool.Needle;
                        return replyData;
                    }
                    if (replyData.Reply.Contains("FCValveMaintenance_Left"))
                    {
                        armLocation = ArmLocationType.ChangeFCValve;
                        tool = Tool.FCValve;
                        return replyData;
                    }
                }
                // An accepted reply that matches none of the codes or texts returns Unknown for
                // both location and tool; a rejected reply does the same.
                return replyData;
            }
        }

        private bool ReadPositionData(LCReplyData replyData, out int drawer, out int rack, out int unit, out int row, out int column)
        {
            if (((replyData != null) || replyData.IsAcceptedCommand) && !string.IsNullOrEmpty(replyData.Reply))
            {
                // Anything from '[' onward is discarded before splitting on commas. A 9-field
                // reply carries drawer..column at indexes 2..6, and a 15-field reply carries them
                // at 10..14. Any other field count leaves all outputs at 0 and returns false.
                var split = replyData.Reply.Split(new char[] { '[' })[0].Split(new char[] { ',' });
                if (split != null)
                {
                    if (split.Length == 9)
                    {
                        // Convert.ToInt32 throws on a non-numeric field, and nothing here or in
                        // GetArmLocation catches it, so the exception reaches GetArmLocation's
                        // caller.
                        drawer = Convert.ToInt32(split[2]);
                        rack = Convert.ToInt32(split[3]);
                        unit = Convert.ToInt32(split[4]);
                        row = Convert.ToInt32(split[5]);
                        column = Convert.ToInt32(split[6]);
                        return true;
                    }
                    if (split.Length == 15)
                    {
                        drawer = Convert.ToInt32(split[10]);
                        rack = Convert.ToInt32(split[11]);
                        unit = Convert.ToInt32(split[12]);
                        row = Convert.ToInt32(split[13]);
                        // The last field of the long form can carry a closing quote, which is
                        // trimmed before parsing.
                        column = Convert.ToInt32(split[14].TrimEnd(new char[] { '"' }));
                        return true;
                    }
                }
            }
            drawer = 0;
            unit = 0;
            rack = 0;
            row = 0;
            column = 0;
            return false;
        }

        /// <summary>
        /// Its result is cached in the constructor, which runs while Module is still the module
        /// that was passed in.
        /// </summary>
        private LC1100Module FindAfraco()
        {
            return this.FindOtherModule("7159");
        }

        private LC1100Module FindSampler()
        {
            // Same lookup with type number 7169, the number GetModuleKind maps to Sampler.
            return this.FindOtherModule("7169");
        }

        private LC1100Module FindOtherModule(string otherTypeNumber)
        {
            if ((this.DeviceDriver == null) || (this.Module == null))
            {
                return null;
            }
            // Module identifiers are matched as "G" or "K" (the class also accepts '|'), then the
            // type number, one capital letter, a colon and this module's serial. This means only
            // modules sharing the same serial are found. The current module is checked first so
            // that it is returned when it already is the wanted type.
            Regex moduleIdMatch = new Regex(string.Format("[G|K]{0}[A-Z]:{1}", otherTypeNumber, this.Module.ModuleSerial));
            if (moduleIdMatch.IsMatch(this.Module.ModuleUniqueIdentifier.ToUpper()))
            {
                return this.Module;
            }
            foreach (LC1100Module module in this.DeviceDriver.Modules)
            {
                if (moduleIdMatch.IsMatch(module.ModuleUniqueIdentifier.ToUpper()))
                {
                    return module;
                }
            }
            return null;
        }

        private bool SwitchToAfracoModule()
        {
            // Without a fraction collector Module stays as it is and false is returned;
            // AfracoSelector ignores the result.
            if (this.afracoModule != null)
            {
                this.Module = this.afracoModule;
                return true;
            }
            return false;
        }

        private void SwitchToDefaultModule()
        {
            // This always restores the constructor's module, not whatever Module held before the
            // switch, so nested selectors or an earlier manual switch are undone too.
            this.Module = this.defaultModule;
        }

        public LCReplyData MoveArm(Tool tool, ArmLocationType location)
        {
            // Only five locations are handled; Bed, ReferenceVial, the change positions and
            // Unknown fall through to an error-type reply, with nothing sent and no event raised.
            switch (location)
            {
                case ArmLocationType.Home:
                    {
                        return this.MoveArmToHomePosition();
                    }
                case ArmLocationType.Draw:
                    {
                        return this.MoveArmToDrawPosition(tool);
                    }
                case ArmLocationType.NeedleWash:
                    {

                        // Washing takes no tool argument; the command depends only on Kind.
                        return this.MoveArmToWashPosition();
                    }
                case ArmLocationType.Waste:
                    {

                        return this.MoveArmToWastePosition(tool);
                    }
                case ArmLocationType.Park:
                    {
                        return this.MoveArmToParkPosition();
                    }
            }
            return new LCReplyData { Type = LCReplyData.ReplyType.ReplyError };
        }

        public LCReplyData MoveArmToWastePosition(Tool tool)
        {
            // Kind is read here and may be computed on this call.
            return this.MoveArmToWastePosition(tool, this.Kind);
        }

        /// <summary>
        /// A fraction-collector or combined unit moves to waste with the robot arm, or with the FC
        /// valve command when the tool is the valve. A plain sampler uses the needle service
        /// command. A null reply is turned into an error reply so that the error event still has
        /// data.
        /// </summary>
        public LCReplyData MoveArmToWastePosition(Tool tool, ModuleKind kind)
        {
            LCReplyData replyData;
            if (kind != ModuleKind.Sampler)
            {
                // Any kind other than Sampler, Unknown included, takes the robot path. The tool's
                // number fills ROBOT:POS 2,t, so Needle sends ROBOT:POS 2,1, the code
                // GetArmLocation reads back as Waste with Needle.
                replyData = (tool != Tool.FCValve) ?
                    this.InternalSendCommand((this.afracoModule == null) ? base.Module : this.afracoModule, string.Format("ROBOT:POS 2,{0}", (int)tool), 0xbb8, false, new string[] { "29520" }, true, false) :
                    this.InternalSendCommand((this.afracoModule == null) ? base.Module : this.afracoModule, "OBFC:TO:WASTE", 0xbb8, false, new string[] { "29523" }, true, false);
            }
            else
            {
                // A missing sampler falls back to Module.
                replyData = this.InternalSendCommand((this.samplerModule == null) ? (base.Module) : (this.samplerModule), "SERVICE:NEEDLE:TO:WASTE", 0xbb8, false, new string[] { "33197" }, true, false);
            }
            if (replyData == null)
            {
                replyData = new LCReplyData { Type = LCReplyData.ReplyType.ReplyError };
            }
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
                return replyData;
            }
            this.RaiseDeviceError(replyData);
            return replyData;
        }

        public LCReplyData MoveArmToWashPosition()
        {
            LCReplyData replyData;
            if (this.Kind == ModuleKind.Sampler)
            {
                // Samplers use the needle service command; every other kind uses ROBOT:POS 3,1,
                // the code GetArmLocation reads back as NeedleWash.
                replyData = this.InternalSendCommand("SERVICE:NEEDLE:TO:WASH", 0xbb8, false, new string[] { "33197" }, true, false);
            }
            else
            {
                replyData = this.InternalSendCommand("ROBOT:POS 3,1", 0xbb8, false, new string[] { "29520" }, true, false);
            }
            if (replyData == null)
            {
                replyData = new LCReplyData { Type = LCReplyData.ReplyType.ReplyError };
            }
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
                return replyData;
            }
            this.RaiseDeviceError(replyData);
            return replyData;
        }

        public LCReplyData MoveArmToDrawPosition(Tool tool)
        {
            if (this.Kind == ModuleKind.Sampler)
            {
                // A sampler ignores the tool and delegates to MoveArmToSolventDrawPosition, which
                // posts its own events.
                return this.MoveArmToSolventDrawPosition();
            }
            // ROBOT:POS 4,t is the code GetArmLocation reads back as Draw, with t selecting the
            // needle or the FC valve.
            LCReplyData replyData = this.InternalSendCommand(string.Format("ROBOT:POS 4,{0}", (int)tool), 0xbb8, false, new string[] { "29520" }, true, false);
            if (replyData == null)
            {
                replyData = new LCReplyData { Type = LCReplyData.ReplyType.ReplyError };
            }
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
                return replyData;
            }
            this.RaiseDeviceError(replyData);
            return replyData;
        }

        public LCReplyData MoveArmToHomePosition()
        {
            LCReplyData replyData;
            // The completion event differs by kind: the sampler waits for 33197 and other kinds
            // for 29524.
            if (this.Kind == ModuleKind.Sampler)
            {
                replyData = this.InternalSendCommand("SERVICE:NEEDLE:TO:HOME", 0x1388, false, new string[] { "33197" }, true, false);
            }
            else
            {
                replyData = this.InternalSendCommand("OBFC:TO:HOME", 0x1388, false, new string[] { "29524" }, true, false);
            }
            if (replyData == null)
            {
                // The synthetic reply carries code 0 and an empty LCLabDeviceData, so error
                // handlers always get a description and data to read.
                replyData = new LCReplyData();
                // The invariant-culture text goes in CodeDescription and the localized text goes
                // in CodeDescriptionLocalized, matching the other synthetic replies.
                replyData.CodeDescription = Strings.ResourceManager.GetString("ErrorUnknownError", CultureInfo.InvariantCulture);
                replyData.CodeDescriptionLocalized = Strings.ErrorUnknownError;
                replyData.Code = "0000";
                replyData.CodeNumber = 0;
                replyData.AdditionalLabDeviceData = new LCLabDeviceData();
            }
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
                return replyData;
            }
            this.RaiseDeviceError(replyData);
            return replyData;
        }

        public LCReplyData MoveArmToParkPosition()
        {
            LCReplyData replyData;
            if (this.Kind == ModuleKind.Sampler)
            {
                if (this.afracoModule == null)
                {
                    replyData = this.InternalSendCommand("SERVICE:NEEDLE:TO:PARK", 0x1388, false, new string[] { "33197" }, true, false);
                }
                else
                {
                    // On a sampler paired with a fraction collector, parking is done by the
                    // collector's arm.
                    using (new AfracoSelector(this))
                    {
                        replyData = this.InternalSendCommand("OBFC:TO:PARK", 0x1388, false, new string[] { "29524" }, true, false);
                    }
                }
            }
            else
            {
                replyData = this.InternalSendCommand("OBFC:TO:PARK", 0x1388, false, new string[] { "29524" }, true, false);
            }
            // Unlike the other moves, a null reply is not replaced here; RaiseDeviceError ignores
            // null, so nothing is posted.
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
                return replyData;
            }
            this.RaiseDeviceError(replyData);
            return replyData;
        }

        public LCReplyData MoveArmToSolventDrawPosition()
        {
            if (this.Kind != ModuleKind.Sampler)
            {
                // Non-sampler kinds get an empty reply and no event; MoveArmToDrawPosition calls
                // this only for samplers.
                return new LCReplyData();
            }
            LCReplyData replyData = this.InternalSendCommand("SERVICE:NEEDLE:TO:SOLVENT", 0x1388, false, new string[] { "33197" }, true, false);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
                return replyData;
            }
            this.RaiseDeviceError(replyData);
            return replyData;
        }

        public LCReplyData MoveToPosition(HathiDevice.Tool tool, UnitType unit, int row, int column)
        {
            // unit must not be null, because its drawer, rack and unit number are read directly.
            return this.MoveToPosition(tool, unit.Drawer, unit.Rack, unit.UnitNumber, row, column);
        }
        /// <summary>
        /// Any tool other than the needle is moved by the fraction-collector arm and completes on
        /// event 29520. The needle is moved by the sampler and completes on event 33197. The
        /// timeout is 5 s.
        /// </summary>
        public LCReplyData MoveToPosition(Tool tool, int tray, int rack, int unit, int row, int column)
        {
            string command;
            string eventValue;
            // Both branches overwrite this initial value, so the target is always afracoModule or
            // samplerModule, which is null when that module was not found.
            LC1100Module sampler = base.Module;
            if (tool != Tool.Needle)
            {
                // FCValve to tray 1, rack 2, unit 1, row 3, column 4 sends ROBOT:POS
                // 1,2,1,2,1,3,4.
                command = string.Format("ROBOT:POS 1,{0},{1},{2},{3},{4},{5}", new object[] { (int)tool, tray, rack, unit, row, column });
                eventValue = "29520";
                sampler = this.afracoModule;
            }
            else
            {
                command = string.Format("SERVICE:NEEDLE:TO:POS {0},{1},{2},{3},{4}", new object[] { tray, rack, unit, row, column });
                eventValue = "33197";
                sampler = this.samplerModule;
            }
            LCReplyData replyData = this.InternalSendCommand(sampler, command, 0x1388, false, new string[] { eventValue }, true, false);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }

        public LCReplyData MoveToReferenceVial(int unit, int row, int column)
        {
            string command;
            if (this.Kind != ModuleKind.Sampler)
            {
                // Only samplers address reference vials; other kinds get the locally built
                // not-supported reply, and no event is posted.
                return this.ReturnIsInvalidCommand();
            }

            command = string.Format("SERVICE:NEEDLE:TO:REFVIAL {0},{1},{2}", unit, row, column);

            // The wait ends on any of the three needle-move events, and the check below looks only
            // at acceptance, not at which event arrived.
            LCReplyData replyData = this.InternalSendCommand(command, 0x1388, false, new string[] { "33197", "33198", "33199" }, true, false);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }

        /// <summary>
        /// Draws from wherever the arm is: a bed well, a reference vial or the draw port. Negative
        /// speeds are raised to 0. Any other location produces a warning, which is also raised as a
        /// device error.
        /// </summary>
        public LCReplyData DoDrawFromCurrentSamplePosition(int volumeMicroliter, HathiDevice.SpeedParameterMode useSpeed, int speed)
        {
            ArmLocationType armLocation;
            Tool tool;
            int drawer, unit, rack, row, column;
            LCReplyData replyData = this.GetArmLocation(out armLocation, out tool, out drawer, out rack, out unit, out row, out column);
            // A failed location query is returned unchanged, and no error event is posted here.
            if (replyData == null || !replyData.IsAcceptedCommand)
            {
                return replyData;
            }
            switch (armLocation)
            {
                case ArmLocationType.Bed:
                    return this.DoDrawFromPosition(volumeMicroliter, useSpeed, Math.Max(0, speed), drawer, rack, unit, row, column);

                case ArmLocationType.ReferenceVial:
                    return this.DoDrawFromReferenceVial(volumeMicroliter, useSpeed, Math.Max(0, speed), unit, row, column);

                case ArmLocationType.Draw:
                    return this.DoDrawFromDrawPort(volumeMicroliter, useSpeed, Math.Max(0, speed));
            }
            // The fallback reuses the no-unit message with type ReplyTimeout and code 0.
            replyData = new LCReplyData();
            replyData.CodeDescription = Strings.ResourceManager.GetString("LogEntryNoUnitSpecified", CultureInfo.InvariantCulture);
            replyData.CodeDescriptionLocalized = Strings.LogEntryNoUnitSpecified;
            replyData.Code = "0000";
            replyData.CodeNumber = 0;
            replyData.Type = LCReplyData.ReplyType.ReplyTimeout;
            this.RaiseDeviceError(replyData);
            return replyData;
        }

        public LCReplyData DoDrawFromDrawPort(int volumeMicroliter, SpeedParameterMode useSpeed, int speed)
        {
            // Only AsProvided puts 1 in the speed-mode field; AsMethod and Maximum both send 0,
            // whereas DoDrawFromPosition sends the enum's own number.
            string command = string.Format("DRAW:DPORT 1, {0}, {1}, {2}", volumeMicroliter, (useSpeed == SpeedParameterMode.AsProvided) ? 1 : 0, speed);
            this.RaiseCommandExecutionStarted();
            // Draws wait up to 360000 ms (6 min) for the draw events.
            LCReplyData replyData = this.DeviceDriver.SendAndWaitForEvent(this.Module, command, 0x57e40, false, new string[] { "33194", "33195", "33196" });
            // Execution finished is signalled before the outcome events, including when the reply
            // is null.
            this.RaiseCommandExecutionFinished(replyData);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }

        public LCReplyData DoDrawFromReferenceVial(int volumeMicroliter, SpeedParameterMode useSpeed, int speed, int unit, int row, int column)
        {
            // Reference vials are addressed as drawer 0, rack 10.
            return this.DoDrawFromPosition(volumeMicroliter, useSpeed, Math.Max(0, speed), 0, 10, unit, row, column);
        }

        public LCReplyData DoDrawFromPosition(int volumeMicroliter, SpeedParameterMode useSpeed, int speed, UnitType unit, int row, int column)
        {
            LCReplyData replyData;
            // A null unit gives an error reply with the no-unit message instead of throwing.
            if (unit == null)
            {
                replyData = new LCReplyData();
                replyData.CodeDescription = Strings.ResourceManager.GetString("LogEntryNoUnitSpecified", CultureInfo.InvariantCulture);
                replyData.CodeDescriptionLocalized = Strings.LogEntryNoUnitSpecified;
                replyData.Code = "0000";
                replyData.CodeNumber = 0;
                replyData.Type = LCReplyData.ReplyType.ReplyTimeout;
                this.RaiseDeviceError(replyData);
                return replyData;
            }
            return this.DoDrawFromPosition(volumeMicroliter, useSpeed, Math.Max(0, speed), unit.Drawer, unit.Rack, unit.UnitNumber, row, column);
        }

        public LCReplyData DoDrawFromPosition(int volumeMicroliter, SpeedParameterMode useSpeed, int speed, int drawer, int rack, int unit, int row, int column)
        {
            // Only sampler and combined units draw. Other kinds get an empty reply, and no event
            // is raised.
            if ((this.Kind != ModuleKind.Sampler) && (this.Kind != ModuleKind.Combined))
            {
                return new LCReplyData();
            }
            // 10 microlitres with AsProvided at speed 50, drawer 1, rack 2, unit 1, row 3, column
            // 4 sends DRAW:POS 1, 10, 1, 50, 0, 0, 1, 2, 1, 3, 4. This overload does not clamp the
            // speed itself.
            string command = string.Format("DRAW:POS 1, {0}, {1}, {2}, 0, 0, {3}, {4}, {5}, {6}, {7}", new object[] { volumeMicroliter, (int)useSpeed, speed, drawer, rack, unit, row, column });
            this.RaiseCommandExecutionStarted();
            LCReplyData replyData = this.DeviceDriver.SendAndWaitForEvent(base.Module, command, 0x57e40, false, new string[] { "33194", "33195", "33196" });
            this.RaiseCommandExecutionFinished(replyData);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }

        public ProcedureReply DoExecuteReWetMeteringPump()
        {
            // The rewet waits up to 240000 ms (4 min). Event 33173 means finished, 33174 aborted
            // and 33175 failed. Any other event code is a procedure error.
            LCReplyData responseReplyData = this.DeviceDriver.SendAndWaitForEvent(this.samplerModule, "SERVICE:METER:REWET", 240000, false, new string[] { "33173", "33174", "33175" });
            LCEventData eventData = responseReplyData.AdditionalLabDeviceData as LCEventData;

            // A rejected reply, or one without event data, gives ReplyError; this method posts no
            // device events in any outcome.
            if (!(responseReplyData.IsAcceptedCommand && (eventData != null)))
            {
                return new ProcedureReply(ProcedureState.ReplyError, responseReplyData);
            }

            switch (eventData.CodeNumber)
            {
                case 33173:
                    return new ProcedureReply(ProcedureState.Finished, responseReplyData);

                case 33174:
                    return new ProcedureReply(ProcedureState.Aborted, responseReplyData);

                case 33175:
                    return new ProcedureReply(ProcedureState.Failed, responseReplyData);
            }
            return new ProcedureReply(ProcedureState.ProcedureError, responseReplyData);
        }

        public LCReplyData DoEjectToWaste(bool useVolume, int volumeMicroliter, SpeedParameterMode useSpeed, int speed)
        {
            // True, 100, AsMethod and 0 send EJECT:WASTE 1,100,0,0; the volume is sent even when
            // useVolume is false.
            string command = string.Format("EJECT:WASTE {0},{1},{2},{3}", new object[] { useVolume ? 1 : 0, volumeMicroliter, (int)useSpeed, speed });
            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }

        public LCReplyData DoNeedleUp()
        {
            return this.DoNeedleDownAbsolute(0.0);
        }

        public LCReplyData DoNeedleDownAbsolute(double zPosition)
        {
            // Z is formatted with three decimals in invariant culture, so a decimal comma cannot
            // reach the device. Zero raises the needle fully, which is how DoNeedleUp uses it.
            string command = string.Format(CultureInfo.InvariantCulture, "SERVICE:NEEDLE:ZAXIS:POS {0:0.000}", zPosition);
            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }

        public LCReplyData DoNeedleDownRelative(bool useBottomAsRefPoint, double zPosition)
        {
            // True with 1.5 sends SERVICE:NEEDLE:ZAXIS:POSREL 1,1.500.
            string command = string.Format(CultureInfo.InvariantCulture, "SERVICE:NEEDLE:ZAXIS:POSREL {0},{1:0.000}", useBottomAsRefPoint ? 1 : 0, zPosition);
            LCReplyData replyData = this.SendCommandSynchronously(command);
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }

        public LCReplyData DoClearError()
        {
            // CLER goes to Module, and the outcome is reported through the usual success and error
            // events.
            LCReplyData replyData = this.SendCommandSynchronously("CLER");
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                this.RaiseDeviceCommandSucceeded(replyData);
            }
            else
            {
                this.RaiseDeviceError(replyData);
            }
            return replyData;
        }

        public LCReplyData GetDrawerStates(out List<DrawerState> drawerStates)
        {
            drawerStates = new List<DrawerState>();
            LCReplyData replyData = this.SendCommandSynchronously("ACT:BED:DRAWERS?");
            if ((replyData != null) && replyData.IsAcceptedCommand)
            {
                // The reply holds a pair for each drawer, present then locked. Drawer numbers
                // start at 1 in reply order, and a trailing unpaired value is ignored.
                string[] statesStrings = replyData.Reply.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                int drawerNumber = 1;
                // A reply of 1,0,1,1,0 gives drawer 1 present and unlocked and drawer 2 present
                // and locked; the final 0 has no partner and is dropped.
                for (int index = 0; index < (statesStrings.Length - 1); index += 2)
                {
                    drawerStates.Add(new DrawerState(drawerNumber, statesStrings[index] == "1", statesStrings[index + 1] == "1"));
                    drawerNumber++;
                }
            }
            return replyData;
        }

        public bool IsDrawerPresent(int drawerNumber)
        {
            List<DrawerState> drawerStates;
            // Each call asks the device again; nothing is cached.
            LCReplyData replyData = this.GetDrawerStates(out drawerStates);
            // Drawer numbers below 1, or above the number reported, give false instead of
            // throwing.
            if (!((replyData != null) && replyData.IsAcceptedCommand && (drawerStates.Count >= drawerNumber)) || (drawerNumber < 1))
            {
                return false;
            }
            return drawerStates[drawerNumber - 1].IsPresent;
        }

        public int GetEnclosureValue()
        {
            int enclosureValue;
            LCReplyData replyData = this.SendCommandSynchronously("ROBOT:SERVICE:ENCLOSURE?");
            if ((replyData != null) && replyData.IsAcceptedCommand && int.TryParse(replyData.Reply, out enclosureValue))
            {
                return enclosureValue;
            }
            // -1 stands for a failed, rejected or non-numeric reply, so it cannot be told apart
            // from a device value of -1.
            return -1;
        }

        public bool SetEnclosureValue(int value)
        {
            LCReplyData replyData = this.SendCommandSynchronously(string.Format("ROBOT:SERVICE:ENCLOSURE {0}", value));
            // Only acceptance is reported; the value is not read back.
            return ((replyData != null) && replyData.IsAcceptedCommand);
        }

        private LCReplyData ReturnIsInvalidCommand()
        {
            // Nothing is sent: the reply is built locally with type ReplyTimeout, code 0 and reply
            // text RE 0000, and carries this module's type and serial when Module is set.
            LCReplyData replyData = new LCReplyData();
            replyData.CodeDescriptionLocalized = Strings.ErrorNotSupportedFromDevice;
            replyData.CodeDescription = Strings.ResourceManager.GetString("ErrorNotSupportedFromDevice", CultureInfo.InvariantCulture);
            replyData.Type = LCReplyData.ReplyType.ReplyTimeout;
            replyData.Reply = "RE 0000";
            replyData.Code = "0000";
            replyData.CodeNumber = 0;
            if (this.Module != null)
            {
                replyData.ModuleType = this.Module.ModuleType;
                replyData.ModuleSerial = this.Module.ModuleSerial;
            }
            return replyData;
        }

        private bool GetIsAfraco()
        {
            // Combined counts as a fraction collector here, so Park, Home and unknown positions
            // report the FC valve as the tool for it.
            return (this.Kind == ModuleKind.FractionCollector) || (this.Kind == ModuleKind.Combined);
        }

        private bool GetIsSampler()
        {
            return (this.Kind == ModuleKind.Sampler) || (this.Kind == ModuleKind.Combined);
        }

        /// <summary>
        /// The kind comes from the module type number: 7159 is a fraction collector, 7169 a
        /// sampler, and 7158 both. Kind caches the result, but retries whenever the result is
        /// Unknown.
        /// </summary>
        private ModuleKind GetModuleKind()
        {
            if (this.Module == null)
            {
                return ModuleKind.Unknown;
            }
            // The regexes are unanchored substring tests checked in the order 7159, 7169, 7158, so
            // the first number found anywhere in the type string decides the kind.
            if (new Regex("7159").IsMatch(this.Module.ModuleType))
            {
                return ModuleKind.FractionCollector;
            }
            if (new Regex("7169").IsMatch(this.Module.ModuleType))
            {
                return ModuleKind.Sampler;
            }
            if (new Regex("7158").IsMatch(this.Module.ModuleType))
            {
                return ModuleKind.Combined;
            }
            return ModuleKind.Unknown;
        }

        private void CreateDataTables()
        {
            // The table is only built once; later calls keep the existing data set.
            if (this.configurationDataSet == null)
            {
                this.configurationDataSet = new DataSet();
                DataTable table = new DataTable("BedConfiguration");
                // The columns mirror BedLocation's properties; the third argument of Columns.Add
                // is a column expression, passed empty.
                DataColumn column = table.Columns.Add("Tray", typeof(int), string.Empty);
                column = table.Columns.Add("Rack", typeof(int), string.Empty);
                column = table.Columns.Add("IsAssociated", typeof(bool), string.Empty);
                column = table.Columns.Add("NameKey", typeof(string), string.Empty);
                column = table.Columns.Add("Serial", typeof(string), string.Empty);
                column = table.Columns.Add("LoadingLocation", typeof(int), string.Empty);
                column = table.Columns.Add("PlateNameKeyFromController", typeof(string), string.Empty);
                column = table.Columns.Add("PlateRotation", typeof(int), string.Empty);
                column = table.Columns.Add("PlateNameKeyShadowCopy", typeof(string), string.Empty);
                column = table.Columns.Add("IsPlateNameMismatch", typeof(bool), string.Empty);
                column = table.Columns.Add("OdfLocationIndex", typeof(int), string.Empty);
                this.configurationDataSet.Tables.Add(table);
            }
        }
        private DataRow[] QueryBedConfiguration(int tray, int rack, bool associatedOnly)
        {
            DataTable table = this.configurationDataSet.Tables["BedConfiguration"];
            if (associatedOnly)
            {
                // The filter is built from the two integers, so tray 1 and rack 2 give Tray=1 AND
                // Rack=2 AND IsAssociated=True.
                return table.Select(string.Format("Tray={0} AND Rack={1} AND IsAssociated=True", tray, rack));
            }
            return table.Select(string.Format("Tray={0} AND Rack={1}", tray, rack));
        }

        /// <summary>
        /// Groups capillary names by type, with ".Ana" and ".Prep" sub-groups, and metering names
        /// by their type. The ODF items form a flat stream: a NAMEKEY item starts a record, and
        /// USERSTRING (for capillaries) or TYPE (for metering) closes it. The same name key
        /// appearing twice in a group makes Add throw.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> QueryPossibleCapillaries()
        {
            Dictionary<string, Dictionary<string, string>> retVal = new Dictionary<string, Dictionary<string, string>>();
            // The cached ODF data is used, so changes on the device only show after
            // GetODFObjectData(true).
            Dictionary<string, List<OdfItem>> odfData = this.GetODFObjectData();
            if (odfData != null)
            {
                List<OdfItem> temp;
                if (odfData.TryGetValue("obs_capillary", out temp))
                {
                    string strCapNameKey = string.Empty;
                    string strAnaPrepType = string.Empty;
                    bool isPreparative = false;
                    bool isAnalytical = false;
                    foreach (OdfItem item in temp)
                    {
                        // A NAMEKEY item starts a new record, and continue skips the key checks
                        // below for that item.
                        if (item.SubItems.ContainsKey("NAMEKEY"))
                        {
                            strCapNameKey = item.SubItems["NAMEKEY"].Value.ToString();
                            continue;
                        }
                        if (item.Key == "TYPE")
                        {
                            strAnaPrepType = item.Value.ToString();
                        }
                        if (item.Key == "ISANALYTICAL")
                        {
                            // Convert.ToInt32 throws on a non-numeric flag, and the exception
                            // leaves this method.
                            isAnalytical = Convert.ToInt32(item.Value) == 1;
                        }
                        if (item.Key == "ISPREPARATIVE")
                        {
                            isPreparative = Convert.ToInt32(item.Value) == 1;
                        }
                        if (item.Key == "USERSTRING")
                        {
                            // All three groups are created for a type even when the record is only
                            // analytical or only preparative, so the .Ana and .Prep groups can be
                            // empty.
                            if (!string.IsNullOrEmpty(strCapNameKey) && !string.IsNullOrEmpty(strAnaPrepType))
                            {
                                if (!retVal.ContainsKey(strAnaPrepType + ".Ana"))
                                {
                                    retVal.Add(strAnaPrepType + ".Ana", new Dictionary<string, string>());
                                }
                                if (!retVal.ContainsKey(strAnaPrepType + ".Prep"))
                                {
                                    retVal.Add(strAnaPrepType + ".Prep", new Dictionary<string, string>());
                                }
                                if (!retVal.ContainsKey(strAnaPrepType))
                                {
                                    retVal.Add(strAnaPrepType, new Dictionary<string, string>());
                                }
                                // The driver lookup is trimmed, and an empty result means there is
                                // no localized friendly name.
                                string lookupValue = GetLookupString(IxteVexDevDrv.LookupTypes.FriendlyNameOfObservableKey, strCapNameKey, string.Empty);
                                if (!string.IsNullOrEmpty(lookupValue))
                                {
                                    lookupValue = string.Format("{0} ({1})", lookupValue, strCapNameKey);
                                }
                                // Outside English, the device's localized friendly name is used
                                // when one exists. Otherwise the ODF user string is used. Both get
                                // the name key appended in brackets.
                                string userStringValue = (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "en") && !string.IsNullOrEmpty(lookupValue) ? lookupValue : string.Format("{0} ({1})", item.Value.ToString(), strCapNameKey);
                                // Every record goes into the plain type group and, depending on
                                // its flags, also into .Ana, .Prep or both; user string Loop with
                                // key K1 is shown as Loop (K1).
                                if (isAnalytical)
                                {
                                    retVal[strAnaPrepType + ".Ana"].Add(strCapNameKey, userStringValue);
                                }
                                if (isPreparative)
                                {
                                    retVal[strAnaPrepType + ".Prep"].Add(strCapNameKey, userStringValue);
                                }
                                retVal[strAnaPrepType].Add(strCapNameKey, userStringValue);
                            }
                            // The key and type are reset after each record, so a following record
                            // without its own NAMEKEY or TYPE is not added. The analytical and
                            // preparative flags are not reset.
                            strCapNameKey = string.Empty;
                            strAnaPrepType = string.Empty;
                        }
                    }
                }
                if (odfData.TryGetValue("metering", out temp))
                {
                    // Here the TYPE item closes the record and the name key is not reset
                    // afterwards, so a second TYPE after the same NAMEKEY adds that key again,
                    // which throws when the type is the same.
                    string strMeteringNameKey = string.Empty;
                    string strMeteringType = string.Empty;
                    foreach (OdfItem item in temp)
                    {
                        if (item.SubItems.ContainsKey("NAMEKEY"))
                        {
                            strMeteringNameKey = item.SubItems["NAMEKEY"].Value.ToString();
                            continue;
                        }
                        if (item.Key == "TYPE")
                        {
                            strMeteringType = item.Value.ToString();
                            if (!string.IsNullOrEmpty(strMeteringNameKey) && !string.IsNullOrEmpty(strMeteringType))
                            {
                                if (!retVal.ContainsKey(strMeteringType))
                                {
                                    retVal.Add(strMeteringType, new Dictionary<string, string>());
                                }
                                string lookupValueMet = GetLookupString(IxteVexDevDrv.LookupTypes.FriendlyNameOfObservableKey, strMeteringNameKey, string.Empty);
                                // Without a friendly name, the display text is just the name key.
                                if (string.IsNullOrEmpty(lookupValueMet))
                                {
                                    retVal[strMeteringType].Add(strMeteringNameKey, strMeteringNameKey);
                                }
                                else
                                {
                                    retVal[strMeteringType].Add(strMeteringNameKey, string.Format("{0} ({1})", lookupValueMet, strMeteringNameKey));
                                }
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// A volume is recorded once both the name key and INJVOLUME have been seen, in either
        /// order. int.MinValue marks "not yet seen". A repeated name key makes Add throw.
        /// </summary>
        public Dictionary<string, int> QueryCapillaryVolumes()
        {
            Dictionary<string, int> retVal = new Dictionary<string, int>();
            Dictionary<string, List<OdfItem>> odfData = this.GetODFObjectData();
            if (odfData != null)
            {
                List<OdfItem> temp;
                if (odfData.TryGetValue("obs_capillary", out temp))
                {
                    string strCapNameKey = string.Empty;
                    int capVolume = int.MinValue;
                    foreach (OdfItem item in temp)
                    {
                        if (item.SubItems.ContainsKey("NAMEKEY"))
                        {
                            strCapNameKey = item.SubItems["NAMEKEY"].Value.ToString();
                        }
                        else if (item.Key == "INJVOLUME")
                        {
                            capVolume = Convert.ToInt32(item.Value);
                        }
                        // NAMEKEY K1 followed by INJVOLUME 20 stores K1 = 20 and resets both
                        // markers, so the next record starts clean.
                        if (!string.IsNullOrEmpty(strCapNameKey) && capVolume != int.MinValue)
                        {
                            retVal.Add(strCapNameKey, capVolume);
                            strCapNameKey = string.Empty;
                            capVolume = int.MinValue;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// An unknown part number gives 0 rather than an error.
        /// </summary>
        public int QueryCapillaryVolume(string capillaryPartNumber)
        {
            // Every call rebuilds the whole dictionary from the cached ODF data.
            Dictionary<string, int> list = this.QueryCapillaryVolumes();
            if (list.ContainsKey(capillaryPartNumber))
            {
                return list[capillaryPartNumber];
            }
            return 0;
        }

        public int QueryCurrentLoopCapillaryVolume()
        {
            // Any mode other than Analytical, including Undefined when there is no sampler, reads
            // the preparative loop; one call costs at least two round trips.
            if (this.GetSamplerMode() == SamplerMode.Analytical)
            {
                return this.QueryCapillaryVolume(this.GetAnalyticalLoopCapillary());
            }
            return this.QueryCapillaryVolume(this.GetPreparativeLoopCapillary());
        }

        public LCReplyData GetLoopSolventSettings(out bool isSolventPlugEnabled, out int volume)
        {
            // A rejected reply returns these defaults: plug enabled and volume 0.
            isSolventPlugEnabled = true;
            volume = 0;

            LCReplyData replyData = this.SendCommandSynchronously("PLUG:LOSO?");
            if (replyData.IsAcceptedCommand)
            {
                isSolventPlugEnabled = replyData.GetStringParam(0) == "1";
                // int.Parse throws if the second parameter of an accepted reply is not a number.
                volume = int.Parse(replyData.GetStringParam(1));
            }
            return replyData;
        }

        public string GetAnalyticalLoopCapillary()
        {
            LCReplyData replyData = this.SendCommandSynchronously("LOOP:ANA?");
            if (replyData.IsAcceptedCommand)
            {
                // The reply text is returned unchanged and serves as the part number key in
                // QueryCapillaryVolume.
                return replyData.Reply;
            }
            // QueryCapillaryVolumes never stores an empty key, so this empty string leads to a
            // volume of 0.
            return string.Empty;
        }

        public string GetPreparativeLoopCapillary()
        {
            LCReplyData replyData = this.SendCommandSynchronously("LOOP:PREP?");
            if (replyData.IsAcceptedCommand)
            {
                return replyData.Reply;
            }
            return string.Empty;
        }

        public LCReplyData SetPlateType(int tray, int rack, string plateType)
        {
            // The plate type is quoted in the command, so tray 1, rack 2 and P96 send
            // BED:PLATE:SET 1,2,"P96".
            return this.SendCommandSynchronously(string.Format("BED:PLATE:SET {0},{1},\"{2}\"", tray, rack, plateType));
        }

        public LCReplyData GetPlateType(int tray, int rack, out string plateType)
        {
            int dummy;
            // The rotation is read as well but discarded.
            return this.GetPlateTypeAndRotation(tray, rack, out plateType, out dummy);
        }

        public LCReplyData GetPlateTypeAndRotation(int tray, int rack, out string plateType, out int rotation)
        {

            LCReplyData replyData = this.SendCommandSynchronously(
                string.Format("BED:PLATE:ACT? {0},{1}", tray, rack));
            if (replyData.IsAcceptedCommand)
            {
                // Reply parameter 2 holds the plate key and parameter 3 the rotation.
                plateType = replyData.GetStringParam(2);
                // A rotation that fails to parse leaves 0. Callers cast it straight into
                // PlateRotationType, and 0 is Degree0.
                int.TryParse(replyData.GetStringParam(3), out rotation);
            }
            else
            {
                plateType = string.Empty;
                rotation = 0;
            }
            return replyData;
        }

        private string GetLookupString(IxteVexDevDrv.LookupTypes lookupType, string key, string param)
        {
            // Without a driver the result is an empty string; the driver's answer is trimmed.
            return (this.DeviceDriver != null) ? this.DeviceDriver.LookupDescriptionLocalized(lookupType, key, param).Trim() : string.Empty;
        }

        private HathiDevice.SolventType GetSolventType(LCEventData data)
        {
            // Only event 33120 carries a solvent; any other event, or null, gives Undefined.
            if ((data == null) || (data.CodeNumber != 33120))
            {
                return SolventType.Undefined;
            }
            // Parameter 0 is solvent 1, 10 is solvent 2 and 11 is solvent 3. These match the valve
            // bit pairs sent in SwitchSolventSelectionValve.
            switch (data.ParamNumber)
            {
                case 0:
                    return SolventType.Solvent1;

                case 10:
                    return SolventType.Solvent2;

                case 11:
                    return SolventType.Solvent3;
            }
            return SolventType.Undefined;
        }

        /// <summary>
        /// Runs on the driver's thread. State is updated here, and the handlers are posted to the
        /// captured synchronization context.
        /// </summary>
        private void DeviceDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            LCEventData eventData = e.Data as LCEventData;
            if (eventData != null)
            {
                switch (eventData.CodeNumber)
                {
                    // 29520 is also the event arm moves wait for, so a finished move can post a
                    // success both from here and from the move method.
                    case 29520:
                        RaiseDeviceCommandSucceeded(eventData);
                        break;

                    case 29700:
                        // Only a property change is signalled; no drawer state is kept here.
                        base.RaisePropertyChangedEvent("Drawer");
                        break;

                    case 29702:
                        // Clearing the cache makes the next GetBedConfiguration read the bed from
                        // the device again.
                        this.bedConfiguration = null;
                        // The property change tells listeners to call GetBedConfiguration again,
                        // which then queries the device.
                        base.RaisePropertyChangedEvent("BedConfiguration");
                        break;

                    case 33120:
                        {
                            SolventType typeTerm = this.GetSolventType(eventData);
                            // The change event fires only when the solvent actually changed.
                            if (typeTerm != this.selectedSolvent)
                            {
                                this.selectedSolvent = typeTerm;
                                RaiseEventHandler(this.SelectedSolventChanged);
                            }
                            break;
                        }
                        
                    case 33121:
                        // Parameters 0, 1 and 0x3e9 map to the three paths; any other value sets
                        // Undefined, and the changed event then fires regardless.
                        switch (eventData.ParamNumber)
                        {
                            case 0:
                                this.selectedPumpNeedlePath = PumpNeedlePathType.Close;
                                break;

                            case 1:
                                this.selectedPumpNeedlePath = PumpNeedlePathType.OpenPathToSolvent;
                                break;

                            case 0x3e9:
                                this.selectedPumpNeedlePath = PumpNeedlePathType.OpenPathToWaste;
                                break;

                            default:
                                this.selectedPumpNeedlePath = PumpNeedlePathType.Undefined;
                                break;
                        }
                         this.RaiseEventHandler(this.SelectedPumpNeedpePathChanged);
                        
                        break;
                }
                // These sampler codes mean pump links may have changed, so the cached links are
                // dropped and GetPumpsLinkedWithSampler queries again.
                if (((this.samplerModule != null) && (eventData.ModuleUniqueIdentifier == this.samplerModule.ModuleUniqueIdentifier)) && ((eventData.CodeNumber == 180) || ((eventData.CodeNumber >= 3515) && (eventData.CodeNumber <= 3529))))
                {
                    this.analyticalPump = null;
                    this.preparativePump = null;
                }
                // An "EE" event is reported as a device error whatever its code, so it can fire
                // alongside the cases above.
                if (eventData.EventType == "EE")
                {
                    this.RaiseDeviceError(eventData);
                }
            }
        }

        /// <summary>
        /// Sends the command synchronously.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>LCReplyData.</returns>
        public LCReplyData SendCommandToAfracoSynchronously(string command)
        {
            // A null afracoModule gives the error reply from SendCommandSynchronously instead of
            // throwing.
            return this.SendCommandSynchronously(this.afracoModule, command);
        }

        public LCReplyData SendCommandToSamplerSynchronously(string command)
        {
            // The needle offset and mode queries, the sampler mode and the injector flow path all
            // reach the sampler through here.
            return this.SendCommandSynchronously(this.samplerModule, command);
        }

        /// <summary>
        /// Sends the command synchronously.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>LCReplyData.</returns>
        public LCReplyData SendCommandSynchronously(LC1100Module module, string command)
        {
            // A missing driver or module gives an Unknown-type reply instead of throwing. Driver
            // exceptions become Warning replies carrying the exception message with code number 0.
            if ((this.DeviceDriver == null) || (module == null))
            {
                // This reply is built locally and never sent, with its type set to ReplyError.
                return new LCReplyData { Type = LCReplyData.ReplyType.ReplyError };
            }
            try
            {
                return this.DeviceDriver.Send(module, command);
            }
            catch (Exception ex)
            {
                LCReplyData replyData = new LCReplyData();
                replyData.Type = LCReplyData.ReplyType.ReplyTimeout;
                replyData.CodeDescription = ex.Message;
                replyData.CodeDescriptionLocalized = ex.Message;
                replyData.CodeNumber = 0;
                return replyData;
            }
        }

        public LCReplyData SendCommandSynchronously(string command, int timeoutMillisec, bool waitAllEvents, params string[] events)
        {
            // Uses Module, which an active AfracoSelector may have switched to the fraction
            // collector.
            return this.SendCommandSynchronously(base.Module, command, timeoutMillisec, waitAllEvents, events);
        }

        public LCReplyData SendCommandSynchronously(LC1100Module module, string command, int timeoutMillisec, bool waitAllEvents, params string[] events)
        {
            // Same null and exception handling as the two-argument overload, with the event list
            // and the wait-all flag passed on to the driver.
            if ((this.DeviceDriver == null) || (module == null))
            {
                return new LCReplyData { Type = LCReplyData.ReplyType.ReplyError };
            }
            try
            {
                return this.DeviceDriver.SendAndWaitForEvent(module, command, timeoutMillisec, waitAllEvents, events);
            }
            catch (Exception ex)
            {
                LCReplyData replyData = new LCReplyData();
                replyData.Type = LCReplyData.ReplyType.ReplyTimeout;
                replyData.CodeDescription = ex.Message;
                replyData.CodeDescriptionLocalized = ex.Message;
                replyData.CodeNumber = 0;
                return replyData;
            }
        }

        /// <summary>
        /// Handlers are only invoked through the synchronization context captured at construction.
        /// If the object was created on a thread without one, errors and successes are dropped
        /// silently.
        /// </summary>
        private void RaiseDeviceError(LCEventData eventData)
        {
            // The handler list is copied before the null check, and the posted delegate uses that
            // copy, so an unsubscribe between the check and the post does not leave a null
            // delegate to call.
            EventHandler<DeviceEventEventArgs> temp = this.DeviceError;
            if ((eventData != null) && (temp != null))
            {
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post(
                        new SendOrPostCallback(delegate(object a)
                        {
                            temp(this, new DeviceEventEventArgs(eventData));
                        }), null);
                }
            }
        }

        private void RaiseDeviceError(LCReplyData replyData)
        {
            // Same posting as the event-data overload, for reply data.
            EventHandler<DeviceEventEventArgs> temp = this.DeviceError;
            if ((replyData != null) && (temp != null))
            {
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post(
                        new SendOrPostCallback(delegate(object a)
                        {
                            temp(this, new DeviceEventEventArgs(replyData));
                        }), null);
                }
            }
        }

        private void RaiseDeviceCommandSucceeded(LCEventData eventData)
        {
            // Same posting pattern, used for event 29520 from DeviceDriver_DataReceived.
            EventHandler<DeviceEventEventArgs> temp = this.DeviceCommandSucceeded;
            if ((eventData != null) && (temp != null))
            {
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post(
                        new SendOrPostCallback(delegate(object a)
                        {
                            temp(this, new DeviceEventEventArgs(eventData));
                        }), null);
                }
            }
        }

        private void RaiseDeviceCommandSucceeded(LCReplyData replyData)
        {
            // Same posting pattern; every command method that succeeds ends up here.
            EventHandler<DeviceEventEventArgs> temp = this.DeviceCommandSucceeded;
            if ((replyData != null) && (temp != null))
            {
                if (synchronizationContext != null)
                {
                    synchronizationContext.Post(
                        new SendOrPostCallback(delegate(object a)
                        {
                            temp(this, new DeviceEventEventArgs(replyData));
                        }), null);
                }
            }
        }

        private void RaiseEventHandler(EventHandler eventHandler)
        {
            // Plain change events use the same posting, with new EventArgs for each call.
            if ((eventHandler != null) && (synchronizationContext != null))
            {
                synchronizationContext.Post(
                    new SendOrPostCallback(delegate(object a)
                    {
                        eventHandler(this, new EventArgs());
                    }), null);
            }
        }

        /// <summary>
        /// Unsubscribes from the driver so the driver no longer holds this instance and calls it
        /// after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.DeviceDriver != null)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler added in the constructor.
                this.DeviceDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(this.DeviceDriver_DataReceived);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Maps tray to rack to location. The maxima start at 0, so an empty configuration reports
        /// 0 for both.
        /// </summary>
        public class BedConfiguration
        {
            public BedConfiguration()
            {
                this.ConfigurationData = new Dictionary<int, Dictionary<int, BedLocation>>();
                this.HighestTrayNumber = 0;
                this.HighestRackNumber = 0;
            }

            public int HighestTrayNumber { get; internal set; }

            public int HighestRackNumber { get; internal set; }

            public Dictionary<int, Dictionary<int, BedLocation>> ConfigurationData { get; private set; }
        }

        /// <summary>
        /// One bed slot as parsed from either listing. A default instance, as returned for a
        /// missing slot, has Tray and Rack 0, null strings, and the enums at their 0 members
        /// BuiltIn and Degree0.
        /// </summary>
        public class BedLocation
        {
            public int Tray { get; internal set; }

            public int Rack { get; internal set; }

            public bool IsAssociated { get; internal set; }

            public string NameKey { get; internal set; }

            public string NiceName { get; internal set; }

            public string Serial { get; internal set; }

            public LoadingLocationType LoadingLocation { get; internal set; }

            public string PlateNameKeyFromController { get; internal set; }

            public PlateRotationType PlateRotation { get; internal set; }

            public string PlateNameKeyShadowCopy { get; internal set; }

            public bool IsPlateNameMismatch { get; internal set; }

            /// <summary>
            /// -1 marks an index that could not be read.
            /// </summary>
            public int OdfLocationIndex { get; internal set; }

            /// <summary>
            /// Unknown uses 99 (0x63) so that it cannot clash with device values that start at 0.
            /// </summary>
            public enum LoadingLocationType
            {
                BuiltIn,
                Plate,
                Unknown = 0x63
            }

            /// <summary>
            /// The angles use 0, 2 and 4, and the listings' numbers are parsed straight into these
            /// values.
            /// </summary>
            public enum PlateRotationType
            {
                Degree0,
                Degree90 = 2,
                Degree270 = 4,
                Unknown = 0x63
            }
        }

        /// <summary>
        /// Same tray-to-rack shape as BedConfiguration, but with each rack holding units.
        /// </summary>
        public class UnitConfiguration
        {
            public UnitConfiguration()
            {
                this.ConfigurationData = new Dictionary<int, Dictionary<int, UnitLocation>>();
                this.HighestTrayNumber = 0;
                this.HighestRackNumber = 0;
            }

            public int HighestTrayNumber { get; internal set; }

            public int HighestRackNumber { get; internal set; }

            public Dictionary<int, Dictionary<int, UnitLocation>> ConfigurationData { get; private set; }
        }

        public class UnitLocation
        {
            public UnitLocation()
            {
                // RecordData starts empty until a parser fills in the ten comma-separated fields.
                this.Units = new Dictionary<int, UnitType>();
                this.RecordData = string.Empty;
            }

            public int Drawer { get; internal set; }

            public int Rack { get; internal set; }

            public Dictionary<int, UnitType> Units { get; private set; }

            public bool IsAssociated { get; internal set; }

            /// <summary>
            /// Ten comma-separated fields: drawer, rack, association flag, unit, row start, column
            /// start, row end, column end, volume and grid type.
            /// </summary>
            internal string RecordData { get; set; }

            public string GetLocationUserName()
            {
                return GetLocationUserName(false);
            }
            public string GetLocationUserName(bool useClassicStyle)
            {
                // Classic position numbers count racks across drawers. With three racks per
                // drawer, drawer 2 rack 3 gives (2-1)*3+3 = 6, shown as "P6".
                int position = ((this.Drawer - 1) * HathiDevice.BedNumberOfRacks) + this.Rack;
                if (useClassicStyle)
                {
                    return string.Format("P{0}", position);
                }
                int drawerNumber = this.Drawer;
                char rackLetter = 'B';
                // Rack 1 maps to 'F', 2 to 'M' and 3 to 'B'. Any other rack number keeps the
                // default 'B', so out-of-range racks cannot be told apart from rack 3 in this
                // notation.
                switch (this.Rack)
                {
                    case 1: rackLetter = 'F'; break;
                    case 2: rackLetter = 'M'; break;
                    case 3: rackLetter = 'B'; break;
                }
                // Drawer 2, rack 1 gives D2F.
                return string.Format("D{0}{1}", drawerNumber, rackLetter);
            }

            public override string ToString()
            {
                return GetLocationUserName();
            }

            /// <summary>
            /// Parses "D&lt;drawer&gt;&lt;F|M|B&gt;-&lt;row letter&gt;&lt;column&gt;" (for example
            /// "D2M-C7") or the linear form "D&lt;drawer&gt;&lt;F|M|B&gt;-&lt;index&gt;" (for
            /// example "D1F-12"). All outputs are -1 and the result is false until every check
            /// passes. On success, unit is always 1.
            /// </summary>
            public static bool ParseDrawerLocation(string drawerLocation, out int drawer, out int rackOrLocation, out int unit, out int row, out int column, out bool isLinearAddressed)
            {
                drawer = -1;
                rackOrLocation = -1;
                unit = -1;
                row = -1;
                column = -1;
                isLinearAddressed = false;

                if (drawerLocation == null)
                {
                    return false;
                }

                // Upper-casing lets d2m-c7 parse like D2M-C7.
                drawerLocation = drawerLocation.ToUpper();
                char[] rackChar = new char[] { 'F', 'M', 'B' };

                // "D1F-" plus at least one character is the shortest input either form can take,
                // so anything shorter than five characters is rejected before indexing.
                if (drawerLocation.Length < 5)
                {
                    return false;
                }

                // If everything after the dash parses as an integer, the address is linear. That
                // number is the column and the row becomes 0.
                isLinearAddressed = int.TryParse(drawerLocation.Substring(4), out column);

                // A row-and-column address needs a letter plus at least one digit, which means six
                // characters or more.
                if (!isLinearAddressed && drawerLocation.Length < 6)
                {
                    return false;
                }

                // Only a single drawer digit is accepted at index 1, so drawers 10 and above
                // cannot be written in this notation.
                if (drawerLocation[0] != 'D' ||
                    !Char.IsNumber(drawerLocation[1]) ||
                    !rackChar.Contains(drawerLocation[2]) ||
                    drawerLocation[3] != '-' ||
                        (!isLinearAddressed &&
                    !new Regex(@"[A-Z]").IsMatch(drawerLocation.Substring(4, 1))))
                {
                    return false;
                }

                // GetNumericValue of the single drawer digit, so D2 gives 2.
                drawer = (int)Char.GetNumericValue(drawerLocation[1]);
                // The rack is the 1-based position of the letter in F, M, B, so 'M' gives 2.
                rackOrLocation = (Array.IndexOf(rackChar, drawerLocation[2]) + 1);

                if (isLinearAddressed)
                {
                    row = 0;
                }
                else
                {
                    // Only the part after the dash is kept, so D1B-C12 leaves C12.
                    drawerLocation = drawerLocation.Substring(4);
                    string columnString = string.Empty;
                    // The loop stops before index 0 because that position holds the row letter.
                    // Each character from the end back to index 1 must be a digit and is prepended
                    // to build the column.
                    for (int i = (drawerLocation.Length - 1); i > 0; i--)
                    {
                        // Text such as AB1 fails here, because every character after the first
                        // must be a digit.
                        if (!Char.IsNumber(drawerLocation[i]))
                        {
                            return false;
                        }
                        columnString = drawerLocation[i] + columnString;
                    }
                    // (int)'A' = 65:
                    row = Convert.ToInt32(drawerLocation[0]) - 64;
                    // For "C7", the row is 'C'(67) - 64 = 3 and the column is 7.
                    column = Convert.ToInt32(columnString);
                }
                unit = 1;

                return true;
            }

            /// <summary>
            /// This is the reverse of ParseDrawerLocation. Any drawer outside 1..BedNumberOfTrays,
            /// any rack outside 1..3, or any row that does not map to A..Z is written as the
            /// invalid character. Drawer 2, rack 2, row 3, column 7 gives "D2M-C7".
            /// </summary>
            public static string GetDrawerNotationString(int drawer, int rackOrLocation, int unit, int row, int column, char invalid, bool isLinearAddressed)
            {
                char[] rackChar = new char[] { 'F', 'M', 'B' };

                // Row 1 maps to 'A' because 'A' is 65. Rows that fall outside A..Z fail the regex
                // check and are replaced by the invalid character.
                char rowChar = Convert.ToChar(row + 64);
                if (!new Regex(@"[A-Z]").IsMatch(Char.ToString(rowChar)))
                {
                    rowChar = invalid;
                }
                // The rack is decremented to a 0-based index into rackChar. The range check below
                // uses that index.
                rackOrLocation--;
                if (isLinearAddressed)
                {
                    // Linear form: drawer 1, rack 1, column 12 gives D1F-12. Drawers outside 1..3
                    // print as the invalid character, even though ParseDrawerLocation accepts any
                    // single digit.
                    return string.Format("D{0}{1}-{2}",
                        (drawer > 0 && drawer < HathiDevice.BedNumberOfTrays + 1) ? drawer.ToString() : invalid.ToString(),
                        (rackOrLocation > -1 && rackOrLocation < rackChar.Length) ? rackChar[rackOrLocation] : invalid,
                        column);
                }
                return string.Format("D{0}{1}-{2}{3}",
                    (drawer > 0 && drawer < HathiDevice.BedNumberOfTrays + 1) ? drawer.ToString() : invalid.ToString(),
                    (rackOrLocation > -1 && rackOrLocation < rackChar.Length) ? rackChar[rackOrLocation] : invalid,
                    rowChar,
                    column);
            }
        }

        /// <summary>
        /// One grid on a rack. The row and column fields hold the numbers from the BED_UNITS
        /// listing, or point counts and start indexes in GetUnitConfiguration2.
        /// </summary>
        public class UnitType
        {
            public int Drawer { get; internal set; }

            public int Rack { get; internal set; }

            public int UnitNumber { get; internal set; }

            public int RowStart { get; internal set; }

            public int RowEnd { get; internal set; }

            public int ColumnStart { get; internal set; }

            public int ColumnEnd { get; internal set; }

            public int Volume { get; internal set; }

            public bool IsLinearAddressed { get; internal set; }

            /// <summary>
            /// Uses the same numbers as BedLocation.PlateRotationType, which lets
            /// GetUnitConfiguration2 map one to the other by name.
            /// </summary>
            public PlateRotationType PlateRotation { get; internal set; }

            public UnitGridType GridType { get; internal set; }

            public string NameKey { get; internal set; }

            public string ContainerUserName { get; internal set; }

            public string PlateName { get; internal set; }

            public enum LoadingLocationType
            {
                BuiltIn,
                Plate,
                Unknown = 0x63
            }

            public enum PlateRotationType
            {
                Degree0,
                Degree90 = 2,
                Degree270 = 4,
                Unknown = 0x63
            }

            /// <summary>
            /// Listing values 1..3 map to Well, Vial and Tube; 0 is not declared, and Unknown is
            /// 99.
            /// </summary>
            public enum UnitGridType
            {
                Well = 1,
                Vial = 2,
                Tube = 3,
                Unknown = 0x63
            }
        }

        /// <summary>
        /// Unit and Row carry the side number, and Column is the position on that side.
        /// </summary>
        public class ReferenceVialPosition
        {
            public HathiDevice.ReferenceVialPosition.FrontBackType FrontBack { get; private set; }

            public int Unit { get; private set; }

            public int Row { get; private set; }

            public int Column { get; private set; }

            public bool IsValid { get; private set; }

            /// <summary>
            /// Unit and Row both take the numeric value of the side (Front = 1, Back = 2). The
            /// front row has columns 1..4 and the back row has columns 1..5; any other column makes
            /// IsValid false.
            /// </summary>
            public ReferenceVialPosition(FrontBackType frontBack, int column)
            {
                this.FrontBack = frontBack;
                this.Unit = (int)frontBack;
                this.Row = (int)frontBack;
                this.Column = column;
                this.IsValid = frontBack == FrontBackType.Front ? (column > 0 && column < 5) : (column > 0 && column < 6);
            }

            /// <summary>
            /// A row that is not a defined FrontBackType gives Undefined, Unit 0, Row 0 and IsValid
            /// false.
            /// </summary>
            public ReferenceVialPosition(int row, int column)
            {
                this.Column = column;

                // Enum.IsDefined accepts 0 as Undefined, so row 0 takes this branch and fails the
                // column check, ending with IsValid false.
                if (Enum.IsDefined(typeof(FrontBackType), row))
                {
                    this.FrontBack = (FrontBackType)row;
                    this.Unit = row;
                    this.Row = row;
                    this.IsValid = this.FrontBack == FrontBackType.Front ? (column > 0 && column < 5) : (column > 0 && column < 6);
                }
                else
                {
                    this.FrontBack = FrontBackType.Undefined;
                    this.Unit = 0;
                    this.IsValid = false;
                }
            }

            /// <summary>
            /// Vial numbers run 1..4 on the front and 5..9 on the back, so back column 2 prints as
            /// "6". FromVialNumber performs the reverse mapping.
            /// </summary>
            public override string ToString()
            {
                return
                    string.Format("{0}",
                        ((this.FrontBack == FrontBackType.Front) ? 0 : 4) + this.Column);
            }

            public static bool IsValidReferenceVialPosition(string location)
            {
                // This only checks that the text parses to a vial number. FromVialNumber always
                // returns an object, so a number out of range still counts as valid here.
                return FromLocationString(location) != null;
            }

            /// <summary>
            /// An optional leading 'R' (in either case) is dropped before the number is parsed, so
            /// "R6" and "6" are treated the same. A null location throws at ToUpper.
            /// </summary>
            public static ReferenceVialPosition FromLocationString(string location)
            {
                // Only one leading R is removed, so RR6 does not parse and gives null.
                if (location.ToUpper().StartsWith("R"))
                {
                    location = location.Substring(1);
                }

                int vialNumber;
                if (int.TryParse(location, out vialNumber))
                {
                    return HathiDevice.ReferenceVialPosition.FromVialNumber(vialNumber);
                }
                return null;
            }

            /// <summary>
            /// Numbers below 5 are front columns, and the rest are back columns minus 4. Vial 7
            /// becomes back column 3. Zero, negative and too-large numbers still produce an object,
            /// with IsValid false.
            /// </summary>
            public static ReferenceVialPosition FromVialNumber(int vialNumber)
            {
                return vialNumber < 5 ?
                    new ReferenceVialPosition(HathiDevice.ReferenceVialPosition.FrontBackType.Front, vialNumber) :
                    new ReferenceVialPosition(HathiDevice.ReferenceVialPosition.FrontBackType.Back, vialNumber - 4);
            }

            /// <summary>
            /// Front 1 and Back 2 double as unit and row numbers; Undefined is 0.
            /// </summary>
            public enum FrontBackType
            {
                Front = 1,
                Back = 2,
                Undefined = 0,
            }
        }

        /// <summary>
        /// GetDrawerStates builds these in reply order, numbering drawers from 1.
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

        /// <summary>
        /// Pairs the procedure outcome with the raw reply, so callers can still read codes and
        /// event data.
        /// </summary>
        public class ProcedureReply
        {
            public HathiDevice.ProcedureState State { get; private set; }

            public LCReplyData ReplyData { get; private set; }

            public ProcedureReply(ProcedureState state, LCReplyData replyData)
            {
                this.State = state;
                this.ReplyData = replyData;
            }
        }

        /// <summary>
        /// Used in a using block. It points Module at the fraction-collector module for the
        /// duration of the block, then restores the module given to the constructor. If no such
        /// module exists, Module stays unchanged but is still reset to the default on dispose.
        /// </summary>
        private class AfracoSelector : IDisposable
        {
            /// <summary>
            /// The device whose Module is switched; a null device makes the selector do nothing.
            /// </summary>
            private HathiDevice HathiDevice;

            public AfracoSelector(HathiDevice HathiDevice)
            {
                this.HathiDevice = HathiDevice;
                if (this.HathiDevice != null)
                {
                    this.HathiDevice.SwitchToAfracoModule();
                }
            }

            public void Dispose()
            {
                if (this.HathiDevice != null)
                {
                    this.HathiDevice.SwitchToDefaultModule();
                }
            }
        }

        /// <summary>
        /// Module is null for the placeholders built by GetPumpsLinkedWithSampler.
        /// </summary>
        public class LinkedPump
        {
            public SamplerMode Mode { get; private set; }

            public LC1100Module Module { get; private set; }

            public LinkedPump(LC1100Module module, SamplerMode mode)
            {
                this.Module = module;
                this.Mode = mode;
            }
        }

        /// <summary>
        /// These values are used inside the user interface only; the device codes are parsed as
        /// text in GetArmLocation.
        /// </summary>
        public enum ArmLocationType
        {
            Home = 0,
            Park = 1,
            Bed = 12,
            Waste = 0x16,
            NeedleWash = 0x1f,
            Draw = 0x2a,
            ChangeNeedle = 0x65,
            ChangeFCValve = 0x70,
            Unknown = 0x63,
            ReferenceVial = 0x270f,
        }

        /// <summary>
        /// The numeric values 0..3 go to the device as ROBOT:FCVALVE n and are parsed back from its
        /// reply; Unknown is 99.
        /// </summary>
        public enum FCValveSwitchPositionType
        {
            Collect,
            Waste,
            Bypass,
            Mainpass,
            Unknown = 0x63
        }

        /// <summary>
        /// Bypass is 1 and Mainpass is 2. InjValveInvalid (98) and Unknown (99) are local markers.
        /// </summary>
        public enum InjectorValveSwitchPositionType
        {
            Bypass = 1,
            Mainpass,
            InjValveInvalid = 0x62,
            Unknown = 0x63
        }

        /// <summary>
        /// Unknown (0) also marks the Kind cache as not yet determined.
        /// </summary>
        public enum ModuleKind
        {
            Unknown = 0,
            FractionCollector = 1,
            Sampler = 2,
            Combined = 3,
        }

        /// <summary>
        /// DoExecuteReWetMeteringPump produces Finished, Aborted, Failed, ProcedureError and
        /// ReplyError.
        /// </summary>
        public enum ProcedureState
        {
            Finished,
            Aborted,
            Failed,
            ProcedureError,
            ReplyError,
            Undefined,
            NotInitialized
        }

        /// <summary>
        /// Undefined is 0 and also serves as the "not yet known" marker for the
        /// SelectedPumpNeedlePath cache.
        /// </summary>
        public enum PumpNeedlePathType
        {
            Undefined,
            Close,
            OpenPathToWaste,
            OpenPathToSolvent
        }

        /// <summary>
        /// Undefined is last, so a default SamplerMode value is Analytical, not Undefined.
        /// </summary>
        public enum SamplerMode
        {
            Analytical,
            Preparative,
            Both,
            Undefined
        }

        /// <summary>
        /// Undefined is 0 and doubles as the cache marker; Solvent1..Solvent3 are 1..3 and match
        /// the numbers GetSelectedSolvent accepts.
        /// </summary>
        public enum SolventType
        {
            Undefined,
            Solvent1,
            Solvent2,
            Solvent3
        }

        /// <summary>
        /// Sent as its number in DRAW:POS and EJECT:WASTE, while DoDrawFromDrawPort sends only 1
        /// for AsProvided and 0 otherwise.
        /// </summary>
        public enum SpeedParameterMode
        {
            AsMethod,
            AsProvided,
            Maximum = 2
        }

        /// <summary>
        /// The number fills the tool field of ROBOT:POS, so Needle is 1 and FCValve is 2, matching
        /// the second digit GetArmLocation reads back.
        /// </summary>
        public enum Tool
        {
            Unknown = 0,
            Needle = 1,
            FCValve = 2,
            ReflectionSensor = 3,
            Last = 4,
        }
    }
}
