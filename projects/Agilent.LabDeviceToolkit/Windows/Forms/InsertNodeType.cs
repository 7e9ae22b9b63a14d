using System.Xml;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Class to wrap a Xml node to be inserted
    /// </summary>
    internal class InsertNodeType
    {
        /// <summary>
        /// Enumeration for the insert mode (sibling, child) node have to be inserted
        /// </summary>
        public enum InsertType
        {
            /// <summary>
            /// Child inserts below the reference node; Sibling inserts next to it.
            /// </summary>
            Child,
            Sibling,
            ChoiceChild
        }

        private XmlNode _XsdNode;
        private XmlNode _InsertReferenceNode;
        private InsertType _InsertType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xsdNode"></param>
        /// <param name="refNode"></param>
        /// <param name="insertType"></param>
        public InsertNodeType( XmlNode xsdNode, XmlNode refNode, InsertType insertType)
        {
            // No argument is checked; any of them may be stored as null.
            _XsdNode = xsdNode;
            _InsertReferenceNode = refNode;
            _InsertType = insertType;
        }

        /// <summary>
        /// Get/Set the insert mode (sibling, child)
        /// </summary>
        public InsertType InsertMode
        {
            get { return _InsertType; }
            set { _InsertType = value; }
        }

        /// <summary>
        /// Get/Set the reference node
        /// </summary>
        public XmlNode InsertReferenceNode
        {
            // The node the insert position is taken from, together with InsertMode.
            get { return _InsertReferenceNode; }
            set { _InsertReferenceNode = value; }
        }

        /// <summary>
        /// The _XsdNode to be inserted into the xml DOM
        /// </summary>
        public XmlNode XsdNode
        {
            // A schema node that describes what to insert, not a node of the target document.
            get { return _XsdNode; }
            set { _XsdNode = value; }
        }
    }
}
