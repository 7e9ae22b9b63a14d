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
    /// HOME:ALL; TRANS:~RUNMODE n. NEEDLE:TO:HOME puts the needle into its seat (25020; NeedlePosition,
    /// MultisamplerModule.Needles.cs), PALETTE:HOME (25023).
    /// Motors 0..3 (A, B, Z1, Z2): DRIVE:SER?, DRIVE:~CALIB?, DRIVE:TYPE? n ("n,value"); their tags
    /// "Motor0".."Motor3" (TAG:UNLOCK, TAG:STAT? "Ready", TAG:GET? name,field: name,field,STR,value);
    /// DRIVE:~ENCE? n the encoder diagnosis (motor, index pulses seen, position corrections, serial
    /// errors, wrong and impossible positions, missed steps, quadrature errors, corrected
    /// position, encoder position), DRIVE:~ENCE:RSET n clears it. ~HPS:TERH? n (sensors 0..3:
    /// temperature, humidity, temperature, humidity; "n,value*100"), ACT:BTMP? the board
    /// temperature; TIME? the module's clock; HPS:~AMPS:DFLT, ~HPS:TONE, ~HPS:AR:CHECK, ~HPS:HALL
    /// and LGHT are taken.
    /// Auto referencing: SAMPLER:AUTOREF w (w 1: with the wash port) touches the reference pin,
    /// each needle's park station (needle 2 always, needle 1 with option DUAL_NEEDLE:
    /// NEEDLE:~EXIST? n "n,0|1") and the hotel's 8 floors by 2 rooms, finds how far each sits from
    /// its CAD place (its Deviation) and stores that as its offset (events 25090 pin, 25093 each
    /// needle, 25096 hotel, 25032 done; clears the not-ready "auto referencing required"). The
    /// stored offsets: HPS:GEO:OFFSET:LOBBY? (pin) "x,y,z", :NEEDLE? n "n,x,y,z", :HOTEL? f,r
    /// "f,r,x,y,z", :WASH?; CAD places HPS:GEO:~ABS:POS? 'name' "name,x,y,z". Diagnosis buffers
    /// AR_NDLE_REPO (per needle: time, 0, needle, offset x, y, z, then the park station's heights
    /// and motor currents), TPPIN (time, touch position, RP_POS_X_LEFT|RIGHT, RP_POS_Y_FRONT|BACK)
    /// and AR_WASH_VALIDATE. ACT:CNT? "name" the counters: the distance (m) each axis and motor
    /// moved (ADISX|Y|Z1|Z2|A|B), hotel accesses (HPAC), needle homes (NCNT1|2), seat contacts (SCNT1|2).
    /// HOTEL:SENSE senses the hotel's drawers; then auto referencing is required (not ready bit 21).
    /// On the signal monitor (RDSIGMON) the axes' positions and the motors' currents while they move
    /// (HandlerSignal; 1000 counts per mm or mA).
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

        /// <summary>The current (mA) each motor A, B, Z1, Z2 draws against its friction while it moves.</summary>
        public double[] MotorFriction { get; } = { 260, 260, 180, 180 };

        // the last move: where it started, where it goes, from when to when the axes travel
        private readonly double[] mMoveFrom = new double[4];
        private double[] mMoveTo;
        private DateTime mMoveStart, mMoveEnd;

        /// <summary>A fault of a motor's encoder: each move of the motor counts a missed step (the encoder diagnosis' sixth field).</summary>
        public bool[] EncoderFaults { get; } = new bool[4];

        /// <summary>The CAD places of the reference pin, the needle park station and the hotel.</summary>
        public Dictionary<string, double[]> CadPlaces { get; } = new Dictionary<string, double[]>
        {
            { "REF_BASE_PIN_VIRT", new[] { -150.0, -180.0, -60.0 } },
            { "REF_NEEDLE_HOLDER_PARK_LEFT", new[] { -280.0, -10.0, -45.0 } },
            { "REF_HOTEL", new[] { -20.0, -40.0, -30.0 } },
        };

        /// <summary>How far each part sits from its CAD place (x, y, z mm): "LOBBY" (pin), "NEEDLE n", "HOTEL f,r", "WASH".</summary>
        public Dictionary<string, double[]> Deviation { get; } = new Dictionary<string, double[]>
        {
            { "LOBBY", new[] { 0.12, -0.08, 0.05 } },
            { "NEEDLE 1", new[] { 0.21, 0.04, -0.11 } },
            { "NEEDLE 2", new[] { -0.06, 0.15, 0.09 } },
            { "WASH", new[] { 0.3, -0.2, 0.1 } },
        };

        /// <summary>Whether the sampler sensed the drawers of its hotel (HOTEL:SENSE).</summary>
        public bool HotelSensed { get; private set; }

        /// <summary>The offsets auto referencing stored, by the same names as Deviation.</summary>
        public Dictionary<string, double[]> StoredOffsets { get; } = new Dictionary<string, double[]>();

        private readonly List<string> mNeedleRepo = new List<string>();
        private readonly List<string> mPinTouches = new List<string>();

        private bool NeedleExists(int needle)
        {
            return needle == 2 || (Options ?? "").Contains("DUAL_NEEDLE");
        }

        private double[] DeviationOf(string part)
        {
            double[] deviation;
            if (Deviation.TryGetValue(part, out deviation))
                return deviation;
            // a hotel room: the hotel's frame tilts a little from floor to floor
            string[] place = part.Substring(6).Split(',');
            int floor = int.Parse(place[0], Invariant), room = int.Parse(place[1], Invariant);
            return new[] { 0.02 * floor, -0.01 * room, 0.015 * floor };
        }

        private string Offset(string part)
        {
            double[] offset;
            if (!StoredOffsets.TryGetValue(part, out offset))
                offset = new double[3];
            return string.Join(",", offset.Select(v => v.ToString("0.000", Invariant)));
        }

        private void AutoReference(bool washPort)
        {
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            double[] pin = DeviationOf("LOBBY");
            double[] cadPin = CadPlaces["REF_BASE_PIN_VIRT"];
            StoredOffsets["LOBBY"] = pin.ToArray();
            // the pin (2 mm across) touched from each side
            mPinTouches.Clear();
            mPinTouches.Add(string.Format(Invariant, "{0},{1:0.000},RP_POS_X_LEFT", now, cadPin[0] + pin[0] - 1));
            mPinTouches.Add(string.Format(Invariant, "{0},{1:0.000},RP_POS_X_RIGHT", now, cadPin[0] + pin[0] + 1));
            mPinTouches.Add(string.Format(Invariant, "{0},{1:0.000},RP_POS_Y_FRONT", now, cadPin[1] + pin[1] - 1));
            mPinTouches.Add(string.Format(Invariant, "{0},{1:0.000},RP_POS_Y_BACK", now, cadPin[1] + pin[1] + 1));
            Raise("EF", 25090, 0);
            double[] park = CadPlaces["REF_NEEDLE_HOLDER_PARK_LEFT"];
            foreach (int needle in new[] { 1, 2 }.Where(NeedleExists))
            {
                double[] deviation = DeviationOf("NEEDLE " + needle);
                StoredOffsets["NEEDLE " + needle] = deviation.ToArray();
                double z = park[2] + deviation[2];
                // heights (mm) where Z1 stalls on the park station, the blocks of Z2, where the needle is fetched
                // and touches the seat, and the spring; the motor currents (mA) there
                mNeedleRepo.Add(string.Join(",", new object[] { now, 0, needle, deviation[0], deviation[1], deviation[2],
                    z - 2, z - 12.5, z + 12.5, z - 1, z - 11, z - 3.5, 310, z - 4, 180, 420, z - 2.1, 510 }
                    .Select(v => string.Format(Invariant, v is double ? "{0:0.000}" : "{0}", v))));
                Raise("EF", 25093, needle);
            }
            for (int floor = 1; floor <= 8; floor++)
                for (int room = 1; room <= 2; room++)
                    StoredOffsets[string.Format(Invariant, "HOTEL {0},{1}", floor, room)] = DeviationOf(string.Format(Invariant, "HOTEL {0},{1}", floor, room)).ToArray();
            Raise("EF", 25096, 0);
            if (washPort)
                StoredOffsets["WASH"] = DeviationOf("WASH").ToArray();
            SetNotReady(AutoReferencingBit, false);
            Raise("EF", 25032, 0);
        }

        protected override DiagBuffer TestRows(string name)
        {
            switch (name)
            {
                case "AR_NDLE_REPO": return new DiagBuffer(mNeedleRepo, 0, 0);
                case "TPPIN": return new DiagBuffer(mPinTouches, 0, 0);
                case "AR_WASH_VALIDATE": return StoredOffsets.ContainsKey("WASH") ? new DiagBuffer(new[] { "WASH," + Offset("WASH") }, 0, 0) : null;
                default: return null;
            }
        }

        private void Count(string counter, double amount)
        {
            double value;
            Counters.TryGetValue(counter, out value);
            Counters[counter] = value + amount;
        }

        protected override string UnitCommand(string header, string argument)
        {
            string value = SampleHandler(header, argument);
            if (value != null)
                Received.Add((header + " " + argument).Trim());
            return value;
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
                    new[] { -1, 0, 0, 0, 0 }.CopyTo(NeedlePosition, 0);
                    Count("NCNT" + NeedleUse.ToString(Invariant), 1);
                    After(200, () => Raise("EF", 25020, 0));
                    return "";
                case "NEEDLE:~EXIST?":
                    {
                        int needle = (int)Number(argument, 1, 2);
                        return string.Format(Invariant, "{0},{1}", needle, NeedleExists(needle) ? 1 : 0);
                    }
                case "HOTEL:SENSE":
                    // the drawers found in the hotel are the drawers installed; the auto referencing must follow
                    HotelSensed = true;
                    SetNotReady(AutoReferencingBit, true);
                    return "";
                case "SAMPLER:AUTOREF":
                    {
                        bool washPort = Number(argument, 0, 1) == 1;
                        // touching every part takes the robot a while
                        After(1500, () => AutoReference(washPort));
                        return "";
                    }
                case "HPS:GEO:OFFSET:LOBBY?": return Offset("LOBBY");
                case "HPS:GEO:OFFSET:WASH?": return Offset("WASH");
                case "HPS:GEO:OFFSET:NEEDLE?":
                    {
                        int needle = (int)Number(argument, 1, 2);
                        return needle.ToString(Invariant) + "," + Offset("NEEDLE " + needle);
                    }
                case "HPS:GEO:OFFSET:HOTEL?":
                    {
                        if (values.Length != 2)
                            throw new ArgumentException(argument);
                        int floor = (int)Number(values[0], 1, 8), room = (int)Number(values[1], 1, 2);
                        return string.Format(Invariant, "{0},{1},{2}", floor, room, Offset(string.Format(Invariant, "HOTEL {0},{1}", floor, room)));
                    }
                case "HPS:GEO:~ABS:POS?":
                    {
                        double[] place;
                        if (!CadPlaces.TryGetValue(values[0], out place))
                            throw new ArgumentException(argument);
                        return Quote(values[0]) + "," + string.Join(",", place.Select(v => v.ToString("0.000", Invariant)));
                    }
                case "ACT:CNT?":
                    {
                        double count;
                        Counters.TryGetValue(values[0], out count);
                        return Quote(values[0]) + "," + count.ToString(count % 1 == 0 ? "0" : "0.000", Invariant);
                    }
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

        /// <summary>
        /// The sample handler's signals on the signal monitor at a time (on their way during a
        /// move): 5160..5163 where the axes X, Y, Z1, Z2 stand (mm), 5164..5167 the current of the
        /// motors A, B, Z1, Z2 (mA: a moving motor's friction, signed as it turns); null for others.
        /// </summary>
        private double? HandlerSignal(int signal, DateTime time)
        {
            if (signal < 5160 || signal > 5167)
                return null;
            double[] axes = Axes;
            bool moving = mMoveTo != null && time > mMoveStart && time < mMoveEnd;
            if (mMoveTo != null)
            {
                double part = time <= mMoveStart ? 0 : time >= mMoveEnd ? 1 : (time - mMoveStart).TotalMilliseconds / (mMoveEnd - mMoveStart).TotalMilliseconds;
                axes = mMoveFrom.Select((f, i) => f + (mMoveTo[i] - f) * part).ToArray();
            }
            if (signal < 5164)
                return axes[signal - 5160];
            int drive = signal - 5164;
            return moving ? Math.Sign(DrivePosition(drive, mMoveTo) - DrivePosition(drive, mMoveFrom)) * MotorFriction[drive] : 0;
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
            from.CopyTo(mMoveFrom, 0);
            mMoveTo = target.ToArray();
            mMoveStart = DateTime.UtcNow.AddMilliseconds(50);
            mMoveEnd = mMoveStart.AddMilliseconds((int)(way / TransportSpeed * 1000));
            After(50 + (int)(way / TransportSpeed * 1000), () =>
            {
                string[] axisNames = { "X", "Y", "Z1", "Z2" }, motorNames = { "A", "B", "Z1", "Z2" };
                for (int i = 0; i < 4; i++)
                {
                    Count("ADIS" + axisNames[i], Math.Abs(target[i] - from[i]) / 1000);
                    if (i < 2)
                        Count("ADIS" + motorNames[i], Math.Abs(DrivePosition(i, target) - DrivePosition(i, from)) / 1000);
                }
                foreach (int drive in Enumerable.Range(0, 4).Where(d => DrivePosition(d, from) != DrivePosition(d, target)))
                {
                    mIndexPulses[drive]++;
                    if (EncoderFaults[drive])
                        mEncoderErrors[drive, 4]++;
                }
                target.CopyTo(Axes, 0);
                if (done != null)
                    done();
                // the move's last samples go out before its end, which it reports once settled (300 ms)
                TickSignalMonitor(DateTime.UtcNow);
                After(300, () => Raise("EF", 25026, 0));
            });
            return "";
        }
    }
}
