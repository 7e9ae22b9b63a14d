/*
 * Fills an EMFValue with fixed sample device, title, value, limit and percent data so a designer
 * has something to show; the device's EMF list starts empty.
 */
using System.Collections.Generic;

namespace Agilent.InstrDiag.LcAddon.LcScreens.EMF
{
	public class EMFDetailsDesignTimeData : EMFValue
	{
		public EMFDetailsDesignTimeData()
		{
			Device = new EMFDevice { Type = "G1312B", Name = "Binary Rapid Resolution Pump", Serial = "MY87654321", Firmware = "A.06.50 [001]", EMFs = new List<EMFValue>() };
			Title = "This is a EMF Value";
			Value = "1337 Unicorns";
			Limit = "9001 Unicorns";
			Percent = 20.2;
		}
	}
}
