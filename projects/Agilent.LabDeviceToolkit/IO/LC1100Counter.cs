using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// An early maintenance feedback (EMF) counter of a module: its ID and what the lookup table
	/// says about it (names, scaling, unit, product level, reset and tag command).
	/// </summary>
	public class LC1100Counter
	{
		public LC1100Counter(string strCounterID)
		{
			ID = strCounterID;
			Name = "";
			NameLocalized = "";
			Description = "";
			DescriptionLocalized = "";
			ScaledUnit = "";
			ScaledUnitLocalized = "";
			ScaledFormat = "";
			TagCommand = "";
			ScalingNumerator = 1.0;
			ScalingDenominator = 1.0;
		}

		public string ID { get; private set; }
		public string Name { get; private set; }
		public string NameLocalized { get; private set; }
		public string Description { get; private set; }
		public string DescriptionLocalized { get; private set; }
		public string ScaledUnit { get; private set; }
		public string ScaledUnitLocalized { get; private set; }
		public string ScaledFormat { get; private set; }
		/// <summary>The scaled value is raw * ScalingNumerator / ScalingDenominator.</summary>
		public double ScalingNumerator { get; private set; }
		public double ScalingDenominator { get; private set; }
		public int ProductLevel { get; private set; }
		public bool AllowValueReset { get; private set; }
		/// <summary>The command that reads the counter's tag (last reset); empty if it has none.</summary>
		public string TagCommand { get; private set; }

		/// <summary>
		/// Fills the texts and settings from the driver's lookup for the module's type. A scaling
		/// "n/d" gives numerator n and denominator d, a plain number is the numerator.
		/// </summary>
		internal void QueryLookupDescriptions(IxteVexDevDrv devDrv, LC1100Module module)
		{
			string type = module.ModuleType;
			string options = module.ModuleOptions;
			Name = devDrv.LookupDescription(IxteVexDevDrv.LookupTypes.Counters, ID, type, options);
			NameLocalized = devDrv.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.Counters, ID, type, options);
			Description = devDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterInfos, ID, type, options);
			DescriptionLocalized = devDrv.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.CounterInfos, ID, type, options);
			ScaledUnit = devDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterScaledUnits, ID, type, options);
			ScaledUnitLocalized = devDrv.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.CounterScaledUnits, ID, type, options);
			if (ScaledUnit.Length == 0)
			{
				ScaledUnit = devDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterUnits, ID, type, options);
				ScaledUnitLocalized = devDrv.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.CounterUnits, ID, type, options);
			}
			ScaledFormat = devDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterScaledFormat, ID, type, options);
			TagCommand = devDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterTagCommand, ID, type, options);

			string scaling = devDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterScalings, ID, type, options);
			string[] parts = scaling.Split('/');
			double value;
			if (double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				ScalingNumerator = value;
			if (parts.Length > 1 && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value) && value != 0)
				ScalingDenominator = value;

			int level;
			if (int.TryParse(devDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterProductLevel, ID, type, options), out level))
				ProductLevel = level;
			bool allow;
			if (bool.TryParse(devDrv.LookupDescription(IxteVexDevDrv.LookupTypes.CounterAllowValueReset, ID, type, options), out allow))
				AllowValueReset = allow;
		}
	}
}
