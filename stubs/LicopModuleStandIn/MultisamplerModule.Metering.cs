// Stand-in for an LC instrument (see Program.cs): the multisampler's metering device, which the
// steady inject calibration drives against the closed path to a pump. The meter's piston presses
// with a force that its current sets; in the closed path (the injection valve at its blocking angle,
// the pump's outlet valve closed, ~OV 2 or VAPO 4) it compresses the solvent until the pressure holds the
// force. Not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    /// <summary>
    /// Metering: ACT:METER:POS? (µl drawn), SERVICE:METER:HOME and METER:HOME (back to 0), SERVICE:METER:DRAW v,speed
    /// (draws v µl; event 25029 once there, 25031 beyond the head's volume); ~METER:SET current,hold,mode
    /// (two more values from firmware 7.43 on; without values it tells them); ~METER:COMP:PRESSURE
    /// speed,bar pushes the piston: in the closed path it stops once the pressure holds the current's
    /// force (BarPerCount per count above FrictionCounts, at most bar; event 25139), else it runs to
    /// its end (25140). ~METER:CWPS:SET speed,flag the precompression speed (without values it tells
    /// it), METER:CWPS:SET slope,intercept the steady inject calibration (mbar per count, mbar).
    /// PARA:DFLT sets the meter's parameters back. VALVE:TYPE?, ~VALVE:POS angle (the valve turns to
    /// it; VALVE:LEFT/RIGHT turn it back to a side), PRESS:MAX?, METER:HEAD:RIGHT? (head's volume).
    /// Signal 5150: the meter's position (µl), in its signal
    /// list (LIST "RAWD:SIG").
    /// </summary>
    public sealed partial class MultisamplerModule
    {
        private const int MeterPositionSignal = 5150;
        private static readonly string[] DefaultMeterSettings = { "10", "13", "-1" };
        private const int DefaultPrecompressSpeed = 40;
        private double mMeterPressure;

        /// <summary>Bar the piston holds per count of current above FrictionCounts.</summary>
        public double BarPerCount { get; set; } = 200;
        public double FrictionCounts { get; set; } = 1;
        /// <summary>µl the closed path's solvent gives per bar (its volume times its compressibility).</summary>
        public double PathCompliance { get; set; } = 0.023;
        public double HeadVolume { get; set; } = 100;
        public string ValveType { get; set; } = "5067-4232";
        /// <summary>The angle at which the injection valve closes the meter's path.</summary>
        public int BlockingAngle { get; set; } = 180;
        public int MaxPressure { get; set; } = 1300;

        /// <summary>µl the meter has drawn.</summary>
        public double MeterPosition { get; private set; }
        public string[] MeterSettings { get; private set; } = DefaultMeterSettings;
        public int[] PrecompressSpeed { get; } = { DefaultPrecompressSpeed, 0 };
        /// <summary>The steady inject calibration as written (slope, intercept); null until then.</summary>
        public int[] SteadyInjectCalibration { get; private set; }
        /// <summary>The angle ~VALVE:POS turned the injection valve to; null while it stands at a side.</summary>
        public int? ValveAngle { get; private set; }

        /// <summary>The pressure in the meter's path: only the closed path holds one.</summary>
        public double MeterPressure { get { return MeterPathClosed ? mMeterPressure : 0; } }

        private bool MeterPathClosed
        {
            get { return ValveAngle == BlockingAngle && Server.Modules.OfType<BinaryPumpModule>().Any(p => p.OutletClosed); }
        }

        private string Metering(string header, string argument)
        {
            string[] values = argument.Length == 0 ? new string[0] : argument.Split(',').Select(v => v.Trim()).ToArray();
            switch (header)
            {
                case "ACT:METER:POS?": return MeterPosition.ToString("0.000", Invariant);
                case "SERVICE:METER:HOME":
                case "METER:HOME":
                    MoveMeter(-MeterPosition);
                    return "";
                case "SERVICE:METER:DRAW":
                    if (values.Length != 2)
                        throw new ArgumentException(argument);
                    Number(values[1], 1, 10000);
                    MoveMeter(Number(values[0], 0, 1000));
                    return "";
                case "~METER:SET":
                    if (values.Length == 0)
                        return string.Join(",", MeterSettings);
                    if (values.Length != 3 && values.Length != 5)
                        throw new ArgumentException(argument);
                    Number(values[0], 1, 100);
                    MeterSettings = values;
                    return "";
                case "~METER:COMP:PRESSURE":
                    {
                        if (values.Length != 2)
                            throw new ArgumentException(argument);
                        Number(values[0], 1, 100);
                        double limit = Number(values[1], 0, MaxPressure);
                        double force = Math.Min(limit, Math.Max(0, BarPerCount * (Number(MeterSettings[0], 1, 100) - FrictionCounts)));
                        // the piston runs to its end, unless the closed path's pressure stops it first
                        double travel = MeterPathClosed ? Math.Max(0, force - mMeterPressure) * PathCompliance : MeterPosition;
                        bool stalled = MeterPathClosed && travel <= MeterPosition;
                        travel = Math.Min(travel, MeterPosition);
                        After(500, () =>
                        {
                            MeterPosition -= travel;
                            if (MeterPathClosed)
                                mMeterPressure += travel / PathCompliance;
                            Raise("EF", stalled ? 25139 : 25140, 0);
                        });
                        return "";
                    }
                case "~METER:CWPS:SET":
                    if (values.Length == 0)
                        return string.Join(",", PrecompressSpeed);
                    if (values.Length != 2)
                        throw new ArgumentException(argument);
                    PrecompressSpeed[0] = (int)Number(values[0], 1, 1000);
                    PrecompressSpeed[1] = (int)Number(values[1], 0, 1);
                    return "";
                case "METER:CWPS:SET":
                    if (values.Length != 2)
                        throw new ArgumentException(argument);
                    SteadyInjectCalibration = values.Select(v => (int)Number(v, -10000000, 10000000)).ToArray();
                    return "";
                case "PARA:DFLT":
                    MeterSettings = DefaultMeterSettings;
                    PrecompressSpeed[0] = DefaultPrecompressSpeed;
                    PrecompressSpeed[1] = 0;
                    return "";
                case "VALVE:TYPE?": return ValveType;
                case "~VALVE:POS":
                    ValveAngle = (int)Number(argument, 0, 359);
                    return "";
                case "PRESS:MAX?": return MaxPressure.ToString(Invariant);
                case "METER:HEAD:RIGHT?": return HeadVolume.ToString("0", Invariant);
                default: return null;
            }
        }

        /// <summary>Draws (back, volume above 0) or pushes the piston: 25029 once there, 25031 if the head cannot.</summary>
        private void MoveMeter(double volume)
        {
            // a drawn volume computed from reported positions may pass the head by their rounding
            bool fits = MeterPosition + volume <= HeadVolume + 0.001;
            After(300, () =>
            {
                if (fits)
                {
                    MeterPosition = Math.Min(HeadVolume, MeterPosition + volume);
                    mMeterPressure = Math.Max(0, mMeterPressure - volume / PathCompliance);
                }
                Raise("EF", fits ? 25029 : 25031, 0);
            });
        }

        /// <summary>Its signal list: the meter's position.</summary>
        private IEnumerable<string> MeterSignals()
        {
            return new[] { "id,name,unit,frequency,hidden", MeterPositionSignal.ToString(Invariant) + ",\"MeterPosition\",ul,10,0" };
        }
    }
}
