// Stand-in for an LC instrument (see Program.cs): the multisampler's sample handler, the robot
// that moves its needles over the sample hotel (transport axes X, Y, Z1, Z2, driven by the motors
// A, B, Z1, Z2), with its tags, encoders and sensors. Not a model of real hardware.
using System;
using System.Collections.Generic;
using System.Linq;

namespace LicopModuleStandIn
{
    public abstract partial class StandInModule
    {
        /// <summary>Commands of a unit inside the module (after its own, Execute): the reply's value, "" for none, null if unknown.</summary>
        protected virtual string UnitCommand(string header, string argument)
        {
            return null;
        }
    }

    /// <summary>
    /// The sample handler (a file of its own beside MultisamplerModule's). Axes X, Y, Z1, Z2 (mm,
    /// home 0, travel down to AxisMin); X and Y move on the belt motors A (x+y) and B (x-y).
    /// SERVICE:TRANS:INIT homes the transport and initializes the sampler (state 25040, event
    /// 25026); TRANS:~MOVE:ABS x,y,z1,z2 moves there (25026 once there, 25027 if a target lies
    /// outside the travel); TRANS:~MOVE:BLOCK axis,speed,current drives an axis in the direction of
    /// the speed until it stalls on a block (beyond home: HomeBlock; below: the hotel's wall or,
    /// for Y over the reference vial space, ReferenceVialBlock), 25026; ACT:AXIS? "x,y,z1,z2";
    /// HOME:ALL; TRANS:~RUNMODE n. NEEDLE:TO:HOME (25020), PALETTE:HOME (25023).
    /// Motors 0..3 (A, B, Z1, Z2): DRIVE:SER?, DRIVE:~CALIB?, DRIVE:TYPE? n ("n,value"); their tags
    /// "Motor0".."Motor3" (TAG:UNLOCK, TAG:STAT? "Ready", TAG:GET? name,field: name,field,STR,value);
    /// DRIVE:~ENCE? n the encoder diagnosis (motor, index pulses seen, position corrections, serial
    /// errors, wrong and impossible positions, missed steps, quadrature errors, corrected
    /// position, encoder position), DRIVE:~ENCE:RSET n clears it. ~HPS:TERH? n (sensors 0..3:
    /// temperature, humidity, temperature, humidity; "n,value*100"), ACT:BTMP? the board
    /// temperature; TIME? the module's clock; HPS:~AMPS:DFLT, ~HPS:TONE, ~HPS:AR:CHECK, ~HPS:HALL
    /// and LGHT are taken.
    /// </summary>
    public sealed partial class MultisamplerModule
    {
        private const int EncoderCountsPerMm = 80;
        private readonly int[,] mEncoderErrors = new int[4, 7];
        private readonly int[] mIndexPulses = new int[4];
        private int mSamplerState = 25040;

        /// <summary>Where the axes X, Y, Z1, Z2 stand (mm).</summary>
        public double[] Axes { get; } = { -2, -2, 0, 0 };

        /// <summary>The lowest position each axis travels to (mm).</summary>
        public double[] AxisMin { get; } = { -300, -220, -90, -90 };

        /// <summary>Where each axis stalls when driven beyond its home (mm).</summary>
        public double[] HomeBlock { get; } = { 1.15, 0.85, 0.6, 0.6 };

        /// <summary>The reference vial space: from x to x (mm) the Y axis stalls at this y.</summary>
        public double[] ReferenceVialBlock { get; } = { -130, -80, -195.5 };

        /// <summary>Serial, calibration and type of the motors A, B, Z1, Z2.</summary>
        public string[] DriveSerials { get; } = { "DR00000101", "DR00000102", "DR00000103", "DR00000104" };
        public string[] DriveCalibrations { get; } = { "1.012", "0.994", "1.003", "1.008" };
        public string[] DriveTypes { get; } = { "BELT", "BELT", "SPINDLE", "SPINDLE" };

        /// <summary>The fields of each motor tag (the robot assembly's serial AS, original serial AO, belt revision BR).</summary>
        public Dictionary<string, string>[] MotorTags { get; } = Enumerable.Range(0, 4)
            .Select(_ => new Dictionary<string, string> { { "AS", "RA00001234" }, { "AO", "RA00001234" }, { "BR", "B" } }).ToArray();

        /// <summary>Temperature, humidity, temperature, humidity of the hotel's sensors.</summary>
        public double[] Sensors { get; } = { 23.5, 41.2, 24.1, 39.8 };

        public double BoardTemperature { get; set; } = 31.25;

        /// <summary>How fast the transport moves (mm/s).</summary>
        public double TransportSpeed { get; set; } = 1000;

        /// <summary>A fault of a motor's encoder: each move of the motor counts a missed step (the encoder diagnosis' sixth field).</summary>
        public bool[] EncoderFaults { get; } = new bool[4];

        protected override string UnitCommand(string header, string argument)
        {
            string value = SampleHandler(header, argument);
            if (value != null)
                Received.Add((header + " " + argument).Trim());
            return value;
        }

        protected override IEnumerable<int> StateEvents()
        {
            yield return mSamplerState;
        }

        private string SampleHandler(string header, string argument)
        {
            string[] values = argument.Split(',').Select(v => v.Trim().Trim('"', '\'')).ToArray();
            switch (header)
            {
                case "TIME?": return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString(Invariant);
                case "HPS:~AMPS:DFLT":
                case "~HPS:TONE":
                case "~HPS:AR:CHECK":
                case "~HPS:HALL":
                case "LGHT":
                case "TRANS:~RUNMODE":
                    return "";
                case "ACT:BTMP?": return BoardTemperature.ToString("0.00", Invariant);
                case "~HPS:TERH?":
                    {
                        int sensor = (int)Number(argument, 0, 3);
                        return string.Format(Invariant, "{0},{1:0}", sensor, Sensors[sensor] * 100);
                    }
                case "DRIVE:SER?": return DriveValue(argument, DriveSerials);
                case "DRIVE:~CALIB?": return DriveValue(argument, DriveCalibrations);
                case "DRIVE:TYPE?": return DriveValue(argument, DriveTypes);
                case "DRIVE:~ENCE:RSET":
                    {
                        int drive = (int)Number(argument, 0, 3);
                        for (int i = 0; i < 7; i++)
                            mEncoderErrors[drive, i] = 0;
                        mIndexPulses[drive] = 0;
                        return "";
                    }
                case "DRIVE:~ENCE?":
                    {
                        int drive = (int)Number(argument, 0, 3);
                        long position = (long)Math.Round(DrivePosition(drive, Axes) * EncoderCountsPerMm);
                        return string.Format(Invariant, "{0},{1},{2},{3}", drive, mIndexPulses[drive],
                            string.Join(",", Enumerable.Range(0, 7).Select(i => mEncoderErrors[drive, i])), position);
                    }
                case "TAG:UNLOCK": return Tag(values[0]) == null ? null : "";
                case "TAG:STAT?": return Tag(values[0]) == null ? null : Quote("Ready");
                case "TAG:GET?":
                    {
                        Dictionary<string, string> tag = Tag(values[0]);
                        string field;
                        if (tag == null || values.Length < 2)
                            return null;
                        return tag.TryGetValue(values[1], out field) ? string.Join(",", new[] { values[0], values[1], "STR", field }.Select(Quote)) : string.Join(",", new[] { values[0], values[1], "STR" }.Select(Quote));
                    }
                case "SERVICE:TRANS:INIT":
                    mSamplerState = 25039;
                    Raise("ES", mSamplerState, 0);
                    return Move(new double[4], () =>
                    {
                        mSamplerState = 25040;
                        Raise("ES", mSamplerState, 0);
                        SetNotReady(NotInitialized, false);
                    });
                case "HOME:ALL": return Move(new double[4], null);
                case "TRANS:~MOVE:ABS":
                    {
                        if (values.Length != 4)
                            throw new ArgumentException(argument);
                        return Move(values.Select((v, i) => Number(v, double.MinValue, double.MaxValue)).ToArray(), null);
                    }
                case "TRANS:~MOVE:BLOCK":
                    {
                        if (values.Length != 3)
                            throw new ArgumentException(argument);
                        int axis = (int)Number(values[0], 0, 3);
                        double speed = Number(values[1], -100, 100);
                        if (speed == 0)
                            throw new ArgumentException(argument);
                        double[] target = Axes.ToArray();
                        target[axis] = speed > 0 ? HomeBlock[axis] : Block(axis);
                        return Move(target, null, true);
                    }
                case "ACT:AXIS?": return string.Join(",", Axes.Select(a => a.ToString("0.000", Invariant)));
                case "NEEDLE:TO:HOME":
                    After(200, () => Raise("EF", 25020, 0));
                    return "";
                case "PALETTE:HOME":
                    After(200, () => Raise("EF", 25023, 0));
                    return "";
                default: return null;
            }
        }

        private string DriveValue(string argument, string[] values)
        {
            int drive = (int)Number(argument, 0, 3);
            return string.Format(Invariant, "{0},{1}", drive, Quote(values[drive]));
        }

        private Dictionary<string, string> Tag(string name)
        {
            int motor;
            return name.StartsWith("Motor") && int.TryParse(name.Substring(5), out motor) && motor >= 0 && motor < 4 ? MotorTags[motor] : null;
        }

        /// <summary>Where the axis stalls when driven below home: the hotel's wall, for Y over the reference vial space its block.</summary>
        private double Block(int axis)
        {
            if (axis == 1 && Axes[0] >= ReferenceVialBlock[0] && Axes[0] <= ReferenceVialBlock[1])
                return ReferenceVialBlock[2];
            return AxisMin[axis] - HomeBlock[axis];
        }

        /// <summary>Where a motor stands (mm of its belt or spindle): A x+y, B x-y, Z1, Z2.</summary>
        private static double DrivePosition(int drive, double[] axes)
        {
            return drive == 0 ? axes[0] + axes[1] : drive == 1 ? axes[0] - axes[1] : axes[drive];
        }

        /// <summary>
        /// Moves the transport to the target in the time its longest way takes, then reports 25026; a
        /// target outside the travel (unless a block move) ends at once with 25027.
        /// </summary>
        private string Move(double[] target, Action done, bool toBlock = false)
        {
            if (!toBlock && target.Where((t, i) => t > 0 || t < AxisMin[i]).Any())
            {
                After(50, () => Raise("EF", 25027, 0));
                return "";
            }
            double[] from = Axes.ToArray();
            double way = target.Select((t, i) => Math.Abs(t - from[i])).Max();
            After(50 + (int)(way / TransportSpeed * 1000), () =>
            {
                foreach (int drive in Enumerable.Range(0, 4).Where(d => DrivePosition(d, from) != DrivePosition(d, target)))
                {
                    mIndexPulses[drive]++;
                    if (EncoderFaults[drive])
                        mEncoderErrors[drive, 4]++;
                }
                target.CopyTo(Axes, 0);
                if (done != null)
                    done();
                Raise("EF", 25026, 0);
            });
            return "";
        }
    }
}
