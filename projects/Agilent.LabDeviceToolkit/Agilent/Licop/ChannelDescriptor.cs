using System;

namespace Agilent.Licop {
    /// <summary>
    /// Describes a communication channel with a device.
    /// </summary>
    internal class ChannelDescriptor {
        /// <summary>
        /// Name of the communication channel.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Format used for the channel data.
        /// </summary>
        public readonly DataFormat Format;

        /// <summary>
        /// Size of the input buffers
        /// </summary>
        public readonly ushort InBufferSize;

        /// <summary>
        /// Number of input buffers.
        /// </summary>
        internal readonly byte NumInBuffers;

        /// <summary>
        /// Size of the output buffers.
        /// </summary>
        public readonly ushort OutBufferSize;

        /// <summary>
        /// Number of output buffers.
        /// </summary>
        internal readonly byte NumOutBuffers;

        /// <summary>
        /// If true, allows reading from the channel.
        /// </summary>
        public readonly bool CanRead;

        /// <summary>
        /// If true, allows writing to the channel.
        /// </summary>
        public readonly bool CanWrite;

        /// <summary>
        /// Empty instance of the channel descriptor.
        /// </summary>
        public readonly static ChannelDescriptor Empty;

        static ChannelDescriptor() {
            // Both buffer counts are zero, so Empty can neither read nor write, and its blank name
            // falls through to the Binary format.
            Empty = new ChannelDescriptor("", 0, 0, 0, 0);
        }

        /// <summary>
        /// Gets the data format for the specified channel name.
        /// </summary>
        /// <param name="name">Channel name.</param>
        /// <returns>Data format for the specified channel name.</returns>
        private static DataFormat GetDataFormat(string name) {
            // ToUpper makes the lookup case-insensitive, and a null name throws here. Only the
            // names listed first get ASCII; unknown names get Binary, the same as the listed
            // binary channels.
            switch(name.ToUpper()) {
                case "CI":
                case "CO":
                case "CS_IO":
                case "DI":
                case "EV":
                case "IN":
                case "LI":
                case "MO":
                case "TR":
                    return DataFormat.ASCII;
                case "AR":
                case "LD":
                case "PR":
                case "RAWD":
                case "RD":
                case "RDSCANMON":
                case "RDSIGMON":
                    return DataFormat.Binary;
                default:
                    return DataFormat.Binary;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChannelDescriptor"/> class.
        /// </summary>
        /// <param name="name">Channel name.</param>
        /// <param name="numOutBuffers">Number of output buffers.</param>
        /// <param name="outBufferSize">Size of the output buffers.</param>
        /// <param name="numInBuffers">Number of input buffers.</param>
        /// <param name="inBufferSize">Size of the input buffers.</param>
        public ChannelDescriptor(string name, byte numOutBuffers, ushort outBufferSize, byte numInBuffers, ushort inBufferSize) {
            Name = name;
            Format = GetDataFormat(name);
            NumOutBuffers = numOutBuffers;
            OutBufferSize = outBufferSize;
            NumInBuffers = numInBuffers;
            InBufferSize = inBufferSize;
            // Direction is seen from the client: the module's output buffers feed client reads,
            // and its input buffers take client writes.
            CanRead = numOutBuffers > 0;
            CanWrite = numInBuffers > 0;
        }

        /// <summary>
        /// Converts the ChannelDescriptor object to its equivalent 
        /// string representation.
        /// </summary>
        /// <returns>String that represents the channel.</returns>
        public override string ToString() {
            // For example, "MO, OutBuffers = 2*512, InBuffers = 1*256".
            return string.Format("{0}, OutBuffers = {1}*{2}, InBuffers = {3}*{4}", Name, NumOutBuffers, OutBufferSize, NumInBuffers, InBufferSize);
        }
    }
}
