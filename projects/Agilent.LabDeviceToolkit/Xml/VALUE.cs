namespace Agilent.LabDeviceToolkit.Xml {
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Diagnostics;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class VALUE {
        
        /// <remarks/>
        public string NAME;

        /// <remarks/>
        public string NAME_LOCALIZED;        
        
        /// <remarks/>
        public string VALUEVAL;
        
        /// <remarks/>
        public string VALUEUNIT;

        /// <remarks/>
        public string VALUEUNIT_LOCALIZED;        
                
        /// <remarks/>
        public string DESCRIPTION;

        /// <remarks/>
        public string DESCRIPTION_LOCALIZED;        
        
        /// <remarks/>
        public string EXTENDED_INFO;
        
        /// <remarks/>
        public int MIN_VISIBILITY_LEVEL;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MIN_VISIBILITY_LEVELSpecified;

        public int SET_MIN_VISIBILITY_LEVEL
        {
            set
            {
                if (value != this.MIN_VISIBILITY_LEVEL)
                {
                    this.MIN_VISIBILITY_LEVEL = value;
                    this.MIN_VISIBILITY_LEVELSpecified = true;
                }
            }
        }

        public VALUE()
        {
            this.MIN_VISIBILITY_LEVEL = 0;
        }
    }
}
