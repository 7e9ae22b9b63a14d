using System;
using System.Drawing;
using ZedGraph;

namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    // Diese Klasse ermöglicht die Darstellung einer z-Abhängigen Graustufen-Graf-Darstellung mit der Bibliothek ZedGraph
    // Der graustufig codierte wert wir mittels zweierstetigter pseudofarben-Skala dargestellt.

    public class D3DataItem : LineItem, ICloneable
    {
        private double minX;
        private double minY;
        private double minZ;
        private double maxX;
        private double maxY;
        private double maxZ;
        private double minDistX;
        private double minDistY;
        private double grayMax;
        private double grayMin;
        private bool autoRangeZ;
        private bool useLogColorScale;
        private double eps;
        private bool mMinMaxCalculated;

        // Copy constructor and ICloneable interface implementation
        public D3DataItem(D3DataItem rhs)
            : base(rhs)
        {
            minX = rhs.minX;
            minY = rhs.minY;
            minZ = rhs.minZ;
            maxX = rhs.maxX;
            maxY = rhs.maxY;
            maxZ = rhs.maxZ;
            minDistX = rhs.minDistX;
            minDistY = rhs.minDistY;
            grayMax = rhs.grayMax;
            grayMin = rhs.grayMin;
            autoRangeZ = rhs.autoRangeZ;
            useLogColorScale = rhs.useLogColorScale;
            eps = rhs.eps;
            mMinMaxCalculated = rhs.mMinMaxCalculated;
        }

        object ICloneable.Clone()
        {
            return new D3DataItem(this);
        }

        // Constructor, allowing to set the label
        // and the epsilon-tolerance for detecting minimum distances of the data-points.
        // these settings may be changed afterwards with appropriate member functions
        public D3DataItem(string label, double epsilon) : base(label)
        {
            // eps is the tolerance below which two coordinates count as equal when finding point
            // spacing.
            eps = epsilon;
            autoRangeZ = true;
            // New items start with an automatic, logarithmic z-scale.
            useLogColorScale = true;
        }

        public void Add3DPoint(double x, double y, double z)
        {
            PointPair pp = new PointPair(x, y, z);
            // This is a hack (overriding the member function would be better,
            // but this leads to recursions)
            this.Add3DPoint(pp);
        }
        
        
        public void Add3DPoint(PointPair pointPair)
        { 
            //Call this to recalc min and max values later
            mMinMaxCalculated = false;
            // Clearing the flag first means the next Draw or ScaleAxes recalculates ranges
            // including this point.
            base.AddPoint(pointPair);
        }

        public bool IsEmpty()
        {
            if (_points.Count > 0)
                return false;
            else
                return true;
        }

        public override void Draw(Graphics g, GraphPane pane, int pos, float scaleFactor)
        {
            // If there are no points, do nothing
            if (Points.Count == 0)
                return;

            Axis xAxis = this.GetXAxis(pane);
            Axis yAxis = this.GetYAxis(pane);

            //Make sure current range and delta values are calced
            CalcMinMaxDistOfPointList();

            // Cell size in pixels is the smallest data spacing transformed to screen; Abs covers
            // axes whose screen direction is reversed.
            float dx = Math.Abs((xAxis.Scale.Transform(0) - xAxis.Scale.Transform(minDistX)));
            float dy = Math.Abs((yAxis.Scale.Transform(0) - yAxis.Scale.Transform(minDistY)));

            // Draw each point at the proper location
            for (int i = 0; i < this.Points.Count; i++)
            {
                PointPair pt = this.Points[i];

                // Transform the screen coordinates
                float tempX = xAxis.Scale.Transform(pt.X - minDistX / 2);
                // Points sit at the cell centre, so the rectangle starts half a cell left and,
                // since screen y grows downward, half a cell above.
                float tempY = yAxis.Scale.Transform(pt.Y + minDistY / 2);

                // Create a brush using the pseudocolour
                using (SolidBrush myBrush = new SolidBrush(PseudoColor(pt.Z)))
                {
                    // Fill a rectangle with the brush
                    g.FillRectangle(myBrush, tempX, tempY, dx, dy);
                }

            }
        }
        public override void DrawLegendKey(Graphics g, GraphPane pane, RectangleF rect, float scaleFactor)
        {
            // Drawing the legend key hides the whole pane legend instead of drawing a symbol.
            pane.Legend.IsVisible = false;
        }

        public override bool GetCoords(GraphPane pane, System.Int32 i, out System.String coords)
        {
            return (base.GetCoords(pane, i, out coords));
        }
        
        // Private member functions and attributes

        private void CalcMinMaxDistOfPointList()
        {
            // Calc only if needed (see Add3DPoint())
            if (!mMinMaxCalculated)
            {
                // set default values to extreme opposites
                minX = double.MaxValue;
                minY = double.MaxValue;
                minZ = double.MaxValue;
                maxX = double.MinValue;
                maxY = double.MinValue;
                maxZ = double.MinValue;
                minDistX = double.MaxValue;
                minDistY = double.MaxValue;

                // return default values for empty point arrays
                if (Points == null)
                {
                    // Fallback ranges used when the point list is null, giving unit cells and a 0
                    // to 1 range.
                    minX = 0;
                    minY = 0;
                    minZ = 0;
                    maxX = 1;
                    maxY = 1;
                    maxZ = 1;
                    minDistX = 1;
                    minDistY = 1;
                    return;
                }

                // search for real values
                for (int i = 0; i < Points.Count; i++)
                {
                    PointPair tempPointPairI = Points[i];

                    minX = Math.Min(minX, tempPointPairI.X);
                    minY = Math.Min(minY, tempPointPairI.Y);
                    minZ = Math.Min(minZ, tempPointPairI.Z);

                    maxX = Math.Max(maxX, tempPointPairI.X);
                    maxY = Math.Max(maxY, tempPointPairI.Y);
                    maxZ = Math.Max(maxZ, tempPointPairI.Z);

                    // Pairwise comparison makes this O(n²) in the number of points; it runs only
                    // when the cached values are stale.
                    for (int j = i + 1; j < Points.Count; j++)
                    {
                        PointPair tempPointPairJ = Points[j];

                        // check guarantees that wrong data are detected, e.g., points on top of another
                        if (Math.Abs(tempPointPairI.X - tempPointPairJ.X) > eps)
                        {
                            minDistX = Math.Min(minDistX, Math.Abs(tempPointPairI.X - tempPointPairJ.X));
                        }
                        if (Math.Abs(tempPointPairI.Y - tempPointPairJ.Y) > eps)
                        {
                            minDistY = Math.Min(minDistY, Math.Abs(tempPointPairI.Y - tempPointPairJ.Y));
                        }
                    }
                }

                // if only one value is present, the difference will be the maximal possible value
                if (minDistX == double.MaxValue)
                {
                    // With a single distinct x value there is no spacing, so a cell width of one
                    // data unit is used instead.
                    minDistX = 1;
                }

                if (minDistY == double.MaxValue)
                {
                    minDistY = 1;
                }
                
                // calc the range of Z values (intensities)
                if (autoRangeZ)
                    SetRangeZ();

                mMinMaxCalculated = true;
            }//if(!mMinMaxCalculated)
        }

        // pseudo-colour scale using two color-sines
        private Color PseudoColor(double gray)
        {
            double q;
            double ph;
            byte r, g, b;

            // A z-range reaching zero or below has no log scale, so it is coloured linearly.
            if (useLogColorScale && grayMin > 0.0)
            {
                // Log scale needs grayMax above grayMin; gray<=0 yields NaN or -Infinity, and NaN
                // fails both range checks below and falls through to the sine colour.
                q = Math.Log(gray / grayMin) / Math.Log(grayMax / grayMin);
            }
            else
            {
                // With grayMin equal to grayMax the division gives NaN or ±Infinity; e.g. min 0,
                // max 10, gray 2.5 gives q=0.25.
                q = ((gray - grayMin) / (grayMax - grayMin));
            }

            // Values below the z-range are drawn dark grey, values above it light grey, so
            // out-of-range data stays visible but distinct from the scale.
            if (q < 0.0)
                return Color.FromArgb(255, 100, 100, 100);

            if (q > 1.0)
                return Color.FromArgb(255, 230, 230, 230);

            // q in [0,1] maps to phase 0.5..5.5 radians, so the colour sweeps about 5/(2π) of a
            // full sine cycle; q=0 gives roughly r=66, g=15, b=188 and q=1 gives roughly r=216,
            // g=38, b=38.
            ph = (q * 5.0) + 0.5;

            r = ((byte)(127.5 * (1 - Math.Sin(ph))));
            g = ((byte)(127.5 * (1 - Math.Cos(ph))));
            b = ((byte)(127.5 * (1 + Math.Sin(ph))));

            return Color.FromArgb(r, g, b);
        }

        public void ScaleAxes(LanviMexControl agc)
        {
            CalcMinMaxDistOfPointList();

            // Axis limits extend half a cell beyond the outermost points so edge rectangles are
            // fully shown; e.g. x from 0 to 10 with spacing 2 gives axis -1 to 11.
            agc.GraphPane.XAxis.Scale.Max = maxX + minDistX / 2;
            agc.GraphPane.XAxis.Scale.Min = minX - minDistX / 2;

            agc.GraphPane.YAxis.Scale.Max = maxY + minDistY / 2;
            agc.GraphPane.YAxis.Scale.Min = minY - minDistY / 2;

            //according to the zedgraph code, firstly every axis is scaled internally and secondly Invalidate 
            //will cause the redraw
        
            agc.AxisChange();
        
       		agc.Invalidate();
            agc.Refresh();
        }

        //Set the z-range automatically to exploit the data range.
        public void SetRangeZ()
        {
            autoRangeZ = true;
            // Uses the cached maxZ and minZ, which are only current after
            // CalcMinMaxDistOfPointList has run.
            grayMax = maxZ;
            grayMin = minZ;
        }
        //Set the z-range manually
        public void SetRangeZ(double min, double max)
        {
            autoRangeZ = false;
            grayMax = max;
            grayMin = min;
        }
        //Set linear or logrithmic z-scale. With log-scale low values are better distinguishable.
        public void SetLogScaleZ(bool TrueFalse)
        {
            useLogColorScale = TrueFalse;
            // Forces a recalculation so that in auto mode the z-range is refreshed before the next
            // draw.
            mMinMaxCalculated = false;
        }
        public double GetRangeZmin()
        {
            return grayMin;
        }
        public double GetRangeZmax()
        {
            return grayMax;
        }
    }
}
