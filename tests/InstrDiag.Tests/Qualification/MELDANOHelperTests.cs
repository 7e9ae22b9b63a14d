/*
 * Exercises the qualification helper's file checks against files written into a fresh temporary
 * folder: CRC checksums, INI lookups, global assembly cache paths and COM registerability. xUnit
 * builds a new instance for each test, so each test gets its own folder, which the constructor
 * creates and Dispose deletes with its contents. TypeLibrary builds a minimal binary type library,
 * so registerability can be decided by the kinds of type info it holds.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Agilent.IQ.MELDANOHelper;
using Xunit;

namespace InstrDiag.Tests.Qualification
{
    public class MELDANOHelperTests : IDisposable
    {
        /// <summary>
        /// The random suffix keeps this instance's folder apart from any other instance's.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "iqhelper-" + Guid.NewGuid().ToString("N"));

        public MELDANOHelperTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ChecksumIsTheCrc16OfTheFile()
        {
            // "123456789" is the common CRC check input. An empty file gives "0", so the hex
            // carries no leading zeros. A missing file gives an empty string instead of throwing.
            Assert.Equal("BB3D", MELDANOHelper.CalculateFileChecksum(Write("check.txt", "123456789")));
            Assert.Equal("0", MELDANOHelper.CalculateFileChecksum(Write("empty.txt", string.Empty)));
            Assert.Equal(string.Empty, MELDANOHelper.CalculateFileChecksum(Path.Combine(dir, "missing.txt")));
        }

        [Fact]
        public void IniSectionValueOrNotInstalled()
        {
            // The key appears twice. The one under [Other] must be skipped, and the one under
            // [Product] is lowercase, indented and quoted with blanks around it. So the lookups
            // below show that section and key match ignoring case, and that blanks and quotes
            // around the value are removed.
            string ini = Write("product.ini", "; settings\r\n[Other]\r\nName=Wrong\r\n[Product]\r\n  name = \"Lab Suite\" \r\nEmpty=\r\n");

            Assert.Equal("Lab Suite", INI.ReadINISection("product", "Name", ini));
            Assert.Equal(string.Empty, INI.ReadINISection("Product", "Empty", ini));
            // A key absent from the section and a missing file both give "NotInstalled", while a
            // present but empty key gives an empty string.
            Assert.Equal("NotInstalled", INI.ReadINISection("Product", "Version", ini));
            Assert.Equal("NotInstalled", INI.ReadINISection("Product", "Name", Path.Combine(dir, "none.ini")));
        }

        [Fact]
        public void ALongIniValueIsReadWhole()
        {
            // The value is 173 characters long: 19 for the prefix, 150 repeated letters and 4 for
            // the extension.
            string reference = "..\\IQProducts\\Demo\\" + new string('r', 150) + ".xml";
            string ini = Write("long.ini", "[Product]\r\nReferenceFile=" + reference + "\r\n");

            Assert.Equal(reference, INI.ReadINISection("Product", "ReferenceFile", ini));
        }

        [Fact]
        public void GacPathOfACachedAssemblyOnly()
        {
            string inGac;
            // The expected path follows the cache layout: assembly name, then a folder of version,
            // empty culture and public key token joined by underscores, then the file.
            Assert.True(MELDANOHelper.GetAssemblyPathInGAC(typeof(XmlDocument).Assembly.Location, out inGac));
            AssemblyName xml = typeof(XmlDocument).Assembly.GetName();
            Assert.EndsWith("System.Xml\\" + xml.Version + "__b77a5c561934e089\\System.Xml.dll", inGac);

            // The text file is not an assembly, so the lookup fails, and the check after it shows
            // that nothing named after it is left beside the test assembly.
            string notAssembly = Write("NotAnIqAssembly.dll", "text");
            Assert.False(MELDANOHelper.GetAssemblyPathInGAC(notAssembly, out inGac));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "NotAnIqAssembly.dll")));
        }

        [Fact]
        public void ASourceBesideTheCallerIsKept()
        {
            // The copy would go beside the calling assembly under the source's name: the source itself.
            string source = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "IqBeside-" + Guid.NewGuid().ToString("N") + ".dll");
            File.WriteAllText(source, "text");
            try
            {
                string inGac;
                Assert.False(MELDANOHelper.GetAssemblyPathInGAC(source, out inGac));
                // The copy target equals the source path here, yet the source must still exist
                // afterwards.
                Assert.True(File.Exists(source));
            }
            finally
            {
                // Deleted here because the file sits beside the test assembly, outside the
                // per-test folder that Dispose removes.
                File.Delete(source);
            }
        }

        [Fact]
        public void RegisterableWhenTheTypeLibraryBesideHasACoClass()
        {
            Assert.False(MELDANOHelper.IsRegisterableFile(Write("readme.txt", "text")));

            // A binary without a type library of its own is checked through the .tlb beside it.
            string dll = Path.Combine(dir, "Server.dll");
            // The helper's own managed assembly serves as a binary with no embedded type library,
            // so the verdict comes only from a Server.tlb with the same base name.
            File.Copy(typeof(INI).Assembly.Location, dll);
            Assert.False(MELDANOHelper.IsRegisterableFile(dll));
            // In the standard type kinds, 5 is a coclass, 3 an interface and 4 a dispatch
            // interface. Only the library holding a coclass makes the file registerable, and
            // overwriting the .tlb changes the verdict.
            File.WriteAllBytes(Path.Combine(dir, "Server.tlb"), TypeLibrary(3, 5));
            Assert.True(MELDANOHelper.IsRegisterableFile(dll));
            File.WriteAllBytes(Path.Combine(dir, "Server.tlb"), TypeLibrary(3, 4));
            Assert.False(MELDANOHelper.IsRegisterableFile(dll));
        }

        /// <summary>A type library (MSFT format) of type infos of the given kinds (5: coclass).</summary>
        private static byte[] TypeLibrary(params int[] kinds)
        {
            // The layout is a 0x54-byte header with the type info count at 0x20, then one 4-byte
            // offset per type info, then 15 segment directory entries of 16 bytes. The first entry
            // points to the table of 0x64-byte records, each starting with its kind. For two
            // kinds: offsets 84, segments 92, table 92+240=332, total 332+200=532 bytes, record
            // offsets 0 and 100.
            int offsets = 0x54, segments = offsets + 4 * kinds.Length, table = segments + 15 * 16;
            byte[] data = new byte[table + 0x64 * kinds.Length];
            // The format's signature at the start of the data.
            BitConverter.GetBytes(0x5446534D).CopyTo(data, 0);
            BitConverter.GetBytes(kinds.Length).CopyTo(data, 0x20);
            BitConverter.GetBytes(table).CopyTo(data, segments);
            for (int i = 0; i < kinds.Length; i++)
            {
                BitConverter.GetBytes(0x64 * i).CopyTo(data, offsets + 4 * i);
                BitConverter.GetBytes(kinds[i]).CopyTo(data, table + 0x64 * i);
            }
            return data;
        }
    }
}
