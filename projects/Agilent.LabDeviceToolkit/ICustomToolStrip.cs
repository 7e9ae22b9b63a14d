using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Interface for providing a custom tool strip for a module
    /// </summary>
    public interface ICustomToolStrip
    {
        /// <summary>
        /// This method is called by the module manager while putting the module tree together.
        /// </summary>
        ToolStrip CustomToolStrip
        {
            // May be null where a module offers no tool strip of its own.
            get;
        }
    }
}
