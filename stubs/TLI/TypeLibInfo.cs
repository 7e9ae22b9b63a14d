// Stand-in for the TypeLib Information COM library (TLI), which this machine lacks.
// It reads the type library itself: a .tlb file, or the TYPELIB resource of a .dll, .exe or .ocx,
// in the MSFT format, and counts its coclasses. Only the members that the program calls are here.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace TLI
{
    /// <summary>The TLI application object.</summary>
    public interface TLIApplication
    {
        /// <summary>Reads the type library of a file; null when the file holds none.</summary>
        TypeLibInfo TypeLibInfoFromFile(string FileName);
    }

    /// <summary>Creatable TLI application.</summary>
    public class TLIApplicationClass : TLIApplication
    {
        private const int TKIND_COCLASS = 5;

        public TypeLibInfo TypeLibInfoFromFile(string FileName)
        {
            byte[] data;
            try
            {
                data = File.ReadAllBytes(FileName);
            }
            catch (Exception e)
            {
                // TYPE_E_CANTLOADLIBRARY, as the COM library reports an unreadable file.
                throw new COMException("Error loading type library: " + e.Message, unchecked((int)0x80029C4A));
            }
            int start = IsMsft(data, 0) ? 0 : FindTypeLibResource(data);
            if (start < 0 || !IsMsft(data, start))
            {
                return null;
            }
            int count = Int(data, start + 0x20);
            int offsets = start + 0x54 + ((Int(data, start + 0x14) & 0x100) != 0 ? 4 : 0);
            int typeInfoTab = start + Int(data, offsets + 4 * count);
            int coClasses = 0;
            for (int i = 0; i < count; i++)
            {
                if ((Int(data, typeInfoTab + Int(data, offsets + 4 * i)) & 0xF) == TKIND_COCLASS)
                {
                    coClasses++;
                }
            }
            return new TypeLibInfo(new CoClasses(coClasses));
        }

        private static bool IsMsft(byte[] data, int at)
        {
            return at >= 0 && at + 0x54 <= data.Length && Int(data, at) == 0x5446534D;
        }

        private static int Int(byte[] data, int at)
        {
            if (at < 0 || at + 4 > data.Length)
            {
                throw new COMException("Type library is damaged", unchecked((int)0x80029C4A));
            }
            return BitConverter.ToInt32(data, at);
        }

        /// <summary>File offset of the first TYPELIB resource of a PE file, or -1.</summary>
        private static int FindTypeLibResource(byte[] data)
        {
            if (data.Length < 0x40 || data[0] != 'M' || data[1] != 'Z')
            {
                return -1;
            }
            int pe = Int(data, 0x3C);
            if (Int(data, pe) != 0x4550)
            {
                return -1;
            }
            int sections = BitConverter.ToUInt16(data, pe + 6);
            int optional = pe + 24;
            int optionalSize = BitConverter.ToUInt16(data, pe + 20);
            int directories = optional + (BitConverter.ToUInt16(data, optional) == 0x20B ? 112 : 96);
            int sectionTable = optional + optionalSize;
            int resourceRva = Int(data, directories + 2 * 8);
            if (resourceRva == 0)
            {
                return -1;
            }
            int root = RvaToOffset(data, sectionTable, sections, resourceRva);
            if (root < 0)
            {
                return -1;
            }
            // Type level: the named type TYPELIB; below it the first name and the first language.
            int entry = FindNamedEntry(data, root, root, "TYPELIB");
            for (int level = 0; level < 2 && entry >= 0; level++)
            {
                int dir = root + (Int(data, entry + 4) & 0x7FFFFFFF);
                entry = (Int(data, entry + 4) < 0 && Count(data, dir) > 0) ? dir + 16 : -1;
            }
            if (entry < 0 || Int(data, entry + 4) < 0)
            {
                return -1;
            }
            int dataEntry = root + Int(data, entry + 4);
            return RvaToOffset(data, sectionTable, sections, Int(data, dataEntry));
        }

        private static int Count(byte[] data, int dir)
        {
            return BitConverter.ToUInt16(data, dir + 12) + BitConverter.ToUInt16(data, dir + 14);
        }

        private static int FindNamedEntry(byte[] data, int root, int dir, string name)
        {
            int named = BitConverter.ToUInt16(data, dir + 12);
            for (int i = 0; i < named; i++)
            {
                int entry = dir + 16 + 8 * i;
                int str = root + (Int(data, entry) & 0x7FFFFFFF);
                int length = BitConverter.ToUInt16(data, str);
                if (str + 2 + 2 * length <= data.Length && Encoding.Unicode.GetString(data, str + 2, 2 * length) == name)
                {
                    return entry;
                }
            }
            return -1;
        }

        private static int RvaToOffset(byte[] data, int sectionTable, int sections, int rva)
        {
            for (int i = 0; i < sections; i++)
            {
                int section = sectionTable + 40 * i;
                int address = Int(data, section + 12);
                int size = Math.Max(Int(data, section + 8), Int(data, section + 16));
                if (rva >= address && rva < address + size)
                {
                    return rva - address + Int(data, section + 20);
                }
            }
            return -1;
        }
    }

    /// <summary>A type library read from a file.</summary>
    public class TypeLibInfo
    {
        internal TypeLibInfo(CoClasses coClasses)
        {
            CoClasses = coClasses;
        }

        /// <summary>The coclasses that the library describes.</summary>
        public CoClasses CoClasses { get; private set; }
    }

    /// <summary>The coclasses of a type library.</summary>
    public class CoClasses
    {
        internal CoClasses(int count)
        {
            Count = (short)count;
        }

        /// <summary>Number of coclasses.</summary>
        public short Count { get; private set; }
    }
}
