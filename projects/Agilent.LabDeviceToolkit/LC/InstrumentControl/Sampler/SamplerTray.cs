/*
 * Models a sampler's left and right tray slots, checks vial numbers against them and turns a valid
 * vial number into a "tray,unit,row,column" position string. Both constructors store the two tray
 * types and then reject any combination where a left well-plate-with-vials tray has something in
 * the right slot, by throwing InvalidTrayConfigurationException. MakePositionString calls
 * IsValidVialNumber first and only then works out the position, so both must agree on the
 * numbering ranges. The well-plate helpers classify tray types and count their plate units.
 * ICL_TrayUnitDefinition separately parses one 16-field comma-separated tray unit record into
 * read-only geometry values.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    /// <summary>
    /// Sampler tray configuration.
    /// </summary>
    public class ICL_SamplerTrayConfiguration
    {
        #region constructor

        /// <summary>
        /// These fields are assigned only in the constructors and exposed without setters, so a
        /// configuration does not change after it is built.
        /// </summary>
        private ICL_SamplerTrayType mLeftTray;
        private ICL_SamplerTrayType mRightTray;

        public ICL_SamplerTrayType LeftTray
        {
            get { return mLeftTray; }
        }

        public ICL_SamplerTrayType RightTray
        {
            get { return mRightTray; }
        }

        /// <summary>
        /// With both slots NoTray the validation passes, but IsValidVialNumber then returns false
        /// for every vial number, because both switches fall to their default case.
        /// </summary>
        public ICL_SamplerTrayConfiguration()
            : this(ICL_SamplerTrayType.NoTray, ICL_SamplerTrayType.NoTray)
        {
        }

        /// <summary>
        /// Only three left types restrict the right slot: WP2V10, WP2V10LOW and WP2FUN10 each
        /// require the right slot to be NoTray. For example, (WP2V10, V40) throws, while (V100,
        /// WP4) is accepted.
        /// </summary>
        public ICL_SamplerTrayConfiguration(ICL_SamplerTrayType left, ICL_SamplerTrayType right)
        {
            mLeftTray = left;
            mRightTray = right;

            //verify params
            if ((mLeftTray == ICL_SamplerTrayType.WP2V10) && (mRightTray != ICL_SamplerTrayType.NoTray))
            {
                throw new InvalidTrayConfigurationException("The tray configuration is invalid.");
            }
            if ((mLeftTray == ICL_SamplerTrayType.WP2V10LOW) && (mRightTray != ICL_SamplerTrayType.NoTray))
            {
                throw new InvalidTrayConfigurationException("The tray configuration is invalid.");
            }
            if ((mLeftTray == ICL_SamplerTrayType.WP2FUN10) && (mRightTray != ICL_SamplerTrayType.NoTray))
            {
                throw new InvalidTrayConfigurationException("The tray configuration is invalid.");
            }
            
        }

        /// <summary>
        /// Raw type codes that the enum does not define become Unsupported instead of throwing. The
        /// same validation then runs, so a WP2V10 code on the left with an undefined code on the
        /// right still throws, because Unsupported is not NoTray.
        /// </summary>
        public ICL_SamplerTrayConfiguration(int left, int right)
        {
            if (Enum.IsDefined(typeof(ICL_SamplerTrayType), left))
            {
                mLeftTray = (ICL_SamplerTrayType)left;
            }
            else
            {
                mLeftTray = ICL_SamplerTrayType.Unsupported;
            }
            if (Enum.IsDefined(typeof(ICL_SamplerTrayType), right))
            {
                mRightTray = (ICL_SamplerTrayType)right;
            }
            else
            {
                mRightTray = ICL_SamplerTrayType.Unsupported;
            }
            //verify params
            if ((mLeftTray == ICL_SamplerTrayType.WP2V10) && (mRightTray != ICL_SamplerTrayType.NoTray))
            {
                throw new InvalidTrayConfigurationException("The tray configuration is invalid.");
            }
            if ((mLeftTray == ICL_SamplerTrayType.WP2V10LOW) && (mRightTray != ICL_SamplerTrayType.NoTray))
            {
                throw new InvalidTrayConfigurationException("The tray configuration is invalid.");
            }
            if ((mLeftTray == ICL_SamplerTrayType.WP2FUN10) && (mRightTray != ICL_SamplerTrayType.NoTray))
            {
                throw new InvalidTrayConfigurationException("The tray configuration is invalid.");
            }
            
        }

        #endregion

        /// <summary>
        /// Left-tray vials are numbered from 1 up to the tray's capacity, and right-tray vials from
        /// 101 up to 100 plus its capacity. On the right, only V40 and V15 are recognised. For
        /// example, with V100 on the left and V15 on the right, vials 1 to 100 and 101 to 115 are
        /// valid, and 116 is not.
        /// </summary>
        public bool IsValidVialNumber(int vialNumber)
        {
            bool leftTrayHit = false;
            switch (mLeftTray)
            {
                case ICL_SamplerTrayType.V100:
                    if (vialNumber >= 1 && vialNumber <= 100)
                        leftTrayHit = true;
                    break;
                case ICL_SamplerTrayType.V40:
                    if (vialNumber >= 1 && vialNumber <= 40)
                        leftTrayHit = true;
                    break;
                case ICL_SamplerTrayType.V15:
                    if (vialNumber >= 1 && vialNumber <= 15)
                        leftTrayHit = true;
                    break;
                case ICL_SamplerTrayType.WP2V10:
                case ICL_SamplerTrayType.WP2FUN10:
                case ICL_SamplerTrayType.WP2V10LOW:
                    if (vialNumber >= 1 && vialNumber <= 10)
                        leftTrayHit = true;
                    break;
                default:
                    leftTrayHit = false;
                    break;
            }

            bool rightTrayHit = false;
            switch (mRightTray)
            {
                case ICL_SamplerTrayType.V40:
                    if (vialNumber >= 101 && vialNumber <= 140)
                        rightTrayHit = true;
                    break;
                case ICL_SamplerTrayType.V15:
                    if (vialNumber >= 101 && vialNumber <= 115)
                        rightTrayHit = true;
                    break;
                default:
                    rightTrayHit = false;
                    break;
            }

            return leftTrayHit | rightTrayHit;
        }

        /// <summary>
        /// An invalid vial number returns false and leaves position unchanged. Otherwise position
        /// is overwritten and true is returned.
        /// </summary>
        public bool MakePositionString(int vialNumber, ref string position)
        {
            if (!IsValidVialNumber(vialNumber))
            {
                return false;
            }

            int tray = 1;
            int unit = 1;
            int row = 1;
            int column = 1;

            // For a left well-plate-with-vials tray, the vials sit in unit 3 and the vial number
            // is used directly as the row, with tray and column staying 1. For example, vial 7
            // gives "1,3,7,1".
            if (mLeftTray == ICL_SamplerTrayType.WP2V10 || 
                mLeftTray == ICL_SamplerTrayType.WP2V10LOW ||
                mLeftTray == ICL_SamplerTrayType.WP2FUN10)
            {
                unit = 3;
                row = vialNumber;
            }
            else
            {
                ICL_SamplerTrayType type = mLeftTray;
                // Numbers above 100 belong to the right tray. They are renumbered from 1, and the
                // right tray's type decides the layout.
                if (vialNumber > 100)
                {
                    tray = 2;
                    vialNumber -= 100;
                    type = mRightTray;
                }
                // V15 trays hold 5 vials per column, and other trays hold 10. With V15 on the
                // right, vial 112 becomes 12, which gives column (11/5)+1 = 3 and row (11%5)+1 =
                // 2, so the result is "2,1,2,3". With V100 on the left, vial 57 gives column 6 and
                // row 7, so "1,1,7,6". For 10-per-column trays, SamplerArmPosition.VialPosition
                // maps this back: 0 + 50 + 7 = 57.
                int rowToColumnRatio = type == ICL_SamplerTrayType.V15 ? 5 : 10;
                column = (vialNumber - 1) / rowToColumnRatio + 1;
                row = (vialNumber - 1) % rowToColumnRatio + 1;
            }

            position = String.Format("{0},{1},{2},{3}", tray, unit, row, column);
            return true;
        }

        /// <summary>
        /// Returns the number of well-plate units for one tray type. FC_CUSTOMIZED yields -1, and
        /// every type not listed yields 0. Callers that sum the results, as
        /// TotalNumberOfWellPlateUnits does, get the -1 added in as is.
        /// </summary>
        public int NumberOfWellPlateUnits(ICL_SamplerTrayType trayType)
        {
            switch (trayType)
            {
                case ICL_SamplerTrayType.FC_CUSTOMIZED:
                    return -1;
                case ICL_SamplerTrayType.WP2V10:
                case ICL_SamplerTrayType.WP2FUN10:
                case ICL_SamplerTrayType.WP2V10LOW:
                    return 2;
                case ICL_SamplerTrayType.WP4:
                    return 4;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// WP4 counts as a well-plate tray here even though it is not among the three types that
        /// restrict the right slot. Tube, funnel and vial-only types return false.
        /// </summary>
        public bool IsWellplateTray(ICL_SamplerTrayType trayType)
        {
            if (trayType == ICL_SamplerTrayType.WP2V10 || 
                trayType == ICL_SamplerTrayType.WP2FUN10 ||
                trayType == ICL_SamplerTrayType.WP4 ||
                trayType == ICL_SamplerTrayType.WP2V10LOW)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True when either slot holds a well-plate type. The left slot is checked first, and the
        /// right slot only if the left is not a well plate.
        /// </summary>
        public bool IsWellplateTrayInstalled
        {
            get
            {
                if (IsWellplateTray(LeftTray))
                    return true;
                else
                    return IsWellplateTray(RightTray);
            }
        }

        /// <summary>
        /// Sums both slots. For example, WP2V10 on the left and NoTray on the right gives 2 + 0 =
        /// 2.
        /// </summary>
        public int TotalNumberOfWellPlateUnits
        {
            get
            {
                return NumberOfWellPlateUnits(LeftTray) + NumberOfWellPlateUnits(RightTray);
            }
        }

        /// <summary>
        /// Maps a tray type to its display name from the Strings resource class. Values outside the
        /// listed cases, such as undefined casts, return an empty string.
        /// </summary>
        public static string GetTrayTypeUserName(ICL_SamplerTrayType trayType)
        {
            switch (trayType)
            {
                case ICL_SamplerTrayType.NoTray:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayTypeNoTray;
                case ICL_SamplerTrayType.V100:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType100Vials;
                case ICL_SamplerTrayType.V40:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType40Vials;
                case ICL_SamplerTrayType.V15:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType15Vials;
                case ICL_SamplerTrayType.WP2V10:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType2WellPlates10Vials2ml;
                case ICL_SamplerTrayType.WP4:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType4WellPlates;
                case ICL_SamplerTrayType.WP2FUN10:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType2WellPlates10Funnels;
                case ICL_SamplerTrayType.TUB214_12:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType214x12mmTubes;
                case ICL_SamplerTrayType.TUB126_16:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType126x16mmTubes;
                case ICL_SamplerTrayType.TUB60_25:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType60x25mmTubes;
                case ICL_SamplerTrayType.TUB40_30:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType40x30mmTubes;
                case ICL_SamplerTrayType.FC_CUSTOMIZED:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayTypeCustomized;
                case ICL_SamplerTrayType.AUTOMATIONINTERFACE:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayTypeAutomationInterface;
                case ICL_SamplerTrayType.WP2V10LOW:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType2WellPlates10VialsLowProfile;
                case ICL_SamplerTrayType.FUN40:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType40Funnels;
                case ICL_SamplerTrayType.FUN20:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayType20Funnels;
                case ICL_SamplerTrayType.Unsupported:
                    return Agilent.LabDeviceToolkit.LC.InstrumentControl.Strings.TrayTypeUnsupported;
                default:
                    return "";
            }
        }

        
    }

    /// <summary>
    /// The tray configuration constructors throw this exception. Because it is internal, code
    /// outside this assembly can only catch it as Exception.
    /// </summary>
    internal class InvalidTrayConfigurationException : Exception
    {
        public InvalidTrayConfigurationException()
        {
        }
        public InvalidTrayConfigurationException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Holds the geometry of one tray unit, parsed from a single comma-separated entry of a tray
    /// unit list. All values are read-only after construction.
    /// </summary>
    public class ICL_TrayUnitDefinition
    {
        /// <summary>
        /// Returns the id of the vial unit.
        /// e.g. RACKHOLD1010_02, ACD-LLD-20P, FC10ML-NF, FC1.5ML-NF, PASsIVe96, PASsIVe384, WP10V_1.5V_LD, WP2v10v-SD-2ML, WP4, TUB214_12, WVMP.
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        private string _id = "";

        private double _length;

        public double Length
        {
            get { return _length; }
        }

        private double _width;

        public double Width
        {
            get { return _width; }
        }


        private double _rowOffset;

        public double RowOffset
        {
            get { return _rowOffset; }
        }

        private double _columnOffset;

        public double ColumnOffset
        {
            get { return _columnOffset; }
        }

        private double _rowDistance;

        public double RowDistance
        {
            get { return _rowDistance; }
        }

        private double _columnDistance;

        public double ColumnDistance
        {
            get { return _columnDistance; }
        }

        private double _shift;

        public double Shift
        {
            get { return _shift; }
        }

        private int _numberOfRows;

        public int NumberOfRows
        {
            get { return _numberOfRows; }
        }

        private int _numberOfColumns;

        public int NumberOfColumns
        {
            get { return _numberOfColumns; }
        }

        private int _positionOfLeftFrontVessel;

        public int PositionOfLeftFrontVessel
        {
            get { return _positionOfLeftFrontVessel; }
        }

        private double _sampleContainerDiameter;

        public double SampleContainerDiameter
        {
            get { return _sampleContainerDiameter; }
        }
        private double _sampleContainerHeight;

        public double SampleContainerHeight
        {
            get { return _sampleContainerHeight; }
        }
        private double _sampleContainerDepth;

        public double SampleContainerDepth
        {
            get { return _sampleContainerDepth; }
        }
        private double _sampleContainerVolume;

        public double SampleContainerVolume
        {
            get { return _sampleContainerVolume; }
        }

        private bool _isWellplate;

        public bool IsWellplate
        {
            get { return _isWellplate; }
        }
        

        /// <summary>
        /// Only an entry with exactly 16 comma-separated fields is parsed. Any other count leaves
        /// Id empty, every number at 0 and IsWellplate false, with no error.
        /// </summary>
        public ICL_TrayUnitDefinition(string itemOfDEFXList)
        {
            //DFUX "RACKHOLD1010_02",128.35,85.09,10.36,6.76,19.45,19.45,8.10,10,1,1,8.1,23.9,0.0,200.0,0
            String[] trayUnitParams = itemOfDEFXList.Split(',');
            if (trayUnitParams.Length == 16)
            {
                // The first field carries the record prefix and the quoted id, so "DFUX" is
                // removed and surrounding spaces and quotes are trimmed. For example, DFUX
                // "RACKHOLD1010_02" becomes RACKHOLD1010_02.
                _id = trayUnitParams[0].Replace("DFUX", "").Trim(new char[] { ' ', '\"' });
                // The invariant culture makes '.' the decimal separator whatever the machine's
                // locale is. Text that is not a number makes Convert throw a FormatException out
                // of the constructor.
                _length = Convert.ToDouble(trayUnitParams[1], System.Globalization.CultureInfo.InvariantCulture);
                _width = Convert.ToDouble(trayUnitParams[2], System.Globalization.CultureInfo.InvariantCulture);
                _rowOffset = Convert.ToDouble(trayUnitParams[3], System.Globalization.CultureInfo.InvariantCulture);
                _columnOffset = Convert.ToDouble(trayUnitParams[4], System.Globalization.CultureInfo.InvariantCulture);
                _rowDistance = Convert.ToDouble(trayUnitParams[5], System.Globalization.CultureInfo.InvariantCulture);
                _columnDistance = Convert.ToDouble(trayUnitParams[6], System.Globalization.CultureInfo.InvariantCulture);
                _shift = Convert.ToDouble(trayUnitParams[7], System.Globalization.CultureInfo.InvariantCulture);
                // Row, column and left-front-vessel fields are parsed as integers, so a value
                // written like "10.0" throws here instead of being rounded.
                _numberOfRows = Convert.ToInt32(trayUnitParams[8], System.Globalization.CultureInfo.InvariantCulture);
                _numberOfColumns = Convert.ToInt32(trayUnitParams[9], System.Globalization.CultureInfo.InvariantCulture);
                _positionOfLeftFrontVessel = Convert.ToInt32(trayUnitParams[10], System.Globalization.CultureInfo.InvariantCulture);
                _sampleContainerDiameter = Convert.ToDouble(trayUnitParams[11], System.Globalization.CultureInfo.InvariantCulture); ;
                _sampleContainerHeight = Convert.ToDouble(trayUnitParams[12], System.Globalization.CultureInfo.InvariantCulture);
                _sampleContainerDepth = Convert.ToDouble(trayUnitParams[13], System.Globalization.CultureInfo.InvariantCulture);
                _sampleContainerVolume = Convert.ToDouble(trayUnitParams[14], System.Globalization.CultureInfo.InvariantCulture);
                // Only the exact text "1" marks a well plate. Any other text, including "1" with
                // surrounding spaces, gives false.
                _isWellplate = trayUnitParams[15].Equals("1");
                
            }
        }
    }
}
