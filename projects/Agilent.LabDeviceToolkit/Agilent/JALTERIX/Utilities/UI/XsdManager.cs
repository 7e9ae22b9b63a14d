/*
 * Loads an XML Schema, merges into it the files its xs:include elements name, can cut it down to
 * the types one root element uses, and then answers questions about nodes of an instance document
 * by finding their declarations in that schema. FindCorrespondingXsdNode maps an instance element
 * or attribute to its schema node: it walks the instance ancestor chain from the top, matches the
 * first name anywhere in the schema, and matches each later name with FindChildElementByTypeName,
 * which resolves refs, named types and extension bases. Its result feeds the documentation,
 * restriction, date and choice queries, mostly through AnalyzeXsdNode, which splits a declaration
 * into child elements, attributes, facets and annotation. The constructors merge includes before
 * any lookup, since every XPath runs against the merged document. Lookups are memoized in two
 * dictionaries, misses included as null, and nothing in the class clears them.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Schema;
using System.IO;

namespace Agilent.JALTERIX.Utilities.UI
{
    /// <summary>
    /// Wraps one schema document plus two lookup caches. Node-kind tests compare the literal
    /// qualified name, such as "xs:element", while XPath queries resolve the prefix through the
    /// namespace manager. The name tests therefore only match schemas whose own prefix for the XML
    /// Schema namespace is xs.
    /// </summary>
    public class XsdManager
    {
        #region private fields
        /// <summary>
        /// The schema every lookup reads. After construction it is never null: a null argument
        /// becomes an empty document, and a requested sub-schema replaces the merged one.
        /// </summary>
        private XmlDocument _xsdDocument = null;
        /// <summary>
        /// Binds the prefix xs to the XML Schema namespace so the XPath strings in this class
        /// resolve; each constructor registers it before anything else runs.
        /// </summary>
        private XmlNamespaceManager _xmlSchemaNamespaceManager;
        #endregion

        #region properties
        /// <summary>
        /// Exposed so callers can run their own xs-prefixed XPath queries against XsdDocument.
        /// </summary>
        public XmlNamespaceManager XmlSchemaNamespaceManager
        {
            get { return _xmlSchemaNamespaceManager; }
        }
        #endregion

        #region Performance caching
        Dictionary<string, XmlNode> _cachedXPathItems = new Dictionary<string, XmlNode>();
        /// <summary>
        /// Keyed first by the context node a relative XPath ran from, then by that XPath string.
        /// Entries are added the first time a node is queried, and null results are kept too.
        /// </summary>
        Dictionary<XmlNode, Dictionary<string, XmlNode>> _cachedXPathSubItems = new Dictionary<XmlNode, Dictionary<string, XmlNode>>();
        #endregion

        /// <summary>
        /// Constructs a new object of type Agilent.JALTERIX.Utilities.XsdManager and attaches to a specific schema Xml Node
        /// </summary>
        /// <param name="xsdDocument">An xsd valid schema</param>
        /// <param name="schemaRootNode">The specific schema node in the xsd to use as a sub schema</param>
        public XsdManager(XmlDocument xmlDocument, XmlDocument xsdDocument, string schemaRootNode)
        {
            // With an instance document, the manager shares that document's NameTable; otherwise a
            // fresh table is used. Either way the xs prefix is registered.
            if (xmlDocument != null)
            {
                _xmlSchemaNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                _xmlSchemaNamespaceManager.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
            }
            else
            {
                _xmlSchemaNamespaceManager = new XmlNamespaceManager(new NameTable());
                _xmlSchemaNamespaceManager.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
            }
            _xsdDocument = xsdDocument;
            // A missing schema becomes an empty document, so later SelectSingleNode calls find
            // nothing and return null instead of failing on a null reference.
            if (_xsdDocument == null)
            {
                _xsdDocument = new XmlDocument();
            }
            else
            {
                // Includes must be merged before CreateSubSchema runs, or types defined in
                // included files could not be found for the sub-schema.
                this.ReplaceIncludeTags();
            }
            // A null or empty root name keeps the whole merged schema.
            if (!string.IsNullOrEmpty(schemaRootNode))
            {
                // CreateSubSchema hands back the current document unchanged when the root has no
                // named type, so this assignment is then a no-op.
                XmlDocument subXsd = CreateSubSchema(schemaRootNode);
                _xsdDocument = subXsd;
            }
        }

        /// <summary>
        /// Constructs a new object of type Agilent.JALTERIX.Utilities.XsdManager and attaches to a specific schema Xml Node
        /// </summary>
        /// <param name="xsdDocument">An xsd valid schema</param>
        public XsdManager(XmlDocument xmlDocument, XmlDocument xsdDocument)
        {
            // Same setup as the three-argument constructor, without cutting a sub-schema.
            if (xmlDocument != null)
            {
                _xmlSchemaNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                _xmlSchemaNamespaceManager.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
            }
            else
            {
                _xmlSchemaNamespaceManager = new XmlNamespaceManager(new NameTable());
                _xmlSchemaNamespaceManager.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
            }
            // A null schema again becomes an empty document. A real one gets its includes merged
            // so lookups see a single schema.
            _xsdDocument = xsdDocument;
            if (_xsdDocument == null)
            {
                _xsdDocument = new XmlDocument();
            }
            else
            {
                this.ReplaceIncludeTags();
            }
        }

        /// <summary>
        /// Gets the xsd document managed by this XsdManager object
        /// </summary>
        public XmlDocument XsdDocument
        {
            // Returns the merged schema, or the sub-schema when a root name was given at
            // construction.
            get
            {
                return _xsdDocument;
            }
        }
        #region public methods

        /// <summary>
        /// Builds a standalone schema holding only the given root element and the types reachable
        /// from it. Types are collected under a temporary wrapper element, and only its inner XML
        /// is kept. The result is then wrapped in a fresh xs:schema tag with a new root declaration
        /// and parsed again. A root that is missing, or has a built-in or inline type, has no named
        /// type to cut out, so the whole schema is returned.
        /// </summary>
        private XmlDocument CreateSubSchema(string newRootNode)
        {
            XmlDocument newXsd = new XmlDocument();
            // The wrapper becomes the document element, so AddSchemaNodes can append copied types
            // through doc.DocumentElement.
            XmlNode newXsdSchema = newXsd.CreateElement("DummyRoot");
            newXsd.AppendChild(newXsdSchema);

            // Searches every xs:element in the schema by name and takes the first in document
            // order, whether global or local.
            XmlNode elementNode = this.FindReferencedXsdElement(newRootNode);

            // A null element, or one whose type is built in or inline, gives null here, and the
            // caller then gets the whole schema back.
            XmlNode newRootXsdNode = this.FindXsdTypeNodeForXsdNode(elementNode);
            if (newRootXsdNode == null)
            {
                return _xsdDocument;
            }
            string schemaTag = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" elementFormDefault=\"qualified\" attributeFormDefault=\"unqualified\">";
            string schemaEndTag = "</xs:schema>";
            // The type node came from a lookup on @name, so the name attribute is present.
            string rootComplextTypeName = newRootXsdNode.Attributes.GetNamedItem("name").Value;
            // The root name is spliced into the markup unescaped. For example, root "Method" with
            // type "MethodType" gives <xs:element name="Method" type="MethodType"/>.
            string newRootDefinition = "<xs:element name=\"" + newRootNode + "\" type=\"" + rootComplextTypeName + "\"/>";
            if (elementNode != null)
            {
                // ImportNode copies the root type into the new document; a node from the source
                // schema cannot be appended there directly.
                newXsdSchema.AppendChild(newXsd.ImportNode(newRootXsdNode, true));
                // Adds the named types reached from the root type's children beneath the wrapper.
                this.AddSchemaNodes(newXsd, newRootXsdNode);
            }
            // InnerXml drops the DummyRoot tags and keeps only the copied type definitions, which
            // sit between the new schema open tag and root declaration and the closing tag.
            string resultSchemaText = schemaTag + newRootDefinition + newXsd.DocumentElement.InnerXml + schemaEndTag;
            XmlDocument result = new XmlDocument();
            // Parsing the assembled text again yields a document whose xs prefix is declared by
            // the new schema tag.
            result.LoadXml(resultSchemaText);
            return result;
        }

        /// <summary>
        /// Walks parentNode's children depth first. Each child is resolved through any ref, and the
        /// named type it points at (through type, through extension base, or the child itself when
        /// it is an xs:complexType) is copied under doc's root. Then the resolved child's own
        /// children are walked. Text or comment children pass through unchanged and find no type.
        /// The returned doc is the one passed in.
        /// </summary>
        private XmlDocument AddSchemaNodes(XmlDocument doc, XmlNode parentNode)
        {
            foreach (XmlNode child in parentNode.ChildNodes)
            {
                // A ref whose target is missing yields null, and that child and its subtree are
                // skipped.
                XmlNode fromType = this.DereferenceIfRequired(child);
                if (fromType != null)
                {
                    XmlNode newTypeNode = this.FindXsdTypeNodeForXsdNode(fromType);
                    // look for the complex type definition and put it in the document
                    if (newTypeNode != null)
                    {
                        doc.DocumentElement.AppendChild(doc.ImportNode(newTypeNode, true));
                    }
                    // Recursion follows the resolved node, so a ref to a global element walks that
                    // element's inline content.
                    if (fromType.ChildNodes.Count > 0)
                    {
                        AddSchemaNodes(doc, fromType);
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// Inlines every xs:include, so all later XPath lookups see one merged schema. The xs
        /// prefix resolves through _xmlSchemaNamespaceManager, which the constructors always
        /// create.
        /// </summary>
        private void ReplaceIncludeTags()
        {
            // Replace the includes with their actual nodes
            if (_xsdDocument != null)
            {
                XmlNodeList includes = _xsdDocument.SelectNodes("//xs:include", _xmlSchemaNamespaceManager);
                // One scratch document is reused for every include and cleared before each load.
                XmlDocument doc = new XmlDocument();
                foreach (XmlNode node in includes)
                {
                    // An include without a schemaLocation attribute is left in place. One whose
                    // attribute is empty is removed without loading anything.
                    if (node.Attributes != null && node.Attributes.GetNamedItem("schemaLocation") != null)
                    {
                        string includeSchemaLocation = node.Attributes["schemaLocation"].Value;
                        if (!string.IsNullOrEmpty(includeSchemaLocation))
                        {
                            // if we dont get path, get it off the original schema path
                            if (string.IsNullOrEmpty(Path.GetDirectoryName(includeSchemaLocation)) && !string.IsNullOrEmpty(_xsdDocument.BaseURI))
                            {
                                string xsdBaseURI = _xsdDocument.BaseURI;
                                if (xsdBaseURI.Contains("file:///"))
                                {
                                    xsdBaseURI = xsdBaseURI.Replace("file:///", string.Empty);
                                }
                                else
                                {
                                    xsdBaseURI = "\\\\" + xsdBaseURI.Replace("file://", string.Empty);
                                }
                                // Path.GetDirectoryName keeps only the folder of the base file,
                                // and the included file name is appended to it.
                                includeSchemaLocation = Path.Combine(Path.GetDirectoryName(xsdBaseURI), includeSchemaLocation);
                            }

                            doc.RemoveAll();
                            // A file that cannot be read makes Load throw, and the exception
                            // leaves the constructor.
                            doc.Load(includeSchemaLocation);
                            // Included definitions go at the end of the root xs:schema element,
                            // after the existing content.
                            XmlNode nodeToAppendTo = _xsdDocument.SelectSingleNode("//xs:schema", _xmlSchemaNamespaceManager);
                            if (nodeToAppendTo != null)
                            {
                                foreach (XmlNode childReferencedModel in doc.DocumentElement.ChildNodes)
                                {
                                    // ImportNode is required because the nodes belong to the
                                    // scratch document.
                                    nodeToAppendTo.AppendChild(_xsdDocument.ImportNode(childReferencedModel, true));
                                }
                            }
                        }
                        // The include element is removed once handled, so its reference does not
                        // remain next to the inlined content.
                        node.ParentNode.RemoveChild(node);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the documentation for an instance attribute by mapping it to its schema
        /// declaration and taking the first xs:documentation under an xs:annotation at any depth.
        /// </summary>
        public XmlNode GetDocumentationNode(XmlAttribute xmlAttribute)
        {
            XmlNode schemaNode = this.FindCorrespondingXsdNode(xmlAttribute);
            if (schemaNode != null)
            {
                // An xs:attribute with a type reads the documentation from the declaration when
                // the type is built in (xs: prefix), and from the named type otherwise. If that
                // named type is not found, the result is null and the declaration's own annotation
                // is not consulted.
                if (schemaNode.Name.Equals("xs:attribute") && schemaNode.Attributes.GetNamedItem("type") != null)
                {
                    XmlNode attTypeNode = null;
                    if (schemaNode.Attributes["type"].Value.StartsWith("xs:"))
                    {
                        attTypeNode = schemaNode;
                    }
                    else
                    {
                        attTypeNode = this.FindXsdTypeNode(schemaNode.Attributes["type"].Value);
                    }
                    if (attTypeNode != null)
                    {
                        return attTypeNode.SelectSingleNode(".//xs:annotation/xs:documentation", _xmlSchemaNamespaceManager);
                    }
                }
                else
                {
                    // An untyped xs:attribute, or any other node the lookup matched, such as an
                    // element of the same name, is searched for documentation at any depth.
                    string xpath = ".//xs:annotation/xs:documentation";
                    return schemaNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                }
            }
            return null;
        }

        /// <summary>
        /// Only an annotation directly under the schema node counts here. For an element with a
        /// named type, FindCorrespondingXsdNode returns that type, so the type's documentation is
        /// read rather than the element declaration's.
        /// </summary>
        public XmlNode GetDocumentationNode(XmlNode xmlNode)
        {
            XmlNode schemaNode = this.FindCorrespondingXsdNode(xmlNode);
            if (schemaNode != null)
            {
                string xpath = @"./xs:annotation/xs:documentation";
                return schemaNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
            }
            return null;
        }
        /// <summary>
        /// Dispatches on the runtime type because overloads are chosen at compile time. An
        /// XmlAttribute passed as XmlNode would otherwise reach the element overload. Returns ""
        /// when there is no documentation.
        /// </summary>
        public string GetAnnotationText(XmlNode xmlNode)
        {
            XmlNode annotationNode = null;
            if (xmlNode is XmlAttribute)
            {
                annotationNode = this.GetDocumentationNode(xmlNode as XmlAttribute);
            }
            else
            {
                annotationNode = this.GetDocumentationNode(xmlNode);
            }
            if (annotationNode != null)
            {
                return annotationNode.InnerText;
            }
            return "";

        }
        /// <summary>
        /// Collects the value attribute of every node directly under an xs:restriction of the
        /// node's schema type. Besides xs:enumeration this includes facets like xs:maxLength.
        /// Enumerations A and B plus maxLength 10 give ["A","B","10"]. Nodes without attributes,
        /// such as comments, are skipped.
        /// </summary>
        public List<string> GetRestrictions(XmlNode xmlNode)
        {
            List<string> values = null;
            List<XmlNode> childElements = null;
            List<XmlNode> attributes = null;
            List<XmlNode> restrictions = null;
            string annotation = null;
            XmlNode schemaNode = this.FindCorrespondingXsdNode(xmlNode);
            // The lists start null, so AnalyzeXsdNode creates fresh ones. For a null schema node
            // it returns false and restrictions stays null.
            this.AnalyzeXsdNode(schemaNode, ref childElements, ref attributes, ref restrictions, ref annotation);
            if (restrictions != null && restrictions.Count > 0)
            {
                values = new List<string>();
                foreach (XmlNode restriction in restrictions)
                {
                    if (restriction.Attributes != null && restriction.Attributes["value"] != null)
                    {
                        values.Add(restriction.Attributes["value"].Value);
                    }
                }
                return values;
            }
            else
            {
                // Reached for an element declared as xs:boolean. AnalyzeXsdNode finds no named
                // type for a built-in and returns false with an empty list. The declaration itself
                // still carries type="xs:boolean", so the two literal values are offered.
                if (schemaNode != null && schemaNode.Attributes.GetNamedItem("type") != null && schemaNode.Attributes["type"].Value == "xs:boolean")
                {
                    values = new List<string>();
                    values.Add("true");
                    values.Add("false");
                    return values;
                }
                return null;
            }

        }
        /// <summary>
        /// True only when the schema declaration itself says type="xs:dateTime" and the node text
        /// parses. A named simple type derived from xs:dateTime maps to the type node, which has no
        /// type attribute, so it yields false.
        /// </summary>
        public bool IsDateTimeNode(XmlNode xmlNode, out DateTime time)
        {
            List<XmlNode> childElements = null;
            List<XmlNode> attributes = null;
            List<XmlNode> restrictions = null;
            string annotation = null;
            // time stays DateTime.Now when the type does not match. When the type matches but
            // parsing fails, TryParse sets DateTime.MinValue.
            time = DateTime.Now;
            XmlNode schemaNode = this.FindCorrespondingXsdNode(xmlNode);
            this.AnalyzeXsdNode(schemaNode, ref childElements, ref attributes, ref restrictions, ref annotation);
            
            if (schemaNode != null && schemaNode.Attributes.GetNamedItem("type") != null && schemaNode.Attributes["type"].Value == "xs:dateTime" 
                && DateTime.TryParse(xmlNode.InnerText, out time))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same as IsDateTimeNode but for declarations typed exactly xs:date; time follows the same
        /// defaults.
        /// </summary>
        public bool IsDateNode(XmlNode xmlNode, out DateTime time)
        {
            List<XmlNode> childElements = null;
            List<XmlNode> attributes = null;
            List<XmlNode> restrictions = null;
            string annotation = null;
            time = DateTime.Now;
            XmlNode schemaNode = this.FindCorrespondingXsdNode(xmlNode);
            this.AnalyzeXsdNode(schemaNode, ref childElements, ref attributes, ref restrictions, ref annotation);

            if (schemaNode != null && schemaNode.Attributes.GetNamedItem("type") != null && schemaNode.Attributes["type"].Value == "xs:date" 
                && DateTime.TryParse(xmlNode.InnerText, out time))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region non public methods
        /// <summary>
        /// Copies the attributes whose qualified name equals nameFilter exactly, or all of them
        /// when the filter is null or empty. A null collection gives null rather than an empty
        /// list.
        /// </summary>
        private List<XmlNode> ConvertToListOfNodes(XmlAttributeCollection xmlAttributeCollection, string nameFilter)
        {
            if (xmlAttributeCollection == null)
            {
                return null;
            }
            List<XmlNode> outputList = new List<XmlNode>();
            foreach (XmlAttribute att in xmlAttributeCollection)
            {
                if (string.IsNullOrEmpty(nameFilter) || att.Name.Equals(nameFilter))
                {
                    outputList.Add(att);
                }
            }
            return outputList;
        }

        /// <summary>
        /// Snapshots a node list into a List, so later changes to the document do not change the
        /// result; null stays null.
        /// </summary>
        private List<XmlNode> ConvertToListOfNodes(XmlNodeList xmlNodeList)
        {
            if (xmlNodeList == null)
            {
                return null;
            }
            List<XmlNode> outputList = new List<XmlNode>();
            foreach (XmlNode node in xmlNodeList)
            {
                outputList.Add(node);
            }
            return outputList;
        }

        /// <summary>
        /// Returns an XML schema node corresponding to an Xml element if the element is an actual element, not a ref
        /// </summary>
        /// <param name="xsdNode"></param>
        /// <returns></returns>
        public XmlNode DereferenceIfRequired(XmlNode xsdNode)
        {
            if (xsdNode == null)
            {
                return null;
            }
            // The ref value is matched verbatim against @name, so a prefixed ref such as "p:Item"
            // only finds a declaration literally named "p:Item". A missing target gives null.
            if (xsdNode.Name.Equals("xs:element") && xsdNode.Attributes.GetNamedItem("ref") != null)
            {
                return this.FindReferencedXsdElement(xsdNode.Attributes["ref"].Value);
            }
            else if (xsdNode.Name.Equals("xs:attribute") && xsdNode.Attributes.GetNamedItem("ref") != null)
            {
                return this.FindReferencedXsdAttribute(xsdNode.Attributes["ref"].Value);
            }
            // Nodes without ref, including non-element nodes, come back unchanged.
            return xsdNode;
        }
        
        /// <summary>
        /// Looks up the first xs:element with this name anywhere in the schema and caches the
        /// result, null included, under the XPath string.
        /// </summary>
        private XmlNode FindReferencedXsdElement(string name)
        {
            string xpath = string.Format("//xs:element[@name=\"{0}\"]", name);
            if (_cachedXPathItems.ContainsKey(xpath))
            {
                return _cachedXPathItems[xpath];
            }
            XmlNode result = _xsdDocument.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
            _cachedXPathItems.Add(xpath, result);
            return result;
        }

        /// <summary>
        /// The attribute counterpart of FindReferencedXsdElement, with its own cache key because
        /// the XPath differs.
        /// </summary>
        private XmlNode FindReferencedXsdAttribute(string name)
        {
            string xpath = string.Format("//xs:attribute[@name=\"{0}\"]", name);
            if (_cachedXPathItems.ContainsKey(xpath))
            {
                return _cachedXPathItems[xpath];
            }
            XmlNode result = _xsdDocument.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
            _cachedXPathItems.Add(xpath, result);
            return result;
        }
        /// <summary>
        /// Returns null for null input, the name attribute of an element or attribute declaration
        /// after resolving any ref, and "" otherwise, including when the ref target is missing.
        /// </summary>
        public string GetName(XmlNode xsdNode)
        {
            if (xsdNode == null)
            {
                return null;
            }
            xsdNode = this.DereferenceIfRequired(xsdNode);
            if (xsdNode != null)
            {
                if (xsdNode.Name.Equals("xs:element") || xsdNode.Name.Equals("xs:attribute"))
                {
                    if (xsdNode.Attributes.GetNamedItem("name") != null)
                    {
                        return xsdNode.Attributes["name"].Value;
                    }
                }
            }
            return "";
        }

        public XmlNode FindXsdTypeNode(string typeName)
        {
            string xpath = string.Format("//xs:complexType[@name=\"{0}\"]", typeName);
            if (_cachedXPathItems.ContainsKey(xpath))
            {
                // Both keys are stored in the same call when the complex lookup misses, so a
                // cached null complex entry means the simple entry holds the answer.
                if (_cachedXPathItems[xpath] == null)
                {
                    xpath = string.Format("//xs:simpleType[@name=\"{0}\"]", typeName);
                    if (_cachedXPathItems.ContainsKey(xpath))
                    {
                        return _cachedXPathItems[xpath];
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return _cachedXPathItems[xpath];
                }
            }
            XmlNode result = _xsdDocument.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
            _cachedXPathItems.Add(xpath, result);
            // The simple-type query is cached too, so the next call for this name takes the cached
            // path.
            if (result == null)
            {
                // try a simple type
                xpath = string.Format("//xs:simpleType[@name=\"{0}\"]", typeName);
                result = _xsdDocument.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                _cachedXPathItems.Add(xpath, result);
            }
            return result;

        }

        /// <summary>
        /// Resolves refs, then picks a type name from xs:element@type or xs:extension@base, or
        /// returns an xs:complexType as it is. Any other node, including xs:complexContent or an
        /// element with an inline type, leaves the name null, and the lookup then normally returns
        /// null.
        /// </summary>
        public XmlNode FindXsdTypeNodeForXsdNode(XmlNode xsdNode)
        {
            if (xsdNode == null)
            {
                return null;
            }
            string typeName = null;
            xsdNode = this.DereferenceIfRequired(xsdNode);
            if (xsdNode.Name.Equals("xs:element") && xsdNode.Attributes.GetNamedItem("type") != null)
            {
                typeName = xsdNode.Attributes["type"].Value;
            }
            else
            {
                if (xsdNode.Name.Equals("xs:complexContent"))
                {
                }
                else if (xsdNode.Name.Equals("xs:extension") && xsdNode.Attributes.GetNamedItem("base") != null)
                {
                    typeName = xsdNode.Attributes["base"].Value;
                }
                else if (xsdNode.Name.Equals("xs:complexType"))
                {
                    return xsdNode;
                }
            }
            return this.FindXsdTypeNode(typeName);
        }

        /// <summary>
        /// Looks for a declaration named typeName inside parentNode's scope. A ref parent is
        /// replaced by its target, and a typed element by its named type. Then element by name,
        /// element by ref, attribute by ref (resolved to the global attribute) and attribute by
        /// name are tried at any depth, first match in document order. If none matches, the base
        /// type of the first xs:extension is searched recursively.
        /// </summary>
        public XmlNode FindChildElementByTypeName(XmlNode parentNode, string typeName)
        {
            if (parentNode == null)
            {
                return null;
            }
            if (parentNode.Name.Equals("xs:element") && parentNode.Attributes.GetNamedItem("ref") != null && this.FindReferencedXsdElement(parentNode.Attributes["ref"].Value) != null)
            {
                // The second lookup for the same ref is served from _cachedXPathItems.
                parentNode = this.FindReferencedXsdElement(parentNode.Attributes["ref"].Value);
            }
            if (parentNode.Name.Equals("xs:element") && parentNode.Attributes.GetNamedItem("type") != null)
            {
                // A built-in type such as xs:int finds no type node, and the method then returns
                // null.
                parentNode = this.FindXsdTypeNode(parentNode.Attributes["type"].Value);
            }
            string xpath = null;
            XmlNode output = null;
            if (parentNode != null)
            {
                // The .// axis also matches declarations nested deeper, such as inside a child's
                // inline type, if they come first in document order.
                xpath = string.Format(".//xs:element[@name=\"{0}\"]", typeName);
                if (_cachedXPathSubItems.ContainsKey(parentNode))
                {
                    if (_cachedXPathSubItems[parentNode].ContainsKey(xpath))
                        output = _cachedXPathSubItems[parentNode][xpath];
                    else
                    {
                        output = parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                        _cachedXPathSubItems[parentNode].Add(xpath, output);
                    }
                }
                else
                {
                    output = parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                    _cachedXPathSubItems.Add(parentNode, new Dictionary<string, XmlNode>());

                    _cachedXPathSubItems[parentNode].Add(xpath, output);
                }
                if (output == null)
                {

                    // Matching by @ref returns the referencing element itself;
                    // FindCorrespondingXsdNode resolves it afterwards.
                    xpath = string.Format(".//xs:element[@ref=\"{0}\"]", typeName);
                    if (_cachedXPathSubItems.ContainsKey(parentNode))
                    {
                        if (_cachedXPathSubItems[parentNode].ContainsKey(xpath))
                            output = _cachedXPathSubItems[parentNode][xpath];
                        else
                        {

                            output = parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                            _cachedXPathSubItems[parentNode].Add(xpath, output);
                        }
                    }
                    else
                    {
                        output = parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                        _cachedXPathSubItems.Add(parentNode, new Dictionary<string, XmlNode>());

                        _cachedXPathSubItems[parentNode].Add(xpath, output);
                    }
                }
                if (output == null)
                {
                    xpath = string.Format(".//xs:attribute[@ref=\"{0}\"]", typeName);
                    if (_cachedXPathSubItems.ContainsKey(parentNode))
                    {
                        if (_cachedXPathSubItems[parentNode].ContainsKey(xpath))
                            output = _cachedXPathSubItems[parentNode][xpath];
                        else
                        {
                            // Attribute refs are resolved here before caching, so the cache holds
                            // the global xs:attribute.
                            output = this.DereferenceIfRequired(parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager));
                            _cachedXPathSubItems[parentNode].Add(xpath, output);
                        }
                    }
                    else
                    {
                        output = this.DereferenceIfRequired(parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager));
                        _cachedXPathSubItems.Add(parentNode, new Dictionary<string, XmlNode>());

                        _cachedXPathSubItems[parentNode].Add(xpath, output);
                    }
                }
                if (output == null)
                {
                    xpath = string.Format(".//xs:attribute[@name=\"{0}\"]", typeName);
                    if (_cachedXPathSubItems.ContainsKey(parentNode))
                    {
                        if (_cachedXPathSubItems[parentNode].ContainsKey(xpath))
                            output = _cachedXPathSubItems[parentNode][xpath];
                        else
                        {
                            output = parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                            _cachedXPathSubItems[parentNode].Add(xpath, output);
                        }
                    }
                    else
                    {
                        output = parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                        _cachedXPathSubItems.Add(parentNode, new Dictionary<string, XmlNode>());

                        _cachedXPathSubItems[parentNode].Add(xpath, output);
                    }
                }
                if (output == null)
                {
                    // Only the first extension found at any depth is followed. Its base type
                    // becomes the new scope, and the search is repeated under that type's own
                    // cache entry.
                    xpath = @".//xs:extension";
                    XmlNode baseNode = null;
                    if (_cachedXPathSubItems.ContainsKey(parentNode))
                    {
                        if (_cachedXPathSubItems[parentNode].ContainsKey(xpath))
                            baseNode = _cachedXPathSubItems[parentNode][xpath];
                        else
                        {
                            baseNode = parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                            _cachedXPathSubItems[parentNode].Add(xpath, baseNode);
                        }
                    }
                    else
                    {
                        baseNode = parentNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                        _cachedXPathSubItems.Add(parentNode, new Dictionary<string, XmlNode>());

                        _cachedXPathSubItems[parentNode].Add(xpath, baseNode);
                    }
                    if (baseNode != null)
                    {
                        string typeName2 = baseNode.Attributes["base"].Value;
                        parentNode = this.FindXsdTypeNode(typeName2);
                        // A base type that cannot be found gives a null scope, which returns null.
                        output = this.FindChildElementByTypeName(parentNode, typeName);
                    }
                }
            }
            return output;
        }
        /// <summary>
        /// Returns the corresponding XSD node for the given Xml node by going down the chosen model schema
        /// </summary>
        /// <param name="xmlNode"></param>
        /// <returns></returns>
        public XmlNode FindCorrespondingXsdNode(XmlNode xmlNode)
        {
            if (xmlNode == null)
            {
                return null;
            }
            // A whole document is mapped through its first element child. With no element child,
            // the document itself stays and matches nothing.
            if (xmlNode is XmlDocument)
            {
                // find the first element node in the document
                XmlNode firstGoodNode = null;
                foreach (XmlNode childNode in xmlNode)
                {
                    if (childNode is XmlElement)
                    {
                        firstGoodNode = childNode;
                        break;
                    }
                }
                if (firstGoodNode != null)
                {
                    xmlNode = firstGoodNode;
                }
            }
            List<XmlNode> xmlChildNodes = new List<XmlNode>();
            XmlAttribute xmlAttribute = xmlNode as XmlAttribute;
            // For an attribute, the path is built from its owner element, and the attribute is
            // looked up at the end.
            if (xmlNode is XmlAttribute)
            {
                xmlNode = (xmlNode as XmlAttribute).OwnerElement;
            }
            xmlChildNodes.Insert(0, xmlNode);
            // Collects ancestors root first but skips the XmlDocument, the only ancestor without a
            // parent. For the node Param in /Method/Params/Param the list becomes [Method, Params,
            // Param].
            for (xmlNode = xmlNode.ParentNode; xmlNode != null; xmlNode = xmlNode.ParentNode)
            {
                if (xmlNode.ParentNode != null)
                {
                    xmlChildNodes.Insert(0, xmlNode);
                }
            }
            XmlNode xsdNode = null;
            if (xmlChildNodes.Count > 0)
            {
                // The top name may match any element declaration in the schema, first in document
                // order. In a sub-schema the new root declaration comes first.
                string xpath = string.Format(".//xs:element[@name=\"{0}\"]", xmlChildNodes[0].Name);
                // The document itself is the cache key, so these relative queries stay apart from
                // the // entries in _cachedXPathItems.
                if (_cachedXPathSubItems.ContainsKey(this._xsdDocument))
                {
                    if (_cachedXPathSubItems[this._xsdDocument].ContainsKey(xpath))
                    {
                        xsdNode = _cachedXPathSubItems[this._xsdDocument][xpath];
                    }
                    else
                    {
                        xsdNode = this._xsdDocument.SelectSingleNode(xpath, this._xmlSchemaNamespaceManager);
                        _cachedXPathSubItems[this._xsdDocument].Add(xpath, xsdNode);
                    }
                }
                else
                {
                    xsdNode = this._xsdDocument.SelectSingleNode(xpath, this._xmlSchemaNamespaceManager);
                    _cachedXPathSubItems.Add(this._xsdDocument, new Dictionary<string, XmlNode>());
                    _cachedXPathSubItems[this._xsdDocument].Add(xpath, xsdNode);
                }
                if (xsdNode == null)
                {

                    xpath = string.Format(".//xs:element[@ref=\"{0}\"]", xmlChildNodes[0].Name);
                    if (_cachedXPathSubItems.ContainsKey(this._xsdDocument))
                    {
                        if (_cachedXPathSubItems[this._xsdDocument].ContainsKey(xpath))
                            xsdNode = _cachedXPathSubItems[this._xsdDocument][xpath];
                        else
                        {
                            xsdNode = this._xsdDocument.SelectSingleNode(xpath, this._xmlSchemaNamespaceManager);
                            _cachedXPathSubItems[this._xsdDocument].Add(xpath, xsdNode);
                        }
                    }
                    else
                    {
                        xsdNode = this._xsdDocument.SelectSingleNode(xpath, this._xmlSchemaNamespaceManager);
                        _cachedXPathSubItems.Add(this._xsdDocument, new Dictionary<string, XmlNode>());
                        _cachedXPathSubItems[this._xsdDocument].Add(xpath, xsdNode);
                    }
                }
                // The top entry is consumed, and each remaining name is matched one level down at
                // a time.
                xmlChildNodes.RemoveAt(0);
            }
            foreach (XmlNode childNode2 in xmlChildNodes)
            {
                // Once a step misses, null passes through every later step and the method returns
                // null.
                xsdNode = this.DereferenceIfRequired(this.FindChildElementByTypeName(xsdNode, childNode2.Name));
            }
            if (xsdNode != null)
            {
                if (xmlAttribute != null)
                {
                    // Elements are tried before attributes, so a child element with the
                    // attribute's name is returned instead of the attribute.
                    xsdNode = this.FindChildElementByTypeName(xsdNode, xmlAttribute.Name);
                }
                else
                {
                    // An element with a named type maps to that type node. Built-in or inline
                    // types keep the declaration itself.
                    if (xsdNode.Attributes.GetNamedItem("type") != null && !xsdNode.Attributes["type"].Value.StartsWith("xs:"))
                    {
                        return this.FindXsdTypeNode(xsdNode.Attributes["type"].Value);
                    }
                    else if (xsdNode.Attributes.GetNamedItem("ref") != null)
                    {
                        return this.FindXsdTypeNode(xsdNode.Attributes["ref"].Value);
                    }
                }
                return xsdNode;
            }
            return null;
        }

        /// <summary>
        /// Convenience overload that discards the default value.
        /// </summary>
        public bool AnalyzeXsdNode(XmlNode xsdNode, ref List<XmlNode> childElements, ref List<XmlNode> attributes, ref List<XmlNode> restrictions, ref string annotation)
        {
            string defaultValue = string.Empty;
            return AnalyzeXsdNode(xsdNode, ref childElements, ref attributes, ref restrictions, ref annotation, ref defaultValue);
        }
        /// <summary>
        /// Splits a schema node into its child element declarations, attribute declarations,
        /// restriction facets and annotation text. Lists that are null are created, and existing
        /// lists are appended to, not cleared, so callers can accumulate across calls. Returns
        /// false for null input, or when a ref or type on the node cannot be resolved; a built-in
        /// type counts as unresolved.
        /// </summary>
        public bool AnalyzeXsdNode(XmlNode xsdNode, ref List<XmlNode> childElements, ref List<XmlNode> attributes, ref List<XmlNode> restrictions, ref string annotation, ref string defaultValue)
        {
            if (xsdNode == null)
            {
                return false;
            }
            if (xsdNode is XmlElement)
            {
                if (childElements == null)
                {
                    childElements = new List<XmlNode>();
                }
                if (attributes == null)
                {
                    attributes = new List<XmlNode>();
                }
                if (restrictions == null)
                {
                    restrictions = new List<XmlNode>();
                }
                if (xsdNode.Attributes != null)
                {
                    // Only one of ref, type and default is applied, in that order. A ref resolves
                    // to the global element, and that element is not checked again for a type.
                    if (xsdNode.Attributes.GetNamedItem("ref") != null)
                    {
                        xsdNode = this.FindReferencedXsdElement(xsdNode.Attributes["ref"].Value);
                        if (xsdNode == null)
                        {
                            return false;
                        }
                    }
                    else if (xsdNode.Attributes.GetNamedItem("type") != null)
                    {
                        // The default is read before xsdNode is replaced by the type node, which
                        // would not carry it.
                        if (xsdNode.Attributes.GetNamedItem("default") != null)
                        {
                            defaultValue = xsdNode.Attributes.GetNamedItem("default").Value;
                        }
                        xsdNode = this.FindXsdTypeNode(xsdNode.Attributes["type"].Value);
                        if (xsdNode == null)
                        {
                            return false;
                        }
                    }
                    else if (xsdNode.Attributes.GetNamedItem("default") != null)
                    {
                        defaultValue = xsdNode.Attributes.GetNamedItem("default").Value;
                    }
                }
                foreach (XmlNode node in xsdNode.ChildNodes)
                {
                    if (node is XmlElement)
                    {
                        if (node.Name.Equals("xs:annotation"))
                        {
                            // Only xs:annotation directly under this node reaches the caller. If
                            // several exist, the last one wins. InnerText joins xs:documentation
                            // and xs:appinfo text.
                            annotation = node.InnerText;
                        }
                        else
                        {
                            // Nested calls get this local in the annotation slot, so annotations
                            // found deeper are dropped.
                            string defaultValueDummy = null;
                            if (node.Name.Equals("xs:complexContent") || node.Name.Equals("xs:simpleContent"))
                            {
                                // The first child is normally an xs:extension or xs:restriction.
                                // The base type is analyzed first, so inherited members are listed
                                // before the derived type's own.
                                XmlNode childNode = node.FirstChild;
                                if (childNode != null)
                                {
                                    XmlNode typeNode = this.FindXsdTypeNodeForXsdNode(childNode);
                                    this.AnalyzeXsdNode(typeNode, ref childElements, ref attributes, ref restrictions, ref defaultValueDummy);
                                    this.AnalyzeXsdNode(childNode, ref childElements, ref attributes, ref restrictions, ref defaultValueDummy);
                                }
                            }
                            else if (node.Name.Equals("xs:attribute"))
                            {
                                attributes.Add(node);
                            }
                            else if (node.Name.Equals("xs:sequence"))
                            {
                                this.AnalyzeXsdNode(node, ref childElements, ref attributes, ref restrictions, ref defaultValueDummy);
                            }
                            else if (node.Name.Equals("xs:element"))
                            {
                                childElements.Add(node);
                            }
                            else if (node.Name.Equals("xs:complexType") || node.Name.Equals("xs:simpleType"))
                            {
                                this.AnalyzeXsdNode(node, ref childElements, ref attributes, ref restrictions, ref defaultValueDummy);
                            }
                            else if (node.Name.Equals("xs:restriction"))
                            {
                                // Every child node of a restriction is added, including
                                // annotations or comments, which GetRestrictions then filters by
                                // their value attribute.
                                foreach (XmlNode childNode2 in node.ChildNodes)
                                {
                                    restrictions.Add(childNode2);
                                }
                            }
                            else if (node.Name.Equals("xs:choice"))
                            {
                                // Children matching none of these names, such as xs:all, xs:group
                                // or xs:attributeGroup, are skipped.
                                this.AnalyzeXsdNode(node, ref childElements, ref attributes, ref restrictions, ref defaultValueDummy);
                            }
                        }
                    }
                }
            }
            // Check to see if we have a type reference for an attribute and no annotation
            if (string.IsNullOrEmpty(annotation) && xsdNode.Name.Equals("xs:attribute") && xsdNode.Attributes.GetNamedItem("type") != null)
            {
                XmlNode referenceTypeNode = this.FindXsdTypeNode(xsdNode.Attributes["type"].Value);
                if (referenceTypeNode != null)
                {
                    XmlNode annotationNode = null;
                    if (_cachedXPathSubItems.ContainsKey(referenceTypeNode))
                    {
                        if (_cachedXPathSubItems[referenceTypeNode].ContainsKey(".//xs:annotation/xs:documentation"))
                            annotationNode = _cachedXPathSubItems[referenceTypeNode][".//xs:annotation/xs:documentation"];
                        else
                        {

                            annotationNode = referenceTypeNode.SelectSingleNode(".//xs:annotation/xs:documentation", _xmlSchemaNamespaceManager);
                            _cachedXPathSubItems[referenceTypeNode].Add(".//xs:annotation/xs:documentation", annotationNode);
                        }
                    }
                    else
                    {
                        annotationNode = referenceTypeNode.SelectSingleNode(".//xs:annotation/xs:documentation", _xmlSchemaNamespaceManager);
                        this._cachedXPathSubItems.Add(referenceTypeNode, new Dictionary<string, XmlNode>());

                        _cachedXPathSubItems[referenceTypeNode].Add(".//xs:annotation/xs:documentation", annotationNode);
                    }
                    if (annotationNode != null)
                    {
                        annotation = annotationNode.InnerText;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reports whether a node is, or leads to, an xs:choice. A typed element is replaced by its
        /// named type, and a built-in type gives false.
        /// </summary>
        public bool IsXSChoice(XmlNode xsdNode)
        {
            if (xsdNode == null)
            {
                return false;
            }
            if (xsdNode.Name.Equals("xs:element") && xsdNode.Attributes != null
                            && xsdNode.Attributes.GetNamedItem("type") != null)
            {
                xsdNode = this.FindXsdTypeNode(xsdNode.Attributes["type"].Value);
            }
            if (xsdNode == null)
            {
                return false;
            }
            if (xsdNode.Name.Equals("xs:choice"))
            {
                return true;
            }
            else if (xsdNode.Name.Equals("xs:complexType"))
            {
                // For a complex type, only a choice directly under it or under
                // complexContent/extension counts; a choice nested inside a sequence is not found.
                string xpath = @"./xs:choice";
                XmlNode choiceNode = null;
                if (_cachedXPathSubItems.ContainsKey(xsdNode))
                {
                    if (_cachedXPathSubItems[xsdNode].ContainsKey(xpath))
                        choiceNode = _cachedXPathSubItems[xsdNode][xpath];
                    else
                    {
                        choiceNode = xsdNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                        _cachedXPathSubItems[xsdNode].Add(xpath, choiceNode);
                    }
                }
                else
                {
                    choiceNode = xsdNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                    _cachedXPathSubItems.Add(xsdNode, new Dictionary<string, XmlNode>());

                    _cachedXPathSubItems[xsdNode].Add(xpath, choiceNode);
                }
                if (choiceNode == null)
                {
                    xpath = @"./xs:complexContent/xs:extension/xs:choice";
                    if (_cachedXPathSubItems.ContainsKey(xsdNode))
                    {
                        if (_cachedXPathSubItems[xsdNode].ContainsKey(xpath))
                            choiceNode = _cachedXPathSubItems[xsdNode][xpath];
                        else
                        {
                            choiceNode = xsdNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                            _cachedXPathSubItems[xsdNode].Add(xpath, choiceNode);
                        }
                    }
                    else
                    {
                        choiceNode = xsdNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                        _cachedXPathSubItems.Add(xsdNode, new Dictionary<string, XmlNode>());

                        _cachedXPathSubItems[xsdNode].Add(xpath, choiceNode);
                    }
                }
                return (choiceNode != null);
            }
            else
            {
                // Check for a base node and follow that node
                string xpath = @"./xs:complexType/xs:complexContent/xs:extension";
                XmlNode baseTypeNode = null;
                if (_cachedXPathSubItems.ContainsKey(xsdNode))
                {
                    if (_cachedXPathSubItems[xsdNode].ContainsKey(xpath))
                        baseTypeNode = _cachedXPathSubItems[xsdNode][xpath];
                    else
                    {
                        baseTypeNode = xsdNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                        _cachedXPathSubItems[xsdNode].Add(xpath, baseTypeNode);
                    }
                }
                else
                {
                    baseTypeNode = xsdNode.SelectSingleNode(xpath, _xmlSchemaNamespaceManager);
                    _cachedXPathSubItems.Add(xsdNode, new Dictionary<string, XmlNode>());

                    _cachedXPathSubItems[xsdNode].Add(xpath, baseTypeNode);
                }
                if (baseTypeNode != null && baseTypeNode.Attributes != null && baseTypeNode.Attributes.GetNamedItem("base") != null)
                {
                    string typeName = baseTypeNode.Attributes["base"].Value;
                    xsdNode = this.FindXsdTypeNode(typeName);
                    // A base name that does not resolve gives null, and the recursive call returns
                    // false.
                    return this.IsXSChoice(xsdNode);
                }
            }
            return false;
        }
        #endregion
    }
}
