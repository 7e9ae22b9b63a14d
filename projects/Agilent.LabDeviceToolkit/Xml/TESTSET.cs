namespace Agilent.LabDeviceToolkit.Xml {
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Text;
    using Agilent.LabDeviceToolkit.Xml.Reporting;
    using System.Windows.Forms;
    using System.Reflection;
    using System.Diagnostics;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class TESTSET {

        private List<TEST> _tests;
        
        /// <remarks/>
        public string DESCRIPTION;
        
        /// <remarks/>
        public HELPFILE HELPFILE;
        
        /// <remarks/>
        public DATAHANDLING DATAHANDLING;
        
        /// <remarks/>
        public RESULT_LOG_CONFIGURATION RESULT_LOG_CONFIGURATION;
        
        /// <remarks/>
        public INSTRUMENTCONTEXT INSTRUMENTCONTEXT;
        
        /// <remarks/>
        public PRIVATEDATA PRIVATEDATA;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("EXTERNAL_UI")]
        public EXTERNAL_UI[] EXTERNAL_UI;
        
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TEST", typeof(TEST))]
        [System.Xml.Serialization.XmlElementAttribute("TESTGROUP", typeof(TESTGROUP))]
        public object[] Items;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ASSEMBLY_INFO", IsNullable=false)]
        public ASSEMBLY_INFO[] ASSEMBLY_INFOS;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("TESTENVIRONMENT", IsNullable=false)]
        public TESTENVIRONMENT[] TESTENVIRONMENTS;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("LOG_ENTRY", IsNullable=false)]
        public LOG_ENTRY[] LOGLINE_HISTORY;
        
        /// <remarks/>
        public TRACING TRACING;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SHOWTREE;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SHOWLOG;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SHOWHELP;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool SHOWPRINT;        

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SHOWEXTERNALUI;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool FULLSCREEN;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SHOWRESULTNAVIGATOR;        

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NAME_LOCALIZED;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RESOURCES_LIBNAME;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DEBUG;

        public TEST[] Tests
        {
            get
            {
                if (_tests == null)
                {
                    _tests = new List<TEST>();
                    for (int i = 0; this.Items != null && i < this.Items.Length; i++)
                    {
                        if (Items[i] is TEST)
                            _tests.Add(Items[i] as TEST);
                        else if (Items[i] is TESTGROUP)
                            foreach (TEST test in (Items[i] as TESTGROUP).TEST)
                                _tests.Add(test);
                    }
                }
                return _tests.ToArray();
            }
        }

        /// <summary>
        /// Method to serialize a testSet obj to a directory
        /// </summary>
        /// <param name="dirPath">the target directory</param>
        /// <param name="fileName">the corresponding filename</param>
        public void SerializeToFile(string dirPath, string fileName)
        {
            if (dirPath == null)
                throw new ArgumentNullException("dirPath");
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            SerializeTestset(dirPath, fileName, true);
        }

        /// <summary>
        /// Method to serialize a testSet obj to a directory
        /// </summary>
        /// <param name="dirPath">the target directory</param>
        /// <param name="fileName">the corresponding filename</param>
        public void SerializeToXMLFile(string dirPath, string fileName)
        {
            if (dirPath == null)
                throw new ArgumentNullException("dirPath");
            if (fileName == null)
                throw new ArgumentNullException("fileName");

            SerializeTestset(dirPath, fileName, false);
        }

        XmlSerializer CreateSerializer()
        {
            int i = 0;
            DateTime start = DateTime.Now;

            // serialize signals
            foreach (object item in Items ?? new object[0])
            {
                if (item is TEST)
                    SerializeSignalsOfTest(item as TEST);
                else if (item is TESTGROUP)
                    foreach (TEST test in (item as TESTGROUP).TEST)
                        SerializeSignalsOfTest(test);
            }

            if (TRACING != null)
                TRACING.SerializeTracingToXMLElement();

            //serialize assembliyInfo
            System.Reflection.Assembly[] assems = System.AppDomain.CurrentDomain.GetAssemblies();
            ASSEMBLY_INFOS = new ASSEMBLY_INFO[assems.Length + 1];

            for (i = 0; i < assems.Length; i++)
            {
                ASSEMBLY_INFOS[i] = new ASSEMBLY_INFO();
                ASSEMBLY_INFOS[i].ASSEMBLY_FILENAME = assems[i].ManifestModule.Name;
                ASSEMBLY_INFOS[i].ASSEMBLY_VERSION = assems[i].GetName().Version.ToString();

                try
                {
                    if (assems[i].ManifestModule is System.Reflection.Emit.ModuleBuilder)
                        continue;

                    if (!string.IsNullOrEmpty(assems[i].Location))
                    {
                        FileVersionInfo assemblyFileInfo = FileVersionInfo.GetVersionInfo(assems[i].Location);
                        ASSEMBLY_INFOS[i].ASSEMBLY_FILEVERSION = assemblyFileInfo.FileVersion;
                    }
                }
                catch (Exception e)
                {
                    System.Diagnostics.Debug.WriteLine(e.ToString());
                }
            }

            return new XmlSerializer(typeof(TESTSET));
        }

        void SerializeTestset(string dirPath, string fileName, bool zipIt)
        {
            DirectoryInfo dirInfo = null;
            FileStream stream = null;
            GZipStream zipStream = null;
            XmlSerializer serializer = null;

            dirInfo = new DirectoryInfo(dirPath);
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }

            stream = new FileStream(dirInfo.FullName + "\\" + fileName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);

            try
            {
                serializer = CreateSerializer();

                if (zipIt)
                {
                    zipStream = new GZipStream(stream, CompressionMode.Compress);
                    serializer.Serialize(zipStream, this);
                }
                else
                    serializer.Serialize(stream, this);
            }
            finally
            {
                if (zipStream != null)
                    zipStream.Close();
                stream.Close();
            }
        }

        public MemoryStream SerializeTestsetToStream()
        {
            MemoryStream stream = null;

            stream = new MemoryStream();

            XmlSerializer serializer;

            serializer = CreateSerializer();

            serializer.Serialize(stream, this);

            //Setzt den Stream zurück
            stream.Position = 0;

            return stream;
        }

        void SerializeSignalsOfTest(TEST test)
        {
            if (test.RESULTS != null)
            {
                foreach (RESULT result in test.RESULTS)
                {
                    if (result != null)
                    {
                        if (result.SIGNALS != null)
                        {
                            foreach (SIGNAL signal in result.SIGNALS)
                                signal.SerializeSignalData();
                        }
                        if (result.SIGNALCOLLECTIONS != null)
                        {
                            foreach (SIGNALCOLLECTION signalCol in result.SIGNALCOLLECTIONS)
                            {
                                if (signalCol.SIGNALS != null)
                                {
                                    foreach (SIGNAL signal in signalCol.SIGNALS)
                                        signal.SerializeSignalData();
                                }
                            }
                        }
                    }
                }
            }
        }

        public static void DeserializeSignalsOfTestSet(ref TESTSET testSet)
        {
            foreach (TEST test in testSet.Tests)
            {
                if (test.RESULTS != null && test.RESULTS.Length != 0)
                {
                    for (int x = 0; x < test.RESULTS.Length; x++)
                    {
                        RESULT result = test.RESULTS[x];
                        DeserializeSignals(ref result);
                    }
                }
            }
        }

        static void DeserializeSignals(ref RESULT actResult)
        {
            if (actResult.SIGNALS != null)
            {
                List<SIGNAL> allSignals = new List<SIGNAL>(new SIGNALS(actResult).SIGNAL);
                RemoveBase64Signal(ref allSignals);

                if (allSignals.Count > 0)
                    actResult.SIGNALS = allSignals.ToArray();
                else
                    actResult.SIGNALS = null;
            }

            if (actResult.SIGNALCOLLECTIONS != null)
            {
                List<SIGNALCOLLECTION> colls = new List<SIGNALCOLLECTION>(new SIGNALCOLLECTIONS(actResult).SIGNALCOLLECTION);

                for (int i = 0; i < colls.Count; i++)
                {
                    SIGNALCOLLECTION signalCol = colls[i];
                    List<SIGNAL> signals = signalCol.SIGNALS != null ? new List<SIGNAL>(signalCol.SIGNALS) : new List<SIGNAL>();

                    RemoveBase64Signal(ref signals);

                    if (signals.Count > 0)
                        signalCol.SIGNALS = signals.ToArray();
                    else
                        signalCol.SIGNALS = null;
                }

                colls.RemoveAll(delegate(SIGNALCOLLECTION temp) { return temp.SIGNALS == null; });
                if (colls.Count > 0)
                    actResult.SIGNALCOLLECTIONS = colls.ToArray();
                else
                    actResult.SIGNALCOLLECTIONS = null;
            }
        }

        //Special Base64 signals will be removed
        static void RemoveBase64Signal(ref List<SIGNAL> sigs)
        {
            sigs.RemoveAll(delegate(SIGNAL sig) { return sig.SIGNALDATA_Y == null; });

            foreach (SIGNAL signal in sigs)
            {
                signal.SIGNALDATA_Y = null;
                signal.SIGNALDATA_X = null;
            }
        }

        /// <summary>
        /// Deserializer method for local testset files(XML)
        /// </summary>
        /// <param name="fullFilePath"></param>
        public static TESTSET DeSerializeTestsetXML(string fullFilePath)
        {
            if (fullFilePath == null)
                throw new ArgumentNullException("fullFilePath");

            TESTSET testSet = null;
            XmlTextReader xmlReader = null;
            XmlSerializer serializer = null;
            GZipStream zipStream = null;
            bool isNoneZipped = false;

            FileInfo fileInfo = new FileInfo(fullFilePath);

            if (fileInfo.Exists)
            {
                using (FileStream stream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    xmlReader = new XmlTextReader(stream);
                    xmlReader.XmlResolver = null;
                    serializer = new XmlSerializer((new TESTSET()).GetType());

                    try
                    {
                        isNoneZipped = serializer.CanDeserialize(xmlReader);
                    }
                    catch (XmlException)
                    {
                        isNoneZipped = false;
                    }

                    if (isNoneZipped)
                    {
                        try
                        {
                            testSet = (TESTSET)serializer.Deserialize(xmlReader);
                            if (testSet.INSTRUMENTCONTEXT == null)
                                testSet.INSTRUMENTCONTEXT = new INSTRUMENTCONTEXT();
                        }
                        catch (InvalidOperationException)
                        {
                            testSet = null;
                        }
                    }
                    else
                    {
                        using (FileStream fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            zipStream = new GZipStream(fs, CompressionMode.Decompress);

                            try
                            {
                                xmlReader = new XmlTextReader(zipStream);
                            }
                            catch (InvalidDataException)
                            {
                                return null;
                            }
                            catch (IOException)
                            {
                                return null;
                            }
                            xmlReader.XmlResolver = null;

                            serializer = new XmlSerializer(typeof(TESTSET));

                            bool canDeserialize = false;
                            try
                            {
                                canDeserialize = serializer.CanDeserialize(xmlReader);
                            }
                            catch (InvalidDataException)
                            {
                                return null;
                            }
                            catch (IOException)
                            {
                                return null;
                            }

                            if (canDeserialize)
                            {
                                try
                                {
                                    testSet = (TESTSET)serializer.Deserialize(xmlReader);
                                }
                                catch (InvalidOperationException)
                                {
                                    testSet = null;
                                }
                            }
                        }
                    }
                }
            }

            return testSet;
        }

        /// <summary>
        /// Deserializer method for testset files provided by memory stream(XML).
        /// </summary>
        /// <param name="testSetStream">The memory stream.</param>
        /// <returns>The deserialized testset.</returns>
        public static TESTSET DeSerializeTestsetXML(MemoryStream testSetStream)
        {
            if (testSetStream == null)
                throw new ArgumentNullException("testSetStream");

            TESTSET testSet = null;
            XmlTextReader xmlReader = null;
            XmlSerializer serializer = null;
            bool isNoneZipped = false;

            xmlReader = new XmlTextReader(testSetStream);
            xmlReader.XmlResolver = null;
            serializer = new XmlSerializer((new TESTSET()).GetType());

            try
            {
                isNoneZipped = serializer.CanDeserialize(xmlReader);
            }
            catch (XmlException)
            {
                isNoneZipped = false;
            }

            if (isNoneZipped)
            {
                try
                {
                    testSet = (TESTSET)serializer.Deserialize(xmlReader);
                    if (testSet.INSTRUMENTCONTEXT == null)
                        testSet.INSTRUMENTCONTEXT = new INSTRUMENTCONTEXT();
                }
                catch (InvalidOperationException)
                {
                    testSet = null;
                }
            }

            return testSet;
        }

        /// <summary>
        /// Deserialize method for local testset files(XML)
        /// </summary>
        /// <param name="fullFilePath"></param>
        /// <param name="readMode">mode => 0 (default) decides automatically if file is compressed or not</param>
        /// <returns>xml data as string</returns>
        public static String DeSerializeTestsetXML(string fullFilePath, int readMode)
        {
            if (fullFilePath == null)
                throw new ArgumentNullException("fullFilePath");

            string data = "";
            FileInfo fileInfo = new FileInfo(fullFilePath);
            XmlTextReader xmlReader = null;
            XmlSerializer serializer = null;

            if (fileInfo.Exists)
            {
                if (readMode == 0)
                {
                    using (FileStream stream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        xmlReader = new XmlTextReader(stream);
                        xmlReader.XmlResolver = null;
                        serializer = new XmlSerializer((new TESTSET()).GetType());

                        try
                        {
                            if (serializer.CanDeserialize(xmlReader))
                                readMode = 1;
                        }
                        catch (XmlException)
                        {
                            readMode = 2;
                        }
                    }
                }
                switch (readMode)
                {
                    case 1://read plain (unzipped) XML file
                        using (FileStream stream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                            {
                                data = reader.ReadToEnd();
                            }
                        }
                        break;

                    case 2://read zipped (and encoded) XML file
                        using (FileStream stream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (GZipStream zipStream = new GZipStream(stream, CompressionMode.Decompress))
                            {
                                using (StreamReader reader = new StreamReader(zipStream, Encoding.UTF8))
                                {
                                    data = reader.ReadToEnd();
                                }
                            }
                        }
                        break;
                }
            }            
            return data;
        }

        #region ReportHandling
        public void PrintResults(int testID, int resultID, Panel parentPanel)
        {
            PrintResults(testID, resultID, false, false, false, false, parentPanel);
        }

        public void PrintResults(int testID, int resultID, Panel parentPanel, ReportViewerOptions reportViewerOptions)
        {
            PrintResults(testID, resultID, false, false, false, false, parentPanel, reportViewerOptions);
        }

        public void PrintResults(int testID, int resultID, bool printValues, bool printSteps, bool printSignals, Panel parentPanel)
        {
            PrintResults(testID, resultID, true, printValues, printSteps, printSignals, parentPanel);
        }

        public void PrintResults(int testID, int resultID, bool printValues, bool printSteps, bool printSignals, Panel parentPanel, ReportViewerOptions reportViewerOptions)
        {
            PrintResults(testID, resultID, true, printValues, printSteps, printSignals, parentPanel, reportViewerOptions);
        }

        public void PrintResults(int testID, int resultID, bool printNamedValues, bool printValues, bool printSteps, bool printSignals, Panel parentPanel)
        {
            ReportViewerOptions reportViewerOptions = ReportViewerOptions.PrintButton | ReportViewerOptions.ExportButton | ReportViewerOptions.SearchButton;
            PrintResults(testID, resultID, printNamedValues, printValues, printSteps, printSignals, parentPanel, reportViewerOptions);
        }

        public void PrintResults(int testID, int resultID, bool printNamedValues, bool printValues, bool printSteps, bool printSignals, Panel parentPanel, ReportViewerOptions reportViewerOptions)
        {
            ReportCreator reportCreator = new ReportCreator();
            reportCreator.PrintResults(this, new InitReportSettings()
            {
                TestID = testID,
                ResultID = resultID,
                PrintNamedValues = printNamedValues,
                PrintValues = printValues,
                PrintSteps = printSteps,
                PrintSignals = printSignals,
                ParentPanel = parentPanel,
                ReportViewerOptions = reportViewerOptions
            });
        }

        public void PrintResults(InitReportSettings settings)
        {
            ReportCreator reportCreator = new ReportCreator();
            reportCreator.PrintResults(this, settings);
        }
        #endregion

        /// <summary>
        /// Method to load the current common Testset-Schema into memory
        /// </summary>
        /// <returns>return memoryStream-ref of loaded Schema</returns>
        public static MemoryStream GetTestsetSchema()
        {
            return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Agilent.LabDeviceToolkit.Xml.XSD.XsdResources.LabDeviceToolkit_TestSet));
        }

        /// <summary>
        /// Method to load the current Testset-JALTERIX-Extension-Schema into memory
        /// </summary>
        /// <returns>return memoryStream-ref of loaded Schema</returns>
        public static MemoryStream GetJalterixSpecificSchema()
        {
            return new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(Agilent.LabDeviceToolkit.Xml.XSD.XsdResources.LabDeviceToolkit_JALTERIX_Specific));
        }

        public TESTSET()
        {
            this.SHOWTREE = true;
            this.SHOWLOG = true;
            this.SHOWHELP = true;
            this.SHOWPRINT = true;
            this.SHOWEXTERNALUI = false;
            this.FULLSCREEN = false;
            this.SHOWRESULTNAVIGATOR = false;
            this.DEBUG = false;
        }
    }
}
