/*
 * Turns a tree of OdfItem nodes into a container description. ApplyOdfItems walks the tree
 * depth-first and hands each node to ApplyOdfItem, which matches the node's key and either stores
 * a scalar property or calls a helper that builds locations, plates, plate loading locations,
 * refmarks or the AFRACO tray data from the node's children. Scalar values live in the keyed store
 * of CustomContainerDataBase, so each assignment that changes a value raises PropertyChanged and
 * marks it modified, while the nested objects are kept in plain lists. The constructor's Reset
 * must run first, because the helpers add to Locations and Refmarks and write into AfracoTray
 * without creating them. ApplyOdfItems also recurses into every node's children, so a nested node
 * whose key appears in ApplyOdfItem's switch is applied at its own level too, besides any handling
 * by its parent's helper.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class CustomContainerData : CustomContainerDataBase
    {


        public CustomContainerData()
        {
            // Reset creates the lists and the tray object and fills the string properties before
            // any ODF item is applied; ObjectTypeName must not be null when a PLATE node calls
            // ToLower on it.
            Reset();
        }

        [Optional]
        public string VolumeName
        {
            get
            {
                return GetPropertyValue<string>("VolumeName");
            }

            set { SetPropertyValue<string>("VolumeName", value); }
        }

        public string ObjectNameKey
        {
            get { return GetPropertyValue<string>("ObjectNameKey"); }
            set { SetPropertyValue<string>("ObjectNameKey", value); }
        }

        public string ObjectTypeName
        {
            get { return GetPropertyValue<string>("ObjectTypeName"); }
            set { SetPropertyValue<string>("ObjectTypeName", value); }
        }

        [Optional]
        public string ObjectInternalId
        {
            get { return GetPropertyValue<string>("ObjectInternalId"); }
            set { SetPropertyValue<string>("ObjectInternalId", value); }
        }

        /// <summary>
        /// Unlike the other string properties, Reset does not assign this one, so until a
        /// "usercookie" item arrives GetIsSet("UserCookie") is false and the getter returns null.
        /// </summary>
        [Optional]
        public string UserCookie
        {
            get { return GetPropertyValue<string>("UserCookie"); }
            set { SetPropertyValue<string>("UserCookie", value); }
        }


        [Optional]
        public string CheckSum
        {
            get { return GetPropertyValue<string>("CheckSum"); }
            set { SetPropertyValue<string>("CheckSum", value); }
        }

        /// <summary>
        /// One entry per locations or LOCATIONS node, plus one per PLATE node accepted for a
        /// matching object type; Reset creates it empty.
        /// </summary>
        public List<CustomContainerDataLocation> Locations { get; internal set; }

        public int RackSpan
        {
            get { return GetPropertyValue<int>("RackSpan"); }
            set { SetPropertyValue<int>("RackSpan", value); }
        }
        public int TraySpan
        {
            get { return GetPropertyValue<int>("TraySpan"); }
            set { SetPropertyValue<int>("TraySpan", value); }
        }

        /// <summary>
        /// One entry per REFMARKS node that has no nested REFMARKS child.
        /// </summary>
        public List<CustomContainerDataRefmark> Refmarks { get; internal set; }

        /// <summary>
        /// The four extension values are not assigned by Reset and read 0 until an "extensionhi" or
        /// "extensionlo" item with exactly two children arrives.
        /// </summary>
        [Optional]
        public int ExtensionHiX
        {
            get { return GetPropertyValue<int>("ExtensionHiX"); }
            set { SetPropertyValue<int>("ExtensionHiX", value); }
        }

        [Optional]
        public int ExtensionHiY
        {
            get { return GetPropertyValue<int>("ExtensionHiY"); }
            set { SetPropertyValue<int>("ExtensionHiY", value); }
        }

        [Optional]
        public int ExtensionLoX
        {
            get { return GetPropertyValue<int>("ExtensionLoX"); }
            set { SetPropertyValue<int>("ExtensionLoX", value); }
        }
        [Optional]
        public int ExtensionLoY
        {
            get { return GetPropertyValue<int>("ExtensionLoY"); }
            set { SetPropertyValue<int>("ExtensionLoY", value); }
        }

        /// <summary>
        /// Created by Reset; FillAfracoTray writes into this same instance, and its IsDefined flag
        /// tells whether an AFRACOTRAY node was seen.
        /// </summary>
        [Optional]
        public CustomContainerAfracoTrayData AfracoTray { get; internal set; }

        /// <summary>
        /// Depends on AfracoTray being non-null, which Reset ensures at construction.
        /// </summary>
        public bool HasAfracoTrayData { get { return AfracoTray.IsDefined; } }





        /// <summary>
        /// Applies each item before recursing into its children, so for a LOCATIONS node with a
        /// PLATE child, CreateLocations handles the child first and the child is then passed to
        /// ApplyOdfItem itself. The result is always true; a conversion error in any item
        /// propagates out and ends the walk, leaving the items before it applied.
        /// </summary>
        public bool ApplyOdfItems(OdfItem[] odfItems)
        {
            foreach (OdfItem item in odfItems)
            {
                ApplyOdfItem(item);
                // An item without children ends the recursion on that branch.
                if (item.SubItems.Count > 0)
                    ApplyOdfItems(item.SubItems.Values.ToArray());
            }

            return true;
        }

        /// <summary>
        /// Keys are matched case-sensitively and only in the spellings listed, so "Crc" or
        /// "Objectname" is ignored; unmatched keys change nothing and the result is always true.
        /// Convert.ToString turns a null value into an empty string and Convert.ToInt32 turns it
        /// into 0, while text that is not a number makes Convert.ToInt32 throw FormatException.
        /// </summary>
        public bool ApplyOdfItem(OdfItem odfItem)
        {
            switch (odfItem.Key)
            {

                case "volumeName":
                case "dbvolume":
                    VolumeName = System.Convert.ToString(odfItem.Value);
                    break;
                case "objectName":
                case "NAMEKEY":
                    // Upper-casing means a name key read as "vial54" is stored as "VIAL54".
                    ObjectNameKey = System.Convert.ToString(odfItem.Value).ToUpper();
                    break;
                case "objectType":
                case "TYPENAME":
                    ObjectTypeName = System.Convert.ToString(odfItem.Value);
                    break;
                case "internalUid":
                case "objectid":
                    ObjectInternalId = System.Convert.ToString(odfItem.Value);
                    break;
                case "usercookie":
                    UserCookie = System.Convert.ToString(odfItem.Value);
                    break;
                case "crc":
                    CheckSum = System.Convert.ToString(odfItem.Value);
                    break;

                case "rackspan":
                case "RACKSPAN":
                    RackSpan = System.Convert.ToInt32(odfItem.Value);
                    break;
                case "trayspan":
                case "TRAYSPAN":
                    TraySpan = System.Convert.ToInt32(odfItem.Value);
                    break;
                case "extensionhi":
                    {
                        // Both coordinates are read only when exactly two children exist; X comes
                        // from the first and Y from the second in the order SubItems.Values yields
                        // them, and any other count leaves the earlier values untouched.
                        if (odfItem.SubItems.Values.Count == 2)
                        {
                            OdfItem[] items = odfItem.SubItems.Values.ToArray();
                            ExtensionHiX = System.Convert.ToInt32(items[0].Value);
                            ExtensionHiY = System.Convert.ToInt32(items[1].Value);
                        }
                    }
                    break;
                case "extensionlo":
                    {
                        // Same two-child rule as extensionhi.
                        if (odfItem.SubItems.Values.Count == 2)
                        {
                            OdfItem[] items = odfItem.SubItems.Values.ToArray();
                            ExtensionLoX = System.Convert.ToInt32(items[0].Value);
                            ExtensionLoY = System.Convert.ToInt32(items[1].Value);
                        }
                    }
                    break;
                // Both spellings create a new location; CreateLocations repeats the key check in
                // lower case.
                case "locations":
                case "LOCATIONS":
                    CreateLocations(odfItem);
                    break;
                // Only the upper-case spelling is recognised here.
                case "REFMARKS":
                    CreateRefmarks(odfItem);
                    break;
                case "PLATE":
                    // The test uses the ObjectTypeName read so far, so an objectType or TYPENAME
                    // item must be applied before this node; otherwise the name is still the empty
                    // string from Reset and the plate is skipped. For a type name such as
                    // "MySbsPlate96" the lower-cased text contains "sbsplate", and a new location
                    // holding one plate is added.
                    if (ObjectTypeName.ToLower().Contains("sbsplate") || ObjectTypeName.ToLower().Contains("a2psamplerafracorack"))
                    {
                        CustomContainerDataLocation location = CreateSBSPlateLocation();
                        CreatePlate(location, odfItem);
                    }

                    break;
                // Every AFRACOTRAY node fills the same tray object, so a later node overwrites
                // values that an earlier one set.
                case "AFRACOTRAY":
                    {
                        FillAfracoTray(odfItem);
                    }
                    break;
            }



            return true;
        }


        /// <summary>
        /// Returns true at the first plate, in any location, whose Grids list is not empty, and
        /// false when Locations is empty or no plate has a grid.
        /// </summary>
        public bool ContainsGrids()
        {
            foreach (var l in Locations)
            {
                foreach (var p in l.Plates)
                {
                    if (p.Grids.Count > 0)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The location is added to Locations before the caller fills its plate. None of its own
        /// properties are set, so Index reads 0 and GetIsSet("Index") is false.
        /// </summary>
        private CustomContainerDataLocation CreateSBSPlateLocation()
        {
            CustomContainerDataLocation location = new CustomContainerDataLocation();
            Locations.Add(location);

            return location;
        }

        /// <summary>
        /// Builds exactly one location from the children of one LOCATIONS node, matching child keys
        /// case-insensitively, and adds it even when no child was recognised.
        /// </summary>
        private void CreateLocations(OdfItem odfItem)
        {
            // Callers pass only "locations" and "LOCATIONS" keys, and both pass this check.
            if (odfItem.Key.ToLower() != "locations")
                return;

            CustomContainerDataLocation location = new CustomContainerDataLocation();
            // A second location_idx child overwrites the first, while several plate or
            // plateloadinglocation children each add one entry to this location.
            foreach (OdfItem item in odfItem.SubItems.Values)
            {
                switch (item.Key.ToLower())
                {
                    case "location_idx":
                        {
                            location.Index = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "rotation":
                        location.Rotation = System.Convert.ToInt32(item.Value);
                        break;
                    case "zoffset":
                        location.ZOffset = System.Convert.ToInt32(item.Value);
                        break;
                    case "plate":
                        CreatePlate(location, item);
                        break;
                    case "plateloadinglocation":
                        CreatePlateLoadingLocation(location, item);
                        break;
                }
            }
            Locations.Add(location);
        }

        /// <summary>
        /// Leaves the reading of plate sizes and grids to CustomContainerDataPlate.ApplyOdfItem,
        /// which repeats the key check; the plate is added even if none of its children are
        /// recognised.
        /// </summary>
        private void CreatePlate(CustomContainerDataLocation location, OdfItem odfItem)
        {
            if (location == null || odfItem == null || odfItem.Key.ToLower() != "plate")
                return;

            CustomContainerDataPlate plate = new CustomContainerDataPlate();
            plate.ApplyOdfItem(odfItem);

            location.Plates.Add(plate);
        }

        /// <summary>
        /// Only a maxheight child is read; the loading location is added even without one, and
        /// MaxHeight then reads 0.
        /// </summary>
        private void CreatePlateLoadingLocation(CustomContainerDataLocation location, OdfItem odfItem)
        {
            if (location == null || odfItem == null || odfItem.Key.ToLower() != "plateloadinglocation")
                return;

            CustomContainerDataPlateLoadingLocation loadingLocation = new CustomContainerDataPlateLoadingLocation();

            foreach (OdfItem item in odfItem.SubItems.Values)
            {
                switch (item.Key.ToLower())
                {
                    case "maxheight":
                        {
                            loadingLocation.MaxHeight = System.Convert.ToInt32(item.Value);
                        }
                        break;

                }
            }
            location.PlatesLoadingLocations.Add(loadingLocation);
        }

        /// <summary>
        /// Reads one grid from a grids node, matching child keys case-sensitively against the
        /// spellings listed; each nested grids child is handled by recursion and produces its own
        /// grid on the same plate.
        /// </summary>
        private void CreateGrid(CustomContainerDataPlate plate, OdfItem odfItem)
        {
            if (plate == null || odfItem == null || odfItem.Key.ToLower() != "grids")
                return;

            CustomContainerDataGrid gird = new CustomContainerDataGrid();

            // hasData starts true and turns false as soon as any field is stored, and the grid is
            // kept only once it is false. A node holding nothing but nested grids or unknown keys
            // therefore adds no grid of its own.
            bool hasData = true;



            foreach (OdfItem item in odfItem.SubItems.Values)
            {
                switch (item.Key)
                {
                    case "grids":
                    case "GRIDS":
                        CreateGrid(plate, item);
                        continue;

                    case "depth":
                    case "DEPTH":
                        hasData = false;
                        gird.Depth = System.Convert.ToInt32(item.Value);
                        break;

                    case "GRID_HEIGHT":
                        hasData = false;
                        gird.Height = System.Convert.ToInt32(item.Value);
                        break;

                    // The lower-case form carries one number for both axes, so a value of 6 gives
                    // DiameterX 6 and DiameterY 6; the upper-case form carries two children
                    // instead.
                    case "diameter":
                        hasData = false;
                        gird.DiameterX = System.Convert.ToInt32(item.Value);
                        gird.DiameterY = gird.DiameterX;
                        break;


                    case "DIAMETER":
                        if (item.SubItems.Values.Count == 2)
                        {
                            hasData = false;
                            OdfItem[] items = item.SubItems.Values.ToArray();
                            gird.DiameterX = System.Convert.ToInt32(items[0].Value);
                            gird.DiameterY = System.Convert.ToInt32(items[1].Value);
                        }
                        break;

                    case "grid_idx":
                    case "GRID_IDX":
                        hasData = false;
                        gird.Index = System.Convert.ToInt32(item.Value);
                        break;

                    case "grid_type":
                    case "GRID_TYPE":
                        {
                            hasData = false;
                            gird.GridType = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "ISINDEXADDRESSED":
                        {
                            hasData = false;
                            gird.IsIndexAddressed = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "ISRECTANGULAR":
                        {
                            hasData = false;
                            gird.IsRectangular = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "issealed":
                        {
                            hasData = false;
                            gird.IsSealed = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "idxaddress_global":
                        {
                            hasData = false;
                            gird.IsIndexAddressGlobal = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "idxaddress_meander":
                        {
                            hasData = false;
                            gird.IndexAddressMeander = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "idxaddress_offset":
                        {
                            hasData = false;
                            gird.IndexAddressOffset = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "idxaddress_origin":
                        {
                            hasData = false;
                            gird.IndexAddressOrigin = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "idxaddress_runsfastincolumns":
                        {
                            hasData = false;
                            gird.IndexAddressRunsFastInColumns = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "idxaddress_start_idx":
                        {
                            hasData = false;
                            gird.IndexAddressStartIndex = System.Convert.ToInt32(item.Value);
                        }
                        break;




                    case "origin":
                    case "rc_origin":
                        {
                            hasData = false;
                            gird.Origin = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "volume":
                    case "VOLUME":
                        {
                            hasData = false;
                            gird.Volume = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "pushertouch":
                        {
                            hasData = false;
                            gird.PusherTouch = System.Convert.ToInt32(item.Value);
                        }
                        break;
                    case "WELLBSF":
                        {
                            hasData = false;
                            gird.WellBSF = System.Convert.ToInt32(item.Value);
                        }
                        break;

                    case "grid_distance":
                    case "GRID_DISTANCE":
                        // Pair values need exactly two children; with any other count the pair is
                        // skipped and hasData is left as it was.
                        if (item.SubItems.Values.Count == 2)
                        {
                            hasData = false;
                            OdfItem[] items = item.SubItems.Values.ToArray();
                            gird.DistanceX = System.Convert.ToInt32(items[0].Value);
                            gird.DistanceY = System.Convert.ToInt32(items[1].Value);
                        }
                        break;

                    case "grid_num_points":
                    case "GRID_NUM_POINTS":
                        if (item.SubItems.Values.Count == 2)
                        {
                            hasData = false;
                            OdfItem[] items = item.SubItems.Values.ToArray();
                            gird.NumberOfPointsX = System.Convert.ToInt32(items[0].Value);
                            gird.NumberOfPointsY = System.Convert.ToInt32(items[1].Value);
                        }
                        break;

                    case "grid_offset":
                    case "GRID_OFFSET":
                        if (item.SubItems.Values.Count == 2)
                        {
                            hasData = false;
                            OdfItem[] items = item.SubItems.Values.ToArray();
                            gird.OffsetX = System.Convert.ToInt32(items[0].Value);
                            gird.OffsetY = System.Convert.ToInt32(items[1].Value);
                        }
                        break;
                    case "grid_offsetshift_evenrc":
                        if (item.SubItems.Values.Count == 2)
                        {
                            hasData = false;
                            OdfItem[] items = item.SubItems.Values.ToArray();
                            gird.OffsetShiftEvenRcX = System.Convert.ToInt32(items[0].Value);
                            gird.OffsetShiftEvenRcY = System.Convert.ToInt32(items[1].Value);
                        }
                        break;


                    case "grid_start_idx":
                    case "rc_start_idx":
                        if (item.SubItems.Values.Count == 2)
                        {
                            hasData = false;
                            OdfItem[] items = item.SubItems.Values.ToArray();
                            gird.StartIndexX = System.Convert.ToInt32(items[0].Value);
                            gird.StartIndexY = System.Convert.ToInt32(items[1].Value);
                        }
                        break;


                }
            }

            if (!hasData)
                plate.Grids.Add(gird);

        }

        /// <summary>
        /// Builds one refmark from a REFMARKS node, reading its POS and RADIUS children.
        /// </summary>
        private void CreateRefmarks(OdfItem odfItem)
        {
            if (odfItem == null || odfItem.Key != "REFMARKS")
                return;

            CustomContainerDataRefmark refmark = new CustomContainerDataRefmark();

            foreach (OdfItem item in odfItem.SubItems.Values)
            {
                switch (item.Key)
                {
                    case "REFMARKS":

                        // A nested REFMARKS child ends the method before the Add below, so this
                        // node contributes no refmark even if POS or RADIUS came earlier; when the
                        // tree is walked by ApplyOdfItems, the nested node still reaches
                        // ApplyOdfItem on its own.
                        return;

                    case "POS":
                        if (item.SubItems.Values.Count == 2)
                        {
                            OdfItem[] items = item.SubItems.Values.ToArray();
                            refmark.PosX = System.Convert.ToInt32(items[0].Value);
                            refmark.PosY = System.Convert.ToInt32(items[1].Value);
                        }
                        break;
                    case "RADIUS":
                        refmark.Radius = System.Convert.ToDouble(item.Value);
                        break;
                }
            }

            this.Refmarks.Add(refmark);
        }

        /// <summary>
        /// Marks the shared tray object as defined before reading its children, so
        /// HasAfracoTrayData becomes true even for an AFRACOTRAY node whose children are all
        /// unrecognised.
        /// </summary>
        private void FillAfracoTray(OdfItem odfItem)
        {
            if (odfItem == null || odfItem.Key != "AFRACOTRAY")
                return;

            CustomContainerAfracoTrayData afracoTray = AfracoTray;
            afracoTray.IsDefined = true;

            foreach (OdfItem item in odfItem.SubItems.Values)
            {
                switch (item.Key)
                {
                    case "CODING":
                        afracoTray.Coding = System.Convert.ToString(item.Value);
                        break;
                    case "CODINGBIN":
                        afracoTray.CodingBin = System.Convert.ToInt32(item.Value);
                        break;
                    case "DESCRIPTION":
                        afracoTray.Description = System.Convert.ToString(item.Value);
                        break;
                    // The HASTAG key fills HasTagNumber, whose storage key is "HashTag".
                    case "HASTAG":
                        afracoTray.HasTagNumber = System.Convert.ToInt32(item.Value);
                        break;
                }
            }
        }




        /// <summary>
        /// This private method hides the base class's internal Reset, which clears the store. Here
        /// each property is assigned through SetPropertyValue instead, so each becomes an entry
        /// flagged as modified, and the lists and tray object are replaced with new empty ones.
        /// UserCookie and the four extension values are left out, so GetIsSet reports false for
        /// them until they are parsed.
        /// </summary>
        private void Reset()
        {
            VolumeName = string.Empty;
            ObjectNameKey = string.Empty;
            ObjectTypeName = string.Empty;
            ObjectInternalId = string.Empty;
            CheckSum = string.Empty;
            Locations = new List<CustomContainerDataLocation>();
            RackSpan = 0;
            TraySpan = 0;
            Refmarks = new List<CustomContainerDataRefmark>();
            AfracoTray = new CustomContainerAfracoTrayData();
        }
    }
}
