namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// An add-on type that supplies information to the program's screens, such as the system
    /// overview's context-menu entries; the plug-in controller marks a DLL that holds one as an
    /// information provider.
    /// </summary>
    public interface IInfoProvider
    {
    }
}
