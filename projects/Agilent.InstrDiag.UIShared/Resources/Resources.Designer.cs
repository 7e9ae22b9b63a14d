namespace Agilent.InstrDiag.UIShared.Resources
{
    /// <summary>
    /// The images of the shared screen pieces (the buttons of the column filter box).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("Agilent.InstrDiag.UIShared.Resources.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap checkedlight
        {
            get
            {
                object obj = ResourceManager.GetObject("checkedlight");
                return (System.Drawing.Bitmap)obj;
            }
        }

        internal static System.Drawing.Bitmap invertcheckedlight
        {
            get
            {
                object obj = ResourceManager.GetObject("invertcheckedlight");
                return (System.Drawing.Bitmap)obj;
            }
        }

        internal static System.Drawing.Bitmap uncheckedlight
        {
            get
            {
                object obj = ResourceManager.GetObject("uncheckedlight");
                return (System.Drawing.Bitmap)obj;
            }
        }
    }
}
