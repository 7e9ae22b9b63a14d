/*
 * Computes an MD5 digest in managed code and exposes it as a hex string. The static constructor
 * fills the 64 round constants once. The ValueAsByte setter raises ValueChanging, stores a copy of
 * the bytes, runs Compute, and then raises ValueChanged with the new FingerPrint. The getter also
 * returns a copy, so callers cannot alter the stored bytes, and FingerPrint stays null until the
 * first assignment.
 */
using System;
using System.Text;

namespace Agilent.InstrDiag.Helper
{
    /// <summary>
    /// MD5 in managed code (RFC 1321), for systems whose policy forbids the framework's MD5.
    /// Setting ValueAsByte computes FingerPrint (32 upper-case hex digits) and raises the events.
    /// </summary>
    public class ManagedMD5Implementation
    {
        /// <summary>
        /// Left-rotate amounts, four per round, chosen by the round and by the step within the
        /// round.
        /// </summary>
        private static readonly int[] S = { 7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21 };
        private static readonly uint[] K = new uint[64];
        private byte[] value = new byte[0];

        static ManagedMD5Implementation()
        {
            // Each K[i] is the integer part of |sin(i + 1)| times 2^32, as MD5 defines it.
            for (int i = 0; i < 64; i++)
                K[i] = (uint)(long)Math.Floor(Math.Abs(Math.Sin(i + 1)) * 4294967296.0);
        }

        public event EventHandler<MD5ChangingEventArgs> ValueChanging;
        public event EventHandler<MD5ChangedEventArgs> ValueChanged;

        public string FingerPrint { get; private set; }

        public byte[] ValueAsByte
        {
            get { return (byte[])value.Clone(); }
            set
            {
                ValueChanging?.Invoke(this, new MD5ChangingEventArgs(value));
                this.value = (byte[])value.Clone();
                FingerPrint = Compute(this.value);
                ValueChanged?.Invoke(this, new MD5ChangedEventArgs(value, FingerPrint));
            }
        }

        private static string Compute(byte[] data)
        {
            // Leaves room for the data, the 0x80 byte and the 8-byte length, rounded up to a
            // multiple of 64: 3 bytes give 64, but 56 bytes give 128 because 56 + 1 + 8 exceeds
            // 64.
            int padded = ((data.Length + 8) / 64 + 1) * 64;
            byte[] msg = new byte[padded];
            Array.Copy(data, msg, data.Length);
            msg[data.Length] = 0x80;
            // The length in bits goes in the last eight bytes; the zeros between the 0x80 byte and
            // the length come from the new array.
            BitConverter.GetBytes((ulong)data.Length * 8).CopyTo(msg, padded - 8);
            uint a0 = (uint)MD5InitializerConstant.A, b0 = (uint)MD5InitializerConstant.B;
            uint c0 = (uint)MD5InitializerConstant.C, d0 = (uint)MD5InitializerConstant.D;
            uint[] m = new uint[16];
            for (int block = 0; block < padded; block += 64)
            {
                for (int j = 0; j < 16; j++)
                    m[j] = BitConverter.ToUInt32(msg, block + j * 4);
                uint a = a0, b = b0, c = c0, d = d0;
                for (int i = 0; i < 64; i++)
                {
                    uint f;
                    int g;
                    if (i < 16) { f = (b & c) | (~b & d); g = i; }
                    else if (i < 32) { f = (d & b) | (~d & c); g = (5 * i + 1) % 16; }
                    else if (i < 48) { f = b ^ c ^ d; g = (3 * i + 5) % 16; }
                    else { f = c ^ (b | ~d); g = (7 * i) % 16; }
                    f = f + a + K[i] + m[g];
                    a = d;
                    d = c;
                    c = b;
                    // Rotates f left by this step's amount and adds b, after the other three words
                    // have shifted one place.
                    b = b + ((f << S[(i / 16) * 4 + i % 4]) | (f >> (32 - S[(i / 16) * 4 + i % 4])));
                }
                a0 += a; b0 += b; c0 += c; d0 += d;
            }
            StringBuilder hex = new StringBuilder();
            foreach (uint word in new[] { a0, b0, c0, d0 })
                foreach (byte x in BitConverter.GetBytes(word))
                    hex.Append(x.ToString("X2"));
            return hex.ToString();
        }
    }
}
