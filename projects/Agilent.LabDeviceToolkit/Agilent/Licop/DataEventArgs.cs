using System;

namespace Agilent.Licop
{
	/// <summary>
	/// Class of the data event arguments
	/// </summary>
	public class DataEventArgs : EventArgs
	{
		/// <summary>
		/// Create new instance of <see cref="DataEventArgs"/>
		/// </summary>
        public DataEventArgs(Byte[] data, DataFormat format, DateTime time)
		{
			// The array is stored without copying, and the same args instance goes to every
			// handler, so a handler changing the bytes affects later handlers.
			this.BinaryData = data;
            this.Format = format;
			this.Time = time;
		}

		/// <summary>
		/// Binary data
		/// </summary>
		public Byte[] BinaryData { get; private set; }

		/// <summary>
		/// Data as ASCII string if exists
		/// </summary>
		public String AsciiData
		{
            get
            {
                // This is evaluated on every access and decodes again each time; invalid UTF-8
                // becomes replacement characters.
                if (this.Format != DataFormat.ASCII)
                    throw new NotSupportedException("The data format of the channel is not ASCII.");

                return System.Text.Encoding.UTF8.GetString(this.BinaryData);
            }
		}

		/// <summary>
		/// Channel data format
		/// </summary>
        public DataFormat Format { get; private set; }

		/// <summary>
		/// Time the message has been received
		/// </summary>
		public DateTime Time { get; private set; }
	}
}
