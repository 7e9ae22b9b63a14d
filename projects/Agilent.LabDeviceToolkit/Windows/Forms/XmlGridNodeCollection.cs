using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Class managing the tree of <see cref="XmlGridView"/>
    /// </summary>
    public class XmlGridNodeCollection
    {
        /// <summary>
        /// Stays null until Nodes is assigned; the constructor does not create the list.
        /// </summary>
        private List<XmlGridNode> _Nodes;

        /// <summary>
        /// Gets/Sets a collection of XmlGridNode
        /// </summary>
        public List<XmlGridNode> Nodes
        {
            get { return _Nodes; }
            set { _Nodes = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        public XmlGridNodeCollection(XmlGridNode owner)
        {
        }
    }
}
