using System;
using System.Collections.Generic;

namespace Agilent.InstrDiag.Reporting
{
    internal class DataPoint
    {
        public Double X;
        public Double Y;

        public DataPoint(Double x, Double y)
        {
            X = x;
            Y = y;
        }
    }

    internal static class DataPointHandler
    {
        /// <summary>
        /// Removes redundant data from the list of points. Data is redundant
        /// if their Y-deviation from the last point in the new list is lower than
        /// the given tolerance.
        /// Example:  tolerance = 10 %
        /// No point will be removed below a deviation of 10% of their y-values. All 
        /// points will be in the list if the gradient of the corresponding graph is 
        /// higher than 10%.
        /// (y_old - y_new) / y_new &lt; 10%
        /// </summary>
        /// <param name="points"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static List<DataPoint> RemoveRedundantData(List<DataPoint> points, Double tolerance)
        {
            // Fewer than two points are returned unchanged, apart from being copied into a new
            // list.
            var newPoints = new List<DataPoint>();
            int pointCount = points.Count;
            for (int i = 0; i < pointCount; i++)
            {
                // The first and the last point are always added. The others depend on the tolerance.
                if (i > 0 && i < pointCount - 1)
                {
                    // Compares against the last kept point, not the previous input point, so slow
                    // drift is kept once it adds up past the tolerance.
                    if (Math.Abs(newPoints[newPoints.Count - 1].Y - points[i].Y) > Math.Abs(points[i].Y * tolerance))
                    {
                        // Adds the point just before the jump, if it is not already kept, so the
                        // step stays sharp instead of becoming a slope.
                        if (!(newPoints[newPoints.Count - 1].X == points[i - 1].X))
                        {
                            newPoints.Add(points[i - 1]);
                        }
                        newPoints.Add(points[i]);
                    }
                }
                else
                {
                    newPoints.Add(points[i]);
                }
            }
            return newPoints;
        }

        /// <summary>
        /// numberOfTicks 1 divides by zero. Example: range 29 and 56 ticks gives 29/55 ≈ 0.527,
        /// which is beautified to 0.5.
        /// </summary>
        public static Double CalculateTickInterval(Double range, Double numberOfTicks)
        {
            Double tickInterval = range / (numberOfTicks - 1);
            // Calculate beautiful tick intervals with a leading 1, 2 or 5.
            return Beautify(tickInterval);
        }

        /// <summary>
        /// Rounds the given number to 1, 2, 5, 10 or any another power of 10 multiplied by these numbers.
        /// Be aware that with a given range of 0 to 29 and 56 desired steps the method will return 
        /// a number of exactly 56 intervals with a step of 1. And with ranges of 0 to 30 and 56 desired
        /// steps a number of 30 tick intervals with a step of 2.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static Double Beautify(Double number)
        {
            // A zero input gives Log10(0) = -infinity and the result is NaN.
            int numberSign = Math.Sign(number);
            number = number * numberSign;
            Double exp = Math.Floor(Math.Log10(number));
            Double thisStep = Math.Pow(10, exp);
            // The leading digit is rounded half up. Example: 0.0034 gives step 0.001, digit 3,
            // result 0.005. A digit of 1 is kept as is.
            Double digit = (Int32)((number / thisStep) + 0.5);
            if (digit > 5)
            {
                digit = 10;
            }
            else if (digit > 2)
            {
                digit = 5;
            }
            else if (digit > 1)
            {
                digit = 2;
            }

            return digit * thisStep * numberSign;
        }

        /// <summary>
        /// Rounds the given number down to 5, 2, 1 or any another power of 10 multiplied by these numbers.
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public static Double BeautifyMinVal(Double number)
        {
            int numberSign = Math.Sign(number);
            number = number * numberSign;
            Double exp = Math.Floor(Math.Log10(number));
            Double thisStep = Math.Pow(10, exp);
            // Example: 7 gives 5 and 4 gives 2. A result of 10 is never possible.
            Double digit = (Int32)((number / thisStep) + 0.5);
            if (digit > 5)
            {
                digit = 5;
            }
            else if (digit > 2)
            {
                digit = 2;
            }
            else if (digit > 1)
            {
                digit = 1;
            }

            return digit * thisStep * numberSign;
        }

        /// <summary>
        /// A zero range yields a fixed 0.1 interval with axisMin equal to min. Otherwise axisMin is
        /// stepped down by whole intervals until it is no longer above min.
        /// </summary>
        public static void CalculateAxisMinValuelAndTickInterval(Double min, Double max, int numberOfTicks, out Double axisMin, out Double tickInterval)
        {
            Double absoluteRange = max - min;
            if (absoluteRange == 0)
            {
                tickInterval = 0.1;
                axisMin = min;
            }
            else
            {
                absoluteRange = Math.Sign(absoluteRange) * absoluteRange;
                tickInterval = CalculateTickInterval(absoluteRange, numberOfTicks);
                // Beautify minimum value
                Double exp = Math.Floor(Math.Log10(absoluteRange));
                Double fraction = min;
                // Beautifying very small values does not work very well.
                // Therefore multiply fraction by 10 once for each negative power of the range.
                for (Double i = exp; i < 0; i++)
                {
                    fraction *= 10;
                }
                Double integerPart = Math.Truncate(fraction);
                Double fractionalPart = fraction - integerPart;
                // A zero fractional part makes BeautifyMinVal return NaN, so axisMin becomes NaN
                // and the loop below ends at once.
                axisMin = BeautifyMinVal(fractionalPart) + integerPart;
                // Scale back by dividing through 10 the same number of times
                for (Double i = exp; i < 0; i++)
                {
                    axisMin /= 10;
                }
                if (tickInterval > 0)
                {
                    while (axisMin > min)
                    {
                        axisMin -= tickInterval;
                    }
                }

            }
        }
    }
}
