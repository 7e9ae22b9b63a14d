using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// An attribute to identify the plug-in version. Decorated on plug-in classes.
    /// </summary>
    /// <remarks>
    /// Plug-in classes are decorated with this attribute to identify the plug-in.
    /// <para>
    /// A plug-in class must be decorated with both a <b>PlugInName</b> and a 
    /// <b>PlugInVersion</b> attribute.
    /// </para>
    /// </remarks>
    /// <example>
    /// The following sample code illustrates how to decorate a class with a
    /// <b>PlugInVersion</b> attribute:
    /// <code>
    /// using System;
    /// using System.Collections.Generic;
    /// using System.Text;
    /// // Prerequisite: <b>using</b> System.PlugIns; <b/>
    /// 
    /// namespace PlugInWorkshop
    /// {
    ///   [PlugInName("EchoServer"),
    ///    <b>PlugInVersion</b>(100)]
    ///   public class EchoServer: IEchoServer
    ///   {
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Class, Inherited=false, AllowMultiple=false),
        Serializable]
    public sealed class PlugInVersionAttribute: Attribute, IComparable, ICloneable
    {
        private int _major;
        private int _minor;
        private int _build;

        /// <summary>
        /// Constructor of the plug-in version attribute class.
        /// </summary>
        /// <param name="major">The plug-in major version number.</param>
        /// <exception cref="ArgumentOutOfRangeException"><b>major</b> is negative.</exception>
        /// <remarks>
        /// Version number will be set to zero for both the minor and the build number.
        /// </remarks>
        public PlugInVersionAttribute(int major): this(major, 0, 0)
        {
        }

        /// <summary>
        /// Constructor of the plug-in version attribute class.
        /// </summary>
        /// <param name="major">The plug-in major version number.</param>
        /// <param name="minor">The plug-in minor version number.</param>
        /// <exception cref="ArgumentOutOfRangeException"><b>major</b> is negative.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><b>minor</b> is negative.</exception>
        /// <remarks>
        /// Version number will be set to zero for the build number.
        /// </remarks>
        public PlugInVersionAttribute(int major, int minor): this(major, minor, 0)
        {
        }

        /// <summary>
        /// Constructor of the plug-in version attribute class.
        /// </summary>
        /// <param name="major">The plug-in major version number.</param>
        /// <param name="minor">The plug-in minor version number.</param>
        /// <param name="build">The plug-in build number.</param>
        /// <exception cref="ArgumentOutOfRangeException"><b>major</b> is negative.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><b>minor</b> is negative.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><b>build</b> is negative.</exception>
        public PlugInVersionAttribute(int major, int minor, int build)
        {
            // All three parts must be zero or greater so that the componentwise comparisons and
            // formatted strings stay meaningful.
            if (major < 0)
                throw new ArgumentOutOfRangeException("major", 
                    PlugInResources.MajorVersionNotPositiveInt);
            if (minor < 0)
                throw new ArgumentOutOfRangeException("minor", 
                    PlugInResources.MinorVersionNotPositiveInt);

            if (build < 0)
                throw new ArgumentOutOfRangeException("build", 
                    PlugInResources.BuildNumberNotPositiveInt);

            this._major = major;
            this._minor = minor;
            this._build = build;
        }

        /// <summary>
        /// Gets the major version number.
        /// </summary>
        /// <value>The major plug-in version.</value>
        /// <remarks>
        /// This property is a read-only property. It is set in the constructor.
        /// </remarks>
        public int Major 
        {
            get { return this._major; }
        }
        
        /// <summary>
        /// Gets the minor version number.
        /// </summary>
        /// <value>The minor plug-in version.</value>
        /// <remarks>
        /// This property is a read-only property. It is set in the constructor.
        /// </remarks>
        public int Minor
        {
            get { return this._minor; }
        }
        
        /// <summary>
        /// Gets the build (revision) number.
        /// </summary>
        /// <value>The plug-in version build number.</value>
        /// <remarks>
        /// This property is a read-only property. It is set in the constructor.
        /// </remarks>
        public int Build
        {
            get { return this._build; }
        }

        /// <summary>
        /// Converts the value of the current <see cref="PlugInVersionAttribute"/>
        /// object to its equivalent <see cref="string" /> representation
        /// (Major.minor.build).
        /// </summary>
        /// <returns>
        /// A string equivalent to the value of the current 
        /// <b>PlugInVersionAttribute</b> object.
        /// </returns>
        public override string ToString()
        {
            return ToString("M.m.b");
        }

        /// <summary>
        /// Converts the value of the current <see cref="PlugInVersionAttribute"/>
        /// object to its equivalent <see cref="String" /> representation
        /// (Major.minor.build).
        /// </summary>
        /// <param name="format">A string specifying the format to  use.</param>
        /// <returns>
        /// A string equivalent to the value of the current 
        /// <b>PlugInVersionAttribute</b> object.
        /// </returns>
        public string ToString(string format)
        {
            if (format == null)
                return String.Empty;

            // Replaces single letters in order M, m, b throughout the whole format, so any other
            // M, m or b characters in the format are substituted too. For example, version 1.2.3
            // with "M.m.b" gives "1.2.3". Digits inserted by earlier replacements are never
            // letters, so they are never replaced again.
            return format.Replace("M", this._major.ToString(CultureInfo.CurrentCulture)).
              Replace("m", this._minor.ToString(CultureInfo.CurrentCulture)).
              Replace("b", this._build.ToString(CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// The equal-to operator tests whether two plug-in version attributes 
        /// are equal.
        /// If the number of build number do not exist, it is considered
        /// as zero.
        /// </summary>
        /// <param name="leftSide">First instance to be tested.</param>
        /// <param name="rightSide">Second instance to be tested.</param>
        /// <returns><b>true</b> if both plug-in version attributes are the same, 
        /// else <b>false</b>.</returns>
        public static bool operator ==(PlugInVersionAttribute leftSide,
                                       PlugInVersionAttribute rightSide)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(leftSide, null) && ReferenceEquals(rightSide, null))
                return true;

            // If either one is null (but not both)return false.
            if (ReferenceEquals(leftSide, null) || ReferenceEquals(rightSide, null))
                return false;

            // Equal only when all three parts match; the shorter constructors store 0 for missing
            // parts, so (1) equals (1,0,0).
            return ((leftSide.Major == rightSide.Major) &&
                    (leftSide.Minor == rightSide.Minor) &&
                    (leftSide.Build == rightSide.Build));
        }

        /// <summary>
        /// The not-equal-to operator tests whether two plug-in version attributes
        /// are not equal.
        /// If the number of build number do not exist, it is considered
        /// as zero.
        /// </summary>
        /// <param name="leftSide">First instance to be tested.</param>
        /// <param name="rightSide">Second instance to be tested.</param>
        /// <returns><b>true</b> if both plug-in version attributes are not the same,
        /// else <b>false</b>.</returns>
        public static bool operator !=(PlugInVersionAttribute leftSide, PlugInVersionAttribute rightSide)
        {
            return !(leftSide == rightSide);
        }

        /// <summary>
        /// Less-than operator.
        /// If the number of build number do not exist, it is considered
        /// as zero.
        /// </summary>
        /// <param name="leftSide">First instance to be tested.</param>
        /// <param name="rightSide">Second instance to be tested.</param>
        /// <returns><b>true</b> or <b>false</b>.</returns>
        /// <exception cref="ArgumentNullException"><b>leftSide</b> or
        /// <b>rightSide</b> is <b>null</b></exception>
        public static bool operator <(PlugInVersionAttribute leftSide,
                                      PlugInVersionAttribute rightSide)
        {
            // operator == handles null without recursing, so the null checks are sound.
            if (leftSide == null)
                throw new ArgumentNullException("leftSide");

            if (rightSide == null)
                throw new ArgumentNullException("rightSide");

            return (leftSide.CompareTo(rightSide) < 0);
        }

        /// <summary>
        /// Greater-than operator.
        /// If the number of build number do not exist, it is considered
        /// as zero.
        /// </summary>
        /// <param name="leftSide">First instance to be tested.</param>
        /// <param name="rightSide">Second instance to be tested.</param>
        /// <returns><b>true</b> or <b>false</b>.</returns>
        /// <exception cref="ArgumentNullException"><b>leftSide</b> or
        /// <b>rightSide</b> is <b>null</b></exception>
        public static bool operator >(PlugInVersionAttribute leftSide,
                                      PlugInVersionAttribute rightSide)
        {
            if (leftSide == null)
                throw new ArgumentNullException("leftSide");

            if (rightSide == null)
                throw new ArgumentNullException("rightSide");

            return (leftSide.CompareTo(rightSide) > 0);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this plug-in
        /// version attribute. The two instances being compared must be of the same type,
        /// and their major, minor and build numbers must also match.
        /// </summary>
        /// <param name = "obj">Other object to compare with this plug-in version attribute.</param>
        /// <returns>
        /// <b>true</b> if two objects are equal, <b>false</b> otherwise.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Test that the object being compared with is PlugInVersionAttribute instance.
            PlugInVersionAttribute attr = obj as PlugInVersionAttribute;
            if (attr == null) 
                return false;

            return (this == attr);
        }

        /// <summary>
        /// Gets a hash code for the plug-in version attribute object, as provided
        /// by the base attribute class.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the base Attribute hash, which is derived from the instance's field values,
            // rather than combining Major, Minor and Build here. Do not put these attributes in
            // hashed collections keyed on version equality without checking that the two agree.
            return base.GetHashCode();
        }

        /// <summary>
        /// Compares this plug-in version attribute class instance
        /// with another one.
        /// </summary>
        /// <param name="inputObj">The other <b>PlugInVersionAttribute</b> instance
        /// to be compared with this instance.</param>
        /// <remarks>
        /// If the number of build or revision number does not exist for the instance, it is considered
        /// as zero.
        /// This method considers the 'Major' then 'Minor' then 'Build' in that order 
        /// for comparison.
        /// </remarks>
        public int CompareTo(PlugInVersionAttribute inputObj)
        {
            // A null argument sorts below every instance, following the IComparable convention.
            if (inputObj == null)
                return 1;

            // Value equality through operator ==, not identity; it short-circuits the same case as
            // the final return 0.
            if (this == inputObj)
                return 0;

            // Compare the 'Major' numbers.
            if (this.Major > inputObj.Major) 
                return 1;
            if (this.Major < inputObj.Major) 
                return -1;

            // Equal 'Major' numbers, compare the 'Minor' numbers.
            if (this.Minor > inputObj.Minor) 
                return 1;
            if (this.Minor < inputObj.Minor) 
                return -1;

            // Equal 'Minor' && 'Major' numbers, compare the 'Build' numbers.
            if (this.Build > inputObj.Build) 
                return 1;
            if (this.Build < inputObj.Build) 
                return -1;

            // Else Equal, return zero
            return 0;
        }

        #region IComparable Members

        int IComparable.CompareTo(object obj)
        {
            if (obj == null)
                return 1;

            PlugInVersionAttribute attr = obj as PlugInVersionAttribute;
            // Only non-null objects of another type throw; null was already handled above.
            if (attr == null)
                throw new ArgumentException(PlugInResources.InvalidObjectType);

            return this.CompareTo(attr);
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Create a new plug-in version attribute object 
        /// that is a copy of the current instance.
        /// </summary>
        /// <returns>A new plug-in version attribute class instance.</returns>
        public object Clone()
        {
            return new PlugInVersionAttribute(this._major, this._minor, this._build);
        }

        #endregion
    }
}
