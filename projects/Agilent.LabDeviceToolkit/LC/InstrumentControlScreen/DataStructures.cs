using System.Xml.Serialization;
using System;
using System.ComponentModel;
using System.Xml;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CheckReply
    {
        
        private object itemField;
        
        private string queryField;
        
        private int positionField;

        private bool allowCachedReplyField;

        public CheckReply() {
            this.positionField = -1;
            this.allowCachedReplyField = false;
        }
        [System.Xml.Serialization.XmlElementAttribute("CheckReplyAccepted", typeof(CheckReplyAccepted))]
        [System.Xml.Serialization.XmlElementAttribute("ExpectedReplyAsNumber", typeof(ExpectedReplyAsNumber))]
        [System.Xml.Serialization.XmlElementAttribute("ExpectedReplyAsString", typeof(ExpectedReplyAsString))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Query
        {
            get
            {
                return this.queryField;
            }
            set
            {
                this.queryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(-1)]
        public int Position
        {
            get
            {
                return this.positionField;
            }
            set
            {
                this.positionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool AllowCachedReply
        {
            get
            {
                return this.allowCachedReplyField;
            }
            set
            {
                this.allowCachedReplyField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CheckReplyAccepted
    {
        
        private CheckReplyAcceptedExpectedResult expectedResultField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public CheckReplyAcceptedExpectedResult ExpectedResult
        {
            get
            {
                return this.expectedResultField;
            }
            set
            {
                this.expectedResultField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ExpectedReplyAsNumber
    {
        
        private double numberField;
        
        private NumberToBeReplacedComparison comparisonTypeField;

        public ExpectedReplyAsNumber() {
            this.comparisonTypeField = NumberToBeReplacedComparison.Equal;
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double Number
        {
            get
            {
                return this.numberField;
            }
            set
            {
                this.numberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NumberToBeReplacedComparison.Equal)]
        public NumberToBeReplacedComparison ComparisonType
        {
            get
            {
                return this.comparisonTypeField;
            }
            set
            {
                this.comparisonTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ExpectedReplyAsString
    {
        
        private string valueField;
        
        private ExpectedReplyAsStringComparison comparisonTypeField;

        public ExpectedReplyAsString() {
            this.comparisonTypeField = ExpectedReplyAsStringComparison.ExactIgnoreCase;
        }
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
        [System.ComponentModel.DefaultValueAttribute(ExpectedReplyAsStringComparison.ExactIgnoreCase)]
        public ExpectedReplyAsStringComparison ComparisonType
        {
            get
            {
                return this.comparisonTypeField;
            }
            set
            {
                this.comparisonTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TraceProbe
    {
        
        private object itemField;
        
        [System.Xml.Serialization.XmlElementAttribute("TraceProbeADCChannel", typeof(TraceProbeADCChannel))]
        [System.Xml.Serialization.XmlElementAttribute("TraceProbeFPGAAddress", typeof(TraceProbeFPGAAddress))]
        [System.Xml.Serialization.XmlElementAttribute("TraceProbePointId", typeof(TraceProbePointId))]
        [System.Xml.Serialization.XmlElementAttribute("TraceProbePointName", typeof(TraceProbePointName))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TraceProbePointId
    {
        
        private string idField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TraceProbePointName
    {
        
        private string nameField;
        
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
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TraceProbeFPGAAddress
    {
        
        private string addressField;
        
        private string sizeField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Size
        {
            get
            {
                return this.sizeField;
            }
            set
            {
                this.sizeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TraceProbeADCChannel
    {
        
        private string channelField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Channel
        {
            get
            {
                return this.channelField;
            }
            set
            {
                this.channelField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NumberToBeReplaced
    {
        
        private double numberField;
        
        private string replaceByField;
        
        private NumberToBeReplacedComparison comparisonTypeField;

        public NumberToBeReplaced() {
            this.comparisonTypeField = NumberToBeReplacedComparison.Equal;
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double Number
        {
            get
            {
                return this.numberField;
            }
            set
            {
                this.numberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ReplaceBy
        {
            get
            {
                return this.replaceByField;
            }
            set
            {
                this.replaceByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(NumberToBeReplacedComparison.Equal)]
        public NumberToBeReplacedComparison ComparisonType
        {
            get
            {
                return this.comparisonTypeField;
            }
            set
            {
                this.comparisonTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TextToBeReplaced
    {
        
        private string textField;
        
        private string replaceByField;
        
        private TextToBeReplacedComparison comparisonTypeField;

        public TextToBeReplaced() {
            this.comparisonTypeField = TextToBeReplacedComparison.EqualIgnoreCase;
        }
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Text
        {
            get
            {
                return this.textField;
            }
            set
            {
                this.textField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ReplaceBy
        {
            get
            {
                return this.replaceByField;
            }
            set
            {
                this.replaceByField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(TextToBeReplacedComparison.EqualIgnoreCase)]
        public TextToBeReplacedComparison ComparisonType
        {
            get
            {
                return this.comparisonTypeField;
            }
            set
            {
                this.comparisonTypeField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CustomControl
    {
        
        private string libNameField;
        
        private string objectNameField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string LibName
        {
            get
            {
                return this.libNameField;
            }
            set
            {
                this.libNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ObjectName
        {
            get
            {
                return this.objectNameField;
            }
            set
            {
                this.objectNameField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class NamedValueMapping
    {
        
        private string namedValueNameField;
        
        private string attributeNameField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string NamedValueName
        {
            get
            {
                return this.namedValueNameField;
            }
            set
            {
                this.namedValueNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string AttributeName
        {
            get
            {
                return this.attributeNameField;
            }
            set
            {
                this.attributeNameField = value;
            }
        }
    }
}
