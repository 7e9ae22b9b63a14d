/*
 * Supplies dialog button captions as static properties. Each property returns the Strings member
 * of the same name on every read, and the class keeps no state of its own.
 */
namespace Agilent.LabDeviceToolkit.LC.LocalizedStrings
{
    public class Buttons
    {
        public static string Abort
        {
            get { return Strings.Abort; }
        }
        public static string Cancel
        {
            get { return Strings.Cancel; }
        }
        public static string No
        {
            get { return Strings.No; }
        }
        public static string OK
        {
            get { return Strings.OK; }
        }
        public static string Skip
        {
            get { return Strings.Skip; }
        }
        public static string Yes
        {
            get { return Strings.Yes; }
        }
    }
}
