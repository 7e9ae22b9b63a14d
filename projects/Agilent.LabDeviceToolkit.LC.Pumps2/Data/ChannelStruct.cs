/*
 * Holds one pump channel's purge settings (channel id, display name, selection, time and flow) and
 * answers whether an A-side or B-side channel is selected. The two constructors link the localized
 * channel name and the PumpChannel id from either direction, so Name and ID agree whichever one
 * the caller starts from. The static IsChannelAXSelected and IsChannelBXSelected overloads each
 * build a fixed list of three ids and pass it to IsChannelSelected, which does the search.
 */
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.Pumps;
using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    public class ChannelStruct
    {
        public ISolventSetting SolventSetting { get; internal set; }
        internal PumpChannel ID;
        internal string Name;
        internal bool Selected;
        internal int Time;
        internal double Flow;

        public ChannelStruct(string name, bool selected, string time, double flow)
        {
            this.Name = name;
            this.Selected = selected;
            this.Flow = flow;
            // int.TryParse writes 0 when the text is not an integer, so "12.5" or null gives Time
            // 0 and no exception.
            int.TryParse(time, out this.Time);

            // Localized purge names are tried first. Only when none matches is the name parsed as
            // a PumpChannel member name, and if that also fails the constructor throws.
            if (name == Strings.PurgeChannel_A)
            {
                this.ID = PumpChannel.A;
            }
            else if (name == Strings.PurgeChannel_A1)
            {
                this.ID = PumpChannel.A1;
            }
            else if (name == Strings.PurgeChannel_A2)
            {
                this.ID = PumpChannel.A2;
            }
            else if (name == Strings.PurgeChannel_B)
            {
                this.ID = PumpChannel.B;
            }
            else if (name == Strings.PurgeChannel_B1)
            {
                this.ID = PumpChannel.B1;
            }
            else if (name == Strings.PurgeChannel_B2)
            {
                this.ID = PumpChannel.B2;
            }
            else if (name == Strings.PurgeChannel_C)
            {
                this.ID = PumpChannel.C;
            }
            else if (name == Strings.PurgeChannel_D)
            {
                this.ID = PumpChannel.D;
            }
            else if (!Enum.TryParse(name, out this.ID))
            {
                throw new Exception("Unknown channel ID");
            }
        }

        public ChannelStruct(PumpChannel channel, bool selected, string time, double flow)
        {
            this.ID = channel;
            // The resource key is built from the enum name, e.g. PumpChannel.B1 gives
            // "PurgeChannel_B1". ResourceManager.GetString returns null when the key is missing,
            // which leaves Name null.
            this.Name = Strings.ResourceManager.GetString("PurgeChannel_" + this.ID.ToString());
            this.Selected = selected;
            this.Flow = flow;
            int.TryParse(time, out this.Time);
        }

        /// <summary>
        /// Converts with the current culture. Unlike the constructor, the setter uses double.Parse,
        /// so bad text throws instead of falling back to a default.
        /// </summary>
        internal string FlowStr
        {
            get
            {
                return Flow.ToString();
            }

            set
            {
                Flow = double.Parse(value);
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
                Time = int.Parse(value);
            }
        }

        public static bool IsChannelAXSelected(ChannelStruct[] channels)
        {
            return IsChannelAXSelected(channels, out var selected);
        }

        public static bool IsChannelAXSelected(ChannelStruct[] channels, out ChannelStruct selected)
        {
            selected = null;
            var ids = new List<PumpChannel>
            {
                PumpChannel.A,
                PumpChannel.A1,
                PumpChannel.A2
            };
            return IsChannelSelected(ids, channels, out selected);
        }

        public static bool IsChannelBXSelected(ChannelStruct[] channels)
        {
            return IsChannelBXSelected(channels, out var selected);
        }

        public static bool IsChannelBXSelected(ChannelStruct[] channels, out ChannelStruct selected)
        {
            selected = null;
            var ids = new List<PumpChannel>
            {
                PumpChannel.B,
                PumpChannel.B1,
                PumpChannel.B2
            };
            return IsChannelSelected(ids, channels, out selected);
        }

        /// <summary>
        /// Ids are searched in list order, and the whole array is scanned for each id, so the id
        /// order sets priority rather than the array order. Example: channels [A2 selected, A1
        /// selected] with ids A, A1, A2 returns true with A1. An empty array gives false and
        /// selected null.
        /// </summary>
        static bool IsChannelSelected(List<PumpChannel> ids, ChannelStruct[] channels, out ChannelStruct selected)
        {
            selected = null;
            foreach (var id in ids)
            {
                foreach (var channel in channels)
                {
                    if (channel.ID.Equals(id) && channel.Selected)
                    {
                        selected = channel;
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
