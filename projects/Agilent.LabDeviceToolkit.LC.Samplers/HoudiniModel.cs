using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>The positions a multisampler's auto referencing measures offsets for.</summary>
    public enum PositionNames
    {
        UNKNOWN,
        REF_PIN,
        NEEDLE_1,
        NEEDLE_2,
        HOTEL_1_1,
        HOTEL_1_2,
        HOTEL_2_1,
        HOTEL_2_2,
        HOTEL_3_1,
        HOTEL_3_2,
        HOTEL_4_1,
        HOTEL_4_2,
        HOTEL_5_1,
        HOTEL_5_2,
        HOTEL_6_1,
        HOTEL_6_2,
        HOTEL_7_1,
        HOTEL_7_2,
        HOTEL_8_1,
        HOTEL_8_2,
        WASHPORT
    }

    /// <summary>Base of the multisampler's model objects: each change is reported by property name.</summary>
    public abstract class HoudiniModelObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Sets a field and reports the change when the value differs.</summary>
        protected void Set<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            RaisePropertyChanged(propertyName);
        }
    }

    /// <summary>A place on the plate in front of the needle: unit, row and column.</summary>
    public class TrayLocation : HoudiniModelObject
    {
        private int unit;
        private int row;
        private int column;

        public TrayLocation()
            : this(-1, -1, -1)
        {
        }

        public TrayLocation(int unit, int row, int column)
        {
            this.unit = unit;
            this.row = row;
            this.column = column;
        }

        public int Unit { get { return unit; } set { Set(ref unit, value, "Unit"); } }

        public int Row { get { return row; } set { Set(ref row, value, "Row"); } }

        public int Column { get { return column; } set { Set(ref column, value, "Column"); } }

        /// <summary>Takes over all three coordinates.</summary>
        public void Apply(int unit, int row, int column)
        {
            Unit = unit;
            Row = row;
            Column = column;
        }

        /// <summary>The location as the sampler's commands take it: "unit,row,column".</summary>
        public string ToPositionString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", unit, row, column);
        }
    }

    /// <summary>Where the needle is, or is to go: a target and, for plate targets, the tray location.</summary>
    public class NeedleLocation : HoudiniModelObject
    {
        public enum TargetType
        {
            Unknown,
            Home,
            NeedleUp,
            PaletteOnLobby,
            ReferenceVial,
            Vessel,
            WashPosition,
            Waste,
            BlindSeat
        }

        private TargetType target;
        private TrayLocation trayLocation;

        public NeedleLocation()
            : this(-1, -1, -1, TargetType.Unknown)
        {
        }

        public NeedleLocation(int unit, int row, int column, TargetType target)
        {
            this.target = target;
            TrayLocation = new TrayLocation(unit, row, column);
        }

        public TargetType Target { get { return target; } set { Set(ref target, value, "Target"); } }

        /// <summary>The location on the plate; a change of its coordinates is reported as a change of this property.</summary>
        public TrayLocation TrayLocation
        {
            get { return trayLocation; }
            set
            {
                if (trayLocation != null)
                    trayLocation.PropertyChanged -= TrayLocation_PropertyChanged;
                trayLocation = value ?? new TrayLocation();
                trayLocation.PropertyChanged += TrayLocation_PropertyChanged;
                RaisePropertyChanged("TrayLocation");
            }
        }

        /// <summary>How the needle goes into a vessel (NEEDLE:INTO:VESSEL mode).</summary>
        public int VesselMode { get; set; }

        /// <summary>The gap above the vessel bottom, in mm.</summary>
        public double Gap { get; set; }

        /// <summary>Takes over a new target.</summary>
        public void Apply(TargetType target)
        {
            Target = target;
        }

        private void TrayLocation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("TrayLocation");
        }
    }

    /// <summary>The multisampler's two needles: which exist, which is fetched and where the needle is.</summary>
    public class HoudiniNeedlesInformation : HoudiniModelObject
    {
        public enum NeedleState
        {
            Unknown,
            None,
            Needle1Fetched,
            Needle2Fetched
        }

        private NeedleState state;

        public HoudiniNeedlesInformation(NeedleState state)
        {
            this.state = state;
            NeedleExists = new bool[2];
            NeedleLocation = new NeedleLocation();
            NeedleLocation.PropertyChanged += (sender, e) => RaisePropertyChangedFrom(sender, e.PropertyName);
        }

        /// <summary>Whether needle 1 and needle 2 exist; setting an element reports no change.</summary>
        public bool[] NeedleExists { get; private set; }

        public bool Needle1Exists
        {
            get { return NeedleExists[0]; }
            set { if (NeedleExists[0] != value) { NeedleExists[0] = value; RaisePropertyChanged("Needle1Exists"); } }
        }

        public bool Needle2Exists
        {
            get { return NeedleExists[1]; }
            set { if (NeedleExists[1] != value) { NeedleExists[1] = value; RaisePropertyChanged("Needle2Exists"); } }
        }

        public NeedleState State { get { return state; } set { Set(ref state, value, "State"); } }

        /// <summary>Where the needle is; changes of it reach the listeners with the location as sender.</summary>
        public NeedleLocation NeedleLocation { get; private set; }

        private event PropertyChangedEventHandler LocationChanged;

        private void RaisePropertyChangedFrom(object sender, string propertyName)
        {
            LocationChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Listeners get the changes of the needles and, with the location as sender, of the location.</summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; LocationChanged += value; }
            remove { base.PropertyChanged -= value; LocationChanged -= value; }
        }
    }

    /// <summary>The position of the multisampler's injection valve.</summary>
    public class ValveInformation : HoudiniModelObject
    {
        public enum ValvePositionType
        {
            Unknown,
            LeftBypass,
            RightMainpass,
            Feed,
            Purge
        }

        private ValvePositionType valvePosition;

        public ValvePositionType ValvePosition { get { return valvePosition; } set { Set(ref valvePosition, value, "ValvePosition"); } }
    }

    /// <summary>
    /// A palette (plate tray) of a multisampler's drawer: drawer (floor) and room, whether it
    /// exists, its description, whether a method uses it and where it is.
    /// </summary>
    public class PaletteTrayInformation : HoudiniModelObject
    {
        public enum PaletteTrayState
        {
            Unknown,
            Home,
            Moving,
            OnLobby
        }

        private string description;
        private bool exists;
        private bool isInUse;
        private PaletteTrayState state;

        public PaletteTrayInformation()
            : this(-1, -1)
        {
        }

        public PaletteTrayInformation(int floor, int room)
        {
            Floor = floor;
            Room = room;
        }

        /// <summary>
        /// A palette from the sampler's reply to PALETTE:~EXIST? (internal floor, room, exists,
        /// "description"); with applyState also its state is taken from the sampler's reply.
        /// </summary>
        public PaletteTrayInformation(int floor, int room, string reply, bool applyState, PaletteTrayContainer container)
            : this(floor, room)
        {
            Apply(reply, applyState);
        }

        public int Floor { get; private set; }

        public int Room { get; private set; }

        public string Description { get { return description; } set { Set(ref description, value, "Description"); } }

        public bool Exists { get { return exists; } set { Set(ref exists, value, "Exists"); } }

        public bool IsInUse { get { return isInUse; } set { Set(ref isInUse, value, "IsInUse"); } }

        public PaletteTrayState State { get { return state; } set { Set(ref state, value, "State"); } }

        /// <summary>Takes over what the sampler replied for the palette at floor and room.</summary>
        public void Assign(int floor, int room, LCReplyData replyData, PaletteTrayContainer container, bool applyState)
        {
            Floor = floor;
            Room = room;
            string reply = replyData.MultiLineReply != null && replyData.MultiLineReply.Length > 0 ? replyData.MultiLineReply[0] : replyData.Reply;
            Apply(reply, applyState);
        }

        private void Apply(string reply, bool applyState)
        {
            if (string.IsNullOrEmpty(reply))
                return;
            string[] fields = reply.Split(new[] { ',' }, 5);
            if (fields.Length > 2)
                Exists = fields[2].Trim() == "1";
            if (fields.Length > 3)
                Description = fields[3].Trim().Trim('"');
            if (applyState && fields.Length > 4)
            {
                int position;
                if (int.TryParse(fields[4].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out position))
                    State = position == 0 ? PaletteTrayState.Home : position == 4 ? PaletteTrayState.OnLobby : position < 4 ? PaletteTrayState.Moving : PaletteTrayState.Unknown;
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1} {2}", Floor, Room, Description);
        }
    }

    /// <summary>
    /// The drawers of a multisampler with their palettes. A drawer has a visible number (from 1,
    /// in the order of its internal floor number) and the internal floor the sampler's commands
    /// use; each drawer has a height factor and may be a dummy or automated drawer.
    /// </summary>
    public class PaletteTrayContainer : HoudiniModelObject
    {
        private readonly SortedDictionary<int, int> drawerHeightFactors = new SortedDictionary<int, int>();
        private readonly Dictionary<int, bool> dummyDrawers = new Dictionary<int, bool>();
        private readonly Dictionary<int, bool> automatedDrawers = new Dictionary<int, bool>();
        private readonly Dictionary<int, int> hardwareFloors = new Dictionary<int, int>();

        public PaletteTrayContainer()
        {
            Palettes = new SortedDictionary<int, SortedDictionary<int, PaletteTrayInformation>>();
        }

        /// <summary>The palettes by visible drawer number and room.</summary>
        public SortedDictionary<int, SortedDictionary<int, PaletteTrayInformation>> Palettes { get; private set; }

        /// <summary>The height factor of each drawer, by internal floor.</summary>
        public SortedDictionary<int, int> DrawerHeightFactors { get { return drawerHeightFactors; } }

        /// <summary>The number of drawers.</summary>
        public int FloorCount { get { return Math.Max(drawerHeightFactors.Count, Palettes.Count == 0 ? 0 : Palettes.Keys.Max()); } }

        /// <summary>The most rooms a drawer has.</summary>
        public int RoomMaxCount { get { return Palettes.Count == 0 ? 2 : Math.Max(2, Palettes.Values.Max(rooms => rooms.Count == 0 ? 0 : rooms.Keys.Max())); } }

        public void AddOrSetDrawerHeightFactor(int internalFloor, int heightFactor, bool raiseEvent)
        {
            int old;
            bool changed = !drawerHeightFactors.TryGetValue(internalFloor, out old) || old != heightFactor;
            drawerHeightFactors[internalFloor] = heightFactor;
            if (changed && raiseEvent)
                RaisePropertyChanged("DrawerHeightFactors");
        }

        public void RemoveDrawerHeightFactor(int internalFloor)
        {
            if (drawerHeightFactors.Remove(internalFloor))
                RaisePropertyChanged("DrawerHeightFactors");
        }

        public void AddOrSetDummyDrawerFlag(int internalFloor, bool isDummy)
        {
            dummyDrawers[internalFloor] = isDummy;
        }

        public void AddOrSetAutomatedDrawerFlag(int internalFloor, bool isAutomated)
        {
            automatedDrawers[internalFloor] = isAutomated;
        }

        public void AddOrSetHardwareFloor(int internalFloor, int hardwareFloor)
        {
            hardwareFloors[internalFloor] = hardwareFloor;
        }

        /// <summary>The internal floor of a drawer; without a drawer configuration the drawer number itself.</summary>
        public int GetInternalFloorNumber(int drawerNumber)
        {
            if (drawerNumber >= 1 && drawerNumber <= drawerHeightFactors.Count)
                return drawerHeightFactors.Keys.ElementAt(drawerNumber - 1);
            return drawerNumber;
        }

        /// <summary>The drawer number of an internal floor; without a drawer configuration the floor itself.</summary>
        public int GetVisibleDrawerNumber(int internalFloor)
        {
            int index = drawerHeightFactors.Keys.ToList().IndexOf(internalFloor);
            return index >= 0 ? index + 1 : internalFloor;
        }

        public bool IsDummyDrawer(int drawerNumber)
        {
            bool isDummy;
            return dummyDrawers.TryGetValue(GetInternalFloorNumber(drawerNumber), out isDummy) && isDummy;
        }

        public bool IsAutomatedDrawer(int drawerNumber)
        {
            bool isAutomated;
            return automatedDrawers.TryGetValue(GetInternalFloorNumber(drawerNumber), out isAutomated) && isAutomated;
        }

        public void AddOrSetPalette(PaletteTrayInformation palette)
        {
            SortedDictionary<int, PaletteTrayInformation> rooms;
            if (!Palettes.TryGetValue(palette.Floor, out rooms))
                Palettes[palette.Floor] = rooms = new SortedDictionary<int, PaletteTrayInformation>();
            PaletteTrayInformation old;
            if (rooms.TryGetValue(palette.Room, out old))
                old.PropertyChanged -= Palette_PropertyChanged;
            rooms[palette.Room] = palette;
            palette.PropertyChanged += Palette_PropertyChanged;
            RaisePropertyChanged("Palettes");
        }

        public void RemovePalette(int floor, int room)
        {
            SortedDictionary<int, PaletteTrayInformation> rooms;
            PaletteTrayInformation palette;
            if (Palettes.TryGetValue(floor, out rooms) && rooms.TryGetValue(room, out palette))
            {
                palette.PropertyChanged -= Palette_PropertyChanged;
                rooms.Remove(room);
                if (rooms.Count == 0)
                    Palettes.Remove(floor);
                RaisePropertyChanged("Palettes");
            }
        }

        public bool IsPaletteExisting(int floor, int room)
        {
            return GetPalette(floor, room) != null;
        }

        /// <summary>The palette of a drawer and room, null when there is none.</summary>
        public PaletteTrayInformation GetPalette(int floor, int room)
        {
            SortedDictionary<int, PaletteTrayInformation> rooms;
            PaletteTrayInformation palette;
            return Palettes.TryGetValue(floor, out rooms) && rooms.TryGetValue(room, out palette) ? palette : null;
        }

        /// <summary>The palette standing on the lobby, null when none does.</summary>
        public PaletteTrayInformation GetPaletteOnLobby()
        {
            return Palettes.Values.SelectMany(rooms => rooms.Values).FirstOrDefault(palette => palette.State == PaletteTrayInformation.PaletteTrayState.OnLobby);
        }

        /// <summary>A change of a palette reaches the listeners with the palette as sender.</summary>
        private void Palette_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PalettePropertyChanged?.Invoke(sender, e);
        }

        private event PropertyChangedEventHandler PalettePropertyChanged;

        /// <summary>Listeners get the container's changes and, with the palette as sender, each palette's.</summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; PalettePropertyChanged += value; }
            remove { base.PropertyChanged -= value; PalettePropertyChanged -= value; }
        }
    }
}
