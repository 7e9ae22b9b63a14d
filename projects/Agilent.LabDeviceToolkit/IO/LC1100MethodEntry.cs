using System.Globalization;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// One line of a module's method as the LI channel lists it: "KEY value" in the HOME and SYS
	/// lists, "TT:KEY time,value" in the time table. Description and Setting are filled from the
	/// lookup.
	/// </summary>
	public class LC1100MethodEntry
	{
		public enum MethodEntryType
		{
			Unknown,
			HOME,
			SYS,
			TT,
		}

		public LC1100MethodEntry(MethodEntryType type, string line)
		{
			Type = type;
			Description = "";
			Setting = "";
			if (type == MethodEntryType.TT)
			{
				string entry = line.Substring(line.IndexOf(':') + 1);
				int space = entry.IndexOf(' ');
				Key = space < 0 ? entry : entry.Substring(0, space);
				string values = space < 0 ? "" : entry.Substring(space + 1);
				int comma = values.IndexOf(',');
				double time;
				double.TryParse(comma < 0 ? values : values.Substring(0, comma), NumberStyles.Float, CultureInfo.InvariantCulture, out time);
				Time = time;
				Value = comma < 0 ? "" : values.Substring(comma + 1).Trim();
			}
			else
			{
				int space = line.IndexOf(' ');
				Key = space < 0 ? line : line.Substring(0, space);
				Value = space < 0 ? "" : line.Substring(space + 1).Trim();
			}
		}

		public MethodEntryType Type { get; private set; }

		public string Key { get; private set; }

		/// <summary>Minutes from the start of the run; 0 outside the time table.</summary>
		public double Time { get; private set; }

		public string Value { get; private set; }

		public string Description { get; set; }

		public string Setting { get; set; }
	}
}
