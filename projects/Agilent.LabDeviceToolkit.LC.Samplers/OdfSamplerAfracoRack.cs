/*
 * Models a user-defined sampler rack as a tree of property objects and turns it into ODF command
 * strings. Data flows in through ApplyData. The top-level object resets itself and fills its Keys,
 * then hands the container data to A2PSamplerAfracoRack, which builds ReferenceMark and Location
 * objects; each Location builds a Plate, and each Plate builds its Grid objects. The JSON
 * attributes map each property to a JSON key or to one index of a JSON integer array, and Limit
 * attributes carry a minimum and maximum. ToJSON serialises the tree, and GetODFAddJSONCommands
 * splits that text into an ODF:NEW, ADDJSON and CLOSE sequence.
 */
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// ODF representation of a user defined sampler rack.
    /// </summary>
    public class OdfSamplerAfracoRack : OdfRackItemBase
    {
        /// <summary>
        /// Every Initialize call sets this to a fresh brace-wrapped GUID, so each reset gives the
        /// rack a new identity.
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Every Initialize(string, string) call replaces this with a new Keys object that carries
        /// the part number and type name.
        /// </summary>
        [JSONObject(".KEYS")]
        public Keys KeyValues { get; set; }

        [JSONObject("A2PSAMPLERAFRACORACK")]
        public A2PSamplerAfracoRack SamplerAfracoRack { get; set; }

        /// <summary>
        /// Starts with an empty part number and the fixed type name a2psamplerafracorack, the same
        /// type name that ApplyData(CustomContainerData) uses.
        /// </summary>
        public OdfSamplerAfracoRack()
        {
            Initialize(string.Empty, "a2psamplerafracorack");
        }

        public OdfSamplerAfracoRack(string partNumber)
        {
            Initialize(partNumber, "a2psamplerafracorack");
        }

        /// <summary>
        /// Unlike the other constructors, this one may leave the type name empty: it is filled only
        /// when the item itself is a TYPE entry without a NAMEKEY sub-item.
        /// </summary>
        public OdfSamplerAfracoRack(OdfItem odfItem)
        {
            Initialize(odfItem);
        }

        /// <summary>
        /// Rebuilds the whole rack from container data; a null argument leaves the object
        /// unchanged.
        /// </summary>
        public void ApplyData(CustomContainerData data)
        {
            if (data != null)
            {
                // Initialize must run first because it replaces KeyValues and SamplerAfracoRack
                // with fresh objects, so data filled in before it would be lost. The part number
                // comes from ObjectNameKey, since Keys.ApplyData does not set it.
                Initialize(data.ObjectNameKey, "a2psamplerafracorack");
                KeyValues.ApplyData(data);
                int length = 0;
                int width = 0;
                // Builds the reference marks and locations; the out values receive the largest
                // plate length and the largest plate width across all locations.
                SamplerAfracoRack.ApplyData(data, out length, out width);
                this.SetPropertyValue<string>(Identifier, "Identifier", data, "ObjectInternalId");
            }
        }

        /// <summary>
        /// The set fills this rack itself through FillOdfRack; a null set is ignored.
        /// </summary>
        public void ApplyData(CustomContainerDataSet dataSet)
        {
            if (dataSet != null)
            {
                dataSet.FillOdfRack(this);
            }
        }

        /// <summary>
        /// Returns a GUID in its default form, 36 characters with hyphens and no braces, unlike
        /// CreateIdentifier.
        /// </summary>
        public static string CreateObjectInternalId()
        {
            return System.Guid.NewGuid().ToString();
        }

        public static string CreateIdentifier()
        {
            // The doubled braces in the format are escapes, so the result is the GUID wrapped in
            // one pair of braces, 38 characters in all.
            return string.Format("{{{0}}}", System.Guid.NewGuid());
        }

        /// <summary>
        /// Resets the rack. It runs the base Initialize, then creates a new identifier, new Keys
        /// holding the given part number and type name, and an empty A2PSamplerAfracoRack, which
        /// discards any earlier locations and reference marks.
        /// </summary>
        private void Initialize(string partNumber, string typeName)
        {
            Initialize();
            Identifier = CreateIdentifier();
            KeyValues = new Keys();
            KeyValues.PartNumber = (RackProperty<string>)partNumber;
            KeyValues.TypeName = (RackProperty<string>)typeName;
            SamplerAfracoRack = new A2PSamplerAfracoRack();
        }

        private void Initialize(OdfItem samplerAfracoRackItem)
        {
            var partNumber = string.Empty;
            var typeName = string.Empty;
            // NAMEKEY is checked first. When it exists the TYPE branch is skipped, so the type
            // name stays empty even for a TYPE item.
            if (samplerAfracoRackItem.SubItems.ContainsKey("NAMEKEY"))
            {
                partNumber = samplerAfracoRackItem.SubItems["NAMEKEY"].Value.ToString();
            }
            else if (samplerAfracoRackItem.Key == "TYPE")
            {
                typeName = samplerAfracoRackItem.Value.ToString();
            }
            Initialize(partNumber, typeName);
        }

        public override string ToString()
        {
            // Shows the part number when one is set, otherwise falls back to the base text.
            return string.IsNullOrEmpty(KeyValues.PartNumber.Value) ? base.ToString() : KeyValues.PartNumber.Value;
        }

        public string ToJSON()
        {
            // Wraps the serialised properties in braces to form one JSON object.
            return "{" + PropertiesToJSON(this) + "}";
        }

        public List<string> GetODFAddJSONCommands()
        {
            return GetODFAddJSONCommands(ToJSON());
        }

        /// <summary>
        /// Builds the command sequence for the JSON text. The text up to and including the first
        /// closing brace goes into ODF:NEW, the remainder is sent in 80-character ODF:ADDJSON
        /// pieces, and ODF:CLOSE ends the sequence.
        /// </summary>
        protected List<string> GetODFAddJSONCommands(string json)
        {
            var odfCommandList = new List<string>();
            // Splitting with a count of 2 cuts only at the first '}', and the split removes that
            // brace, so it is appended back below. Example: for {"A":{"B":1},"C":2}, part 0 is
            // {"A":{"B":1 and part 1 is ,"C":2}.
            var parts = json.Split(new char[] { '}' }, 2);
            if (parts.Length < 1)
            {
                return odfCommandList;
            }

            var chunks = new List<string>();
            chunks.Add(parts[0] + "}");
            // When the JSON had no closing brace there is no second part, but the first chunk
            // still gets a '}' appended.
            if (parts.Length > 1)
            {
                // A remainder of 170 characters yields pieces of 80, 80 and 10. An empty remainder
                // yields none, so only NEW and CLOSE are produced.
                chunks.AddRange(MakeTextChunks(parts[1], 80));
            }

            if (chunks.Count > 0)
            {
                // The first chunk is sent to the 'user' volume inside single quotes, as are the
                // ADDJSON pieces.
                odfCommandList.Add(string.Format("ODF:NEW 'user','{0}'", chunks[0]));
                for (int i = 1; i < chunks.Count; i++)
                {
                    odfCommandList.Add(string.Format("ODF:ADDJSON '{0}'", chunks[i]));
                }
                odfCommandList.Add("ODF:CLOSE");
            }
            return odfCommandList;
        }

        /// <summary>
        /// Cuts text into consecutive pieces of chunkSize characters, with the last piece shorter
        /// when the length is not a multiple. chunkSize must be positive, or the position never
        /// advances.
        /// </summary>
        private List<string> MakeTextChunks(string text, int chunkSize)
        {
            var chunks = new List<string>();
            int textLength = text.Length;
            for (int position = 0; position < textLength; position += chunkSize)
            {
                // Shrinks chunkSize for the final piece so Substring stays inside the text; for
                // example, length 170 at position 160 gives 10. The loop then ends because
                // position becomes the text length.
                if (position + chunkSize > textLength)
                {
                    chunkSize = textLength - position;
                }
                chunks.Add(text.Substring(position, chunkSize));
            }
            return chunks;
        }

        /// <summary>
        /// One reference mark. Its X and Y go to indices 0 and 1 of the POS array, with RADIUS as a
        /// separate double.
        /// </summary>
        public class ReferenceMark : OdfRackItemBase
        {
            [JSONIntArray("POS", 0)]
            public RackProperty<int> PositionX { get; set; }

            [JSONIntArray("POS", 1)]
            public RackProperty<int> PositionY { get; set; }

            [JSONSimpleValue("RADIUS")]
            public RackProperty<double> Radius { get; set; }

            public ReferenceMark()
            {
                Initialize();
            }

            public void ApplyData(CustomContainerDataRefmark dataRefmark)
            {
                this.SetPropertyValue<int>(PositionX, "PositionX", dataRefmark, "PosX");
                this.SetPropertyValue<int>(PositionY, "PositionY", dataRefmark, "PosY");
                this.SetPropertyValue<double>(Radius, "Radius", dataRefmark, "Radius");
            }
        }

        /// <summary>
        /// One grid of wells on a plate. Pairs such as DIAMETER, GRID_DISTANCE, GRID_NUM_POINTS and
        /// GRID_OFFSET are written as two-element integer arrays, with X at index 0 and Y at index
        /// 1. In this file, properties marked Optional use lower-case JSON keys and the others use
        /// upper-case ones.
        /// </summary>
        public class Grid : OdfRackItemBase
        {
            [JSONSimpleValue("DEPTH")]
            [Limit(0, 200)]
            public RackProperty<int> Depth { get; set; }

            [JSONIntArray("DIAMETER", 0)]
            [Limit(0, 100)]
            public RackProperty<int> DiameterX { get; set; }

            [JSONIntArray("DIAMETER", 1)]
            [Limit(0, 100)]
            public RackProperty<int> DiameterY { get; set; }

            [JSONIntArray("GRID_DISTANCE", 0)]
            [Limit(-100, 100)]
            public RackProperty<int> DistanceX { get; set; }

            [JSONIntArray("GRID_DISTANCE", 1)]
            [Limit(-100, 100)]
            public RackProperty<int> DistanceY { get; set; }

            [JSONSimpleValue("GRID_HEIGHT")]
            [Limit(5, 1000)]
            public RackProperty<int> GridHeight { get; set; }

            [JSONSimpleValue("GRID_IDX")]
            [Limit(1, 1000)]
            public RackProperty<int> Index { get; set; }

            [JSONIntArray("GRID_NUM_POINTS", 0)]
            [Limit(1, 500)]
            public RackProperty<int> NumberPointsX { get; set; }

            [JSONIntArray("GRID_NUM_POINTS", 1)]
            [Limit(1, 500)]
            public RackProperty<int> NumberPointsY { get; set; }

            [JSONIntArray("GRID_OFFSET", 0)]
            [Limit(-500, 500)]
            public RackProperty<int> OffsetX { get; set; }

            [JSONIntArray("GRID_OFFSET", 1)]
            [Limit(-500, 500)]
            public RackProperty<int> OffsetY { get; set; }

            [JSONSimpleValue("GRID_TYPE")]
            public RackProperty<int> GridType { get; set; }

            [JSONSimpleValue("ISINDEXADDRESSED")]
            public RackProperty<bool> IsIndexAddressed { get; set; }

            [JSONSimpleValue("ISRECTANGULAR")]
            public RackProperty<bool> IsRectangular { get; set; }

            [JSONSimpleValue("VOLUME")]
            [Limit(0, 100000)]
            public RackProperty<int> Volume { get; set; }

            [JSONSimpleValue("WELLBSF")]
            public RackProperty<bool> WellBSF { get; set; }

            /// <summary>
            /// In grid_offsetshift_evenrc, index 0 holds the even-row shift and index 1 the
            /// even-column shift.
            /// </summary>
            [Optional]
            [JSONIntArray("grid_offsetshift_evenrc", 0)]
            [Limit(-500, 500)]
            public RackProperty<int> OffsetShiftEvenRow { get; set; }

            [Optional]
            [JSONIntArray("grid_offsetshift_evenrc", 1)]
            [Limit(-500, 500)]
            public RackProperty<int> OffsetShiftEvenColumn { get; set; }

            [Optional]
            [JSONSimpleValue("idxaddress_meander")]
            [Limit(0, 1)]
            public RackProperty<int> IndexAddressMeander { get; set; }

            [Optional]
            [JSONSimpleValue("idxaddress_origin")]
            [Limit(1, 4)]
            public RackProperty<int> IndexAddressOrigin { get; set; }

            [Optional]
            [JSONSimpleValue("idxaddress_runsfastincolumns")]
            [Limit(0, 1)]
            public RackProperty<int> IndexAddressRunsFastInColumns { get; set; }

            [Optional]
            [JSONSimpleValue("idxaddress_start_idx")]
            public RackProperty<int> IndexAddressStartIndex { get; set; }

            [Optional]
            [JSONSimpleValue("issealed")]
            public RackProperty<bool> IsSealed { get; set; }

            [Optional]
            [JSONSimpleValue("pushertouch")]
            public RackProperty<bool> PusherTouch { get; set; }

            [Optional]
            [JSONSimpleValue("rc_origin")]
            [Limit(1, 4)]
            public RackProperty<int> RCOrigin { get; set; }

            /// <summary>
            /// rc_start_idx stores the row start at index 0 and the column start at index 1.
            /// ApplyData fills the row from the Y source value and the column from the X one, the
            /// reverse of the X-then-Y order of the other arrays.
            /// </summary>
            [Optional]
            [JSONIntArray("rc_start_idx", 0)]
            [Limit(1, 500)]
            public RackProperty<int> RCStartIndexRow { get; set; }

            [Optional]
            [JSONIntArray("rc_start_idx", 1)]
            [Limit(1, 500)]
            public RackProperty<int> RCStartIndexColumn { get; set; }

            public Grid()
            {
                Initialize();
            }

            /// <summary>
            /// Copies every grid setting from the container data. Several source names differ from
            /// the property names, for example GridHeight from Height, RCOrigin from Origin and
            /// NumberPointsX from NumberOfPointsX.
            /// </summary>
            public void ApplyData(CustomContainerDataGrid dataGrid)
            {
                this.SetPropertyValue<int>(Depth, "Depth", dataGrid, "Depth");
                this.SetPropertyValue<int>(DiameterX, "DiameterX", dataGrid, "DiameterX");
                this.SetPropertyValue<int>(DiameterY, "DiameterY", dataGrid, "DiameterY");
                this.SetPropertyValue<int>(DistanceX, "DistanceX", dataGrid, "DistanceX");
                this.SetPropertyValue<int>(DistanceY, "DistanceY", dataGrid, "DistanceY");
                this.SetPropertyValue<int>(GridHeight, "GridHeight", dataGrid, "Height");
                this.SetPropertyValue<int>(GridType, "GridType", dataGrid, "GridType");
                this.SetPropertyValue<int>(Index, "Index", dataGrid, "Index");
                this.SetPropertyValue<bool>(IsRectangular, "IsRectangular", dataGrid, "IsRectangular");
                this.SetPropertyValue<int>(IndexAddressMeander, "IndexAddressMeander", dataGrid, "IndexAddressMeander");
                this.SetPropertyValue<int>(IndexAddressOrigin, "IndexAddressOrigin", dataGrid, "IndexAddressOrigin");
                this.SetPropertyValue<int>(IndexAddressRunsFastInColumns, "IndexAddressRunsFastInColumns", dataGrid, "IndexAddressRunsFastInColumns");
                this.SetPropertyValue<int>(IndexAddressStartIndex, "IndexAddressStartIndex", dataGrid, "IndexAddressStartIndex");
                this.SetPropertyValue<bool>(IsIndexAddressed, "IsIndexAddressed", dataGrid, "IsIndexAddressed");
                this.SetPropertyValue<bool>(IsSealed, "IsSealed", dataGrid, "IsSealed");
                this.SetPropertyValue<int>(RCOrigin, "RCOrigin", dataGrid, "Origin");
                this.SetPropertyValue<int>(RCStartIndexRow, "RCStartIndexRow", dataGrid, "StartIndexY");
                this.SetPropertyValue<int>(RCStartIndexColumn, "RCStartIndexColumn", dataGrid, "StartIndexX");
                this.SetPropertyValue<int>(NumberPointsX, "NumberPointsX", dataGrid, "NumberOfPointsX");
                this.SetPropertyValue<int>(NumberPointsY, "NumberPointsY", dataGrid, "NumberOfPointsY");
                this.SetPropertyValue<int>(OffsetShiftEvenRow, "OffsetShiftEvenRow", dataGrid, "OffsetShiftEvenRcX");
                this.SetPropertyValue<int>(OffsetShiftEvenColumn, "OffsetShiftEvenColumn", dataGrid, "OffsetShiftEvenRcY");
                this.SetPropertyValue<int>(OffsetX, "OffsetX", dataGrid, "OffsetX");
                this.SetPropertyValue<int>(OffsetY, "OffsetY", dataGrid, "OffsetY");
                this.SetPropertyValue<bool>(PusherTouch, "PusherTouch", dataGrid, "PusherTouch");
                this.SetPropertyValue<int>(Volume, "Volume", dataGrid, "Volume");
                this.SetPropertyValue<bool>(WellBSF, "WellBSF", dataGrid, "WellBSF");
            }
        }

        /// <summary>
        /// One plate with its footprint and its list of grids; the GRIDS limit allows one to twenty
        /// grids.
        /// </summary>
        public class Plate : OdfRackItemBase
        {
            [JSONObject("GRIDS")]
            [Limit(1, 20)]
            public List<OdfRackItemBase> Grids { get; private set; }

            [JSONSimpleValue("LENGTH")]
            [Limit(10, 1000)]
            public RackProperty<int> Length { get; set; }

            [JSONSimpleValue("WIDTH")]
            [Limit(10, 1000)]
            public RackProperty<int> Width { get; set; }

            [Optional]
            [JSONSimpleValue("height")]
            [Limit(10, 1000)]
            public RackProperty<int> Height { get; set; }

            [Optional]
            [JSONSimpleValue("rcrangeoverlap")]
            [Limit(0, 1)]
            public RackProperty<int> RCRangeOverlap { get; set; }

            public Plate()
            {
                Initialize();
            }

            /// <summary>
            /// Sets length, width and height at construction. Location.ApplyData uses this
            /// constructor, and ApplyData then sets the same values again from the container data.
            /// </summary>
            public Plate(int length, int width, int height)
            {
                Initialize();
                Length = (RackProperty<int>)length;
                Width = (RackProperty<int>)width;
                Height = (RackProperty<int>)height;
            }

            /// <summary>
            /// Hides the base Initialize with new, so it runs only when called through a Plate
            /// reference. Both constructors call it, so Grids exists after either one.
            /// </summary>
            public new void Initialize()
            {
                base.Initialize();
                Grids = new List<OdfRackItemBase>();
            }

            public void ApplyData(CustomContainerDataPlate dataPlate)
            {
                this.SetPropertyValue<int>(Height, "Height", dataPlate, "Height");
                this.SetPropertyValue<int>(Length, "Length", dataPlate, "Length");
                this.SetPropertyValue<int>(RCRangeOverlap, "RCRangeOverlap", dataPlate, "RCRangeOverlap");
                this.SetPropertyValue<int>(Width, "Width", dataPlate, "Width");
                // Clearing first makes reapplied data replace the grids instead of appending to
                // them.
                Grids.Clear();
                foreach (CustomContainerDataGrid dataGrid in dataPlate.Grids)
                {
                    double minimum, maximum;
                    // The check runs before each add, so with the GRIDS maximum of 20 the 21st
                    // grid throws while the first 20 stay in the list.
                    if (HasLimits(this, "GRIDS", out minimum, out maximum) && Grids.Count == (int)maximum)
                    {
                        throw new System.Exception(Strings.ODFMaxNumberOfGridsExceeded);
                    }
                    // The grid is added before it is filled, so if filling throws it still remains
                    // in Grids.
                    var grid = new Grid();
                    Grids.Add(grid);
                    grid.ApplyData(dataGrid);
                }
            }
        }

        /// <summary>
        /// One position on the rack holding a plate, with its index, X/Y offset, Z offset and
        /// rotation.
        /// </summary>
        public class Location : OdfRackItemBase
        {
            [JSONSimpleValue("LOCATION_IDX")]
            [Limit(1, 1000)]
            public RackProperty<int> Index { get; set; }

            [JSONIntArray("OFFSET", 0)]
            [Limit(-500, 500)]
            public RackProperty<int> OffsetX { get; set; }

            [JSONIntArray("OFFSET", 1)]
            [Limit(-500, 500)]
            public RackProperty<int> OffsetY { get; set; }

            [JSONObject("PLATE")]
            public RackProperty<OdfSamplerAfracoRack.Plate> Plate { get; set; }

            [JSONSimpleValue("ROTATION")]
            [Limit(1, 3)]
            public RackProperty<int> Rotation { get; set; }

            [JSONSimpleValue("ZOFFSET")]
            [Limit(-500, 500)]
            public RackProperty<int> OffsetZ { get; set; }

            public Location()
            {
                Initialize();
                // Plate starts as an empty RackProperty and is replaced when ApplyData finds
                // plates.
                Plate = new RackProperty<OdfSamplerAfracoRack.Plate>();
            }

            public void ApplyData(CustomContainerDataLocation dataLocation)
            {
                // Each plate replaces the previous one, so only the last plate in the data is
                // kept. With no plates, the empty Plate from the constructor stays.
                foreach (CustomContainerDataPlate dataPlate in dataLocation.Plates)
                {
                    var plate = new OdfSamplerAfracoRack.Plate(dataPlate.Length, dataPlate.Width, dataPlate.Height);
                    Plate = (RackProperty<OdfSamplerAfracoRack.Plate>)plate;
                    plate.ApplyData(dataPlate);
                }
                this.SetPropertyValue<int>(Index, "Index", dataLocation, "Index");
                this.SetPropertyValue<int>(OffsetX, "OffsetX", dataLocation, "OffsetX");
                this.SetPropertyValue<int>(OffsetY, "OffsetY", dataLocation, "OffsetY");
                this.SetPropertyValue<int>(OffsetZ, "OffsetZ", dataLocation, "ZOffset");
                this.SetPropertyValue<int>(Rotation, "Rotation", dataLocation, "Rotation");
            }

            /// <summary>
            /// Reports the current plate's length and width as plain ints, which
            /// A2PSamplerAfracoRack.ApplyData uses for the rack-wide maximum.
            /// </summary>
            public void GetDimensions(out int length, out int width)
            {
                length = (int)Plate.Value.Length;
                width = (int)Plate.Value.Width;
            }
        }

        /// <summary>
        /// The rack body: reference marks, up to twenty locations, rack and tray spans, and
        /// optional extensions.
        /// </summary>
        public class A2PSamplerAfracoRack : OdfRackItemBase
        {
            public A2PSamplerAfracoRack()
            {
                Initialize();
                Locations = new List<Location>();
                Refmarks = new List<ReferenceMark>();
            }

            [JSONObject("LOCATIONS")]
            [Limit(1, 20)]
            public List<Location> Locations { get; private set; }

            [JSONSimpleValue("RACKSPAN")]
            [Limit(1, 2)]
            public RackProperty<int> RackSpan { get; set; }

            [JSONObject("REFMARKS")]
            public List<ReferenceMark> Refmarks { get; private set; }

            [JSONSimpleValue("TRAYSPAN")]
            [Limit(1, 3)]
            public RackProperty<int> TraySpan { get; set; }

            /// <summary>
            /// extensionhi and extensionlo hold the row value at index 0 and the column value at
            /// index 1. ApplyData takes rows from the Y source values and columns from the X ones.
            /// </summary>
            [Optional]
            [JSONIntArray("extensionhi", 0)]
            [Limit(-500, 500)]
            public RackProperty<int> ExtensionHighRow { get; set; }

            [Optional]
            [JSONIntArray("extensionhi", 1)]
            [Limit(-500, 500)]
            public RackProperty<int> ExtensionHighColumn { get; set; }

            [Optional]
            [JSONIntArray("extensionlo", 0)]
            [Limit(-500, 500)]
            public RackProperty<int> ExtensionLowRow { get; set; }

            [Optional]
            [JSONIntArray("extensionlo", 1)]
            [Limit(-500, 500)]
            public RackProperty<int> ExtensionLowColumn { get; set; }

            /// <summary>
            /// Rebuilds reference marks and locations from the container data. Through length and
            /// width it returns the largest plate length and the largest plate width found.
            /// </summary>
            public void ApplyData(CustomContainerData data, out int length, out int width)
            {
                Refmarks.Clear();
                foreach (CustomContainerDataRefmark dataRefmark in data.Refmarks)
                {
                    var referenceMark = new ReferenceMark();
                    Refmarks.Add(referenceMark);
                    referenceMark.ApplyData(dataRefmark);
                }
                this.SetPropertyValue<int>(RackSpan, "RackSpan", data, "RackSpan");
                this.SetPropertyValue<int>(TraySpan, "TraySpan", data, "TraySpan");
                this.SetPropertyValue<int>(ExtensionHighColumn, "ExtensionHighColumn", data, "ExtensionHiX");
                this.SetPropertyValue<int>(ExtensionHighRow, "ExtensionHighRow", data, "ExtensionHiY");
                this.SetPropertyValue<int>(ExtensionLowColumn, "ExtensionLowColumn", data, "ExtensionLoX");
                this.SetPropertyValue<int>(ExtensionLowRow, "ExtensionLowRow", data, "ExtensionLoY");
                // Both start at zero, so data without locations gives a length and width of 0.
                length = 0;
                width = 0;
                Locations.Clear();
                foreach (CustomContainerDataLocation dataLocation in data.Locations)
                {
                    double minimum, maximum;
                    // Checked before each add: with the LOCATIONS maximum of 20 the 21st location
                    // throws, leaving 20 already built.
                    if (HasLimits(this, "LOCATIONS", out minimum, out maximum) && Locations.Count == (int)maximum)
                    {
                        throw new System.Exception(Strings.ODFMaxNumberOfLocationsExceeded);
                    }
                    var location = new Location();
                    Locations.Add(location);
                    location.ApplyData(dataLocation);
                    int locationLength, locationWidth;
                    location.GetDimensions(out locationLength, out locationWidth);
                    // Length and width are maximised separately, so they may come from different
                    // plates: plates of 127 by 85 and 130 by 80 give 130 by 85.
                    length = System.Math.Max(length, locationLength);
                    width = System.Math.Max(width, locationWidth);
                }
            }
        }

        /// <summary>
        /// Identification entries written under .KEYS.
        /// </summary>
        public class Keys : OdfRackItemBase
        {
            public Keys()
            {
                Initialize();
            }

            [JSONSimpleValue("NAMEKEY")]
            public RackProperty<string> PartNumber { get; set; }

            [JSONSimpleValue("TYPENAME")]
            public RackProperty<string> TypeName { get; set; }

            [Optional]
            [JSONSimpleValue("dbvolume")]
            public RackProperty<string> DBVolume { get; set; }

            [Optional]
            [JSONSimpleValue("objectid")]
            public RackProperty<string> ObjectId { get; set; }

            [Optional]
            [JSONSimpleValue("usercookie")]
            public RackProperty<string> UserCookie { get; set; }

            /// <summary>
            /// Copies the optional keys and replaces the type name with ObjectTypeName. PartNumber
            /// is not touched here and keeps the value Initialize gave it.
            /// </summary>
            public void ApplyData(CustomContainerData data)
            {
                this.SetPropertyValue<string>(DBVolume, "ExtensionLowColumn", data, "VolumeName");
                this.SetPropertyValue<string>(ObjectId, "ObjectId", data, "ObjectInternalId");
                this.SetPropertyValue<string>(UserCookie, "UserCookie", data, "UserCookie");
                this.SetPropertyValue<string>(TypeName, "TypeName", data, "ObjectTypeName");
            }
        }
    }
}
