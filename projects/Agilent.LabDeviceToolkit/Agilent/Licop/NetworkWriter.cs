using System;
using System.Text;

namespace Agilent.Licop
{
	/// <summary>
	/// Writes protocol fields into a message buffer in network byte order (big-endian) and moves
	/// the index past each field; the counterpart of <see cref="NetworkReader"/>. A string takes at
	/// most <see cref="Protocol.MAX_STRINGLENGTH"/> bytes including its terminating zero byte.
	/// </summary>
	internal static class NetworkWriter
	{
		public static void WriteToBuffer(byte[] buffer, ref int index, byte value)
		{
			buffer[index++] = value;
		}

		public static void WriteToBuffer(byte[] buffer, ref int index, ushort value)
		{
			buffer[index++] = (byte)(value >> 8);
			buffer[index++] = (byte)value;
		}

		public static void WriteToBuffer(byte[] buffer, ref int index, string value)
		{
			byte[] text = Encoding.ASCII.GetBytes(value ?? "");
			int length = Math.Min(text.Length, Protocol.MAX_STRINGLENGTH - 1);
			Array.Copy(text, 0, buffer, index, length);
			index += length;
			buffer[index++] = 0;
		}
	}
}
