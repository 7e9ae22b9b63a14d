using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Signal
    {
        
        private System.Collections.Generic.List<CheckReply> checkReplyField;
        
        private TraceProbe traceProbeField;
        
        private string titleField;
        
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
        
        private string instructionField;
        
        private int positionField;
        
        private int numDataPointsField;
        
        private double scaleField;
        
        private bool dataFromActualField;

        public Signal() {
            this.productLevelField = ProductLevelType.FSE;
            this.groupIDField = 0;
            this.groupPosField = 0;
            this.checkSimulatorField = VisibleMode.NoMatter;
            this.positionField = 0;
            this.numDataPointsField = 2000;
            this.scaleField = 1D;
            this.dataFromActualField = false;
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
        
        public TraceProbe TraceProbe
        {
            get
            {
                return this.traceProbeField;
            }
            set
            {
                this.traceProbeField = value;
            }
        }

        public bool HasTraceProbeSpezification
        {
            get
            {
                return (traceProbeField != null) && (traceProbeField.Item != null);
            }
        }

        public enum TraceProbeKindType
        {
            Id,
            Name,
            FPGAAddress,
            ADCChannel,
            Unknown,
            Unspecified
        }

        public TraceProbeKindType TraceProbeKind
        {
            get
            {
                if (!HasTraceProbeSpezification)
                    return TraceProbeKindType.Unspecified;
                else
                {
                    Type itemType = traceProbeField.Item.GetType();
                    if (itemType == typeof(TraceProbePointId))
                        return TraceProbeKindType.Id;
                    else
                    if (itemType == typeof(TraceProbePointName))
                        return TraceProbeKindType.Name;
                    else
                    if (itemType == typeof(TraceProbeFPGAAddress))
                        return TraceProbeKindType.FPGAAddress;
                    else
                    if (itemType == typeof(TraceProbeADCChannel))
                        return TraceProbeKindType.ADCChannel;
                    else
                        return TraceProbeKindType.Unknown;
                }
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
        public string Instruction
        {
            get
            {
                return this.instructionField;
            }
            set
            {
                this.instructionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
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
        [System.ComponentModel.DefaultValueAttribute(2000)]
        public int NumDataPoints
        {
            get
            {
                return this.numDataPointsField;
            }
            set
            {
                this.numDataPointsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(1)]
        public double Scale
        {
            get
            {
                return this.scaleField;
            }
            set
            {
                this.scaleField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool DataFromActual
        {
            get
            {
                return this.dataFromActualField;
            }
            set
            {
                this.dataFromActualField = value;
            }
        }
    }
}
