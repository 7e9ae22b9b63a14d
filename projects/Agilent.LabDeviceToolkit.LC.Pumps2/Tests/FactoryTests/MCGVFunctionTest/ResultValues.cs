/*
 * Publishes pump test results as named values on a TESTRESULT: flow and evaluation window
 * metadata, countdown timers, and per-segment absorbance and composition statistics. Each value
 * goes through NAMEDVALUES.Replace under a fixed name. Numbers are written twice, once in
 * invariant culture with fixed decimals and once in the current culture for display. Create also
 * attaches the matching limit to each value and sets its valid state. It writes the absorbance
 * verdict back onto each SegmentResult, so callers should read AbsorbanceValid only after Create
 * has run.
 */
using Agilent.LabDeviceToolkit.LC.LocalizedStrings;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Tests.FactoryTests.MCGVFunctionTest
{
    internal class ResultValues
    {
        /// <summary>
        /// Flow and window size are written with two decimals, so a flow of 1.5 ml/min becomes
        /// "1.50".
        /// </summary>
        internal static void ShowMetaInfo(TESTRESULT testResult, double evaluationWindowSize, double flow)
        {
            testResult.NAMEDVALUES.Replace("MeasurementFlow", Strings.ResultValues_ShowMetaInfo_Measurement_flow, flow.ToString("F2", CultureInfo.InvariantCulture), flow.ToString("F2"), "ml/min", Units.Milliliter_per_Minute, default(NAMEDVALUES.NAMEDVALUE_VALIDSTATE), DISPLAYLEVEL.Standard, true, 0);
            NAMEDVALUE evalWindow = testResult.NAMEDVALUES.Replace("Evaluation Windows Size", "Evaluation Windows Size", evaluationWindowSize.ToString("F2", CultureInfo.InvariantCulture), evaluationWindowSize.ToString("F2"), "min", Units.Minutes, default(NAMEDVALUES.NAMEDVALUE_VALIDSTATE), DISPLAYLEVEL.Standard, true, 0);
            // Only the window size entry gets a minimum visibility level of 40; the flow entry
            // keeps the 0 passed to Replace.
            evalWindow.MIN_VISIBILITY_LEVEL = 40;
        }

        /// <summary>
        /// The four Remaining* helpers differ only in the fixed name and label they hand to
        /// ShowTimeSpanResult, and show defaults to true.
        /// </summary>
        internal static void ShowRemainingPurgeTime(TESTRESULT testResult, TimeSpan time, bool show = true)
        {
            ShowTimeSpanResult(testResult, "PurgeTimeRemaining", "Remaining purge time", time, show);
        }

        internal static void ShowRemainingFlushTime(TESTRESULT testResult, TimeSpan time, bool show = true)
        {
            ShowTimeSpanResult(testResult, "FlushTimeRemaining", "Remaining flush time", time, show);
        }

        internal static void ShowRemainingLampOnTime(TESTRESULT testResult, TimeSpan time, bool show = true)
        {
            ShowTimeSpanResult(testResult, "lampOnWaitTimeRemaining", Strings.LampWaitTimeRemaining, time, show);
        }

        internal static void ShowRemainingAnalysisTime(TESTRESULT testResult, TimeSpan time, bool show = true)
        {
            ShowTimeSpanResult(testResult, "RunTimeRemaining", "Remaining analysis run time", time, show);
        }

        /// <summary>
        /// The mm\:ss format prints only the minutes and seconds parts of the TimeSpan, so hours
        /// are dropped: 1 h 5 min 30 s is shown as "05:30" while the unit stays minutes.
        /// </summary>
        public static void ShowTimeSpanResult(TESTRESULT testResult, string name, string nameLocalized, TimeSpan time, bool show, int minVisibility = 0)
        {
            testResult.NAMEDVALUES.Replace(new NAMEDVALUE
            {
                NAME = name,
                NAME_LOCALIZED = nameLocalized,
                NAMEDVALUE_VALUE = time.ToString(@"mm\:ss"),
                NAMEDVALUE_UNIT = Units.Minutes,
                SHOWTOUSER = show,
                MIN_VISIBILITY_LEVEL = minVisibility,
            });
        }
        /// <summary>
        /// Walks the segments in list order, and an empty list adds nothing. Besides adding values
        /// to testResult, it sets AbsorbanceValid on each SegmentResult passed in.
        /// </summary>
        internal static void Create(TESTRESULT testResult, List<SegmentResult> results, Limits limits)
        {
            foreach (var segmentResult in results)
            {
                NAMEDVALUE absorbance = testResult.NAMEDVALUES.Replace(segmentResult.Name + " Mean", segmentResult.Name + " " + Strings.RV_Mean, segmentResult.Mean.ToString("F3", CultureInfo.InvariantCulture), segmentResult.Mean.ToString("F3"), "mAU", Units.mAU, default(NAMEDVALUES.NAMEDVALUE_VALIDSTATE), DISPLAYLEVEL.Standard, true, 0);
                // For single-channel segments the limit depends on the sign of the mean. A mean of
                // -0.2 takes MeanLowAbsorbance and fails when that limit's CompareTo is positive.
                // A mean of 0 or above takes MeanHighAbsorbance and fails when CompareTo is
                // negative. A NaN mean is not below 0, so it takes the high branch and is marked
                // invalid by the NaN check.
                if (segmentResult.Configuration.SegmentType == SegmentType._100_Percent)
                {

                    if (segmentResult.Mean < 0)
                    {
                        absorbance.Replace_Limit(limits.MeanLowAbsorbance);
                        segmentResult.AbsorbanceValid = !(
                            double.IsNaN(segmentResult.Mean) ||
                            (limits.MeanLowAbsorbance.CompareTo(segmentResult.Mean) > 0));
                    }
                    else
                    {
                        absorbance.Replace_Limit(limits.MeanHighAbsorbance);
                        segmentResult.AbsorbanceValid = !(
                            double.IsNaN(segmentResult.Mean) ||
                            (limits.MeanHighAbsorbance.CompareTo(segmentResult.Mean) < 0));
                    }
                }
                else
                {
                    // Other segment types use MeanBaseAbsorbance and count as valid only when
                    // CompareTo returns exactly 0.
                    absorbance.Replace_Limit(limits.MeanBaseAbsorbance);
                    segmentResult.AbsorbanceValid = !(
                            double.IsNaN(segmentResult.Mean) ||
                            (limits.MeanBaseAbsorbance.CompareTo(segmentResult.Mean) != 0));
                }

                // For these four statistics, the flag in the slot where the other calls pass true
                // is the negation of IsNaN, so a NaN statistic is stored with that flag off.
                NAMEDVALUE compositionError = testResult.NAMEDVALUES.Replace(segmentResult.Name + " Composition Error", segmentResult.Name + " " + Strings.QuickMVGV_RV_evel_Error, segmentResult.LevelErrorPercent.ToString("F3", CultureInfo.InvariantCulture), segmentResult.LevelErrorPercent.ToString("F3"), "%", Units.Percent, default(NAMEDVALUES.NAMEDVALUE_VALIDSTATE), DISPLAYLEVEL.Standard, !double.IsNaN(segmentResult.LevelErrorPercent), 0);
                NAMEDVALUE compositionDrift = testResult.NAMEDVALUES.Replace(segmentResult.Name + " Composition Drift", segmentResult.Name + " " + Strings.QuickMCGV_RV_Composition_Drift, segmentResult.CompositionDrift.ToString("F3", CultureInfo.InvariantCulture), segmentResult.CompositionDrift.ToString("F3"), "%", Units.Percent, default(NAMEDVALUES.NAMEDVALUE_VALIDSTATE), DISPLAYLEVEL.Standard, !double.IsNaN(segmentResult.CompositionDrift), 0);
                NAMEDVALUE compositionNoise = testResult.NAMEDVALUES.Replace(segmentResult.Name + " Composition Noise", segmentResult.Name + " " + Strings.QuickMVGV_RV_CompositionNoise, segmentResult.CompositionNoise.ToString("F3", CultureInfo.InvariantCulture), segmentResult.CompositionNoise.ToString("F3"), "%", Units.Percent, default(NAMEDVALUES.NAMEDVALUE_VALIDSTATE), DISPLAYLEVEL.Standard, !double.IsNaN(segmentResult.CompositionNoise), 0);
                NAMEDVALUE compositionWander = testResult.NAMEDVALUES.Replace(segmentResult.Name + " Composition Wander", segmentResult.Name + " " + Strings.QuickMVGV_RV_Composition_Wander, segmentResult.CompositionWander.ToString("F3", CultureInfo.InvariantCulture), segmentResult.CompositionWander.ToString("F3"), "%", Units.Percent, default(NAMEDVALUES.NAMEDVALUE_VALIDSTATE), DISPLAYLEVEL.Standard, !double.IsNaN(segmentResult.CompositionWander), 0);

                // Limits for the statistics are looked up by segment type, so segments of the same
                // type share one limit set.
                StepLimitSet segmentLimits = limits.GetSegmentLimits(segmentResult.Configuration.SegmentType);

                compositionError.Replace_Limit(segmentLimits.LevelError);
                // A NaN statistic is always Invalid. Otherwise level error, noise and wander are
                // Valid when their single-value limit's CompareTo returns zero or less, while
                // drift, checked against a range limit, is Valid only when CompareTo returns
                // exactly 0.
                compositionError.ValidState = double.IsNaN(segmentResult.LevelErrorPercent) ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid : segmentLimits.LevelError.CompareTo(segmentResult.LevelErrorPercent) <= 0 ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;

                compositionDrift.Replace_Limit(segmentLimits.CompositionDrift);
                compositionDrift.ValidState = double.IsNaN(segmentResult.CompositionDrift) ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid : segmentLimits.CompositionDrift.CompareTo(segmentResult.CompositionDrift) == 0 ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;

                compositionNoise.Replace_Limit(segmentLimits.CompositionNoise);
                compositionNoise.ValidState = double.IsNaN(segmentResult.CompositionNoise) ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid : segmentLimits.CompositionNoise.CompareTo(segmentResult.CompositionNoise) <= 0 ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;

                compositionWander.Replace_Limit(segmentLimits.CompositionWander);
                compositionWander.ValidState = double.IsNaN(segmentResult.CompositionWander) ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid : segmentLimits.CompositionWander.CompareTo(segmentResult.CompositionWander) <= 0 ? NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Valid : NAMEDVALUES.NAMEDVALUE_VALIDSTATE.Invalid;

            }
        }
    }
}
