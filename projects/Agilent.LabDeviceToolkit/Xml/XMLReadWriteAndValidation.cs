/*
 * Reads XML into objects of a type the caller names, checks XML against an XSD schema, and writes
 * objects back out as XML. The file-path overloads of ReadAndValidateXML load each file into a
 * MemoryStream and hand it down. The stream overload then runs the whole document through
 * ValidateXMLInternal and deserializes only if no validation event fired. The stream-based methods
 * rewind their streams to position 0 first, so streams can be passed at any position. Most
 * failures are shown in a message box and turned into a null or false result instead of being
 * thrown.
 */
using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.Xml
{
    [Obsolete("Please use the same implementation in AgilentUtilities, this one will no longer be maintained")]
    public class XMLReadWriteAndValidation
    {
        /// <summary>
        /// Static, so it is shared by all instances; the callbacks set it to false, and the
        /// constructor and each validation reset it to true.
        /// </summary>
        private static bool mIsConfigFileValid = true;

        [Obsolete("Please use the same implementation in AgilentUtilities, this one will no longer be maintained")]
        public XMLReadWriteAndValidation()
        {
            mIsConfigFileValid = true;
        }
        public object ReadAndValidateXML(string XMLFileName, string XSDFileName, Type ClassType, bool generateException)
        {
            XmlDocument a_document = new XmlDocument();
            // The schema is parsed outside any try block, so a missing file or malformed XSD
            // throws straight to the caller.
            a_document.LoadXml(System.IO.File.ReadAllText(XSDFileName));
            MemoryStream sdtm = new MemoryStream();
            // Save leaves the stream positioned at its end; the stream overload rewinds it before
            // reading.
            a_document.Save(sdtm);
            
            return ReadAndValidateXML(XMLFileName, sdtm, ClassType, generateException);
        }

        public object ReadAndValidateXML(string XMLFileName, Stream XSDFileStream, Type ClassType, bool generateException)
        {

            XmlDocument a_document = new XmlDocument();
            // As with the schema, a missing or malformed XML file throws here to the caller rather
            // than showing a message box.
            a_document.LoadXml(System.IO.File.ReadAllText(XMLFileName));
            MemoryStream xmltm = new MemoryStream();
            a_document.Save(xmltm);

            return ReadAndValidateXML(xmltm, XSDFileStream, ClassType, generateException);
        
        }

        public object ReadAndValidateXML(Stream XMLStream, Stream XMLSchema, System.Type ClassType, bool generateException)
        {
            // Both streams are rewound because the overloads above pass streams left at their end
            // by XmlDocument.Save.
            XMLStream.Position = 0;
            XMLSchema.Position = 0;
            object rValue = null;

            using (XmlReader xmlReader = XmlReader.Create(XMLStream))
            {
                try
                {
                    XmlSerializer mySerializer = new XmlSerializer(ClassType);
                    System.Xml.XmlReader xmlReaderSchema = XmlReader.Create(XMLSchema);
                    

                    // Validation reads xmlReader through to the end, which consumes XMLStream.
                    if (ValidateXMLInternal(xmlReader, xmlReaderSchema, generateException) == true)
                    {
                        // The spent reader can't be reused, so the stream is rewound and
                        // deserialized directly; an invalid document leaves rValue null.
                        XMLStream.Position = 0;
                        rValue = mySerializer.Deserialize(XMLStream);
                        xmlReader.Close();
                        xmlReaderSchema.Close();
                    }
                    

                }
                catch (Exception ex)
                {
                    // Every exception lands here whatever generateException is, and the method
                    // then returns null.
                    MessageBox.Show(ex.InnerException != null ? ex.InnerException.Message : ex.Message, "Error during xml validation");

                }
            }
            return rValue;
        }

        public object ReadXML(System.Xml.XmlNodeReader reader, Type ClassType, bool generateException)
        {
            object output = null;
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(ClassType);
                // The reader is closed only when deserialization succeeds.
                output = mySerializer.Deserialize(reader);
                reader.Close();
            }
            catch 
            {
                // A bare throw rethrows the original exception with its stack; otherwise null is
                // returned.
                if (generateException) throw;

            }
            return output;
        }

        public object ReadXML(System.IO.Stream reader, Type ClassType, bool generateException)
        {
            object output = null;
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(ClassType);
                // This overload ignores generateException: every failure yields null, and the
                // stream is closed only on success.
                output = mySerializer.Deserialize(reader);
                reader.Close();
            }
            catch
            {

            }
            return output;
        }

        public void WriteXML(string fileName, Type ClassType, object saveContent)
        {
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(ClassType);
                // The writer is closed even if Serialize throws.
                using (StreamWriter myWriter = new StreamWriter(fileName))
                {
                    // StreamWriter creates or overwrites the file, so a failing Serialize can
                    // leave a partly written file.
                    mySerializer.Serialize(myWriter, saveContent);
                    myWriter.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.InnerException != null ? ex.InnerException.Message : ex.Message, "Error saving \"" +
                    fileName + "\"");
            }
        }

        public void WriteXML(string fileName, Type ClassType, object saveContent, string schemaFileName)
        {
            using (MemoryStream memoryStreamToSave = new MemoryStream())
            {
                try
                {
                    XmlSerializer mySerializer = new XmlSerializer(ClassType);

                    mySerializer.Serialize(memoryStreamToSave, saveContent);
                    // Serialize leaves the stream at its end; loading without rewinding would find
                    // no content and throw.
                    memoryStreamToSave.Position = 0;
                    XmlDocument doc = new XmlDocument();

                    doc.Load(memoryStreamToSave);
                    // Adds xsi:noNamespaceSchemaLocation to the root element so the saved file
                    // names its schema; schemaFileName is written exactly as given.
                    XmlAttribute newAttrib = doc.CreateAttribute("xsi", "noNamespaceSchemaLocation", "http://www.w3.org/2001/XMLSchema-instance");
                    newAttrib.Value = schemaFileName;
                    doc.DocumentElement.SetAttributeNode(newAttrib);
                    // The file is written only after serializing and adding the attribute succeed,
                    // so earlier failures leave any existing file untouched.
                    doc.Save(fileName);
                }
                catch (Exception ex)
                {
                    // As in the other message boxes, the error appears as the message and the file
                    // name appears as the caption.
                    MessageBox.Show(ex.InnerException != null ? ex.InnerException.Message : ex.Message, "Error saving \"" + fileName + "\"");
                
                }
            }
        }

        public bool ValidateXML(Stream XMLStream, Stream XMLSchema, bool generateException)
        {
            // Rewinding lets a stream that was just written be validated without the caller
            // resetting it.
            XMLStream.Position = 0;
            XMLSchema.Position = 0;
            
            using (XmlReader xmlReader = XmlReader.Create(XMLStream))
            {
                try
                {
                    System.Xml.XmlReader xmlReaderSchema = XmlReader.Create(XMLSchema);
                    return ValidateXMLInternal(xmlReader, xmlReaderSchema, generateException);
                }
                catch (Exception ex)
                {
                    // After the message box, the method falls through and returns false.
                    MessageBox.Show(ex.InnerException != null ? ex.InnerException.Message : ex.Message, "Error during xml validation");
                }
           }
            return false;

        }

        private bool ValidateXMLInternal(System.Xml.XmlReader xmlReader, System.Xml.XmlReader xmlReaderSchema, bool generateException)
        {
            // The static flag is shared by every instance and every thread, so the result of this
            // call is tracked in a local flag.
            mIsConfigFileValid = true;
            bool isValid = true;
            XmlReaderSettings validateSettings = new XmlReaderSettings();
            // Any event marks the result invalid, warnings included, because
            // ReportValidationWarnings is set below; a document whose only issue is a warning
            // still returns false.
            validateSettings.ValidationEventHandler += (s, a) => isValid = false;
            
            validateSettings.ValidationType = ValidationType.Schema;
            // A null target namespace makes the schema's own targetNamespace apply.
            validateSettings.Schemas.Add(null, xmlReaderSchema);

            validateSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
            validateSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
            validateSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessIdentityConstraints;
            validateSettings.ValidationFlags |= XmlSchemaValidationFlags.AllowXmlAttributes;

            // Once a handler is attached, schema errors arrive as events instead of being thrown
            // by Read.
            if (generateException == true)
            {
                validateSettings.ValidationEventHandler += ValidationCallBackException;
            }
            else
            {
                validateSettings.ValidationEventHandler += ValidationCallBackNoException;
            }

            System.Xml.XmlReader xmlValidatingReader = XmlReader.Create(xmlReader, validateSettings);
            // Reading every node to the end is what drives validation of the whole document.
            while (xmlValidatingReader.Read()) 
            { };

            xmlValidatingReader.Close();

            // Detaching after the read does not change isValid, which was already gathered.
            if (generateException == true)
            {
                validateSettings.ValidationEventHandler -= ValidationCallBackException;
            }
            else
            {
                validateSettings.ValidationEventHandler -= ValidationCallBackNoException;
            }

            return isValid;

        }

        private void ValidationCallBackException(object sender, ValidationEventArgs args)
        {
            // One box is shown per event, so a document with three errors shows three boxes in
            // turn.
            MessageBox.Show(string.Format(CultureInfo.InvariantCulture, "{0} Line number {1}", args.Message, 
                args.Exception.LineNumber), "Validation error");
            mIsConfigFileValid = false;
        }

        private void ValidationCallBackNoException(object sender, ValidationEventArgs args)
        {
            mIsConfigFileValid = false;
        }

    }
}
