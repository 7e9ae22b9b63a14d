namespace Agilent.LabDeviceToolkit.Xml {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.Serialization;
    using System.IO;
    using System.Text;
    using Agilent.LabDeviceToolkit.Diagnostics;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class TRACING {
                
        /// <remarks/>
        public long MAX_TRACE_FILE_SIZE;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MAX_TRACE_FILE_SIZESpecified;
        
        /// <remarks/>
        public long NUMBER_OF_OLD_TRACE;
              
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NUMBER_OF_OLD_TRACESpecified;
        
        /// <remarks/>
        public COMMUNICATION_TRACE COMMUNICATION_TRACE;
        
        /// <remarks/>
        public FRAMEWORK_TRACE FRAMEWORK_TRACE;
        
        /// <remarks/>
        public PLUGINS_TRACE PLUGINS_TRACE;

        /// <remarks/>
        public System.Xml.XmlElement CUSTOM_TRACE;

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool STORE_LOG_LINES_ON_SYS_ABORT;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("TESTSTATUS", IsNullable=false)]
        public TESTSTATUS[] STORE_LOG_LINES_FOR_TESTSTATUS;

        private StringBuilder mCommunicationTrace;
        private StringBuilder mFrameworkTrace;
        private StringBuilder mPluginsTrace;

        private StringWriter mCommunicationWriter;
        private StringWriter mFrameworkWriter;
        private StringWriter mPluginsWriter;

        public void InitializeTracing()
        {
            if (this.COMMUNICATION_TRACE != null)
            {
                mCommunicationTrace = new StringBuilder();
                mCommunicationWriter = new StringWriter(mCommunicationTrace);

                XmlWriterTraceListener tracer = new XmlWriterTraceListener(mCommunicationWriter, "LabDeviceToolkit_CommunicationTraceListener");
                tracer.Filter = new CommunicationTracerFilter((TraceLevel)(int)this.COMMUNICATION_TRACE.TRACELEVEL);
                tracer.TraceOutputOptions = TraceOptions.DateTime;

                Trace.Listeners.Add(tracer);
            }
            if (this.FRAMEWORK_TRACE != null)
            {
                mFrameworkTrace = new StringBuilder();
                mFrameworkWriter = new StringWriter(mFrameworkTrace);

                XmlWriterTraceListener tracer = new XmlWriterTraceListener(mFrameworkWriter, "LabDeviceToolkit_FrameworkTraceListener");
                tracer.Filter = new FrameworkTracerFilter((TraceLevel)(int)this.FRAMEWORK_TRACE.TRACELEVEL);
                tracer.TraceOutputOptions = TraceOptions.DateTime;

                Trace.Listeners.Add(tracer);
            }
            if (this.PLUGINS_TRACE != null)
            {
                mPluginsTrace = new StringBuilder();
                mPluginsWriter = new StringWriter(mPluginsTrace);

                XmlWriterTraceListener tracer = new XmlWriterTraceListener(mPluginsWriter, "LabDeviceToolkit_PluginsTraceListener");
                tracer.Filter = new PluginsTracerFilter((TraceLevel)(int)this.PLUGINS_TRACE.TRACELEVEL);
                tracer.TraceOutputOptions = TraceOptions.DateTime;

                Trace.Listeners.Add(tracer);
            }
        }

        private TRACE_XML SerializeTracer(TRACE_XML traceXML, string traceName, StringBuilder strBuild)
        {
            string serializedXML = "";
            try
            {
                serializedXML = strBuild.ToString();
            }
            catch (ArgumentOutOfRangeException)
            {
                //we can do nothing here
            }

            if (serializedXML == "")
                return traceXML;
            else
            {
                if (traceXML != null)
                {
                    System.Xml.XmlElement[] anyChild = new System.Xml.XmlElement[traceXML.Any.Length + 1];
                    for (int i = 0; i < traceXML.Any.Length; i++)
                        anyChild[i] = traceXML.Any[i];

                    traceXML.Any = anyChild;
                }
                else
                {
                    traceXML = new TRACE_XML();
                    traceXML.Any = new XmlElement[1];
                }
                traceXML.Any[traceXML.Any.Length - 1] = (new XmlDocument()).CreateElement(traceName);
                traceXML.Any[traceXML.Any.Length - 1].InnerXml = serializedXML;

                return traceXML;
            }
        }

        internal void SerializeTracingToXMLElement()
        {
            if (this.COMMUNICATION_TRACE != null && mCommunicationTrace != null)
                this.COMMUNICATION_TRACE.TRACE_XML = SerializeTracer(this.COMMUNICATION_TRACE.TRACE_XML, "COMMUNICATION", mCommunicationTrace);

            if (this.FRAMEWORK_TRACE != null && mFrameworkTrace != null)
                this.FRAMEWORK_TRACE.TRACE_XML = SerializeTracer(this.FRAMEWORK_TRACE.TRACE_XML, "FRAMEWORK", mFrameworkTrace);

            if (this.PLUGINS_TRACE != null && mPluginsTrace != null)
                this.PLUGINS_TRACE.TRACE_XML = SerializeTracer(this.PLUGINS_TRACE.TRACE_XML, "PLUGINS", mPluginsTrace);
        }
        public TRACING()
        {
            this.MAX_TRACE_FILE_SIZE = ((long)(0x500000));
            this.NUMBER_OF_OLD_TRACE = ((long)(3));
            this.STORE_LOG_LINES_ON_SYS_ABORT = false;
        }
    }
}
