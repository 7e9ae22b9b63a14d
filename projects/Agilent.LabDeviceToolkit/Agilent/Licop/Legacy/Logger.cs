/*
 * Base contract for the log sinks, plus a shared hex dump helper that turns a byte buffer into
 * text lines.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Agilent.Licop.Legacy {
    internal abstract class Logger {
        public abstract void Open();
        public abstract void Close();
        public abstract void Write(LogCategory category, LogLevel level, String message);
        public abstract void WriteBinary(LogCategory category, LogLevel level, Byte[] buffer, Int32 length, String message);

        /// <summary>
        /// Builds 16-byte rows of two-digit hex values followed by the same bytes as characters,
        /// with anything outside 32 to 126 shown as a dot. The length is rounded up to a multiple
        /// of 16 and the gap is filled with ?? and dots: length 20 gives max 32, so the second row
        /// shows 4 bytes and 12 ?? entries. Length 0 returns an empty array.
        /// </summary>
        protected static String[] GetBinaryDump(Byte[] buffer, Int32 length) {
            StringBuilder lineText = new StringBuilder(16 * 3);
            StringBuilder lineAscii = new StringBuilder(16);
            List<String> log = new List<String>();
            Int32 max = length;

            if ((length % 16) > 0) { max = ((length / 16) + 1) * 16; }

            for (Int32 i = 0; i < max; i++) {
                if (i < length) {
                    lineText.AppendFormat("{0:X2} ", buffer[i]);
                    Char c = (Char)buffer[i];
                    if (c > 31 && c < 127) { lineAscii.Append(c); } else { lineAscii.Append('.'); }
                } else {
                    lineText.Append("?? ");
                    lineAscii.Append('.');
                }

                if (((i + 1) % 16) == 0) {
                    log.Add(String.Format("{0,-24}| {1}", lineText, lineAscii));
                    lineText.Remove(0, lineText.Length);
                    lineAscii.Remove(0, lineAscii.Length);
                }
            }

            return log.ToArray();
        }
    }
}
