using System.Xml;

namespace Agilent.InstrDiag.Reporting
{    
    /// <summary>
    /// This interface must be implemented to apply any changes to the report template
    /// </summary>
    public interface ITemplatePreprocesor
    {
        /// <summary>
        /// Apply a change to the report template
        /// </summary>
        /// <param name="reportResourceName">name of the template resource</param>
        /// <param name="reportDocument">xml document of the applicable template</param>
        void Apply(string reportResourceName, XmlDocument reportDocument);
    }
}
