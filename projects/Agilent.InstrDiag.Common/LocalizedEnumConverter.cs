namespace Agilent.InstrDiag.Common
{
    //-----------------------------------------------------------------------
    // LocalizedEnumConverter
    //-----------------------------------------------------------------------
    /// <summary>
    /// This type converter takes care of displaying localized enum names in the property grid.
    /// </summary>
    /// <remarks>
    /// After defining an enum type, populate the resource file with names for all
    /// members of the enum using the naming convention Type_Enum (e.g. Color_Red).
    /// In the enum declaration reference the this type converter:
    /// [TypeConverter(typeof(LocalizedEnumConverter))]
    /// enum Color{Red;Green;Blue}
    /// </remarks>
    internal class LocalizedEnumConverter : ResourceEnumConverter
    {
        /// <summary>
        /// Looks names up in this assembly's resources. Each enum member needs a Type_Member entry
        /// there.
        /// </summary>
        public LocalizedEnumConverter( System.Type type )
            : base( type, Properties.Resources.ResourceManager )
        {
        }
    }
}
