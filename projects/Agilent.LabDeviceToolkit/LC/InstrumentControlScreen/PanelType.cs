using System.Xml.Serialization;
using System;
using System.ComponentModel;
using System.Xml;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PanelType
    {
        
        private string nameField;
        
        private string titleField;
        
        private ProductLevelType productLevelField;
        
        private bool productLevelFieldSpecified;

        public PanelType() {
            this.productLevelField = ProductLevelType.FSE;
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ProductLevelType.FSE)]
        public ProductLevelType ProductLevel
        {
            get
            {
                return this.productLevelField;
            }
            set
            {
                this.productLevelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProductLevelSpecified
        {
            get
            {
                return this.productLevelFieldSpecified;
            }
            set
            {
                this.productLevelFieldSpecified = value;
            }
        }
    }
}
