using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Agilent.InstrDiag.UIShared
{
    /// <summary>
    /// Turns Windows Forms icons into images for WPF controls.
    /// </summary>
    public static class IconUtilities
    {
        public static ImageSource ToImageSource(Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
