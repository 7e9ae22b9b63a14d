using System;

namespace Agilent.Licop.FWUpdate
{
    //***************************************************************
    //The Revision and BuildNumber will always be read from the instrument. 
    //The "VersionNumber" is the a numerical representation of the Revision that is converted for determining compatability.  
    //The "SubversionNumber" is also the a numerical representation of the Revision that is converted for quick determining compatability.
    //The "BuildNumberNumber" is an integer representation of the build number for easy incrementing comparisons. 
    //
    //  CLASS: FirmwareVersion
    //   NOTE: This class now replaces IO.Hardware.Common.FirmwareVersion...the IO classes are created/modified by the
    //         instrument software team. They are now obsolete and should no long be used.
    //***************************************************************
    public class FirmwareVersion : ThreadSafeNotifyPropertyChanged
    {
        private string revision;
        private string buildNumber;
        private bool isNotDeterminable;

        /// <summary>
        /// These are derived from revision by ParseVersion and are int.MinValue when unreadable.
        /// </summary>
        private int versionNumber;              //A numerical representation of the Revision.  
        private int subversionNumber;          //A numerical representation of the Revision.  
        private int buildNumberNumber;         //A numerical local representation of the Build.  

        public FirmwareVersion(string revision, string buildNumber)
        {
            this.revision = revision;
            this.buildNumber = buildNumber;
            this.versionNumber = this.DetermineVersionNumber(revision, buildNumber, out this.subversionNumber);
            this.isNotDeterminable = false;

            // A missing or non-numeric build is stored as 1. This matches the ".1" that
            // ToStringModern appends when there is no build.
            if (string.IsNullOrEmpty(buildNumber) || (!int.TryParse(buildNumber, out this.buildNumberNumber)))
            {
                this.buildNumberNumber = 1; 
            }
        }

        //***************************************************************
        //  Property: .Revision
        //   NOTE: It needs to be conveyed here that the supplied Revision must follow the 
        //         LCxxx convention.  This is the full revision string. Anything else
        //         is flawed and will fail to act as desired.  
        //***************************************************************
        public string Revision
        {
            get { return this.revision; }
            set
            {
                if (this.revision != value)
                {
                    this.revision = value;
                    // The numeric version and subversion are derived from the revision. They must
                    // be recomputed here, before the notifications, so listeners read the new
                    // values.
                    this.versionNumber = this.DetermineVersionNumber(value, this.buildNumber, out this.subversionNumber);
                    this.RaisePropertyChanged("Revision");
                    this.RaisePropertyChanged("FormattedValue");
                    this.RaisePropertyChanged("VersionNumber");
                    this.RaisePropertyChanged("SubversionNumber");
                }
            }
        }
        public int VersionNumber
        {
            get { return this.versionNumber; }
        }

        public string BuildNumber
        {
           get { return this.buildNumber; }
           set 
           {
               if (this.buildNumber != value)
               {
                   this.buildNumber = value;
                   // The same fallback to 1 applies here as in the constructor, so the numeric
                   // build always holds a usable value.
                   if (string.IsNullOrEmpty(this.buildNumber) || (!int.TryParse(this.buildNumber, out this.buildNumberNumber)))
                   {
                       this.buildNumberNumber = 1;
                   }
                   this.RaisePropertyChanged("BuildNumber");
                   this.RaisePropertyChanged("FormattedValue");
               }
            }
        }

        public string FormattedValue
        {
            get { return this.ToString(); }
        }

        public string FormattedValueModern
        {
            get { return this.ToStringModern(); }
        }

        public bool IsNotDeterminable
        {
            get { return this.isNotDeterminable; }
            set { this.isNotDeterminable = value; }
        }

        public bool CanProvideARev
        {
            get
            {
                // Currently firmware with version less than 6.2 cannot provide Rev A. That is status as of 5/7/18
                // A version that could not be read cannot be judged, so it is not excluded
                if (this.versionNumber <= int.MinValue || this.versionNumber > 6 || (this.versionNumber == 6 && this.subversionNumber >= 2))
                {
                    return true;
                }
                return false;
            }
        }

        public void Initialize(FirmwareVersion value)
        {
            if (value == null)
            {
                // Using the property setters rather than the fields means change notifications are
                // raised. isNotDeterminable is set on the field, so it raises none.
                this.Revision = string.Empty;
                this.BuildNumber = string.Empty;
                this.isNotDeterminable = false;
            }
            else
            {
                this.Revision = value.Revision;
                this.BuildNumber = value.BuildNumber;
                this.isNotDeterminable = value.isNotDeterminable;
            }
        }

        public bool IsNewer(FirmwareVersion firmwareVersion)
        {
            // This is strictly greater, so an equal version is not newer. The argument must not be
            // null, because its properties are read directly.
            return CompareVersion(this.revision, this.buildNumber, firmwareVersion.Revision, firmwareVersion.BuildNumber) > 0;
        }

        public bool IsCompatibleWith(FirmwareVersion firmwareVersion)
        {
            string versionType1;
            int version1;
            int subVersion1;
            int build;
            if (!ParseVersion(this.revision, this.buildNumber, out versionType1, out version1, out subVersion1, out build))
            {
                return false;
            }


            string versionType2;
            int version2;
            int subVersion2;
            int buildNumber2;

            if (!ParseVersion(firmwareVersion.Revision, firmwareVersion.BuildNumber, out versionType2, out version2, out subVersion2, out buildNumber2))
            {
                return false;
            }

            if (versionType1 != versionType2)
            {
                // These firmwares are from a different project and are incompatible
                return false;
            }

            // Only the type and the subversion distance are checked here, not the major version.
            // For example, 40 and 52 differ by 12 and give false, while 40 and 49 give true.
            if (Math.Abs(subVersion2 - subVersion1) > 9)
            {
                // We don't allow downgrading by more than 9 revisions
                return false;
            }

            return true;
        }

        //****************************************************************
        // The purpose of this method is solely for determining the compatability for the 
        // future addition of products and/or debug code...We need to be able to gauge 
        // a firmware version in an unallocated area (9999-99 - 9999-69) 
        //****************************************************************
        public int DetermineVersionNumber(string revision, string build, out int subversionNumber)
        {           
            string versionType;
            int versionNumber;
            int buildNumber;
            // The parse result is ignored. Unreadable parts come back as int.MinValue through the
            // out values.
            ParseVersion(revision, build, out versionType, out versionNumber, out subversionNumber, out buildNumber);

            return versionNumber;
        }

        public static bool IsCompatible(string revision1, string build1, string revision2, string build2)
        {
            // If any of the four strings is missing, the versions are reported as compatible
            // rather than rejected. Formatted but unparseable details go the other way, below.
            if (string.IsNullOrEmpty(revision1) || string.IsNullOrEmpty(build1) || (string.IsNullOrEmpty(revision2))
                || (string.IsNullOrEmpty(build2)))
            {
                return true;
            }

            string versionType1;
            int version1;
            int subVersion1;
            int buildNumber1;
            
            if (!ParseVersion(revision1, build1, out versionType1, out version1, out subVersion1, out buildNumber1))
            {
                // Improperly formatted firmware details, we can't determine the compatibility so we say "no"
                return false;
            }

            string versionType2;
            int version2;
            int subVersion2;
            int buildNumber2;

            if (!ParseVersion(revision2, build2, out versionType2, out version2, out subVersion2, out buildNumber2))
            {
                // Improperly formatted firmware details, we can't determine the compatibility so we say "no"
                return false;
            }

            if (versionType1 != versionType2)
            {
                // These firmwares are from a different project and are incompatible
                return false;
            }

            if (version1 != version2)
            {
                // Major versions are different, so these are incompatible
                return false;
            }

            int smallDiv1;
            int smallDiv2;

            // DivRem takes the tens of the subversion, which this method treats as the healthlife.
            // Subversions 25 and 29 both give 2 and are compatible. Subversions 29 and 31 give 2
            // and 3 and are not.
            int smallRev1 = Math.DivRem(subVersion1, 10, out smallDiv1);
            int smallRev2 = Math.DivRem(subVersion2, 10, out smallDiv2);

            if (smallRev1 != smallRev2)
            {
                // Healthlife versions are different, so these are incompatible
                return false;
            }

            // Versions are compatible
            return true;
        }

        // This returns the version formatted according to pre-Sonoma version
        // This format isn't compatible with things like the Firmware inspector and needs to be updated in the future.
        public override string ToString()
        {
            if (string.IsNullOrEmpty(this.buildNumber))
            {
                if (string.IsNullOrEmpty(this.revision))
                {
                    // This placeholder is shown only when both revision and build are empty.
                    return "?.??.??";
                }
                return this.revision;
            }
            // Gives the pre-Sonoma style, for example "LC.6.25 [1507100]".
            return string.Format("{0} [{1}]", this.revision, this.buildNumber);
        }

        // This formats outputs in the layout defined by Core Instrument Modules. They typically use this for firmware or FPGa inspector etc.
        public string ToStringModern()
        {
            if (string.IsNullOrEmpty(this.buildNumber))
            {
                if (string.IsNullOrEmpty(this.revision))
                {
                    return "?.?.?";
                }
                // When no build is present, a revision that did not parse into two numbers is
                // shown as its raw text instead of "-2147483648".
                if (this.versionNumber == int.MinValue || this.subversionNumber == int.MinValue)
                {
                    return this.revision;
                }
                // With no build, the build part defaults to 1. For example, major 6 and subversion
                // 25 show as "6.25.1".
                return string.Format("{0}.{1}.1", this.versionNumber, this.subversionNumber);
            }
            // When a build is present, a revision that did not parse into two numbers is shown in
            // the pre-Sonoma layout instead of "-2147483648".
            if (this.versionNumber == int.MinValue || this.subversionNumber == int.MinValue)
            {
                return this.ToString();
            }
            // When a build is present, the stored numeric build is used, which is already 1 if the
            // text was not numeric. For example, "LC.6.25" with build "1507100" gives
            // "6.25.1507100".
            return string.Format("{0}.{1}.{2}", this.versionNumber, this.subversionNumber, this.buildNumberNumber);
        }

        public static int CompareVersion(string revision1, string build1, string revision2, string build2)
        {
            string versionType1;
            int version1;
            int subVersion1;
            int buildNumber1;

            if (ParseVersion(revision1, build1, out versionType1, out version1, out subVersion1, out buildNumber1))
            {
                string versionType2;
                int version2;
                int subVersion2;
                int buildNumber2;

                if (ParseVersion(revision2, build2, out versionType2, out version2, out subVersion2, out buildNumber2))
                {
                    // The comparison order is major first, then subversion, then build number. The
                    // first difference decides the result.
                    int result = version1.CompareTo(version2);
                    if (result != 0)
                    {
                        return result;
                    }

                    result = subVersion1.CompareTo(subVersion2);
                    if (result != 0)
                    {
                        return result;
                    }

                    result = buildNumber1.CompareTo(buildNumber2);
                    if (result != 0)
                    {
                        return result;
                    }

                    return 0;
                }
                else
                {
                    // -3 means the second version could not be parsed and -2 means the first could
                    // not. Both are negative, so IsNewer reads either failure as "not newer".
                    return -3;
                }
            }
            else
            {
                return -2;
            }
        }

        /// <summary>
        /// This method parses the firmware version and build strings. This can be used for parts of the system as well.
        /// </summary>
        /// <param name="version">Formatted version string such as "LC6200.3.40_0002-0002"</param>
        /// <param name="build">Formatted version string such as "[1507100]"</param>
        /// <param name="versionType">LC for Licop based, S for Sonoma based, etc. etc. Can be an empty string if prefix is not present</param>
        /// <param name="versionNumber">The major version number</param>
        /// <param name="subVersionNumber">The minor version number, including healthlife</param>
        /// <param name="buildNumber">The build number. Can be empty if it is in version string.</param>
        /// <returns></returns>
        public static bool ParseVersion(string version, string build, out string versionType, out int versionNumber, out int subVersionNumber, out int buildNumber)
        {
            // int.MinValue marks a part that could not be read. Callers test for it, as
            // ToStringModern and CanProvideARev do. In comparisons it sorts below every real
            // number.
            versionType = "";
            versionNumber = int.MinValue;
            subVersionNumber = int.MinValue;
            buildNumber = int.MinValue;

            // Instruments can report the build inside the revision, as in "LC.6.25 [1507100]". The
            // text before the first '[' becomes the version. The text after it becomes the build,
            // but only when no separate build was supplied, so an explicit build always wins.
            if (version.Contains("["))
            {
                //Formats coming this way appear to be "version number" - "integrated build number"
                //These are mangled strings from the instruments
                //Instruments have appended the build number on the end of the rev so we must properly break it out from it
                //as well as address it another way
                string[] insVer = version.Split('[');
                version = insVer[0].Trim();

                //Append the build number to the mangled integrated build number and preceding rev for doing
                //QFCrossCheck otherwise we'll needlessl prompt them
                if (string.IsNullOrEmpty(build) && insVer.Length > 1)
                {
                    // The '[' is put back so the build has the same bracketed form as a separately
                    // supplied one. The Trim below strips it again, so "[1507100" parses as
                    // 1507100.
                    build = "[" + insVer[1].Trim();
                }
            }

            // The revision is split on '.' and read positionally: element 0 is the type, 1 the
            // major and 2 the subversion. For example, "LC.6.25" gives "LC", 6 and 25. Missing or
            // non-numeric parts stay at int.MinValue.
            string[] elements = version.Split('.');
            // String.Split always returns at least one element, so this branch is taken for any
            // non-null version string.
            if (elements.GetLength(0) > 0)
            {
                versionType = elements[0];

                if (elements.GetLength(0) > 1)
                {
                    if (!int.TryParse(elements[1], out versionNumber))
                    {
                        // Improper format
                        versionNumber = int.MinValue;
                    }
                }

                if (elements.GetLength(0) > 2)
                {
                    if (!int.TryParse(elements[2], out subVersionNumber))
                    {
                        // Improper format
                        subVersionNumber = int.MinValue;
                    }
                }

                if (!string.IsNullOrEmpty(build))
                {
                    // Brackets and quotes are stripped before parsing, so "[1507100]" and
                    // "\"1507100\"" both give 1507100.
                    if (!int.TryParse(build.Trim(new char[] { '[', ']', '"' }), out buildNumber))
                    {
                        // Improper format
                        buildNumber = int.MinValue;
                    }
                }

                return true;
            }
            return false;
        }
    }
}
