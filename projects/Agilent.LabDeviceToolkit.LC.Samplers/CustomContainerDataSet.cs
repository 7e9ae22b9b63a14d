/*
 * Keeps a sampler rack definition in six in-memory tables (Version, Rack, ReferenceMarks,
 * Locations, Plates, GridUnits) and converts it to and from an OdfSamplerAfracoRack object. The
 * constructor builds the schema once, and each GridUnits column takes its default value and its
 * LowerLimit/UpperLimit extended properties from a freshly built Grid. ReadOutOdfRack clears every
 * table except Version and writes rack, location, plate, grid and reference-mark rows. It links
 * each child row to its parent through auto-increment IDs stored in RackId, LocationsId and
 * PlateId. FillOdfRack follows the same links back into the object, and the validation methods
 * compare numeric cells against the limits stored on each column.
 */
using System.Data;
using System;
using Agilent.LabDeviceToolkit.IO;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Tables and columns are reached by name strings throughout, so renaming anything in
    /// CreateTables means changing the matching string in every accessor, filter, lookup and copy
    /// method below.
    /// </summary>
    public class CustomContainerDataSet
        : DataSet
    {
        /// <summary>
        /// The DataSet name is set before the tables are built; CreateTables skips any table that
        /// already exists, so the schema is built once per instance.
        /// </summary>
        public CustomContainerDataSet()
        {
            DataSetName = "Container";

            CreateTables();
        }

        /// <summary>
        /// Stored in the Description column of the first Rack row, whereas FillOdfRack reads the
        /// last Rack row. With no Rack row the getter returns an empty string, and the setter first
        /// adds a row whose ID is auto-assigned and whose other columns keep their defaults.
        /// </summary>
        public string Description
        {
            get
            {
                if (Tables["Rack"].Rows.Count == 0)
                {
                    return string.Empty;
                }

                // Convert.ToString turns a DBNull cell into an empty string rather than throwing.
                return Convert.ToString(Tables["Rack"].Rows[0]["Description"]);
            }
            set
            {
                if (Tables["Rack"].Rows.Count == 0)
                {
                    // NewRow fills the auto-increment ID; the row must be added before Rows[0] is
                    // indexed below, or that index would be out of range.
                    DataRow row = Tables["Rack"].NewRow();
                    Tables["Rack"].Rows.Add(row);
                }

                Tables["Rack"].Rows[0]["Description"] = value;
            }
        }

        #region Properties used when Plate Type is 1536

        /// <summary>
        /// Reads and writes the Length column of the first Plates row only. The getter returns 0
        /// when there is no Plates table or no row, and the setter creates the row on demand,
        /// leaving its other non-ID columns DBNull because Plates columns have no defaults.
        /// </summary>
        public int Length
        {
            get
            {
                if (Tables.Contains("Plates"))
                {
                    DataTable plates = Plates;
                    if (plates.Rows.Count > 0)
                    {
                        return Convert.ToInt32(plates.Rows[0]["Length"]);
                    }
                }
                return 0;
            }
            set
            {
                if (Tables.Contains("Plates"))
                {
                    DataTable plates = Plates;
                    if (plates.Rows.Count == 0)
                    {
                        DataRow row = plates.NewRow();
                        plates.Rows.Add(row);
                    }

                    plates.Rows[0]["Length"] = value;
                }

            }
        }

        /// <summary>
        /// Same pattern as Length, on the Width column of the first Plates row; both setters share
        /// that one row, so setting Length and then Width fills the same row.
        /// </summary>
        public int Width
        {
            get
            {
                if (Tables.Contains("Plates"))
                {
                    DataTable plates = Plates;
                    if (plates.Rows.Count > 0)
                    {
                        return Convert.ToInt32(plates.Rows[0]["Width"]);
                    }
                }
                return 0;
            }
            set
            {
                if (Tables.Contains("Plates"))
                {
                    DataTable plates = Plates;
                    if (plates.Rows.Count == 0)
                    {
                        DataRow row = plates.NewRow();
                        plates.Rows.Add(row);
                    }

                    plates.Rows[0]["Width"] = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// Each accessor returns the live table by name as created in CreateTables, so rows added
        /// through these accessors become part of this data set.
        /// </summary>
        public DataTable Version
        {
            get
            {
                return this.Tables["Version"];
            }
        }

        public DataTable Rack
        {
            get
            {
                return this.Tables["Rack"];
            }
        }

        /// <summary>
        /// Each Locations row names its parent Rack row through RackId.
        /// </summary>
        public DataTable Locations
        {
            get
            {
                return this.Tables["Locations"];
            }
        }

        /// <summary>
        /// Each Plates row names its parent Locations row through LocationsId; ReadOutOdfRack
        /// writes one Plates row per location.
        /// </summary>
        public DataTable Plates
        {
            get
            {
                return this.Tables["Plates"];
            }
        }

        /// <summary>
        /// Each GridUnits row names its parent Plates row through PlateId; its columns carry
        /// defaults and limits taken from a Grid instance.
        /// </summary>
        public DataTable GridUnits
        {
            get
            {
                return this.Tables["GridUnits"];
            }
        }

        /// <summary>
        /// ReferenceMarks rows have no parent key, so FillOdfRack copies all of them to whichever
        /// rack it fills.
        /// </summary>
        public DataTable ReferenceMarks
        {
            get
            {
                return this.Tables["ReferenceMarks"];
            }
        }

        /// <summary>
        /// Returns rows of the given plate whose start column is at least column and whose start
        /// row is at least row. These are grids starting at or beyond that point in both
        /// directions, not grids containing it. Example: column 3, row 2 matches grids starting at
        /// (3,2) and (5,4) but not one at (1,2). The rows belong to a copy made by ToTable, so
        /// editing them does not change GridUnits.
        /// </summary>
        public DataRow[] FindGridUnits(int plateId, int column, int row)
        {
            string filter = string.Format("[PlateId]={0} AND [RCStartIndexColumn]>={1} AND [RCStartIndexRow]>={2}", plateId, column, row);
            // DefaultView shows only current rows by default, so rows marked deleted are left out
            // before Select applies the filter.
            return this.GridUnits.DefaultView.ToTable().Select(filter);
        }

        /// <summary>
        /// Returns the grid row whose rectangle contains the given column and row, or null if none
        /// does. The rectangle spans NumberPointsX columns and NumberPointsY rows, starting at
        /// RCStartIndexColumn/RCStartIndexRow, and its far edges are exclusive. When rectangles
        /// overlap, the first match in the view's sort order wins.
        /// </summary>
        public DataRow FindGridUnits(int column, int row)
        {
            // Sorted by RCStartIndexColumn descending, so among overlapping grids the one with the
            // highest start column is tried first; ToTable gives a copy without deleted rows.
            DataView dv = new DataView(this.GridUnits, string.Empty, "RCStartIndexColumn DESC,RCStartIndexColumn DESC", DataViewRowState.CurrentRows);
            foreach (DataRow r in dv.ToTable().Rows)
            {
                int gridColumn = Convert.ToInt32(r["RCStartIndexColumn"]);
                int gridRow = Convert.ToInt32(r["RCStartIndexRow"]);
                int width = Convert.ToInt32(r["NumberPointsX"]);
                int height = Convert.ToInt32(r["NumberPointsY"]);

                // Example: a grid starting at (1,1) with 12 columns and 8 rows; column 12, row 8
                // gives 12 < 13 and 8 < 9, so it matches, while column 13 does not.
                if (column >= gridColumn && column < gridColumn + width && row >= gridRow && row < gridRow + height)
                {
                    return r;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies the data set into an existing rack object. It returns false without touching the
        /// rack when the rack is null or no Rack row exists. The rack's location list, each new
        /// plate's grid list and the reference-mark list are cleared before refilling. Children are
        /// found by ID through GetLocations, GetPlates and GetGridUnits.
        /// </summary>
        public bool FillOdfRack(OdfSamplerAfracoRack rack)
        {
            if (rack == null)
            {
                return false;
            }

            if (this.Rack.Rows.Count < 1)
            {
                return false;
            }

            // The last Rack row is used, so a row appended after earlier ones wins; after
            // ReadOutOdfRack there is exactly one.
            DataRow rackRow = this.Rack.Rows[this.Rack.Rows.Count - 1];

            // Rack fields are converted directly, so DBNull in any of these int columns makes
            // Convert.ToInt32 throw. The key values below go through AssignDataFieldValue instead,
            // which leaves an optional property untouched when its cell is DBNull.
            rack.Identifier = Convert.ToString(rackRow["Identifier"]);
            rack.SamplerAfracoRack.RackSpan.Value = Convert.ToInt32(rackRow["RackSpan"]);
            rack.SamplerAfracoRack.TraySpan.Value = Convert.ToInt32(rackRow["TraySpan"]);
            rack.SamplerAfracoRack.ExtensionHighColumn.Value = Convert.ToInt32(rackRow["ExtensionHiX"]);
            rack.SamplerAfracoRack.ExtensionHighRow.Value = Convert.ToInt32(rackRow["ExtensionHiY"]);
            rack.SamplerAfracoRack.ExtensionLowColumn.Value = Convert.ToInt32(rackRow["ExtensionLoX"]);
            rack.SamplerAfracoRack.ExtensionLowRow.Value = Convert.ToInt32(rackRow["ExtensionLoY"]);
            this.AssignDataFieldValue(rack.KeyValues, rack.KeyValues.DBVolume, "DBVolume", rackRow["KVDBVolume"]);
            this.AssignDataFieldValue(rack.KeyValues, rack.KeyValues.ObjectId, "ObjectId", rackRow["KVObjectId"]);
            this.AssignDataFieldValue(rack.KeyValues, rack.KeyValues.PartNumber, "PartNumber", rackRow["KVPartNumber"]);
            this.AssignDataFieldValue(rack.KeyValues, rack.KeyValues.TypeName, "TypeName", rackRow["KVTypeName"]);
            this.AssignDataFieldValue(rack.KeyValues, rack.KeyValues.UserCookie, "UserCookie", rackRow["KVUserCookie"]);

            // The rack row's ID is the key stored in each location's RackId column.
            DataRow[] locationRows = this.GetLocations(Convert.ToInt32(rackRow["ID"]));
            rack.SamplerAfracoRack.Locations.Clear();
            for (int l = 0; l < locationRows.Length; l++)
            {
                // rackRow is reused for location, plate and grid rows. GetPlates reads this
                // location's ID before the plate loop overwrites the variable, and nothing after
                // the loops needs the rack row again.
                rackRow = locationRows[l];
                OdfSamplerAfracoRack.Location location = new OdfSamplerAfracoRack.Location();
                location.Index.Value = Convert.ToInt32(rackRow["Index"]);
                location.Rotation.Value = Convert.ToInt32(rackRow["Rotation"]);
                location.OffsetX.Value = Convert.ToInt32(rackRow["OffsetX"]);
                location.OffsetY.Value = Convert.ToInt32(rackRow["OffsetY"]);
                location.OffsetZ.Value = Convert.ToInt32(rackRow["OffsetZ"]);
                rack.SamplerAfracoRack.Locations.Add(location);

                DataRow[] plateRows = this.GetPlates(Convert.ToInt32(rackRow["ID"]));
                for (int p = 0; p < plateRows.Length; p++)
                {
                    // A new Plate is built per plate row and assigned to location.Plate after its
                    // grids are filled; if several plate rows share one location, the last one
                    // assigned remains.
                    OdfSamplerAfracoRack.Plate plate = new OdfSamplerAfracoRack.Plate();

                    rackRow = plateRows[p];
                    plate.Width.Value = Convert.ToInt32(rackRow["Width"]);
                    plate.Length.Value = Convert.ToInt32(rackRow["Length"]);
                    plate.Height.Value = Convert.ToInt32(rackRow["Height"]);
                    plate.RCRangeOverlap.Value = Convert.ToInt32(rackRow["RCRangeOverlap"]);

                    // Grid rows are matched against this plate row's ID through GridUnits.PlateId.
                    // Every grid field goes through AssignDataFieldValue, so an optional field
                    // stored as DBNull keeps whatever value the new Grid starts with.
                    DataRow[] gridRows = this.GetGridUnits(Convert.ToInt32(rackRow["ID"]));
                    plate.Grids.Clear();
                    for (int u = 0; u < gridRows.Length; u++)
                    {
                        rackRow = gridRows[u];
                        OdfSamplerAfracoRack.Grid gridUnit = new OdfSamplerAfracoRack.Grid();
                        this.AssignDataFieldValue(gridUnit, gridUnit.Depth, "Depth", rackRow["Depth"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.DiameterX, "DiameterX", rackRow["DiameterX"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.DiameterY, "DiameterY", rackRow["DiameterY"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.DistanceX, "DistanceX", rackRow["DistanceX"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.DistanceY, "DistanceY", rackRow["DistanceY"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.GridHeight, "GridHeight", rackRow["GridHeight"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.GridType, "GridType", rackRow["GridType"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.Index, "Index", rackRow["Index"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.IndexAddressMeander, "IndexAddressMeander", rackRow["IndexAddressMeander"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.IndexAddressOrigin, "IndexAddressOrigin", rackRow["IndexAddressOrigin"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.IndexAddressRunsFastInColumns, "IndexAddressRunsFastInColumns", rackRow["IndexAddressRunsFastInColumns"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.IndexAddressStartIndex, "IndexAddressStartIndex", rackRow["IndexAddressStartIndex"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.IsIndexAddressed, "IsIndexAddressed", rackRow["IsIndexAddressed"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.IsRectangular, "IsRectangular", rackRow["IsRectangular"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.IsSealed, "IsSealed", rackRow["IsSealed"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.NumberPointsX, "NumberPointsX", rackRow["NumberPointsX"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.NumberPointsY, "NumberPointsY", rackRow["NumberPointsY"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.OffsetShiftEvenColumn, "OffsetShiftEvenColumn", rackRow["OffsetShiftEvenColumn"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.OffsetShiftEvenRow, "OffsetShiftEvenRow", rackRow["OffsetShiftEvenRow"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.OffsetX, "OffsetX", rackRow["OffsetX"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.OffsetY, "OffsetY", rackRow["OffsetY"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.PusherTouch, "PusherTouch", rackRow["PusherTouch"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.RCOrigin, "RCOrigin", rackRow["RCOrigin"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.RCStartIndexColumn, "RCStartIndexColumn", rackRow["RCStartIndexColumn"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.RCStartIndexRow, "RCStartIndexRow", rackRow["RCStartIndexRow"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.Volume, "Volume", rackRow["Volume"]);
                        this.AssignDataFieldValue(gridUnit, gridUnit.WellBSF, "WellBSF", rackRow["WellBSF"]);

                        plate.Grids.Add(gridUnit);
                    }

                    location.Plate = plate;
                }
            }

            // Reference marks are not linked to a rack ID, so every row in the table is copied;
            // the PosX/PosY columns map to PositionX/PositionY.
            rack.SamplerAfracoRack.Refmarks.Clear();
            foreach (DataRow row in this.ReferenceMarks.Rows)
            {
                OdfSamplerAfracoRack.ReferenceMark refMark = new OdfSamplerAfracoRack.ReferenceMark();

                this.AssignDataFieldValue(refMark, refMark.PositionX, "PositionX", row["PosX"]);
                this.AssignDataFieldValue(refMark, refMark.PositionY, "PositionY", row["PosY"]);
                this.AssignDataFieldValue(refMark, refMark.Radius, "Radius", row["Radius"]);

                rack.SamplerAfracoRack.Refmarks.Add(refMark);
            }

            return true;
        }

        /// <summary>
        /// Replaces every table except Version with the given rack. It writes one Rack row, then
        /// one Locations row and one Plates row per location, one GridUnits row per Grid in each
        /// plate, and one ReferenceMarks row per reference mark. Parent IDs are read from each new
        /// row before it is added, which works because NewRow already fills the auto-increment ID.
        /// </summary>
        public void ReadOutOdfRack(OdfSamplerAfracoRack rack)
        {
            // Clearing first discards earlier rows and any edits made to them; the Version table
            // is kept.
            this.ClearOdfRackData();

            DataRow rackRow = this.Rack.NewRow();
            // Read before Rows.Add, because NewRow has already assigned the auto-increment value;
            // this is the key written into each location's RackId.
            int rack_id = Convert.ToInt32(rackRow["ID"]);
            rackRow["Identifier"] = rack.Identifier;
            rackRow["RackSpan"] = rack.SamplerAfracoRack.RackSpan.Value;
            rackRow["TraySpan"] = rack.SamplerAfracoRack.TraySpan.Value;
            rackRow["ExtensionHiX"] = rack.SamplerAfracoRack.ExtensionHighColumn.Value;
            rackRow["ExtensionHiY"] = rack.SamplerAfracoRack.ExtensionHighRow.Value;
            rackRow["ExtensionLoX"] = rack.SamplerAfracoRack.ExtensionLowColumn.Value;
            rackRow["ExtensionLoY"] = rack.SamplerAfracoRack.ExtensionLowRow.Value;
            rackRow["KVDBVolume"] = rack.KeyValues.DBVolume.Value;
            rackRow["KVObjectId"] = rack.KeyValues.ObjectId.Value;
            rackRow["KVPartNumber"] = rack.KeyValues.PartNumber.Value;
            rackRow["KVTypeName"] = rack.KeyValues.TypeName.Value;
            rackRow["KVUserCookie"] = rack.KeyValues.UserCookie.Value;
            this.Rack.Rows.Add(rackRow);

            foreach (OdfSamplerAfracoRack.Location location in rack.SamplerAfracoRack.Locations)
            {
                rackRow = this.Locations.NewRow();
                rackRow["RackId"] = rack_id;
                // Same pattern: this location's ID becomes the LocationsId of its plate row.
                int location_id = Convert.ToInt32(rackRow["ID"]);
                rackRow["Index"] = location.Index.Value;
                rackRow["Rotation"] = location.Rotation.Value;
                rackRow["OffsetX"] = location.OffsetX.Value;
                rackRow["OffsetY"] = location.OffsetY.Value;
                rackRow["OffsetZ"] = location.OffsetZ.Value;
                this.Locations.Rows.Add(rackRow);

                // Each location contributes exactly one plate, read from location.Plate.Value.
                OdfSamplerAfracoRack.Plate plate = location.Plate.Value;

                rackRow = this.Plates.NewRow();
                rackRow["LocationsId"] = location_id;
                // The plate's ID is passed to AddGrid as the PlateId of every grid row under it.
                int plate_id = Convert.ToInt32(rackRow["ID"]);
                rackRow["Width"] = plate.Width.Value;
                rackRow["Length"] = plate.Length.Value;
                rackRow["Height"] = plate.Height.Value;
                rackRow["RCRangeOverlap"] = plate.RCRangeOverlap.Value;
                this.Plates.Rows.Add(rackRow);

                foreach (OdfRackItemBase grid in plate.Grids)
                {
                    // Items in plate.Grids that are not Grid instances are skipped rather than
                    // stored.
                    OdfSamplerAfracoRack.Grid gridUnit = grid as OdfSamplerAfracoRack.Grid;
                    if (gridUnit == null)
                    {
                        continue;
                    }

                    this.AddGrid(plate_id, gridUnit);
                }
            }

            // Reference marks carry no rack key; they are appended after all locations have been
            // written.
            foreach (OdfSamplerAfracoRack.ReferenceMark refMark in rack.SamplerAfracoRack.Refmarks)
            {
                rackRow = this.ReferenceMarks.NewRow();
                rackRow["PosX"] = refMark.PositionX.Value;
                rackRow["PosY"] = refMark.PositionY.Value;
                rackRow["Radius"] = refMark.Radius.Value;

                this.ReferenceMarks.Rows.Add(rackRow);
            }
        }

        /// <summary>
        /// Appends one GridUnits row for the grid under the given plate ID and returns it; a null
        /// grid returns null and adds nothing. Each field goes through AssignPropertyValue, which
        /// stores DBNull for an optional, undefined property and the property value otherwise.
        /// Column names and property names match one to one.
        /// </summary>
        public DataRow AddGrid(int plateId, OdfSamplerAfracoRack.Grid grid)
        {
            if (grid == null)
            {
                return null;
            }

            DataRow row = this.GridUnits.NewRow();
            row["PlateId"] = plateId;

            this.AssignPropertyValue(row, "Depth", grid, grid.Depth, "Depth");
            this.AssignPropertyValue(row, "DiameterX", grid, grid.DiameterX, "DiameterX");
            this.AssignPropertyValue(row, "DiameterY", grid, grid.DiameterY, "DiameterY");
            this.AssignPropertyValue(row, "DistanceX", grid, grid.DistanceX, "DistanceX");
            this.AssignPropertyValue(row, "DistanceY", grid, grid.DistanceY, "DistanceY");
            this.AssignPropertyValue(row, "GridHeight", grid, grid.GridHeight, "GridHeight");
            this.AssignPropertyValue(row, "GridType", grid, grid.GridType, "GridType");
            this.AssignPropertyValue(row, "Index", grid, grid.Index, "Index");
            this.AssignPropertyValue(row, "IndexAddressMeander", grid, grid.IndexAddressMeander, "IndexAddressMeander");
            this.AssignPropertyValue(row, "IndexAddressOrigin", grid, grid.IndexAddressOrigin, "IndexAddressOrigin");
            this.AssignPropertyValue(row, "IndexAddressRunsFastInColumns", grid, grid.IndexAddressRunsFastInColumns, "IndexAddressRunsFastInColumns");
            this.AssignPropertyValue(row, "IndexAddressStartIndex", grid, grid.IndexAddressStartIndex, "IndexAddressStartIndex");
            this.AssignPropertyValue(row, "IsIndexAddressed", grid, grid.IsIndexAddressed, "IsIndexAddressed");
            this.AssignPropertyValue(row, "IsRectangular", grid, grid.IsRectangular, "IsRectangular");
            this.AssignPropertyValue(row, "IsSealed", grid, grid.IsSealed, "IsSealed");
            this.AssignPropertyValue(row, "NumberPointsX", grid, grid.NumberPointsX, "NumberPointsX");
            this.AssignPropertyValue(row, "NumberPointsY", grid, grid.NumberPointsY, "NumberPointsY");
            this.AssignPropertyValue(row, "OffsetShiftEvenColumn", grid, grid.OffsetShiftEvenColumn, "OffsetShiftEvenColumn");
            this.AssignPropertyValue(row, "OffsetShiftEvenRow", grid, grid.OffsetShiftEvenRow, "OffsetShiftEvenRow");
            this.AssignPropertyValue(row, "OffsetX", grid, grid.OffsetX, "OffsetX");
            this.AssignPropertyValue(row, "OffsetY", grid, grid.OffsetY, "OffsetY");
            this.AssignPropertyValue(row, "PusherTouch", grid, grid.PusherTouch, "PusherTouch");
            this.AssignPropertyValue(row, "RCOrigin", grid, grid.RCOrigin, "RCOrigin");
            this.AssignPropertyValue(row, "RCStartIndexColumn", grid, grid.RCStartIndexColumn, "RCStartIndexColumn");
            this.AssignPropertyValue(row, "RCStartIndexRow", grid, grid.RCStartIndexRow, "RCStartIndexRow");
            this.AssignPropertyValue(row, "Volume", grid, grid.Volume, "Volume");
            this.AssignPropertyValue(row, "WellBSF", grid, grid.WellBSF, "WellBSF");

            this.GridUnits.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// Empties every table except Version, keeping the schema, column defaults and limit
        /// properties; ReadOutOdfRack relies on this before writing a new rack.
        /// </summary>
        public void ClearOdfRackData()
        {
            foreach (DataTable table in this.Tables)
            {
                if (table.TableName == "Version")
                {
                    continue;
                }

                table.Clear();
            }
        }

        /// <summary>
        /// Copies the last row in the GridUnits Rows collection by passing the -1 value that
        /// CopyGridUnitsRow treats as "last row".
        /// </summary>
        public DataRow CopyLastGridUnitsRow()
        {
            return this.CopyGridUnitsRow(-1);
        }

        /// <summary>
        /// Adds a copy of the GridUnits row whose ID equals sourceId, gives it its own new ID, and
        /// returns it. A sourceId of -1 means the last row. Auto-increment IDs with the default
        /// seed start at 0 and grow, so -1 never matches a real ID. When the table is empty or no
        /// row matches, the row returned was never added, and its RowState of Detached tells the
        /// cases apart.
        /// </summary>
        public DataRow CopyGridUnitsRow(int sourceId)
        {
            DataRow newRow = this.GridUnits.NewRow();
            if (this.GridUnits.Rows.Count > 0)
            {
                if (sourceId == -1)
                {
                    sourceId = Convert.ToInt32(this.GridUnits.Rows[this.GridUnits.Rows.Count - 1]["ID"]);
                }

                DataRow[] sourceRow = this.GridUnits.Select(string.Format("ID={0}", sourceId));
                if (sourceRow.Length > 0)
                {
                    // The new ID is saved because assigning ItemArray overwrites every column, ID
                    // included, with the source's values; restoring it afterwards keeps the copy
                    // from carrying the source's ID.
                    int newId = Convert.ToInt32(newRow["ID"]);
                    newRow.ItemArray = (object[])sourceRow[0].ItemArray.Clone();
                    newRow["ID"] = newId;
                    this.GridUnits.Rows.Add(newRow);
                }
            }
            return newRow;
        }

        /// <summary>
        /// Marks every GridUnits row with the given ID as deleted and returns true if at least one
        /// matched; an empty table or no match returns false. Delete removes a row added since the
        /// last AcceptChanges outright, while other rows stay in Rows with RowState Deleted until
        /// AcceptChanges.
        /// </summary>
        public bool DeleteGridUnitsRow(int id)
        {
            if (this.GridUnits.Rows.Count > 0)
            {
                DataRow[] rows = this.GridUnits.Select(string.Format("ID={0}", id));

                // Select returns a separate array, so the loop is unaffected by the deletions;
                // Select also skips rows already marked deleted, so a second call for the same ID
                // returns false.
                for (int i = rows.Length - 1; i > -1; i--)
                {
                    rows[i].Delete();
                }

                return rows.Length > 0;
            }
            return false;
        }

        /// <summary>
        /// Only two rotation values are named; nothing in this class reads them, and FillOdfRack
        /// and ReadOutOdfRack copy Locations.Rotation as a plain integer.
        /// </summary>
        public enum PlateRotation
        {
            A1AtFrontLeftCornerOfPlate = 2,
            A1AtBackRightCornerOfPlate = 4
        }

        #region Validation support

        /// <summary>
        /// NoLimitDefined also covers every case where no check could be made, such as a null row,
        /// a missing column, DBNull or a non-numeric column type.
        /// </summary>
        public enum LimitComparisonResult
        {
            Within,
            NoLimitDefined,
            TooLow,
            TooHigh
        }

        public CustomContainerDataSet.LimitComparisonResult IsWithinLimits(DataRow row, string columnName)
        {
            if (row == null || row.Table == null || !row.Table.Columns.Contains(columnName))
            {
                return CustomContainerDataSet.LimitComparisonResult.NoLimitDefined;
            }

            double value;
            try
            {
                value = Convert.ToDouble(row[columnName]);
            }
            catch
            {
                return CustomContainerDataSet.LimitComparisonResult.NoLimitDefined;
            }

            return this.IsWithinLimits(value, row.Table.Columns[columnName]);
        }

        /// <summary>
        /// Compares only int and double columns. DBNull, any other column type, a null argument or
        /// a column from another table give NoLimitDefined. Reading a row marked deleted throws
        /// inside the try and also ends as NoLimitDefined.
        /// </summary>
        public CustomContainerDataSet.LimitComparisonResult IsWithinLimits(DataRow row, DataColumn column)
        {
            if (row == null || row.Table == null || column == null || row.Table != column.Table)
            {
                return CustomContainerDataSet.LimitComparisonResult.NoLimitDefined;
            }

            double value;
            try
            {
                if (row[column] is DBNull || (column.DataType != typeof(int) && column.DataType != typeof(double)))
                {
                    return CustomContainerDataSet.LimitComparisonResult.NoLimitDefined;
                }

                value = Convert.ToDouble(row[column]);
            }
            catch
            {
                return CustomContainerDataSet.LimitComparisonResult.NoLimitDefined;
            }

            return this.IsWithinLimits(value, column);
        }

        /// <summary>
        /// Compares value with the column's LowerLimit and UpperLimit extended properties, each
        /// optional and checked on its own, and both inclusive. Example: with limits 1 and 10, 0.5
        /// gives TooLow, 1 and 10 give Within, and 10.5 gives TooHigh. A column with neither
        /// property gives Within, not NoLimitDefined.
        /// </summary>
        public CustomContainerDataSet.LimitComparisonResult IsWithinLimits(double value, DataColumn column)
        {
            if (column == null)
            {
                return CustomContainerDataSet.LimitComparisonResult.NoLimitDefined;
            }

            PropertyCollection properties = column.ExtendedProperties;
            if (properties.ContainsKey("LowerLimit"))
            {
                double lowerLimit = Convert.ToDouble(properties["LowerLimit"]);
                if (value < lowerLimit)
                {
                    return CustomContainerDataSet.LimitComparisonResult.TooLow;
                }
            }
            if (properties.ContainsKey("UpperLimit"))
            {
                double upperLimit = Convert.ToDouble(properties["UpperLimit"]);
                if (value > upperLimit)
                {
                    return CustomContainerDataSet.LimitComparisonResult.TooHigh;
                }
            }

            return CustomContainerDataSet.LimitComparisonResult.Within;
        }

        /// <summary>
        /// Only TooLow and TooHigh count as failures; Within and NoLimitDefined both pass, so a
        /// value that could not be compared never becomes a validation error.
        /// </summary>
        public bool IsOutOfLimits(CustomContainerDataSet.LimitComparisonResult comparisonResult)
        {
            return comparisonResult == CustomContainerDataSet.LimitComparisonResult.TooHigh
                || comparisonResult == CustomContainerDataSet.LimitComparisonResult.TooLow;
        }

        /// <summary>
        /// True if either bound is present, whereas GetLimits needs both.
        /// </summary>
        public bool HasLimits(DataColumn column)
        {
            if (column == null)
            {
                return false;
            }

            PropertyCollection properties = column.ExtendedProperties;
            return properties.ContainsKey("LowerLimit") || properties.ContainsKey("UpperLimit");
        }

        /// <summary>
        /// Maps a property name to a table and column; only Length and Width are known, both on
        /// Plates. Any other name leaves the table null, giving false with limits of
        /// double.MinValue and double.MaxValue. CreateTables puts no limits on Plates columns, so
        /// this returns true only once both bounds are added to that column's extended properties.
        /// </summary>
        public bool GetPropertyLimits(string propertyName, out double lowerLimit, out double upperLimit)
        {
            DataTable table = null;
            string columnName = string.Empty;

            switch (propertyName)
            {
                case "Length":
                    table = this.Plates;
                    columnName = "Length";
                    break;
                case "Width":
                    table = this.Plates;
                    columnName = "Width";
                    break;
            }

            return this.GetLimits(table, columnName, out lowerLimit, out upperLimit);
        }

        /// <summary>
        /// Resolves the column by name; a null table, empty name or unknown column gives false with
        /// the full double range as limits.
        /// </summary>
        public bool GetLimits(DataTable table, string columnName, out double lowerLimit, out double upperLimit)
        {
            if (table == null || string.IsNullOrEmpty(columnName) || !table.Columns.Contains(columnName))
            {
                lowerLimit = double.MinValue;
                upperLimit = double.MaxValue;
                return false;
            }

            return this.GetLimits(table.Columns[columnName], out lowerLimit, out upperLimit);
        }

        /// <summary>
        /// Returns true with the stored bounds only when both LowerLimit and UpperLimit exist. With
        /// just one present it returns false and the full double range, even though IsWithinLimits
        /// still enforces that single bound.
        /// </summary>
        public bool GetLimits(DataColumn column, out double lowerLimit, out double upperLimit)
        {
            lowerLimit = double.MinValue;
            upperLimit = double.MaxValue;

            if (column == null)
            {
                return false;
            }

            PropertyCollection properties = column.ExtendedProperties;
            if (properties.ContainsKey("LowerLimit") && properties.ContainsKey("UpperLimit"))
            {
                lowerLimit = Convert.ToDouble(properties["LowerLimit"]);
                upperLimit = Convert.ToDouble(properties["UpperLimit"]);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks every cell of every table except Version against its column limits and collects
        /// one message per out-of-range cell. Returns true when none were found; the list is
        /// created even then, so callers get an empty list rather than null.
        /// </summary>
        public bool Validate(out List<CustomContainerDataSet.ValidationErrorMessage> errorMessages)
        {
            errorMessages = new List<CustomContainerDataSet.ValidationErrorMessage>();
            foreach (DataTable table in this.Tables)
            {
                if (table.TableName == "Version")
                {
                    continue;
                }

                this.Validate(table, errorMessages);
            }

            return errorMessages.Count == 0;
        }

        /// <summary>
        /// Describes one out-of-range cell: its row and column, which bound it broke, the bounds
        /// themselves and the row's ID.
        /// </summary>
        public class ValidationErrorMessage
        {
            public DataRow Row { get; set; }
            public DataColumn Column { get; set; }
            public CustomContainerDataSet.LimitComparisonResult LimitComparisonResult { get; set; }
            public double LowerLimit;
            public double UpperLimit;
            /// <summary>
            /// -1 when the row's table has no ID column.
            /// </summary>
            public int ID;

            public ValidationErrorMessage(DataRow row, DataColumn column, CustomContainerDataSet.LimitComparisonResult limitComparisonResult, double lowerLimit, double upperLimit, int id)
            {
                this.Row = row;
                this.Column = column;
                this.LimitComparisonResult = limitComparisonResult;
                this.LowerLimit = lowerLimit;
                this.UpperLimit = upperLimit;
                this.ID = id;
            }
        }
        /// <summary>
        /// Returns true for a null table or list without checking anything; otherwise it walks
        /// every row and column and records each cell that IsOutOfLimits reports.
        /// </summary>
        private bool Validate(DataTable table, List<CustomContainerDataSet.ValidationErrorMessage> errorMessages)
        {
            if (table == null || errorMessages == null)
            {
                return true;
            }

            bool valid = true;

            foreach (DataRow row in table.Rows)
            {
                foreach (DataColumn column in table.Columns)
                {
                    // get column limits
                    double lowerLimit;
                    double upperLimit;
                    // These limits only fill the message. When a column has just one bound they
                    // come back as double.MinValue/MaxValue, even though IsWithinLimits below
                    // still tests that bound.
                    this.GetLimits(column, out lowerLimit, out upperLimit);

                    // check is within limits
                    CustomContainerDataSet.LimitComparisonResult result = this.IsWithinLimits(row, column);

                    // if not add error message
                    if (this.IsOutOfLimits(result))
                    {
                        errorMessages.Add(new CustomContainerDataSet.ValidationErrorMessage(row, column, result, lowerLimit,
                            upperLimit, table.Columns.Contains("ID") ? Convert.ToInt32(row["ID"]) : -1));
                        valid = false;
                    }
                }
            }

            return valid;
        }
        #endregion

        #region Property/DataColumn helper methods

        /// <summary>
        /// Asks the rack item's own metadata for the bounds of a named property; a null item gives
        /// false and the full double range.
        /// </summary>
        private bool GetLimits(OdfRackItemBase rackItem, string propertyName, out double lowerLimit, out double upperLimit)
        {
            lowerLimit = double.MinValue;
            upperLimit = double.MaxValue;

            if (rackItem == null)
            {
                return false;
            }

            return rackItem.HasLimits(rackItem, propertyName, out lowerLimit, out upperLimit);
        }

        /// <summary>
        /// A property counts as invalid, and the callers store DBNull for it, when the item or
        /// property is null, or when the item marks it optional and it is not defined. A mandatory
        /// property counts as valid even if undefined, so its current Value is used.
        /// </summary>
        private bool IsValidValue(OdfRackItemBase rackItem, RackProperty property, string propertyName)
        {
            if (rackItem == null || property == null || (rackItem.IsOptional(rackItem, propertyName) && !property.IsDefined))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes a table cell into a rack property. The write is skipped only when the property is
        /// optional and the cell is DBNull, leaving the property as it was. A DBNull for a
        /// mandatory property reaches Convert.ToInt32, which throws InvalidCastException.
        /// </summary>
        private void AssignDataFieldValue(OdfRackItemBase rackItem, RackProperty<int> property, string propertyName, object value)
        {
            if (!rackItem.IsOptional(rackItem, propertyName) || !(value is DBNull))
            {
                property.Value = Convert.ToInt32(value);
            }
        }

        private void AssignDataFieldValue(OdfRackItemBase rackItem, RackProperty<double> property, string propertyName, object value)
        {
            if (!rackItem.IsOptional(rackItem, propertyName) || !(value is DBNull))
            {
                property.Value = Convert.ToDouble(value);
            }
        }

        /// <summary>
        /// Same rule for string properties, except that Convert.ToString turns DBNull into an empty
        /// string instead of throwing.
        /// </summary>
        private void AssignDataFieldValue(OdfRackItemBase rackItem, RackProperty<string> property, string propertyName, object value)
        {
            if (!rackItem.IsOptional(rackItem, propertyName) || !(value is DBNull))
            {
                property.Value = Convert.ToString(value);
            }
        }

        /// <summary>
        /// Same rule for bool properties; Convert.ToBoolean throws on DBNull.
        /// </summary>
        private void AssignDataFieldValue(OdfRackItemBase rackItem, RackProperty<bool> property, string propertyName, object value)
        {
            if (!rackItem.IsOptional(rackItem, propertyName) || !(value is DBNull))
            {
                property.Value = Convert.ToBoolean(value);
            }
        }

        /// <summary>
        /// Copies the rack item's bounds for a property into the column's LowerLimit and UpperLimit
        /// extended properties, where IsWithinLimits, HasLimits and GetLimits read them. When the
        /// item reports no limits, both keys are removed, so the column ends up with no bounds
        /// instead of keeping older ones.
        /// </summary>
        private void AssignLimits(DataColumn column, OdfRackItemBase rackItem, string propertyName)
        {
            double lowerLimit;
            double upperLimit;

            PropertyCollection properties = column.ExtendedProperties;
            if (this.GetLimits(rackItem, propertyName, out lowerLimit, out upperLimit))
            {
                // An existing key is overwritten rather than added, because Add on a key that is
                // already present throws.
                if (properties.ContainsKey("LowerLimit"))
                {
                    properties["LowerLimit"] = lowerLimit;
                }
                else
                {
                    properties.Add("LowerLimit", lowerLimit);
                }

                if (properties.ContainsKey("UpperLimit"))
                {
                    properties["UpperLimit"] = upperLimit;
                }
                else
                {
                    properties.Add("UpperLimit", upperLimit);
                }
            }
            else
            {
                if (properties.ContainsKey("LowerLimit"))
                {
                    properties.Remove("LowerLimit");
                }
                if (properties.ContainsKey("UpperLimit"))
                {
                    properties.Remove("UpperLimit");
                }
            }

        }

        /// <summary>
        /// Stores the property's value in the cell, or DBNull when IsValidValue rejects it; the
        /// double, string and bool overloads below follow the same rule.
        /// </summary>
        private void AssignPropertyValue(DataRow row, string columnName, OdfRackItemBase rackItem, RackProperty<int> property, string propertyName)
        {
            if (!this.IsValidValue(rackItem, property, propertyName))
            {
                row[columnName] = DBNull.Value;
                return;
            }

            row[columnName] = property.Value;
        }

        private void AssignPropertyValue(DataRow row, string columnName, OdfRackItemBase rackItem, RackProperty<double> property, string propertyName)
        {
            if (!this.IsValidValue(rackItem, property, propertyName))
            {
                row[columnName] = DBNull.Value;
                return;
            }

            row[columnName] = property.Value;
        }

        /// <summary>
        /// An optional, undefined string becomes DBNull here, so reading it back through
        /// AssignDataFieldValue leaves the property untouched rather than setting an empty string.
        /// </summary>
        private void AssignPropertyValue(DataRow row, string columnName, OdfRackItemBase rackItem, RackProperty<string> property, string propertyName)
        {
            if (!this.IsValidValue(rackItem, property, propertyName))
            {
                row[columnName] = DBNull.Value;
                return;
            }

            row[columnName] = property.Value;
        }

        private void AssignPropertyValue(DataRow row, string columnName, OdfRackItemBase rackItem, RackProperty<bool> property, string propertyName)
        {
            if (!this.IsValidValue(rackItem, property, propertyName))
            {
                row[columnName] = DBNull.Value;
                return;
            }

            row[columnName] = property.Value;
        }

        /// <summary>
        /// Sets the column's default to the value a freshly built Grid holds for the property, or
        /// to DBNull when that property is optional and undefined, so new GridUnits rows start with
        /// these values. The other three overloads follow the same rule.
        /// </summary>
        private void AssignDefaultPropertyValue(DataColumn column, OdfRackItemBase rackItem, RackProperty<int> property, string propertyName)
        {
            if (!this.IsValidValue(rackItem, property, propertyName))
            {
                column.DefaultValue = DBNull.Value;
                return;
            }

            column.DefaultValue = property.Value;
        }

        private void AssignDefaultPropertyValue(DataColumn column, OdfRackItemBase rackItem, RackProperty<double> property, string propertyName)
        {
            if (!this.IsValidValue(rackItem, property, propertyName))
            {
                column.DefaultValue = DBNull.Value;
                return;
            }

            column.DefaultValue = property.Value;
        }

        private void AssignDefaultPropertyValue(DataColumn column, OdfRackItemBase rackItem, RackProperty<string> property, string propertyName)
        {
            if (!this.IsValidValue(rackItem, property, propertyName))
            {
                column.DefaultValue = DBNull.Value;
                return;
            }

            column.DefaultValue = property.Value;
        }

        private void AssignDefaultPropertyValue(DataColumn column, OdfRackItemBase rackItem, RackProperty<bool> property, string propertyName)
        {
            if (!this.IsValidValue(rackItem, property, propertyName))
            {
                column.DefaultValue = DBNull.Value;
                return;
            }

            column.DefaultValue = property.Value;
        }

        #endregion

        #region Iteration of the data structure

        /// <summary>
        /// Returns the Locations rows whose RackId matches. Like the two lookups below, it selects
        /// from a copy made by DefaultView.ToTable, so deleted rows are left out. The returned rows
        /// belong to that copy, so reading them is fine but edits never reach Locations.
        /// </summary>
        internal DataRow[] GetLocations(int rackId)
        {
            return this.Locations.DefaultView.ToTable().Select(string.Format("[RackId]={0}", rackId));
        }

        /// <summary>
        /// Plates rows whose LocationsId matches, selected from a copy in the same way.
        /// </summary>
        internal DataRow[] GetPlates(int locationsId)
        {
            return this.Plates.DefaultView.ToTable().Select(string.Format("[LocationsId]={0}", locationsId));
        }

        /// <summary>
        /// GridUnits rows whose PlateId matches, selected from a copy in the same way; FillOdfRack
        /// only reads them.
        /// </summary>
        internal DataRow[] GetGridUnits(int plateId)
        {
            return this.GridUnits.DefaultView.ToTable().Select(string.Format("[PlateId]={0}", plateId));
        }

        #endregion

        #region Create DataTable structure

        /// <summary>
        /// Builds the six tables, each only if no table of that name exists. Every table except
        /// Version starts with an auto-increment ID column. Parent links are plain int columns with
        /// no DataRelation or constraint, matched only by the filters in GetLocations, GetPlates
        /// and GetGridUnits. Captions are display text, and several carry units in brackets.
        /// </summary>
        private void CreateTables()
        {
            DataColumn c;

            if (!this.Tables.Contains("Version"))
            {
                DataTable t = new DataTable("Version");
                c = t.Columns.Add("VersionNumber", typeof(float));
                c.Caption = "Version Number";
                this.Tables.Add(t);
            }

            if (!this.Tables.Contains("Rack"))
            {
                DataTable t = new DataTable("Rack");
                // AutoIncrement with the default seed and step numbers rows 0, 1, 2 and so on as
                // NewRow is called.
                c = t.Columns.Add("ID", typeof(int));
                c.Caption = "Id";
                c.AutoIncrement = true;
                c = t.Columns.Add("Identifier", typeof(string));
                c.Caption = "Identifier";
                c = t.Columns.Add("Description", typeof(string));
                c.Caption = "Description";
                // Description is the only Rack column with a default, so a row added by the
                // Description setter or by ReadOutOdfRack starts with an empty string here.
                c.DefaultValue = string.Empty;
                c = t.Columns.Add("RackSpan", typeof(int));
                c.Caption = "RackSpan";
                c = t.Columns.Add("TraySpan", typeof(int));
                c.Caption = "TraySpan";
                c = t.Columns.Add("ExtensionHiX", typeof(int));
                c.Caption = "ExtensionHiX";
                c = t.Columns.Add("ExtensionHiY", typeof(int));
                c.Caption = "ExtensionHiY";
                c = t.Columns.Add("ExtensionLoX", typeof(int));
                c.Caption = "ExtensionLoX";
                c = t.Columns.Add("ExtensionLoY", typeof(int));
                c.Caption = "ExtensionLoY";
                c = t.Columns.Add("KVDBVolume", typeof(string));
                c.Caption = "DBVolume";
                // Named KVObjectID, while FillOdfRack and ReadOutOdfRack index it as KVObjectId;
                // this resolves because column lookup by name falls back to a case-insensitive
                // match when only one column fits.
                c = t.Columns.Add("KVObjectID", typeof(string));
                c.Caption = "Object ID";
                c = t.Columns.Add("KVPartNumber", typeof(string));
                c.Caption = "Part Number";
                c = t.Columns.Add("KVTypeName", typeof(string));
                c.Caption = "Type Name";
                c = t.Columns.Add("KVUserCookie", typeof(string));
                c.Caption = "User Cookie";
                this.Tables.Add(t);
            }

            if (!this.Tables.Contains("ReferenceMarks"))
            {
                // ReferenceMarks has no RackId column; its rows apply to the data set as a whole.
                DataTable t = new DataTable("ReferenceMarks");
                c = t.Columns.Add("ID", typeof(int));
                c.Caption = "Id";
                c.AutoIncrement = true;
                c = t.Columns.Add("PosX", typeof(int));
                c.Caption = "Position X [mm]";
                c = t.Columns.Add("PosY", typeof(int));
                c.Caption = "Position Y [mm]";
                c = t.Columns.Add("Radius", typeof(double));
                c.Caption = "Radius [mm]";
                this.Tables.Add(t);
            }

            if (!this.Tables.Contains("Locations"))
            {
                DataTable t = new DataTable("Locations");
                c = t.Columns.Add("ID", typeof(int));
                c.Caption = "Id";
                c.AutoIncrement = true;
                c = t.Columns.Add("Index", typeof(int));
                c.Caption = "Index";
                c = t.Columns.Add("Rotation", typeof(int));
                c.Caption = "Rotation";
                c = t.Columns.Add("OffsetX", typeof(int));
                c.Caption = "Offset X";
                c = t.Columns.Add("OffsetY", typeof(int));
                c.Caption = "Offset Y";
                c = t.Columns.Add("OffsetZ", typeof(int));
                c.Caption = "Offset Z";
                // Holds the ID of the parent Rack row.
                c = t.Columns.Add("RackId", typeof(int));
                c.Caption = "Rack Id";
                this.Tables.Add(t);
            }

            if (!this.Tables.Contains("Plates"))
            {
                DataTable t = new DataTable("Plates");
                c = t.Columns.Add("ID", typeof(int));
                c.Caption = "Id";
                c.AutoIncrement = true;
                c = t.Columns.Add("Width", typeof(int));
                c.Caption = "Width";
                c = t.Columns.Add("Length", typeof(int));
                c.Caption = "Length";
                c = t.Columns.Add("Height", typeof(int));
                c.Caption = "Height";
                c = t.Columns.Add("RCRangeOverlap", typeof(int));
                c.Caption = "RCRangeOverlap";
                // Holds the ID of the parent Locations row.
                c = t.Columns.Add("LocationsId", typeof(int));
                c.Caption = "Locations Id";
                this.Tables.Add(t);
            }

            if (!this.Tables.Contains("GridUnits"))
            {
                DataTable t = new DataTable("GridUnits");
                // A freshly constructed Grid supplies each column's default value and, in the loop
                // at the end, its limits; only its property values are read.
                OdfSamplerAfracoRack.Grid gr = new OdfSamplerAfracoRack.Grid();
                c = t.Columns.Add("ID", typeof(int));
                c.Caption = "Id";
                c.AutoIncrement = true;
                c = t.Columns.Add("Depth", typeof(int));
                c.Caption = "Depth [mm]";
                this.AssignDefaultPropertyValue(c, gr, gr.Depth, "Depth");
                c = t.Columns.Add("DiameterX", typeof(int));
                c.Caption = "Diameter X [mm]";
                this.AssignDefaultPropertyValue(c, gr, gr.DiameterX, "DiameterX");
                c = t.Columns.Add("DiameterY", typeof(int));
                c.Caption = "Diameter Y [mm]";
                this.AssignDefaultPropertyValue(c, gr, gr.DiameterY, "DiameterY");
                c = t.Columns.Add("DistanceX", typeof(int));
                c.Caption = "Distance X [mm]";
                this.AssignDefaultPropertyValue(c, gr, gr.DistanceX, "DistanceX");
                c = t.Columns.Add("DistanceY", typeof(int));
                c.Caption = "Distance Y [mm]";
                this.AssignDefaultPropertyValue(c, gr, gr.DistanceY, "DistanceY");
                c = t.Columns.Add("GridHeight", typeof(int));
                c.Caption = "Grid Height [mm]";
                this.AssignDefaultPropertyValue(c, gr, gr.GridHeight, "GridHeight");
                c = t.Columns.Add("Index", typeof(int));
                c.Caption = "Index";
                this.AssignDefaultPropertyValue(c, gr, gr.Index, "Index");
                c = t.Columns.Add("NumberPointsX", typeof(int));
                c.Caption = "Number of Columns";
                this.AssignDefaultPropertyValue(c, gr, gr.NumberPointsX, "NumberPointsX");
                c = t.Columns.Add("NumberPointsY", typeof(int));
                c.Caption = "Number of Rows";
                this.AssignDefaultPropertyValue(c, gr, gr.NumberPointsY, "NumberPointsY");
                c = t.Columns.Add("OffsetX", typeof(int));
                c.Caption = "Offset X";
                this.AssignDefaultPropertyValue(c, gr, gr.OffsetX, "OffsetX");
                c = t.Columns.Add("OffsetY", typeof(int));
                c.Caption = "Offset Y";
                this.AssignDefaultPropertyValue(c, gr, gr.OffsetY, "OffsetY");
                c = t.Columns.Add("GridType", typeof(int));
                c.Caption = "Grid Type";
                this.AssignDefaultPropertyValue(c, gr, gr.GridType, "GridType");
                c = t.Columns.Add("IsIndexAddressed", typeof(bool));
                c.Caption = "Is Index Addressed";
                this.AssignDefaultPropertyValue(c, gr, gr.IsIndexAddressed, "IsIndexAddressed");
                c = t.Columns.Add("IsRectangular", typeof(bool));
                c.Caption = "Is Rectangular";
                this.AssignDefaultPropertyValue(c, gr, gr.IsRectangular, "IsRectangular");
                c = t.Columns.Add("Volume", typeof(int));
                c.Caption = "Volume";
                this.AssignDefaultPropertyValue(c, gr, gr.Volume, "Volume");
                c = t.Columns.Add("WellBSF", typeof(bool));
                c.Caption = "Is Wellplate BSF";
                this.AssignDefaultPropertyValue(c, gr, gr.WellBSF, "WellBSF");
                c = t.Columns.Add("OffsetShiftEvenRow", typeof(int));
                c.Caption = "Row Offset Shift Even";
                this.AssignDefaultPropertyValue(c, gr, gr.OffsetShiftEvenRow, "OffsetShiftEvenRow");
                c = t.Columns.Add("OffsetShiftEvenColumn", typeof(int));
                c.Caption = "Column Offset Shift Even";
                this.AssignDefaultPropertyValue(c, gr, gr.OffsetShiftEvenColumn, "OffsetShiftEvenColumn");
                c = t.Columns.Add("IndexAddressMeander", typeof(int));
                c.Caption = "Index Address Meander";
                this.AssignDefaultPropertyValue(c, gr, gr.IndexAddressMeander, "IndexAddressMeander");
                c = t.Columns.Add("IndexAddressOrigin", typeof(int));
                c.Caption = "Index Address Origin";
                this.AssignDefaultPropertyValue(c, gr, gr.IndexAddressOrigin, "IndexAddressOrigin");
                c = t.Columns.Add("IndexAddressRunsFastInColumns", typeof(int));
                c.Caption = "Index Address Runs Fast In Columns";
                this.AssignDefaultPropertyValue(c, gr, gr.IndexAddressRunsFastInColumns, "IndexAddressRunsFastInColumns");
                c = t.Columns.Add("IndexAddressStartIndex", typeof(int));
                c.Caption = "Index Address Start Index";
                this.AssignDefaultPropertyValue(c, gr, gr.IndexAddressStartIndex, "IndexAddressStartIndex");
                c = t.Columns.Add("IsSealed", typeof(bool));
                c.Caption = "Is Sealed";
                this.AssignDefaultPropertyValue(c, gr, gr.IsSealed, "IsSealed");
                c = t.Columns.Add("PusherTouch", typeof(bool));
                c.Caption = "Pusher Touch";
                this.AssignDefaultPropertyValue(c, gr, gr.PusherTouch, "PusherTouch");
                c = t.Columns.Add("RCOrigin", typeof(int));
                c.Caption = "RC Origin";
                this.AssignDefaultPropertyValue(c, gr, gr.RCOrigin, "RCOrigin");
                c = t.Columns.Add("RCStartIndexColumn", typeof(int));
                c.Caption = "Column Start Index";
                this.AssignDefaultPropertyValue(c, gr, gr.RCStartIndexColumn, "RCStartIndexColumn");
                c = t.Columns.Add("RCStartIndexRow", typeof(int));
                c.Caption = "Row Start Index";
                this.AssignDefaultPropertyValue(c, gr, gr.RCStartIndexRow, "RCStartIndexRow");
                // PlateId gets no default from the Grid, but it still passes through AssignLimits
                // in the loop below.
                c = t.Columns.Add("PlateId", typeof(int));
                c.Caption = "Plate Id";

                // Starts at index 1 to skip ID, which is column 0. Every other GridUnits column,
                // PlateId included, gains or loses LowerLimit/UpperLimit according to what the
                // Grid reports for a property of the same name.
                for (int i = 1; i < t.Columns.Count; i++)
                {
                    c = t.Columns[i];
                    this.AssignLimits(c, gr, c.ColumnName);
                }

                // The table is added only after its defaults and limits are in place, so it joins
                // the data set fully configured.
                this.Tables.Add(t);
            }
        }

        #endregion
    }
}
