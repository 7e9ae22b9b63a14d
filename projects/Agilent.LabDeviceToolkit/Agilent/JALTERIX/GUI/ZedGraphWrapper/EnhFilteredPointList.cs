/*
 * Stores a curve's raw X and Y values in two parallel lists and serves them as the data source of
 * its own PointListFilter base. The constructors wire this up by setting mDataIF to this. Callers
 * append, trim, overwrite or replace raw values here, while ZedGraph reads the thinned view
 * through the base class's IPointList members. Add, TrimTo, Clear and SetRaw(pos) always change
 * both lists together.
 */
using System;
using System.Collections.Generic;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    public class EnhFilteredPointList : PointListFilter, IPointListDataSource
    {
        #region Fields

        private List<double> mX;
        private List<double> mY;
        #endregion

        #region Services

        /// <summary>
        /// Default constructor
        /// </summary>
        public EnhFilteredPointList()
        {
            mDataIF = this;
            mX = new List<double>();
            mY = new List<double>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="yValues">Array of data values</param>
        public EnhFilteredPointList(double[] yValues)
        {
            mDataIF = this;
            mX = new List<double>();
            mY = new List<double>();
            // Y values get X positions 0, 1, 2 and so on, which gives the evenly spaced X that
            // SetBounds' index arithmetic expects.
            double x = 0.0;
            foreach (double v in yValues)
            {
                Add(x, v);
                x += 1.0;
            }
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="rhs"></param>
        public EnhFilteredPointList(EnhFilteredPointList rhs)
        {
            // Only the raw values are copied. The base view fields start at their defaults, so the
            // copy shows all points until SetBounds is called.
            mDataIF = this;
            mX = new List<double>();
            mY = new List<double>();
            foreach (double x in rhs.mX)
                mX.Add(x);
            foreach (double y in rhs.mY)
                mY.Add(y);
        }

        #endregion

        #region IPointListDataSource Members

        // Required by base class

        public int NumRawPoints
        {
            get { return mX.Count; }
        }

        public bool GetRawPointAt(int pos, out double x, out double y)
        {
            // Out-of-range positions return false with zeros. The base class's min/max scans
            // depend on this when their search windows run past either end of the data.
            if (pos > -1 && pos < mX.Count && pos < mY.Count)
            {
                try
                {
                    x = mX[pos];
                    y = mY[pos];
                    return true;
                }
                catch (ArgumentOutOfRangeException)
                {
                }
            }
            x = 0.0;
            y = 0.0;
            return false;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The new modifier hides the base Clone, so only calls made through an
        /// EnhFilteredPointList reference reach this deep copy; a call through a PointListFilter
        /// reference runs the base Clone.
        /// </summary>
        public new object Clone()
        {
            return new EnhFilteredPointList(this);
        }

        #endregion

        #region Public implementation
        //---------------------------------------------------------------

        public void Add(double x, double y)
        {
            mX.Add(x);
            mY.Add(y);
        }

        /// <summary>
        /// Trim data buffer keeping only data of the last 'numElements'
        /// </summary>
        /// <param name="numElements">Count of data points to keep</param>
        public void TrimTo(int numElements)
        {
            // Drops the oldest points from the front. Example: with 100 points, numElements 30
            // removes the first 70; numElements of 100 or more removes nothing.
            int remove = mX.Count - numElements;
            if (remove > 0)
            {
                mX.RemoveRange(0, remove);
                mY.RemoveRange(0, remove);
            }
        }

        public void Clear()
        {
            mX.Clear();
            mY.Clear();
            // TrimExcess releases the lists' spare capacity after clearing.
            mX.TrimExcess();
            mY.TrimExcess();
        }

        public int GetRawCount()
        {
            return mX.Count;
        }

        public bool GetRaw(int pos, out double x, out double y)
        {
            if (pos >= 0 && pos < mX.Count)
            {
                x = mX[pos];
                y = mY[pos];
                return true;
            }
            x = 0.0;
            y = 0.0;
            return false;
        }

        public void GetRaw(out List<double> x, out List<double> y)
        {
            // Hands out the internal lists themselves, not copies, so changes made through them
            // alter this object's data directly.
            x = mX;
            y = mY;
        }

        public bool SetRaw(int pos, double x, double y)
        {
            // A position outside 0..count-1 changes nothing and returns false.
            if (pos >= 0 && pos < mX.Count)
            {
                mX[pos] = x;
                mY[pos] = y;
                return true;
            }
            return false;
        }

        public void SetRaw(List<double> x, List<double> y)
        {
            // The given lists are copied, so later changes to the caller's lists do not affect
            // this data.
            mX = new List<double>(x);
            mY = new List<double>(y);
        }

        //---------------------------------------------------------------
        #endregion
    }
}
