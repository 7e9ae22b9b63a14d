using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    class DataPoint
    {
        public double X;
        public double Y;

        public DataPoint(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }
    }

    static class DataPointHandler
    {
        /// <summary>
        /// Keeps the first and last points always. A middle point is kept only when its Y differs
        /// from the last kept Y by more than tolerance times its own Y.
        /// </summary>
        public static List<DataPoint>  RemoveRedundantData(List<DataPoint> points, double tolerance)
        {
             // This method will remove redundant data points. This will reduce of data point without altering dramatically the plot. 

            List<DataPoint> results = new List<DataPoint>();
            
            int count = points.Count;
            for( int n = 0 ; n < count ; n++ )
            {
                if(n > 0 && n < (count-1))
                {
                    // The relative test uses the current point's Y, so with a Y of zero any change
                    // from the last kept point counts.
                    if( Math.Abs( results[results.Count - 1].Y - points[n].Y ) > Math.Abs( points[n].Y*tolerance ) )
                    {
                        // The point just before a jump is kept too, so a flat run ends where the
                        // step begins rather than sloping into it.
                        if (results[results.Count - 1].X != points[n - 1].X)
                            results.Add(points[n - 1]);
                        results.Add(points[n]);
                    }
                }
                else
                {
                    results.Add(points[n]);
                }    

            }
            return results;
        }

        public static double CalculateTickInterval(double range, double numberOfTicks)
        {
             // Ticks count both ends, so ticks minus one gaps share the range. Example: range 10
             // over 6 ticks gives 2.
             double tickInterval = range / (numberOfTicks - 1);

            return Beautify(tickInterval);

        }
        
        /// <summary>
        /// Rounds a magnitude up to 1, 2, 5 or 10 times a power of ten, keeping the sign. Example:
        /// 3.7 gives mantissa 4, which becomes 5. Zero makes Log10 return negative infinity.
        /// </summary>
        public static double Beautify(double number)
        {
            int sign;
            sign = Math.Sign(number);
            number = sign * number;
            double exponent = Math.Floor(Math.Log10(number));
            double mantissa = (int)(number / Math.Pow(10, exponent) + 0.5);

            if (mantissa > 5)
                mantissa = 10;
            else if (mantissa > 2)
                mantissa = 5;
            else if (mantissa > 1)
                mantissa = 2;

            return mantissa * Math.Pow(10, exponent) * sign;
        }

        /// <summary>
        /// Like Beautify but steps down to 1, 2 or 5, so the axis start does not move above the
        /// data.
        /// </summary>
        public static double BeautifyMinVal(double number)
        {
            int sign;
            sign = Math.Sign(number);
            number = sign * number;
            double exponent = Math.Floor(Math.Log10(number));
            double mantissa = (int)(number / Math.Pow(10, exponent) + 0.5);

            if (mantissa > 5)
                mantissa = 5;
            else if (mantissa > 2)
                mantissa = 2;
            else if (mantissa > 1)
                mantissa = 1;

            return mantissa * Math.Pow(10, exponent) * sign;
        }
        
        public static void CalculateAxisMinValuelAndTickInterval(double min, double max,  int numberOfTicks, out double axisMin, out double tickInterval)
        {
             // This method will calculate the first tick mark and interval base on the min and max values.

            double range= max - min;

            // A flat series would give a zero range and a Log10 of negative infinity, so a fixed
            // interval is used.
            if (range == 0)
            {
                tickInterval = 0.1;
                axisMin = min;
                return;
            }
            
            range = Math.Sign(range) * range;    // make sure the range is a positive number.

            tickInterval = CalculateTickInterval( range , numberOfTicks);

            // Calculate a nice min position for the tick marks
            double exponent = Math.Floor(Math.Log10(range));        // exponent used for the axisMin 

            // For ranges below 1 the minimum is scaled up by one power of ten per negative
            // exponent step, so only the fraction below the range's magnitude is rounded, then
            // scaled back afterwards.
            double i = min;
            for (double n = exponent; n < 0; n++)
                i *= 10;
                                 
            double it = Math.Truncate(i);
            double minDec = i - it; // get only the value after decimal point.
            
            axisMin = BeautifyMinVal(minDec) + it;

            for (double n = exponent; n < 0; n++)
                axisMin = axisMin / 10;

            // The following is added in order to avoid having axisMin greater than min and not be able to plot 
            if (tickInterval > 0)
            {
                // Rounding can leave the start above the data minimum; stepping down by whole
                // intervals keeps the minimum on the plot.
                while (axisMin > min)
                {
                    axisMin -= tickInterval;
                }

            }

        }
    }
}
