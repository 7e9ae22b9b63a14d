using AdvancedDataGridView;
using System;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Event args to ask if TreeGridNode can be edited
    /// </summary>
    public class AllowEditingEventArgs : EventArgs
    {
        private TreeGridNode _EditingNode;
        private bool _AllowEditing;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editingNode"></param>
        public AllowEditingEventArgs(TreeGridNode editingNode)
        {
            _EditingNode = editingNode;
            // Editing is allowed unless a handler sets this to false; the last handler to write it
            // wins.
            _AllowEditing = true;
        }

        /// <summary>
        /// Get/Set if editing is allowed or not 
        /// </summary>
        public bool AllowEditing
        {
            get { return _AllowEditing; }
            set { _AllowEditing = value; }
        }

        /// <summary>
        /// Get/Set the TreeGridNode currently handled in editing mode
        /// </summary>
        public TreeGridNode EditingNode
        {
            // The node whose cell is about to be edited.
            get { return _EditingNode; }
            set { _EditingNode = value; }
        }
    }
}
