using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.Analysis
{
    /// <summary>
    /// Class for various statistical methods
    /// </summary>
    public static class Statistics
    {
        /// <summary>
        /// calculates the average of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double Average(double[] Values)
        {
            // An empty array divides 0.0 by 0 and yields NaN rather than throwing.
            return Sum(Values) / Values.Length;
        }

        /// <summary>
        /// calculates the average of an array of values
        /// </summary>
        /// <param name="Values">values</param>
        /// <returns></returns>
        public static double Average(List<double> Values)
        {
            return Average(Values.ToArray());
        }

        /// <summary>
        /// calculates the minimum of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double Minimum(double[] Values)
        {
            // An empty input throws here. The first element seeds the scan, so the loop's first
            // comparison is redundant but harmless.
            double minValues = Values[0];
            foreach (double value in Values)
            {
                if (value < minValues)
                {
                    minValues = value;
                }
            }
            return minValues;
        }

        /// <summary>
        /// calculates the minimum of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double Minimum(List<double> Values)
        {
            return Minimum(Values.ToArray());
        }

        /// <summary>
        /// calculates the maximum of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double Maximum(double[] Values)
        {
            // An empty input throws here, as in Minimum.
            double maxValue = Values[0];
            foreach (double value in Values)
            {
                if (value > maxValue)
                {
                    maxValue = value;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// calculates the maximum of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double Maximum(List<double> Values)
        {
            return Maximum(Values.ToArray());
        }

        /// <summary>
        /// calculates the variance of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double Variance(double[] Values)
        {
            double avg = Average(Values);
            double variance = 0.0;
            double difference;
            for (int i = 0; i < Values.Length; i++)
            {
                difference = Values[i] - avg;
                variance = variance + (difference * difference);
            }
            // Sample variance with the n-1 divisor. A single value gives 0/0, which is NaN. For
            // {1, 2, 3} the mean is 2 and the result is (1+0+1)/2 = 1.
            return variance / (Values.Length - 1);
        }

        /// <summary>
        /// calculates the variance of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double Variance(List<double> Values)
        {
            return Variance(Values.ToArray());
        }

        /// <summary>
        /// calculates the standard deviation of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double STDV(double[] Values)
        {
            return System.Math.Sqrt(Variance(Values));
        }

        /// <summary>
        /// calculates the standard deviation of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double STDV(List<double> Values)
        {
            return STDV(Values.ToArray());
        }

        /// <summary>
        /// calculates the relative standard deviation of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double RSTD(double[] Values)
        {
            // Result in percent. A zero mean yields infinity or NaN.
            return STDV(Values) * 100.0 / Average(Values);            
        }

        /// <summary>
        /// calculates the relative standard deviation of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double RSTD(List<double> Values)
        {
            return RSTD(Values.ToArray());
        }

        /// <summary>
        /// calculates the summation of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double Sum(double[] Values)
        {
            double temp = 0.0;

            foreach (double value in Values)
	        {
                temp += value;
	        }

            return temp;
        }

        /// <summary>
        /// calculates the summation of an array of values
        /// </summary>
        /// <param name="Values">array of values</param>
        /// <returns></returns>
        public static double Sum(List<double> Values)
        {
            return Sum(Values.ToArray());
        }

        /// <summary>
        /// calculates the sum of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Interval">sample interval in s</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(double[] Data, double Interval, bool Normalize)
        {
            return CalculateIntegral(Data, Interval, 0, Data.Length - 1, IntegrationType.Summ, Normalize);
        }

        /// <summary>
        /// calculates the sum of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Time">time scale in s</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(double[] Data, double[] Time, bool Normalize)
        {
            return CalculateIntegral(Data, Time, 0, Data.Length - 1, IntegrationType.Summ, Normalize);
        }

        /// <summary>
        /// calculates the sum of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Interval">sample interval in s</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(List<double> Data, double Interval, bool Normalize)
        {
            return CalculateIntegral(Data.ToArray(), Interval, 0, Data.Count - 1, IntegrationType.Summ, Normalize);
        }

        /// <summary>
        /// calculates the sum of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Time">time scale in s</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(List<double> Data, List<double> Time, bool Normalize)
        {
            return CalculateIntegral(Data.ToArray(), Time.ToArray(), 0, Data.Count - 1, IntegrationType.Summ, Normalize);
        }

        /// <summary>
        /// calculates the integral of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Interval">sample interval in s</param>
        /// <param name="Method">integration method to be used</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(double[] Data, double Interval, IntegrationType Method, bool Normalize)
        {
            return CalculateIntegral(Data, Interval, 0, Data.Length - 1, Method, Normalize);
        }

        /// <summary>
        /// calculates the integral of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Time">time scale in s</param>
        /// <param name="Method">integration method to be used</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(double[] Data, double[] Time, IntegrationType Method, bool Normalize)
        {
            return CalculateIntegral(Data, Time, 0, Data.Length - 1, Method, Normalize);
        }

        /// <summary>
        /// calculates the integral of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Interval">sample interval in s</param>
        /// <param name="Method">integration method to be used</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(List<double> Data, double Interval, IntegrationType Method, bool Normalize)
        {
            return CalculateIntegral(Data.ToArray(), Interval, 0, Data.Count - 1, Method, Normalize);
        }

        /// <summary>
        /// calculates the integral of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Time">time scale in s</param>
        /// <param name="Method">integration method to be used</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(List<double> Data, List<double> Time, IntegrationType Method, bool Normalize)
        {
            return CalculateIntegral(Data.ToArray(), Time.ToArray(), 0, Data.Count - 1, Method, Normalize);
        }

        /// <summary>
        /// calculates the integral of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Interval">sample interval in s</param>
        /// <param name="StartIndex">index number to be used for start of integrations, inclusive</param>
        /// <param name="StopIndex">index number to be used for end of integrations, inclusive</param>
        /// <param name="Method">integration method to be used</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(List<double> Data, double Interval, int StartIndex, int StopIndex, IntegrationType Method, bool Normalize)
        {
            return CalculateIntegral(Data.ToArray(), Interval, StartIndex, StopIndex, Method, Normalize);
        }

        /// <summary>
        /// calculates the integral of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Time">time scale in s</param>
        /// <param name="StartIndex">index number to be used for start of integrations, inclusive</param>
        /// <param name="StopIndex">index number to be used for end of integrations, inclusive</param>
        /// <param name="Method">integration method to be used</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(List<double> Data, List<double> Time, int StartIndex, int StopIndex, IntegrationType Method, bool Normalize)
        {
            return CalculateIntegral(Data.ToArray(), Time.ToArray(), StartIndex, StopIndex, Method, Normalize);
        }

        /// <summary>
        /// calculates the integral of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Time">time scale in s</param>
        /// <param name="StartIndex">index number to be used for start of integrations, inclusive</param>
        /// <param name="StopIndex">index number to be used for end of integrations, inclusive</param>
        /// <param name="Method">integration method to be used</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
        public static double CalculateIntegral(double[] Data, double[] Time, int StartIndex, int StopIndex, IntegrationType Method, bool Normalize)
        {
            List<double> interval = new List<double>();
            // Non-uniform time stamps are reduced to their mean step. For times {0, 1, 3} the
            // steps are 1 and 2, giving an interval of 1.5. Fewer than two time points leaves the
            // list empty and makes the interval NaN.
            for (int index = 0; index < Time.Length - 1; index++)
            {
                interval.Add(Time[index + 1] - Time[index]);
            }

            return CalculateIntegral(Data, Average(interval), StartIndex, StopIndex, Method, Normalize);
        }

        /// <summary>
        /// calculates the integral of an array
        /// </summary>
        /// <param name="Data">Complete array</param>
        /// <param name="Interval">sample interval in s</param>
        /// <param name="StartIndex">index number to be used for start of integrations, inclusive</param>
        /// <param name="StopIndex">index number to be used for end of integrations, inclusive</param>
        /// <param name="Method">integration method to be used</param>
        /// <param name="Normalize">truncates the out of range DC value</param>
        /// <returns></returns>
		public static double CalculateIntegral(double[] Data, double Interval, int StartIndex, int StopIndex, IntegrationType Method, bool Normalize)
        {
            double[] temp = new double[3];
            double integral = 0.0;

            switch (Method)
            {
                case IntegrationType.Bode:
                    // Fewer than four steps between the bounds skips the rule and returns 0, which
                    // can then be shifted by Normalize.
                    if ((StopIndex - StartIndex) >= 4)
                    {
                        for (int index = StartIndex + 1; index < StopIndex; index++)
                        {
                            // Weights 32/12/32/14 by the distance from StartIndex; the end samples
                            // get weight 7.
                            if ((index - StartIndex) % 4 == 0)
                            {
                                temp[2] += Data[index];
                            }
                            else
                            {
                                if ((index - StartIndex) % 2 == 0)
                                    temp[1] += Data[index];
                                else
                                    temp[0] += Data[index];
                            }
                        }
                        integral = ((7.0 * Data[StartIndex] + 32.0 * temp[0] + 12.0 * temp[1] + 14.0 * temp[2] + 7.0 * Data[StopIndex]) * 2.0 * Interval) / 45.0;
                    }
                    break;
                case IntegrationType.Simpson:
                    // With fewer than three steps the integral stays 0.
                    if ((StopIndex - StartIndex) >= 3)
                    {
                        for (int index = StartIndex + 1; index < StopIndex; index++)
                        {
                            // Weights 4/2 by the distance from StartIndex.
                            if ((index - StartIndex) % 2 == 0)
                            {
                                temp[0] += Data[index];
                            }
                            else
                            {
                                temp[1] += Data[index];
                            }
                        }
                        integral = (Data[StartIndex] + 2.0 * temp[0] + 4.0 * temp[1] + Data[StopIndex]) * Interval / 3.0;
                    }
                    break;
                case IntegrationType.Summ:
                    // The rectangle sum includes both end points, so n+1 samples are multiplied by
                    // one interval.
                    for (int index = StartIndex; index <= StopIndex; index++)
                    {
                        temp[0] += Data[index];
                    }
                    integral = temp[0] * Interval;
                    break;
                case IntegrationType.Trapez:
                    for (int index = StartIndex; index <= StopIndex; index++)
                    {
                        temp[0] += Data[index];
                    }
                    // Every sample is doubled in temp[0]; the end samples count half.
                    integral = Interval / 2.0 * (2 * temp[0] - Data[StartIndex] - Data[StopIndex]);
                    break;
            }

            if (Normalize)
            {
                // Duration spans the steps between the bounds. For 0..4 with an interval of 0.5,
                // it is 2.0.
                double duration = Interval * (StopIndex - StartIndex);
                // Subtracts the trapezoid of the straight line joining the end values, less its
                // rectangular base. The next line removes that base. Together they cancel a linear
                // baseline between the two end points.
                integral = integral - System.Math.Abs(Data[StartIndex] - Data[StopIndex]) * duration / 2.0;
                integral = integral - System.Math.Min(Data[StartIndex], Data[StopIndex]) * duration;
            }

            return integral;
        }
    }
}
