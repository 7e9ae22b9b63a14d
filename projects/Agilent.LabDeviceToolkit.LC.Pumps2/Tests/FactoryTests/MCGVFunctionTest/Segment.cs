/*
 * Describes one step of the composition program: its start and end in the pump time table, when
 * its evaluation ends, the channel B, C and D percentages, and a chart color. The two Get methods
 * turn a segment into two time-table entries, one at its start time and one at its end time, both
 * with the same composition.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.FactoryTests.MCGVFunctionTest
{
    public class Segment
    {
        public SegmentId SegmentId { get; set; }
        public string Name => SegmentId.ToString();
        public string Description { get; set; }
        public SegmentType SegmentType { get; set; }
        public double TimeTableStart { get; set; }
        public double TimeTableEnd { get; set; }
        public double EvaluationEnd { get; set; }
        /// <summary>
        /// Channel A takes whatever B, C and D leave of 100, floored at 0: B=99, C=1, D=0 gives 0,
        /// and B=1 alone gives 99.
        /// </summary>
        public double CompositionA => (100 - (CompositionB + CompositionC + CompositionD)) < 0 ? 0 : (100 - (CompositionB + CompositionC + CompositionD));
        public double CompositionB { get; internal set; } = 0;
        public double CompositionC { get; internal set; } = 0;
        public double CompositionD { get; internal set; } = 0;
        public double TargetValue { get; set; } = 0;
        public Color Color { get; set; }

        public string Composition => $"{CompositionA},{CompositionB},{CompositionC},{CompositionD}";

        internal List<string> GetTimeTableCommands()
        {
            var commands = new List<string>();
            // The device command lists only B, C and D, leaving A to take the rest. Times use
            // invariant culture with two decimals.
            commands.Add($"AT:COMP {TimeTableStart.ToString("F2", CultureInfo.InvariantCulture)},{CompositionB},{CompositionC},{CompositionD}");
            commands.Add($"AT:COMP {TimeTableEnd.ToString("F2", CultureInfo.InvariantCulture)},{CompositionB},{CompositionC},{CompositionD}");
            return commands;
        }

        internal List<string> GetTimeTableUserFriendly()
        {
            var commands = new List<string>();
            commands.Add($"Composition Change: {TimeTableStart.ToString("F2", CultureInfo.InvariantCulture)}min: {CompositionA},{CompositionB},{CompositionC},{CompositionD}");
            commands.Add($"Composition Change: {TimeTableEnd.ToString("F2", CultureInfo.InvariantCulture)}min: {CompositionA},{CompositionB},{CompositionC},{CompositionD}");
            return commands;
        }
    }
}
