using System;

using ZedGraph;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper {
    /// <summary>
    /// Contains informations about a <see cref="ZedGraph.CurveItem"/> and the
    /// underlying data which resides outside of ZedGraph.
    /// </summary>
    public interface IClickedCurveItem
    {
        /// <summary>
        /// Gets the reference to a curve inside a <see cref="ZedGraph.PointPairList"/>.
        /// Make sure you read the <see cref="Index"/> property for further details.
        /// </summary>
        CurveItem Curve { 
            // Curve and Index belong together. A caller should check Index before treating Curve's
            // points as indexable data.
            get; 
        }

		/// <summary>
		/// Gets the index for the <see cref="PointPair"/> inside a <see cref="ZedGraph.PointPairList"/>.
        /// If this property has a negative value, it means that <see cref="Curve"/> is
        /// not a real (x,y) point but a marker possibly showing information about
        /// a real point in the PointPairList.
		/// </summary>
        int Index { 
            // A negative Index is a marker, not a position, so it must never be used to index the
            // PointPairList.
            get; 
        }

        /// <summary>
        /// Gets the calculated x value within the diagram. Note that the value
        /// represents the nearest x value within the curve, which is not
        /// necessarily the x value where the user actually clicked on the curve.
        /// </summary>
        double PointX { 
            // PointX is snapped to a curve point, so it can differ from the mouse position. Code
            // that needs the exact click must compute it on its own.
            get; 
        }

        /// <summary>
        /// Gets the calculated y value within the diagram. Note that the value
        /// represents the nearest y value within the curve, which is not
        /// necessarily the y value where the user actually clicked on the curve. 
        /// </summary>
        double PointY {
            // PointY is snapped in the same way, so comparing it with a raw y value can disagree
            // on reduced curves.
            get; 
        }


        /// <summary>
        /// Gets wether the current item is picked inside raw x values or not. F.e.
        /// setting a raw, but different, timestamp at an abnormality is not allowed
        /// and will be rejected. This situation can only happen if you are working
        /// inside optimized curves aka reduced points.
        /// </summary>
        bool RawDataContext {
            // When this is false, PointX and PointY come from reduced points. Callers must not
            // write them back as raw timestamps.
            get;
        }


        /// <summary>
        /// Returns true if move is possible to the next/prev point.
        /// </summary>
        bool IsMovePossible(int move);
    }
}
