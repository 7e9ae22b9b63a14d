namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// Consumer can specify the user profile selection by definig PrepareDialogConfig.WorkingPressure.UserCanSelectPressureProfile in PrepareDialogButton
    /// and adding a list of PressureProfileStructs holding different name with profiles.
    /// </summary>
    public class PressureProfile
    {
        /// <summary>
        /// The profile name displayed in the dialog.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The profile max pressure.
        /// </summary>
        public double MaxPressure { get; private set; }

        /// <summary>
        /// Creates a PressureProfile to be displayed
        /// </summary>
        /// <param name="name">The profile name (will be displayed in dialog).</param>
        /// <param name="maxPressure">The maximum pressure in bar.</param>
        public PressureProfile(string name, double maxPressure)
        {
            // Private setters leave the name and pressure fixed once constructed.
            Name = name;
            MaxPressure = maxPressure;
        }

        /// <summary>
        /// Returns the display name to the dialog.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returning Name makes list and combo boxes that show the profile display its name.
            return Name;
        }
    }
}
