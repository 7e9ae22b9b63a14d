/*
 * Defines the pass/fail limits for a test. The constructor builds one StepLimitSet for each of
 * three segment types and registers three absorbance limits in the test's LIMITS collection. It
 * keeps the result of each registration as a property. Callers then read the absorbance limits
 * directly and get per-segment limits through GetSegmentLimits.
 */
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.FactoryTests.MCGVFunctionTest
{
    internal class Limits
    {
        /// <summary>
        /// Holds exactly the three segment types filled in by the constructor, so lookups for any
        /// other SegmentType fail.
        /// </summary>
        private Dictionary<SegmentType, StepLimitSet> StepLimits { get; set; }

        internal LIMITRANGE MeanBaseAbsorbance { get; set; }

        internal LIMITVALUE MeanHighAbsorbance { get; set; }

        internal LIMITVALUE MeanLowAbsorbance { get; set; }

        public Limits(TEST test, SegmentConfiguration.FlowConfigurations flowConfig)
        {
            // Each entry is built by StepLimitSet.Create from the same test and flow
            // configuration, differing only in the segment type.
            StepLimits = new Dictionary<SegmentType, StepLimitSet> {
                { SegmentType._100_Percent, StepLimitSet.Create(test, SegmentType._100_Percent, flowConfig)},
                { SegmentType._50_50_Percent, StepLimitSet.Create(test, SegmentType._50_50_Percent, flowConfig)},
                { SegmentType._25_25_25_Percent, StepLimitSet.Create(test, SegmentType._25_25_25_Percent, flowConfig)},
            };

            // The property keeps whatever test.LIMITS.Add returns; the allowed range is -3 to 3
            // mAU.
            MeanBaseAbsorbance = test.LIMITS.Add(new LIMITRANGE()
            {
                NAME = "Mean Base Absorbance",
                NAME_LOCALIZED = Strings.QuickMCGVTest_Limit_MeanBaseAbsorbance,
                DESCRIPTION_LOCALIZED = Strings.QuickMCGVTest_Limit_MeanBaseAbsorbance_Description,
                LOWERLIMIT = -3,
                UPPERLIMIT = 3,
                LIMITUNIT = Units.mAU
            });

            // Single-value limit of 100 mAU.
            MeanHighAbsorbance = test.LIMITS.Add(new LIMITVALUE()
            {
                NAME = "Mean High Absorbance",
                NAME_LOCALIZED = Strings.QuickMCGVTest_Limit_MeanHighAbsorbance,
                DESCRIPTION_LOCALIZED = Strings.QuickMCGVTest_Limit_MeanHighAbsorbance_Description,
                LIMITVAL = 100,
                LIMITUNIT = Units.mAU
            });

            // Single-value limit of -100 mAU.
            MeanLowAbsorbance = test.LIMITS.Add(new LIMITVALUE()
            {
                NAME = "Mean Low Absorbance",
                NAME_LOCALIZED = Strings.QuickMCGVTest_Limit_MeanLowAbsorbance,
                DESCRIPTION_LOCALIZED = Strings.QuickMCGVTest_Limit_MeanLowAbsorbance_Description,
                LIMITVAL = -100,
                LIMITUNIT = Units.mAU
            });
        }

        /// <summary>
        /// Returns a limitset for the given SegmentType
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public StepLimitSet GetSegmentLimits(SegmentType type)
        {
            // The Dictionary indexer throws KeyNotFoundException for a type that the constructor
            // did not add.
            return StepLimits[type];
        }
    }
}
