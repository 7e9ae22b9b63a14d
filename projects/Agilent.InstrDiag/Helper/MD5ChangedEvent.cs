/*
 * Event arguments for MD5 changing and changed notifications; each constructor copies the input
 * into a fresh array, so NewData does not follow later edits to the caller's buffer or string.
 */
namespace Agilent.InstrDiag.Helper
{
    using System;

    public class MD5ChangingEventArgs : EventArgs
    {
        public readonly Byte[] NewData;
        public MD5ChangingEventArgs(Byte[] data) { Byte[] aux = new Byte[data.Length]; for (int idx = 0; idx < data.Length; idx++) aux[idx] = data[idx]; this.NewData = aux; }
        /// <summary>
        /// Casting each char to Byte keeps only its low 8 bits, so '€' (U+20AC) is stored as 0xAC.
        /// </summary>
        public MD5ChangingEventArgs(String data) { Byte[] aux = new Byte[data.Length]; for (int idx = 0; idx < data.Length; idx++) aux[idx] = (Byte)data[idx]; this.NewData = aux; }
    }

    public class MD5ChangedEventArgs : EventArgs
    {
        public readonly String FingerPrint;
        public readonly Byte[] NewData;
        public MD5ChangedEventArgs(Byte[] data, String HashedValue) { Byte[] aux = new Byte[data.Length]; for (int idx = 0; idx < data.Length; idx++) aux[idx] = data[idx]; this.NewData = aux; this.FingerPrint = HashedValue; }
        public MD5ChangedEventArgs(String data, String HashedValue) { Byte[] aux = new Byte[data.Length]; for (int idx = 0; idx < data.Length; idx++) aux[idx] = (Byte)data[idx]; this.NewData = aux; this.FingerPrint = HashedValue; }
    }
}
