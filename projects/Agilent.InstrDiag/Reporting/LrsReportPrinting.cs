/*
 * Turns a test set into a PDF report and proposes a file name for it. CreatePDF hands the test set
 * and the selected test and result ids to a report viewer and returns its print result.
 * GetFileNameProposal builds a name from the test or set name plus the UTC start time of the first
 * result. RemoveInvalidFileNameCharsAndLimitLength then cleans that name and cuts it to fit the
 * space left after the directory and the extension.
 */
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Agilent.InstrDiag.Reporting
{
    /// <summary>
    /// Provides functions to convert test sets and test reports into single results.
    /// </summary>
    public class LrsReportPrinting
    {
        public static bool CreatePDF(TESTSET testSet, int testId, int resultId, string pdfFileNameWithPath)
        {
            // The viewer is disposed as soon as PrintAsPDF returns, so all three properties must
            // be set before printing inside this block.
            using (LrsReportViewer lrsReportViewer = new LrsReportViewer())
            {
                lrsReportViewer.TestSet = testSet;
                lrsReportViewer.TestId = testId;
                lrsReportViewer.ResultId = resultId;
                return lrsReportViewer.PrintAsPDF(pdfFileNameWithPath);
            }
        }

        /// <summary>
        /// Actually Reporting belongs to Common assembly. But in this case it is very
        /// LRS specific and needs additional functions in _Test and _Result which will
        /// provide only little use in other applications.
        /// </summary>
        public static string GetFileNameProposal(TESTSET testSet, string directory, string extension)
        {
            // Normalises the extension, so "pdf" becomes ".pdf"; a null or empty extension is left
            // as it is.
            if (!string.IsNullOrEmpty(extension) && !extension.StartsWith("."))
                extension = "." + extension;

            if (testSet == null)
            {
                return "Unknown" + extension;
            }
            else
            { 

                if (testSet.Tests == null || testSet.Tests.Length == 0)
                {
                    return "NoResult" + extension;
                }

                string name;

                // A single test is named after its localized UI name; several tests use the set's
                // localized name, falling back to its plain NAME.
                if (testSet.Tests.Length == 1)
                    name = testSet.Tests[0].NameForLocalizedUI;
                else
                {
                    name = string.IsNullOrEmpty(testSet.NAME_LOCALIZED) ? testSet.NAME : testSet.NAME_LOCALIZED;
                }

                if (string.IsNullOrEmpty(name))
                    name = "Unnamed";

                name = name.Replace(' ', '_');

                string dateString = string.Empty;

                // The first test that has at least one result supplies the timestamp, e.g.
                // "20240101T120000UTC"; later tests are ignored.
                for (int i = 0; i < testSet.Tests.Length; i++)
                {
                    if (testSet.Tests[i].RESULTS.Length > 0)
                    {
                        dateString = testSet.Tests[i].RESULTS[0].TESTSTARTTIME.ToUniversalTime().ToString("yyyyMMddTHHmmss") + "UTC";
                        break;
                    }
                }

                if (string.IsNullOrEmpty(dateString))
                    dateString = Convert.ToString(new DateTime(0), CultureInfo.InvariantCulture);

                if (!string.IsNullOrEmpty(directory) && !directory.EndsWith("\\"))
                    directory = directory + "\\";

                // Budget for the name part, e.g. directory "C:\Out\" (7) and ".pdf" (4) leave
                // 248-7-4 = 237 characters; Math.Max keeps it from going negative.
                int maxNameLength = Math.Max(0, 248 - (directory ?? string.Empty).Length - (extension ?? string.Empty).Length);
                // The extension is sanitized with its own length as the limit, so it is never
                // shortened, only cleaned.
                return directory + RemoveInvalidFileNameCharsAndLimitLength(name + "-" + dateString, maxNameLength) + RemoveInvalidFileNameCharsAndLimitLength(extension, (extension ?? string.Empty).Length);
            }
        }

		public static string RemoveInvalidFileNameCharsAndLimitLength(string fileName, int maxLength)
		{
			if (string.IsNullOrEmpty(fileName))
				return fileName;

			foreach (var c in Path.GetInvalidFileNameChars())
				fileName = fileName.Replace(c.ToString(), "_");

			// Cuts to maxLength only when the cleaned name is longer; a maxLength of zero yields
			// an empty string.
			return fileName.Substring(0, Math.Min(fileName.Length, maxLength));
		}
    }
}
