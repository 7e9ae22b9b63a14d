/*
 * Declares the settings synchronization options: how data is combined, when synchronization runs
 * automatically, and in which direction it flows.
 */
namespace Agilent.InstrDiag.Ctrl
{
    using Agilent.InstrDiag.Controller.DataSharing;
    using System;

    public enum DataSynchronizationModeType
    {
        Merge,
        Replace,
        Ask
    }

    /// <summary>
    /// XML serialization writes these members by name, so renaming one changes stored values.
    /// </summary>
    [Serializable, System.CodeDom.Compiler.GeneratedCode("TallalorCodeGen", "1.0.2788.25655"), System.Xml.Serialization.XmlType(AnonymousType=true)]
    public enum SettingsSynchronizationDoAutomaticallyWhen
    {
        Never,
        AtStartup,
        AtShutdown,
        AtStartupAndShutdown
    }

    public enum SynchronizationMode
    {
        LocalToShare,
        ShareToLocal,
        All
    }
}
