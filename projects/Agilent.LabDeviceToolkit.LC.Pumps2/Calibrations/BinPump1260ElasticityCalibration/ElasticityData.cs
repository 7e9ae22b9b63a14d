/*
 * Converts between comma-separated instrument replies and elasticity records. ElasticityData is a
 * drive, pressure and elasticity triple. DIAGElasticityData adds a result code and an extra value
 * parsed from five fields. Its static helpers turn a list of those records into a compress table,
 * into either of two command-string formats, or into plain ElasticityData. DIAGSTTNData parses a
 * separate six-field reply. Numeric text is read and written with the invariant culture, so a dot
 * is always the decimal separator whatever the machine locale.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Agilent.LabDeviceToolkit.LC.Pumps.Data;


namespace Agilent.LabDeviceToolkit.LC.Pumps2.Calibrations.BinPump1260ElasticityCalibration
{
    public class ElasticityData
    {
        public int Drive { get; set; }
        public int Pressure { get; set; }
        public double Elasticity { get; set; }
        public ElasticityData(int drive, int pressure, double elasticity)
        {
            Drive = drive;
            Pressure = pressure;
            Elasticity = elasticity;
        }
        /// <summary>
        /// Expects exactly 15 fields: a drive that must equal expectedRive, then seven
        /// pressure/elasticity pairs, e.g. "1,0,5.2,100,4.8,..." gives (1,0,5.2), (1,100,4.8) and
        /// so on. On a wrong count or a drive mismatch it returns false with data empty. A bad pair
        /// also returns false, but data keeps the pairs parsed before it.
        /// </summary>
        public static bool ParseLeopardCmdReply(string cmdReply, int expectedRive, out List<ElasticityData> data)
        {
            data = new List<ElasticityData>();
            string[] valuesArray = cmdReply.Split(',');
            if (valuesArray.Length == 15)
            {
                int resultDrive;               
                if (int.TryParse(valuesArray[0], out resultDrive) && resultDrive == expectedRive)
                {                    
                    // The index takes the values 1, 3, ..., 13, so index + 1 reaches 14, the last
                    // field.
                    for (int index = 1; index < valuesArray.Length; index += 2)
                    {
                        try
                        {
                            // Pressure is parsed as a double and then truncated toward zero, so
                            // "99.7" becomes 99.
                            data.Add(new ElasticityData(resultDrive, (int)double.Parse(valuesArray[index], CultureInfo.InvariantCulture),
                                            double.Parse(valuesArray[index + 1], CultureInfo.InvariantCulture)));
                        }
                        catch
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// A diagnostic elasticity point that adds a result code and an extra value to the base triple.
    /// It can only be created through Parse.
    /// </summary>
    public class DIAGElasticityData : ElasticityData
    {
        public int Result { get; set; }
        public double AdditionalInfo { get; set; }
        private DIAGElasticityData(int drive, int result, int pressure, double elasticity, double additionalInfo)
            : base(drive, pressure, elasticity)
        {
            Drive = drive;
            Result = result;
            AdditionalInfo = additionalInfo;
        }
        /// <summary>
        /// The field order is drive, pressure, result, elasticity, additional info. The pressure is
        /// second in the text, but the constructor takes result before pressure. On any wrong count
        /// or unparsable field it returns false and data stays null.
        /// </summary>
        public static bool Parse(string parameters, out DIAGElasticityData data)
        {
            const NumberStyles DOUBLE_STYLE = NumberStyles.Float | NumberStyles.AllowThousands;
            int resultDrive = 0, result = 0, resultPressure = 0;
            double resultElasticity = 0.0, resultAdditionalInfo = 0.0;
            data = null;
            string[] valuesArray = parameters.Split(',');
            if (valuesArray.Length != 5) return false;
            if (
                int.TryParse(valuesArray[0], out resultDrive) &&
                int.TryParse(valuesArray[1], out resultPressure) &&
                int.TryParse(valuesArray[2], out result) &&                
                double.TryParse(valuesArray[3], DOUBLE_STYLE, CultureInfo.InvariantCulture, out resultElasticity) &&
                double.TryParse(valuesArray[4], DOUBLE_STYLE, CultureInfo.InvariantCulture, out resultAdditionalInfo)
                )
            {
                data = new DIAGElasticityData(resultDrive, result, resultPressure, resultElasticity, resultAdditionalInfo);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fills the table with the elasticities truncated to int, in list order. If no entry has
        /// pressure 0, the elasticity of the first entry at pressure 100 is put in front, so that
        /// value appears twice. For example, pressures 100 and 200 with elasticities 4.8 and 4.1
        /// give [4, 4, 4]. If neither pressure exists it returns false, leaving compressTable new
        /// and unfilled.
        /// </summary>
        public static bool CreateCompressTable(List<DIAGElasticityData> data, out CompressTable compressTable)
        {
            compressTable = new CompressTable();
            List<int> compresAndPresure = new List<int>();
            DIAGElasticityData P0 = data.Find(i => i.Pressure == 0);
            if (P0 == null)
            {
                DIAGElasticityData P100 = data.Find(i => i.Pressure == 100);
                if (P100 == null)
                {
                    return false;
                }
                compresAndPresure.Add((int)P100.Elasticity);
            }
            compresAndPresure.AddRange(data.Select(i => (int)i.Elasticity));
            compressTable.CompressValue = compresAndPresure.ToArray();
            return true;
        }
        /// <summary>
        /// Output is the drive of the first entry, then ",AdditionalInfo,Elasticity" for each
        /// entry. This is the shape ParseLeopardCmdReply reads, with AdditionalInfo in the pressure
        /// slot. An empty list throws at data[0].
        /// </summary>
        public static string CreateLeopardCommandString(List<DIAGElasticityData> data)
        {
            StringBuilder result = new StringBuilder(data[0].Drive.ToString());
            data.ForEach(i => result.Append("," + i.AdditionalInfo.ToString(CultureInfo.InvariantCulture) + "," + i.Elasticity.ToString(CultureInfo.InvariantCulture)));
            return result.ToString();
        }
        /// <summary>
        /// Output is the drive of the first entry followed by the elasticities only, e.g.
        /// "0,5.2,4.8". An empty list throws.
        /// </summary>
        public static string CreateG1312BCommandString(List<DIAGElasticityData> data)
        {
            StringBuilder result = new StringBuilder(data[0].Drive.ToString());
            data.ForEach(i => result.Append(",").Append(i.Elasticity.ToString(CultureInfo.InvariantCulture)));
            return result.ToString();
        }
        /// <summary>
        /// Copies each entry into a new base instance, dropping Result and AdditionalInfo.
        /// </summary>
        public static List<ElasticityData> GetElasticityData(List<DIAGElasticityData> data)
        {
            List<ElasticityData> extract = new List<ElasticityData>();
            data.ForEach(i => extract.Add(new ElasticityData(i.Drive,i.Pressure, i.Elasticity)));
            return extract;
        }
    }
    public class DIAGSTTNData
    {
        public int Drive { get; set; }
        public int Pressure { get; set; }
        public int Result { get; set; }
        public float RampVolume { get; set; }
        public int RampDuration { get; set; }

        public double ActualCalibratedPressure { get; set; }
        internal DIAGSTTNData(int drive, int result, int pressure, float rampVolume, int rampDuration, double actualCalibratedPressure)
        {
            Drive = drive;
            Pressure = pressure;
            Result = result;
            RampVolume = rampVolume;
            RampDuration = rampDuration;
            ActualCalibratedPressure = actualCalibratedPressure;
        }
        /// <summary>
        /// Expects six fields in this order: drive, pressure, result, ramp volume as a float, ramp
        /// duration as an int, and actual calibrated pressure. Any wrong count or unparsable field
        /// returns false with data null.
        /// </summary>
        public static bool Parse(string parameters, out DIAGSTTNData data)
        {
            const NumberStyles DOUBLE_STYLE = NumberStyles.Float | NumberStyles.AllowThousands;
            int resultDrive = 0, result = 0, resultPressure = 0, resultRampDuration = 0;
            float resultRampVolume = 0;
            double resultActualCalibratedPressure = 0;
            data = null;
            string[] valuesArray = parameters.Split(',');
            if (valuesArray.Length != 6) return false;
            if (
                  int.TryParse(valuesArray[0], out resultDrive) &&
                  int.TryParse(valuesArray[1], out resultPressure) &&
                  int.TryParse(valuesArray[2], out result) &&
                  float.TryParse(valuesArray[3], DOUBLE_STYLE, CultureInfo.InvariantCulture, out resultRampVolume) &&
                  int.TryParse(valuesArray[4], out resultRampDuration) &&
                  double.TryParse(valuesArray[5], DOUBLE_STYLE, CultureInfo.InvariantCulture, out resultActualCalibratedPressure)
                )
            {
                data = new DIAGSTTNData(resultDrive, result, resultPressure, resultRampVolume, resultRampDuration, resultActualCalibratedPressure);
                return true;
            }
            return false;
        }
    }
}
