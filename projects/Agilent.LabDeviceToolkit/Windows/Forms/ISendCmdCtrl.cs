/*
 * Gives read-only access to a command's instruction, setpoints and title.
 */
namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public interface ISendCmdCtrl
    {
        string Instruction { get; }
        string SetPoints { get; }
        string Title { get; }
    }
}
