/*
 * Builds a plain-text report (an "error=" line, one "key=value" line per property, then the
 * exception's text with its stack) and uploads it in one call under app id 577.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Agilent.InstrDiag.NetServices
{
    /// <summary>
    /// Sends an exception with its error number and properties to the server.
    /// </summary>
    public class ExceptionReporter
    {
        private const uint HERMES_APPID_EXCEPTION = 577;

        public void ReportException(int errorNumber, Exception exception, Dictionary<string, string> properties)
        {
            StringBuilder report = new StringBuilder();
            report.AppendLine("error=" + errorNumber);
            // properties must not be null; values are written unchanged.
            foreach (KeyValuePair<string, string> property in properties)
            {
                report.AppendLine(property.Key + "=" + property.Value);
            }
            report.AppendLine(exception.ToString());
            using (HermesClient client = new HermesClient { AppId = HERMES_APPID_EXCEPTION })
            {
                client.Upload(report.ToString());
            }
        }
    }
}
