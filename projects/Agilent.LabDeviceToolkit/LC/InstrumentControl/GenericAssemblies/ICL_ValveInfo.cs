/*
 * Carries valve data as plain settable properties, filled by whoever builds it, with a derived
 * IsEmulating flag and a one-line text summary.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies
{
    /// <summary>
    /// Liefert Daten über die aktuell dranhängende Valve
    /// </summary>
    public class ICL_ValveInfo
    {
        public string ProductNumber { get; set; }
        public string RealProductNumber { get; set; }
        public string SerialNumber { get; set; }
        public int MaxPressure { get; set; }
        public int MaxSwitches { get; set; }
        public int NumberOfPorts { get; set; }
        public int NumberOfPositions { get; set; }
        public int PositionDeltaAngle { get; set; }
        public int IndexAngle { get; set; }
        /// <summary>
        /// Declared as a double, so a builder can use NaN for an unknown value, as the generic
        /// valve drive does.
        /// </summary>
        public double MaxTemperature { get; set; }
        public int[] MappingInfo { get; set; }
        /// <summary>
        /// True when RealProductNumber differs from ProductNumber; RealProductNumber must be
        /// non-null because Equals is called on it, while a null ProductNumber just gives true.
        /// </summary>
        public bool IsEmulating
        {
            get
            {
                return !this.RealProductNumber.Equals(this.ProductNumber);
            }
        }

        public override string ToString()
        {
            return $"ProductNumber: {this.ProductNumber} RealProductNumber: {this.RealProductNumber} SerialNumber: {this.SerialNumber} MaxPressure: {this.MaxPressure} MaxSwitches: {this.MaxSwitches} NumberOfPorts: {this.NumberOfPorts} NumberOfPositions: {this.NumberOfPositions} " +
                   $"PositionDeltaAngle: {this.PositionDeltaAngle} MaxTemperature: {this.MaxTemperature} MappingInfo: NoINFO IsEmulating: {this.IsEmulating}";
        }

    }

}
