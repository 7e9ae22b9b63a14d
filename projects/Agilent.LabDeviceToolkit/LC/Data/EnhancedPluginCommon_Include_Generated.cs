#pragma warning disable 1591

namespace Agilent.LabDeviceToolkit.LC.Data {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class IncludeType {
        private SourceType sourceField;
        
        private Inc_DataType inc_DataField;
        
        private Inc_StepsType inc_StepsField;
        
        /// <remarks/>
        public SourceType Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        /// <remarks/>
        public Inc_DataType Inc_Data {
            get {
                return this.inc_DataField;
            }
            set {
                this.inc_DataField = value;
            }
        }
        
        /// <remarks/>
        public Inc_StepsType Inc_Steps {
            get {
                return this.inc_StepsField;
            }
            set {
                this.inc_StepsField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class SourceType {
        
        private object itemField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("File", typeof(FileType))]
        [System.Xml.Serialization.XmlElementAttribute("Resource", typeof(ResourceType))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class FileType {
        
        private string fileNameField;
        
        /// <remarks/>
        public string FileName {
            get {
                return this.fileNameField;
            }
            set {
                this.fileNameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("LC_EnhancedProcedure", Namespace="", IsNullable=false)]
    public partial class LC_EnhancedProcedure {
        
        private IncludeType[] includesField;
        
        private Head headField;
        
        private Data dataField;
        
        private Start startField;
        
        private Step[] stepsField;
        
        private AbortSection abortField;
        private Finish finishField;

        internal const string DIAG_LIST_CMD = "DIAG:LIST \"{0}\"";

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("Include", IsNullable=false)]
        public IncludeType[] Includes {
            get {
                return this.includesField;
            }
            set {
                this.includesField = value;
            }
        }
        
        /// <remarks/>
        public Head Head {
            get {
                return this.headField;
            }
            set {
                this.headField = value;
            }
        }
        
        /// <remarks/>
        public Data Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        /// <remarks/>
        public Start Start {
            get {
                return this.startField;
            }
            set {
                this.startField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public Step[] Steps {
            get {
                return this.stepsField;
            }
            set {
                this.stepsField = value;
            }
        }
        
        /// <remarks/>
        public AbortSection Abort {
            get {
                return this.abortField;
            }
            set {
                this.abortField = value;
            }
        }
        
        /// <remarks/>
        public Finish Finish {
            get {
                return this.finishField;
            }
            set {
                this.finishField = value;
            }
        }
    }
}
#pragma warning restore 1591
