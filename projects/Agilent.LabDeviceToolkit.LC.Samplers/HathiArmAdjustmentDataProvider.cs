using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Provides the washers for the Hathi Arm.
    /// </summary>
    public class HathiArmAdjustmentDataProvider
    {
        /// <summary>
        /// Represents a single mounting screw.
        /// </summary>
        public enum ScrewLocation
        {
            /// <summary>
            /// The north eastern mounting screw.
            /// </summary>
            NorthEast,

            /// <summary>
            /// The north western mounting screw.
            /// </summary>
            NorthWest,

            /// <summary>
            /// The south eastern mounting screw.
            /// </summary>
            SouthEast,

            /// <summary>
            /// The south western mounting screw.
            /// </summary>
            SouthWest
        }

        /// <summary>
        /// Returns run time adjustment data.
        /// </summary>
        public class AdjustmentData
        {
            /// <summary>
            /// Is the data valid or not?
            /// </summary>
            public bool IsValid { get; set; }

            /// <summary>
            /// The value per mounting screw location.
            /// </summary>
            public Dictionary<ScrewLocation, Double> Values { get; private set; }

            /// <summary>
            /// The washers per mounting screw location.
            /// </summary>
            public Dictionary<ScrewLocation, Washers> Washers { get; private set; }

            internal Washers WashersTemplate { get; private set; }
            /// <summary>
            /// Creates a new instance.
            /// </summary>
            /// <param name="washersTemplate">The washers each mounting screw location starts with.</param>
            public AdjustmentData(Washers washersTemplate)
            {
                // Every screw starts at NaN with the result of its own Clone call; IsValid stays
                // false until a producer has filled all four screws.
                Values = new Dictionary<ScrewLocation, Double>();
                Values.Add(ScrewLocation.NorthEast, Double.NaN);
                Values.Add(ScrewLocation.NorthWest, Double.NaN);
                Values.Add(ScrewLocation.SouthEast, Double.NaN);
                Values.Add(ScrewLocation.SouthWest, Double.NaN);
                // A null template falls back to a new Washers, so WashersTemplate is never null.
                if (washersTemplate == null)
                {
                    washersTemplate = new Washers();
                }
                WashersTemplate = washersTemplate;
                Washers = new Dictionary<ScrewLocation, Washers>();
                Washers.Add(ScrewLocation.NorthEast, washersTemplate.Clone());
                Washers.Add(ScrewLocation.NorthWest, washersTemplate.Clone());
                Washers.Add(ScrewLocation.SouthEast, washersTemplate.Clone());
                Washers.Add(ScrewLocation.SouthWest, washersTemplate.Clone());
                IsValid = false;
            }

            /// <summary>
            /// Performs an addition operation on the specified <see cref="AdjustmentData"/> instance, and returns a new instance containing the result.
            /// </summary>
            /// <param name="a">The first <see cref="AdjustmentData"/>.</param>
            /// <param name="b">The second <see cref="AdjustmentData"/>.</param>
            /// <returns>A new <see cref="AdjustmentData"/> instance containing the result; or the other parameter, if one of the parameters is null or invalid.</returns>
            public static AdjustmentData operator +(AdjustmentData a, AdjustmentData b)
            {
                // A null or invalid side returns the other operand itself, not a copy; if both are
                // unusable, b is returned as it is, which may be null.
                if (a == null || a.IsValid == false)
                {
                    return b;
                }
                if (b == null || b.IsValid == false)
                {
                    return a;
                }
                // Clear runs on the fresh instance, so the union starts empty whatever the
                // parameterless constructor may add.
                var washersAll = new Washers();
                washersAll.Clear();
                // Union of both templates: a's washers in their order, then b's washers that
                // Contains does not find, so a's indices keep their positions.
                foreach (var washer in a.WashersTemplate)
                {
                    washersAll.Add(washer);
                }
                foreach (var washer in b.WashersTemplate)
                {
                    if (!washersAll.Contains(washer))
                    {
                        washersAll.Add(washer);
                    }
                }
                var result = new AdjustmentData(washersAll);
                // Both operands passed the checks above, so the result is valid.
                result.IsValid = (a.IsValid && b.IsValid);
                result.Values[ScrewLocation.NorthEast] = CalculateSum(ScrewLocation.NorthEast, a, b);
                result.Values[ScrewLocation.NorthWest] = CalculateSum(ScrewLocation.NorthWest, a, b);
                result.Values[ScrewLocation.SouthEast] = CalculateSum(ScrewLocation.SouthEast, a, b);
                result.Values[ScrewLocation.SouthWest] = CalculateSum(ScrewLocation.SouthWest, a, b);

                foreach (ScrewLocation location in result.Washers.Keys)
                {
                    // Stacks are worked out from the summed height per screw, not by adding the
                    // washers of a and b.
                    result.Washers[location].SetDistance(result.Values[location]);
                }

                // Smallest count per washer index across the four screws, starting at
                // Int32.MaxValue so the first location sets it. A stack common to all four screws
                // only lifts the arm evenly, so it is taken out below. Example for one index:
                // counts 3, 1, 2, 1 give a minimum of 1 and leave 2, 0, 1, 0.
                var zeroArray = Enumerable.Repeat(Int32.MaxValue, washersAll.Count).ToArray();
                foreach (ScrewLocation location in result.Washers.Keys)
                {
                    for (int i = 0; i < washersAll.Count; i++)
                    {
                        zeroArray[i] = Math.Min(zeroArray[i], result.Washers[location][i].Count);
                    }
                }

                foreach (ScrewLocation location in result.Washers.Keys)
                {
                    for (int i = 0; i < washersAll.Count; i++)
                    {
                        // Only washer counts are reduced; Values keep the unreduced sums. The
                        // index i runs over washersAll's positions, and each location's washers
                        // came from a Clone of washersAll in the constructor.
                        result.Washers[location][i].Count -= zeroArray[i];
                    }
                }

                return result;
            }

            private static double CalculateSum(ScrewLocation location, AdjustmentData a, AdjustmentData b)
            {
                if (a == null || !a.IsValid || b == null || !b.IsValid)
                {
                    return Double.NaN;
                }
                else
                {
                    // A NaN on either side carries through into the sum.
                    return a.Values[location] + b.Values[location];
                }
            }

            private static double CalculateArithmeticMean(ScrewLocation location, AdjustmentData a, AdjustmentData b)
            {
                if (a == null || !a.IsValid || b == null || !b.IsValid)
                {
                    return Double.NaN;
                }
                else
                {
                    return ((a.Values[location] + b.Values[location]) * 0.5);
                }
            }
        }

        /// <summary>
        /// Gets or sets the instrument this provider is linked to.
        /// </summary>
        public IxteVexDevDrv Instrument { get; set; }

        /// <summary>
        /// Gets or sets the module this provider is linked to.
        /// </summary>
        public LC1100Module Module { get; set; }

        /// <summary>
        /// Gets the washer limits.
        /// </summary>
        public Washers Washers { get; set; }

        /// <summary>
        /// Gets or sets the robot constant S down >default: 302.0 mm<.
        /// </summary>
        public decimal ConstantSDown { get; set; }

        /// <summary>
        /// Gets or sets the robot constant S top >default: 450.0 mm<.
        /// </summary>
        public decimal ConstantSTop { get; set; }

        /// <summary>
        /// Gets ore sets the robot constant N >default: 44.0 mm<.
        /// </summary>
        public decimal ConstantN { get; set; }

        internal String BufferName { get; }

        /// <summary>
        /// Gets the last list request.
        /// </summary>
        public string LastListData { get; private set; }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="instrument">The instrument this provider is linked to.</param>
        /// <param name="module">The module this provider is linked to.</param>
        /// <param name="washers">The washer limits.</param>
        public HathiArmAdjustmentDataProvider(IxteVexDevDrv instrument, LC1100Module module, Washers washers)
        {
            Instrument = instrument;
            Module = module;
            // A null argument is replaced, so every AdjustmentData built from Washers gets a
            // template.
            Washers = washers == null ? new Washers() : washers;
            ConstantSDown = 302.0M;
            ConstantSTop = 450.0M;
            ConstantN = 44.0M;
            // List read by GetAngles through a LIST command.
            BufferName = "ROBOTCALIBPARAMS:S";
            LastListData = String.Empty;
        }

        /// <summary>
        /// Returns the user friendly name of the specified <see cref="ScrewLocation"/>.
        /// </summary>
        /// <param name="location">The mounting screw location.</param>
        /// <returns>The user friendly name.</returns>
        public static String GetUserFriendlyName(ScrewLocation location)
        {
            switch (location)
            {
                case ScrewLocation.NorthEast:
                    return Strings.NorthEast;
                case ScrewLocation.NorthWest:
                    return Strings.NorthWest;
                case ScrewLocation.SouthEast:
                    return Strings.SouthEast;
                case ScrewLocation.SouthWest:
                    return Strings.SouthWest;
                default:
                    // Values outside the four named members fall back to the enum's own text.
                    return location.ToString();
            }
        }

        /// <summary>
        /// Returns the adjustment data per screw location.
        /// </summary>
        /// <returns>The <see cref="AdjustmentData"/> instance per mounting screw.</returns>
        public HathiArmAdjustmentDataProvider.AdjustmentData GetAdjustmentData()
        {
            double phiRadian;
            double gammaRadian;
            // Horizontal data is built first and vertical data only when that is valid. Any
            // failure, including a NaN phi, ends in an invalid AdjustmentData with the provider's
            // washers and all values NaN.
            if (GetAngles(out phiRadian, out gammaRadian))
            {
                var washerData1 = GetHorizontalAdjustmentData(gammaRadian);
                if (washerData1.IsValid)
                {
                    var washerData2 = GetVerticalAdjustmentData(phiRadian);
                    if (washerData2.IsValid)
                    {
                        // Per-screw sum of both corrections, with the washers shared by all four
                        // screws taken out.
                        return washerData1 + washerData2;
                    }
                }
            }
            return new AdjustmentData(this.Washers);
        }

        /// <summary>
        /// Returns the data for the horizontal adjustment per screw location.
        /// </summary>
        /// <param name="gammaRadian">The radian used in calculation.</param>
        /// <returns>The <see cref="AdjustmentData"/> instance per mounting screw.</returns>
        public HathiArmAdjustmentDataProvider.AdjustmentData GetHorizontalAdjustmentData(double gammaRadian)
        {
            var result = new AdjustmentData(this.Washers);
            // A NaN gamma leaves all values NaN and IsValid false.
            if (Double.IsNaN(gammaRadian))
            {
                return result;
            }
            double tanWidth = 140.0d;
            // Example: gamma 0.01 rad gives 140 × tan(0.01) ≈ 1.40 mm; gamma 0 gives 0 on every
            // screw.
            var m = (Math.Abs(tanWidth * Math.Tan(gammaRadian)));
            // Negative gamma raises the south screws, zero or positive gamma the north screws.
            if (gammaRadian < 0.0)
            {
                result.Values[ScrewLocation.NorthEast] = 0.0;
                result.Values[ScrewLocation.NorthWest] = 0.0;
                result.Values[ScrewLocation.SouthEast] = m;
                result.Values[ScrewLocation.SouthWest] = m;
                result.Washers[ScrewLocation.NorthEast].SetDistance(0.0);
                result.Washers[ScrewLocation.NorthWest].SetDistance(0.0);
                result.Washers[ScrewLocation.SouthEast].SetDistance(m);
                result.Washers[ScrewLocation.SouthWest].SetDistance(m);
            }
            else
            {
                result.Values[ScrewLocation.NorthEast] = m;
                result.Values[ScrewLocation.NorthWest] = m;
                result.Values[ScrewLocation.SouthEast] = 0.0;
                result.Values[ScrewLocation.SouthWest] = 0.0;
                result.Washers[ScrewLocation.NorthEast].SetDistance(m);
                result.Washers[ScrewLocation.NorthWest].SetDistance(m);
                result.Washers[ScrewLocation.SouthEast].SetDistance(0.0);
                result.Washers[ScrewLocation.SouthWest].SetDistance(0.0);
            }
            result.IsValid = true;
            return result;
        }

        /// <summary>
        /// Returns the data for the vertical adjustment per screw location.
        /// </summary>
        /// <param name="phiRadian">The radian used in calculation.</param>
        /// <returns>The <see cref="AdjustmentData"/> instance per mounting screw.</returns>
        public HathiArmAdjustmentDataProvider.AdjustmentData GetVerticalAdjustmentData(double phiRadian)
        {
            var result = new AdjustmentData(this.Washers);
            if(Double.IsNaN(phiRadian))
            {
                return result;
            }
            // Example: phi 0.05 rad with N 44 gives 44 × sin(0.05) ≈ 2.20 mm.
            var n = Math.Abs(Convert.ToDouble(ConstantN) * Math.Sin(phiRadian));
            // Negative phi raises the east screws, zero or positive phi the west screws.
            if (phiRadian < 0.0)
            {
                result.Values[ScrewLocation.NorthEast] = n;
                result.Values[ScrewLocation.SouthEast] = n;
                result.Values[ScrewLocation.NorthWest] = 0.0;
                result.Values[ScrewLocation.SouthWest] = 0.0;
                result.Washers[ScrewLocation.NorthEast].SetDistance(n);
                result.Washers[ScrewLocation.SouthEast].SetDistance(n);
                result.Washers[ScrewLocation.NorthWest].SetDistance(0.0);
                result.Washers[ScrewLocation.SouthWest].SetDistance(0.0);
            }
            else
            {
                result.Values[ScrewLocation.NorthEast] = 0.0;
                result.Values[ScrewLocation.SouthEast] = 0.0;
                result.Values[ScrewLocation.NorthWest] = n;
                result.Values[ScrewLocation.SouthWest] = n;
                result.Washers[ScrewLocation.NorthEast].SetDistance(0.0);
                result.Washers[ScrewLocation.SouthEast].SetDistance(0.0);
                result.Washers[ScrewLocation.NorthWest].SetDistance(n);
                result.Washers[ScrewLocation.SouthWest].SetDistance(n);
            }
            result.IsValid = true;
            return result;
        }

        /// <summary>
        /// Gets the angles for <paramref name="phiRadian"/> and <paramref name="gammaRadian"/> from robot.
        /// </summary>
        /// <param name="phiRadian">The phi angle [in radian].</param>
        /// <param name="gammaRadian">The gamma angle [in radian].</param>
        /// <returns>true, if the gamma angle could be read; otherwise, false.</returns>
        public bool GetAngles(out double phiRadian, out double gammaRadian)
        {
            // Both angles start as NaN so a missing entry stays NaN; LastListData is reset before
            // the query.
            phiRadian = Double.NaN;
            gammaRadian = Double.NaN;
            this.LastListData = String.Empty;
            var d = new Dictionary<int, Dictionary<int, string>>();
            if (!QueryListStringValues(BufferName, d))
            {
                return false;
            }
            // Only entries after a "Global" entry in the same row are read, since the flag resets
            // for each row.
            foreach (var index1 in d.Keys)
            {
                var isGlobalSelection = false;
                foreach (var index2 in d[index1].Keys)
                {
                    if (d[index1][index2].StartsWith("Global"))
                    {
                        isGlobalSelection = true;
                    }
                    else if (isGlobalSelection)
                    {
                        //the phi angle
                        if (d[index1][index2].StartsWith("NomToRobot(Phi="))
                        {
                            // Phi is parsed with the invariant culture as degrees and converted to
                            // radians. For example, a value "NomToRobot(Phi=1.5, Off_y=3.2)"
                            // splits on the comma into "NomToRobot(Phi=1.5" and " Off_y=3.2)", so
                            // only the Off_y part needs its closing parenthesis trimmed.
                            double phiDegree;
                            if(double.TryParse(d[index1][index2].Replace("NomToRobot(Phi=", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out phiDegree))
                            {
                                phiRadian = ConvertDegreeToRadian(phiDegree);
                            }
                            continue;
                        }
                        //the gamma angle
                        if (d[index1][index2].StartsWith(" Off_y="))
                        {
                            decimal offY;
                            if (decimal.TryParse(d[index1][index2].Replace(" Off_y=", string.Empty).TrimEnd(')'), NumberStyles.Float, CultureInfo.InvariantCulture, out offY))
                            {
                                // Returns as soon as a valid Off_y is read, so phi is only set
                                // when its entry came earlier; true does not mean phi was found.
                                gammaRadian = CalculateGammaRadian(ConstantSDown, ConstantSTop, offY);
                                return true;
                            }
                            continue;
                        }
                    }
                }
            }
            // Reached when no parsable Off_y follows a "Global" entry in any row.
            return false;
        }

        /// <summary>
        /// Calculates the gamma angle.
        /// </summary>
        /// <param name="sDown">The robot constant S down.</param>
        /// <param name="sTop">The robot constant S top.</param>
        /// <param name="offsetY">The y offset.</param>
        /// <returns>The gamma angle [in radian].</returns>
        public double CalculateGammaRadian(decimal sDown, decimal sTop, decimal offsetY)
        {        
            // Positive offsets are divided by sDown, zero and negative ones by sTop. Example: 3.02
            // / 302 = 0.01, and asin gives about 0.0100002 rad. A ratio beyond ±1 makes Math.Asin
            // return NaN, which makes the horizontal data invalid; a zero constant on the chosen
            // side throws DivideByZeroException from the decimal division.
            return (Math.Asin(Convert.ToDouble(offsetY / (offsetY > 0 ? sDown : sTop))));
        }

        private double ConvertDegreeToRadian(double degree) => ((Math.PI * degree) / 180.0);

        private double ConvertRadianToDegree(double radian) => (radian * (180 / Math.PI));

        private LCReplyData SendCommand(string command)
        {
            // Instrument is checked for null before its Connection is read. The reply built here
            // carries code "99999", the invariant-culture message in CodeDescription and the
            // localized one in CodeDescriptionLocalized.
            if (this.Instrument == null || !this.Instrument.Connection.Connected || this.Module == null)
            {
                return new LCReplyData() { Type = LCReplyData.ReplyType.ReplyError, Code = "99999", CodeDescription = Strings.ResourceManager.GetString("ErrorInstrumentOrModuleNotSet", CultureInfo.InvariantCulture), CodeDescriptionLocalized = Strings.ErrorInstrumentOrModuleNotSet };
            }
            else
            {
                return this.Instrument.Send(this.Module, command);
            }
        }

        private void SetLastListData(LCListData listData)
        {
            // Cleared first so a null list leaves it empty; each non-empty value becomes one
            // bracketed line.
            LastListData = String.Empty;
            if (listData != null)
            {
                foreach (LCListDataRecord listDataRecord in listData.Data)
                {
                    foreach (var value in listDataRecord.Values)
                    {
                        if (!String.IsNullOrEmpty(value))
                        {
                            LastListData += String.Format("[{0}]{1}", value, System.Environment.NewLine);
                        }
                    }
                }
            }
        }

        private bool QueryListDoubleValues(String listName, Dictionary<int, Dictionary<int, Double>> listValues)
        {
            // Output and LastListData are cleared first, so a failed query leaves both empty.
            listValues.Clear();
            LastListData = String.Empty;
            LCReplyData replyData = this.SendCommand(string.Format("LIST \"{0}\"", listName));
            if (replyData == null || !replyData.IsAcceptedCommand)
            {
                return false;
            }
            // additional data is of type ListData
            if (replyData.AdditionalLabDeviceData == null)
            {
                return false;
            }
            // The as-cast gives null for any other payload type, and the overload then returns
            // false.
            return this.QueryListDoubleValues(replyData.AdditionalLabDeviceData as LCListData, listValues);
        }

        private bool QueryListStringValues(String listName, Dictionary<int, Dictionary<int, String>> listValues)
        {
            listValues.Clear();
            LastListData = String.Empty;
            LCReplyData replyData = this.SendCommand(string.Format("LIST \"{0}\"", listName));
            if (replyData == null || !replyData.IsAcceptedCommand)
            {
                return false;
            }
            // additional data is of type ListData
            if (replyData.AdditionalLabDeviceData == null)
            {
                return false;
            }
            return this.QueryListStringValues(replyData.AdditionalLabDeviceData as LCListData, listValues);
        }

        private bool QueryListDoubleValues(LCListData listData, Dictionary<int, Dictionary<int, Double>> listValues)
        {
            this.SetLastListData(listData);
            // list data can be null, if command was accepted, but there is no program loaded
            if (listData == null)
            {
                return false;
            }

            int index1 = -1;
            int index2 = -1;

            if (listData != null)
            {
                double value;
                foreach (LCListDataRecord listDataRecord in listData.Data)
                {
                    foreach (var item in listDataRecord.Values)
                    {
                        // index1 counts every value across all records, including empty ones,
                        // which get an empty inner dictionary; index2 restarts for each value.
                        index1 += 1;
                        Dictionary<int, double> data = new Dictionary<int, double>();
                        listValues.Add(index1, data);
                        if (!String.IsNullOrEmpty(item))
                        {
                            index2 = -1;
                            string[] values = item.Split(',');
                            foreach (string subItem in values)
                            {
                                index2 += 1;
                                if (!String.IsNullOrEmpty(subItem))
                                {
                                    // Empty or unparsable segments become NaN, so segment
                                    // positions stay aligned.
                                    if (!double.TryParse(subItem, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
                                    {
                                        value = Double.NaN;
                                    }
                                }
                                else
                                {
                                    value = Double.NaN;
                                }
                                data.Add(index2, value);
                            }
                        }
                    }
                }
            }
            return true;
        }

        private bool QueryListStringValues(LCListData listData, Dictionary<int, Dictionary<int, String>> listValues)
        {
            this.SetLastListData(listData);
            // list data can be null, if command was accepted, but there is no program loaded
            if (listData == null)
            {
                return false;
            }

            int index1 = -1;
            int index2 = -1;

            if (listData != null)
            {
                foreach (LCListDataRecord listDataRecord in listData.Data)
                {
                    foreach (var item in listDataRecord.Values)
                    {
                        index1 += 1;
                        Dictionary<int, String> data = new Dictionary<int, String>();
                        listValues.Add(index1, data);
                        if (!String.IsNullOrEmpty(item))
                        {
                            index2 = -1;
                            string[] values = item.Split(',');
                            foreach (string subItem in values)
                            {
                                index2 += 1;
                                // Segments are stored as they are, including empty ones and
                                // leading spaces.
                                data.Add(index2, subItem);
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
