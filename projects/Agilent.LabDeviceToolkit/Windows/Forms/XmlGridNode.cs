using AdvancedDataGridView;
using Agilent.JALTERIX.Utilities.UI;
using System.Xml;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Class to manage the TreeGridNodes of a <see cref="XmlGridView"/> control
    /// </summary>
    public class XmlGridNode : TreeGridNode
    {
        /// <summary>
        /// These fields are never read; every property reads the grid cells instead.
        /// </summary>
        private XmlNode _XmlNode;
        private string _Name;
        private string _Value;
        private string _Description;


        /// <summary>
        /// Constructor
        /// </summary>
        public XmlGridNode()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="owner"></param>
        public XmlGridNode( XmlGridView owner) : base(owner.GridView)
        { }

        /// <summary>
        /// Gets the Description shown in the description cell
        /// </summary>
        public string Description
        {
            // Cell values are cast with "as", so a non-string value returns null rather than
            // throwing.
            get { return Cells[XmlGridView.IndexDescriptionCell].Value as string; }
        }

        /// <summary>
        /// Gets the Value shown in the value cell
        /// </summary>
        public string Value
        {
            get { return Cells[XmlGridView.IndexValueCell].Value as string; }
        }

        /// <summary>
        /// Gets a value indicating the Name of the TreeGridNode
        /// </summary>
        public string Name
        {
            get { return Cells[XmlGridView.IndexNameCell].Value as string; }
        }

        /// <summary>
        /// Gets a value indicating the Xml node reference associated with this TreeGridNode
        /// </summary>
        public XmlNode XmlNode
        {
            // The XmlNode is kept as a hidden cell value, so it follows the row when the grid
            // re-sorts or moves it.
            get { return Cells[XmlGridView.IndexXmlDocCell].Value as XmlNode; }
        }
    }
}
