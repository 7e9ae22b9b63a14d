using System;
using Agilent.LabDeviceToolkit.Xml;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// Report row for one measurement limit. It is filled from a LIMITRANGE, LIMITRELATIVE or
    /// LIMITVALUE record. The public properties are what the print format file binds to.
    /// </summary>
    internal class LIMIT
    {
        internal string NAME; //eg. V1 min
        internal string COMPLETELIMIT;
        internal double LOWERLIMIT;
        internal double UPPERLIMIT;
        internal string LIMITUNIT;
        internal string DESCRIPTION;
        internal string EXTENDED_INFO;
        internal string LIMITID;
        internal LimitType LIMITTYPE;
        internal string FORMAT;

        public LIMIT()
        {
            // Until one of the CopyData overloads runs, the type is Unknown and both bounds are
            // infinite, so the limit prints as an open range.
            LIMITTYPE = LimitType.Unknown;

            LOWERLIMIT = Double.NegativeInfinity;
            UPPERLIMIT = Double.PositiveInfinity;
            LIMITID = "";
            FORMAT = string.Empty;
        }

        /*
         * To locate where to add new properties:
         * - Change "FakedProperties_NEW" to "FakedProperties"
         */
        #region FakedProperties_NEW
        public string Name//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.NAME;
            }
        }
        public string Completelimit//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.GetCompleteLimit(true);
            }
        }
        public string CompletelimitWithoutUnit//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.GetCompleteLimit(false);
            }
        }
        public string Lowerlimit//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.AppendUnit(this.LowerlimitWithoutUnit);
            }
        }
        public string LowerlimitWithoutUnit//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.ToString(this.LOWERLIMIT);
            }
        }

        public string Upperlimit//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.AppendUnit(this.UpperlimitWithoutUnit);
            }
        }

        public string UpperlimitWithoutUnit//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.ToString(this.UPPERLIMIT);
            }
        }

        public string Limitunit//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.LIMITUNIT;
            }
        }

        public string Description //must start be upper case, since the printing format file cannot map fields with low caps
        {
            get
            {
                return this.DESCRIPTION;
            }
        }
        public string Extended_info //must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.EXTENDED_INFO;
            }
        }
        public string ID//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.LIMITID;
            }
        }

        /// <summary>
        /// Appends the unit after a single space, for example "5 V".
        /// </summary>
        private string AppendUnit(string limit)
        {
            // A null or empty unit adds nothing, not even the space.
            if (!string.IsNullOrEmpty(this.LIMITUNIT))
            {
                limit += " " + this.LIMITUNIT;
            }
            return limit;
        }
        private string ToString(double value)
        {
            // Infinite bounds print as the localized strings from Strings and bypass FORMAT.
            if (double.IsNegativeInfinity(value))
            {
                return global::Agilent.LabDeviceToolkit.Xml.Strings.NegativeInfinity;
            }
            if (double.IsPositiveInfinity(value))
            {
                return global::Agilent.LabDeviceToolkit.Xml.Strings.PositiveInfinity;
            }


            // FORMAT is a .NET numeric format string, applied with the UI culture. A FORMAT that
            // is not a valid format string makes ToString throw when the report is printed.
            if (!string.IsNullOrEmpty(this.FORMAT))
                return value.ToString(this.FORMAT, System.Globalization.CultureInfo.CurrentUICulture);
            else
                return value.ToString(System.Globalization.CultureInfo.CurrentUICulture);
        }
        /// <summary>
        /// appendUnit false leaves the unit off, so it can go in a separate column.
        /// </summary>
        public string GetCompleteLimit(bool appendUnit)
        {
            // The completed text is also stored in COMPLETELIMIT. Range and Relative limits show
            // both ends, as "lower ... upper". Value limits print only the lower bound.
            this.COMPLETELIMIT = this.LowerlimitWithoutUnit;
            if (this.LIMITTYPE == LimitType.Range || this.LIMITTYPE == LimitType.Relative)
            {
                this.COMPLETELIMIT += " ... " + this.UpperlimitWithoutUnit;
            }

            if (appendUnit)
            {
                this.COMPLETELIMIT = this.AppendUnit(this.COMPLETELIMIT);
            }

            return this.COMPLETELIMIT;
        }
        #endregion FakedProperties_NEW


        /*
         * To locate where to add new methods:
         * - Change "Methods_NEW" to "Methods_OLD"
         */
        #region Methods_NEW


        public void CopyData(LIMITRANGE src)
        {
            this.LIMITID = src.ID;
            // A range record's bounds are copied as given. They are not reordered or checked.
            this.LIMITTYPE = LimitType.Range;
            this.FORMAT = src.FORMAT;

            this.LOWERLIMIT = src.LOWERLIMIT;
            this.UPPERLIMIT = src.UPPERLIMIT;

            this.CopyData(
                src.NAME_LOCALIZED,
                src.NAME,
                src.LIMITUNIT_LOCALIZED,
                src.LIMITUNIT,
                src.DESCRIPTION_LOCALIZED,
                src.DESCRIPTION,
                src.EXTENDED_INFO);
        }

        public void CopyData(LIMITRELATIVE src)
        {
            this.LIMITID = src.ID;
            this.LIMITTYPE = LimitType.Relative;

            this.FORMAT = src.FORMAT;

            if (src.LIMITRANGETYPE == LIMITRANGETYPE.ABSOLUTE)
            {
                // Absolute tolerance: base 50 and value 2 give 48 ... 52. With any other range
                // type, both limits keep the values they already had, by default infinite.
                this.LOWERLIMIT = src.LIMITBASE - src.LIMITRANGEVALUE;
                this.UPPERLIMIT = src.LIMITBASE + src.LIMITRANGEVALUE;

            }
            else if (src.LIMITRANGETYPE == LIMITRANGETYPE.RELATIVE)
            {
                // Percentage tolerance: the range value is a percent of the base. Base 50 and
                // value 10 give 45 ... 55. A negative base makes LOWERLIMIT the larger number, and
                // a base of 0 gives 0 ... 0.
                this.LOWERLIMIT = src.LIMITBASE - ((src.LIMITBASE / 100) * src.LIMITRANGEVALUE);
                this.UPPERLIMIT = src.LIMITBASE + ((src.LIMITBASE / 100) * src.LIMITRANGEVALUE);
            }
			
            this.CopyData(
                src.NAME_LOCALIZED,
                src.NAME,
                src.LIMITUNIT_LOCALIZED,
                src.LIMITUNIT,
                src.DESCRIPTION_LOCALIZED,
                src.DESCRIPTION,
                src.EXTENDED_INFO);



        }

        public void CopyData(LIMITVALUE src)
        {
            this.LIMITID = src.ID;
            this.LIMITTYPE = LimitType.Value;

            this.FORMAT = src.FORMAT;

            this.LOWERLIMIT = src.LIMITVAL;
            // A single value has no upper bound, so printing it shows only LOWERLIMIT and the
            // Range separator is not added.
            this.UPPERLIMIT = Double.PositiveInfinity;

            this.CopyData(
                src.NAME_LOCALIZED,
                src.NAME,
                src.LIMITUNIT_LOCALIZED,
                src.LIMITUNIT,
                src.DESCRIPTION_LOCALIZED,
                src.DESCRIPTION,
                src.EXTENDED_INFO);
        }


        /// <summary>
        /// Shared text copy for all limit kinds. The localized value is taken when the record has
        /// one, and the plain value otherwise.
        /// </summary>
        private void CopyData(
                string strNAME_LOCALIZED,
                string strNAME,
                string strLIMITUNIT_LOCALIZED,
                string strLIMITUNIT,
                string strDESCRIPTION_LOCALIZED,
                string strDESCRIPTION,
                string strEXTENDED_INFO)
        {
            this.NAME = StringHandler.TakeLocalizedIfNotNull(strNAME_LOCALIZED, strNAME);

            this.LIMITUNIT = StringHandler.TakeLocalizedIfNotNull(strLIMITUNIT_LOCALIZED, strLIMITUNIT);

            this.DESCRIPTION = StringHandler.TakeLocalizedIfNotNull(strDESCRIPTION_LOCALIZED, strDESCRIPTION);

            // Extended info has no localized variant and is copied as is.
            this.EXTENDED_INFO = strEXTENDED_INFO;
        }

        #endregion Methods_NEW


    }
}
