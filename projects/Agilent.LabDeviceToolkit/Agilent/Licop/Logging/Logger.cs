using System.Collections.Generic;
using System.Text;

namespace Agilent.Licop.Logging
{
	/// <summary>
	/// The base class for <see cref="ILogger"/> implementations.
	/// </summary>
	internal abstract class Logger : ILogger
	{
		public abstract void Open();

		public abstract void Close();

		public abstract void Write(LogCategory category, LogLevel level, string message);

		public abstract void WriteBinary(LogCategory category, LogLevel level, byte[] buffer, int length, string message);

		/// <summary>
		/// Gets a hex dump representation of the specified byte buffer.
		/// </summary>
		/// <param name="buffer">The byte buffer to dump.</param>
		/// <param name="length">The number of bytes in the buffer</param>
		/// <returns>The individual lines of the dump.</returns>
		protected static string[] GetBinaryDump(byte[] buffer, int length)
		{
			StringBuilder hex = new StringBuilder(48);
			StringBuilder ascii = new StringBuilder(16);

			List<string> lines = new List<string>();

			// output must be a multiple of 16 long
			int totalLength = length;
			// Rounds up to whole 16-byte rows: a length of 20 gives 32, so the second row holds 4
			// bytes and 12 "??" placeholders. A length of 0 yields no lines.
			if (length % 16 > 0)
				totalLength = ((length / 16) + 1) * 16;

			for (int i = 0; i < totalLength; ++i)
			{
				if (i < length)
				{
					// buffer must hold at least length bytes, or this throws
					// IndexOutOfRangeException.
					hex.AppendFormat("{0:X2} ", buffer[i]);
					char c = (char)buffer[i];
					// Only printable ASCII 32 to 126 is shown, and every other byte appears as
					// '.'.
					if (c > 31 && c < 127)
						ascii.Append(c);
					else
						ascii.Append('.');
				}
				else
				{
					// if we have padded the buffer, just append "??" and "."
					hex.Append("?? ");
					ascii.Append('.');
				}

				if (((i + 1) % 16) == 0)
				{
					// Each row holds 16 hex pairs, then a bar, then the same 16 bytes as
					// characters.
					lines.Add(string.Format("{0,-24}| {1}", hex, ascii));
					hex.Remove(0, hex.Length);
					ascii.Remove(0, ascii.Length);
				}
			}

			return lines.ToArray();
		}
	}
}
