using System;
using System.Collections.Generic;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Class containing teh tray information.
    /// </summary>
    public class TrayInformation
    {
        private TrayType mLeftTray;
        private TrayType mRightTray;
        private TrayType mThirdTray;

        /// <summary>
        /// Returns the type of the tray installed in left position.
        /// </summary>
        public TrayType LeftTray
        {
            get { return mLeftTray; }
        }

        /// <summary>
        /// Returns the type of the tray installed in right position.
        /// </summary>
        public TrayType RightTray
        {
            get { return mRightTray; }
        }

        /// <summary>
        /// Returns the type of the tray installed in third position.
        /// </summary>
        public TrayType ThirdTray
        {
            get { return mThirdTray; }
        }

        /// <summary>
        /// Identifies if the LC is a Leonardo.
        /// </summary>
        public bool IsLeonardo { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public TrayInformation()
            : this(TrayType.NoTray, TrayType.NoTray)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="left">Type of the tray installed in left position.</param>
        /// <param name="right">Type of the tray installed in right position.</param>
        public TrayInformation(TrayType left, TrayType right)
        {
            mLeftTray = left;
            mRightTray = right;
            // Without a third argument the third tray is NoTray and the instrument is assumed not
            // to be a Leonardo.
            mThirdTray = TrayType.NoTray;
            IsLeonardo = false;

            // A well-plate tray on the left excludes any right tray. Any right tray other than
            // NoTray throws, so the object is never built in that state.
            if ((mLeftTray == TrayType.WP2V10) && (mRightTray != TrayType.NoTray))
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            if ((mLeftTray == TrayType.WP2V10LOW) && (mRightTray != TrayType.NoTray))
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            if ((mLeftTray == TrayType.WP2FUN10) && (mRightTray != TrayType.NoTray))
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="left">Type of the tray installed in left position.</param>
        /// <param name="right">Type of the tray installed in right position.</param>
        /// <param name="third">Type of the tray installed in third position.</param>
        public TrayInformation(TrayType left, TrayType right, TrayType third)
        {
            mLeftTray = left;
            mRightTray = right;
            mThirdTray = third;

            // The same rule applies here. The third tray is not checked against the left tray.
            if ((mLeftTray == TrayType.WP2V10) && (mRightTray != TrayType.NoTray))
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            if ((mLeftTray == TrayType.WP2V10LOW) && (mRightTray != TrayType.NoTray))
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            if ((mLeftTray == TrayType.WP2FUN10) && (mRightTray != TrayType.NoTray))
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="left">Type of the tray installed in left position.</param>
        /// <param name="right">Type of the tray installed in right position.</param>
        public TrayInformation(int left, int right)
        {
            // tray types data values are similar in LCAMT, Piccolo and MassTransit: we can cast
            if (Enum.IsDefined(typeof(TrayType), left))
            {
                mLeftTray = (TrayType)left;
            }
            else
            {
                mLeftTray = TrayType.Unsupported;
            }

            if (Enum.IsDefined(typeof(TrayType), right))
            {
                mRightTray = (TrayType)right;
            }
            else
            {
                mRightTray = TrayType.Unsupported;
            }

            if ((mLeftTray == TrayType.WP2V10) && (mRightTray != TrayType.NoTray))
            {
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            }
            if ((mLeftTray == TrayType.WP2V10LOW) && (mRightTray != TrayType.NoTray))
            {
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            }
            if ((mLeftTray == TrayType.WP2FUN10) && (mRightTray != TrayType.NoTray))
            {
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="left">Type of the tray installed in left position.</param>
        /// <param name="right">Type of the tray installed in right position.</param>
        /// <param name="third">Type of the tray installed in third position.</param>
        public TrayInformation(int left, int right, int third)
        {
            // tray types data values are similar in LCAMT, Piccolo and MassTransit: we can cast
            if (Enum.IsDefined(typeof(TrayType), left))
            {
                mLeftTray = (TrayType)left;
            }
            else
            {
                mLeftTray = TrayType.Unsupported;
            }

            if (Enum.IsDefined(typeof(TrayType), right))
            {
                mRightTray = (TrayType)right;
            }
            else
            {
                mRightTray = TrayType.Unsupported;
            }

            // An undefined third-tray value also becomes Unsupported. It takes part in no range
            // check in IsValidVialNumber.
            if (Enum.IsDefined(typeof(TrayType), third))
            {
                mThirdTray = (TrayType)third;
            }
            else
            {
                mThirdTray = TrayType.Unsupported;
            }

            // The well-plate rule is checked after the mapping to Unsupported. An unknown right
            // value next to a left well-plate tray therefore still throws.
            if ((mLeftTray == TrayType.WP2V10) && (mRightTray != TrayType.NoTray))
            {
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            }
            if ((mLeftTray == TrayType.WP2V10LOW) && (mRightTray != TrayType.NoTray))
            {
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            }
            if ((mLeftTray == TrayType.WP2FUN10) && (mRightTray != TrayType.NoTray))
            {
                throw new InvalidTrayInformationException(@"The tray configuration is invalid.");
            }
        }

        /// <summary>
        /// Returns if the vil number is valid for the tray configuration.
        /// </summary>
        /// <param name="vialNumber">Vial number</param>
        /// <returns>Returns true if the vial number is valid for the tray configuration. Returns false if not.</returns>
        public bool IsValidVialNumber(int vialNumber)
        {
            TrayPosition trayPosition;
            // This uses relative numbering (fromLeftToRightTray true), so the left tray always
            // wins a tie.
            return IsValidVialNumber(vialNumber, out trayPosition);
        }

        /// <summary>
        /// Returns if the vil number is valid for the tray configuration.
        /// </summary>
        /// <param name="vialNumber">Vial number</param>
        /// <param name="trayPosition">Returns the tray position.</param>
        /// <returns>Returns true if the vial number is valid for the tray configuration. Returns false if not.</returns>
        public bool IsValidVialNumber(int vialNumber, out TrayPosition trayPosition)
        {
            return IsValidVialNumber(vialNumber, true, out trayPosition);
        }

        /// <summary>
        /// Returns if the vil number is valid for the tray configuration.
        /// </summary>
        /// <param name="vialNumber">Vial number</param>
        /// <param name="fromLeftToRightTray">true if vialNumber is relative (10v10h layout), false if it is absolute (3v5h sequence layout)</param>
        /// <param name="trayPosition">Returns the tray position.</param>
        /// <returns>Returns true if the vial number is valid for the tray configuration. Returns false if not.</returns>
        public bool IsValidVialNumber(int vialNumber, bool fromLeftToRightTray, out TrayPosition trayPosition)
        {
            // We need to check if the vial number is valid for the left tray or for the right tray first,
            // because this tray will have preference over the other one.
            bool okLeft = false;
            // The left tray takes vials from 1. A well-plate left tray takes 1..10 for its vial
            // strip.
            switch (mLeftTray)
            {
                case TrayType.V100:
                case TrayType.V100Cooled:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 100))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.V66:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 66))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.V40:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 40))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.V15:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 15))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.V20EXT:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 20))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.V50L:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 50))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.V18:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 18))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.WP2V10:
                case TrayType.WP2FUN10:
                case TrayType.WP2V10LOW:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 10))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.FUN20:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 20))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.FUN40:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 40))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.TUB40_30:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 40))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.TUB60_25:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 60))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.TUB126_16:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 126))
                        {
                            okLeft = true;
                        }
                    }
                    break;
                case TrayType.TUB214_12:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 214))
                        {
                            okLeft = true;
                        }
                    }
                    break;

                // Any number is accepted, including zero and negatives.
                case TrayType.FC_CUSTOMIZED:
                    {
                        // Don't check the vial number because this tray type can be used with numbers from 1 to unlimited
                        okLeft = true;
                    }
                    break;
                case TrayType.HathiReferenceVialsForDVC:
                    // These reference vials sit at numbers 5..9, not from 1.
                    if ((vialNumber >= 5) && (vialNumber <= 9))
                    {
                        okLeft = true;
                    }
                    break;
                case TrayType.HoudiniReferenceVials:
                    if ((vialNumber >= 1) && (vialNumber <= 5))
                    {
                        okLeft = true;
                    }
                    break;
                default:
                    okLeft = false;
                    break;
            }

            bool okRight = false;
            // Right-tray vials are normally numbered from 101. V20EXT, TUB126_16 and TUB214_12
            // here accept numbers from 1.
            switch (mRightTray)
            {
                case TrayType.V40:
                    {
                        if ((vialNumber >= 101) && (vialNumber <= 140))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.V15:
                    {
                        if ((vialNumber >= 101) && (vialNumber <= 115))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.V66:
                    {
                        if ((vialNumber >= 101) && (vialNumber <= 166))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.V20EXT:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 20))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.V50R:
                    {
                        // V50R accepts 51..100 (absolute numbering after V50L's 1..50) and
                        // 101..150 (relative numbering).
                        if (((vialNumber >= 51) && (vialNumber <= 100)) ||
                            ((vialNumber >= 101) && (vialNumber <= 150)))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.V18:
                    {
                        if ((vialNumber >= 101) && (vialNumber <= 118))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.FUN20:
                    {
                        if ((vialNumber >= 101) && (vialNumber <= 120))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.FUN40:
                    {
                        if ((vialNumber >= 101) && (vialNumber <= 140))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.TUB40_30:
                    {
                        if ((vialNumber >= 101) && (vialNumber <= 140))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.TUB60_25:
                    {
                        if ((vialNumber >= 101) && (vialNumber <= 160))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.TUB126_16:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 126))
                        {
                            okRight = true;
                        }
                    }
                    break;
                case TrayType.TUB214_12:
                    {
                        if ((vialNumber >= 1) && (vialNumber <= 214))
                        {
                            okRight = true;
                        }
                    }
                    break;

                case TrayType.FC_CUSTOMIZED:
                    {
                        // Don't check the vial number because this tray type can be used with numbers from 1 to unlimited
                        okRight = true;
                    }
                    break;
                default:
                    okRight = false;
                    break;
            }

            bool okThird = false;
            // Only V15 and the external Mosquito tray can be third. They are numbered from 201.
            switch (mThirdTray)
            {
                case TrayType.V15:
                    if ((vialNumber >= 201) && (vialNumber <= 215))
                    {
                        okThird = true;
                    }
                    break;

                case TrayType.MosquitoExternalTray:
                    if ((vialNumber >= 201) && (vialNumber <= 205))
                    {
                        okThird = true;
                    }
                    break;
            }

            // TFS57450: If V50L and V50R are instaled, and left tray number is within bounds and right tray number too, favor the left tray
            if (okLeft && (fromLeftToRightTray || (okRight == false) || (mRightTray != TrayType.V50R)))
            {
                trayPosition = TrayPosition.Left;
            }
            else if (okRight)
            {
                trayPosition = TrayPosition.Right;
            }
            else if (okThird)
            {
                trayPosition = TrayPosition.Third;
            }
            else
            {
                trayPosition = TrayPosition.Undefined;
            }

            // An accepted number may still yield no position, because some accepted types have no
            // layout.
            return (okLeft || okRight || okThird);
        }

        /// <summary>
        /// Returns if the column and row properties are inversed for the vial tray type.
        /// </summary>
        /// <param name="trayType">Tray type</param>
        /// <returns>Returns true if inversed, false if not.</returns>
        public static bool IsColumnAndRowInversed(TrayType trayType)
        {
            // This overload ignores the Leonardo flag and the unit number. For FUN20, FUN40, WP
            // strips and Leonardo V40/V100 it can disagree with the rotation-based overload.
            switch (trayType)
            {
                case TrayType.V15:
                case TrayType.TUB214_12:
                case TrayType.TUB126_16:
                case TrayType.TUB60_25:
                case TrayType.TUB40_30:
                case TrayType.V18:
                case TrayType.V50R:
                case TrayType.V50L:
                case TrayType.V66:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns if the column and row properties are inversed for the tray type and unit.
        /// </summary>
        /// <param name="trayType"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static bool IsColumnAndRowInversed(TrayType trayType, int unit)
        {
            // This assumes a non-Leonardo instrument.
            return IsColumnAndRowInversed(false, trayType, unit);
        }

        /// <summary>
        /// Returns if the column and row properties are inversed for the tray type.
        /// </summary>
        /// <param name="isLeonardo">is this leonardo.</param>
        /// <param name="trayType">Tray type.</param>
        /// <param name="unit">Unit number.</param>
        /// <returns></returns>
        public static bool IsColumnAndRowInversed(bool isLeonardo, TrayType trayType, int unit)
        {
            return GetRotation(isLeonardo, trayType, unit) == 2;
        }

        /// <summary>
        /// Returns the rotation value according to the tray being inverted or not.
        /// </summary>
        /// <param name="trayType"></param>
        /// <returns></returns>
        public static int GetRotation(TrayType trayType)
        {
            // Unit 1 is assumed. Well-plate trays therefore report 1 here even though their unit 3
            // is inverted.
            return GetRotation(trayType, 1);
        }

        /// <summary>
        /// Returns the rotation value according to the tray being inverted or not.
        /// </summary>
        /// <param name="trayType"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static int GetRotation(TrayType trayType, int unit)
        {
            return GetRotation(false, trayType, unit);
        }

        /// <summary>
        /// Returns the rotation value according to the tray being inverted or not, taking into account whether the LC is a Leonardo.
        /// </summary>
        /// <param name="isLeonardo"></param>
        /// <param name="trayType"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static int GetRotation(bool isLeonardo, TrayType trayType, int unit)
        {
            // A rotation of 2 means rows and columns are swapped, 1 means normal order, and 0
            // means there is no fixed layout. IsColumnAndRowInversed tests only for 2.
            switch (trayType)
            {
                case TrayType.V100:
                case TrayType.V100Cooled:
                    {
                        // On a Leonardo, V100 and V40 are mounted turned, so they report 2.
                        // Elsewhere they report 1.
                        if (isLeonardo)
                        {
                            return 2;
                        }

                        return 1;
                    }
                case TrayType.V40:
                    {
                        if (isLeonardo)
                        {
                            return 2;
                        }
                        return 1;
                    }
                case TrayType.V15:
                case TrayType.TUB214_12:
                case TrayType.TUB126_16:
                case TrayType.TUB60_25:
                case TrayType.TUB40_30:
                case TrayType.FUN40:
                case TrayType.FUN20:
                case TrayType.V18:
                case TrayType.V50R:
                case TrayType.V50L:
                case TrayType.V66:
                    return 2;

                case TrayType.WP2V10:
                case TrayType.WP2FUN10:
                case TrayType.WP2V10LOW:
                    // On well-plate trays only unit 3, the vial strip, is inverted. The plate
                    // units are not.
                    if (unit == 3)
                    {
                        return 2;
                    }
                    return 1;

                case TrayType.WP4:
                    return 1;

                case TrayType.FC_CUSTOMIZED:
                    return 0;

                default:
                    break;
            }

            // Types not listed, including NoTray and Unsupported, report no rotation.
            return 0;
        }

        /// <summary>
        /// Returns the maximum volume possible for the Tray Type.
        /// </summary>
        /// <param name="trayType"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static double GetMaximumVolume(TrayType trayType, out string unit)
        {
            switch (trayType)
            {
                case TrayType.V100:
                case TrayType.V100Cooled:
                    unit = Strings.UnitMilliliter;
                    return 2.0;

                case TrayType.V66:
                    unit = Strings.UnitMilliliter;
                    return 2.0;

                case TrayType.V40:
                    unit = Strings.UnitMilliliter;
                    return 2.0;

                case TrayType.V15:
                    unit = Strings.UnitMilliliter;
                    return 6.0;

                case TrayType.V20EXT:
                    unit = Strings.UnitMilliliter;
                    return 6.0;

                case TrayType.V50L:
                    unit = Strings.UnitMilliliter;
                    return 2.0;

                case TrayType.V50R:
                    unit = Strings.UnitMilliliter;
                    return 2.0;

                case TrayType.V18:
                    unit = Strings.UnitMilliliter;
                    return 6.0;

                case TrayType.WP2V10:
                case TrayType.WP2V10LOW:
                    unit = Strings.UnitMilliliter;
                    return 2.0;

                case TrayType.WP2FUN10:
                    unit = Strings.UnitMilliliter;
                    return 250.0;

                // WP4 is the only type given in microlitres. All others use millilitres.
                case TrayType.WP4:
                    unit = LC.LocalizedStrings.Units.Microliter;
                    return 280.0;

                case TrayType.FUN20:
                    unit = Strings.UnitMilliliter;
                    return 250.0;

                case TrayType.FUN40:
                    unit = Strings.UnitMilliliter;
                    return 250.0;

                case TrayType.TUB40_30:
                    unit = Strings.UnitMilliliter;
                    // The tube volume is derived from the tube size and rounded to whole
                    // millilitres. TUB40_30 gives 28.
                    return Math.Round(CalculateVolume(40.0, 30.0));

                case TrayType.TUB60_25:
                    unit = Strings.UnitMilliliter;
                    return Math.Round(CalculateVolume(60.0, 25.0));

                case TrayType.TUB126_16:
                    unit = Strings.UnitMilliliter;
                    return Math.Round(CalculateVolume(126.0, 16.0));

                case TrayType.TUB214_12:
                    unit = Strings.UnitMilliliter;
                    return Math.Round(CalculateVolume(214.0, 12.0));

                // A customized tray has no volume limit, so Int32.MaxValue stands for unbounded.
                // Unlisted types fall back to the same value below.
                case TrayType.FC_CUSTOMIZED:
                    unit = Strings.UnitMilliliter;
                    return Int32.MaxValue;

                // With no tray or an unsupported one there is no volume. NaN with an empty unit
                // lets callers detect this. Comparisons against NaN are always false.
                case TrayType.NoTray:
                case TrayType.Unsupported:
                    unit = string.Empty;
                    return double.NaN;

                case TrayType.HathiReferenceVialsForDVC:
                    {
                        unit = Strings.UnitMilliliter;
                        return 2.0;
                    }

                case TrayType.HoudiniReferenceVials:
                    {
                        unit = Strings.UnitMilliliter;
                        return 2.0;
                    }

                case TrayType.MosquitoExternalTray:
                    {
                        unit = Strings.UnitMilliliter;
                        return 2.0;
                    }
            }

            unit = Strings.UnitMilliliter;
            return Int32.MaxValue;
        }

        /// <summary>
        /// Returns the number of vial rows and columns for the tray type.
        /// </summary>
        /// <param name="trayType">Tray type</param>
        /// <param name="numberOfColumns">Returns the number of columns.</param>
        /// <param name="numberOfRows">Returns the number of rows.</param>
        /// <returns>True if found.</returns>
        public static bool GetNumberOfVialRowsAndColumns(TrayType trayType, out Int32 numberOfColumns, out Int32 numberOfRows)
        {
            return GetNumberOfVialRowsAndColumns(false, trayType, out numberOfColumns, out numberOfRows);
        }

        /// <summary>
        /// Returns the number of vial rows and columns for the tray type (Leonardo aware).
        /// </summary>
        /// <param name="isLeonardo">Identify if LC is Leonardo.</param>
        /// <param name="trayType">Tray type.</param>
        /// <param name="numberOfColumns">Returns the number of columns.</param>
        /// <param name="numberOfRows">Returns the number of rows.</param>
        /// <returns>True if found.</returns>
        public static bool GetNumberOfVialRowsAndColumns(bool isLeonardo, TrayType trayType, out Int32 numberOfColumns, out Int32 numberOfRows)
        {
            switch (trayType)
            {
                case TrayType.V100:
                case TrayType.V100Cooled:
                    {
                        numberOfRows = 10;
                        numberOfColumns = 10;
                        return true;
                    }

                case TrayType.V66:
                    {
                        numberOfRows = 11;
                        numberOfColumns = 6;
                        return true;
                    }

                case TrayType.V40:
                    {
                        // On a Leonardo, V40 swaps to 10 rows by 4 columns, in line with its
                        // rotation of 2.
                        if (isLeonardo)
                        {
                            numberOfRows = 10;
                            numberOfColumns = 4;
                        }
                        else
                        {
                            numberOfRows = 4;
                            numberOfColumns = 10;
                        }
                        return true;
                    }

                case TrayType.V15:
                    {
                        numberOfRows = 5;
                        numberOfColumns = 3;
                        return true;
                    }

                // V20EXT returns false despite filling in 10 x 10, so position building stops for
                // this type.
                case TrayType.V20EXT:
                    {
                        numberOfRows = 10;
                        numberOfColumns = 10;
                        return false;
                    }

                case TrayType.V50L:
                    {
                        numberOfRows = 10;
                        numberOfColumns = 5;
                        return true;
                    }

                case TrayType.V50R:
                    {
                        numberOfRows = 10;
                        numberOfColumns = 5;
                        return true;
                    }

                case TrayType.V18:
                    {
                        numberOfRows = 6;
                        numberOfColumns = 3;
                        return true;
                    }

                case TrayType.WP2V10:
                case TrayType.WP2V10LOW:
                    {
                        numberOfRows = 1;
                        numberOfColumns = 10;
                        return true;
                    }

                case TrayType.WP2FUN10:
                    {
                        numberOfRows = 1;
                        numberOfColumns = 10;
                        return true;
                    }

                // WP4 has no vial grid; 0 x 0 with true marks a known type without vials.
                case TrayType.WP4:
                    {
                        numberOfRows = 0;
                        numberOfColumns = 0;
                        return true;
                    }

                case TrayType.FUN20:
                    {
                        numberOfRows = 2;
                        numberOfColumns = 10;
                        return true;
                    }

                case TrayType.FUN40:
                    {
                        numberOfRows = 4;
                        numberOfColumns = 10;
                        return true;
                    }

                case TrayType.TUB40_30:
                    {
                        numberOfRows = 4;
                        numberOfColumns = 10;
                        return true;
                    }

                case TrayType.TUB60_25:
                    {
                        numberOfRows = 6;
                        numberOfColumns = 10;
                        return true;
                    }

                case TrayType.TUB126_16:
                    {
                        numberOfRows = 9;
                        numberOfColumns = 14;
                        return true;
                    }

                case TrayType.TUB214_12:
                    {
                        numberOfRows = 12;
                        numberOfColumns = 17;
                        return true;
                    }

                // A customized tray has no fixed layout, so it reports false with 0 x 0.
                case TrayType.FC_CUSTOMIZED:
                    {
                        numberOfRows = 0;
                        numberOfColumns = 0;
                        return false;
                    }

                case TrayType.NoTray:
                case TrayType.Unsupported:
                    {
                        numberOfRows = 0;
                        numberOfColumns = 0;
                        return true;
                    }

                case TrayType.HathiReferenceVialsForDVC:
                    {
                        numberOfRows = 5;
                        numberOfColumns = 1;
                        return true;
                    }

                case TrayType.HoudiniReferenceVials:
                    {
                        numberOfRows = 5;
                        numberOfColumns = 1;
                        return true;
                    }

                case TrayType.MosquitoExternalTray:
                    {
                        numberOfRows = 1;
                        numberOfColumns = 5;
                        return true;
                    }
            }
            // Unlisted types report not found with 0 x 0.
            numberOfRows = 0;
            numberOfColumns = 0;
            return false;
        }

        /// <summary>
        /// Returns the number of vial units for each tray type.
        /// </summary>
        /// <param name="trayType">Tray type.</param>
        /// <param name="numberOfUnits">Returns the number of units.</param>
        /// <returns>True if found.</returns>
        public static bool GetNumberOfVialUnits(TrayType trayType, out Int32 numberOfUnits)
        {
            Int32 firstUnit;
            Int32 lastUnit;

            switch (trayType)
            {
                case TrayType.WP2V10:
                case TrayType.WP2FUN10:
                case TrayType.WP2V10LOW:
                    {
                        numberOfUnits = 3;
                        firstUnit = 1;
                        lastUnit = 3;
                        return true;
                    }

                case TrayType.WP4:
                    {
                        numberOfUnits = 4;
                        firstUnit = 1;
                        lastUnit = 4;
                        return true;
                    }

                case TrayType.FC_CUSTOMIZED:
                    {
                        // The customized tray reports 99 units but returns false, so callers
                        // should not rely on this count.
                        numberOfUnits = 99;
                        firstUnit = 1;
                        lastUnit = 99;
                        return false;
                    }

                case TrayType.NoTray:
                case TrayType.Unsupported:
                    {
                        numberOfUnits = 0;
                        firstUnit = 0;
                        lastUnit = 0;
                        return true;
                    }

                // These reference-vial and external trays count as one unit, but that unit sits at
                // a fixed number other than 1. The first and last unit values are not returned.
                case TrayType.HathiReferenceVialsForDVC:
                    {
                        numberOfUnits = 1;
                        firstUnit = 2;
                        lastUnit = 2;
                        return true;
                    }

                case TrayType.HoudiniReferenceVials:
                    {
                        numberOfUnits = 1;
                        firstUnit = 3;
                        lastUnit = 3;
                        return true;
                    }

                case TrayType.MosquitoExternalTray:
                    {
                        numberOfUnits = 1;
                        firstUnit = 3;
                        lastUnit = 3;
                        return true;
                    }
            }

            // Any type not listed above is a single unit. This covers the plain vial and tube
            // trays.
            numberOfUnits = 1;
            firstUnit = 1;
            lastUnit = 1;
            return true;
        }


        /// <summary>
        /// Returns the unit number for the tray type and the vial index.
        /// </summary>
        /// <param name="trayType">Tray type.</param>
        /// <param name="index">Vial index.</param>
        /// <param name="columnOffset">Column offset.</param>
        /// <returns>Unit number</returns>
        public static int GetUnitNumber(TrayType trayType, int index, out int columnOffset)
        {
            columnOffset = 0;
            switch (trayType)
            {
                case TrayType.TUB60_25:
                    // TUB60_25 is split into two units of 30. Index 31 falls in unit 2, and the
                    // 5-column offset rebases its column. With 6 rows inverted, column (30 / 6) +
                    // 1 = 6 minus 5 gives column 1.
                    if (index > 30)
                    {
                        columnOffset = 5;
                        return 2;
                    }
                    break;

                case TrayType.TUB214_12:
                    // TUB214_12 has a second unit above index 204. Example: index 205 on 12
                    // inverted rows gives column (204 / 12) + 1 = 18, and subtracting the offset
                    // 17 gives column 1.
                    if (index > 204)
                    {
                        columnOffset = 17;
                        return 2;
                    }
                    break;
                // V50R always stays in unit 1. Indexes above 50 still shift the column back by 5.
                // Example: index 51 on 10 inverted rows gives column 6, minus 5 = 1.
                case TrayType.V50R:
                    // Should always be 1
                    if (index > 50)
                        columnOffset = 5;
                    return 1;
            }

            // Every other tray type is a single unit with no column offset.
            return 1;
        }

        /// <summary>
        /// Returns the total number of vial units for both tray types.
        /// </summary>
        /// <param name="leftTray">Left tray type.</param>
        /// <param name="rightTray">Right tray type.</param>
        /// <param name="totalNumberOfUnits">Returns total number of units.</param>
        /// <returns>True if found; false if not.</returns>
        public static bool GetTotalNumberOfVialUnits(TrayType leftTray, TrayType rightTray, out Int32 totalNumberOfUnits)
        {
            bool result;

            Int32 left;
            result = GetNumberOfVialUnits(leftTray, out left);

            Int32 right;
            result = GetNumberOfVialUnits(rightTray, out right) || result;

            // The two results are combined with OR, so true means at least one side was found.
            // Unlisted types count as one unit each.
            totalNumberOfUnits = left + right;
            return result;
        }

        /// <summary>
        /// Auxiliar function to calculate the volume of the tubes.
        /// </summary>
        /// <param name="heightMM">Height in milimiter.</param>
        /// <param name="diameterMM">Diameter in milimiter.</param>
        /// <returns>Returned the calculated volume in milimiters</returns>
        private static double CalculateVolume(double heightMM, double diameterMM)
        {
            // This is the cylinder volume pi/4 * d^2 * h in cubic millimetres, divided by 1000 to
            // give millilitres. Callers pass height first and diameter second. Example: TUB40_30
            // gives 0.25 * 900 * pi * 40 / 1000 = 28.27, which the caller rounds to 28. TUB60_25
            // gives about 29.45, rounded to 29.
            return (0.25 * Math.Pow(diameterMM, 2) * Math.PI * heightMM) / 1000.0;
        }

        #region Position strings
        /// <summary>
        /// Returns the position string for the sampler.
        /// </summary>
        /// <param name="vialNumber">Vial number.</param>
        /// <param name="position">Position string.</param>
        /// <returns>True if the vial number is valid for the tray configuration; false if not.</returns>
        public bool MakePositionString(int vialNumber, ref string position)
        {
            // Relative numbering is the default.
            return MakePositionString(vialNumber, true, ref position);
        }

        /// <summary>
        /// Returns the position string for the sampler.
        /// </summary>
        /// <param name="vialNumber">Vial number.</param>
        /// <param name="fromLeftToRightTray">true : vial number is relative in a 10x10 pattern; false : vial number is absolute in a 3 pages x 5 rows sequence pattern</param>
        /// <param name="position">Position string.</param>
        /// <returns>True if the vial number is valid for the tray configuration; false if not.</returns>
        public bool MakePositionString(int vialNumber, bool fromLeftToRightTray, ref string position)
        {
            TrayPosition trayPosition;

            // trayPosition is only used after this check, so Undefined never reaches the switch
            // below.
            if (!IsValidVialNumber(vialNumber, fromLeftToRightTray, out trayPosition))
            {
                return false;
            }

            int tray = 1, unit = 1, row = 1, col = 1;
            TrayType actualTray = mLeftTray;
            switch (trayPosition)
            {
                case TrayPosition.Left:
                    tray = 1;
                    break;

                case TrayPosition.Right:
                    tray = 2;
                    actualTray = mRightTray;
                    break;

                case TrayPosition.Third:
                    tray = 3;
                    actualTray = mThirdTray;
                    break;
            }

            // A well-plate left tray has no row/column grid for its vials. They are reported as
            // unit 3, with the vial number in the row field and column 1.
            if (trayPosition == TrayPosition.Left && (mLeftTray == TrayType.WP2V10 || mLeftTray == TrayType.WP2V10LOW || mLeftTray == TrayType.WP2FUN10))
            {
                // It's a well plate tray
                unit = 3;
                row = vialNumber;
            }
            else
            {
                // The number is rebased to be relative to its own tray before the layout maths is
                // done. The third tray starts at 201 and the right tray at 101.
                if (vialNumber > 200 && trayPosition == TrayPosition.Third)
                {
                    vialNumber = vialNumber - 200;
                }
                else if (vialNumber > 100 && trayPosition == TrayPosition.Right)
                {
                    vialNumber = vialNumber - 100;
                }

                int columnOffset;
                unit = GetUnitNumber(actualTray, vialNumber, out columnOffset);

                // Find the tray information
                int numberOfColumns;
                int numberOfRows;
                // A false result here covers V20EXT, FC_CUSTOMIZED and unlisted types. For those
                // no position string is produced even though the vial number was accepted.
                if (!GetNumberOfVialRowsAndColumns(IsLeonardo, actualTray, out numberOfColumns, out numberOfRows))
                {
                    return false;
                }

                // Check the number of rows and columns
                if ((numberOfColumns * numberOfRows) == 0)
                {
                    return false;
                }

                // Calculate the column and row
                CalculateColumnAndRow(IsColumnAndRowInversed(IsLeonardo, actualTray, unit), vialNumber, numberOfColumns, numberOfRows, out col, out row);

                // The column offset is applied after the division, so col restarts at 1 in the
                // second unit.
                col = col - columnOffset;
            }

            switch (actualTray)
            {
                // Unsupported trays emit unit before tray. All other types emit the order
                // "tray,unit,row,col".
                case TrayType.Unsupported:
                    position = string.Format(CultureInfo.InvariantCulture, @"{0},{1},{2},{3}", unit, tray, row, col);
                    break;

                default:
                    position = string.Format(CultureInfo.InvariantCulture, @"{0},{1},{2},{3}", tray, unit, row, col);
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns the position string for Mosquito Triple Tray
        /// </summary>
        /// <param name="vialNumber">logical vial number</param>
        /// <param name="fromLeftToRightTray">true + vial number < maxnb vials of one tray ==> relative vial number in a( 10x10 pattern)
        ///                                   false + vial number > maxnb vials of one tray ==> absolute vial number in a (3 pages x 5 rows sequence)</param>
        /// <param name="position">Position string.</param>
        /// <returns>True if the vial number is valid for the tray configuration; false if not.</returns>
        public bool MakeMosquitoVialPositionString(int vialNumber, bool fromLeftToRightTray, out string position)
        {
            // Vials 201..205 map to the third-tray code "103000" plus a 3-digit vial. Example: 203
            // gives "103000003". No tray lookup is done for these.
            if (vialNumber > 200 && vialNumber < 206)
            {
                position = string.Format(CultureInfo.InvariantCulture, @"103000{0:000}", vialNumber - 200);
                return true;
            }

            int tray;
            int unit;
            int row;
            int col;
            // Vials 101..166 are right-tray numbers. If the right tray is neither two-dimensional
            // nor V50R, this branch produces nothing and the method ends with an empty string and
            // false.
            if (vialNumber > 100 && vialNumber < 167)
            {
                if (DetermineTrayUnitRowAndColumn(vialNumber, fromLeftToRightTray, out tray, out unit, out row, out col))
                {
                    if (IsMosquito2DTrayType(RightTray))
                    {
                        // The code is "1", then the 2-digit tray, the 3-digit column and the
                        // 3-digit row. Example: right V66 vial 107 is rebased to 7. On 11 inverted
                        // rows it gives column 1, row 7, so the code is "102001007".
                        position = string.Format(CultureInfo.InvariantCulture, @"1{0:00}{1:000}{2:000}", tray, col, row);
                        return true;
                    }
                    else if (RightTray == TrayType.V50R)
                    {
                        // V50R right-tray vials are shifted down by 50 for this form. Example: 120
                        // becomes "70".
                        position = (vialNumber - 50).ToString(CultureInfo.InvariantCulture);
                        return true;
                    }
                }
            }
            else if (DetermineTrayUnitRowAndColumn(vialNumber, fromLeftToRightTray, out tray, out unit, out row, out col) == true)
            {
                // Only V66 and V18 use the coded form. Other tray types keep the plain vial
                // number.
                if ((tray == 1 && IsMosquito2DTrayType(LeftTray)) || (tray == 2 && IsMosquito2DTrayType(RightTray)))
                {
                    position = string.Format(CultureInfo.InvariantCulture, @"1{0:00}{1:000}{2:000}", tray, col, row);
                }
                else
                {
                    position = vialNumber.ToString(CultureInfo.InvariantCulture);
                }

                return true;
            }

            position = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns the MosquitoVialTrayString for the a_pos
        /// </summary>
        /// <param name="apos">a_pos</param>
        /// <param name="position">MosquitoVialTrayString</param>
        /// <returns>True if the vial number is valid for the tray configuration; false if not.</returns>
        public bool APosToMosquitoVialPositionString(string apos, out string position)
        {
            int tray;
            try
            {
                // Fields 0, 2 and 3 of the comma-separated a_pos are read; field 1 is not used. A
                // missing or non-numeric field becomes 0, and the check below then rejects it.
                tray = Convert.ToInt32(apos.Split(new[] { ',' })[0], CultureInfo.InvariantCulture);
            }
            catch
            {
                tray = 0;
            }

            int unit;
            try
            {
                unit = Convert.ToInt32(apos.Split(new[] { ',' })[2], CultureInfo.InvariantCulture);
            }
            catch
            {
                unit = 0; ;
            }

            int row;
            try
            {
                row = Convert.ToInt32(apos.Split(new[] { ',' })[3], CultureInfo.InvariantCulture);
            }
            catch
            {
                row = 0;
            }

            // A zero in any of the three fields, or a tray above 3, means there is no Mosquito
            // position.
            if ((tray * unit * row == 0) || (tray > 3))
            {
                position = string.Empty;
                return false;
            }

            if (tray == 3)
            {
                // Third Tray
                position = string.Format(CultureInfo.InvariantCulture, @"103000{0:000}", row);
            }
            else if ((tray == 1 && IsMosquito2DTrayType(LeftTray)) || (tray == 2 && IsMosquito2DTrayType(RightTray)))
            {
                // 2D Tray
                position = string.Format(CultureInfo.InvariantCulture, @"1{0:00}{1:000}{2:000}", tray, row, unit);
            }
            else
            {
                // V50R Tray
                TrayType tbp = (tray == 1) ? LeftTray : RightTray;
                switch (tbp)
                {
                    case TrayType.V50L:
                        {
                            // The V50L number counts 10 per row. Example: row 3, unit 4 gives 24.
                            position = Convert.ToString((10 * (row - 1)) + unit, CultureInfo.InvariantCulture);
                            break;
                        }

                    case TrayType.V50R:
                        {
                            // V50R numbering starts at 51. Example: row 3, unit 4 gives 74.
                            position = Convert.ToString(50 + (10 * (row - 1)) + unit, CultureInfo.InvariantCulture);
                            break;
                        }

                    default:
                        {
                            position = string.Empty;
                            return false;
                        }
                }
            }

            return true;
        }

        /// <summary>
        /// Try to determine whether the tray type is 2D Mosquito tray or not
        /// </summary>
        /// <param name="trayType">tray type</param>
        /// <returns>true the given tray is a 2D one; false tray is not</returns>
        public bool IsMosquito2DTrayType(TrayType trayType)
        {
            // Only V66 and V18 use the coded 2D position form. V50L and V50R use plain numbers.
            return (trayType == TrayType.V66 || trayType == TrayType.V18);
        }

        /// <summary>
        /// Parse Mosquito vial position (string) to form proper vial number.
        /// </summary>
        /// <param name="position">position value in string format.</param>
        /// <param name="doAdd100ForRightTray">true if need to add 100 for right tray.</param>
        /// <param name="vialNumber">return vial number in integer format.</param>
        /// <returns>true if parsing successful; else false.</returns>
        public bool ParseMosquitoVialPositionString(string position, bool doAdd100ForRightTray, out int vialNumber)
        {
            int result;
            if (!string.IsNullOrEmpty(position))
            {
                // Leading zeros are stripped first, so "007" parses as 7. A string of zeros alone
                // becomes empty and falls to the coded branch, where it fails the length check.
                string vial = position.TrimStart(new char[] { '0' });
                // Any number of one to three significant digits is taken as a plain vial number.
                // Longer strings must be coded positions.
                if (vial.Length > 0 && vial.Length < 4)
                {
                    if (int.TryParse(vial, out vialNumber))
                    {
                        // For a V50R right tray, plain numbers 51..166 get 50 added. Example: 70
                        // becomes 120. This reverses the "vialNumber - 50" done when the position
                        // string is built.
                        if (doAdd100ForRightTray && vialNumber > 50 && vialNumber < 167)
                        {
                            switch (RightTray)
                            {
                                case TrayType.V50R:
                                    {
                                        vialNumber = vialNumber + 50;
                                        break;
                                    }
                            }
                        }

                        return true;
                    }
                }
                else if (position.StartsWith("1") && position.Length == (1 + 2 + 3 + 3) &&
                    int.TryParse(position.Substring(1, 2), out result) && result > 0)
                {
                    int tray = result;
                    TrayType a_TrayType = TrayType.NoTray;
                    switch (tray)
                    {
                        case 1:
                            a_TrayType = LeftTray;
                            break;

                        case 2:
                            a_TrayType = RightTray;
                            break;

                        case 3:
                            a_TrayType = ThirdTray;
                            break;
                    }

                    // Tray numbers other than 1 to 3 leave NoTray here, which is not
                    // two-dimensional, so the string is rejected.
                    if ((IsMosquito2DTrayType(a_TrayType) || tray == 3) &&
                        int.TryParse(position.Substring(3, 3), out result))
                    {
                        int unit = result;
                        if (int.TryParse(position.Substring(6, 3), out result) && result > 0)
                        {
                            // Third-tray codes must have a zero middle field and a vial of 1 to 5.
                            // This matches the "103000nnn" form built for vials 201..205.
                            // Two-dimensional trays need a unit of at least 1.
                            if ((tray == 3 && unit == 0 && result < 6) || (unit > 0))
                            {
                                if (tray == 3)
                                {
                                    // Third-tray codes map back to vials 201..205.
                                    vialNumber = 200 + result;
                                    return true;
                                }

                                int numberOfColumns = 0;
                                int numberOfRows = 0;
                                if (GetNumberOfVialRowsAndColumns(IsLeonardo, a_TrayType, out numberOfColumns, out numberOfRows))
                                {
                                    // The tray number is passed in the unit argument here. For
                                    // inverted types the dimensions are swapped so that the unit
                                    // field counts along the other axis.
                                    if (IsColumnAndRowInversed(a_TrayType, tray))
                                    {
                                        int exchange = numberOfColumns;
                                        numberOfColumns = numberOfRows;
                                        numberOfRows = exchange;
                                    }

                                    // Both the unit field and the trailing field are 1-based and
                                    // must fall inside the (possibly swapped) layout. Otherwise
                                    // parsing fails with vialNumber 0.
                                    if (((unit - 1) < numberOfRows) && ((result - 1) < numberOfColumns))
                                    {
                                        // The tray number selects the hundreds block, and the unit
                                        // counts whole rows of numberOfColumns. Example:
                                        // "102001007" with a V66 right tray swaps to 11 columns,
                                        // so the result is 100 + 0 * 11 + 7 = 107. That is the
                                        // vial that MakeMosquitoVialPositionString turns back into
                                        // "102001007".
                                        vialNumber = ((tray - 1) * 100) + ((unit - 1) * numberOfColumns) + result;
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            vialNumber = 0;
            return false;
        }

        /// <summary>
        /// Returns the unit and row and column for the vial number.
        /// </summary>
        /// <param name="vialNumber">Vial number.</param>
        /// <param name="tray">Returns tray number.</param>
        /// <param name="unit">Returns unit number.</param>
        /// <param name="row">Returns row.</param>
        /// <param name="col">Returns col.</param>
        /// <returns>True if found, else false.</returns>
        public bool DetermineTrayUnitRowAndColumn(int vialNumber, out int tray, out int unit, out int row, out int col)
        {
            // Relative numbering is the default.
            return DetermineTrayUnitRowAndColumn(vialNumber, true, out tray, out unit, out row, out col);
        }

        /// <summary>
        /// Returns the unit and row and column for the vial number.
        /// </summary>
        /// <param name="vialNumber">Vial number.</param>
        /// <param name="fromLeftToRightTray">True if vial number is relative to logical "sequence layout" or false if absolute to "native layout" sequence.</param>
        /// <param name="tray">Returns tray number.</param>
        /// <param name="unit">Returns unit number.</param>
        /// <param name="row">Returns row.</param>
        /// <param name="col">Returns col.</param>
        /// <returns>True if found, else false.</returns>
        public bool DetermineTrayUnitRowAndColumn(int vialNumber, bool fromLeftToRightTray, out int tray, out int unit, out int row, out int col)
        {
            TrayPosition trayPosition;
            // On failure all outputs are 0. On success they start at 1 and are then filled in.
            if (!IsValidVialNumber(vialNumber, fromLeftToRightTray, out trayPosition))
            {
                tray = 0;
                unit = 0;
                row = 0;
                col = 0;
                return false;
            }

            tray = 1;
            unit = 1;
            row = 1;
            col = 1;
            TrayType actualTray = mLeftTray;
            switch (trayPosition)
            {
                case TrayPosition.Left:
                    tray = 1;
                    break;

                case TrayPosition.Right:
                    tray = 2;
                    actualTray = mRightTray;
                    break;

                case TrayPosition.Third:
                    tray = 3;
                    actualTray = mThirdTray;
                    break;
            }

            // This is the same well-plate rule as in MakePositionString: unit 3, row = vial
            // number, col 1.
            if (trayPosition == TrayPosition.Left && (mLeftTray == TrayType.WP2V10 || mLeftTray == TrayType.WP2V10LOW || mLeftTray == TrayType.WP2FUN10))
            {
                // It's a well plate tray
                unit = 3;
                row = vialNumber;
            }
            else
            {
                if (vialNumber > 200 && trayPosition == TrayPosition.Third)
                {
                    vialNumber = vialNumber - 200;
                }
                else if (vialNumber > 100 && trayPosition == TrayPosition.Right)
                {
                    vialNumber = vialNumber - 100;
                }

                int columnOffset;
                unit = GetUnitNumber(actualTray, vialNumber, out columnOffset);

                // Find the tray information
                int numberOfColumns;
                int numberOfRows;
                if (!GetNumberOfVialRowsAndColumns(IsLeonardo, actualTray, out numberOfColumns, out numberOfRows))
                {
                    return false;
                }

                // Check the number of rows and columns
                if ((numberOfColumns * numberOfRows) == 0)
                {
                    return false;
                }

                // Calculate the column and row
                CalculateColumnAndRow(IsColumnAndRowInversed(IsLeonardo, actualTray, unit), vialNumber, numberOfColumns, numberOfRows, out col, out row);

                col = col - columnOffset;
            }

            return true;
        }

        /// <summary>
        /// Calculate the column and row for 2 dimensional tray types.
        /// </summary>
        /// <param name="swapColumnsAndRows">Flag that says the tray is inverted.</param>
        /// <param name="vialNumber">Vial position number.</param>
        /// <param name="numberOfColumns">Total number of columns.</param>
        /// <param name="numberOfRows">Total number of rows.</param>
        /// <param name="column">Return the column number.</param>
        /// <param name="row">Return the row number.</param>
        public void CalculateColumnAndRow(bool swapColumnsAndRows, int vialNumber,
            int numberOfColumns, int numberOfRows, out int column, out int row)
        {
            if (swapColumnsAndRows)
            {
                // Inverted trays fill down a column before moving right. Example: V15 has 5 rows
                // and 3 columns, so vial 7 gives column (6 / 5) + 1 = 2 and row (6 % 5) + 1 = 2.
                // The divisor must be non-zero; both callers return early on a zero rows x columns
                // product before getting here.
                column = ((vialNumber - 1) / numberOfRows) + 1;
                row = ((vialNumber - 1) % numberOfRows) + 1;
            }
            else
            {
                // Non-inverted trays fill along a row first. Example: V100 is 10 x 10, so vial 37
                // gives row (36 / 10) + 1 = 4 and column (36 % 10) + 1 = 7.
                row = ((vialNumber - 1) / numberOfColumns) + 1;
                column = ((vialNumber - 1) % numberOfColumns) + 1;
            }
        }
        #endregion

        #region Well Plates

        /// <summary>
        /// Returns the number of well plate units for the specified tray type.
        /// </summary>
        /// <param name="trayType">Tray type.</param>
        /// <returns>Number of well plate units.</returns>
        public int NumberOfWellPlateUnits(TrayType trayType)
        {
            switch (trayType)
            {
                // -1 marks a customized tray with an open unit count. TotalNumberOfWellPlateUnits
                // adds it in as is.
                case TrayType.FC_CUSTOMIZED:
                    return -1;

                case TrayType.WP2V10:
                case TrayType.WP2FUN10:
                case TrayType.WP2V10LOW:
                    // Only the two plate units count here. The vial strip, unit 3 in
                    // GetNumberOfVialUnits, is left out.
                    return 2;

                case TrayType.WP4:
                    return 4;
            }

            return 0;
        }

        /// <summary>
        /// Returns true if the tray type is a well plate tray type..
        /// </summary>
        /// <param name="trayType">Tray type.</param>
        /// <returns>True if well plate, else false.</returns>
        public bool IsWellplateTray(TrayType trayType)
        {
            switch (trayType)
            {
                case TrayType.WP2V10:
                case TrayType.WP2FUN10:
                case TrayType.WP4:
                case TrayType.WP2V10LOW:
                    return true;
            }

            return false;
        }

        public bool IsMALDIUnit(string unitName)
        {
            var maldiUnits = new List<string>
            {
                "*96AgilentM*",
                "*96MicromassSampleM*" ,
                "*96MicromassLockM*",
                "*84MicromassSampleM*" ,
                "*84MicromassLockM*" ,
                "*84MicromassCalibM*",
                "*80AppliedBiosystemsM*" ,
                "*96AppliedBiosystemsM*",
                "*100AppliedBiosystemsM*",
                "*96x2aAppliedBiosystemsM*" ,
                "*96x2bAppliedBiosystemsM*",
                "*192AppliedBiosystemsSampleM*",
                "*144AppliedBiosystemsSampleM*",
                "*192ABiOptiTOFM*" ,
                "*384ABiOptiTOFM*" ,
                "*96ABiOptiTOFM*",
                "*400PerSeptiveBiosystemsM*" ,
                "*384AnchorChipSampleM*",
                "*384AnchorChipLockM*",
                "*1536AnchorChipM*" ,
                "*384BrukerPACM*"
            };
            // List.Contains compares whole strings exactly and case-sensitively. The asterisks are
            // part of the expected names, not wildcards.
            return maldiUnits.Contains(unitName);
        }

        /// <summary>
        /// Returns true if any tray is a well plate type tray type.
        /// </summary>
        public bool IsWellplateTrayInstalled
        {
            get
            {
                if (IsWellplateTray(LeftTray))
                {
                    return true;
                }

                // The third tray is not checked.
                return IsWellplateTray(RightTray);
            }
        }

        /// <summary>
        /// Returns the total number of well plate units for both trays.
        /// </summary>
        public int TotalNumberOfWellPlateUnits
        {
            get
            {
                // Only the left and right trays are summed; the third tray is not included.
                int result = NumberOfWellPlateUnits(LeftTray);
                result += NumberOfWellPlateUnits(RightTray);
                return result;
            }
        }
        #endregion

        #region Tray Name
        /// <summary>
        /// Returns the user name for the tray type.
        /// </summary>
        /// <param name="trayType">Tray type.</param>
        /// <returns>The user name.</returns>
        public static string GetTrayTypeUserName(TrayType trayType)
        {
            switch (trayType)
            {
                case TrayType.NoTray:
                    return Strings.TrayTypeNoTray;

                case TrayType.V100:
                case TrayType.V100Cooled:
                    return Strings.TrayType100Vials;

                case TrayType.V66:
                    return Strings.TrayType66Vials2ml;

                case TrayType.V40:
                    return Strings.TrayType40Vials;

                case TrayType.V15:
                    return Strings.TrayType15Vials;

                case TrayType.WP2V10:
                    return Strings.TrayType2WellPlates10Vials2ml;

                case TrayType.WP4:
                    return Strings.TrayType4WellPlates;

                case TrayType.WP2FUN10:
                    return Strings.TrayType2WellPlates10Funnels;

                case TrayType.TUB214_12:
                    return Strings.TrayType214x12mmTubes;

                case TrayType.TUB126_16:
                    return Strings.TrayType126x16mmTubes;

                case TrayType.TUB60_25:
                    return Strings.TrayType60x25mmTubes;

                case TrayType.TUB40_30:
                    return Strings.TrayType40x30mmTubes;

                case TrayType.FC_CUSTOMIZED:
                    return Strings.TrayTypeCustomized;

                case TrayType.AUTOMATIONINTERFACE:
                    return Strings.TrayTypeAutomationInterface;

                case TrayType.WP2V10LOW:
                    return Strings.TrayType2WellPlates10VialsLowProfile;

                case TrayType.FUN40:
                    return Strings.TrayType40Funnels;

                case TrayType.FUN20:
                    return Strings.TrayType20Funnels;

                case TrayType.V20EXT:
                    return Strings.TrayType20VialsExt;

                case TrayType.HathiReferenceVialsForDVC:
                    // Both reference-vial types share one display string.
                    return Strings.HoudiniReferenceVial;

                case TrayType.HoudiniReferenceVials:
                    return Strings.HoudiniReferenceVial;

                case TrayType.Unsupported:
                    return Strings.TrayTypeUnsupported;
            }

            // Types without a localized string fall back to the enum member name.
            return trayType.ToString();
        }
        #endregion

        #region Vial Positions

        /// <summary>
        /// Returns the vial position in P-Notation.
        /// </summary>
        /// <param name="vialNumber">Vial position number.</param>
        /// <param name="maxRow">Max rows.</param>
        /// <returns>The position in P-notation.</returns>
        public static string GetVialNumberInPNotation(int vialNumber, int maxRow)
        {
            // Hundreds select the tray, and the remainder is split into rows of maxRow. Example:
            // 137 with maxRow 10 gives tray 1, row 4, column 7, so "P2-D7". Rows map to the
            // letters 'A' onward. A remainder of zero (vial 100) yields row 0.
            int tray = Math.Abs(vialNumber / 100);
            int number = vialNumber - (tray * 100);
            int row = (int)Math.Ceiling((double)number / maxRow);
            int column = number - ((row - 1) * maxRow);
            return string.Format(@"P{0}-{1}{2}", tray + 1, char.ConvertFromUtf32(65 + (row - 1)), column);
        }
        #endregion
    }
}
