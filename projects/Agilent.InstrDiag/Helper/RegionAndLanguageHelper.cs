/*
 * Wraps the Windows GetUserGeoID call so callers get the nation-level geographic ID, and turns any
 * exception from the native call into a logged error and the -1 constant instead.
 */
using System;
using System.Runtime.InteropServices;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Helper
{
    public static class RegionAndLanguageHelper
    {
        public const int GEOID_NOT_AVAILABLE = -1;

        private enum GeoClass
        {
            Nation = 16, //GEOCLASS_NATION
            Region = 14  //GEOCLASS_REGION
        }

        /// <summary>
        /// This private extern shares its name with the public wrapper; the GeoClass parameter
        /// tells the two overloads apart.
        /// </summary>
        [DllImportAttribute("kernel32.dll", CallingConvention = CallingConvention.StdCall,
            EntryPoint = "GetUserGeoID", ExactSpelling = true, SetLastError = true)]
        private static extern int GetUserGeoID(GeoClass geoClass);

        /// <summary>
        /// Returns the user's geographical location ID (corresponds to the Region setting in control panel)
        /// </summary>
        public static int GetUserGeoID()
        {
            try
            {
                return GetUserGeoID(GeoClass.Nation);
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.General, LogLevel.Error, "Failed to call GetUserGeoID in Windows API", ex);
                // Reached only when the native call throws.
                return (GEOID_NOT_AVAILABLE);
            }
        }
    }
}
