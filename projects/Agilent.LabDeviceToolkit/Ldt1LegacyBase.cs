namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Base of the older-style plug-ins that need no instrument; like Ldt1LegacyInstrumentBase
    /// they bring their own user interface.
    /// </summary>
    public abstract class Ldt1LegacyBase : LdtBase
    {
        // User Interface Integration
        public abstract System.Windows.Forms.UserControl UserInterface();
    }
}
