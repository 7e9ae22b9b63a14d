/*
 * Reads the first comma-separated field of an accepted reply as an int, bool or double, and falls
 * back to the caller's default when the reply is null, rejected, has no text or does not parse.
 */
using System.Globalization;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Converts the value of an accepted reply ("RA 0000 ACT:PPMP 1" gives "1"); a rejected or
    /// unreadable reply gives the default passed in.
    /// </summary>
    public static class IOUtilities
    {
        public static bool ConvertReplyToBool(LCReplyData reply, bool defaultValue)
        {
            // int.MinValue marks "no value", so a reply that really holds int.MinValue also yields
            // the default; any other integer is true unless zero, for example "-2".
            int value = ConvertReplyToInt(reply, int.MinValue);
            return value == int.MinValue ? defaultValue : value != 0;
        }

        public static int ConvertReplyToInt(LCReplyData reply, int defaultValue)
        {
            string text = ReplyValue(reply);
            // A null text from ReplyValue makes TryParse fail, so the default is returned.
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }

        public static double ConvertReplyToDouble(LCReplyData reply, double defaultValue)
        {
            string text = ReplyValue(reply);
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : defaultValue;
        }

        private static string ReplyValue(LCReplyData reply)
        {
            if (reply == null || !reply.IsAcceptedCommand || reply.Reply == null)
                return null;
            // Only the first field counts, with spaces and quotes trimmed: "5,7" gives "5".
            return reply.Reply.Split(',')[0].Trim().Trim('"', '\'');
        }
    }
}
