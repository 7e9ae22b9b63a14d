using AdvancedDataGridView;
using System;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Event args to ask if TreeGridNode to be Marked
    /// </summary>
    public class AllowMarkingEventArgs : EventArgs
    {
        private bool _AllowMarking;
        private bool _Adding;
        private TreeGridNode _MarkedNode;
        private int _StepIndex;
        private int _ScriptItemIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="markedNode"></param>
        /// <param name="add"></param>
        public AllowMarkingEventArgs(TreeGridNode markedNode, bool add)
        {
            _MarkedNode = markedNode;
            // Marking is allowed unless a handler sets this to false.
            _AllowMarking = true;
            _Adding = add;
            // Both indexes start at -1, meaning unknown, until a handler fills them in.
            _StepIndex = -1;
            _ScriptItemIndex = -1;
        }

        /// <summary>
        /// Get/Set the the TreeGridNode to allow a cursor
        /// </summary>
        public TreeGridNode MarkedNode
        {
            get { return _MarkedNode; }
            set { _MarkedNode = value; }
        }

        /// <summary>
        /// Get/Set if marking is allowed or not 
        /// </summary>
        public bool AllowMarking
        {
            get { return _AllowMarking; }
            set { _AllowMarking = value; }
        }

        public bool Adding
        {
            // True when a mark is being added, false when it is being removed.
            get { return _Adding; }
            set { _Adding = value; }
        }

        public int ScriptItemIndex
        {
            get { return _ScriptItemIndex; }
            set { _ScriptItemIndex = value; }
        }

        public int StepIndex
        {
            get { return _StepIndex; }
            set { _StepIndex = value; }
        }

    }
}
