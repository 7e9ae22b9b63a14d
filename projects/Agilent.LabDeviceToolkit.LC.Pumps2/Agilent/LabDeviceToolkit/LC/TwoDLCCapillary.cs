/*
 * Models a capillary as an ODF object: it reads length, inner diameter, volume and three text
 * fields from JSON, writes them back as JSON, and offers static helpers that relate a cylinder's
 * diameter, length and volume and combine flow resistances. Construction and AssignJson both call
 * Reset and then Initialize, so fields the JSON does not set start at NaN or empty. ToOdfJson
 * writes back the same keys that Initialize reads.
 */
using System;
using System.Globalization;
using System.Text;

namespace Agilent.LabDeviceToolkit.LC
{
    public class TwoDLCCapillary : OdfObjectData
    {
        #region Public Properties

        public double Length
        {
            get;
            set;
        }

        public double Diameter
        {
            get;
            set;
        }

        public double Volume
        {
            get;
            set;
        }

        public string PossibleFunction
        {
            get;
            set;
        }

        public string TypeFromOdf
        {
            get;
            set;
        }

        public string UserString
        {
            get;
            set;
        }

        #endregion

        #region Public Method

        public TwoDLCCapillary()
        {
            Reset();
        }

        /// <summary>
        /// The base constructor runs with the JSON first. Reset then clears the local fields, and
        /// Initialize fills them from the same JSON.
        /// </summary>
        public TwoDLCCapillary(string json)
            : base(json)
        {
            Reset();
            Initialize(json);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Calls Reset before Initialize, so values from an earlier assignment do not remain when
        /// the new JSON is parsed.
        /// </summary>
        public override bool AssignJson(string json)
        {
            Reset();
            return Initialize(json);
        }

        /// <summary>
        /// Numbers use the invariant culture, so a value like 0.5 is always written with a dot and
        /// not a culture's comma. Diameter goes under the "ID" key, which Initialize also reads
        /// into Diameter. Only the three text properties are passed through EscapeJson.
        /// </summary>
        public override string ToOdfJson()
        {
            return string.Format(CultureInfo.InvariantCulture, "{{\".KEYS\":{{\"NAMEKEY\":\"{0}\",\"TYPENAME\":\"{1}\",\"dbvolume\":\"{2}\",\"objectid\":{3},\"usercookie\":\"{4}\"}},\"ID\":{5},\"LENGTH\":{6},\"PHYVOLUME\":{7},\"POSSIBLEFUNCTION\":\"{8}\",\"TYPE\":\"{9}\",\"USERSTRING\":\"{10}\"}}",
                                NameKey,
                                TypeName,
                                DBVolume,
                                ObjectID,
                                UserCookie,
                                Diameter,
                                Length,
                                Volume,
                                EscapeJson(PossibleFunction),
                                EscapeJson(TypeFromOdf),
                                EscapeJson(UserString));
        }

        private static string EscapeJson(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var sb = new StringBuilder(value.Length);
            foreach (var c in value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// NaN marks a dimension that has not been set, unlike an empty string for the text fields.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            Diameter = double.NaN;
            Length = double.NaN;
            Volume = double.NaN;
            PossibleFunction = string.Empty;
            TypeFromOdf = string.Empty;
            UserString = string.Empty;
        }

        /// <summary>
        /// Solves V = π·r²·L for L. For example, diameter 2 and volume π give r = 1 and length 1. A
        /// zero diameter divides by zero and yields infinity or NaN.
        /// </summary>
        public static double CalculateLength(double diameter, double volume)
        {
            var halfDiameter = diameter * 0.5;
            return volume / (Math.PI * Math.Pow(halfDiameter, 2));
        }

        /// <summary>
        /// The inverse of CalculateLength: diameter 2 and length 1 give π.
        /// </summary>
        public static double CalculateVolume(double diameter, double length)
        {
            var halfDiameter = diameter * 0.5;
            return (Math.PI * Math.Pow(halfDiameter, 2)) * length;
        }

        /// <summary>
        /// Solves V = π·(d/2)²·L for d. For example, length 1 and volume π give 2·√1 = 2.
        /// </summary>
        public static double CalculateDiameter(double length, double volume)
        {
            return 2 * Math.Sqrt(volume / (Math.PI * length));
        }

        /// <summary>
        /// Each term is length divided by radius to the fourth power, a flow-resistance measure.
        /// The transfer capillary counts twice. The result is one plus the ratio of sample loop and
        /// transfer resistance to bridge resistance. For example, all lengths 1 and all diameters 2
        /// give r = 1, 1 and 2 times 1, so the result is 1 + (1 + 2) / 1 = 4.
        /// </summary>
        public static double GetASMFactor(double lengthSampleLoop, double diameterSampleLoop, double lengthTransferCapillary, double diameterTransferCapillary, double lengthAsmBridgeCapillary, double diameterAsmBridgeCapillary)
        {
            var rSampleLoop = lengthSampleLoop / (Math.Pow(diameterSampleLoop * 0.5, 4));
            var rTransferCapillary = 2 * lengthTransferCapillary / (Math.Pow(diameterTransferCapillary * 0.5, 4));
            var rAsmBridgeCapillary = lengthAsmBridgeCapillary / (Math.Pow(diameterAsmBridgeCapillary * 0.5, 4));

            return 1 + ((rSampleLoop + rTransferCapillary) / rAsmBridgeCapillary);
        }

        /// <summary>
        /// Builds an instance with zero dimensions from fixed JSON. The user string marks it as a
        /// placeholder.
        /// </summary>
        public static TwoDLCCapillary CreateDummyCapillary()
        {
            var json = string.Format("{{\".KEYS\":{{\"NAMEKEY\":\"5067-0000\",\"TYPENAME\":\"topo_capillary\",\"dbvolume\":\"default\",\"objectid\":1001,\"usercookie\":\"\"}},\"ID\":0,\"LENGTH\":0,\"PHYVOLUME\":0,\"POSSIBLEFUNCTION\":\"\",\"TYPE\":\"capillary\",\"USERSTRING\":\"{0}\"}}", "Only a placeholder for capillary editor control, do not use!");
            return new TwoDLCCapillary(json);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// base.Initialize runs first, before the odfObject lookups. The success flag is combined
        /// across all six fields, and any exception during the lookups sets it to false.
        /// </summary>
        protected override bool Initialize(string json)
        {
            base.Initialize(json);

            try
            {
                double doubleValue = 0;
                InitializationSucceeded = InitializationSucceeded &&
                                          GetValueFromToken(odfObject, "LENGTH", out doubleValue, double.NaN);
                Length = doubleValue;

                InitializationSucceeded = InitializationSucceeded &&
                                          GetValueFromToken(odfObject, "ID", out doubleValue, double.NaN);
                Diameter = doubleValue;

                InitializationSucceeded = InitializationSucceeded &&
                                          GetValueFromToken(odfObject, "PHYVOLUME", out doubleValue, double.NaN);
                Volume = doubleValue;

                string stringValue = string.Empty;
                InitializationSucceeded = InitializationSucceeded &&
                                          GetValueFromToken(odfObject, "POSSIBLEFUNCTION", out stringValue, string.Empty);
                PossibleFunction = stringValue;

                InitializationSucceeded = InitializationSucceeded &&
                                          GetValueFromToken(odfObject, "TYPE", out stringValue, string.Empty);
                TypeFromOdf = stringValue;

                InitializationSucceeded = InitializationSucceeded &&
                                          GetValueFromToken(odfObject, "USERSTRING", out stringValue, string.Empty);
                UserString = stringValue;
            }
            catch
            {
                InitializationSucceeded = false;
            }

            return InitializationSucceeded;
        }

        #endregion
    }
}
