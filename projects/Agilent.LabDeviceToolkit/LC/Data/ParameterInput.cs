using Agilent.LabDeviceToolkit.LC.Data;
using System;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UserInteractionButton))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChoiceParameter))]
    public class ParameterInput
    {
        private string valueField;

        private string testValueIDField;

        private string limitIDField;

        private string resultValueIDField;

        private string signalIDField;

        private string tableIDField;

        private string descriptionField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TestValueID
        {
            get
            {
                return this.testValueIDField;
            }
            set
            {
                this.testValueIDField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LimitID
        {
            get
            {
                return this.limitIDField;
            }
            set
            {
                this.limitIDField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ResultValueID
        {
            get
            {
                return this.resultValueIDField;
            }
            set
            {
                this.resultValueIDField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string SignalID
        {
            get
            {
                return this.signalIDField;
            }
            set
            {
                this.signalIDField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string TableID
        {
            get
            {
                return this.tableIDField;
            }
            set
            {
                this.tableIDField = value;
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
    }
}
