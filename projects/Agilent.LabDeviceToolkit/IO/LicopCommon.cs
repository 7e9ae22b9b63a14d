using Agilent.Licop;
using Agilent.LabDeviceToolkit.Common;
using System.Runtime;
using System;

namespace Agilent.LabDeviceToolkit.IO
{
    #region constants of licop interface

    /// <summary>
    /// The numeric values of the playback enums are fixed codes; renumbering them changes what the
    /// codes mean.
    /// </summary>
    internal enum LicopPlaybackItemType
    {
        Unknown = 0,
        Protocol = 0x01,
        Appdata = 0x02,
        Rawdata = 0x03,
    }

    internal enum LicopPlaybackItemSeverity
    {
        Unknown = 0,
        Information = 0x01,
        Warning = 0x02,
        Error = 0x03,
        Verbose = 0x04,
    }

    internal enum LicopPlaybackItemCommunicationDirection
    {
        None = 0,
        Send = 0x01,
        Received = 0x02,
    }

    #endregion constants of licop interface

    #region constants LC

    /// <summary>
    /// Each module type has a fixed sequential number. The two bounds bracket the real types, so a
    /// new entry has to go before UpperBound and the bound has to move up. Renumbering existing
    /// entries changes their meaning.
    /// </summary>
    internal enum ModuleTypes
    {
        Unknown = 0,
        LowerBoundForAutomaticEnumeration = 1,
        G1103A = 2, // VWD
        G1103B = 3, // VWD
        G1156A = 4, // VWD
        G1157A = 5, // FLD
        G1158A = 6, // FLD
        G1158B = 7, // FLD
        G1159A = 8, // ELSD
        G1160A = 9, // Preppump
        G1161A = 10, // Preppump (not supported because based on Smart Pump)
        G1162A = 11, // Preppump (not supported because based on model 800 pump)
        G1163A = 12, // Fractioncollector
        G1163B = 13, // Fractioncollector
        G1170A = 14, // LCTray
        G1300A = 15, // Autosampler
        G1300B = 16, // Varians Autosampler
        G1310A = 17, // Isocratic pump
        G1310B = 18, // Classic Isocratic Pump
        G1311A = 19, // Quaternary Pump (legacy quat pump)
        G1311B = 20, // Quaternary Pump（G1311A firmware）
        G1311C = 21, // Quaternary Pump
        G1312A = 22, // Binary Pump Legacy
        G1312B = 23, // Binary Pump Classic
        G1312C = 24, // Binary Pump
        G1313A = 25, // Well Plate Sampler
        G1314A = 26, // VWD Legacy
        G1314B = 27, // VWD Classic
        G1314C = 28, // VWD
        G1314D = 29, // VWD VL+
        G1314E = 30, // VWD VL+ without display
        G1314F = 31, // FLD
        G1315A = 32, // DAD Legacy
        G1315B = 33, // DAD Classic
        G1315C = 34, // DAD (VL+)
        G1315D = 35, // DAD (VL+) without display
        G1316A = 36, // TCC
        G1316B = 37, // TCC Classic
        G1316C = 38, // TCC
        G1321A = 39, // FLD Legacy
        G1321B = 40, // FLD
        G1321C = 41, // FLD VL+
        G1322A = 42, // DEG
        G1323A = 43, // Analytical Multisampler
        G1323B = 44, // Analytical Multisampler
        G1329A = 45,
        G1329B = 46, // TIP2/WPS 2-module option
        G1330A = 47, // WPC
        G1330B = 48, // ALS-C/ALS-WPS 2-Module/Sampler Option for Analytical Scale Systems
        G1361A = 49,
        G1362A = 50, // RID
        G1364A = 51, // FC-AS
        G1364B = 52, // FC/ALS
        G1364C = 53, // Micro-well plate sampler (TOYAMA), for P500
        G1364D = 54, // RFC/ALS for P500
        G1364E = 55, // New micro-well plate sampler (TOYAMA)
        G1364F = 56, // FC-2-Module/ALS Option
        G1365A = 57, // MWD Legacy
        G1365B = 58, // MWD Classic
        G1365C = 59, // MWD (VL+)
        G1365D = 60, // MWD VL+ without display
        G1367A = 61, // 1260 HiP ALS
        G1367B = 62, // 1260 HiP ALS w/o numerical keypad
        G1367C = 63, // 1260 HiP ALS SL
        G1367D = 64, // 1260 HiP ALS SL w/o numerical keypad
        G1367E = 65, // 1260 HiP ALS SL+ G7129A
        G1369A = 66,
        G1369B = 67,
        G1369C = 68, // Heater for ALS
        G1376A = 69, // CAP Pump
        G1377A = 70, // Micro-Degasser
        G1379A = 71,
        G1379B = 72, // Standard Degasser VL+
        G1389A = 73,
        G1390A = 74,
        G1390B = 75,
        G2226A = 76,
        G2254A = 77,
        G2258A = 78,
        G2260A = 79,
        G2991A = 80, // PDA
        G2992A = 81, // MDA
        G3100A = 82, // Binary Pump 140/160 bar
        G3101A = 83, //Quaternary Pump 140/160 bar
        G3167A = 84, // Infinity Multicolumn Thermostat 40 bar LC
        G3167B = 85, // Infinity Multicolumn Thermostat 80 bar LC
        G4200A = 86, // SFC Isocratic Pump 40 bar
        G4200B = 87, // SFC Binary Pump 40 bar
        G4200C = 88, // SFC Binary Pump 80 bar
        G4200D = 89, // SFC Quaternary Pump
        G4204A = 90, // SFC Hotwire
        G4208A = 91, // SFC Del.valve drive
        G4212A = 92, // SFC DAD
        G4212B = 93, // SFC DAD
        G4218A = 94, // SFC Back Pressure Regulator 600 bar
        G4220A = 95, // SFC Binary Pump 600 bar
        G4220B = 96, // SFC Binary Pump 600 bar
        G4226A = 97, // SFC VWD
        G4227A = 98, // SFC FLD
        G4240A = 99, // SFC Degasser
        G4277A = 100, //Infinity Autosampler
        G4278A = 101, // multicolumn thermostat 400bar + switch +valve-switch
        G4280A = 102, // sampler
        G4281A = 103, // metering device
        G4280B = 104,
        G4281B = 105,
        G4282A = 106, // CTC2V multi thermostat
        G4282B = 107, // TCC switch
        G4283A = 108, // 2x2 loop
        G4284A = 109, // valve HC/CMA
        G4284B = 110, // valve HC/CMA 2
        G4285B = 111, // FLD Intern G130X Platform
        G4286A = 112, // array power
        G4287A = 113, // array power
        G4288A = 114, // array power
        G4289A = 115, // array power
        G4290A = 116, // array power
        G4291A = 117, // array power
        G4292A = 118, // array power
        G4293A = 119, //array power

        G4286B = 120,
        G4286C = 121,
        G4287B = 122,
        G4287C = 123,
        G4288B = 124,
        G4288C = 125,
        G4289B = 126,
        G4289C = 127,
        G4290B = 128,
        G4290C = 129,
        G4291B = 130,
        G4291C = 131,
        G4292B = 132,
        G4292C = 133,
        G4293B = 134,
        G4293C = 135,

        G4294B = 136, // Diode Array Detector VL+ with NUC

        G4302A = 137, //MCT208V1
        G4303A = 138, // loop
        G4304A = 139, //Valve Drive 2 pos
        G4767A = 140, // ERC
        G4782A = 141, // Automated Sample Spotter
        G5611A = 142, // Oxford fluorometer
        G5654A = 143, // fraction collector (Shure)
        G5664A = 144, // Autosampler CC 1260
        G5664B = 145,
        G5667A = 146, // in-line sampler
        G5668A = 147, // in-line CM
        G6160A = 148, // NanoPump
        G6170A = 149, // Bioinert Quaternary Pump Rx
        G6160B = 150, // Nano Autosampler
        G7100A = 151, // ChipCube
        G7101A = 152, // ChipCube LV
        G7104A = 153, // GPIB-Module
        G7104C = 154, // GPIB-Module
        G7110B = 155,
        G7111B = 156,
        G7111A = 157,
        G7112B = 158,
        G7114A = 159,
        G7114B = 160,
        G7115A = 161,
        G7116A = 162,
        G7116B = 163,
        G7117A = 164,
        G7117B = 165,
        G7117C = 166,
        G7120A= 167,
        G7121A = 168,
        G7121B = 169,
        G7123B = 170,
        G7129A = 171,
        G7129B = 172,
        G7129C = 173,
        G7130A = 174,
        G7131A = 175,
        G7131C = 176,
        G7132A = 177,
        G7137A = 178,
        G7137B = 179,
        G7150A = 180,
        G7151A = 181,
        G7157A = 182,
        G7158B = 183,
        G7159A = 184,
        G7159B =185,
        G7161A = 186,
        G7161B = 187,
        G7162A = 188,
        G7162B = 189,
        G7165A = 190,
        G7166A = 191,
        G7167A = 192,
        G7167B = 193,
        G7167C = 194,
        G7169B = 195,
        G7170B = 196,
        G7175A = 197,
        G7180A = 198,

        G9322A =199, // compact switch valve drive

        K7112B = 200, 
        K7116A = 201,
        K7167A = 202,
        K7116B = 203,
        K7167B = 204,
        K7120A = 205,
        UpperBoundForAutomaticEnumeration = 206,
    }

    /// <summary>
    /// Values combine as bit flags. OtherSeries (0x4) sits out of order but still uses its own bit.
    /// </summary>
    [Flags]
    internal enum DeviceSeries
    {
        NotAvailable = 1,
        NotYetAvailable = 2,
        Series1100 = 0x10,
        Series1200 = 0x20,
        Series1120 = 0x40,
        Series7100 = 0x80,
        Series1220 = 0x100,
        Series1260 = 0x200,
        Series1290 = 0x400,
        OtherSeries = 0x4,
    }

    /// <summary>
    /// Bits 0x01–0x200 are module class, bits from 0x1000 up are target platform and data or query
    /// features, so one value can hold a class and several targets.
    /// </summary>
    [Flags]
    public enum LCAttributes : int
    {
        ClassDegasser = 0x01,
        ClassPump = 0x02,
        ClassSampler = 0x04,
        ClassCompartment = 0x08,
        ClassDetector = 0x10,
        ClassFractionCollector = 0x20,
        ClassValve = 0x40,
        ClassLocalUI = 0x80,
        ClassMisc = 0x100,
        ClassSolventCabinet = 0x200,

        TargetOther = 0x1000,
        TargetLeonardo = 0x2000,
        TargetLeoSlave = 0x4000,
        TargetNucleus = 0x8000,
        TargetNucSlave = 0x10000,
        TargetFusion = 0x20000,
        TargetIntegratedSystem = 0x40000,
        TargetIntegratedModule = 0x80000,
        DataOldDADSpectrum = 0x100000,
        DataOldFLDSpectrum = 0x200000,
        DataOldVWDSpectrum = 0x400000,
        DataSmoothAndSpline = 0x800000,
        QueryLRDY = 0x1000000,
        SupportStatusBit = 0x8000000,
        TargetERISLave = 0x2000000,
        TargetReadyClass = 0x4000000,
    }

    /// <summary>
    /// The base type is ulong because values go past 32 bits, up to 0x1000000000. Bits
    /// 0x2000–0x10000 are unused.
    /// </summary>
    [Flags]
    internal enum LCEMFCounters : ulong
    {
        //basic
        MiscCntAnalysis = 0x01,
        PumpLiter = 0x02,
        PumpLiquimeterA = 0x04,
        PumpSolventA = 0x08,
        PumpLeoA = 0x10,
        PumpLiquimeterB = 0x20,
        PumpSolventB = 0x40,
        PumpLeoB = 0x80,

        // 1100/1200
        Pump1290 = 0x100,
        PumpSolvent = 0x200,

        // 1220
        Pump1290Q = 0x400,

        // 1290
        PumpSSV = 0x800,
        PumpMCGV = 0x1000,

        Sampler = 0x20000,
        SamplerNeedle = 0x40000,
        SamplerWithBlindPos = 0x80000,

        // Updated/new values for MS and PBG - Also is used in EMF module
        MultisamplerDualNeedle = 0x100000,
        MultisamplerStandardCounters = 0x200000,

        Valve = 0x400000,
        PeristalticPump = 0x800000,
        TwoValves = 0x1000000,

        DetectorUVLamp = 0x2000000,
        DetectorUVLampOn = 0x4000000,
        DetectorVisLamp = 0x8000000,
        DetectorFlashLamp = 0x10000000,
        DetectorLastPurge = 0x20000000,

        CEAirPump = 0x40000000,

        //FCAT-PrepModule
        PumpPrepChannelA = 0x80000000,

        PumpPrepChannelB = 0x100000000,

        PumpPrepSSV = 0x200000000,

        SamplerMetering = 0x400000000,

        CombinedSampler = 0x800000000,

        // Agilent 1100 detector mercury/xenon lamp
        DetectorHgXeLampOn = 0x1000000000,
    }

    /// <summary>
    /// One bit per detail to report, combined as a mask. Bits 0x1000000–0x8000000 are unused, and
    /// Mcgv uses bit 31, which is why the base type is ulong.
    /// </summary>
    [Flags]
    internal enum LCReportDetails : ulong
    {
        CellInfo = 0x01,
        CellInfoWithMaxPressure = 0x02,
        CellType = 0x04,
        CellName = 0x08,
        UVLampInfo = 0x10,
        UVLampType = 0x20,
        TrayType = 0x40,
        MeteringParam = 0x80,
        WPSSyringe = 0x100,
        MultisamplerOptions = 0x200,
        MeteringParamMulti = 0x400,
        InjectionValve = 0x800,
        FlushPump = 0x1000,
        ColumnLeft = 0x2000,
        ColumnRight = 0x4000,
        Valve = 0x8000,
        Valve1 = 0x10000,
        Valve2 = 0x20000,
        Lifetime = 0x40000,
        Mixer = 0x80000,
        AIV = 0x100000,
        AIV2 = 0x200000,
        InternalSN = 0x400000,
        TubingInfo = 0x800000,
        DoNotReportSimpleOptions = 0x10000000,
        PumpChannelHWSetup = 0x20000000,
        Loops = 0x40000000,
        Mcgv = 0x80000000,
    }
    #endregion constants LC
}
