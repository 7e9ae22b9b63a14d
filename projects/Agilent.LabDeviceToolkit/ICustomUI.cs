using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Interface for providing a custom User Interface for a node in the module manager.  This custom user interface overwrites the display when the user clicks on the specified node.
    /// </summary>
    public interface ICustomUI
    {
        /// <summary>
        /// This method is called by the module manager while putting the module tree together.
        /// </summary>
        UserControl CustomUI
        {
            // The returned control replaces the node's normal display; return the same instance if
            // its state must persist between clicks.
            get;
        }
    }
}
