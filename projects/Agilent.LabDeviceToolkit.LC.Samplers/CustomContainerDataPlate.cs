/*
 * Describes one plate: its size values sit in the keyed store of CustomContainerDataBase and its
 * grids in a list. ApplyOdfItem reads the children of a plate node, matching keys in lower case,
 * and hands each grids child to CreateGrid. CreateGrid turns that node into one grid and recurses
 * into nested grids nodes, so every level with data adds its own grid to the same list.
 * CustomContainerData creates the plate and calls ApplyOdfItem before adding it to a location.
 */
using System.Collections.Generic;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class CustomContainerDataPlate : CustomContainerDataBase
    {
        public CustomContainerDataPlate()
        {
            // Created empty so CreateGrid can add to it at once; ContainsGrids in
            // CustomContainerData also reads it.
            Grids = new List<CustomContainerDataGrid>();
        }

        /// <summary>
        /// Height and RCRangeOverlap read 0 when the plate node has no matching child, since the
        /// store returns default(int) for names never set.
        /// </summary>
        [Optional]
        public int Height
        {
            get { return GetPropertyValue<int>("Height"); }
            set { SetPropertyValue<int>("Height", value); }
        }

        public int Length
        {
            get { return GetPropertyValue<int>("Length"); }
            set { SetPropertyValue<int>("Length", value); }
        }

        public int Width
        {
            get { return GetPropertyValue<int>("Width"); }
            set { SetPropertyValue<int>("Width", value); }
        }

        [Optional]
        public int RCRangeOverlap
        {
            get { return GetPropertyValue<int>("RCRangeOverlap"); }
            set { SetPropertyValue<int>("RCRangeOverlap", value); }
        }

        public List<CustomContainerDataGrid> Grids { get; internal set; }

        /// <summary>
        /// Accepts only a node whose key is "plate" in any letter case, and ignores a null node.
        /// Each child key is lower-cased, so "HEIGHT" and "height" both set Height; a later
        /// duplicate overwrites the earlier value, and unmatched keys are skipped.
        /// </summary>
        public void ApplyOdfItem(OdfItem odfItem)
        {
            if (odfItem == null || odfItem.Key.ToLower() != "plate")
                return;

            foreach (OdfItem item in odfItem.SubItems.Values)
            {
                switch (item.Key.ToLower())
                {

                    case "height": Height = System.Convert.ToInt32(item.Value); break;
                    case "length": Length = System.Convert.ToInt32(item.Value); break;
                    case "width": Width = System.Convert.ToInt32(item.Value); break;
                    case "rcrangeoverlap": RCRangeOverlap = System.Convert.ToInt32(item.Value); break;
                    // Each grids child adds at most one grid directly, plus any from its nested
                    // grids nodes, so two grids children on one plate give two grid entries when
                    // both carry data.
                    case "grids": CreateGrid(this, item); break;


                }
            }
        }



        /// <summary>
        /// Passing the plate explicitly lets the recursion below add nested grids to the same
        /// plate. The outer check is case-insensitive, but the child keys below are matched
        /// case-sensitively, so only the spellings listed are read.
        /// </summary>
        private void CreateGrid(CustomContainerDataPlate plate, OdfItem odfItem)
        {
            if (plate == null || odfItem == null || odfItem.Key.ToLower() != "grids")
                return;

            CustomContainerDataGrid gird = new CustomContainerDataGrid();

            // hasData starts true and is set false when a field is stored, and the grid is added
            // only if it ended false. A node whose only children are nested grids, or keys not
            // listed, therefore adds no grid itself, while its nested nodes still can.
            bool hasData = true;



            foreach (OdfItem item in odfItem.SubItems.Values)
            {
                switch (item.Key)
                {
                    // A nested grids node becomes a separate grid on the same plate; the grid
                    // being built here is unaffected and is still added if it has data of its own.
                    // Because that outer grid is added only after the loop, nested grids end up
                    // ahead of it in the list.
                    case "grids":
                    case "GRIDS":
                        CreateGrid(plate, item);
                        continue;

                    case "depth":
                    case "DEPTH":
                        hasData = false;
                        gird.Depth = System.Convert.ToInt32(item.Value);
                        break;

                    // Only the upper-case GRID_HEIGHT is read; "grid_height" in lower case is
                    // ignored.
                    case "GRID_HEIGHT":
                        hasData = false;
                        gird.Height = System.Convert.ToInt32(item.Value);
                        break;

                    // One number serves both axes: a diameter of 8 sets DiameterX and DiameterY to
                    // 8.
                    case "diameter":
                        hasData = false;
                        gird.DiameterX = System.Convert.ToInt32(item.Value);
                        gird.DiameterY = gird.DiameterX;
                        break;


                    // The upper-case form needs exactly two children, X first and Y second in the
                    // order SubItems.Values gives them; with another count nothing is stored and
                    // hasData is unchanged.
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
                    // Flags such as ISINDEXADDRESSED and issealed are stored as integers, and each
                    // is accepted only in the one spelling shown.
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




                    // origin and rc_origin both write Origin, so if both appear the later child
                    // wins.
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

                    // The pair fields below follow the same exactly-two-children rule as DIAMETER.
                    case "grid_distance":
                    case "GRID_DISTANCE":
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


                    // grid_start_idx and rc_start_idx both fill StartIndexX and StartIndexY, so
                    // the later one wins.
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

            // Example: a grids node with GRID_IDX 1 and a nested GRIDS node with GRID_IDX 2 leaves
            // the plate with grid 2 followed by grid 1, whatever the order of the children.
            if (!hasData)
                plate.Grids.Add(gird);

        }
    }
}
