/*
 * Closed or open valve state, with Unknown as the default, first member.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2.Data
{
    /// <summary>
    /// HQCERT969-429, HQCERT969-343.
    /// </summary>
    public enum ManualPurgeValveState
    {
        Unknown,
        Closed,
        Open
    }
}
