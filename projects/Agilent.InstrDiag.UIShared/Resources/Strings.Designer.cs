namespace Agilent.InstrDiag.UIShared.Resources
{
    /// <summary>
    /// The texts of the shared screen pieces (the entries of the column filter box).
    /// </summary>
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Agilent.InstrDiag.UIShared.Resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        ///   Looks up a localized string similar to (Blanks).
        /// </summary>
        internal static string AutoFilterBlanks
        {
            get { return ResourceManager.GetString("AutoFilterBlanks", Culture); }
        }

        /// <summary>
        ///   Looks up a localized string similar to (Select All).
        /// </summary>
        internal static string AutoFilterSelectAll
        {
            get { return ResourceManager.GetString("AutoFilterSelectAll", Culture); }
        }
    }
}
