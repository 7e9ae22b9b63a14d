namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Base of the test plug-ins that work on a connected instrument (the instrument tests of the
    /// LC framework and the older Ldt1 instrument plug-ins). The instruments are reached through
    /// LdtBase.InstrumentMgr; such a test checks them in its CheckResources.
    /// </summary>
    public abstract class LdtInstrumentBase : LdtBase
    {
    }
}
