/*
 * Loads an image embedded as a manifest resource in the assembly that contains this code.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.InstrDiag.CommonApps
{
    public static class Helper
    {
        public static System.Drawing.Image LoadIconFromResource(string strResName)
        {
            // The name must be the full manifest resource name; an unknown name returns null,
            // which Image.FromStream then rejects.
            System.IO.Stream oResStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(strResName);
            return Image.FromStream(oResStream);
        }
    }
}
