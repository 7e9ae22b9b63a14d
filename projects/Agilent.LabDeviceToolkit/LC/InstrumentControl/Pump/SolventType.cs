/*
 * Solvent kinds: CO2 is zero, the others are negative, with USER_DEFINED at -1.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Pump
{
    internal enum SolventType
    {
        CO2 = 0,
        USER_DEFINED = -1,
        H2O = -2,
        ACN = -3,
        MeOH = -4,
        IPA = -5,
        PREMIX_95ACN_5H2O = -6,
        PREMIX_90ACN_10H20 = -7,
    }
}
