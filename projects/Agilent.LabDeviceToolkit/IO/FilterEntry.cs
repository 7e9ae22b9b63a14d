namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// One entry of a status report filter: a key ("*" for all), the module types it applies to
	/// ("*" for all) and whether matching items are reported (OPEN) or left out (CLOSED).
	/// </summary>
	internal class FilterEntry
	{
		public enum EntryStatus
		{
			OPEN,
			CLOSED,
		}

		public string mKey = "*";
		public string mModules = "*";
		public EntryStatus mStatus = EntryStatus.OPEN;
	}
}
