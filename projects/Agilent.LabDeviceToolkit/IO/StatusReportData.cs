using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// The status report of an instrument, as <see cref="LCStatusXML"/> fills it: one entry a
	/// module with its state, configuration, errors, counters, setpoints, time table and system
	/// variables. All texts are ready for display.
	/// </summary>
	[Serializable]
	public class StatusReportData
	{
		public string Version { get; set; }
		public string DateTime { get; set; }
		public SRModule[] SRModules { get; set; }
		public SRSenderInfo SRSenderInfo { get; set; }
	}

	/// <summary>
	/// Who sent the report; the driver adds an empty one, the program fills it in its own report.
	/// </summary>
	[Serializable]
	public class SRSenderInfo
	{
	}

	[Serializable]
	public class SRModule
	{
		public string ModuleType { get; set; }
		public string ModuleFakedType { get; set; }
		public string SerialNo { get; set; }
		public string UniqueId { get; set; }
		public string ClassName { get; set; }
		public string LongName { get; set; }
		public string LabelName { get; set; }
		public string FirmwareVersion { get; set; }
		public string Status { get; set; }
		public string Configuration { get; set; }
		public SRModuleError[] Errors { get; set; }
		public SRModuleCounter[] Counters { get; set; }
		public SRModuleSetPoint[] SetPoints { get; set; }
		public SRModuleTimeTable TimeTable { get; set; }
		public SRModuleSysVar[] SysVars { get; set; }
	}

	[Serializable]
	public class SRModuleError
	{
		public string DateTime { get; set; }
		public string Code { get; set; }
		public string Parameter { get; set; }
		public string Description { get; set; }
	}

	/// <summary>
	/// Key is the counter's name, Value its raw value, Setting the value in its display unit.
	/// </summary>
	[Serializable]
	public class SRModuleCounter
	{
		public string Key { get; set; }
		public string Value { get; set; }
		public string Description { get; set; }
		public string Setting { get; set; }
		public string LastResetDate { get; set; }
	}

	/// <summary>
	/// Key is the setpoint's name, Value its raw value, Setting the value as text with its unit.
	/// </summary>
	[Serializable]
	public class SRModuleSetPoint
	{
		public string Key { get; set; }
		public string Value { get; set; }
		public string Description { get; set; }
		public string Setting { get; set; }
	}

	[Serializable]
	public class SRModuleSysVar
	{
		public string Key { get; set; }
		public string Value { get; set; }
		public string Description { get; set; }
		public string Setting { get; set; }
	}

	/// <summary>
	/// A module's time table: the columns (the first is the time) and one row a time, each row
	/// with one cell a column.
	/// </summary>
	[Serializable]
	public class SRModuleTimeTable
	{
		public SRModuleTimeTableColumnName[] ColumnNames { get; set; }
		public SRModuleTimeTableRow[] Rows { get; set; }
	}

	[Serializable]
	public class SRModuleTimeTableColumnName
	{
		public string Key { get; set; }
		public string Description { get; set; }
	}

	[Serializable]
	public class SRModuleTimeTableRow
	{
		public SRModuleTimeTableRowCell[] Cells { get; set; }
	}

	[Serializable]
	public class SRModuleTimeTableRowCell
	{
		public string Value { get; set; }
		public string Setting { get; set; }
	}
}
