using System;

namespace Agilent.Licop {
    /// <summary>
    /// Describes a module.
    /// </summary>
    internal class ModuleDescriptor {
        /// <summary>
        /// Type of the module.
        /// </summary>
        public readonly string Type;

        /// <summary>
        /// Serial number of the module.
        /// </summary>
        public readonly string Serial;

        /// <summary>
        /// type:serial
        /// </summary>
        public readonly string Identifier;

        /// <summary>
        /// True, if the module is a slave module.
        /// </summary>
        public readonly bool IsSlave;

        /// <summary>
        /// True, if the module is a high-speed module.
        /// </summary>
        public readonly bool IsHighSpeed;

        /// <summary>
        /// Empty instance of the module descriptor.
        /// </summary>
        public readonly static ModuleDescriptor Empty;

        static ModuleDescriptor() {
            // Identifier becomes ":", so Empty equals any descriptor built from two empty strings.
            Empty = new ModuleDescriptor("", "");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleDescriptor"/> class.
        /// </summary>
        /// <param name="type">Module type.</param>
        /// <param name="serial">Module serial number.</param>
        public ModuleDescriptor(string type, string serial)
            : this(type, serial, false) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleDescriptor"/> class.
        /// </summary>
        /// <param name="type">Module type.</param>
        /// <param name="serial">Module serial number.</param>
        /// <param name="isSlave">True, if the module is a pump slave module.</param>
        public ModuleDescriptor(string type, string serial, bool isSlave)
            : this(type, serial, isSlave, false) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleDescriptor"/> class.
        /// </summary>
        /// <param name="type">Module type.</param>
        /// <param name="serial">Module serial number.</param>
        /// <param name="isSlave">True, if the module is a pump slave module.</param>
        /// <param name="isHighSpeed">True, if the module is a RS-232 high-speed module.</param>
        public ModuleDescriptor(string type, string serial, bool isSlave, bool isHighSpeed) {
            Type = type;
            Serial = serial;
            // Equality and hashing rest on this string alone. ("A:B", "C") and ("A", "B:C") both
            // give "A:B:C" and compare equal. A null part concatenates as empty.
            Identifier = type + ":" + serial;
            IsSlave = isSlave;
            IsHighSpeed = isHighSpeed;
        }

        /// <summary>
        /// Determines whether the specified Object is equal to the current Object.
        /// </summary>
        /// <param name="obj">The Object to compare with the current object.</param>
        /// <returns>True if the specified Object is equal to the current Object; otherwise, false.</returns>
        public override bool Equals(object obj) {
            if(obj == null)
                return false;

            ModuleDescriptor other = obj as ModuleDescriptor;
            // The object cast avoids the overloaded ==, which would call Equals on a null
            // reference and throw.
            if((object)other == null)
                return false;

            // IsSlave and IsHighSpeed are ignored, so descriptors differing only in those flags
            // are the same dictionary key.
            return other.Identifier == Identifier;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode() {
            // This matches Equals, because both use Identifier only.
            return Identifier.GetHashCode();
        }

        /// <summary>
        /// Checks if two descriptor objects are equal.
        /// </summary>
        /// <param name="desc1">First descriptor.</param>
        /// <param name="desc2">Second descriptor.</param>
        /// <returns>True, if both objects are equal.</returns>
        public static bool operator ==(ModuleDescriptor desc1, ModuleDescriptor desc2) {
            // A null left operand is equal only to another null operand.
            if((object)desc1 == null)
                return (object)desc2 == null;
            return desc1.Equals(desc2);
        }

        /// <summary>
        /// Checks if two descriptor objects are not equal.
        /// </summary>
        /// <param name="desc1">First descriptor.</param>
        /// <param name="desc2">Second descriptor.</param>
        /// <returns>True, if this objects are not equal.</returns>
        public static bool operator !=(ModuleDescriptor desc1, ModuleDescriptor desc2) {
            return !(desc1 == desc2);
        }

        /// <summary>
        /// Converts the ModuleDescriptor object to its equivalent 
        /// string representation.
        /// </summary>
        /// <returns>String that represents the module.</returns>
        public override string ToString() {
            return string.Format("{0}, IsSlave = {1}, IsHighSpeed = {2}", Identifier, IsSlave, IsHighSpeed);
        }
    }
}
