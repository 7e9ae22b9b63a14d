using System;
using System.Text;

namespace Agilent.Licop
{
	/// <summary>
	/// Reads protocol fields from a message buffer in network byte order (big-endian) and moves the
	/// index past each field. Strings are ASCII and end with a zero byte; a string that runs to the
	/// end of the buffer without one ends there.
	/// </summary>
	internal static class NetworkReader
	{
		public static byte ReadByteFromBuffer(byte[] buffer, ref int index)
		{
			return buffer[index++];
		}

		public static ushort ReadUInt16FromBuffer(byte[] buffer, ref int index)
		{
			ushort value = (ushort)((buffer[index] << 8) | buffer[index + 1]);
			index += 2;
			return value;
		}

		public static string ReadStringFromBuffer(byte[] buffer, ref int index)
		{
			int end = Array.IndexOf(buffer, (byte)0, index);
			if (end < 0)
				end = buffer.Length;

			string value = Encoding.ASCII.GetString(buffer, index, end - index);
			// The terminating zero is consumed too.
			index = Math.Min(end + 1, buffer.Length);
			return value;
		}
	}
}
