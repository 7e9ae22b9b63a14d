/*
 * Reflects over LC_EnhancedProcedure and the types it reaches to export their XML schema, then
 * writes it as indented text without an XML declaration. The text is built on the first read and
 * cached in a static field for later reads.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    /// <summary>
    /// The schema of enhanced procedures (LC_EnhancedProcedure), written from the classes that
    /// read them, so it always describes what deserializes.
    /// </summary>
    public static class EpcResourceFiles
    {
        private static string _XmlSchema;

        public static string XmlSchema
        {
            get
            {
                if (_XmlSchema == null)
                {
                    XmlSchemas schemas = new XmlSchemas();
                    XmlSchemaExporter exporter = new XmlSchemaExporter(schemas);
                    // The importer also pulls in types named by XmlInclude, so derived classes
                    // such as Limit appear in the schema.
                    exporter.ExportTypeMapping(new XmlReflectionImporter().ImportTypeMapping(typeof(LC_EnhancedProcedure)));
                    StringBuilder text = new StringBuilder();
                    using (XmlWriter writer = XmlWriter.Create(new StringWriter(text), new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
                        foreach (XmlSchema schema in schemas)
                            schema.Write(writer);
                    // When the export yields several schemas, their texts are joined back to back
                    // with no separator.
                    _XmlSchema = text.ToString();
                }
                return _XmlSchema;
            }
        }
    }
}
