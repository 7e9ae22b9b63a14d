/*
 * Exposes one module taken from an instrument's module list: its descriptor fields, its channel
 * names, and Channel objects built for it. Instrument creates each instance with its own
 * ProtocolHandler and a channel list fetched at that moment. Name lookups here work only on that
 * list, while creating channels checks the shared handler's connection each time.
 */
using System;
using System.Collections.Generic;

using Agilent.Licop.Logging;

namespace Agilent.Licop
{
    public class Module : IModule
    {
        /// <summary>
        /// Shared with the Instrument that created this module; its IsConnected decides whether
        /// channels can be created.
        /// </summary>
        private ProtocolHandler mProtocolHandler;

        private ModuleDescriptor mDescriptor;
        /// <summary>
        /// Taken as passed in by Instrument; name listing and lookups read this list and make no
        /// call to the handler.
        /// </summary>
        private List<ChannelDescriptor> mChannels;

        /// <summary>
        /// Set by Instrument from the module's list position: true only for the first module in the
        /// instrument's list.
        /// </summary>
        private bool mIsAccessPoint;

        internal Module(ProtocolHandler handler, ModuleDescriptor descriptor, List<ChannelDescriptor> channels, bool isAccessPoint)
        {
            mProtocolHandler = handler;

            mDescriptor = descriptor;
            mChannels = channels;

            mIsAccessPoint = isAccessPoint;
        }

        /// <summary>
        /// Names are returned in the order of the channel list.
        /// </summary>
        public string[] GetChannelNames()
        {
            string[] names = new string[mChannels.Count];
            for (int i = 0; i < mChannels.Count; i++)
                names[i] = mChannels[i].Name;

            return names;
        }

        public bool ChannelExists(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name", Messages.ParameterNull);
            if (name == string.Empty)
                throw new ArgumentException(Messages.ParameterEmpty, "name");

            // Exact, case-sensitive match against the cached list; the connection state is not
            // checked.
            return mChannels.Exists(channel => channel.Name == name);
        }

        [Obsolete("Please use IModule.CreateChannel")]
        public Channel CreateChannel(string name)
        {
            if (name == null)
                throw new ArgumentNullException("name", Messages.ParameterNull);
            if (name == string.Empty)
                throw new ArgumentException(Messages.ParameterEmpty, "name");

            // Checked before the name lookup, so on a dropped link an unknown name is reported as
            // disconnection rather than as a missing channel.
            if (!mProtocolHandler.IsConnected)
                throw new InvalidOperationException(Messages.InstrumentDisconnected);

            // If names repeat, the first match wins.
            int index = mChannels.FindIndex(channel => channel.Name == name);
            if (index == -1)
                throw new ArgumentException(Messages.ParameterNoChannel, "name");

            return new Channel(mProtocolHandler, mDescriptor, mChannels[index]);
        }

        IChannel IModule.CreateChannel(string name) => CreateChannel(name);

        [Obsolete("Please use IModule.TryCreateChannel")]
        public bool TryCreateChannel(string name, out Channel channel)
        {
            try
            {
                channel = CreateChannel(name);
            }
            catch
            {
                channel = null;
                return false;
            }

            return true;
        }

        bool IModule.TryCreateChannel(string name, out IChannel channel)
        {
            if (TryCreateChannel(name, out Channel channelHelper))
            {
                channel = channelHelper;
                return true;
            }
            else
            {
                channel = null;
                return false;
            }
        }

        [Obsolete("Please use IModule.CreateChannels")]
        public Channel[] CreateChannels()
        {
            // When not connected this returns an empty array rather than throwing, unlike
            // CreateChannel.
            if (mProtocolHandler.IsConnected)
            {
                List<Channel> channels = new List<Channel>();
                for (int index = 0; index < mChannels.Count; index++)
                    channels.Add(new Channel(mProtocolHandler, mDescriptor, mChannels[index]));

                return channels.ToArray();
            }
            else
                return new Channel[0];
        }

        /// <summary>
        /// Same as the public CreateChannels, but builds an IChannel list directly.
        /// </summary>
        IChannel[] IModule.CreateChannels()
        {
            if (mProtocolHandler.IsConnected)
            {
                var channels = new List<IChannel>();
                for (int index = 0; index < mChannels.Count; index++)
                    channels.Add(new Channel(mProtocolHandler, mDescriptor, mChannels[index]));

                return channels.ToArray();
            }
            else
                return new IChannel[0];
        }

        public string Type { get { return mDescriptor.Type; } }
        public string Serial { get { return mDescriptor.Serial; } }
        public string Identifier { get { return mDescriptor.Identifier; } }
        public bool IsSlave { get { return mDescriptor.IsSlave; } }
        public bool IsAccessPoint { get { return mIsAccessPoint; } }
        public bool IsHighSpeed { get { return mDescriptor.IsHighSpeed; } }
    }
}
