using System;
using System.Linq;

namespace Agilent.Licop.FWUpdate
{
    /// <summary>
    /// Version structure for WebAPI
    /// </summary>
    public class WebAPIVersion
    {
        /// <summary>
        /// Major version number
        /// </summary>
        public int Major
        {
            get;
            set;
        }
        /// <summary>
        /// Minor version number
        /// </summary>
        public int Minor
        {
            get;
            set;
        }
        /// <summary>
        /// Build number
        /// </summary>
        public int Build
        {
            get;
            set;
        }

        /// <summary>
        /// Default constructor returns 0.0.0
        /// </summary>
        public WebAPIVersion()
        {
            Major = 0;
            Minor = 0;
            Build = 0;
        }

        /// <summary>
        /// By value copy constructor
        /// </summary>
        public WebAPIVersion(WebAPIVersion other)
        {
            Apply(other);
        }

        /// <summary>
        /// String based constructor
        /// </summary>
        public WebAPIVersion(string version)
        {
            // The result is ignored, so an unparsable string leaves this instance at 1.0.0 rather
            // than throwing.
            TryApplyVersion(version);
        }

        /// <summary>
        /// Creates internal copy of passed object
        /// </summary>
        public void Apply(WebAPIVersion version)
        {
            // Throws on null. The values are copied, so later changes to the source do not affect
            // this instance.
            Major = version.Major;
            Minor = version.Minor;
            Build = version.Build;
        }

        /// <summary>
        /// Copies the version from the dot-separated string
        /// </summary>
        public bool TryApplyVersion(string version)
        {
            int newMajor, newMinor, newBuild;
            // Properties change only on a full parse, so a failed call leaves the previous version
            // intact.
            if (TryParse(version, out newMajor, out newMinor, out newBuild))
            {
                Major = newMajor;
                Minor = newMinor;
                Build = newBuild;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Tests that we, as API, can live with majors coming from "other"
        /// </summary>
        public bool FitsTo(WebAPIVersion other)
        {
            // Minor and build are ignored. 2.3.0 fits 2.0.7, 2.3.0 does not fit 3.0.0, and null
            // never fits.
            return other != null && other.Major == Major;
        }

        /// <summary>
        /// Returns dot separated string
        /// </summary>
        /// <summary>
        /// False for the pseudo-versions that stand for a failed query ("-503.0.0", "-1.0.0").
        /// </summary>
        public bool IsValid
        {
            get { return Major >= 0; }
        }

        public bool IsEqual(WebAPIVersion other)
        {
            return other != null && other.Major == Major && other.Minor == Minor && other.Build == Build;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}", Major, Minor, Build);
        }

        /// <summary>
        /// Parses dot separated string into the 3 version parts
        /// </summary>
        public static bool TryParse(string version, out int major, out int minor, out int build)
        {
            // Out values start at 1.0.0, the same fallback used when parsing fails, so callers
            // always receive a usable version.
            major = 1;
            minor = 0;
            build = 0;
            bool parsed = false;
            if (!String.IsNullOrEmpty(version))
            {
                string[] securityVersionParts = version.Split('.');
                if (securityVersionParts.Length == 3)
                {
                    // Every part is parsed even after one fails, but any failure clears parsed and
                    // the reset below discards partial results.
                    parsed = int.TryParse(securityVersionParts[0], out major);
                    parsed &= int.TryParse(securityVersionParts[1], out minor);
                    parsed &= int.TryParse(securityVersionParts[2], out build);
                }
            }
            if (!parsed)
            {
                // A failed parse yields 1.0.0, not the 0.0.0 of the default constructor.
                major = 1;// equivalent to default "empty" version, i.e. Major = 1, Minor = 0, Build = 0 
                minor = 0;
                build = 0;
            }
            return parsed;
        }
    }
}
