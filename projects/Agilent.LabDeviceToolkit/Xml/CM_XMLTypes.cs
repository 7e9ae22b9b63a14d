using System;
using System.Xml.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

namespace Agilent.LabDeviceToolkit.Xml
{

    [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType=true)]
    [XmlRootAttribute(Namespace="", IsNullable=false)]
    public class GENERAL
    {

        public string MODULE_UID;

        public string SUPPORTED_MODULES;

        public string REQUIRED_CHANNELS;

        [XmlArrayItemAttribute("EXCLUDED_OPTION", IsNullable=false)]
        public string[] EXCLUDED_OPTIONS;

        [XmlArrayItemAttribute("REQUIRED_OPTION", IsNullable=false)]
        public string[] REQUIRED_OPTIONS;

        [XmlArrayItemAttribute("EXCLUDED_MODULE", IsNullable=false)]
        public ExcludedModule[] EXCLUDED_MODULES;

        [XmlArrayItemAttribute("MODULE_TYPE", IsNullable=false)]
        public string[] REQUIRED_MODULES;

        [XmlArrayItemAttribute("MODULE_LOCK", IsNullable=false)]
        public ModuleLock[] REQUIRED_LOCKS;

        [XmlArrayItemAttribute("MODULE_STATE", IsNullable=false)]
        public ModuleState[] REQUIRED_STATES;

        [XmlArrayItemAttribute("COSYLIST", IsNullable=false)]
        public COSYLIST[] COSYLISTS;

        [XmlElementAttribute("ENHANCED_PROCEDURE")]
        public ENHANCED_PROCEDURE[] ENHANCED_PROCEDURE;
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class TraceConfigType
    {

        [XmlAttributeAttribute()]
        public TraceConfigTypeTraceName TraceName;
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class TraceConfigsType
    {

        [XmlElementAttribute("TraceConfig")]
        public TraceConfigType[] TraceConfig;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(TraceConfigsTypeTraceLevel.Warning)]
        public TraceConfigsTypeTraceLevel TraceLevel;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool TraceToLogLines;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool TraceToTracer;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool TraceToDebugOutput;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool TraceToFile;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool TraceFileInUserLogDir;

        public TraceConfigsType()
        {
            this.TraceLevel = TraceConfigsTypeTraceLevel.Warning;
            this.TraceToLogLines = false;
            this.TraceToTracer = false;
            this.TraceToDebugOutput = false;
            this.TraceToFile = false;
            this.TraceFileInUserLogDir = false;
        }
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class ModuleState
    {

        [XmlAttributeAttribute()]
        public ModuleLockClass MODULE_MASK;

        [XmlAttributeAttribute()]
        public string MODULE_TYPE;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool NO_ANALYSIS;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool NO_ERROR;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool NO_TEST;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool READY;
        public ModuleState()
        {
            this.NO_ANALYSIS = false;
            this.NO_ERROR = false;
            this.NO_TEST = false;
            this.READY = false;
        }
    }

    [GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class ModuleLock
    {

        [XmlAttributeAttribute()]
        public ModuleLockClass MODULE_MASK;

        [XmlAttributeAttribute()]
        public string MODULE_TYPE;

        [XmlAttributeAttribute()]
        public int BITMASK;
    }
}
