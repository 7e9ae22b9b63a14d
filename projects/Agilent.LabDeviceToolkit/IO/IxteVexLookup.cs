/*
 * Turns lookup codes into display strings taken from an XML lookup document, and prefers a
 * localized resource string when a culture is given. The constructor loads the document once, from
 * a file next to the executable if there is one, or else from an embedded string resource. After
 * construction, the document and the resource manager are only read. LookupDescription normalizes
 * the code and parameter, then GetXPath and GetLookupXMLNode choose the element, with
 * ParamFilterMatch resolving Filter attributes. GetAttributeName then picks the attribute,
 * GetResourceID builds the localized key and FormatLookup fills any placeholders.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Resources;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.IO
{
	
	/// <summary>
	/// IxteVex Device Driver class to retrieve LC1100 Device Lookups
	/// </summary>
	/// <remarks>Reads a .NET XML resource file.</remarks>
	internal class IxteVexLookup
	{
		/// <summary>
		/// Stays empty when loading fails; LookupDescription detects this through HasChildNodes and
		/// answers with an empty string.
		/// </summary>
		private XmlDocument mLookupXML = null;
		/// <summary>
		/// Localized strings are fetched from this manager by resource ID; its base name has to
		/// match the full name of the embedded resource in the executing assembly.
		/// </summary>
		private ResourceManager mLookupResMgr = null;

		/// <summary>
		/// Constructor of lookup class. Initialises internal object.
		/// </summary>
		public IxteVexLookup()
		{
			//Get private LookupXML ressource ...
			mLookupXML = new System.Xml.XmlDocument();
			// With no resolver, external references in the loaded XML are not fetched; the
			// XmlTextReader used for the embedded resource is set the same way.
			mLookupXML.XmlResolver = null;

			// Load XML Lookup Information into System.Xml.XmlDocument...
			try
			{
				//evaluate from location of the application first to allow recompile of XML
				FileInfo fi = new FileInfo(System.Windows.Forms.Application.ExecutablePath);
				// The file is looked for in the executable's own directory, so placing an edited
				// XML there changes lookups without rebuilding the assembly.
				string strFile = fi.Directory.FullName + "\\IxteVexLookup.xml";
				if (File.Exists(strFile))
				{
					mLookupXML.Load(strFile);
				}
				else
				{
					//...otherwise use the embedded lookup resource
					System.Xml.XmlTextReader tr = new System.Xml.XmlTextReader(Resource1.ResourceManager.GetString("IxteVexLookup", System.Globalization.CultureInfo.InvariantCulture), System.Xml.XmlNodeType.Document, null);
					// This XmlTextReader overload treats the resource string as XML text rather
					// than as a file name, parsed as a whole document.
					tr.XmlResolver = null;
					mLookupXML.Load(tr);
				}
			}
			catch (Exception exc)
			{
				// A load error is only traced, so construction still succeeds and the resource
				// manager is still created, but every lookup then returns an empty string.
				IxteVexDevDrv.mTracer.WriteError(exc.ToString());
			}


			// Load localized lookup strings...
			mLookupResMgr = new ResourceManager("Agilent.LabDeviceToolkit.IO.Lookup.IxteVexLookupStrings", Assembly.GetExecutingAssembly());
		}

		#region very special LookupDescription method

		/// <summary>
		/// Retrieves the named Lookup description from Xml Doc
		/// </summary>
		/// <param name="strLookupCode">passed lookup code</param>
		/// <param name="strLookupParam">lookups with 2 codes, e.g. state machine lookup</param>
		/// <param name="cultureInfo">to get cultur specific message (unknown not implemeted !)</param>
		/// <returns>lookup description or empty string of not found</returns>
		public string LookupDescription(IxteVexDevDrv.LookupTypes LookupType, string strLookupCode, string strLookupParam, CultureInfo cultureInfo)
		{
			// Check initialization...
			if (mLookupXML.HasChildNodes == false)
			{
				// An unloaded or empty document gives "" for every request without touching the
				// resource manager.
				return "";
			}

			// A blank or whitespace-only code skips every step and reaches the final empty return.
			string strLookupCodeTrim = strLookupCode.Trim();
			// If empty code -->  Set empty lookup string.
			if (strLookupCodeTrim.Length > 0)
			{
				//hope that all numbers indexed, not formatted "0004" instead of "4" !
				if (((LookupType == IxteVexDevDrv.LookupTypes.Replies) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.ReplyInfos) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.Events) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.EventInfos) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.EventSymbolicNames) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.StateMachines) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.FeedbackEventCounter) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.NotReadyNames) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.NotReadyNames1) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.NotReadyNames2) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.NotReadyNames3)) &&
					 (strLookupCodeTrim.Length > 1) && (strLookupCodeTrim[0] == '0'))
				{
					//try to convert to decimal number ...
					int nUnformattedCode = 0;
					// Only codes of two or more characters that start with '0' and belong to the
					// numeric lookup types get here; e.g. "0042" parses to 42 and becomes "42", so
					// the resource ID built later reads EV_42 for an event rather than EV_0042,
					// while a single "0" is left untouched.
					if (int.TryParse(strLookupCodeTrim, out nUnformattedCode) == true)
					{
						strLookupCodeTrim = nUnformattedCode.ToString();
					}
				}
				//from old LCAssistant XML files and C ctlint replace K to G for derived countries
				if ((strLookupCodeTrim.Length > 5) && (strLookupCodeTrim[0] == 'K') &&
					Char.IsDigit(strLookupCodeTrim[1]) &&
					Char.IsDigit(strLookupCodeTrim[2]) &&
					Char.IsDigit(strLookupCodeTrim[3]) &&
					Char.IsDigit(strLookupCodeTrim[4]) &&
					Char.IsLetter(strLookupCodeTrim[5]) &&
					((LookupType == IxteVexDevDrv.LookupTypes.ModuleNames) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.ModuleLabelNames) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.ModulePictureID) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.ModuleGenericPictureID) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.ModuleClasses) ||
					 (LookupType == IxteVexDevDrv.LookupTypes.ModuleInfos)))
				{
					//replace
					strLookupCodeTrim = "G" + strLookupCodeTrim.Substring(1);
				}

				//from old LCAssistant XML files and C ctlint replace K to G for derived countries
				string strLookupParamTrim = strLookupParam.Trim();
				// The parameter gets the same K-to-G rewrite as the code, but for every lookup
				// type, whereas the code is rewritten only for the module lookup types; e.g.
				// "K1234B7" becomes "G1234B7", which needs at least six characters, four digits
				// after the K and a letter in the sixth place.
				if ((strLookupParamTrim.Length > 5) && (strLookupParamTrim[0] == 'K') &&
					Char.IsDigit(strLookupParamTrim[1]) &&
					Char.IsDigit(strLookupParamTrim[2]) &&
					Char.IsDigit(strLookupParamTrim[3]) &&
					Char.IsDigit(strLookupParamTrim[4]) &&
					Char.IsLetter(strLookupParamTrim[5]))
				{
					//replace
					strLookupParamTrim = "G" + strLookupParamTrim.Substring(1);
				}


				//...retrieve lookup description Xml node
				XmlNode nodeLookup = GetLookupXMLNode(LookupType, strLookupCodeTrim, strLookupParamTrim);
				// No element for this code, or a lookup type without an XPath, falls through to
				// "".
				if (nodeLookup != null)
				{
					//... try the lookup's info
					XmlAttribute xmlAttr = nodeLookup.Attributes[GetAttributeName(LookupType)];
					// An element lacking the type's attribute also yields "", even if a localized
					// resource exists for the code.
					if (xmlAttr != null)
					{

						// For module label names, a non-empty parameter selects a variant: with
						// parameter "P1" the attribute LabelName_P1 is tried, and if present the
						// code is extended to code_P1 so the resource ID becomes MODN_LN_code_P1;
						// otherwise the plain LabelName and the unextended code are kept.
						if ((LookupType == IxteVexDevDrv.LookupTypes.ModuleLabelNames) && (string.IsNullOrEmpty(strLookupParamTrim) == false))
						{
							//retrieve specialized labels ... 
							XmlAttribute xmlLabelAttr = nodeLookup.Attributes[GetAttributeName(LookupType) + "_" + strLookupParamTrim];
							if (xmlLabelAttr != null)
							{
								xmlAttr = xmlLabelAttr;
								//extend for ResX ...
								strLookupCodeTrim = strLookupCodeTrim + "_" + strLookupParamTrim;
							}
						}

						//...attribute found, return a formatted attribute
						string strLookup = "";

						// A null culture skips localization, so the XML attribute text is used
						// directly.
						if (cultureInfo != null)
						{
							// The ID is built from the possibly extended code and the chosen
							// attribute, so the resource file entries must follow the same naming.
							string strResourceID = GetResourceID(LookupType, strLookupCodeTrim, nodeLookup, xmlAttr);
							string strLookupResource = mLookupResMgr.GetString(strResourceID, cultureInfo);
							if (strLookupResource != null)
							{
								strLookup = strLookupResource;
							}
						}

						// A missing or empty resource string falls back to the XML attribute's own
						// value.
						if (string.IsNullOrEmpty(strLookup))
						{
							strLookup = xmlAttr.Value;
						}
						
						//...project specific specialization
						XmlAttribute xmlFormatAttr = nodeLookup.Attributes["Formatter"];
						// The Formatter attribute is applied after the fallback, so it formats
						// localized and XML text alike, using the normalized parameter.
						if ((xmlFormatAttr != null) && (string.IsNullOrEmpty(xmlFormatAttr.Value) == false))
						{
							strLookup = FormatLookup(strLookup, xmlFormatAttr.Value, strLookupParamTrim);
						}
						
						return strLookup;
					}
				}
			}
			return "";
		}

		/// <summary>
		/// private helper - retrieves XML rule for lookup
		/// </summary>
		private XmlNode GetLookupXMLNode(IxteVexDevDrv.LookupTypes LookupType, string strCode, string strParam)
		{
			//...how to retrieve node
			string strXPath = GetXPath(LookupType, strCode);
			// Lookup types without an XPath get an empty string here and therefore no element.
			if (strXPath.Length > 0)
			{
				XmlNodeList xmlNodeList = mLookupXML.SelectNodes(strXPath);
				XmlNode xmlNodeResult = null;
				//... if filter attribute then use additional parameter for filtering
				foreach (XmlNode xmlNodeIterator in xmlNodeList)
				{
					//...check code
					XmlAttribute xmlAttrFilter = xmlNodeIterator.Attributes["Filter"];
					// Elements with no or an empty Filter serve as the fallback; each later one
					// replaces the previous, so the last unfiltered element in document order
					// wins.
					if ((xmlAttrFilter == null) ||
						(string.IsNullOrEmpty(xmlAttrFilter.Value)))
					{
						//save fallback
						xmlNodeResult = xmlNodeIterator;
					}
					else
					{
						// Filtered elements are considered only when a parameter exists; with
						// none, only the fallback can be returned.
						if (string.IsNullOrEmpty(strParam) == false)
						{
							//...filter defined with param - return if filter matches
							if (ParamFilterMatch(strParam, xmlNodeIterator, LookupType))
							{
								// The first matching filtered element is returned at once, ahead
								// of any fallback; e.g. element A without a filter and element B
								// with Filter "G1;G2", looked up with parameter "G2X" for a
								// prefix-matching type, return B.
								return xmlNodeIterator;
							}
						}
					}
				}
				// Null when the XPath found nothing, or when every element carried a filter and
				// none matched.
				return xmlNodeResult;
			}
			return null;
		}


		/// <summary>
		/// private True if a param filter is defined and does match the lookup info
		/// </summary>
		private static bool ParamFilterMatch(string strParam, XmlNode Node, IxteVexDevDrv.LookupTypes LookupType)
		{
			// Starts as true, so an empty parameter, a missing Filter or an empty Filter all count
			// as a match; GetLookupXMLNode calls this only for elements whose Filter is non-empty.
			bool bMatch = true;
			//filter shall be executed if parameter defined and not empty!
			if ((strParam != null) && (strParam.Length > 0))
			{
				//...filter defined - any filter param matching?
				XmlAttribute xAttr = Node.Attributes["Filter"];
				if (xAttr != null)
				{
					if (xAttr.Value.Length > 0)
					{
						// The event-based types require an exact match with a filter entry; every
						// other type accepts the parameter when it starts with an entry.
						bool bNumber = ((LookupType == IxteVexDevDrv.LookupTypes.Events) ||
										(LookupType == IxteVexDevDrv.LookupTypes.EventInfos) ||
										(LookupType == IxteVexDevDrv.LookupTypes.EventSymbolicNames) ||
										(LookupType == IxteVexDevDrv.LookupTypes.StateMachines) ||
										(LookupType == IxteVexDevDrv.LookupTypes.FeedbackEventCounter));

						string strFilters = xAttr.Value;

						//Parse strings separated by semi-colons...
						string[] strSearchFilters = strFilters.Split(';');

						// Once a non-empty filter exists, the result defaults to no match; e.g.
						// Filter "10; 20" matches parameter "20" for Events but not "200", while
						// for a prefix type "200" matches through "20". Entries are trimmed but
						// the parameter is not, and the empty entry left by a trailing ';' matches
						// any parameter for prefix types.
						bMatch = false;
						foreach (string strFilter in strSearchFilters)
						{
							//... must be an exact match for events and symbolic names, then cast to integer check
							if (bNumber)
							{
								if (strParam == strFilter.Trim())
								{
									bMatch = true;
									break;
								}
							}
							else
							{
								if (strParam.StartsWith(strFilter.Trim()))
								{
									bMatch = true;
									break;
								}
							}
						}
					}
				}
			}
			return bMatch;
		}

		/// <summary>
		/// Retrieves the XPath to use with the given lookup type
		/// </summary>
		private static string GetXPath(IxteVexDevDrv.LookupTypes LookupType, string strCode)
		{
			// Several lookup types share one element kind and differ only in the attribute that
			// GetAttributeName picks and in their resource prefix; types without a case keep the
			// empty path.
			string strXPath = "";
			//Requires the mlookupXML document variable to be set.
			switch (LookupType)
			{
				case IxteVexDevDrv.LookupTypes.Replies:
				case IxteVexDevDrv.LookupTypes.ReplyInfos:
					// Unquoted ids, as for replies, events and not-ready names, are compared by
					// XPath as numbers, whereas quoted ids are compared as strings, so codes
					// containing points match text ids exactly.
					strXPath = "/LC1100Lookup/Replies/RE[@Id=" + strCode + "]";
					break;
				case IxteVexDevDrv.LookupTypes.Events:
				case IxteVexDevDrv.LookupTypes.EventInfos:
				case IxteVexDevDrv.LookupTypes.StateMachines:
				case IxteVexDevDrv.LookupTypes.EventSymbolicNames:
				case IxteVexDevDrv.LookupTypes.FeedbackEventCounter:
					// All five event-related types read the same EV element.
					strXPath = "/LC1100Lookup/Events/EV[@Id=" + strCode + "]";
					break;
				case IxteVexDevDrv.LookupTypes.ListBuffers:
				case IxteVexDevDrv.LookupTypes.ListBufferInfos:
					//string required to allow usage of point ...
					strXPath = "/LC1100Lookup/ListBuffers/LI[@Id=\"" + strCode + "\"]";
					break;
				case IxteVexDevDrv.LookupTypes.DiagBuffers:
				case IxteVexDevDrv.LookupTypes.DiagBufferInfos:
					strXPath = "/LC1100Lookup/DiagBuffers/DI[@Id=\"" + strCode + "\"]";
					break;
				case IxteVexDevDrv.LookupTypes.Counters:
				case IxteVexDevDrv.LookupTypes.CounterInfos:
				case IxteVexDevDrv.LookupTypes.CounterUnits:
				case IxteVexDevDrv.LookupTypes.CounterScalings:
				case IxteVexDevDrv.LookupTypes.CounterScaledUnits:
				case IxteVexDevDrv.LookupTypes.CounterScaledFormat:
				case IxteVexDevDrv.LookupTypes.CounterScaledLimitProposal:
				case IxteVexDevDrv.LookupTypes.CounterFeedbackEvents:
				case IxteVexDevDrv.LookupTypes.CounterProductLevel:
				case IxteVexDevDrv.LookupTypes.CounterAllowValueReset:
				case IxteVexDevDrv.LookupTypes.CounterTagCommand:
				case IxteVexDevDrv.LookupTypes.CounterTagCommandPos:
				case IxteVexDevDrv.LookupTypes.CounterIsResource:
					//string required to allow usage of point ...
					strXPath = "/LC1100Lookup/Counters/CNT[@Id=\"" + strCode + "\"]";
					break;
				case IxteVexDevDrv.LookupTypes.Options:
				case IxteVexDevDrv.LookupTypes.OptionInfos:
				case IxteVexDevDrv.LookupTypes.OptionIsModuleType:
					strXPath = "/LC1100Lookup/Options/OPT[@Id=\"" + strCode + "\"]";
					break;
				// These six module types are the only ones whose code gets the K-to-G rewrite in
				// LookupDescription.
				case IxteVexDevDrv.LookupTypes.ModuleNames:
				case IxteVexDevDrv.LookupTypes.ModuleInfos:
				case IxteVexDevDrv.LookupTypes.ModuleLabelNames:
				case IxteVexDevDrv.LookupTypes.ModuleClasses:
				case IxteVexDevDrv.LookupTypes.ModulePictureID:
				case IxteVexDevDrv.LookupTypes.ModuleGenericPictureID:
					strXPath = "/LC1100Lookup/ModuleNames/MODN[@Id=\"" + strCode + "\"]";
					break;
				case IxteVexDevDrv.LookupTypes.SetpointNames:
				case IxteVexDevDrv.LookupTypes.SetpointInfos:
				case IxteVexDevDrv.LookupTypes.SetpointUnits:
				case IxteVexDevDrv.LookupTypes.SetpointMappings:
				case IxteVexDevDrv.LookupTypes.SetpointPriority:
					strXPath = "/LC1100Lookup/Setpoints/SP[@Id=\"" + strCode + "\"]";
					break;
				// The three long not-ready variants use separate element names under one shared
				// parent.
				case IxteVexDevDrv.LookupTypes.NotReadyNames:
					strXPath = "/LC1100Lookup/NotReadies/NR[@Id=" + strCode + "]";
					break;
				case IxteVexDevDrv.LookupTypes.NotReadyNames1:
					strXPath = "/LC1100Lookup/NotReadiesLong/NR1[@Id=" + strCode + "]";
					break;
				case IxteVexDevDrv.LookupTypes.NotReadyNames2:
					strXPath = "/LC1100Lookup/NotReadiesLong/NR2[@Id=" + strCode + "]";
					break;
				case IxteVexDevDrv.LookupTypes.NotReadyNames3:
					strXPath = "/LC1100Lookup/NotReadiesLong/NR3[@Id=" + strCode + "]";
					break;
				case IxteVexDevDrv.LookupTypes.ProductNumbers:
					strXPath = "/LC1100Lookup/ProductNumbers/PN[@Id=\"" + strCode + "\"]";
					break;
			}
			return strXPath;
		}

		/// <summary>
		/// Retrieves AttributeName to use with the given lookup type
		/// </summary>
		private static string GetAttributeName(IxteVexDevDrv.LookupTypes LookupType)
		{
			// "Name" is the default for types without a case, such as Replies, Events, Counters,
			// Options, ModuleNames, SetpointNames, NotReadyNames and ProductNumbers.
			string strAttrName = "Name";
			switch (LookupType)
			{
				case IxteVexDevDrv.LookupTypes.ReplyInfos:
				case IxteVexDevDrv.LookupTypes.EventInfos:
				case IxteVexDevDrv.LookupTypes.ListBufferInfos:
				case IxteVexDevDrv.LookupTypes.DiagBufferInfos:
				case IxteVexDevDrv.LookupTypes.CounterInfos:
				case IxteVexDevDrv.LookupTypes.OptionInfos:
				case IxteVexDevDrv.LookupTypes.ModuleInfos:
				case IxteVexDevDrv.LookupTypes.SetpointInfos:
					strAttrName = "Info";
					break;
				// State machines read an STM attribute from the event element, and GetResourceID
				// uses that attribute's value in place of the code.
				case IxteVexDevDrv.LookupTypes.StateMachines:
					strAttrName = "STM";
					break;
				case IxteVexDevDrv.LookupTypes.FeedbackEventCounter:
					strAttrName = "CNT";
					break;
				case IxteVexDevDrv.LookupTypes.EventSymbolicNames:
					strAttrName = "SymbolicName";
					break;
				case IxteVexDevDrv.LookupTypes.CounterUnits:
					strAttrName = "Unit";
					break;
				case IxteVexDevDrv.LookupTypes.CounterScalings:
					strAttrName = "Scaling";
					break;
				case IxteVexDevDrv.LookupTypes.CounterScaledUnits:
					strAttrName = "SUnit";
					break;
				case IxteVexDevDrv.LookupTypes.CounterScaledFormat:
					strAttrName = "SFormat";
					break;
				case IxteVexDevDrv.LookupTypes.CounterScaledLimitProposal:
					strAttrName = "SLimitProposal";
					break;
				case IxteVexDevDrv.LookupTypes.CounterFeedbackEvents:
					strAttrName = "Feedback";
					break;
				case IxteVexDevDrv.LookupTypes.CounterProductLevel:
					strAttrName = "ProductLevel";
					break;
				case IxteVexDevDrv.LookupTypes.CounterIsResource:
					strAttrName = "IsResource";
					break;
				case IxteVexDevDrv.LookupTypes.CounterAllowValueReset:
					strAttrName = "AllowValueReset";
					break;
				case IxteVexDevDrv.LookupTypes.CounterTagCommand:
					strAttrName = "TagCmd";
					break;
				case IxteVexDevDrv.LookupTypes.CounterTagCommandPos:
					strAttrName = "TagCmdPos";
					break;
				case IxteVexDevDrv.LookupTypes.OptionIsModuleType:
					strAttrName = "NoOptionButModuleType";
					break;
				// LabelName is also the stem of the variant attributes LabelName_<param> that
				// LookupDescription tries first.
				case IxteVexDevDrv.LookupTypes.ModuleLabelNames:
					strAttrName = "LabelName";
					break;
				case IxteVexDevDrv.LookupTypes.ModuleClasses:
					strAttrName = "ModuleClass";
					break;
				case IxteVexDevDrv.LookupTypes.ModulePictureID:
					strAttrName = "PicID";
					break;
				case IxteVexDevDrv.LookupTypes.ModuleGenericPictureID:
					strAttrName = "PicGenID";
					break;
				case IxteVexDevDrv.LookupTypes.SetpointUnits:
					strAttrName = "Unit";
					break;
				case IxteVexDevDrv.LookupTypes.SetpointMappings:
					strAttrName = "Mapping";
					break;
				case IxteVexDevDrv.LookupTypes.SetpointPriority:
					strAttrName = "Prio";
					break;
			}
			return strAttrName;
		}

		/// <summary>
		/// Retrieves EDSERES ID to retrieve language dependendt information from ressource files
		/// </summary>
		private static string GetResourceID(IxteVexDevDrv.LookupTypes LookupType, string strCode, XmlNode Node, XmlAttribute Attr)
		{
			// Types without a case, such as CounterScaledFormat or SetpointPriority, keep an empty
			// prefix, which gives IDs starting with an underscore.
			string strResID = "";
			switch (LookupType)
			{
				case IxteVexDevDrv.LookupTypes.Replies:
					strResID = "RE";
					break;
				case IxteVexDevDrv.LookupTypes.ReplyInfos:
					strResID = "RE_I";
					break;
				case IxteVexDevDrv.LookupTypes.Events:
					strResID = "EV";
					break;
				case IxteVexDevDrv.LookupTypes.EventInfos:
					strResID = "EV_I";
					break;
				case IxteVexDevDrv.LookupTypes.StateMachines:
					strResID = "STM";
					break;
				case IxteVexDevDrv.LookupTypes.FeedbackEventCounter:
					strResID = "CNT";
					break;
				case IxteVexDevDrv.LookupTypes.EventSymbolicNames:
					strResID = "SN";
					break;
				case IxteVexDevDrv.LookupTypes.ListBuffers:
					strResID = "LI";
					break;
				case IxteVexDevDrv.LookupTypes.ListBufferInfos:
					strResID = "LI_I";
					break;
				case IxteVexDevDrv.LookupTypes.DiagBuffers:
					strResID = "DI";
					break;
				case IxteVexDevDrv.LookupTypes.DiagBufferInfos:
					strResID = "DI_I";
					break;
				case IxteVexDevDrv.LookupTypes.Counters:
					strResID = "CNT";
					break;
				case IxteVexDevDrv.LookupTypes.CounterInfos:
					strResID = "CNT_I";
					break;
				case IxteVexDevDrv.LookupTypes.CounterUnits:
					strResID = "CNT_U";
					break;
				case IxteVexDevDrv.LookupTypes.CounterScalings:
					strResID = "CNT_S";
					break;
				case IxteVexDevDrv.LookupTypes.CounterScaledUnits:
					strResID = "CNT_SU";
					break;
				case IxteVexDevDrv.LookupTypes.Options:
					strResID = "OPT";
					break;
				case IxteVexDevDrv.LookupTypes.OptionInfos:
					strResID = "OPT_I";
					break;
				case IxteVexDevDrv.LookupTypes.ModuleNames:
					strResID = "MODN";
					break;
				case IxteVexDevDrv.LookupTypes.ModuleInfos:
					strResID = "MODN_I";
					break;
				case IxteVexDevDrv.LookupTypes.ModuleLabelNames:
					strResID = "MODN_LN";
					break;
				case IxteVexDevDrv.LookupTypes.ModuleClasses:
					strResID = "MODN_MC";
					break;
				case IxteVexDevDrv.LookupTypes.SetpointNames:
					strResID = "SP";
					break;
				case IxteVexDevDrv.LookupTypes.SetpointInfos:
					strResID = "SP_I";
					break;
				case IxteVexDevDrv.LookupTypes.SetpointUnits:
					strResID = "SP_U";
					break;
				case IxteVexDevDrv.LookupTypes.SetpointMappings:
					strResID = "SP_M";
					break;
				case IxteVexDevDrv.LookupTypes.NotReadyNames:
					strResID = "NR";
					break;
				case IxteVexDevDrv.LookupTypes.NotReadyNames1:
					strResID = "NR1";
					break;
				case IxteVexDevDrv.LookupTypes.NotReadyNames2:
					strResID = "NR2";
					break;
				case IxteVexDevDrv.LookupTypes.NotReadyNames3:
					strResID = "NR3";
					break;
				case IxteVexDevDrv.LookupTypes.ProductNumbers:
					strResID = "PN";
					break;
			}


			//... shall match with xml format !!! ...
			if (LookupType != IxteVexDevDrv.LookupTypes.StateMachines)
			{
				// E.g. Events with code "42" give EV_42 and ReplyInfos with "7" give RE_I_7; state
				// machines append the STM attribute value instead, so a value S1 gives STM_S1.
				strResID = strResID + "_" + strCode;
			}
			else
			{
				//...state machine is an exception...
				strResID = strResID + "_" + Attr.Value;
			}

			// An optional ResIDExt attribute on the element appends one more suffix, so EV_42 with
			// ResIDExt "B" becomes EV_42_B.
			XmlAttribute xmlIDExt = Node.Attributes["ResIDExt"];
			if (xmlIDExt != null)
			{
				//..extension encountered
				strResID = strResID + "_" + xmlIDExt.Value;
			}

			return strResID;
		}


		/// <summary>
		/// Formats class driver strings with variable parameters if desired...
		/// </summary>
		/// <remarks>SAMPLE_FULL_POS/FORMAT_SMPLFULLPOS - too many specialized formats, move to customer driver ?</remarks>
		private static string FormatLookup(string strLookup, string strFormatType, string strParam)
		{
			// An unrecognized formatter name returns the text unchanged.
			int nFormatParam;
			switch (strFormatType)
			{
				// The whole parameter string replaces placeholder {0}; e.g. text "Slot {0}" with
				// parameter "3" gives "Slot 3".
				case "STD":
					strLookup = string.Format(strLookup, strParam);
					break;
				//special format for human readable sample full positions
				case "SMPLFULLPOS":
					nFormatParam = 0;
					// A non-numeric parameter leaves the text with its placeholders unfilled. For
					// 123456789, the divisions give {0}=1, {1}=23, {2}=4, {3}=56 and {4}=789,
					// splitting the digits from the left into groups of one, two, one, two and
					// three.
					if (int.TryParse(strParam, out nFormatParam) == true)
					{
						//... convert 
						strLookup = string.Format(strLookup,
							(nFormatParam) / 100000000,
							(nFormatParam) % 100000000 / 1000000,
							(nFormatParam) % 1000000 / 100000,
							(nFormatParam) % 100000 / 1000,
							(nFormatParam) % 1000);
					}
					break;
				//special format for tray types
				case "SMPLTRAYPOS":
					nFormatParam = 0;
					// The last digit becomes {1} and the rest becomes {0}, so 37 gives 3 and 7; a
					// non-numeric parameter leaves the text as it is.
					if (int.TryParse(strParam, out nFormatParam) == true)
					{
						//... convert 
						strLookup = string.Format(strLookup,
							(nFormatParam) / 10,
							(nFormatParam) % 10);
					}
					break;
			}
			return strLookup;
		}

		#endregion
	}
}
