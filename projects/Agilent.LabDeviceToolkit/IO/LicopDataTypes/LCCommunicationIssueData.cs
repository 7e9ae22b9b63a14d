/*
 * Carries a communication problem seen on a LICOP channel. It holds the kind of issue, an optional
 * parameter and the affected command, plus the channel and module identity taken from the channel
 * that raised it. Both ToString overloads share one formatter, which appends the base description
 * and then the issue type.
 */
using System.Text;

namespace Agilent.LabDeviceToolkit.IO.LicopDataTypes
{
    public class LCCommunicationIssueData : LCLabDeviceData
    {
        public enum CommunicationIssueType
        {
            Unknown,
            ChannelReadTimeout,
            ChannelWriteTimeout,
            ParsingIssue
        }

        public CommunicationIssueType IssueType { get; set; } =
            CommunicationIssueType.Unknown;

        public string Parameter { get; set; } = string.Empty;

        public string AffectedCommand { get; set; } = string.Empty;

        public LCCommunicationIssueData()
        {
        }

        /// <summary>
        /// Copies the channel's ID, name, module ID, module type and serial, so the issue record
        /// names the channel it came from.
        /// </summary>
        internal LCCommunicationIssueData(LicopBaseChannel channel) : this()
        {
            ChannelID = channel.ChannelID;
            ChannelName = channel.ChannelName;
            ModuleID = channel.ModuleID;
            ModuleType = channel.ModuleType;
            ModuleSerial = channel.ModuleSerial;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            ToStringAddInfo(sb);
            return sb.ToString();
        }

        internal override void ToString(StringBuilder sb)
        {
            ToStringAddInfo(sb);
        }

        private void ToStringAddInfo(StringBuilder sb)
        {
            base.ToString(sb);
            sb.Append(base.ToString());
            sb.Append(IssueType.ToString());

            // Parameter defaults to an empty string, so an issue without one ends with only the
            // type name, such as "ChannelReadTimeout". With Parameter "42" it ends
            // "ChannelReadTimeout, 42".
            if (Parameter.Length > 0)
            {
                sb.Append(", ");
                sb.Append(Parameter);
            }
        }
    }
}
