/*
 * Maps LC module type names to four flag groups (attributes, EMF counter kinds, report details and
 * device series) and answers queries on them. A private switch over ModuleTypes holds every
 * definition. A private string overload resolves a name to the enum value by comparing member
 * names, then calls that switch. The per-type public queries all go through the string overload
 * and read one group: they return it, test it for overlap with a mask, turn it into text, or, in
 * GetCounterIDs, expand counter flags into comma-separated counter IDs gated by installed options.
 * GetSupportedModuleTypes walks enum values directly and filters on flag text, while
 * GetTypeFromSNPrefix maps a serial-number prefix to a name that callers can feed back into the
 * string queries.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Every member is static and the class has no fields. No state is shared between calls, so the
    /// methods can be called in any order and from any caller without setup.
    /// </summary>
    class LC1100ModuleDefinitions
    {
        /// <summary>
        /// Central table of per-type definitions. All four outputs are cleared first, so a type
        /// with no case here (the default branch) yields zero in every group, and the string-based
        /// callers treat that as unknown. Several case labels share one entry when the types have
        /// identical definitions.
        /// </summary>
        private static void GetLC1100ModuleDefinitions(ModuleTypes moduleType, ref LCAttributes lcAttributes, ref LCEMFCounters lcEMFCounters, ref LCReportDetails lcDetails,
            ref DeviceSeries deviceSeries)
        {
            // The outputs are ref parameters and may carry the caller's old values, so they must
            // be cleared before the switch. Otherwise an unlisted type would return stale flags.
            lcAttributes = 0;
            lcEMFCounters = 0;
            lcDetails = 0;
            deviceSeries = 0;

            // A group left unassigned in a case stays zero. For example, G1103A has no EMF
            // counters and no report details, so GetCounterIDs returns an empty string for it.
            switch (moduleType)
            {
                // Other modules

                case ModuleTypes.G1103A:
                case ModuleTypes.G1103B:
                    // G1103A and G1103B carry TargetOther, so GetSupportedModuleTypes leaves them
                    // out of unfiltered, series and class lists. Only a target filter such as
                    // "Other" returns them. With no counter bits, GetCounterIDs gives an empty
                    // string for both.
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.OtherSeries;
                    break;

                // 1100/1200 modules

                case ModuleTypes.G1156A:
                case ModuleTypes.G1157A:
                case ModuleTypes.G1158A:
                case ModuleTypes.G1158B:
                case ModuleTypes.G1159A:
                case ModuleTypes.G1160A:
                case ModuleTypes.G1161A:
                case ModuleTypes.G1162A:
                case ModuleTypes.G1163A:
                case ModuleTypes.G1163B:
                    // All ten valve types in this group get the same three groups and no report
                    // details. GetReportDetails returns 0 and GetCounterIDs returns "VLVS" for any
                    // of them, whatever options are passed. A target filter of "Leo" matches
                    // TargetLeoSlave as well as TargetLeonardo, while "Leonardo" matches only the
                    // latter.
                    lcAttributes = LCAttributes.ClassValve | LCAttributes.TargetLeoSlave;
                    lcEMFCounters = LCEMFCounters.Valve;
                    deviceSeries = DeviceSeries.Series1100|DeviceSeries.Series1200;
                    break;

                // 1260/1290Infinity modules

                case ModuleTypes.G1170A:
                    // Unlike the valve group above, this entry also sets LCReportDetails.Valve, so
                    // HasReportDetail("G1170A", LCReportDetails.Valve) is true. Its only series is
                    // Series1260, so a series filter of "1200" does not list it.
                    lcAttributes = LCAttributes.ClassValve | LCAttributes.TargetNucSlave;
                    lcEMFCounters = LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.Valve;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1300A:
                case ModuleTypes.G1300B: // LCMS dummy module.
                    // Only attributes and series are set. GetSupportedModuleDetails for G1300A
                    // therefore returns two lines, Attributes and Series, and GetCounterIDs
                    // returns an empty string. TargetFusion is not one of the targets the default
                    // listing hides.
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetFusion;
                    deviceSeries = DeviceSeries.Series1290;
                    break;
                            
                // Class 1100/1200 modules without common/shared 1290Infinity modules
                case ModuleTypes.G1310A:
                    // G1310A and G1310B below have the same attributes, counters and details and
                    // differ only in series. HasDeviceSeries with Series1260 is false here and
                    // true for G1310B. Their counter flags expand in GetCounterIDs to "LITR" and
                    // "CHWC,IVC,OVC", joined in the ascending order of the two flag values.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA;
                    lcDetails = LCReportDetails.AIV;
                    deviceSeries = DeviceSeries.Series1100|DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1310B:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA;
                    lcDetails = LCReportDetails.AIV;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1311A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    // Adding PumpMCGV to the G1310A set contributes "GCKA,GCKB,GCKC,GCKD", so
                    // G1311A yields three ID groups. None of these counters is option-gated, so
                    // moduleOptions has no effect on its result.
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpMCGV;
                    lcDetails = LCReportDetails.AIV;
                    deviceSeries = DeviceSeries.Series1100|DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1311B:
                case ModuleTypes.G1311C:
                    // G1311B and G1311C share one entry that matches G1311A except for Series1260.
                    // Every query in this class returns the same result for the two names.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpMCGV;
                    lcDetails = LCReportDetails.AIV;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1312A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    // The PumpSSV bit makes the counter list option-dependent.
                    // GetCounterIDs("G1312A", "SSV") includes "SSVA,SSVB", while
                    // GetCounterIDs("G1312A", "") leaves them out and returns only the IDs for the
                    // two liquimeter and two Leo counters.
                    lcEMFCounters = LCEMFCounters.PumpLiquimeterA | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpLiquimeterB |
                        LCEMFCounters.PumpLeoB | LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.AIV2;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1312B:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.PumpLiquimeterA | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpLiquimeterB |
                        LCEMFCounters.PumpLeoB | LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.AIV2;
                    // This matches G1312A except for the series pair. HasDeviceSeries("G1312B",
                    // DeviceSeries.Series1100) is false because neither Series1200 nor Series1260
                    // overlaps that mask.
                    deviceSeries = DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1312C:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.PumpLiquimeterA | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpLiquimeterB |
                        LCEMFCounters.PumpLeoB | LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.AIV2;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1313A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    // Sampler and SamplerNeedle expand to "SCNT,VCNT,PVOL" and "NCNT", so the
                    // result for G1313A holds four IDs. G1329A, G1329B, G1367A to G1367D, G1377A
                    // and G1389A set the same pair and give the same counter string.
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1100;
                    break;

                case ModuleTypes.G1314A:
                case ModuleTypes.G1314B:
                case ModuleTypes.G1314C:
                    // These three types set no report details, so GetSupportedModuleDetails
                    // returns three lines for them, with no ReportDetails line. DataOldVWDSpectrum
                    // is a data bit inside LCAttributes, so GetAttributes returns it together with
                    // the class and target bits.
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetLeonardo | LCAttributes.DataOldVWDSpectrum;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200;

                    break;

                case ModuleTypes.G1314D:
                    // G1314D, G1314E and G1314F share attributes, counters and details and differ
                    // only in series. Moving to TargetNucleus also brings the CellInfo and lamp
                    // details that G1314A to G1314C lack.
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1314E:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    // This is the only G1314 entry with Series1290, so a series filter of "1290"
                    // lists G1314E but none of the other G1314 types.
                    deviceSeries = DeviceSeries.Series1200 | DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G1314F:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1315A:
                case ModuleTypes.G1315B:
                    // Both lamp counters are set, giving "D_TI,D_SW" and "V_TI,V_SW" in
                    // GetCounterIDs. G1365A and G1365B carry the same attributes and counters, but
                    // only this entry also sets report details.
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetLeonardo | LCAttributes.DataOldDADSpectrum;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorVisLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1100|DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1315C:
                case ModuleTypes.G1315D:
                    // Moving to TargetNucleus drops DataOldDADSpectrum from the attributes.
                    // HasAttribute(type, LCAttributes.DataOldDADSpectrum) is therefore true for
                    // G1315A and false for G1315C.
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorVisLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1316A:
                    // G1316A and G1316B below differ only in series. G1316C additionally sets
                    // LCReportDetails.Valve and is the only one of the three that a "1290" series
                    // filter lists. All three produce "VLVS" from the Valve counter.
                    lcAttributes = LCAttributes.ClassCompartment | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.ColumnLeft | LCReportDetails.ColumnRight;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1316B:
                    lcAttributes = LCAttributes.ClassCompartment | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.ColumnLeft | LCReportDetails.ColumnRight;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1316C:
                    lcAttributes = LCAttributes.ClassCompartment | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.ColumnLeft | LCReportDetails.ColumnRight | LCReportDetails.Valve;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G1321A:
                    // The three G1321 entries share attributes, counters and details, and G1321B
                    // and G1321C are fully identical. The flash-lamp counter expands to the single
                    // ID "FLLT". A class filter matched as a substring of the attribute text can
                    // also hit DataSmoothAndSpline, because it sits in the same flag text as the
                    // class and target names.
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetLeonardo | LCAttributes.DataOldFLDSpectrum |
                        LCAttributes.DataSmoothAndSpline;
                    lcEMFCounters = LCEMFCounters.DetectorFlashLamp;
                    lcDetails = LCReportDetails.CellType;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1321B:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetLeonardo | LCAttributes.DataOldFLDSpectrum |
                        LCAttributes.DataSmoothAndSpline;
                    lcEMFCounters = LCEMFCounters.DetectorFlashLamp;
                    lcDetails = LCReportDetails.CellType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1321C:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetLeonardo | LCAttributes.DataOldFLDSpectrum |
                        LCAttributes.DataSmoothAndSpline;
                    lcEMFCounters = LCEMFCounters.DetectorFlashLamp;
                    lcDetails = LCReportDetails.CellType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1322A:
                    // This degasser has TargetOther, so a class filter of "Degasser" does not list
                    // it, because the class branch of GetSupportedModuleTypes also excludes
                    // TargetOther. The same holds for G1379A and G1379B. A target filter of
                    // "Other" is the way to list them.
                    lcAttributes = LCAttributes.ClassDegasser | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.Series1100|DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1323A:
                case ModuleTypes.G1323B:
                    // LocalUI with TargetOther. As with the degassers, the "LocalUI" class filter
                    // skips these, and G3101A and G7180A too. That leaves G4208A as the LocalUI
                    // entry in this switch that the class branch does not exclude.
                    lcAttributes = LCAttributes.ClassLocalUI | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.Series1100;
                    break;

                case ModuleTypes.G1329A:
                    // G1313A, G1329A and G1329B carry the same attributes, counters and details,
                    // and only the series bits separate them. G1329B is the one of the three that
                    // a "1260" filter lists.
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1100;
                    break;

                case ModuleTypes.G1329B:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1330A:
                    // Misc with TargetOther. G1330A and G1330B differ only in series, and neither
                    // has counters or details, so both give an empty counter string.
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.Series1100;
                    break;

                case ModuleTypes.G1330B:
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G1361A:
                    // Only PumpLiter is set, so GetCounterIDs returns just "LITR" and
                    // GetSupportedModuleDetails has no ReportDetails line.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.PumpLiter;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;
                    
                case ModuleTypes.G1362A:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetLeonardo;
                    // DetectorLastPurge expands to "CORF". G7162A and G7162B carry the same
                    // counter and give the same string.
                    lcEMFCounters = LCEMFCounters.DetectorLastPurge;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                // 1100/1200/1260 modules and upward compatible to 1290Infinity (share the Leonardo FW)
                case ModuleTypes.G1364A:
                    // Of the Leonardo fraction collectors, only G1364C and G5664A set
                    // SamplerNeedle. G1364A, G1364B and G1364D have no counters and return an
                    // empty counter string. Every fraction-collector entry in this group sets
                    // TrayType as its only report detail.
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetLeonardo;
                    lcDetails = LCReportDetails.TrayType;
                    deviceSeries = DeviceSeries.Series1100;
                    break;

                case ModuleTypes.G1364B:
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetLeonardo;
                    lcDetails = LCReportDetails.TrayType;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1364C:
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1364D:
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetLeonardo;
                    lcDetails = LCReportDetails.TrayType;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1364E:
                    // G1364E and G1364F use TargetFusion and Series1260. They, and G5664B further
                    // down, return the same result from every per-type query here.
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetFusion;
                    lcDetails = LCReportDetails.TrayType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1364F:
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetFusion;
                    lcDetails = LCReportDetails.TrayType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1365A:
                case ModuleTypes.G1365B:
                    // These have the same attributes and counters as G1315A and G1315B but no
                    // report details, so GetReportDetails returns 0 for both and HasReportDetail
                    // is false for any mask.
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetLeonardo | LCAttributes.DataOldDADSpectrum;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorVisLamp;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200;
                    break;
                    
               case ModuleTypes.G1365C:
                case ModuleTypes.G1365D:
                    // Identical in all four groups to G1315C and G1315D, so the two pairs cannot
                    // be told apart by any query in this class.
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorVisLamp;
                    lcDetails =  LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1367A:
                case ModuleTypes.G1367B:
                case ModuleTypes.G1367C:
                    // WPSSyringe is added to TrayType and MeteringParam. G1367D below differs only
                    // by having Series1200 alone, so a "1100" series filter lists G1367A to G1367C
                    // but not G1367D.
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam | LCReportDetails.WPSSyringe;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1367D:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam | LCReportDetails.WPSSyringe;
                    deviceSeries = DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1367E:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    // SamplerWithBlindPos replaces the Sampler and SamplerNeedle pair, so the IDs
                    // are "PCNT,SCNT,BCNT,VCNT". SCNT and VCNT still appear, but PVOL and NCNT do
                    // not. G4226A uses the same counter.
                    lcEMFCounters = LCEMFCounters.SamplerWithBlindPos;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam | LCReportDetails.WPSSyringe;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1369A:
                case ModuleTypes.G1369B:
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetNucleus;
                    // The NotAvailable flag keeps these types out of GetSupportedModuleTypes,
                    // whatever filter is used, even though they still carry real series bits.
                    deviceSeries = DeviceSeries.NotAvailable| DeviceSeries.Series1100 | DeviceSeries.Series1200;
                    break;

                case ModuleTypes.G1369C:
                    // Unlike G1369A and G1369B, no NotAvailable bit is set, so G1369C passes the
                    // availability check in GetSupportedModuleTypes and is listed by a "1260"
                    // series filter.
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetNucleus;
                    deviceSeries = DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1376A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    // Same counters and details as G1312A, with series bits that span 1100, 1200
                    // and 1260. With moduleOptions "SSV", its counter string gains "SSVA,SSVB".
                    lcEMFCounters = LCEMFCounters.PumpLiquimeterA | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpLiquimeterB |
                        LCEMFCounters.PumpLeoB | LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.AIV2;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1377A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam | LCReportDetails.WPSSyringe;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1379A:
                    lcAttributes = LCAttributes.ClassDegasser | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.Series1100;
                    break;
                case ModuleTypes.G1379B:
                    lcAttributes = LCAttributes.ClassDegasser | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1389A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G1390A:
                    // G1390A uses TargetLeoSlave and G1390B uses TargetNucSlave. A target filter
                    // of "Slave" matches both, and also the ten valve types near the top of the
                    // switch. It does not match TargetERISLave, because the comparison is
                    // case-sensitive.
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetLeoSlave;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;
                case ModuleTypes.G1390B:
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetNucSlave;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                // 2200 modules
                case ModuleTypes.G2226A:
                    // Identical in all four groups to G1376A, so an SSV option changes both
                    // counter strings in the same way.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.PumpLiquimeterA | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpLiquimeterB |
                        LCEMFCounters.PumpLeoB | LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.AIV2;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;
                // 2900 modules
                case ModuleTypes.G2254A:
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetLeoSlave;
                    deviceSeries = DeviceSeries.Series1100|DeviceSeries.Series1200;
                    break;
                case ModuleTypes.G2258A:
                    // G2258A and G2260A below differ only in WPSSyringe, so HasReportDetail with
                    // LCReportDetails.WPSSyringe is the one query that separates them.
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam | LCReportDetails.WPSSyringe;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G2260A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;

                // 2990 modules
                case ModuleTypes.G2991A:
                case ModuleTypes.G2992A:
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetFusion;
                    // Combining NotAvailable with OtherSeries hides the type from the
                    // supported-type list while still giving it a series for direct lookups.
                    deviceSeries = DeviceSeries.NotAvailable | DeviceSeries.OtherSeries;
                    break;

                // 3100 modules
                case ModuleTypes.G3100A:
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetNucleus;
                    deviceSeries = DeviceSeries.NotAvailable | DeviceSeries.OtherSeries;
                    break;

                case ModuleTypes.G3101A:
                    lcAttributes = LCAttributes.ClassLocalUI | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.NotAvailable | DeviceSeries.OtherSeries;
                    break;

                // 3160 modules (share source with PalNG.dll)
                case ModuleTypes.G3167A:
                    // MultisamplerStandardCounters and Valve give
                    // "NCNT2,SCNT2,DRAWER_L7,DRAWER_L6,DRAWER_L5" and "VLVS". Without
                    // MultisamplerDualNeedle, the DUAL_NEEDLE option makes no difference for
                    // G3167A and G3167B, which differ only in series.
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.MultisamplerStandardCounters | LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.MultisamplerOptions | LCReportDetails.MeteringParamMulti
                        | LCReportDetails.InjectionValve | LCReportDetails.FlushPump | LCReportDetails.DoNotReportSimpleOptions;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G3167B:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.MultisamplerStandardCounters | LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.MultisamplerOptions | LCReportDetails.MeteringParamMulti
                        | LCReportDetails.InjectionValve | LCReportDetails.FlushPump | LCReportDetails.DoNotReportSimpleOptions;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                // 4200 modules
                case ModuleTypes.G4200A:
                case ModuleTypes.G4200B:
                case ModuleTypes.G4200C:
                case ModuleTypes.G4200D:
                    // Four labels share this Misc entry, which NotAvailable hides from the type
                    // list. GetAttributes still returns ClassMisc | TargetFusion for each name.
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetFusion;
                    deviceSeries = DeviceSeries.NotAvailable | DeviceSeries.OtherSeries;
                    break;

                // Series1290 modules

                case ModuleTypes.G4204A:
                    // QueryLRDY is a further attribute bit that GetAttributes returns.
                    // HasAttribute(type, LCAttributes.QueryLRDY) is true for the pump entries that
                    // set it, such as this one. The counters expand to "LITR" from PumpSolvent and
                    // "SWPT,VLVS" from Pump1290Q, so VLVS appears even though no Valve bit is set.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.QueryLRDY;
                    lcEMFCounters = LCEMFCounters.PumpSolvent | LCEMFCounters.Pump1290Q;
                    lcDetails = LCReportDetails.Mixer | LCReportDetails.PumpChannelHWSetup | LCReportDetails.Mcgv;
                    deviceSeries = DeviceSeries.Series1290;
                    break;
                case ModuleTypes.G4208A:
                    lcAttributes = LCAttributes.ClassLocalUI | LCAttributes.TargetNucleus;
                    // With Series1100, Series1200, Series1260 and Series1290 all set, any of the
                    // series filters "1100", "1200", "1260" or "1290" lists G4208A.
                    // HasDeviceSeries is true for each of those masks.
                    deviceSeries = DeviceSeries.Series1100 | DeviceSeries.Series1200 | DeviceSeries.Series1260 | DeviceSeries.Series1290;
                    break;
                case ModuleTypes.G4212A:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus;
                    // DetectorUVLampOn adds "D_ON" to the "D_TI,D_SW" pair, placed by flag value.
                    // G4212B and G7117A to G7117C use the same counters and details.
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorUVLampOn;
                    lcDetails = LCReportDetails.CellInfoWithMaxPressure | LCReportDetails.CellName | LCReportDetails.UVLampInfo
                        | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G4212B:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorUVLampOn;
                    lcDetails = LCReportDetails.CellInfoWithMaxPressure | LCReportDetails.CellName | LCReportDetails.UVLampInfo
                        | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G4218A:
                    // A detector with TargetOther, OtherSeries and no counters or details. Only a
                    // target filter lists it, and GetCounterIDs returns an empty string.
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.OtherSeries;
                    break;
                case ModuleTypes.G4220A:
                case ModuleTypes.G4220B:
                    // PumpSolventA, PumpSolventB, Pump1290 and PumpSSV give "SVLA", "SVLB" and
                    // "SWPT,PVLS", plus "SSVA,SSVB" when moduleOptions contains SSV. G7120A,
                    // K7120A and G7132A carry the same groups with Series1290.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.QueryLRDY;
                    lcEMFCounters = LCEMFCounters.PumpSolventA | LCEMFCounters.PumpSolventB | LCEMFCounters.Pump1290 |
                        LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.Mixer | LCReportDetails.PumpChannelHWSetup;
                    deviceSeries = DeviceSeries.Series1290;
                    break;
                case ModuleTypes.G4226A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.SamplerWithBlindPos;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam | LCReportDetails.WPSSyringe;
                    deviceSeries = DeviceSeries.Series1290;
                    break;
                case ModuleTypes.G4227A:
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetNucSlave;
                    // TwoValves gives "VL1S,VL2S", and the details are Valve1 and Valve2 instead
                    // of the single Valve bit used by the one-valve entries. HasReportDetail with
                    // LCReportDetails.Valve is therefore false here unless the bits overlap.
                    lcEMFCounters = LCEMFCounters.TwoValves;
                    lcDetails = LCReportDetails.Valve1 | LCReportDetails.Valve2;
                    deviceSeries = DeviceSeries.Series1290;
                    break;
                case ModuleTypes.G4240A:
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetLeonardo;
                    deviceSeries = DeviceSeries.Series1100|DeviceSeries.Series1200 | DeviceSeries.Series1260;
                    break;
                case ModuleTypes.G4277A:
                case ModuleTypes.G4278A:
                    // Samplers with TargetOther, Series1260 and no counters. A series filter of
                    // "1260" skips them because that branch excludes TargetOther.
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                // LC5800 Common Modules 
                case ModuleTypes.G4280A:
                case ModuleTypes.G4281A:
                    // TargetIntegratedModule is not one of the targets that
                    // GetSupportedModuleTypes excludes, so these types stay in the unfiltered
                    // list, unlike the TargetIntegratedSystem entries further down. The counters
                    // give "LITR", "CHWC,IVC,OVC" and, with the SSV option, "SSVA,SSVB". G4280B
                    // and G4281B below differ only by using Series1220.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpSSV;
                    deviceSeries = DeviceSeries.Series1120;
                    break;
                case ModuleTypes.G4280B:
                case ModuleTypes.G4281B:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpSSV;
                    deviceSeries = DeviceSeries.Series1220;
                    break;
                case ModuleTypes.G4282A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1120;
                    break;
                case ModuleTypes.G4282B:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1220;
                    break;
                case ModuleTypes.G4283A:
                    // A compartment with no counters or details. It carries both Series1120 and
                    // Series1220, so a filter of either "1120" or "1220" lists it.
                    lcAttributes = LCAttributes.ClassCompartment | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    deviceSeries = DeviceSeries.Series1120 | DeviceSeries.Series1220;
                    break;
                case ModuleTypes.G4284A:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp;
                    deviceSeries = DeviceSeries.Series1120;
                    break;
                case ModuleTypes.G4284B:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp;
                    deviceSeries = DeviceSeries.Series1220;
                    break;
                case ModuleTypes.G4285B:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorVisLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1220;
                    break;

                // LC5800 System modules (syste loaded as iMement)

                case ModuleTypes.G4286A:
                case ModuleTypes.G4287A:
                case ModuleTypes.G4288A:
                case ModuleTypes.G4289A:
                case ModuleTypes.G4290A:
                case ModuleTypes.G4291A:
                case ModuleTypes.G4292A:
                case ModuleTypes.G4293A:
                    // Eight labels share this TargetIntegratedSystem entry, so they are hidden
                    // from unfiltered, series and class lists. A target filter of
                    // "IntegratedSystem" or "Integrated" returns them.
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedSystem;
                    deviceSeries = DeviceSeries.Series1120;
                    break;
                case ModuleTypes.G4286B:
                case ModuleTypes.G4286C:
                case ModuleTypes.G4287B:
                case ModuleTypes.G4287C:
                case ModuleTypes.G4288B:
                case ModuleTypes.G4288C:
                case ModuleTypes.G4289B:
                case ModuleTypes.G4289C:
                case ModuleTypes.G4290B:
                case ModuleTypes.G4290C:
                case ModuleTypes.G4291B:
                case ModuleTypes.G4291C:
                case ModuleTypes.G4292B:
                case ModuleTypes.G4292C:
                case ModuleTypes.G4293B:
                case ModuleTypes.G4293C:
                case ModuleTypes.G4294B:
                    // Seventeen labels share this entry, which differs from the group above only
                    // in Series1220. HasDeviceSeries with Series1120 is false for all of them.
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedSystem;
                    deviceSeries = DeviceSeries.Series1220;
                    break;

                // 1290Infinity modules

                case ModuleTypes.G4302A:
                    // Identical in all four groups to G1312C, including the option-gated SSV
                    // counters.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.PumpLiquimeterA | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpLiquimeterB |
                        LCEMFCounters.PumpLeoB | LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.AIV2;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G4303A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G4304A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam | LCReportDetails.WPSSyringe;
                    // NotAvailable hides G4304A from GetSupportedModuleTypes, even though its
                    // other groups match G5667A, which is listed.
                    deviceSeries = DeviceSeries.NotAvailable | DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G4767A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion;
                    // PeristalticPump adds "PERTM" to the multisampler and valve IDs. G5668A has
                    // exactly the same groups.
                    lcEMFCounters = LCEMFCounters.MultisamplerStandardCounters | LCEMFCounters.Valve | LCEMFCounters.PeristalticPump;
                    lcDetails = LCReportDetails.MultisamplerOptions | LCReportDetails.MeteringParamMulti
                        | LCReportDetails.InjectionValve | LCReportDetails.FlushPump | LCReportDetails.DoNotReportSimpleOptions;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G4782A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetFusion;
                    // Solvent counters A and B take the place of the liquimeter ones, giving
                    // "SVLA" and "SVLB" beside the Leo counters. No report details are set, so
                    // GetReportDetails returns 0.
                    lcEMFCounters = LCEMFCounters.PumpSolventA | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpSolventB
                        | LCEMFCounters.PumpLeoB | LCEMFCounters.PumpSSV;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G5611A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetLeonardo;
                    // Identical in all four groups to G1311B and G1311C.
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpMCGV;
                    lcDetails = LCReportDetails.AIV;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G5654A:
                    // Moving to TargetFusion goes with adding Mcgv to the report details. G7111A
                    // and G7111B further down are identical to this entry.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpMCGV;
                    lcDetails = LCReportDetails.AIV | LCReportDetails.Mcgv;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G5664A:
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetLeonardo;
                    // The same groups as G1364C, except that Series1260 is its only series, so a
                    // "1100" filter lists G1364C but not G5664A.
                    lcEMFCounters = LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G5664B:
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetFusion;
                    lcDetails = LCReportDetails.TrayType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G5667A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetLeonardo;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam | LCReportDetails.WPSSyringe;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G5668A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.MultisamplerStandardCounters | LCEMFCounters.Valve | LCEMFCounters.PeristalticPump;
                    lcDetails = LCReportDetails.MultisamplerOptions | LCReportDetails.MeteringParamMulti
                        | LCReportDetails.InjectionValve | LCReportDetails.FlushPump | LCReportDetails.DoNotReportSimpleOptions;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                // 6100 Single Quad Modules
                case ModuleTypes.G6160A:
                case ModuleTypes.G6170A:
                case ModuleTypes.G6160B:
                    // TargetNucSlave is not excluded, and the text "OtherSeries" contains "Other".
                    // A series filter of "Other" therefore lists these three types, while
                    // TargetOther entries such as G1103A are still dropped by that branch.
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetNucSlave;
                    deviceSeries = DeviceSeries.OtherSeries;
                    break;
                // 7100 Modules
                case ModuleTypes.G7100A:
                case ModuleTypes.G7101A:
                    // Series7100 with TargetIntegratedSystem. These types are hidden from all but
                    // target-filtered listings, while GetDeviceSeries still returns Series7100 for
                    // them.
                    lcAttributes = LCAttributes.ClassMisc | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedSystem;
                    deviceSeries = DeviceSeries.Series7100;
                    break;
                // Series1290 modules

                case ModuleTypes.G7104A:
                    // G7104A, G7131A and G4204A are identical. G7104C and G7131C differ from them
                    // only by Series1260.
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.QueryLRDY;
                    lcEMFCounters = LCEMFCounters.PumpSolvent | LCEMFCounters.Pump1290Q;
                    lcDetails = LCReportDetails.Mixer | LCReportDetails.PumpChannelHWSetup | LCReportDetails.Mcgv;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7104C:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.QueryLRDY;
                    lcEMFCounters = LCEMFCounters.PumpSolvent | LCEMFCounters.Pump1290Q;
                    lcDetails = LCReportDetails.Mixer | LCReportDetails.PumpChannelHWSetup | LCReportDetails.Mcgv;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7110B:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetFusion;
                    // PumpSSV here sits with PumpLiter and PumpLeoA. GetCounterIDs("G7110B",
                    // "SSV") gives "LITR", "CHWC,IVC,OVC" and "SSVA,SSVB", and without the option
                    // only the first two.
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.AIV;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7111B:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpMCGV;
                    lcDetails = LCReportDetails.AIV | LCReportDetails.Mcgv;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7111A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.PumpLiter | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpMCGV;
                    lcDetails = LCReportDetails.AIV | LCReportDetails.Mcgv;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7112B:
                case ModuleTypes.K7112B:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetFusion;
                    // The K-prefixed label shares this entry. The string lookup finds it the same
                    // way, by its enum member name, so "K7112B" and "G7112B" give identical
                    // results.
                    lcEMFCounters = LCEMFCounters.PumpSolventA | LCEMFCounters.PumpLeoA | LCEMFCounters.PumpSolventB
                        | LCEMFCounters.PumpLeoB | LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.AIV2;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7114A:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7114B:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7115A:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorVisLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7116A:
                case ModuleTypes.K7116A:
                    // Compartments with TargetNucSlave and the Valve counter and detail. G7116A
                    // and G7116B differ only in series, and each K label resolves to the same
                    // result as its G label.
                    lcAttributes = LCAttributes.ClassCompartment | LCAttributes.TargetNucSlave;
                    lcEMFCounters = LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.Valve;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7116B:
                case ModuleTypes.K7116B:
                    lcAttributes = LCAttributes.ClassCompartment | LCAttributes.TargetNucSlave;
                    lcEMFCounters = LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.Valve;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7117A:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    // G7117A and G7117B are identical in every group. G7117C differs only by
                    // Series1260.
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorUVLampOn;
                    lcDetails = LCReportDetails.CellInfoWithMaxPressure | LCReportDetails.CellName | LCReportDetails.UVLampInfo
                        | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7117B:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorUVLampOn;
                    lcDetails = LCReportDetails.CellInfoWithMaxPressure | LCReportDetails.CellName | LCReportDetails.UVLampInfo
                        | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7117C:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorUVLampOn;
                    lcDetails = LCReportDetails.CellInfoWithMaxPressure | LCReportDetails.CellName | LCReportDetails.UVLampInfo
                        | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7120A:
                case ModuleTypes.K7120A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.QueryLRDY;
                    lcEMFCounters = LCEMFCounters.PumpSolventA | LCEMFCounters.PumpSolventB | LCEMFCounters.Pump1290 |
                        LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.Mixer | LCReportDetails.PumpChannelHWSetup;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7121A:
                case ModuleTypes.G7121B:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    // The same counters and details as G1321B and G1321C, but with TargetFusion
                    // and without the spectrum data bits.
                    lcEMFCounters = LCEMFCounters.DetectorFlashLamp;
                    lcDetails = LCReportDetails.CellType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7123B:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    // DetectorHgXeLampOn gives "LAMP_T_ON,LAMP_T_IGN". This is the only entry that
                    // pairs CellType with UVLampInfo.
                    lcEMFCounters = LCEMFCounters.DetectorHgXeLampOn;
                    lcDetails = LCReportDetails.CellType | LCReportDetails.UVLampInfo;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7129A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion | LCAttributes.TargetIntegratedModule;
                    // SamplerMetering adds "METER" to the sampler and needle IDs. G7129A, G7129C
                    // and G7157A are identical, and G7129B differs only by Series1290.
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle | LCEMFCounters.SamplerMetering;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7129B:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle | LCEMFCounters.SamplerMetering;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7129C:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle | LCEMFCounters.SamplerMetering;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7130A:
                    lcAttributes = LCAttributes.ClassCompartment | LCAttributes.TargetFusion | LCAttributes.TargetIntegratedModule;
                    // InternalSN is the only group set besides attributes and series.
                    // GetCounterIDs returns an empty string and GetSupportedModuleDetails returns
                    // three lines.
                    lcDetails = LCReportDetails.InternalSN;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7131A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.QueryLRDY;
                    lcEMFCounters = LCEMFCounters.PumpSolvent | LCEMFCounters.Pump1290Q;
                    lcDetails = LCReportDetails.Mixer | LCReportDetails.PumpChannelHWSetup | LCReportDetails.Mcgv;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7131C:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.QueryLRDY;
                    lcEMFCounters = LCEMFCounters.PumpSolvent | LCEMFCounters.Pump1290Q;
                    lcDetails = LCReportDetails.Mixer | LCReportDetails.PumpChannelHWSetup | LCReportDetails.Mcgv;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7132A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetNucleus | LCAttributes.QueryLRDY;
                    lcEMFCounters = LCEMFCounters.PumpSolventA | LCEMFCounters.PumpSolventB | LCEMFCounters.Pump1290 |
                        LCEMFCounters.PumpSSV;
                    lcDetails = LCReportDetails.Mixer | LCReportDetails.PumpChannelHWSetup;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7137A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion;
                    // GetCounterIDs("G7137A", "DUAL_NEEDLE") includes "NCNT1,SCNT1,PVLVS". With ""
                    // it returns only the standard multisampler, valve and peristaltic-pump IDs.
                    // G7137B has neither the dual-needle nor the peristaltic bit, so the option
                    // does not change its result.
                    lcEMFCounters = LCEMFCounters.MultisamplerDualNeedle | LCEMFCounters.MultisamplerStandardCounters | LCEMFCounters.Valve
                        | LCEMFCounters.PeristalticPump;
                    lcDetails = LCReportDetails.MultisamplerOptions | LCReportDetails.MeteringParamMulti
                        | LCReportDetails.InjectionValve | LCReportDetails.FlushPump | LCReportDetails.DoNotReportSimpleOptions;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7137B:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.MultisamplerStandardCounters | LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.MultisamplerOptions | LCReportDetails.MeteringParamMulti
                        | LCReportDetails.InjectionValve | LCReportDetails.FlushPump | LCReportDetails.DoNotReportSimpleOptions;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                // LC5800 Common Modules 

                case ModuleTypes.G7150A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    // Gives "CNAN" and "AIR_PUMP_ON_TIME", with Lifetime as its only detail. With
                    // Series7100 and TargetIntegratedModule, a "7100" series filter lists it,
                    // while G7100A and G7101A are excluded by their TargetIntegratedSystem bit.
                    lcEMFCounters = LCEMFCounters.MiscCntAnalysis | LCEMFCounters.CEAirPump;
                    lcDetails = LCReportDetails.Lifetime;
                    deviceSeries = DeviceSeries.Series7100;
                    break;

                case ModuleTypes.G7151A:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetNucleus | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series7100;
                    break;

                 case ModuleTypes.G7157A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion | LCAttributes.TargetIntegratedModule;
                    lcEMFCounters = LCEMFCounters.Sampler | LCEMFCounters.SamplerNeedle | LCEMFCounters.SamplerMetering;
                    lcDetails = LCReportDetails.TrayType | LCReportDetails.MeteringParam;
                    deviceSeries = DeviceSeries.Series1260;
                    break;
                    
                case ModuleTypes.G7158B:
                    // This is the only entry with two class flags. A class filter on either
                    // "Sampler" or "FractionCollector" matches it, but GetSupportedModuleTypes
                    // hides it anyway because of TargetIntegratedSystem.
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.ClassFractionCollector | LCAttributes.TargetFusion
                        | LCAttributes.TargetIntegratedSystem;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7159B:
                    // Here the series is assigned before the details. The order has no effect,
                    // because each statement writes a different output.
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetFusion | LCAttributes.TargetIntegratedModule;
                    deviceSeries = DeviceSeries.Series1290;
                    lcDetails = LCReportDetails.TubingInfo;
                    break;

                case ModuleTypes.G7159A:
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetFusion | LCAttributes.TargetIntegratedModule;
                    // NotYetAvailable is the only series set here. GetSupportedModuleTypes lists
                    // this type only when listNotYetAvailableTypesAsWell is true, and then with a
                    // trailing space.
                    deviceSeries = DeviceSeries.NotYetAvailable;
                    break;

                case ModuleTypes.G7161A:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetFusion | LCAttributes.QueryLRDY;
                    // The prep channel counters give "VOLA,PWAL,PWAR,SWAL,SWAR" and
                    // "VOLB,PWBL,PWBR,SWBL,SWBR". PumpPrepSSV adds its four IDs only with the SSV
                    // option. G7161B differs only in series.
                    lcEMFCounters = LCEMFCounters.PumpPrepChannelA | LCEMFCounters.PumpPrepChannelB | LCEMFCounters.PumpPrepSSV;
                    lcDetails = LCReportDetails.PumpChannelHWSetup;
                    deviceSeries = DeviceSeries.Series1260;
                    break;
                
                case ModuleTypes.G7161B:
                    lcAttributes = LCAttributes.ClassPump | LCAttributes.TargetFusion | LCAttributes.QueryLRDY;
                    lcEMFCounters = LCEMFCounters.PumpPrepChannelA | LCEMFCounters.PumpPrepChannelB | LCEMFCounters.PumpPrepSSV;
                    lcDetails = LCReportDetails.PumpChannelHWSetup;
                    deviceSeries = DeviceSeries.Series1290;
                    break;              

                case ModuleTypes.G7162A:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.DetectorLastPurge;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7162B:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.DetectorLastPurge;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7165A:
                    lcAttributes = LCAttributes.ClassDetector | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.DetectorUVLamp | LCEMFCounters.DetectorVisLamp;
                    lcDetails = LCReportDetails.CellInfo | LCReportDetails.UVLampInfo | LCReportDetails.UVLampType;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7166A:
                    // A FractionCollector with TargetNucSlave and OtherSeries. The
                    // "FractionCollector" class filter lists it, because the class branch excludes
                    // only TargetOther and TargetIntegratedSystem.
                    lcAttributes = LCAttributes.ClassFractionCollector | LCAttributes.TargetNucSlave;
                    deviceSeries = DeviceSeries.OtherSeries;
                    break;

                case ModuleTypes.G7167A:
                case ModuleTypes.K7167A:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion;
                    // The K label shares this entry. Like G7137A, both carry
                    // MultisamplerDualNeedle, so the DUAL_NEEDLE option controls whether
                    // "NCNT1,SCNT1,PVLVS" appears. G7167A and G7167B differ only in series.
                    lcEMFCounters = LCEMFCounters.MultisamplerDualNeedle | LCEMFCounters.MultisamplerStandardCounters | LCEMFCounters.Valve
                        | LCEMFCounters.PeristalticPump;
                    lcDetails = LCReportDetails.MultisamplerOptions | LCReportDetails.MeteringParamMulti
                        | LCReportDetails.InjectionValve | LCReportDetails.FlushPump | LCReportDetails.DoNotReportSimpleOptions;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7167B:
                case ModuleTypes.K7167B:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion;
                    lcEMFCounters = LCEMFCounters.MultisamplerDualNeedle | LCEMFCounters.MultisamplerStandardCounters | LCEMFCounters.Valve
                        | LCEMFCounters.PeristalticPump;
                    lcDetails = LCReportDetails.MultisamplerOptions | LCReportDetails.MeteringParamMulti
                        | LCReportDetails.InjectionValve | LCReportDetails.FlushPump | LCReportDetails.DoNotReportSimpleOptions;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7167C:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion;
                    // Without the dual-needle and peristaltic bits, this entry matches G3167A in
                    // all four groups.
                    lcEMFCounters = LCEMFCounters.MultisamplerStandardCounters | LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.MultisamplerOptions | LCReportDetails.MeteringParamMulti
                        | LCReportDetails.InjectionValve | LCReportDetails.FlushPump | LCReportDetails.DoNotReportSimpleOptions;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7169B:
                    lcAttributes = LCAttributes.ClassSampler | LCAttributes.TargetFusion | LCAttributes.TargetIntegratedModule;
                    // CombinedSampler gives "PEPUNO,PEPUDP,METERINGPUMP,INJVALVE", and Loops is
                    // the only report detail.
                    lcEMFCounters = LCEMFCounters.CombinedSampler;
                    lcDetails = LCReportDetails.Loops;
                    deviceSeries = DeviceSeries.Series1290;
                    break;

                case ModuleTypes.G7170B:
                    // The same valve counter and detail as G1170A, with TargetNucSlave and
                    // Series1290.
                    lcAttributes = LCAttributes.ClassValve | LCAttributes.TargetNucSlave;
                    lcEMFCounters = LCEMFCounters.Valve;
                    lcDetails = LCReportDetails.Valve;
                    deviceSeries = DeviceSeries.Series1290;
                    break;
                case ModuleTypes.G7175A:
                    // The only entry with ClassSolventCabinet, so the "SolventCabinet" class
                    // filter can return no other type.
                    lcAttributes = LCAttributes.ClassSolventCabinet | LCAttributes.TargetNucSlave;
                    deviceSeries = DeviceSeries.Series1260;
                    break;

                case ModuleTypes.G7180A:
                    lcAttributes = LCAttributes.ClassLocalUI | LCAttributes.TargetOther;
                    deviceSeries = DeviceSeries.Series1260 | DeviceSeries.Series1290;
                    break;
                // The default label can sit anywhere in a C# switch. The G9322A case below it is
                // still matched by value, so it is not unreachable.
                default:
                    break;

                // Valve Module (17-port module) for Extended Range Impact System (ERIS)

                case ModuleTypes.G9322A:
                    // None of the names returned by GetSupportedHWFWClasses occurs in the flag
                    // name TargetERISLave. Choosing a target from that list never selects this
                    // type, and GetCounterIDs returns an empty string for it.
                    lcAttributes = LCAttributes.ClassValve | LCAttributes.TargetERISLave;
                    deviceSeries = DeviceSeries.OtherSeries;
                    break;
                    
            }
        }

        /// <summary>
        /// String overload used by every public query. It resolves a type name such as "G1311B" to
        /// its ModuleTypes value and then uses the enum overload. Any name that cannot be resolved
        /// leaves all four outputs at zero.
        /// </summary>
        private static void GetLC1100ModuleDefinitions(string moduleType, ref LCAttributes lcAttributes, 
            ref LCEMFCounters lcEMFCounters, ref LCReportDetails lcDetails, ref DeviceSeries deviceSeries)
        {
            // The outputs are cleared here as well. An early return for a short name therefore
            // still leaves zeros, even when the caller passed in non-zero values.
            lcAttributes = 0;
            lcEMFCounters = 0;
            lcDetails = 0;
            deviceSeries = 0;

            // moduleType must not be null, because its Length is read directly with no null check.
            string moduleTypeGX = moduleType;
            // Names shorter than six characters are rejected with all outputs zero. Longer input
            // is cut to its first six characters, so "G1311B-XYZ" is looked up as "G1311B".
            if (moduleTypeGX.Length < 6)
                return;
            else if (moduleTypeGX.Length > 6)
            {
                moduleTypeGX = moduleTypeGX.Substring(0, 6);
            }
            ModuleTypes myModuleType = ModuleTypes.Unknown;
            // Lookup compares enum names for the values 1 through 205 only, and the comparison is
            // case-sensitive. A ModuleTypes member whose value falls outside that range, or a
            // lowercase name such as "g1311b", is never found.
            for (int i = (int)ModuleTypes.LowerBoundForAutomaticEnumeration; i < (int)ModuleTypes.UpperBoundForAutomaticEnumeration; i++) 
            {
                // Enum.ToString returns the member name for a defined value. If a value in the
                // range is not defined, it returns the number as text, which can never equal a
                // six-character type name.
                if (((ModuleTypes)i).ToString() == moduleTypeGX) 
                {   
                    myModuleType = (ModuleTypes)i;
                    break;
                }
            }
         
            // A value of 0 means no name matched, because myModuleType was initialised to Unknown,
            // whose value is 0.
            if (myModuleType != ModuleTypes.Unknown)
            {
                // The enum overload clears the outputs again and then fills only the groups its
                // case sets. A resolved name without a case therefore returns zeros, just like an
                // unresolved one.
                GetLC1100ModuleDefinitions(myModuleType, ref lcAttributes, ref lcEMFCounters, ref lcDetails, ref deviceSeries);
            }
        }

        /// <summary>
        /// Returns the full attribute flag set, meaning class plus firmware target plus data flags.
        /// The result is 0 for an unknown or short type name.
        /// </summary>
        public static LCAttributes GetAttributes(string moduleType)
        {
            // The four locals exist only to satisfy the ref signature. Only the attribute group is
            // returned, and the other three are discarded. For example, GetAttributes("G4204A")
            // returns ClassPump | TargetNucleus | QueryLRDY.
            LCAttributes lcAttributesX = 0;
            LCEMFCounters lcEMFCountersX = 0;
            LCReportDetails lcDetailsX = 0;
            DeviceSeries deviceSeriesX = 0;
            GetLC1100ModuleDefinitions(moduleType, ref lcAttributesX, ref lcEMFCountersX, ref lcDetailsX, ref deviceSeriesX);
            return lcAttributesX;
        }

        /// <summary>
        /// Returns true if any of the requested bits are set, not all of them. For example, passing
        /// ClassPump | ClassSampler is true for a pump alone. An unknown type always returns false.
        /// </summary>
        public static bool HasAttribute(string moduleType, LCAttributes lcAttributesX)
        {
            // For example, HasAttribute("G7158B", LCAttributes.ClassFractionCollector) is true. So
            // is a test with ClassSampler, since that entry sets both class bits.
            LCAttributes lcAttributes = 0;
            LCEMFCounters lcEMFCounters = 0;
            LCReportDetails lcDetails = 0;
            DeviceSeries deviceSeries = 0;
            GetLC1100ModuleDefinitions(moduleType, ref lcAttributes, ref lcEMFCounters, ref lcDetails, ref deviceSeries);
            // The cast to int keeps the test as overlap-only. A zero mask therefore always gives
            // false.
            return ((int)(lcAttributes & lcAttributesX) > 0);
        }

        /// <summary>
        /// Returns the report-detail group for a type name, or 0 when the name is unknown or its
        /// case sets no details. For example, G1316C gives ColumnLeft | ColumnRight | Valve, and
        /// G1314A gives 0.
        /// </summary>
        public static LCReportDetails GetReportDetails(string moduleType)
        {
            LCAttributes lcAttributesX = 0;
            LCEMFCounters lcEMFCountersX = 0;
            LCReportDetails lcDetailsX = 0;
            DeviceSeries deviceSeriesX = 0;
            GetLC1100ModuleDefinitions(moduleType, ref lcAttributesX, ref lcEMFCountersX, ref lcDetailsX, ref deviceSeriesX);
            return lcDetailsX;
        }

        /// <summary>
        /// Returns true when at least one requested report-detail bit is present. As with
        /// HasAttribute, it is an "any" test, not an "all" test.
        /// </summary>
        public static bool HasReportDetail(string moduleType, LCReportDetails lcDetailsX)
        {
            // For example, HasReportDetail("G1314A", LCReportDetails.CellInfo) is false because
            // the G1314A to G1314C entry sets no details, while for G1314D it is true.
            LCAttributes lcAttributes = 0;
            LCEMFCounters lcEMFCounters = 0;
            LCReportDetails lcDetails = 0;
            DeviceSeries deviceSeries = 0;

            GetLC1100ModuleDefinitions(moduleType, ref lcAttributes, ref lcEMFCounters, ref lcDetails, ref deviceSeries);
            return ((lcDetails & lcDetailsX) != 0);
        }

        /// <summary>
        /// Returns the series bits, which can hold several series plus the NotAvailable or
        /// NotYetAvailable markers. The result is 0 for an unknown type name.
        /// </summary>
        public static DeviceSeries GetDeviceSeries(string moduleType)
        {
            // Marker bits are returned as they are, so GetDeviceSeries("G1369A") gives
            // NotAvailable | Series1100 | Series1200. Callers that need only real series must mask
            // the markers out themselves.
            LCAttributes lcAttributesX = 0;
            LCEMFCounters lcEMFCountersX = 0;
            LCReportDetails lcDetailsX = 0;
            DeviceSeries deviceSeriesX = 0;
            GetLC1100ModuleDefinitions(moduleType, ref lcAttributesX, ref lcEMFCountersX, ref lcDetailsX, ref deviceSeriesX);
            return deviceSeriesX;
        }

        /// <summary>
        /// Overlap test on series. For example, G1316A (1100|1200|1260) with Series1260 gives true,
        /// and with Series1290 gives false.
        /// </summary>
        public static bool HasDeviceSeries(string moduleType, DeviceSeries deviceSeriesX)
        {
            // Marker bits take part in the test, so HasDeviceSeries("G2991A",
            // DeviceSeries.NotAvailable) is true, as is the test with OtherSeries.
            LCAttributes lcAttributes = 0;
            LCEMFCounters lcEMFCounters = 0;
            LCReportDetails lcDetails = 0;
            DeviceSeries deviceSeries = 0;

            GetLC1100ModuleDefinitions(moduleType, ref lcAttributes, ref lcEMFCounters, ref lcDetails, ref deviceSeries);
            return (int)(deviceSeries & deviceSeriesX) > 0;
        }

        /// <summary>
        /// Builds a comma-separated list of counter IDs from the type's EMF counter flags.
        /// moduleOptions is a comma-separated list of installed options, used to gate
        /// option-dependent counters.
        /// </summary>
        public static string GetCounterIDs(string moduleType, string moduleOptions)
        {
            // The result starts empty, so AddEMFCounterID adds no leading comma before the first
            // group. For an unknown type, every masked value is 0, no case matches, and this empty
            // string is returned.
            string counterIDs = "";
            LCAttributes lcAttributes = 0;
            LCEMFCounters lcEMFCounters = 0;
            LCReportDetails lcDetails = 0;
            DeviceSeries deviceSeries = 0;

            GetLC1100ModuleDefinitions(moduleType, ref lcAttributes, ref lcEMFCounters, ref lcDetails, ref deviceSeries);

            // Enum.GetValues returns members in ascending order of their underlying value, so the
            // IDs in the result follow that order, not the order in the switch.
            foreach (LCEMFCounters item in Enum.GetValues(typeof(LCEMFCounters)))
            {
                // Each member is masked against the type's flags. A member whose bit is absent
                // gives 0, which matches no case, so it adds nothing. Only members that are single
                // flags with a case below contribute IDs.
                switch (item & lcEMFCounters)
                {
                    case LCEMFCounters.MiscCntAnalysis:
                        counterIDs = AddEMFCounterID(counterIDs, "CNAN", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpSolventA:
                        counterIDs = AddEMFCounterID(counterIDs, "SVLA", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpSolventB:
                        counterIDs = AddEMFCounterID(counterIDs, "SVLB", "", moduleOptions);
                        break;
                    // PumpSolvent and PumpLiter both map to "LITR". If a type set both flags,
                    // "LITR" would appear twice in the result.
                    case LCEMFCounters.PumpSolvent:
                        counterIDs = AddEMFCounterID(counterIDs, "LITR", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpLiter:
                        counterIDs = AddEMFCounterID(counterIDs, "LITR", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpLiquimeterA:
                        counterIDs = AddEMFCounterID(counterIDs, "CHVO", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpLeoA:
                        // One flag can contribute several IDs at once. The string is appended as
                        // one unit, so "CHWC,IVC,OVC" is never split or reordered.
                        counterIDs = AddEMFCounterID(counterIDs, "CHWC,IVC,OVC", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpLiquimeterB:
                        counterIDs = AddEMFCounterID(counterIDs, "CUVO", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpLeoB:
                        counterIDs = AddEMFCounterID(counterIDs, "CUWC,CIVC,COVC", "", moduleOptions);
                        break;
                    case LCEMFCounters.Pump1290:
                        // Pump1290 and Pump1290Q share "SWPT" but differ in the second ID, PVLS
                        // against VLVS.
                        counterIDs = AddEMFCounterID(counterIDs, "SWPT,PVLS", "", moduleOptions);
                        break;
                    case LCEMFCounters.Pump1290Q:
                        counterIDs = AddEMFCounterID(counterIDs, "SWPT,VLVS", "", moduleOptions);
                        break;

                    // "SSVA,SSVB" is added only when "SSV" appears among the installed options.
                    // With empty options, no SSV counters are reported even if the type has
                    // PumpSSV.
                    case LCEMFCounters.PumpSSV:
                        counterIDs = AddEMFCounterID(counterIDs, "SSVA,SSVB", "SSV", moduleOptions);
                        break;
                    case LCEMFCounters.PumpMCGV:
                        counterIDs = AddEMFCounterID(counterIDs, "GCKA,GCKB,GCKC,GCKD", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpPrepChannelA:
                        counterIDs = AddEMFCounterID(counterIDs, "VOLA,PWAL,PWAR,SWAL,SWAR", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpPrepChannelB:
                        counterIDs = AddEMFCounterID(counterIDs, "VOLB,PWBL,PWBR,SWBL,SWBR", "", moduleOptions);
                        break;
                    case LCEMFCounters.PumpPrepSSV:
                        // Uses the same "SSV" option gate as PumpSSV, but adds four prep-pump
                        // valve IDs instead.
                        counterIDs = AddEMFCounterID(counterIDs, "SSVO1,SSVO2,SSVO3,SSVO4", "SSV", moduleOptions);
                        break;

                    case LCEMFCounters.Sampler:
                        counterIDs = AddEMFCounterID(counterIDs, "SCNT,VCNT,PVOL", "", moduleOptions);
                        break;

                    case LCEMFCounters.SamplerNeedle:
                        counterIDs = AddEMFCounterID(counterIDs, "NCNT", "", moduleOptions);
                        break;
                    case LCEMFCounters.SamplerMetering:
                        counterIDs = AddEMFCounterID(counterIDs, "METER", "", moduleOptions);
                        break;
                    case LCEMFCounters.SamplerWithBlindPos:
                        counterIDs = AddEMFCounterID(counterIDs, "PCNT,SCNT,BCNT,VCNT", "", moduleOptions);
                        break;

                    case LCEMFCounters.MultisamplerDualNeedle:
                        // Added only when "DUAL_NEEDLE" is an installed option. This applies even
                        // to types that carry MultisamplerDualNeedle in their table entry.
                        counterIDs = AddEMFCounterID(counterIDs, "NCNT1,SCNT1,PVLVS", "DUAL_NEEDLE", moduleOptions);
                        break;
                    case LCEMFCounters.MultisamplerStandardCounters:
                        counterIDs = AddEMFCounterID(counterIDs, "NCNT2,SCNT2,DRAWER_L7,DRAWER_L6,DRAWER_L5", "", moduleOptions);
                        break;
                    case LCEMFCounters.CombinedSampler:
                        counterIDs = AddEMFCounterID(counterIDs, "PEPUNO,PEPUDP,METERINGPUMP,INJVALVE", "", moduleOptions);
                        break;

                    case LCEMFCounters.Valve:
                        // "VLVS" also comes from Pump1290Q, so a type with both bits would list it
                        // twice. No entry in the definitions switch sets both.
                        counterIDs = AddEMFCounterID(counterIDs, "VLVS", "", moduleOptions);
                        break;
                    case LCEMFCounters.PeristalticPump:
                        counterIDs = AddEMFCounterID(counterIDs, "PERTM", "", moduleOptions);
                        break;
                    case LCEMFCounters.TwoValves:
                        counterIDs = AddEMFCounterID(counterIDs, "VL1S,VL2S", "", moduleOptions);
                        break;

                    case LCEMFCounters.DetectorUVLamp:
                        // The lamp flags are independent. UV-only entries give "D_TI,D_SW", and
                        // entries with UV and visible lamps add "V_TI,V_SW".
                        counterIDs = AddEMFCounterID(counterIDs, "D_TI,D_SW", "", moduleOptions);
                        break;
                    case LCEMFCounters.DetectorUVLampOn:
                        counterIDs = AddEMFCounterID(counterIDs, "D_ON", "", moduleOptions);
                        break;
                    case LCEMFCounters.DetectorVisLamp:
                        counterIDs = AddEMFCounterID(counterIDs, "V_TI,V_SW", "", moduleOptions);
                        break;
                    case LCEMFCounters.DetectorFlashLamp:
                        counterIDs = AddEMFCounterID(counterIDs, "FLLT", "", moduleOptions);
                        break;
                    case LCEMFCounters.DetectorHgXeLampOn:
                        counterIDs = AddEMFCounterID(counterIDs, "LAMP_T_ON,LAMP_T_IGN", "", moduleOptions);
                        break;
                    case LCEMFCounters.DetectorLastPurge:
                        counterIDs = AddEMFCounterID(counterIDs, "CORF", "", moduleOptions);
                        break;

                    case LCEMFCounters.CEAirPump:
                        counterIDs = AddEMFCounterID(counterIDs, "AIR_PUMP_ON_TIME", "", moduleOptions);
                        break;
                }
            }

            // IDs stay in the order they were appended. The list is not sorted or deduplicated
            // after the loop.
            return counterIDs;
        }

        /// <summary>
        /// Appends strAddCounters to strCounters, with a comma separator when strCounters is not
        /// empty. If strRequiredModuleOption is set, the append happens only when that option is
        /// among the installed options.
        /// </summary>
        private static string AddEMFCounterID(string strCounters, string strAddCounters, string strRequiredModuleOption, 
            string strInstalledModuleOptions)
        {
            // An empty or null strRequiredModuleOption makes the counters unconditional. Every
            // call from GetCounterIDs passes "" here except the SSV, prep SSV and dual-needle
            // ones.
            if (!string.IsNullOrEmpty(strRequiredModuleOption))
            {
                // A requirement with no installed options leaves the list unchanged, rather than
                // failing.
                if (string.IsNullOrEmpty(strInstalledModuleOptions))
                    return strCounters;

                bool bFound = false;
                // Options are split on commas and each is trimmed, so "SSV, DUAL_NEEDLE" matches
                // both options. The match is exact and case-sensitive, so "ssv" does not match.
                string[] arrModuleOptions = strInstalledModuleOptions.Split(',');
                foreach (string str in arrModuleOptions)
                {
                    // Equals is an ordinal comparison on the trimmed item, so "SSVX" or "xSSV" do
                    // not count as SSV. Only an item that equals the required option exactly
                    // unlocks the counters.
                    if (str.Trim().Equals(strRequiredModuleOption))
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                    return strCounters;
            }

            // The separator is only placed between items. For example, "" plus "NCNT" gives
            // "NCNT", and "SCNT,VCNT,PVOL" plus "NCNT" gives "SCNT,VCNT,PVOL,NCNT".
            if (!string.IsNullOrEmpty(strCounters))
                return strCounters + "," + strAddCounters;
            else
                return strAddCounters;
        }

        /// <summary>
        /// Returns one human-readable line per non-empty flag group, for example "Series:
        /// Series1100, Series1200". An unknown type returns an empty list.
        /// </summary>
        public static List<string> GetSupportedModuleDetails(string strType)
        {
            List<string> listStrings = new List<string>();

            LCAttributes lcAttributes = 0;
            LCEMFCounters lcEMFCounters = 0;
            LCReportDetails lcDetails = 0;
            DeviceSeries deviceSeries = 0;
            GetLC1100ModuleDefinitions(strType, ref lcAttributes, ref lcEMFCounters, ref lcDetails, ref deviceSeries);
            // Lines always come in the fixed order Attributes, EMFCounters, ReportDetails, Series,
            // whatever the type. For example, G1300A gives exactly the Attributes and Series
            // lines.
            if ((int)lcAttributes != 0)
                listStrings.Add("Attributes: " + lcAttributes.ToString());
            // The counter and report-detail groups are cast to ulong for the zero test. A group
            // that is zero is omitted from the output.
            if ((ulong)lcEMFCounters != 0)
                listStrings.Add("EMFCounters: " + lcEMFCounters.ToString());
            if ((ulong)lcDetails != 0)
                listStrings.Add("ReportDetails: " + lcDetails.ToString());
            if ((int)deviceSeries != 0)
                listStrings.Add("Series: " + deviceSeries.ToString());

            return listStrings;
        }

        /// <summary>
        /// Lists type names in enum order. The filters are not combined: the series filter wins
        /// over the class filter, which wins over the target filter. Each filter is a substring
        /// match against the flag names produced by the enum's ToString.
        /// </summary>
        public static List<string> GetSupportedModuleTypes(string filterBySeries, string filterByClass, string filterByTarget, 
            bool listNotYetAvailableTypesAsWell)
        {
            List<string> types = new List<string>();

            // The loop starts at 2, so enum values 0 and 1 are never listed. Types above 205 are
            // never listed either.
            for (int i = 2; i < (int)ModuleTypes.UpperBoundForAutomaticEnumeration; i++)
            {
                LCAttributes lcAttributes = 0;
                LCEMFCounters lcEMFCounters = 0;
                LCReportDetails lcDetails = 0;
                DeviceSeries deviceSeries = 0;
                // Each value is passed to the enum overload directly, with no string lookup. The
                // type name used in the output comes from the enum member name.
                GetLC1100ModuleDefinitions((ModuleTypes)i, ref lcAttributes, ref lcEMFCounters, ref lcDetails, ref deviceSeries);
                // Membership is tested through the flag text, not through bit tests.
                // "NotAvailable" does not occur inside "NotYetAvailable", so the two markers are
                // told apart.
                var notAvailable = deviceSeries.ToString().IndexOf(DeviceSeries.NotAvailable.ToString()) >= 0;
                var notYetAvailable = deviceSeries.ToString().IndexOf(DeviceSeries.NotYetAvailable.ToString()) >= 0;
                // A type passes when it is not NotAvailable and is either available now or the
                // caller asked for not-yet-available types too. G1369A is dropped here in every
                // call, and G7159A only when listNotYetAvailableTypesAsWell is false.
                if (!notAvailable && (!notYetAvailable || listNotYetAvailableTypesAsWell))
                {
                    var moduleType = ((ModuleTypes)i).ToString();
                    // A trailing space marks a not-yet-available type in the output. Callers
                    // comparing names should trim it, because the string lookup cuts input to the
                    // first six characters.
                    if (notYetAvailable)
                        moduleType += " ";

                    // Only the first non-empty filter is applied. For example, with filterBySeries
                    // "1290" and filterByClass "Pump", only the series test runs, so 1290 types
                    // that are not pumps are returned as well.
                    if (string.IsNullOrEmpty(filterBySeries) && string.IsNullOrEmpty(filterByClass) && string.IsNullOrEmpty(filterByTarget))
                    {
                        // With no filter, firmware targets Other and IntegratedSystem are hidden.
                        if ((lcAttributes & LCAttributes.TargetOther) == 0 && (lcAttributes & LCAttributes.TargetIntegratedSystem) == 0)
                            types.Add(moduleType);
                    }
                    else if (!string.IsNullOrEmpty(filterBySeries))
                    {
                        // A series filter is matched as a substring, so "1200" matches
                        // "Series1200". A short fragment can match more than one series: "120"
                        // matches both "Series1200" and "Series1120".
                        if (deviceSeries.ToString().IndexOf(filterBySeries) >= 0 && (lcAttributes & LCAttributes.TargetOther) == 0
                            && (lcAttributes & LCAttributes.TargetIntegratedSystem) == 0)
                            types.Add(moduleType);
                    }
                    else if (!string.IsNullOrEmpty(filterByClass))
                    {
                        // A class filter such as "Pump" matches the text "ClassPump". Because the
                        // match is on any substring of the flag text, a fragment can also hit a
                        // target or data flag name.
                        if (lcAttributes.ToString().IndexOf(filterByClass) >= 0 && (lcAttributes & LCAttributes.TargetOther) == 0 
                            && (lcAttributes & LCAttributes.TargetIntegratedSystem) == 0)
                            types.Add(moduleType);
                    }
                    else if (!string.IsNullOrEmpty(filterByTarget))
                    {
                        // The target filter does not exclude Other or IntegratedSystem targets.
                        // This is the only way to list those types.
                        if (lcAttributes.ToString().IndexOf(filterByTarget) >= 0)
                            types.Add(moduleType);
                    }
                }
            }
            return types;
        }

        /// <summary>
        /// Returns series names without the "Series" prefix, for example "Series1290" becomes
        /// "1290". Markers such as NotAvailable and OtherSeries are left out.
        /// </summary>
        public static List<string> GetSupportedSeriesTypes()
        {
            List<string> types = new List<string>();

            foreach (var item in Enum.GetValues(typeof(DeviceSeries)))
            {
                // item is a boxed DeviceSeries, and ToString on it gives the member name, so each
                // named series value yields one candidate string.
                var strItem = item.ToString();
                // The prefix test is case-sensitive and checks only the start of the name.
                // Substring(6) removes exactly the six characters of "Series", leaving the number
                // text that the series filter of GetSupportedModuleTypes accepts.
                if (strItem.StartsWith("Series"))
                    types.Add(strItem.Substring(6));
            }

            return types;
        }

        /// <summary>
        /// This fixed list matches the Class flag names with the "Class" prefix dropped. It must be
        /// kept in step with LCAttributes by hand.
        /// </summary>
        public static List<string> GetSupportedModuleClasses()
        {
            // These are ten names, one for each Class flag set in the definitions switch. Each can
            // be passed as filterByClass to GetSupportedModuleTypes.
            List<string> types = new List<string>( new string[] { "Degasser", "Pump", "Sampler", "Compartment", "Detector",
                "FractionCollector", "Valve", "LocalUI", "Misc", "SolventCabinet" } ); 
            return types;
        }
        /// <summary>
        /// Fixed list of firmware family names, kept by hand. They are used as substrings of the
        /// Target flag names, for example "Integrated" matches both TargetIntegratedModule and
        /// TargetIntegratedSystem.
        /// </summary>
        public static List<string> GetSupportedHWFWClasses()
        {
            // Seven names for filterByTarget. "Leonardo" and "LeoSlave" are not substrings of each
            // other, so each selects one target, whereas "Integrated" covers two.
            List<string> types = new List<string>(new string[] {"Other", "Leonardo", "LeoSlave", "Nucleus", 
                 "Integrated", "NucSlave", "Fusion"} ); 
            return types;
        }

        /// <summary>
        /// To retrieve LC module type from serial number using "SNPrefix" mapping table
        /// </summary>
        /// <param name="strSerialNumber"></param>
        /// <returns></returns>
        internal static string GetTypeFromSNPrefix(string strSerialNumber)
        {
            // The serial number must be at least six characters long and have a letter at index 2.
            // The three characters at indexes 2 to 4 form the prefix. For example, "DEABK12345"
            // gives "ABK", which maps to "G1310B".
            if (strSerialNumber.Length > 5 && char.IsLetter(strSerialNumber[2]))
            {
                // posString is always three characters long, because the length test guarantees
                // that indexes 2 to 4 exist. Only index 2 must be a letter, so prefixes whose
                // later characters are digits are accepted.
                string posString = strSerialNumber.Substring(2, 3);
                // Several prefixes can map to the same type, and some mapped types have no entry
                // in the definitions switch. Such a result still resolves to zeros in the
                // string-based queries.
                string[,] SNPrefix = 
            {
               {"G1170A", "BAD"}, // pre-production IOParable_1260 G1170A type. The SN is not unique.
               {"G1310B", "AB9"},
               {"G1310B", "ABK"},
               {"G1311B", "AB7"},
               {"G1311B", "ABI"},
               {"G1311C", "AB8"},
               {"G1311C", "ABJ"},
               {"G1311T", "ABR"},
               {"G1311T", "ACG"},
               {"G1312B", "ABM"},
               {"G1312B", "ACB"},
               {"G1312C", "ABL"},
               {"G1312C", "ACA"},
               {"G1312T", "ABP"},
               {"G1312T", "ACE"},
               {"G1312U", "ABQ"},
               {"G1312U", "ACF"},
                 
               {"G1314B", "AAU"},
               {"G1314B", "ACV"},
               {"G1314C", "AAV"},
               {"G1314C", "ACW"},
               {"G1314E", "BAH"}, // LabAd only
               {"G1314E", "BAO"}, // with Series 1290 OpenLAB DLLs
               {"G1314F", "ABB"}, // with Series 1290 OpenLAB DLLs
               {"G1314F", "ABY"},
               {"G1315C", "AA2"},
               {"G1315C", "AC3"},
               {"G1315D", "AAX"},
               {"G1315D", "ACY"},
                 
               {"G1316A", "AAK"},
               {"G1316A", "ACN"},
               {"G1316C", "BAC"}, // LabAd only
               {"G1316C", "BAL"}, // with Series 1290 OpenLAB DLLs
                 
               {"G1321B", "ABC"}, // LabAd only
               {"G1321B", "ABO"}, // LabAd and Series 1290 OpenLAB DLLs
               {"G1321B", "ABZ"}, // with Series 1290 OpenLAB DLLs
               {"G1321B", "ACD"},
               {"G1321B", "ABW"},
               {"G1321C", "ABV"},
                 
               {"G1322A", "AAJ"},
               {"G1328C", "ABG"},
                 
               {"G1329B", "AAC"},
               {"G1329B", "AB3"},
               {"G1329B", "ABE"},
                 
               {"G1330B", "BAG"}, // LabAd only
               {"G1330B", "BAK"}, // with Series 1290 OpenLAB DLLs
                 
               {"G1361A", "AAF"},
                 
               {"G1362A", "AA6"},
               {"G1362A", "AC7"},
                 
               {"G1364B", "AAR"},
               {"G1364B", "ACS"},
               {"G1364C", "AAS"},
               {"G1364C", "ACT"},
               {"G1364D", "AAT"},
               {"G1364D", "ACU"},
                   
               {"G1365C", "AAY"},
               {"G1365C", "ACZ"},
               {"G1365D", "AAZ"},
               {"G1365D", "AC2"},
                 
               {"G1367E", "AAN"},// WPS
               {"G1367E", "ACO"},// WPS
                 
               {"G1376A", "AAG"},
               {"G1376A", "ACL"},
               {"G1377A", "AAO"},
               {"G1377A", "ACP"},
                 
               {"G1379B", "AAI"},
                 
               {"G1390B", "ABU"},
                 
               // 2200 modules
                 
               {"G2226A", "AAH"},
               {"G2226A", "ACM"},
                 
               // 2900 modules
                 
               {"G2254A", "AAL"},// Column Comp XT
                 
               {"G2258A", "AAP"}, // ALXT w/ Noodle
               {"G2258A", "ACQ"},
               {"G2260A", "AAQ"}, // ALXT w/o Noodle
               {"G2260A", "ACR"},

               // 2990 modules
               {"G2991A", "DAA"},
               {"G2992A", "DAB"},

               // Series 1290 modules
               {"G4204A", "BAN"},
               {"G4208A", "AA8"},
               {"G4212A", "BAF"},
               {"G4212A", "BAM"},
               {"G4212B", "AA3"},
               {"G4212B", "AC4"},
               {"G4218A", "AA7"},
               {"G4220A", "BAA"},
               {"G4220B", "BAB"},
               {"G4225A", "AAA"}, // Bio-compatible sampler
               {"G4226A", "BAI"},
               {"G4226A", "BAP"},
               {"G4227A", "BAJ"}, // 17-position Valve (for ERIS)
               {"G4240A", "AA9"},
               {"G4240A", "ABX"},

               // LC5800
               {"G4286B", "CAE"}, // capillary pump
               {"G4288B", "CAC"},
               {"G4288C", "CAA"},
               {"G4290B", "CAD"}, // QT nanopump/QT microflow pump
               {"G4290B", "CAG"},
               {"G4290C", "CAB"},
               {"G4290C", "CAF"},
               {"G4294B", "CAH"},

               // 1290Infinity modules
               {"G4302A", "AB2"},
               {"G4302A", "ABD"},
               {"G4303A", "AAB"},
               {"G4303A", "AB4"},
               {"G4303A", "ABF"},
               {"G5611A", "AB6"},
               {"G5611A", "ABH"},
               {"G5628A", "ABT"},
               {"G5664A", "ABN"},
               {"G5664A", "ACC"},
               {"G5667A", "ABS"},
               {"G5667A", "ACH"},

               // comming new modules
               {"G9309A", "AEA"},
               {"G9331A", "AEB"},
               {"G9332A", "AEC"},
               {"G9352A", "AEF"}

            };
                // A linear scan in which the first matching prefix wins. Each prefix must
                // therefore appear only once, or the later rows for it are never reached.
                for (int i = 0; i < SNPrefix.GetLength(0); i++)
                {
                    // Equals is an ordinal, case-sensitive comparison. "deabk12345" gives the
                    // prefix "abk", which matches no row, so the method returns an empty string. A
                    // returned name such as "G1310B" can be passed to GetDeviceSeries, which
                    // yields Series1260.
                    if (SNPrefix[i, 1].Equals(posString))
                        return SNPrefix[i, 0];
                }
            }

            // An empty string is returned both for a serial number that is too short and for a
            // prefix with no entry.
            return "";
        }
    }
}
