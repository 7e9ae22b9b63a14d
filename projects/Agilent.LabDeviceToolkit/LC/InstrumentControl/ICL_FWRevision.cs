/*
 * Parses, stores and orders module firmware revisions so code can check a revision against a
 * threshold written as a string. The string constructor takes the prefix, major, minor and build
 * from the first regex match. CompareTo orders by major, minor, then build and ignores the prefix;
 * equality and the relational operators all go through that ordering.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// <summary>
    /// A module firmware revision such as "B.07.37 [0004]" (major 7, minor 37, build 4). Compares
    /// by major, minor, then build; a string converts to it, so FWRevision &lt; "07.30" works.
    /// </summary>
    public class ICL_FWRevision : IComparable<ICL_FWRevision>
    {
        /// <summary>
        /// Group 1 is an optional letter before a dot, groups 2 and 3 are the digit runs, and group
        /// 4 is a build after any run of dots, spaces or '['. For "B.07.37 [0004]" this gives B,
        /// 07, 37, 0004.
        /// </summary>
        private static readonly Regex Pattern = new Regex(@"(?:([A-Za-z])\.)?(\d+)\.(\d+)(?:[.\s\[]+(\d+))?");

        public ICL_FWRevision(int major, int minor) : this(major, minor, null, 0) { }

        public ICL_FWRevision(int major, int minor, string prefix, int build)
        {
            Major = major;
            Minor = minor;
            Prefix = prefix;
            Build = build;
        }

        /// <summary>Reads the first "major.minor" (with optional letter before and build after).</summary>
        public ICL_FWRevision(string revision)
        {
            Match m = Pattern.Match(revision ?? string.Empty);
            // With no match, every number stays zero and Prefix stays null, so an unparseable
            // string compares equal to 0.0.0.
            if (!m.Success)
                return;
            Prefix = m.Groups[1].Success ? m.Groups[1].Value : null;
            Major = int.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            Minor = int.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
            Build = m.Groups[4].Success ? int.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture) : 0;
        }

        public int Major { get; }
        public int Minor { get; }
        public int Build { get; }
        public string Prefix { get; }

        public int CompareTo(ICL_FWRevision other)
        {
            if (other is null)
                return 1;
            int c = Major.CompareTo(other.Major);
            if (c == 0)
                c = Minor.CompareTo(other.Minor);
            return c != 0 ? c : Build.CompareTo(other.Build);
        }

        /// <summary>
        /// Major and minor are padded to two digits. For example, prefix B, 7, 37 and build 4 print
        /// as "B.07.37.4".
        /// </summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "{0}{1:00}.{2:00}.{3}", Prefix == null ? "" : Prefix + ".", Major, Minor, Build);

        public override bool Equals(object obj) => obj is ICL_FWRevision other && CompareTo(other) == 0;

        public override int GetHashCode() => (Major * 1000 + Minor) * 1000 + Build;

        public static implicit operator ICL_FWRevision(string revision) => new ICL_FWRevision(revision);

        public static bool operator <(ICL_FWRevision a, ICL_FWRevision b) => Compare(a, b) < 0;
        public static bool operator >(ICL_FWRevision a, ICL_FWRevision b) => Compare(a, b) > 0;
        public static bool operator <=(ICL_FWRevision a, ICL_FWRevision b) => Compare(a, b) <= 0;
        public static bool operator >=(ICL_FWRevision a, ICL_FWRevision b) => Compare(a, b) >= 0;

        /// <summary>
        /// A null left side sorts below any non-null value. A null right side reaches CompareTo,
        /// which returns 1.
        /// </summary>
        private static int Compare(ICL_FWRevision a, ICL_FWRevision b) => a is null ? (b is null ? 0 : -1) : a.CompareTo(b);
    }
}
