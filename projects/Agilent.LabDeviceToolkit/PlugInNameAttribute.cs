using System;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// An attribute to identify the plug-in. Decorated on plug-in classes.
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
    /// <b>PlugInName</b> attribute:
    /// <code>
    /// using System;
    /// using System.Collections.Generic;
    /// using System.Text;
    /// // Prerequisite: <b>using</b> System.PlugIns; <b/>
    /// 
    /// namespace PlugInWorkshop
    /// {
    ///    [<b>PlugInName</b>("<b PlugInNameLangElem="keyword">EchoServer</b>"),
    ///     <b>PlugInVersion</b>(100)]
    ///   public class <b PlugInNameLangElem="keyword">EchoServer</b>: IEchoServer
    ///   {
    /// </code>
    /// </example>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=false), Serializable]
    public sealed class PlugInNameAttribute: Attribute, IComparable, ICloneable
    {
        private string _name;

        /// <summary>
        /// Constructor of the plug-in name attribute class.
        /// </summary>
        /// <param name="name">The plug-in name.</param>
        /// <exception cref="ArgumentNullException"><b>name</b> is <b>null</b>.</exception>
        public PlugInNameAttribute(string name)
        {
            // An empty name is rejected here as well, though still reported as
            // ArgumentNullException; this guarantees Name is never null or empty for the
            // comparisons below.
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            this._name = name;
        }

        /// <summary>
        /// Gets the plug-in name.
        /// </summary>
        /// <value>The name of the plug-in name instance.</value>
        /// <remarks>
        /// This property is a read-only property. It is set in the constructor.
        /// </remarks>
        public string Name
        {
            get { return this._name; }
        }

        /// <summary>
        /// The equal-to operator tests whether two name attributes are equal. 
        /// </summary>
        /// <param name = "leftSide">First instance to be tested.</param>
        /// <param name = "rightSide">Second instance to be tested.</param>
        /// <returns><b>true</b> if both name attributes are the same, else <b>false</b>.</returns>
        public static bool operator ==(PlugInNameAttribute leftSide, PlugInNameAttribute rightSide)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(leftSide, null) && ReferenceEquals(rightSide, null))
                return true;

            // If either one is null (but not both)return false.
            if (ReferenceEquals(leftSide, null) || ReferenceEquals(rightSide, null)) 
                return false;

            // Ordinal, case-sensitive string equality, so "EchoServer" and "echoserver" are
            // different plug-ins.
            return leftSide.Name == rightSide.Name;
        }

        /// <summary>
        /// The not-equal-to operator tests whether two name attributes
        /// are not equal.
        /// </summary>
        /// <param name = "leftSide">First instance to be tested.</param>
        /// <param name = "rightSide">Second instance to be tested.</param>
        /// <returns><b>true</b> if both name attributes are not the same,
        /// else <b>false</b>.</returns>
        public static bool operator !=(PlugInNameAttribute leftSide, PlugInNameAttribute rightSide)
        {
            return !(leftSide == rightSide);
        }

        /// <summary>
        /// Less-than operator.
        /// </summary>
        /// <param name = "leftSide">First instance to be tested.</param>
        /// <param name = "rightSide">Second instance to be tested.</param>
        /// <returns><b>true</b> or <b>false</b>.</returns>
        /// <exception cref="ArgumentNullException"><b>leftSide</b> or 
        /// <b>rightSide</b> is <b>null</b>.</exception>
        public static bool operator <(PlugInNameAttribute leftSide, PlugInNameAttribute rightSide)
        {
            // Uses the overloaded == on null, which the first checks in operator == handle, so
            // this cannot recurse.
            if (leftSide == null)
                throw new ArgumentNullException("leftSide");

                if (rightSide == null)
                    throw new ArgumentNullException("rightSide");

            // String.CompareTo is culture-sensitive, so ordering may differ from the ordinal
            // equality used by ==, and two names that are not equal can still compare as 0.
            return (leftSide.Name.CompareTo(rightSide.Name) < 0);
        }

        /// <summary>
        /// Greater-than operator.
        /// </summary>
        /// <param name = "leftSide">First instance to be tested.</param>
        /// <param name = "rightSide">Second instance to be tested.</param>
        /// <returns><b>true</b> or <b>false</b>.</returns>
        /// <exception cref="ArgumentNullException"><b>leftSide</b> or 
        /// <b>rightSide</b> is <b>null</b>.</exception>
        public static bool operator >(PlugInNameAttribute leftSide, PlugInNameAttribute rightSide)
        {
            if (leftSide == null)
                throw new ArgumentNullException("leftSide");

            if (rightSide == null)
                throw new ArgumentNullException("rightSide");

            return (leftSide.Name.CompareTo(rightSide.Name) > 0);
        }

        /// <summary>
        /// Determines whether the specified object is equal to this plug-in name 
        /// attribute. The two instances being compared must be of the same type,
        /// and their name must also match. 
        /// </summary>
        /// <param name="obj">Other object to compare with this plug-in name attribute.</param>
        /// <returns><b>true</b> if two objects are equal, <b>false</b> otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Test that the object being compared with is PlugInNameAttribute instance.
            PlugInNameAttribute attr = obj as PlugInNameAttribute;
            if (attr == null)
                return false;

            // Delegates to the name comparison in operator ==, which keeps Equals consistent with
            // GetHashCode.
            return (this == attr);
        }


        /// <summary>
        /// Gets a hash code for the plug-in name attribute, which is the same as
        /// the hash code for the plug-in name.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer hash code.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the name alone, matching equality by name; the constructor ensures Name is
            // never null.
            return this.Name.GetHashCode();
        }

        /// <summary>
        /// Compares this plug-in name attribute class instance
        /// with another one.
        /// </summary>
        /// <param name="inputObj">The other <b>PlugInNameAttribute</b> instance
        /// to be compared with this instance.</param>
        /// <exception cref="ArgumentNullException"><b>inputObj</b> is <b>null</b>.</exception>
        public int CompareTo(PlugInNameAttribute inputObj)
        {
            if (inputObj == null)
                throw new ArgumentNullException("inputObj");

            return this.Name.CompareTo(inputObj.Name);
        }

        #region IComparable Members

        int IComparable.CompareTo(object obj)
        {
            PlugInNameAttribute attr = obj as PlugInNameAttribute;
            // A null argument also lands here and throws ArgumentException, unlike
            // PlugInVersionAttribute, which treats null as smaller.
            if (attr == null)
                throw new ArgumentException(PlugInResources.InvalidObjectType);

            return this.CompareTo(attr);
        }
        #endregion
        
        #region ICloneable Members
        
        /// <summary>
        /// Create a new plug-in name attribute object 
        /// that is a copy of the current instance.
        /// </summary>
        /// <returns>A new plug-in name attribute class instance.</returns>
        public object Clone()
        {
            // Goes through the constructor again; _name is already non-empty, so this cannot
            // throw.
            return new PlugInNameAttribute(this._name);
        }

        #endregion
    }
}
