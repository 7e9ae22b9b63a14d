using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Agilent.LabDeviceToolkit.LC.DataConfig;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ControlScreenConfigType
    {
        
        private System.Collections.Generic.List<PanelType> panelsField;
        
        private System.Collections.Generic.List<GroupType> groupsField;
        
        private System.Collections.Generic.List<ControlScreenConfigTypeModules> modulesField;
        
        private System.Collections.Generic.List<StringsLocale> stringsField;
        
        private string titleField;
        
        private bool showControlField;
        
        private bool showControlFieldSpecified;
        
        private string commentField;

        public ControlScreenConfigType() {
            this.showControlField = true;
        }
        [System.Xml.Serialization.XmlArrayItemAttribute("Panel", typeof(PanelType), IsNullable=false)]
        public System.Collections.Generic.List<PanelType> Panels
        {
            get
            {
                return this.panelsField;
            }
            set
            {
                this.panelsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Group", typeof(GroupType), IsNullable=false)]
        public System.Collections.Generic.List<GroupType> Groups
        {
            get
            {
                return this.groupsField;
            }
            set
            {
                this.groupsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Modules")]
        public System.Collections.Generic.List<ControlScreenConfigTypeModules> Modules
        {
            get
            {
                return this.modulesField;
            }
            set
            {
                this.modulesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Locale", IsNullable=false)]
        public System.Collections.Generic.List<StringsLocale> Strings
        {
            get
            {
                return this.stringsField;
            }
            set
            {
                this.stringsField = value;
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
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool ShowControl
        {
            get
            {
                return this.showControlField;
            }
            set
            {
                this.showControlField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ShowControlSpecified
        {
            get
            {
                return this.showControlFieldSpecified;
            }
            set
            {
                this.showControlFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Comment
        {
            get
            {
                return this.commentField;
            }
            set
            {
                this.commentField = value;
            }
        }
    }
}
