using AdvancedDataGridView;
using System.Xml;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Class to manage the checked XmlNode and TreeGridNode
    /// </summary>
    public class CheckedNodeEntry
    {
        #region Enumeration

        /// <summary>
        /// Enumeration to classify the checked node to distinguish between breakpoint- and CursorNode
        /// </summary>
        public enum CheckedNodeType
        {
            /// <summary>
            /// Breakpoint and cursor entries share this class and differ only by this type.
            /// </summary>
            BreakPoint,
            Cursor
        }
        #endregion Enumeration

        private CheckedNodeType _CheckedNodeType;
        private XmlNode _XmlNode;
        private TreeGridNode _TreeGridNode;
        private int _TreeGridNodeRowIndex;
        private int _ScriptItemIndex;
        private int _StepIndex;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="nodeType"></param>
        /// <param name="xmlNode"></param>
        /// <param name="treeGridNode"></param>
        public CheckedNodeEntry( CheckedNodeType nodeType, XmlNode xmlNode, TreeGridNode treeGridNode)
        {
            // treeGridNode must not be null, since its RowIndex is read below.
            _TreeGridNode = treeGridNode;
            _XmlNode = xmlNode;
            _CheckedNodeType = nodeType;
            // The row index is copied once here, so it goes stale if the grid rows move; RowIndex
            // must then be set again by hand.
            _TreeGridNodeRowIndex = _TreeGridNode.RowIndex;
            // Step and script item indexes start at -1, meaning not yet resolved; the caller
            // assigns them after construction.
            _StepIndex = -1;
            _ScriptItemIndex = -1;
        }

        /// <summary>
        /// Get/set TreeGridNode
        /// </summary>
        public TreeGridNode TreeGridNode
        {
            get { return _TreeGridNode; }
            set { _TreeGridNode = value; }
        }

        /// <summary>
        /// Get/set the RowIndex of the TreeGridNode
        /// </summary>
        public int RowIndex
        {
            // Holds the copied index, not a live value read from TreeGridNode.
            get { return _TreeGridNodeRowIndex; }
            set { _TreeGridNodeRowIndex = value; }
        }

        /// <summary>
        /// Get/Set the XmlNode
        /// </summary>
        public XmlNode XmlNode
        {
            get { return _XmlNode; }
            set { _XmlNode = value; }
        }

        /// <summary>
        /// Get/Set the Node Type (see <see cref="CheckedNodeType"/> enumeration
        /// </summary>
        public CheckedNodeType NodeType
        {
            get { return _CheckedNodeType; }
            set { _CheckedNodeType = value; }
        }

        /// <summary>
        /// Get/Set the StepIndex. Index of the TestStep complex element 
        /// </summary>
        public int StepIndex
        {
            // -1 until set by the owner of this entry.
            get { return _StepIndex; }
            set { _StepIndex = value; }
        }

        /// <summary>
        /// Get/Set the ScriptItemIndex. Index of the TestStep + ScriptItem complex element 
        /// </summary>
        public int ScriptItemIndex
        {
            // -1 until set; counts across TestStep and ScriptItem elements, unlike StepIndex.
            get { return _ScriptItemIndex; }
            set { _ScriptItemIndex = value; }
        }
    }
}
