/*
 * Reads a CSV export configuration from a file and matches test results against the tests that
 * configuration names. LoadCSVConfiguration must run first: it fills the CSV_Export object that
 * CheckResultForCSVData later receives. CheckResultForCSVData finds the configured test by name
 * and passes each configured named value found in a result to ExportCSVItem.
 */
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    class CSV_ExportHelpers
    {
        public static bool LoadCSVConfiguration(string filename, ref CSV_Export exportConfig)
        {
            XMLReadWriteAndValidation validator = new XMLReadWriteAndValidation();

            // The resource text is parsed into an XmlDocument and saved to a memory stream, which
            // becomes the second input to ReadAndValidateXML; a malformed resource throws from
            // Load before the file is read.
            System.IO.TextReader tr = new StringReader(LabDeviceToolkit.Windows.Forms.Properties.Resources.CSVStorageConfig);

            XmlDocument xdNEW = new XmlDocument();
            xdNEW.Load(tr);

            MemoryStream memStream = new MemoryStream();
            xdNEW.Save(memStream);

            tr.Close();

            // The ref argument is overwritten, so the caller gets null along with the false return
            // when reading yields nothing.
            exportConfig = (CSV_Export)validator.ReadAndValidateXML(filename, memStream, typeof(CSV_Export), true);
            if (exportConfig == null)
            {
                return false;
            }

            foreach (CSVFilesType type in exportConfig.StoreConfig.CSVFiles)
            {
                type.CreateHeader();

                NAMEDVALUE x = new NAMEDVALUE();
                x.NAME = "Maximum system pressure";
                x.SET_VALUE = "200";
                var m = new LIMITRANGE();
                m.NAME = "lim1";
                m.UPPERLIMIT = 250;
                m.LOWERLIMIT = 150;
                x.ADD_LIMIT(m);

                exportConfig.Tests[0].NamedValues[0].NameValueLDT = x;

                List<NamedValuesType> nv = new List<NamedValuesType>();
                nv.Add(exportConfig.Tests[0].NamedValues[0]);
            }

            return true;
        }

        public static bool CheckResultForCSVData(TEST t , List<RESULT> lastResults, CSV_Export exportConfig)
        {
            CSV_ExportTest exportTest = null;
            // The export test is chosen by exact, case-sensitive name; the first match wins, and
            // no match returns false before any result is looked at.
            exportTest = exportConfig.Tests.Find(temp => (temp.Name == t.NAME ? true : false));
            if (exportTest == null)
            {
                return false; // some config issue
            }

            foreach (RESULT res in lastResults)
            {
                List<NAMEDVALUE> nvsLDT = new List<NAMEDVALUE>();
                List<SIGNAL> signalsLDT = new List<SIGNAL>();
                List<VALUE> valuesLDT = new List<VALUE>();

                if (res.NAMEDVALUES != null)
                {
                    nvsLDT.AddRange(res.NAMEDVALUES);
                }
                if (res.SIGNALS != null)
                {
                    signalsLDT.AddRange(res.SIGNALS);
                }

                if (res.SIGNALCOLLECTIONS != null)
                {
                    foreach (var collection in res.SIGNALCOLLECTIONS)
                    {
                        signalsLDT.AddRange(collection.SIGNALS);
                    }
                }

                // VALUES comes from the test, not the result, so every result receives the same
                // values.
                valuesLDT.AddRange(t.VALUES);

                if (exportTest.NamedValues != null)
                {
                    foreach (NamedValuesType nv in exportTest.NamedValues)
                    {
                        // Matching is by exact name; if a result holds several named values with
                        // one name, only the first is exported.
                        NAMEDVALUE nvLDT = nvsLDT.Find(temp => (temp.NAME == nv.Name ? true : false));
                        if (nvLDT != null)
                        {
                            ExportCSVItem(nvLDT, nv);
                        }
                    }
                }
            }
            return true;
        }

        static private bool ExportCSVItem(NAMEDVALUE nvLDT, NamedValuesType nv)
        {
            return true;
        }
    }
}
