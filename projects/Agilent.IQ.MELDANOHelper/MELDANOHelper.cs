using System;
using Microsoft.Win32;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;

namespace Agilent.IQ.MELDANOHelper
{
    /// <summary>
    /// This class implements helper methods for any extensions
    /// written by MELDANO customers.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased")]
    public static class MELDANOHelper
    {
        private static System.Diagnostics.TraceSwitch traceSwitch =new System.Diagnostics.TraceSwitch("MELDANOHelper", "MELDANO Helper functions");
        #region Methods

        /**********************************************************************/

        #region RegisterAssembly
        /// <summary>
        /// Gets the path of an Assembly in the GLOBAL ASSEMBLY CACHE (GAC),
        /// installing it there for the lookup if it is not already registered.
        /// </summary> 
        /// <param name="sSrcFilePath">Path of the file containing the assmbly to be registered</param>
        /// <param name="filePathInGac">Path of the assembly relative to the GAC folder.</param>
        /// <returns>whether the path of the Assembly in the GAC could be determined or not.</returns>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        [SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased", MessageId = "Member")]
        [SuppressMessage("Microsoft.Security", "CA2106:SecureAsserts")]
        [SuppressMessage("Microsoft.Security", "CA2116:AptcaMethodsShouldOnlyCallAptcaMethods")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool GetAssemblyPathInGAC(string sSrcFilePath, out string filePathInGac)
        {
            string fileName = string.Empty;
            filePathInGac = string.Empty;
            System.IO.FileStream fs = null;
            bool isCopy = false;

            try
            {
                // The copy is placed beside the calling assembly under the source's file name, so
                // a source already in that folder is the same path as the copy.
                fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetCallingAssembly().Location), Path.GetFileName(sSrcFilePath));
                isCopy = !string.Equals(Path.GetFullPath(sSrcFilePath), Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase);

                // save the path for clean up, however we need to save a copy so that
                // so that we can remove the file after we are done
                System.Security.Permissions.FileIOPermission fp = new
                System.Security.Permissions.FileIOPermission(
                System.Security.Permissions.FileIOPermissionAccess.AllAccess,
                fileName);

                // The assert covers only the copy path. Reading the source and the GAC calls still
                // need their own permissions.
                fp.Assert();

                // if a previous copy existed, delete it
                if (isCopy && File.Exists(fileName))
                {
                    // A read-only leftover would make the delete throw, so the flag is cleared
                    // first.
                    new System.IO.FileInfo(fileName).IsReadOnly = false;
                    File.Delete(fileName);
                }

                if (isCopy)
                {
                    File.Copy(sSrcFilePath, fileName, true);
                    // The copy inherits the source's attributes. Clearing read-only lets the finally
                    // block delete it.
                    new System.IO.FileInfo(fileName).IsReadOnly = false;
                }

                // read the file and load the assembly
                fs = new FileStream(sSrcFilePath, FileMode.Open, FileAccess.Read);
                byte[] data = new byte[fs.Length];

                // The whole file is read into memory and loaded from bytes, so the source file is
                // not locked by the load. Files over 2 GB would overflow the cast.
                fs.Read(data, 0, (int)fs.Length);
                Assembly thisExe = Assembly.Load(data);

                System.EnterpriseServices.Internal.Publish assemPublish;

                // check if GAC. If not register the assembly. Built-in .NET classes
                // are already registered
                if (thisExe.GlobalAssemblyCache == false)
                {
                    // register.
                    assemPublish = new System.EnterpriseServices.Internal.Publish();
                    assemPublish.GacInstall(fileName);

                    // Loading by full name makes the runtime resolve through the GAC, which shows
                    // whether the install took.
                    thisExe = Assembly.Load(thisExe.GetName().ToString());

                    if (thisExe.GlobalAssemblyCache == false)
                    {
                        Trace.WriteLineIf(traceSwitch.TraceError, "Assembly could not be registered in GAC: " + sSrcFilePath);
                        // The finally block still deletes the copied file on this path.
                        return false;
                    }

                    // save copy of the filePath at which the assembly was loaded, some extensions may
                    // need this to create an appDomain.
                    filePathInGac = thisExe.Location;

                    Trace.WriteLineIf(traceSwitch.TraceInfo, "Path fo assembly in the GAC is: " + filePathInGac);

                    // cleanup.
                    assemPublish = new System.EnterpriseServices.Internal.Publish();
                    // The assembly is uninstalled again once its location is read, so the returned
                    // path need not exist afterwards.
                    assemPublish.GacRemove(fileName);
                }
                else
                {
                    // already in GAC save copy of the filePath at which the assembly was loaded, some extensions may
                    // need this to create an appDomain.
                    filePathInGac = thisExe.Location;
                }

                // split it, hopefully this is never unsupported
                string[] slashSplit = filePathInGac.Split("\\/".ToCharArray());
                // construct the new path
                filePathInGac = string.Join("\\", slashSplit, slashSplit.Length - 4, 4);


                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLineIf(traceSwitch.TraceError, "Exception occured: " + e.Message);
                // Every failure, including a bad path or an unloadable assembly, is reported only
                // as false plus a trace line.
                return false;
            }
            finally
            {
                // delete the file that was copied
                if (isCopy)
                {
                    File.Delete(fileName);
                }

                // The stream is closed after the delete, which is fine because the stream is on
                // the source, not on the copy.
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        #endregion

        /**********************************************************************/

        /// <summary>
        /// This method returns whether a given file is a registerable typelibrary file.
        /// </summary>
        /// <param name="sFilePath">Full path of the file</param>
        /// <returns>
        /// True if file is a TypeLibrary file (mandatory extn is dll,exe,ocx) and has a coclass in it. False otherwise
        /// </returns>
        [SuppressMessage("Microsoft.Performance", "CA1807:AvoidUnnecessaryStringCreation", MessageId = "Extn")]
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Security", "CA2116:AptcaMethodsShouldOnlyCallAptcaMethods")]
        public static bool IsRegisterableFile(string sFilePath)
        {
            TLI.TypeLibInfo typeLib = null;
            TLI.CoClasses coClasses = null;
            string secondaryPath = string.Empty;

            // A null or empty path is rejected before any type-library lookup.
            if (string.IsNullOrEmpty(sFilePath))
            {
                return false;
            }

            // check if file is TLI_registerable. Assumed to be only in following case.
            try
            {
                string extension = Path.GetExtension(sFilePath);

                if (string.IsNullOrEmpty(extension))
                {
                    // This throw is caught below and becomes false. It only shortens the path to
                    // the same result.
                    throw new Exception("Invalid file path");
                }

                extension = extension.ToLower();

                // Only .exe, .ocx and .dll are checked. Case does not matter because the extension
                // was lowered.
                if (!extension.Equals(".exe") && !extension.Equals(".ocx") && !extension.Equals(".dll"))
                {
                    return false;
                }

                TLI.TLIApplication tli = new TLI.TLIApplicationClass();

                typeLib = tli.TypeLibInfoFromFile(sFilePath);
                if (typeLib == null)
                {
                    // A secondary .tlb next to the binary is tried. This swaps the last three
                    // characters, so it relies on the three-letter extensions checked above.
                    secondaryPath = sFilePath.Substring(0, sFilePath.Length - 3) + "tlb";
                    typeLib = tli.TypeLibInfoFromFile(secondaryPath);
                }

                if (typeLib != null)
                {
                    coClasses = typeLib.CoClasses;
                    // A type library with no coclasses has nothing to register, so it counts as
                    // not registerable.
                    if (coClasses.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }


            }
            catch (Exception)
            {
                // A COM failure from TLI, such as a file with no type library, is treated as not
                // registerable.
                return false;
            }

        }

        #region GetFileChecksum
        /// <summary>
        /// This method calculates the checksum of a file.
        /// </summary>
        /// <param name="filePath">The file path of the file for which Checksum needs to be calculated.</param>
        /// <returns>the CheckSum the method calculates for the given file.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static string CalculateFileChecksum(string filePath)
        {
            System.IO.FileStream fs = null;
            try
            {
                Trace.WriteLine("In GetFileChecksum() File Path: \t" + filePath);
                //Create a filestream to open the file
                fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);

                // An empty file leaves the value at 0, which formats as "0".
                uint CRC = 0;
                //If the file stream is null return with a message
                if (fs == null)
                {
                    Trace.WriteLine("Cant open the file: " + filePath);
                }
                else
                {
                    // Else read the bytes 256 at a tiem
                    byte[] a = new byte[256];
                    long p = 0;
                    int n;

                    // Bytes are fed in file order. A short final read is handled because only n
                    // bytes are processed.
                    while ((n = fs.Read(a, 0, 256)) != 0)
                    {
                        for (p = 0; p < n; p++)
                        {
                            CRC = CalcCRC(CRC, a[p]);
                        }
                    }
                }
                fs.Close();

                //convert the CRC to a hexadecimal value and send back to the calller
                string strCRC = Convert.ToString(CRC, 16);
                // Only three-digit results are padded. A value of 0x2A gives "2A", not "002A", so
                // the output is not always four characters.
                if (strCRC.Length == 3)
                {
                    strCRC = strCRC.Insert(0, "0");
                }
                return strCRC.ToUpper();
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error in GetFileChecksum(): " + e.Message);
                if (fs != null)
                {
                    fs.Close();
                }
                return string.Empty;
            }

        }
        #region calcCRC
        /// <summary>
        /// A algorithm to  calculates the checksum
        /// </summary>
        /// <param name="CRC"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static uint CalcCRC(uint CRC, byte data)
        {
            try
            {
                byte a = data;
                // Only the low 16 bits are carried, so the result always fits in 0 to 0xFFFF.
                ushort w = (ushort)CRC;
                byte n;

                uint X16;
                unchecked
                {
                    for (n = 8; n != 0; n--)
                    {
                        X16 = 0;
                        // This is a reflected CRC-16 with polynomial 0xA001, taken LSB first. The
                        // byte's low bit is compared with the register's low bit on each of the 8
                        // passes.
                        if ((((w & 0x00FF) ^ a) & 0x0001) != 0)
                        {
                            X16 = 0xA001;
                        }

                        w >>= 1;
                        w ^= Convert.ToUInt16(X16);
                        a >>= 1;
                    }
                }
                CRC = w;

                return CRC;
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error in CalcCRC(): " + e.Message);
                return 0;
            }

        }
        #endregion								 					 // End GetFileChecksum()
        #endregion
        #endregion
    }
}
