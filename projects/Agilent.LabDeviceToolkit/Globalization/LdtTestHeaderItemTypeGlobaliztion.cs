/*
 * Maps each test header item type to its localized key label, read from Xml.Strings; the header
 * control puts this text in each item's key part when it builds its items.
 */
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Globalization {

    public static class LdtTestHeaderItemTypeGlobaliztion {

        public static string GetString(LdtTestHeaderItemType itemType) {
            switch(itemType) {
                case LdtTestHeaderItemType.ApproximateTime:
                    return Xml.Strings.ApproxTime;
                case LdtTestHeaderItemType.Description:
                    return Xml.Strings.Description;
                case LdtTestHeaderItemType.Name:
                    return Xml.Strings.Name;
                case LdtTestHeaderItemType.StartTime:
                    return Xml.Strings.StartTime;
                case LdtTestHeaderItemType.StopTime:
                    return Xml.Strings.StopTime;
                case LdtTestHeaderItemType.Status:
                    return Xml.Strings.Status;
                // Any other type, such as UserValue, gets an empty label rather than an exception.
                default:
                    return string.Empty;
            }
        }
    }
}
