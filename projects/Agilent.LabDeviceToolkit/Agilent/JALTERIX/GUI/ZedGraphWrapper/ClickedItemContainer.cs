/*
 * Tracks up to two points a user picked on ZedGraph curves and draws a diamond marker for each on
 * the owning graph pane. ClickedCurveItem captures a curve, a point index and that point's
 * coordinates. It reads them either from the curve's raw data source or from the points the curve
 * currently exposes. ClickedItemContainer keeps the picks in click order and drops the oldest when
 * a third arrives. It adds or removes the matching marker curves in the graph's CurveList so the
 * pick list and the pane stay in step. MoveMarker steps the latest pick along its curve, either
 * restarting the selection or replacing the second pick.
 */
using System;
using System.Collections.Generic;
using ZedGraph;
using System.Drawing;

using System.Windows.Forms;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    /// <summary>
    /// One picked point. Its coordinates are read once at construction, so later changes to the
    /// curve's data are not reflected in PointX and PointY.
    /// </summary>
    internal class ClickedCurveItem : IClickedCurveItem
    {
        //##################################################################################
        // Attributes
        //##################################################################################

        public LineItem Marker { get; set; }
        public CurveItem Curve { get; set; }
        /// <summary>
        /// Index is a raw data index when RawDataContext is true; otherwise it indexes Curve.Points
        /// as the curve currently exposes them.
        /// </summary>
        public int Index { get; private set; }
        public double PointX { get; private set; }
        public double PointY { get; private set; }
        public bool RawDataContext { get; private set; }

        //##################################################################################
        // Services
        //##################################################################################

        public ClickedCurveItem(CurveItem curve, int index, bool rawDataContext)
        {
            Curve = curve;
            Index = index;
            RawDataContext = rawDataContext;
            Marker = null;
            // In the raw context Curve.Points must implement IPointListDataSource, or the cast
            // throws InvalidCastException. If GetRawPointAt reports the index as out of range,
            // PointX and PointY keep their default of 0.
            if (RawDataContext)
            {
                double x = 0.0, y = 0.0;
                if (((IPointListDataSource)Curve.Points).GetRawPointAt(Index, out x, out y))
                {
                    PointX = x;
                    PointY = y;
                }
            }
            else
            {
                PointX = Curve.Points[Index].X;
                PointY = Curve.Points[Index].Y;
            }
        }

        //##################################################################################
        // Public methods
        //##################################################################################

        public bool IsMovePossible(int move)
        {
            // True when Index + move stays within 0..count-1, where count is the raw point count
            // or the curve's NPts depending on the context. Example: Index 4, NPts 5 and move +1
            // give 5, which fails.
            if (RawDataContext)
                return (Index + move < ((IPointListDataSource)Curve.Points).NumRawPoints && Index + move >= 0);

            return (Index + move < Curve.NPts && Index + move >= 0);
        }
    }

    //======================================================================================
    /// <summary>
    /// Container for <see cref="ClickedCurveItem"/>s
    /// </summary>
    internal class ClickedItemContainer
    {
        //##################################################################################
        // Attributes
        //##################################################################################

        private List<ClickedCurveItem> mClickedCurveItems = new List<ClickedCurveItem>();
        /// <summary>
        /// Graph whose pane holds the markers; every marker is added to and removed from its
        /// CurveList.
        /// </summary>
        private LanviMexControl signalGraph;

        public ClickedCurveItem LastClickedItem
        {
            get
            {
                // The most recently added pick is the list's last element; null when nothing is
                // selected.
                if (mClickedCurveItems.Count > 0)
                    return mClickedCurveItems[mClickedCurveItems.Count - 1];
                else
                    return null;
            }
        }

        /// <summary>
        /// List of the markers, that are used to mark the points
        /// </summary>
        public List<CurveItem> VisibleMarkers
        {
            get 
            {
                // Builds a fresh list of each pick's marker curve in click order.
                List<CurveItem> markers = new List<CurveItem>();
                foreach (ClickedCurveItem item in mClickedCurveItems)
                    markers.Add(item.Marker);
                return markers;
            }
        }

        public List<IClickedCurveItem> ClickedCurveItems
        {
            get
            {
                // Returns a new list, so callers cannot change the internal list, though the pick
                // objects themselves are shared.
                List<IClickedCurveItem> items = new List<IClickedCurveItem>();
                foreach (IClickedCurveItem item in mClickedCurveItems)
                   items.Add(item);
                return items;
            }
        }

        //##################################################################################
        // Services
        //##################################################################################
        
        public ClickedItemContainer(LanviMexControl graph)
        {
            signalGraph = graph;
            mClickedCurveItems = new List<ClickedCurveItem>();
        }

        //##################################################################################
        // Methods
        //##################################################################################


        internal void AddClickedPoint(ClickedCurveItem clickedCurveItem, bool replaceSecond = false)
        {
            // With replaceSecond set and two picks present, the latest pick and its marker are
            // dropped first. The new point then takes its place instead of pushing out the first
            // pick.
            if ((mClickedCurveItems.Count == 2) & replaceSecond)
                RemoveItem(LastClickedItem);

            mClickedCurveItems.Add(clickedCurveItem);

            // Keeps at most two picks. After clicks A, B and C the list is briefly [A, B, C]; A
            // and its marker are then removed, leaving [B, C].
            if (mClickedCurveItems.Count > 2)
                RemoveItem(mClickedCurveItems[0]);

            // A new pick that becomes the second one gets a red marker and a lone pick gets a
            // black one. Markers already drawn keep their color, so in [B, C] above B stays red.
            if (mClickedCurveItems.Count == 2)
                AddMarker(clickedCurveItem, Color.Red);
            else
                AddMarker(clickedCurveItem, Color.Black);
        }

        /// <summary>
        /// Markers are taken off the pane before the list is cleared; once cleared, the container
        /// no longer holds them and they would stay on the graph.
        /// </summary>
        internal void ClearSelection()
        {
            foreach (var item in mClickedCurveItems)
                RemoveMarker(item);

            mClickedCurveItems.Clear();
        }

        private void RemoveItem(ClickedCurveItem clickedCurveItem)
        {
            RemoveMarker(clickedCurveItem);
            mClickedCurveItems.Remove(clickedCurveItem);
        }

        private void AddMarker(ClickedCurveItem item, Color color)
        {

            // When the marker color equals the curve's own color, black becomes red and red
            // becomes green, so the marker differs from its curve.
            if (color == item.Curve.Color)
            {
                if (color == Color.Black)
                {
                    color = Color.Red;
                }
                else
                {
                    color = Color.Green;
                }
            }


            // The marker is a one-point LineItem at the pick's coordinates. A hidden label keeps
            // it out of the legend, and IsSelectable false keeps it from being picked itself.
            item.Marker = new LineItem("CrossHair", new[] { item.PointX }, new[] { item.PointY }, color, SymbolType.Diamond);
            item.Marker.Symbol.Size = 10;
            item.Marker.Symbol.Fill = new Fill(color);
            item.Marker.Label.IsVisible = false;
            item.Marker.IsSelectable = false;
            signalGraph.GraphPane.CurveList.Add(item.Marker);
            // The large negative offset shifts the marker toward index 0, placing it at the start
            // of CurveList.
            signalGraph.GraphPane.CurveList.Move(signalGraph.GraphPane.CurveList.IndexOf(item.Marker), -999);
            
            // Set Y-Axis to associated curve
            item.Marker.YAxisIndex = item.Curve.YAxisIndex;
            // AxisChange recalculates the pane's scales now that the marker curve is part of
            // CurveList and bound to its curve's Y axis.
            signalGraph.AxisChange();
        }

        private void RemoveMarker(ClickedCurveItem clickedCurveItem)
        {
            // Only the curve is taken off the pane; the item's Marker reference is left set.
            signalGraph.GraphPane.CurveList.Remove(clickedCurveItem.Marker);
        }

        internal bool MoveMarker(int item, int direction)
        {
            // The latest pick is captured before ClearSelection may empty the list, so its curve
            // and index are still available to build the moved point.
            ClickedCurveItem lastClickedItem = LastClickedItem;
            if (lastClickedItem == null || direction == 0 || !lastClickedItem.IsMovePossible(direction))
                return false;

            // An item value of 0 restarts the selection, so the moved point becomes a lone black
            // pick. Any other value keeps the first pick and replaces or adds the second, giving
            // it a red marker.
            if (item == 0)
                ClearSelection();

            // Example: a last pick at index 7 with direction -1 gives a new pick at index 6 on the
            // same curve, in the same data context.
            ClickedCurveItem newItem = new ClickedCurveItem(lastClickedItem.Curve, lastClickedItem.Index + direction, lastClickedItem.RawDataContext);
            AddClickedPoint(newItem, true);
            return true;
        }

        internal bool IsCurveAMarker(CurveItem curve)
        {
            // Matches against the Marker held by each current pick, so only markers of picks still
            // in the list are found.
            return mClickedCurveItems.Find(tmp => tmp.Marker == curve) != null;
        }
    }
}
