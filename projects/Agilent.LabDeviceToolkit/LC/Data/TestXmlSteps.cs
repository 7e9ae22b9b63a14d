/*
 * Builds a lookup of the test's procedure steps keyed and sorted by step ID, filled once at
 * construction from the test's plugin definition.
 */
using System;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.Data;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    public class TestXmlSteps : SortedList<string, Step>
    {
        // test specific data
        private LCEnhanced test;
        private LC_EnhancedProcedure enhancedProc;
        private TESTRESULT testResult;

        public TestXmlSteps(LCEnhanced test)
        {
            if (test == null)
                throw new ArgumentNullException("test");

            this.test = test;
            this.enhancedProc = test.PluginDef;
            this.testResult = test.TestResult;

            // With no steps defined, the collection stays empty; a repeated step ID makes Add
            // throw, since SortedList rejects duplicate keys.
            if (enhancedProc.Steps != null)
                foreach (Step s in enhancedProc.Steps)
                    this.Add(s.ID, s);
        }

    }
}
