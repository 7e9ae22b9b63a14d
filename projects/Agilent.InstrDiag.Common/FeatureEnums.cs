/*
 * Bit-flag enums for addon features and addon modes, meant to be combined with bitwise OR.
 */
using System;

namespace Agilent.InstrDiag.Common
{

	[Flags]
	public enum AddonFeatures
	{
		None = 0,
        Diagnostic = 1,
		EMF = 2,
		FastConnect = 4,
	}

    [Flags]
    public enum AddonMode
    {
        Online = 0x01,
        Review = 0x02,
    }


}
