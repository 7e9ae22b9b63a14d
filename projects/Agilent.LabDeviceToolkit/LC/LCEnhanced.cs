using System;
using System.Collections.Generic;
using System.Resources;
using System.Xml;
using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Base of the XML-scripted (enhanced) LC tests. The procedure definition (PluginDef) comes
    /// from the test's TEST_SPECIFIC/GENERAL/ENHANCED_PROCEDURE/EPC_RESOURCE: a string of that name
    /// in EmbeddedResources, else a file of that name (in the tests folder). PluginData holds the
    /// definition's test values, limits and results bound to the test's XML.
    /// </summary>
    public abstract class LCEnhanced : LCBase
    {
        private LC_EnhancedProcedure m_pluginDef;
        private bool m_pluginDefLoaded;
        private TestXmlData m_pluginData;
        private TESTSTATUS m_testStatus = TESTSTATUS.NotSet;

        /// <summary>The step debugger, shown while the test set runs in DEBUG mode.</summary>
        protected EPC_Debugging.EPC_DebugUI m_DebugUI;

        /// <summary>The resources that hold the procedure definitions; none by default.</summary>
        protected virtual ResourceManager EmbeddedResources => null;

        public LC_EnhancedProcedure PluginDef
        {
            get
            {
                if (!m_pluginDefLoaded)
                {
                    m_pluginDefLoaded = true;
                    LC_EnhancedProcedure def = LoadPluginDef();
                    if (def != null)
                        SetPluginDef(def);
                }
                return m_pluginDef;
            }
        }

        public TestXmlData PluginData
        {
            get
            {
                if (m_pluginData == null && PluginDef != null)
                    m_pluginData = new TestXmlData(this);
                return m_pluginData;
            }
        }

        /// <summary>Index of the running procedure step, -1 when none runs.</summary>
        public int CurrentProcStepIndex => Procedure != null ? Procedure.CurrentStepIndex : -1;

        /// <summary>
        /// The status the test is to end with; setting a final status while the test runs finishes it.
        /// </summary>
        public TESTSTATUS TestStatus
        {
            get { return m_testStatus; }
            set
            {
                m_testStatus = value;
                if (value != TESTSTATUS.NotSet && value != TESTSTATUS.Running && TestAutomation.IsRunning)
                    TestAutomation.Finish(value);
            }
        }

        /// <summary>
        /// The verdict the test ends with once its steps are done (Passed or Failed); setting it
        /// does not end the test.
        /// </summary>
        public bool TestPassed
        {
            get { return m_testStatus == TESTSTATUS.Passed; }
            set { m_testStatus = value ? TESTSTATUS.Passed : TESTSTATUS.Failed; }
        }

        /// <summary>Replaces the procedure definition (the debugger hands in an edited copy).</summary>
        public void SetPluginDef(LC_EnhancedProcedure pluginDef)
        {
            m_pluginDef = pluginDef;
            m_pluginDefLoaded = true;
            m_pluginData = null;
        }

        /// <summary>Applies an EP trace configuration: an element or attribute EPTraceLevel (flag names), TraceToLogLines, TraceToTracer, TraceToDebugOutput.</summary>
        public void SetEPTraceConfigDetails(XmlElement config)
        {
            if (config == null)
                return;
            string level = Setting(config, "EPTraceLevel");
            if (level != null)
                EPTrace.EPTraceLevel = (EPTraceLevels)Enum.Parse(typeof(EPTraceLevels), level.Replace('|', ','), true);
            string value;
            if ((value = Setting(config, "TraceToLogLines")) != null)
                EPTrace.TraceToLogLines = XmlConvert.ToBoolean(value);
            if ((value = Setting(config, "TraceToTracer")) != null)
                EPTrace.TraceToTracer = XmlConvert.ToBoolean(value);
            if ((value = Setting(config, "TraceToDebugOutput")) != null)
                EPTrace.TraceToDebugOutput = XmlConvert.ToBoolean(value);
        }

        private static string Setting(XmlElement config, string name)
        {
            if (config.HasAttribute(name))
                return config.GetAttribute(name);
            XmlNode node = config.SelectSingleNode(".//" + name);
            return node?.InnerText;
        }

        /// <summary>Registers the procedure's error events that the automatic error handling ignores.</summary>
        protected void AddAutoErrorHandlerEventsToIgnore(Event[] events)
        {
            if (events == null)
                return;
            foreach (Event ev in events)
                Instrument.AddAutoHandlerEventToIgnored(ev);
        }

        /// <summary>Moves the procedure on to its next step.</summary>
        protected void ProceedWithNextProcStep()
        {
            if (Procedure != null && Procedure.CurrentStepIndex >= 0)
                Procedure.PerformNextStep();
        }

        protected override void TestAutomation_StartingInternal(object sender, TestStartEventArgs e)
        {
            // Each run gets fresh data bound to the run's result and a status not yet decided.
            m_testStatus = TESTSTATUS.NotSet;
            m_pluginData = null;
            base.TestAutomation_StartingInternal(sender, e);
        }

        protected override void Automation_ActivatedInternal(object sender, EventArgs e)
        {
            base.Automation_ActivatedInternal(sender, e);
            if (TestSetXML != null && TestSetXML.DEBUG && m_DebugUI == null)
            {
                m_DebugUI = new EPC_Debugging.EPC_DebugUI(this);
                AddExternalDebugWindow(m_DebugUI);
            }
        }

        protected override void Automation_ReleasingInternal(object sender, EventArgs e)
        {
            if (m_DebugUI != null)
            {
                RemoveExternalDebugWindow(m_DebugUI);
                m_DebugUI = null;
            }
            base.Automation_ReleasingInternal(sender, e);
        }

        private LC_EnhancedProcedure LoadPluginDef()
        {
            ENHANCED_PROCEDURE[] procedures = TestXML?.TEST_SPECIFIC?.GENERAL?.ENHANCED_PROCEDURE;
            if (procedures == null)
                return null;
            foreach (ENHANCED_PROCEDURE procedure in procedures)
            {
                if (procedure.Items == null)
                    continue;
                foreach (string name in procedure.Items)
                {
                    if (string.IsNullOrEmpty(name))
                        continue;
                    string xml = null;
                    try
                    {
                        xml = EmbeddedResources?.GetString(name);
                    }
                    catch (MissingManifestResourceException)
                    {
                    }
                    return xml != null ? LC_EnhancedProcedure.DeserializeFromString(xml) : LC_EnhancedProcedure.DeserializeFromFile(name);
                }
            }
            return null;
        }
    }
}
