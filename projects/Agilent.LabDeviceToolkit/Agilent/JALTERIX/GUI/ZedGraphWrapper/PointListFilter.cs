/*
 * Presents a raw data source to ZedGraph as an IPointList that shows only the points inside the
 * current X window. When that window holds more raw points than wanted, it thins them to a fixed
 * count. SetBounds turns an X range into first and last raw indices and stores the wanted point
 * count. Count and the indexer then read these fields, and GetRawIndex maps each displayed index
 * to a raw index by picking the largest or smallest Y in a small window, so peaks survive
 * thinning. Derived classes must assign the source through mDataIF before any of this is used. The
 * GetCurrent and GetRaw helpers return the unthinned values of the window or of an X range.
 */
using System;
using System.Collections.Generic;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    public class PointListFilter : ZedGraph.IPointList, ICloneable
    {
        #region Fields

        private IPointListDataSource mDataIFValue = null;

        #endregion

        #region Properties

        /// <summary>
        /// Setting a source also caches whether it offers range min/max lookups, so GetRawIndex
        /// needs no type check on every call. Assigning null leaves the cached flag unchanged.
        /// </summary>
        protected IPointListDataSource mDataIF
        {
            get { return mDataIFValue; }
            set
            {
                mDataIFValue = value;
                if (value != null)
                    mImplementsIPointListDataSourceExt = value is IPointListDataSourceExt;
            }
        }

        /// <summary>
        /// All three stay -1 until SetBounds runs. While they are negative, Count reports every raw
        /// point and GetRawIndex returns indices unchanged.
        /// </summary>
        protected int mNumViewPts = -1; // Number of points that belong to current X scaling
        protected int mViewFirstIdx = -1; // Currently visible first point index
        protected int mViewLastIdx = -1; // Currently visible last point index
        /// <summary>
        /// X bounds as passed to SetBounds, before clamping; only the non-equidistant paths use
        /// them to filter by X.
        /// </summary>
        double mMinX, mMaxX;
        bool mImplementsIPointListDataSourceExt;

        /// <summary>
        /// When false, SetBounds shows every raw point without thinning, and the window is found by
        /// comparing X values instead of by index arithmetic.
        /// </summary>
        public bool IsEquidistantData = true;

        #endregion

        #region Services

        /// <summary>
        /// Constructor
        /// </summary>
        protected PointListFilter()
        {
            mDataIF = null;
        }

        private PointListFilter(IPointListDataSource dataIF)
        {
            mDataIF = dataIF;
        }

        /// <summary>
        /// The copy shares the source rather than copying its data, so both filters read the same
        /// raw points while keeping separate view settings.
        /// </summary>
        private PointListFilter(PointListFilter src) // Copy constructor
        {
            mDataIF = src.mDataIF;
            mNumViewPts = src.mNumViewPts;
            mViewFirstIdx = src.mViewFirstIdx;
            mViewLastIdx = src.mViewLastIdx;
            mMinX = src.mMinX;
            mMaxX = src.mMaxX;
            IsEquidistantData = src.IsEquidistantData;
        }

        #endregion

        #region ZedGraph.IPointList Members

        public int Count
        {
            get
            {
                // Count throws if no source has been assigned yet.
                if (mDataIF == null) throw new NullReferenceException("Missed to initialize mDataIF. Must be set before first access!");
                if (mNumViewPts == 0)
                    return 0;

                // Example: 10000 raw points, view indices 2000..5999 (4000 points) and 1000 wanted
                // points give 1000. With only 500 visible points the result would be 500.
                int rawViewPointCount = mDataIF.NumRawPoints;
                if (mViewFirstIdx >= 0 && mViewLastIdx >= 0)
                {
                    int visibleRawDataPts = mViewLastIdx - mViewFirstIdx + 1;
                    if (visibleRawDataPts < rawViewPointCount)
                        rawViewPointCount = visibleRawDataPts;
                    if (rawViewPointCount > mNumViewPts)
                        rawViewPointCount = mNumViewPts;
                }
                return rawViewPointCount;
            }
        }

        public ZedGraph.PointPair this[int index]
        {
            get
            {
                double x, y;
                int rawIdx = GetRawIndex(index);
                // A raw index outside the data yields a pair of double.MaxValue, the value
                // ZedGraph's PointPair uses to mark a point as missing.
                if (mDataIF.GetRawPointAt(rawIdx, out x, out y))
                    return new ZedGraph.PointPair(x, y);
                else
                    return new ZedGraph.PointPair(double.MaxValue, double.MaxValue);
            }
        }

        public int GetRawIndex(int index) // Convert index in Count world to raw data index
        {
            int rawIdx = index;
            // Thinning applies only once SetBounds has set a view with a positive point count;
            // otherwise the index passes through unchanged.
            if (mViewFirstIdx >= 0 && mViewLastIdx >= 0 && mNumViewPts > 0)
            {
                int count = mViewLastIdx - mViewFirstIdx + 1;
                if (count > mNumViewPts) // Skip raw data and use min/max calculation
                {
                    double x, y;
                    int extPos;
                    // The displayed index is scaled onto the visible raw range, and delta is the
                    // number of raw points per displayed point. Example: first index 2000, count
                    // 4000 and 1000 displayed points give delta 4; index 10 maps to raw 2040 and
                    // index 11 to raw 2044.
                    int pos = mViewFirstIdx + (int)((double)index * (double)count / (double)mNumViewPts);
                    int delta = count / mNumViewPts;
                    const int algoSwitch = 15;

                    if (index < 0)
                        return rawIdx; // Cannot convert, return unconverted index

                    // Even indices take the highest Y and odd indices the lowest, so alternating
                    // displayed points trace the upper and lower envelope of the raw signal. For
                    // even index 10 above, raw 2036..2044 is searched for its maximum.
                    if ((index & 1) == 0)
                    {
                        double ymax = double.MinValue;
                        int start = pos - delta;
                        int end = pos + delta;
                        if (mImplementsIPointListDataSourceExt && delta > algoSwitch)
                        {
                            if (((IPointListDataSourceExt)mDataIF).GetMaxY(start, end, out y, out extPos))
                            {
                                ymax = y;
                                pos = extPos;
                            }
                        }
                        else
                        {
                            // Positions outside the data are skipped because GetRawPointAt returns
                            // false for them; if none yields a point, pos stays at the scaled
                            // index. The strict comparison makes the earliest position win among
                            // equal Y values.
                            for (int ii = start; ii <= end; ++ii)
                            {
                                if (mDataIF.GetRawPointAt(ii, out x, out y))
                                {
                                    if (y > ymax)
                                    {
                                        pos = ii;
                                        ymax = y;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // For better performance of mDataIF range enumeration switch to IPointListDataSourceExt method if available
                        // Heuristics: only when delta is larger than algorithm switch value
                        double ymin = double.MaxValue;
                        // The minimum window starts at pos and spans 2 * delta + 1 points; for odd
                        // index 11 above, that is raw 2044..2052.
                        int start = pos;
                        int end = pos + 2 * delta;
                        if (mImplementsIPointListDataSourceExt && delta > algoSwitch)
                        {
                            if (((IPointListDataSourceExt)mDataIF).GetMinY(start, end, out y, out extPos))
                            {
                                ymin = y;
                                pos = extPos;
                            }
                        }
                        else
                        {
                            for (int ii = start; ii <= end; ++ii)
                            {
                                if (mDataIF.GetRawPointAt(ii, out x, out y))
                                {
                                    if (y < ymin)
                                    {
                                        pos = ii;
                                        ymin = y;
                                    }
                                }
                            }
                        }
                    }
                    rawIdx = pos;
                }
                else
                {
                    // Without thinning, the displayed index is only offset: index 5 with first
                    // view index 300 reads raw 305.
                    rawIdx += mViewFirstIdx;
                }
            }
            return rawIdx;
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Always creates a plain PointListFilter that shares the data source, even when called
            // on a derived instance.
            return new PointListFilter(this);
        }
        #endregion

        #region Public implementation
        //---------------------------------------------------------------

        /// <summary>
        /// Set bounds of view
        /// </summary>
        /// <param name="minX">Minimum X</param>
        /// <param name="maxX">Maximum X</param>
        /// <param name="maxPts">Maximum number of points that should be visible within bounds</param>
        public void SetBounds(double minX, double maxX, int maxPts)
        {
            mMinX = minX;
            mMaxX = maxX;
            // With fewer than two raw points, only the stored X bounds change, because a step
            // width needs two points.
            if (mDataIF.NumRawPoints > 1)
            {
                // Non-equidistant data is never thinned: the view covers all raw points, maxPts is
                // ignored and the wanted count equals the raw count.
                if (!IsEquidistantData)
                {
                    mViewFirstIdx = 0;
                    mViewLastIdx = mDataIF.NumRawPoints - 1;
                    mNumViewPts = mDataIF.NumRawPoints;
                    return;
                }
   
                mNumViewPts = maxPts;

                double xmin, xmax, y;
                mDataIF.GetRawPointAt(0, out xmin, out y);
                mDataIF.GetRawPointAt(mDataIF.NumRawPoints - 1, out xmax, out y);
                // The step width comes from the first and last X alone, so the index math below
                // matches the data only for evenly spaced, ascending X.
                double dx = (xmax - xmin) / (mDataIF.NumRawPoints - 1);

                if (minX < xmin) minX = xmin;
                if (maxX > xmax) maxX = xmax;
                // Example: X from 0 to 1000 over 1001 points gives dx 1. Then minX 200.5 and maxX
                // 300 give pos1 200 (truncated) and pos2 1000 - 700 = 300.
                int pos1 = (int)((minX - xmin) / dx);
                int pos2 = mDataIF.NumRawPoints - 1 - (int)((xmax - maxX) / dx);

                // pos1 is held to 0..count and pos2 to 0..count-1.
                pos1 = Math.Max(Math.Min(pos1, mDataIF.NumRawPoints), 0);
                pos2 = Math.Max(Math.Min(pos2, mDataIF.NumRawPoints - 1), 0);

                mViewFirstIdx = pos1;
                mViewLastIdx = pos2;
            }
        }

        /// <summary>
        /// Get earlier set Y values that belong to the current X axis scaling
        /// </summary>
        /// <returns>Array of Y values</returns>
        public double[] GetCurrentYVals()
        {
            // Equidistant data copies Y for each index from the first to the last view index into
            // an array of that length, without thinning.
            if (IsEquidistantData)
            {
                int ii = 0, pos = this.mViewFirstIdx;
                double[] ys = new double[mViewLastIdx - mViewFirstIdx + 1];
                double x;
                while (pos <= mViewLastIdx)
                    mDataIF.GetRawPointAt(pos++, out x, out ys[ii++]);

                return ys;
            }
            else
            {
                List<double> yVals = new List<double>();
                double xVal, yVal;
                int ii = 0;
                // Other data is scanned from index 0, and the scan stops at the first X above
                // mMaxX, which presumes ascending X. Values with X inside the bounds, inclusive,
                // are kept.
                while (mDataIF.GetRawPointAt(ii++, out xVal, out yVal))
                {
                    if (xVal <= mMaxX)
                    {
                        if (xVal >= mMinX)
                            yVals.Add(yVal); // keep the values within the visible window
                    }
                    else
                        return yVals.ToArray();
                }
                return yVals.ToArray();
            }
        }


        /// <summary>
        /// Get earlier set points that belong to the current X axis scaling
        /// </summary>
        /// <returns></returns>
        public List<ZedGraph.PointPair> GetCurrentVals()
        {
            List<ZedGraph.PointPair> result = new List<ZedGraph.PointPair>();

            if (IsEquidistantData)
            {
                double x, y;
                // A view of a single raw point (first equals last) returns an empty list. The
                // count is also cut so reading never passes the last raw point.
                if (mViewLastIdx > mViewFirstIdx)
                {
                    int ii = mViewLastIdx - mViewFirstIdx + 1;
                    if (mViewFirstIdx + ii > mDataIF.NumRawPoints)
                        ii = mDataIF.NumRawPoints - mViewFirstIdx;

                    for (int pos = mViewFirstIdx; pos < mViewFirstIdx + ii; ++pos)
                    {
                        mDataIF.GetRawPointAt(pos, out x, out y);
                        result.Add(new ZedGraph.PointPair(x, y));
                    }
                }

                return result;
            }
            else
            {
                return GetRawValRange(mMinX, mMaxX);
            }
        }

        /// <summary>
        /// Specialized method(do not mix with virtual interface of base class IPointListDataSource).
        /// Method returns raw data within a certain X value range.
        /// </summary>
        public List<ZedGraph.PointPair> GetRawValRange(double startXVal, double endXVal)
        {
            // Both ends are inclusive, and the scan ends at the first X beyond endXVal or at the
            // end of the data, so X must ascend for the result to be complete. Example: X values
            // 0, 1, 2, 3 with range 1..2 return the points at 1 and 2 and stop on reaching 3.
            List<ZedGraph.PointPair> result = new List<ZedGraph.PointPair>();

            double xVal, yVal;
            int ii = 0;
            while (mDataIF.GetRawPointAt(ii++, out xVal, out yVal))
            {
                if (xVal <= endXVal)
                {
                    if (xVal >= startXVal)
                        result.Add(new ZedGraph.PointPair(xVal, yVal)); // keep the points within the range
                }
                else
                {
                    return result;
                }
            }
            return result; 
        }

        public double GetRawMaxX()
        {
            double xVal = 0.0, dummy;

            // Returns the last point's X, which is the largest only for ascending data, or 0.0
            // when there is no data.
            if (mDataIF.NumRawPoints != 0)
                mDataIF.GetRawPointAt(mDataIF.NumRawPoints - 1, out xVal, out dummy);

            return xVal;
        }

        public double GetRawMinX()
        {
            double xVal = 0.0, dummy;

            // Returns the first point's X, or 0.0 when there is no data.
            if (mDataIF.NumRawPoints != 0)
                mDataIF.GetRawPointAt(0, out xVal, out dummy);

            return xVal;
        }

        //---------------------------------------------------------------
        #endregion
    }
}
