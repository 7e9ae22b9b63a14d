using System.Collections.Generic;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    /// <summary>
    /// Helper for dealing with Enhanced Procedure Content, TESTVALUEs, LIMITs, JUMPSTEPs and final RESULTVALUEs, 
    /// ACTSIGNALs, SIGNALCOLLECTIONs and ACTTABLEs
    /// 
    /// This class provides for the examination and modification of template (pre-test) and actual (post-test) 
    /// data in .set and .res files respectively. Dervied from TestScriptWrapper classes.
    /// 
    /// Companion to LCEnhanced (the method provider) and DataSignal (provides methods to collect and modify 
    /// acquired signal data).
    /// </summary>
    public class TestXmlData
    {
        // test specific data
        private LCEnhanced m_test;
        private LC_EnhancedProcedure m_enhancedProc;
        private TESTRESULT m_testResult;

        // test data collections
        public SortedList<string, DataTestValue> TestValues;
        public SortedList<string, DataLimit> Limits;
        public SortedList<string, DataResultValue> ResultValues;
        public SortedList<string, DataSignalCollection> SignalCollections;
        public SortedList<string, DataSignal> Signals;
        public SortedList<string, DataTable> Tables;

        #region Constructor

        /// <summary>
        /// Evaluates test.TestResult before the body runs, so a null test throws
        /// NullReferenceException here.
        /// </summary>
        internal TestXmlData(LCEnhanced test) : this(test, test.TestResult)
        {
        }

        /// <summary>
        /// TestValues and Limits are filled at once; result values, signals and tables wait for
        /// ResetOutVars.
        /// </summary>
        internal TestXmlData(LCEnhanced test, TESTRESULT testResult)
        {
            m_test = test;
            m_testResult = testResult;
            m_enhancedProc = test.PluginDef;

            TestValues = new SortedList<string, DataTestValue>();
            Limits = new SortedList<string, DataLimit>();
            if (m_enhancedProc.Data != null)
            {
                if (m_enhancedProc.Data.TestValues != null)
                    foreach (TestValue d in m_enhancedProc.Data.TestValues)
                        TestValues.Add(d.ID, new DataTestValue(this, d, test));

                if (m_enhancedProc.Data.Limits != null)
                    foreach (LimitBase d in m_enhancedProc.Data.Limits)
                        Limits.Add(d.ID, new DataLimit(this, d, test));
            }

            // Don't create these until user indicates it is the right time.
            ResultValues = new SortedList<string, DataResultValue>();
            SignalCollections = new SortedList<string, DataSignalCollection>();
            Signals = new SortedList<string, DataSignal>();
            Tables = new SortedList<string, DataTable>();
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Copies actual data from m_test.PluginData to appropriate record in the epc data.
        /// Used mainly by RunTest.
        /// </summary>
        /// <param name="test"></param>
        /// <param name="epc"></param>
        public static bool CopyActDataToEPC(LCEnhanced test, LC_EnhancedProcedure epc)
        {
            // Stays false unless some copy throws; a value whose ID is missing from the test is
            // skipped without setting it.
            bool conversionError = false;

            // A null test or null PluginData returns false, even though nothing was copied.
            if ((test != null) && (test.PluginData != null) && (epc.Data != null))
            {
                // Copy Actual Data to the EPC ResultValues
                if ((epc.Data.ResultValues != null) && (test.PluginData.ResultValues != null))
                    foreach (ResultValue d in epc.Data.ResultValues)
                    {
                        // Find the appropriate item in the PluginData.ResutValues list


                        if (test.PluginData.ResultValues.ContainsKey(d.ID))
                            try
                            {
                                // Contained in the list - get it
                                d.Value.Val = test.PluginData.ResultValues[d.ID].ValueStr;
                            }
                            catch
                            {
                                // A failed item is recorded and the loop goes on, so the remaining
                                // values are still copied.
                                conversionError = true;
                            }
                    }

                // Copy Actual Data to the EPC TestValues
                if ((epc.Data.TestValues != null) && (test.PluginData.TestValues != null))
                    foreach (TestValue d in epc.Data.TestValues)
                    {
                        // Find the appropriate item in the PluginData.TestValues list
                        if (test.PluginData.TestValues.ContainsKey(d.ID))
                            try
                            {
                                // Contained in the list - get it
                                d.Value.Val = test.PluginData.TestValues[d.ID].ValueStr;
                            }
                            catch
                            {
                                conversionError = true;
                            }
                    }
            }
            return conversionError;
        }


        /// <summary>
        /// Copies epc Act data to the test being loaded - result, signals, signal collections and tables.
        /// </summary>
        /// <param name="test"></param>
        /// <param name="epc"></param>
        public static void CopyEPCDataToActData(LCEnhanced test, LC_EnhancedProcedure epc)
        {
            if (epc.Data == null)
                return;

            // Copy Actual Data to the EPC ResultValues
            if (epc.Data.ResultValues != null)
                foreach (ResultValue d in epc.Data.ResultValues)
                {
                    // Find the appropriate item in the PluginData.ResutValues list
                    if (test.PluginData.ResultValues.ContainsKey(d.ID))
                        // Contained in the list - get it
                        test.PluginData.ResultValues[d.ID].ValueStr = d.Value.Val;
                }

            // Copy Actual Data to the EPC TestValues
            if (epc.Data.TestValues != null)
                foreach (TestValue d in epc.Data.TestValues)
                {
                    // Find the appropriate item in the PluginData.TestValues list
                    if (test.PluginData.TestValues.ContainsKey(d.ID))
                        // Contained in the list - get it
                        test.PluginData.TestValues[d.ID].ValueStr = d.Value.Val;
                }
        }

        #endregion

        /// <summary>
        /// Resets ActResultValues for each result value in the EPC data (in ACTDATA portion of the .res file).
        /// User should call ResetOutVars as soon as test opertion indicates it would be best to collect and initialize
        /// result, signal collections and signals, and tables of data acquired for a test run.
        /// </summary>
        internal void ResetOutVars()
        {
            // Takes the test's result only if none was passed or set earlier; an existing result
            // is kept.
            if (m_testResult == null) m_testResult = m_test.TestResult;

            // Clearing first lets this run again for a new test run without duplicate-key
            // failures.
            ResultValues.Clear();
            SignalCollections.Clear();
            Signals.Clear();
            Tables.Clear();

            if (m_enhancedProc.Data != null)
            {
                if (m_enhancedProc.Data.ResultValues != null)
                    foreach (ResultValue d in m_enhancedProc.Data.ResultValues)
                    {
                        ResultValues.Add(d.ID, new DataResultValue(this, d, m_test));
                    }

                if (m_enhancedProc.Data.Signals != null)
                    foreach (Signal d in m_enhancedProc.Data.Signals)
                    {
                        Signals.Add(d.ID, new DataSignal(this, d, m_test));
                    }

                if (m_enhancedProc.Data.SignalCollections != null)
                    foreach (SignalCollection d in m_enhancedProc.Data.SignalCollections)
                    {
                        // Each collection's member signals also go into the flat Signals list,
                        // linked back to their collection; an ID that is already a stand-alone
                        // signal makes Add throw.
                        SignalCollections.Add(d.ID, new DataSignalCollection(this, d, m_test));

                        // Add each signl as one of the signals in the collection
                        foreach (Signal sig in d.Signals)
                            Signals.Add(sig.ID, new DataSignal(this, sig, m_test, SignalCollections[d.ID]));
                    }

                if (m_enhancedProc.Data.Tables != null)
                    foreach (Table d in m_enhancedProc.Data.Tables)
                    {
                        Tables.Add(d.ID, new DataTable(this, d, m_test));
                    }
            }
        }

        /// <summary>
        /// Gets factors based on factor property val in params
        /// </summary>
        /// <param name="params"></param>
        /// <returns></returns>
        internal static double[] GetFactorArray(Parameter[] @params)
        {
            if (@params == null)
                return null;
            else
            {
                int i = 0;
                // Result keeps the order of the input; an empty array returns an empty array.
                double[] returnValue = new double[@params.Length];
                foreach (Parameter p in @params)
                {
                    returnValue[i++] = p.Factor;
                }
                return returnValue;
            }
        }
    }
}
