/*
 * Creates LC1100Module instances from a module type string, using a fixed default serial when none
 * is given. The fully configured path passes an option string to the constructor. That string is
 * "SSV,SWPT", plus DUAL_NEEDLE for certain types. The path then initializes the module family and
 * queries lookup descriptions. The culture path starts from the plain two-argument module and does
 * the same two steps, in the same order, with a driver built for that culture.
 */
using Agilent.LabDeviceToolkit.Common;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;
namespace Agilent.LabDeviceToolkit.IO
{
	public static class IxteVexModuleFactory
	{
		public static LC1100Module CreateFullyConfiguredModule(string type)
		{
			return CreateFullyConfiguredModule(type, "DE00000000", "");
		}

        public static LC1100Module CreateFullyConfiguredModule(string strType, string strSerial, string family = "")
        {
            StringBuilder unparsedOptions = new StringBuilder("SSV,SWPT");
            // The pattern matches anywhere in the type string, so a type containing 4767 yields
            // "SSV,SWPT,DUAL_NEEDLE", while other types keep "SSV,SWPT".
            if (new System.Text.RegularExpressions.Regex(@"7167|5668|4767").IsMatch(strType))
            {
                unparsedOptions.Append(",DUAL_NEEDLE");
            }
            LC1100Module ixteVexModuleDriver = new LC1100Module(strType, strSerial, "", "", unparsedOptions.ToString(), false, strType, "");
            ixteVexModuleDriver.InitModuleFamily(family);

            // Null is passed here, while the culture overload passes a IxteVexDevDrv instance.
            ixteVexModuleDriver.QueryLookupDescriptions(null);
            return ixteVexModuleDriver;
        }
        public static LC1100Module CreateModule(string type)
		{
			return CreateModule(type, "DE00000000");
		}

        public static LC1100Module CreateModule(string strType, string strSerial)
        {
            LC1100Module ixteVexModuleDriver = new LC1100Module(strType, strSerial);
            return ixteVexModuleDriver;
        }

        public static LC1100Module CreateModule(CultureInfo culture, string strType, string strSerial, string family)
        {
            // This overload uses the two-argument constructor, so no option string reaches the
            // module, unlike the fully configured path.
            LC1100Module lcMobduleDrv = CreateModule(strType, strSerial);
            lcMobduleDrv.InitModuleFamily(family);

            lcMobduleDrv.QueryLookupDescriptions(new IxteVexDevDrv(culture));
            return lcMobduleDrv;
        }
	}
}
