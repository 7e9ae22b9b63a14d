using System;
using System.Xml;
using Agilent.InstrDiag.Properties;
using Agilent.InstrDiag.NetServices;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Data;
using System.Globalization;

namespace Agilent.InstrDiag.Data
{
    /// <summary>
    /// Helper functions for the repository data.
    /// </summary>
    static class RepoHelpers
    {
        /// <summary>
        /// This help in parsing the Repository.xml file. Some elements (Such as Name) are localized in the repository.xml, e.g.
        /// Name may appear twice the second time for the second localized language. All localizations should be availbale. This function
        /// looks for the localization based on the registry settings, looks if a localized version is avaialble, if not it takes the 
        /// english one as default. If both are not availbale the first found version is returned
        /// </summary>
        /// <param name="parent">The node for which we want to know which children have a localized version</param>
        /// <param name="elementName">The name of the element of which we want to read it's text</param>
        /// <returns>The text version of the element for the currently set localized language</returns>
        public static string GetLocalized(XmlNode parent, string elementName)
        {
            // get nodelist of element
            XmlNodeList nodeValue = parent.SelectNodes(elementName);
            // A node whose Lang matches wins, and a later match replaces an earlier one. A node
            // without Lang is kept only until a match appears. Nodes with a non-matching Lang are
            // never chosen, and with no candidate the caller gets "VALUE NOT DEFINED".
            XmlNode nodeValueTemp = null;
            // parse for localized version
            foreach (XmlNode node in nodeValue)
            {
                // check if localized node
                if (node.Attributes["Lang"] != null)
                {
                    // Compares only two-letter codes, so "de-AT" matches a "de-DE" setting. An
                    // unknown culture name makes CultureInfo throw.
                    if (new CultureInfo(node.Attributes["Lang"].InnerText).TwoLetterISOLanguageName == new CultureInfo(AppSet.Settings.Language).TwoLetterISOLanguageName)
                    {
                        nodeValueTemp = node;
                    }
                }
                else
                {
                    if (nodeValueTemp == null)
                    {
                        nodeValueTemp = node;
                    }
                }
            }
            // if localized text found return it
            if (nodeValueTemp != null)
                return nodeValueTemp.InnerText;
            else
                return "VALUE NOT DEFINED";
        }

        /// <summary>
        /// Used by the UpdateUI so the packages have a nicer Version display string, which is not the default version object formating
        /// </summary>
        /// <param name="version">The version object</param>
        /// <param name="format">The text format string</param>
        /// <returns>Formated version string, First.Second.Build.Revision</returns>
        public static string VersionToNiceString(Version version, string format)
        {
            // Precondition
            if (string.IsNullOrEmpty(format))
                return version.ToString();

            // Tokens are replaced literally, and an unset Build or Revision prints -1. For
            // example, "#MAJOR#.#MINOR#.#BUILD#" with version 3.1 gives "3.1.-1".
            string ret = format.Replace("#MAJOR#", version.Major.ToString());
            ret = ret.Replace("#MINOR#", version.Minor.ToString());
            ret = ret.Replace("#BUILD#", version.Build.ToString());
            ret = ret.Replace("#REVISION#", version.Revision.ToString());

            return ret;
        }
    }
}
