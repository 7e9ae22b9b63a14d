using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using System;
using System.Collections.Generic;
using LdtPump = Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using System.Text;

namespace Agilent.LabDeviceToolkit.LC.Samplers.Pump
{
    /// <summary>
    /// Holds one pump channel's purge settings. ID identifies the channel, Name is its display
    /// text, and Selected, Flow and Time are what the user picked for that channel.
    /// </summary>
    public class ChannelStruct
    {
        public ISolventSetting SolventSetting{get; internal set; }

        internal PumpChannel ID;
        internal string Name;
        internal bool Selected;
        internal int Time;
        internal double Flow;

        /// <summary>
        /// The name is matched first against the localized display strings and then against the
        /// PumpChannel enum names. A name that matches neither throws, so no instance is ever left
        /// with a default ID.
        /// </summary>
        public ChannelStruct(string name, bool selected, string time, double flow)
        {
            Name = name;
            Selected = selected;
            Flow = flow;
            // If the text is not a plain integer, TryParse sets Time to 0.
            int.TryParse(time, out Time);

            if (name == Strings.PurgeChannel_A) ID = PumpChannel.A;
            else if (name == Strings.PurgeChannel_A1) ID = PumpChannel.A1;
            else if (name == Strings.PurgeChannel_A2) ID = PumpChannel.A2;
            else if (name == Strings.PurgeChannel_B) ID = PumpChannel.B;
            else if (name == Strings.PurgeChannel_B1) ID = PumpChannel.B1;
            else if (name == Strings.PurgeChannel_B2) ID = PumpChannel.B2;
            else if (name == Strings.PurgeChannel_C) ID = PumpChannel.C;
            else if (name == Strings.PurgeChannel_D) ID = PumpChannel.D;

            else if (!Enum.TryParse(name, out ID))
                throw new System.Exception("Unknown channel ID");
        }

        public ChannelStruct(PumpChannel channel, bool selected, string time, double flow)
        {

            ID = channel;
            // The display name comes from the resource key "PurgeChannel_" plus the enum name, for
            // example PurgeChannel_B1. ResourceManager returns null when that key is absent.
            Name = Strings.ResourceManager.GetString("PurgeChannel_" + ID.ToString());
            Selected = selected;
            Flow = flow;
            int.TryParse(time, out Time);
        }

        internal string FlowStr
        {
            get
            {
                return Flow.ToString();
            }

            set
            {
                // Parses with the current culture. Text that is not a number throws, so callers
                // must pass valid numeric text.
                Flow = Double.Parse(value);
            }
        }

        internal string TimeStr
        {
            get
            {
                return Time.ToString();
            }

            set
            {
                // Text that is not an integer throws a FormatException.
                Time = int.Parse(value);
            }
        }

        /// <summary>
        /// Checks whether the first channel or first two channel is currently selected.
        /// </summary>
        /// <param name="channels">Array of channel properties</param>
        public static bool IsChannelAXSelected(ChannelStruct[] channels)
        {
            ChannelStruct selected;
            return IsChannelAXSelected(channels, out selected);
        }

        /// <summary>
        /// Checks whether the first channel or first two channel is currently selected.
        /// </summary>
        /// <param name="channels">Array of channel properties</param>
        /// <param name="selected">Reference to selected channel (null if non selected</param>
        public static bool IsChannelAXSelected(ChannelStruct[] channels, out ChannelStruct selected)
        {
            selected = null;
            return IsChannelSelected(new List<PumpChannel>() { PumpChannel.A, PumpChannel.A1, PumpChannel.A2 }, channels, out selected);
        }

        /// <summary>
        /// Checks whether the second channel or second two channel is currently selected.
        /// </summary>
        /// <param name="channels">Array of channel properties</param>
        public static bool IsChannelBXSelected(ChannelStruct[] channels)
        {
            ChannelStruct selected;
            return IsChannelBXSelected(channels, out selected);
        }

        /// <summary>
        /// Checks whether the second channel or second two channel is currently selected.
        /// </summary>
        /// <param name="channels">Array of channel properties</param>
        /// <param name="selected">Reference to selected channel (null if non selected</param>
        public static bool IsChannelBXSelected(ChannelStruct[] channels, out ChannelStruct selected)
        {
            selected = null;
            return IsChannelSelected(new List<PumpChannel>() { PumpChannel.B, PumpChannel.B1, PumpChannel.B2 }, channels, out selected);

        }
        /// <summary>
        /// Returns the first selected channel in the order of ids. If A and A2 are both ticked, A
        /// is returned and A2 is ignored.
        /// </summary>
        private static bool IsChannelSelected(List<PumpChannel> ids, ChannelStruct[] channels, out ChannelStruct selected)
        {
            selected = null;

            foreach (PumpChannel id in ids)
            {
                foreach (ChannelStruct ch in channels)
                {
                    if (ch.ID.Equals(id) && ch.Selected)
                    {
                        selected = ch;
                        return true;
                    }

                }
            }
            return false;
        }




    }
}
