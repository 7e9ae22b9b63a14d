/*
 * xUnit tests for XmlGridView, which shows an XML document in a grid and describes its nodes from
 * an XSD. Schema and Document are a small method file and its schema, and the document names the
 * schema as a file beside it through xsi:noNamespaceSchemaLocation. Two tests load from files
 * written to a fresh temp folder, which is deleted in finally; the other passes in-memory
 * XmlDocuments. The file tests edit a value cell through the grid's own editor, save, and check
 * the saved file with XPath.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Agilent.JALTERIX.Utilities.UI;
using Xunit;

namespace InstrDiag.Tests.Controls
{
    [Collection(ControlsCollection.Name)]
    public class XmlGridViewTests
    {
        /// <summary>
        /// Temperature is a double with a documentation text, Mode is an enumeration, and Name is
        /// an attribute. The root element's complex type is inline and has no type name.
        /// </summary>
        private const string Schema = @"<?xml version=""1.0"" encoding=""utf-8""?>
<xs:schema xmlns:xs=""http://www.w3.org/2001/XMLSchema"">
  <xs:element name=""Method"">
    <xs:complexType>
      <xs:sequence>
        <xs:element name=""Temperature"" type=""xs:double"">
          <xs:annotation><xs:documentation>Column temperature</xs:documentation></xs:annotation>
        </xs:element>
        <xs:element name=""Mode"">
          <xs:simpleType>
            <xs:restriction base=""xs:string"">
              <xs:enumeration value=""Isocratic""/>
              <xs:enumeration value=""Gradient""/>
            </xs:restriction>
          </xs:simpleType>
        </xs:element>
      </xs:sequence>
      <xs:attribute name=""Name"" type=""xs:string""/>
    </xs:complexType>
  </xs:element>
</xs:schema>";

        /// <summary>
        /// Refers to method.xsd relative to its own location, so the schema must be written to the
        /// same folder.
        /// </summary>
        private const string Document = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Method xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xsi:noNamespaceSchemaLocation=""method.xsd"" Name=""Check"">
  <Temperature>40</Temperature>
  <Mode>Isocratic</Mode>
</Method>";

        [Fact]
        public void LoadsXmlAgainstItsSchema_EditsAValue_AndSavesIt()
        {
            // A unique folder per run keeps runs from sharing files.
            var dir = Path.Combine(Path.GetTempPath(), "xmlgrid-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "method.xsd"), Schema);
                File.WriteAllText(Path.Combine(dir, "method.xml"), Document);
                using (var form = new Form())
                {
                    var view = new XmlGridView { Dock = DockStyle.Fill };
                    form.Controls.Add(view);
                    form.Show();
                    // Setting XmlFilename loads the file; DoEvents lets pending UI work finish
                    // before the view is read.
                    view.XmlFilename = Path.Combine(dir, "method.xml");
                    Application.DoEvents();

                    // the schema named by the document is found beside it and describes the nodes
                    Assert.EndsWith("method.xsd", view.XsdFilename);
                    var temperature = view.GetNamedNode("Temperature", view.GetRootNode());
                    Assert.Equal("40", view.GetValue(temperature));
                    Assert.Equal("Column temperature", view.GetDesc(temperature));
                    // The attribute Name is found by the same named-node lookup as the child
                    // elements.
                    Assert.Equal("Check", view.GetValue(view.GetNamedNode("Name", view.GetRootNode())));

                    view.ExpandNode(temperature, false);
                    // The node itself must be the grid row at its RowIndex.
                    Assert.Equal(temperature, view.GridView.Rows[temperature.RowIndex]);
                    var grid = view.GridView;
                    grid.CurrentCell = temperature.Cells[XmlGridView.IndexValueCell];
                    // BeginEdit(true) starts editing with the text selected and creates the
                    // editing control. Its text is replaced, and EndEdit commits the change.
                    grid.BeginEdit(true);
                    Assert.NotNull(grid.EditingControl);
                    grid.EditingControl.Text = "45.5";
                    Assert.True(grid.EndEdit());
                    // A committed edit must mark the view as modified.
                    Assert.True(view.Modified);

                    view.SaveXml(Path.Combine(dir, "saved.xml"));
                }
                var saved = new XmlDocument();
                saved.Load(Path.Combine(dir, "saved.xml"));
                // The edited value must be saved, and Mode must stay as it was.
                Assert.Equal("45.5", saved.SelectSingleNode("/Method/Temperature").InnerText);
                Assert.Equal("Isocratic", saved.SelectSingleNode("/Method/Mode").InnerText);
            }
            finally
            {
                // Removes the folder and its files even when an assert fails.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ShowsADocument_WhoseSchemaRootHasAnInlineType()
        {
            var xml = new XmlDocument();
            xml.LoadXml(Document);
            var xsd = new XmlDocument();
            xsd.LoadXml(Schema);
            using (var form = new Form())
            {
                var view = new XmlGridView { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                // Takes the document and schema from memory, so no file lookup is involved.
                view.SetXmlDocument(xml, xsd, "Method");

                // the root has no named type to cut a sub-schema from, so the whole schema describes the nodes
                var temperature = view.GetNamedNode("Temperature", view.GetRootNode());
                Assert.Equal("Column temperature", view.GetDesc(temperature));
            }
        }

        [Fact]
        public void EditsAValue_InADocumentWithoutSchema()
        {
            var dir = Path.Combine(Path.GetTempPath(), "xmlgrid-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // No schema reference and no Mode element, so nothing describes the nodes.
                File.WriteAllText(Path.Combine(dir, "plain.xml"), @"<?xml version=""1.0"" encoding=""utf-8""?>
<Method Name=""Check"">
  <Temperature>40</Temperature>
</Method>");
                using (var form = new Form())
                {
                    var view = new XmlGridView { Dock = DockStyle.Fill };
                    form.Controls.Add(view);
                    form.Show();
                    view.XmlFilename = Path.Combine(dir, "plain.xml");
                    Application.DoEvents();

                    // without a schema the value cell is still edited as plain text
                    var temperature = view.GetNamedNode("Temperature", view.GetRootNode());
                    view.ExpandNode(temperature, false);
                    var grid = view.GridView;
                    grid.CurrentCell = temperature.Cells[XmlGridView.IndexValueCell];
                    grid.BeginEdit(true);
                    Assert.NotNull(grid.EditingControl);
                    grid.EditingControl.Text = "45.5";
                    Assert.True(grid.EndEdit());

                    // Saving must work without a schema; the saved file is read after the form is
                    // disposed.
                    view.SaveXml(Path.Combine(dir, "saved.xml"));
                }
                var saved = new XmlDocument();
                saved.Load(Path.Combine(dir, "saved.xml"));
                // The edited value must be in the saved file.
                Assert.Equal("45.5", saved.SelectSingleNode("/Method/Temperature").InnerText);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
