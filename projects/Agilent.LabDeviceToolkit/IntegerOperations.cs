using System;
using System.Linq;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// A collection of operations for integers.
    /// </summary>
    public static class IntegerOperations
    {
        /// <summary>
        /// Parse the <paramref name="number"/> to int, return <paramref name="defaultValue"/> if fail to parse.
        /// </summary>
        /// <param name="number">A string to be parsed as a interger.</param>
        /// <param name="defaultValue">The integer to be returned if the input fail to be parsed.</param>
        /// <returns>Integer value of the input.</returns>
        public static int Parse(string number, int defaultValue)
        {
            int value = 0;
            // TryParse fails on null, empty, non-numeric text and values outside the Int32 range,
            // so all of these yield defaultValue.
            if (int.TryParse(number, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Parse the <paramref name="number"/> to int, return <paramref name="defaultValue"/> if fail to parse.
        /// The value will be truncated if it is out of the bounds.
        /// </summary>
        /// <param name="number">A string to be parsed as a interger.</param>
        /// <param name="defaultValue">The integer to be returned if the input fail to be parsed.</param>
        /// <param name="lowerBound">Lower bound of the input.</param>
        /// <param name="upperBound">Upper bound of the input.</param>
        /// <returns>Integer value of the input.</returns>
        public static int Parse(string number, int defaultValue, int lowerBound, int upperBound)
        {
            int value = 0;
            if (int.TryParse(number, out value))
            {
                // Clamps rather than rejects, e.g. "150" with bounds 0..100 gives 100 and "-5"
                // gives 0. A failed parse returns defaultValue without clamping it, so the default
                // may lie outside the bounds.
                return Math.Max(lowerBound, Math.Min(value, upperBound));
            }
            return defaultValue;
        }
    }
}
