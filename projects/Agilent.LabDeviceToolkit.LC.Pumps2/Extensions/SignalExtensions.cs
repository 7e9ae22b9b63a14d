using System.Drawing;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Extensions
{
    /// <summary>
    /// Markers on a result signal at one of its points: the last point (the current time of a
    /// recording signal) or a point by its index.
    /// </summary>
    internal static class SignalExtensions
    {
        /// <summary>Adds an x marker at the signal's last point; a signal without points gets none.</summary>
        public static void AddXMarker(this SIGNAL signal, string label, Color color)
        {
            double[] x = signal.GetSignalDataX();
            if (x != null && x.Length > 0)
                signal.AddSignalMarkerX(label, x[x.Length - 1], color);
        }

        /// <summary>Adds an x marker at the point of the index; an index outside the signal adds none.</summary>
        public static void AddXMarkerToIndex(this SIGNAL signal, string label, Color color, int index)
        {
            double[] x = signal.GetSignalDataX();
            if (x != null && index >= 0 && index < x.Length)
                signal.AddSignalMarkerX(label, x[index], color);
        }
    }
}
