using System.Collections;
using System.Collections.Generic;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// A named report parameter with its values.
    /// </summary>
    public class LabReportParameter
    {
        public LabReportParameter(string name, params string[] values)
        {
            Name = name;
            Values = new List<string>(values);
        }

        public string Name { get; private set; }

        public List<string> Values { get; private set; }
    }

    /// <summary>
    /// Data of a sub-report that a report provider fills: the report's name and its data sources.
    /// </summary>
    public class AddonReportProcessingEventArgs
    {
        public AddonReportProcessingEventArgs(string reportPath, IList dataSources)
        {
            ReportPath = reportPath;
            DataSources = dataSources;
        }

        public AddonReportProcessingEventArgs(string reportPath, IList dataSources, IDictionary<string, LabReportParameter> parameters) : this(reportPath, dataSources)
        {
            Parameters = parameters;
        }

        /// <summary>
        /// The sub-report's parameters by name.
        /// </summary>
        public IDictionary<string, LabReportParameter> Parameters { get; private set; }

        public string ReportPath { get; private set; }

        public IList DataSources { get; private set; }
    }
}
