/*
 * Builds and keeps the four composition limits for one segment type: noise, wander and level error
 * as single values, and drift as a symmetric range. Create adds each limit to test.LIMITS and
 * keeps the object that Add returns. ResultValues.Create later checks segment statistics against
 * these objects. Limit names and localized labels carry a suffix that depends on the segment type.
 */
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.FactoryTests.MCGVFunctionTest
{
    internal class StepLimitSet
    {
        internal SegmentType Segment { get; private set; }
        internal LIMITRANGE CompositionDrift { get; set; }
        internal LIMITVALUE CompositionNoise { get; set; }
        internal LIMITVALUE CompositionWander { get; set; }
        internal LIMITVALUE LevelError { get; set; }

        /// <summary>
        /// Limit values by type are: noise 0.1 for 50/50 and 0.05 otherwise, wander 0.15 for 100%
        /// and 0.2 otherwise, level error 1.0 for 100% and 0.5 otherwise. Names join base and
        /// suffix without a space, so a 100% segment's level error is named "Level ErrorOne
        /// Channel".
        /// </summary>
        internal static StepLimitSet Create(TEST test, SegmentType segmentType, SegmentConfiguration.FlowConfigurations flowConfig)
        {
            var result = new StepLimitSet();
            result.Segment = segmentType;

            result.CompositionNoise = test.LIMITS.Add(new LIMITVALUE
            {
                NAME = ("CompositionNoise" + GetSuffix(segmentType)),
                NAME_LOCALIZED = string.Format(Strings.QuickMCGVTest_Limit_Composition_Noise, GetStringSuffix(segmentType)),
                DESCRIPTION_LOCALIZED = string.Format(Strings.QuickMCGVTest_LimitCompositionNoise_Description, GetStringSuffix(segmentType)),
                LIMITVAL = segmentType == SegmentType._50_50_Percent ? 0.1 : 0.05,
                LIMITUNIT = Units.Percent
            });

            // Drift runs from minus to plus the same value, for example -0.4 to 0.4 for a 50/50
            // segment.
            result.CompositionDrift = test.LIMITS.Add(new LIMITRANGE
            {
                NAME = ("CompositionDrift" + GetSuffix(segmentType)),
                NAME_LOCALIZED = string.Format(Strings.QuickMCGVTest_Limit_Composition_Drift, GetStringSuffix(segmentType)),
                DESCRIPTION_LOCALIZED = string.Format(Strings.QuickMCGVTest_LimitCompositionDrift_Description, GetStringSuffix(segmentType)),
                LOWERLIMIT = GetDriftLimit(segmentType, flowConfig) * -1,
                UPPERLIMIT = GetDriftLimit(segmentType, flowConfig),
                LIMITUNIT = Units.Percent
            });

            result.CompositionWander = test.LIMITS.Add(new LIMITVALUE
            {
                NAME = ("CompositionWandering" + GetSuffix(segmentType)),
                NAME_LOCALIZED = string.Format(Strings.QuickMCGVTest_Limit_Composition_Wandering, GetStringSuffix(segmentType)),
                DESCRIPTION_LOCALIZED = string.Format(Strings.QuickMCGVTest_LimitWandering_Description, GetStringSuffix(segmentType)),
                LIMITVAL = (segmentType == SegmentType._100_Percent) ? 0.15 : 0.2,
                LIMITUNIT = Units.Percent
            });

            result.LevelError = test.LIMITS.Add(new LIMITVALUE
            {
                NAME = ("Level Error" + GetSuffix(segmentType)),
                NAME_LOCALIZED = string.Format(Strings.QuickMCGVTest_Limit_Level_Error, GetStringSuffix(segmentType)),
                DESCRIPTION_LOCALIZED = string.Format(Strings.QuickMCGVTest_Limit_Level_Error_Description, GetStringSuffix(segmentType)),
                LIMITVAL = segmentType == SegmentType._100_Percent ? 1.0 : 0.5,
                LIMITUNIT = Units.Percent
            });

            return result;
        }

        /// <summary>
        /// Returns 0.5 for 100%, 0.4 for 50/50, and 0.3 for any other type, such as 25/25/25.
        /// </summary>
        private static double GetDriftLimit(SegmentType segmentType, SegmentConfiguration.FlowConfigurations flowConfig)
        {
            switch (segmentType)
            {
                case SegmentType._100_Percent: return 0.5;
                case SegmentType._50_50_Percent: return 0.4;
            }
            return 0.3;
        }

        /// <summary>
        /// Gives the invariant suffix for NAME; any type other than 100% and 50/50 counts as four
        /// channels.
        /// </summary>
        private static string GetSuffix(SegmentType segmentType)
        {
            switch (segmentType)
            {
                case SegmentType._100_Percent: return "One Channel";
                case SegmentType._50_50_Percent: return "Two Channels";
            }
            return "Four Channels";
        }

        /// <summary>
        /// Makes the same choice as GetSuffix, but uses localized strings for NAME_LOCALIZED and
        /// DESCRIPTION_LOCALIZED.
        /// </summary>
        private static string GetStringSuffix(SegmentType segmentType)
        {
            switch (segmentType)
            {
                case SegmentType._100_Percent: return Strings.QuickMCGVTest_SegmentSuffix_SingleChannel;
                case SegmentType._50_50_Percent: return Strings.QuickMCGVTest_SegmentSuffix_TwoChannels;
            }
            return Strings.QuickMCGVTest_SegmentSuffix_AllChannels;
        }
    }
}
