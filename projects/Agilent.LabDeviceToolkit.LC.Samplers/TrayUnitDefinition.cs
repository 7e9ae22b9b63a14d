using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Set of properties determining the current tray and unit of a Wellplate Sampler (DFUX)
    /// </summary>
    public class TrayUnitDefinition
    {
        /// <summary>
        /// These defaults remain when the input does not split into exactly 16 fields. In that case
        /// Id stays an empty string, which is also how callers build an "unknown unit" placeholder.
        /// </summary>
        private String _id = "";
        private double _length = 0;
        private double _width = 0;
        private double _rowOffset = 0;
        private double _columnOffset = 0;
        private double _rowDistance = 0;
        private double _columnDistance = 0;
        private double _shift = 0;
        private int _numberOfRows = 0;
        private int _numberOfColumns = 0;
        private int _positionOfLeftFrontVessel = 0;
        private double _sampleContainerDiameter = 0;
        private double _sampleContainerHeight = 0;
        private double _sampleContainerDepth = 0;
        private double _sampleContainerVolume = 0;
        private bool _isWellplate = false;
        /// <summary>
        /// Create an TrayUnitDefinition object
        /// </summary>
        public TrayUnitDefinition(String itemOfDEFXList)
        {
            // Expects one DFUX list item of 16 comma-separated fields: an id, then geometry
            // values, counts, container dimensions and a wellplate flag.
            String[] values = itemOfDEFXList.Split(",".ToCharArray());
            // Any other field count, including the empty string, leaves every property at its
            // default instead of throwing.
            if (values.Length == 16)
            {
                // The "DFUX" prefix, spaces and quotes are stripped so that the Id matches the
                // quoted unit name in a SETU? reply.
                _id = values[0].Replace("DFUX", "").Trim(new char[] { ' ', '"' });
                // Numbers are parsed with the invariant culture, so a decimal point is expected
                // whatever the local settings; a malformed number throws a FormatException.
                _length = Convert.ToDouble(values[1], CultureInfo.InvariantCulture);
                _width = Convert.ToDouble(values[2], CultureInfo.InvariantCulture);
                _rowOffset = Convert.ToDouble(values[3], CultureInfo.InvariantCulture);
                _columnOffset = Convert.ToDouble(values[4], CultureInfo.InvariantCulture);
                _rowDistance = Convert.ToDouble(values[5], CultureInfo.InvariantCulture);
                _columnDistance = Convert.ToDouble(values[6], CultureInfo.InvariantCulture);
                _shift = Convert.ToDouble(values[7], CultureInfo.InvariantCulture);
                _numberOfRows = Convert.ToInt32(values[8], CultureInfo.InvariantCulture);
                _numberOfColumns = Convert.ToInt32(values[9], CultureInfo.InvariantCulture);
                _positionOfLeftFrontVessel = Convert.ToInt32(values[10], CultureInfo.InvariantCulture);
                _sampleContainerDiameter = Convert.ToDouble(values[11], CultureInfo.InvariantCulture);
                _sampleContainerHeight = Convert.ToDouble(values[12], CultureInfo.InvariantCulture);
                _sampleContainerDepth = Convert.ToDouble(values[13], CultureInfo.InvariantCulture);
                _sampleContainerVolume = Convert.ToDouble(values[14], CultureInfo.InvariantCulture);
                // Only the exact text "1" marks a wellplate; " 1" with a leading space or "true"
                // does not.
                _isWellplate = values[15].Equals("1");
            }
        }




        /// <summary>
        /// Name of unit
        /// </summary>
        public String Id { get { return _id; } }
        /// <summary>
        /// Length of unit
        /// </summary>
        public double Length { get { return _length; } }
        /// <summary>
        /// Width of unit
        /// </summary>
        public double Width { get { return _width; } }
        /// <summary>
        /// Row offset of unit
        /// </summary>
        public double RowOffset { get { return _rowOffset; } }
        /// <summary>
        /// Column offset of unit
        /// </summary>
        public double ColumnOffset { get { return _columnOffset; } }
        /// <summary>
        /// Row distance of unit
        /// </summary>
        public double RowDistance { get { return _rowDistance; } }
        /// <summary>
        /// Column distance of unit
        /// </summary>
        public double ColumnDistance { get { return _columnDistance; } }
        /// <summary>
        /// Shift of unit
        /// </summary>
        public double Shift { get { return _shift; } }
        /// <summary>
        /// Number of rows of unit
        /// </summary>
        public int NumberOfRows { get { return _numberOfRows; } }
        /// <summary>
        /// Number of colums of unit
        /// </summary>
        public int NumberOfColumns { get { return _numberOfColumns; } }
        /// <summary>
        /// Position of the left front vessel of unit
        /// </summary>
        public int PositionOfLeftFrontVessel { get { return _positionOfLeftFrontVessel; } }
        /// <summary>
        /// Diameter of sample container of unit
        /// </summary>
        public double SampleContainerDiameter { get { return _sampleContainerDiameter; } }
        /// <summary>
        /// Height of sample container of unit
        /// </summary>
        public double SampleContainerHeight { get { return _sampleContainerHeight; } }
        /// <summary>
        /// Depth of sample container of unit
        /// </summary>
        public double SampleContainerDepth { get { return _sampleContainerDepth; } }
        /// <summary>
        /// Volume of sample container of unit
        /// </summary>
        public double SampleContainerVolume { get { return _sampleContainerVolume; } }
        /// <summary>
        /// Returns if the unit is a wellplate
        /// </summary>
        public bool IsWellplate { get { return _isWellplate && !IsMALDI; } }

        /// <summary>
        /// Returns if the unit is a MALDI unit
        /// </summary>
        public bool IsMALDI
        {
            get
            {
                // The list is rebuilt on every read, and IsWellplate reads this property too.
                List<String> maldiWellplateTypes = new List<string>(new string[] { 
                    "*96AgilentM*",
                    "*96MicromassSampleM*",
                    "*96MicromassLockM*",
                    "*84MicromassSampleM*",
                    "*84MicromassLockM*",
                    "*84MicromassCalibM*",
                    "*80AppliedBiosystemsM*",
                    "*96AppliedBiosystemsM*",
                    "*100AppliedBiosystemsM*",
                    "*96x2aAppliedBiosystemsM*",
                    "*96x2bAppliedBiosystemsM*",
                    "*192AppliedBiosystemsSampleM*",
                    "*144AppliedBiosystemsSampleM*",
                    "*192ABiOptiTOFM*",
                    "*384ABiOptiTOFM*",
                    "*96ABiOptiTOFM*",
                    "*400PerSeptiveBiosystemsM*",
                    "*384AnchorChipSampleM*",
                    "*384AnchorChipLockM*",
                    "*1536AnchorChipM*",
                    "*384BrukerPACM*" });

                // Each pattern matches when the Id contains its text without the surrounding
                // '*' characters.
                foreach (String pattern in maldiWellplateTypes)
                {
                    if (Id.Contains(pattern.Trim('*')))
                        return true;
                }
                return false;
            }
        }
    }
}
