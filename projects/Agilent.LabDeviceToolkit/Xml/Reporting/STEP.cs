namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// Report row for one test step. Its public properties are what the print format file binds to.
    /// </summary>
    internal class STEP
    {
        internal string STEPNAME;
        internal string STEPDESCRIPTION;
        internal string STEPSTATUS;
        internal string STEPINTERACTION;
        internal string EXTENDED_INFO;

        /*
         * To locate where to add new properties:
         * - Change "FakedProperties_NEW" to "FakedProperties_OLD"
         */
        #region FakedProperties_NEW
        public string Stepname//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.STEPNAME;
            }
        }

        public string Stepdescription//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.STEPDESCRIPTION;
            }
        }

        public string Stepstatus//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.STEPSTATUS;
            }
        }

        public string Stepinteraction//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.STEPINTERACTION;
            }
        }

        public string Extended_info//must start be upper case, since the print format file cannot map fields with low caps
        {
            get
            {
                return this.EXTENDED_INFO;
            }
        }
        #endregion FakedProperties_NEW

        /*
         * To locate where to add new methods:
         * - Change "Methods_NEW" to "Methods_OLD"
         */
        #region Methods_NEW
        public void CopyData(Agilent.LabDeviceToolkit.Xml.STEP src)
        {
            // The localized name is taken when present, with the plain one as fallback.
            this.STEPNAME = StringHandler.TakeLocalizedIfNotNull(src.STEPNAME_LOCALIZED, src.STEPNAME);

            this.STEPDESCRIPTION = StringHandler.TakeLocalizedIfNotNull(src.STEPDESCRIPTION_LOCALIZED, src.STEPDESCRIPTION);

            // Status and interaction are turned into text by TEST.ConvertToString, so the report
            // reads them as display text rather than raw values.
            this.STEPSTATUS = TEST.ConvertToString(src.STEPSTATUS);

            this.STEPINTERACTION = TEST.ConvertToString(src.STEPINTERACTION);

            // Copied unchanged. It has no localized variant.
            this.EXTENDED_INFO = src.EXTENDED_INFO;
        }
        #endregion Methods_NEW

    }
}
