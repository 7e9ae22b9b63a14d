using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class StateMachine
    {
        
        private System.Collections.Generic.List<CheckReply> checkReplyField;
        
        private string titleField;
        
        private string descriptionField;
        
        private ProductLevelType productLevelField;
        
        private bool productLevelFieldSpecified;
        
        private int groupIDField;
        
        private bool groupIDFieldSpecified;
        
        private int groupPosField;
        
        private bool groupPosFieldSpecified;
        
        private string checkOTYPEField;
        
        private string checkOPTField;
        
        private string checkOPTMissingField;
        
        private string checkMinFWField;
        
        private string checkMaxFWField;
        
        private VisibleMode checkSimulatorField;
        
        private bool checkSimulatorFieldSpecified;
        
        private string idField;

        public StateMachine() {
            this.productLevelField = ProductLevelType.FSE;
            this.groupIDField = 0;
            this.groupPosField = 0;
            this.checkSimulatorField = VisibleMode.NoMatter;
        }
        [System.Xml.Serialization.XmlElementAttribute("CheckReply")]
        public System.Collections.Generic.List<CheckReply> CheckReply
        {
            get
            {
                return this.checkReplyField;
            }
            set
            {
                this.checkReplyField = value;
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
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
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
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int GroupID
        {
            get
            {
                return this.groupIDField;
            }
            set
            {
                this.groupIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupIDSpecified
        {
            get
            {
                return this.groupIDFieldSpecified;
            }
            set
            {
                this.groupIDFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int GroupPos
        {
            get
            {
                return this.groupPosField;
            }
            set
            {
                this.groupPosField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupPosSpecified
        {
            get
            {
                return this.groupPosFieldSpecified;
            }
            set
            {
                this.groupPosFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOTYPE
        {
            get
            {
                return this.checkOTYPEField;
            }
            set
            {
                this.checkOTYPEField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOPT
        {
            get
            {
                return this.checkOPTField;
            }
            set
            {
                this.checkOPTField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkOPTMissing
        {
            get
            {
                return this.checkOPTMissingField;
            }
            set
            {
                this.checkOPTMissingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMinFW
        {
            get
            {
                return this.checkMinFWField;
            }
            set
            {
                this.checkMinFWField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string checkMaxFW
        {
            get
            {
                return this.checkMaxFWField;
            }
            set
            {
                this.checkMaxFWField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(VisibleMode.NoMatter)]
        public VisibleMode checkSimulator
        {
            get
            {
                return this.checkSimulatorField;
            }
            set
            {
                this.checkSimulatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool checkSimulatorSpecified
        {
            get
            {
                return this.checkSimulatorFieldSpecified;
            }
            set
            {
                this.checkSimulatorFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }
    }
}
