/*
 * Gathers the label groups and a few common texts behind one entry point. The AxisLabels, Buttons
 * and Units properties create a new, stateless instance on every read, because those classes
 * expose only static members. The string properties forward to Strings, and UnknownError reads
 * ErrUnknown.
 */
namespace Agilent.LabDeviceToolkit.LC.LocalizedStrings
{
    public class LocalizedStrings
    {
        public static AxisLabels AxisLabels
        {
            get { return new AxisLabels(); }
        }

        public static Buttons Buttons
        {
            get { return new Buttons(); }
        }

        public static Units Units
        {
            get { return new Units(); }
        }

        public static string EmptyString
        {
            get { return Strings.EmptyString; }
        }

        public static string NotApplicable
        {
            get { return Strings.NotApplicable; }
        }

        public static string Error
        {
            get { return Strings.Error; }
        }

        public static string StringListElement
        {
            get { return Strings.StringListElement; }
        }

        public static string StringListStart
        {
            get { return Strings.StringListStart; }
        }

        public static string UnknownError
        {
            get { return Strings.ErrUnknown; }
        }
    }
}
