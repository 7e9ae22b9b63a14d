using Agilent.LabDeviceToolkit.Xml.FirmwareInfo;

namespace Agilent.InstrDiag.LcAddon.LcScreens.FWUpdateReport
{
    /// <summary>
    /// This class is a subclass of the LCFWVersion class that ships with the Toolkit dll. It introduces a constructor
    /// that copies the properties from some other item that conforms to the ILCFWVersion Interface. This class should
    /// replace the LCFWVersion class where ILCFWVersions are in use.
    /// </summary>
	internal class FWVersion : LCFWVersion
	{
		public FWVersion()
		{
		}
		/// <summary>
		/// Copies only these five properties; a null parent throws.
		/// </summary>
		public FWVersion(ILCFWVersion parent)
		{
			this.Letter = parent.Letter;
			this.Major = parent.Major;
			this.Minor = parent.Minor;
			this.Build = parent.Build;
			this.FirstSeen = parent.FirstSeen;
		}

		/// <summary>
		/// Gives e.g. "A.06.50 [001]" for Letter A, Major 6, Minor 50, Build 1 when
		/// HasThreeDigitBuildNumber() is true, otherwise "A.06.50 [0001]".
		/// </summary>
		public override string ToString()
		{
			return string.Format("{0}.{1:D2}.{2:D2} ", Letter, Major, Minor) +
				(HasThreeDigitBuildNumber() ? string.Format("[{0:D3}]", Build) : string.Format("[{0:D4}]", Build));
		}
	}
}
