using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;

namespace Agilent.IQ.MELDANOHelper
{

	/// <summary>
	/// This class deals with the MELDANO's INI file. 
	/// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased")]
    static public class INI
	{
		#region INI File Access

        /// <summary>
        /// This function allows you to  specify a filename and a 
        /// section name within the file and reads the value of keyname within that section.				
        /// </summary>
        /// <param name="lpAppName">The applicatin name of the section where the value is located. </param>
        /// <param name="lpKeyName">The key name whose associated value is to be retrieved.</param>
        /// <param name="lpDefault">The value returned if the key is not found.</param>
        /// <param name="lpReturnedString">Buffer that receives the value.</param>
        /// <param name="nSize">Size of the buffer.</param>
        /// <param name="lpFileName">name of the settings file.</param>
        /// <returns></returns>
		[DllImport( "kernel32.dll" , CharSet = CharSet.Unicode)]
        [SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass")]
		static extern uint GetPrivateProfileString( string lpAppName, string lpKeyName, string lpDefault,
													StringBuilder lpReturnedString, uint nSize, 
													string lpFileName);
		#endregion

        /// <summary>
        /// parts the INI file and gets the values
        /// </summary>
        /// <param name="sectionName">section name</param>
        /// <param name="name">kayname in the seciton</param>
        /// <param name="iniFilePath">abosulte path to ini file</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1705:LongAcronymsShouldBePascalCased", MessageId = "Member")]
        [SuppressMessage("Microsoft.Usage", "CA2200:RethrowToPreserveStackDetails")]
        static public string ReadINISection(string sectionName, string name, string iniFilePath)
        {
            // Any exception is rethrown with its stack trace reset, so callers see this method as
            // the origin.
            try
            {
                // The builder holds 512 characters, and all of them are offered to the API below, so
                // longer values come back cut short.
                StringBuilder temp = new StringBuilder(512);

                // A missing key, section or file yields the literal "NotInstalled" rather than an
                // empty string, and callers compare against that text. The return count is
                // ignored.
                GetPrivateProfileString(sectionName, name, "NotInstalled",
                                            temp, 512u, iniFilePath);

                return temp.ToString();
            }
            catch (Exception e)
            {
                throw e;
            }
        }
	}
}
