using Xunit;

namespace InstrDiag.Tests.Controls
{
    /// <summary>
    /// The window tests of the controls run one after the other: WinForms under Mono takes no
    /// windows from several test threads at once.
    /// </summary>
    [CollectionDefinition(Name)]
    public class ControlsCollection
    {
        public const string Name = "Controls windows";
    }
}
