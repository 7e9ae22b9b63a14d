using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Timers;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    [GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable]
    [DesignerCategory("code")]
    public class CommandSimple : Command
    {
        private List<NumberToBeReplaced> numberToBeReplacedField;

        private List<CheckReply> checkReplyField;

        private string titleField;

        private string checkOTYPEField;

        private string checkOPTField;

        private string checkOPTMissingField;

        private string checkMinFWField;

        private string checkMaxFWField;

        private VisibleMode checkSimulatorField;

        private bool checkSimulatorFieldSpecified;

        private string popupField;

        private string postPopupField;

        private string postPopupIfNoErrorField;

        private string postPopupIfErrorField;

        private string instructionField;

        private string queryField;

        private double initValField;

        private double minValField;

        private double maxValField;

        private string formatField;

        private int positionField;

        private bool positionFieldSpecified;

        private string updateEventCodesField;

        private int pollingIntervalField;

        private bool pollingIntervalFieldSpecified;

        [XmlElement("NumberToBeReplaced")]
        public List<NumberToBeReplaced> NumberToBeReplaced
        {
            get
            {
                return this.numberToBeReplacedField;
            }
            set
            {
                this.numberToBeReplacedField = value;
            }
        }

        [XmlElement("CheckReply")]
        public List<CheckReply> CheckReply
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
        [DefaultValue(VisibleMode.NoMatter)]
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

        [XmlIgnore]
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

        [XmlAttribute]
        public string Popup
        {
            get
            {
                return this.popupField;
            }
            set
            {
                this.popupField = value;
            }
        }

        [XmlAttribute]
        public string PostPopup
        {
            get
            {
                return this.postPopupField;
            }
            set
            {
                this.postPopupField = value;
            }
        }

        [XmlAttribute]
        public string PostPopupIfNoError
        {
            get
            {
                return this.postPopupIfNoErrorField;
            }
            set
            {
                this.postPopupIfNoErrorField = value;
            }
        }

        [XmlAttribute]
        public string PostPopupIfError
        {
            get
            {
                return this.postPopupIfErrorField;
            }
            set
            {
                this.postPopupIfErrorField = value;
            }
        }

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
        [DefaultValue(0)]
        public double InitVal
        {
            get
            {
                return this.initValField;
            }
            set
            {
                this.initValField = value;
            }
        }

        [XmlAttribute]
        public double MinVal
        {
            get
            {
                return this.minValField;
            }
            set
            {
                this.minValField = value;
            }
        }

        [XmlAttribute]
        public double MaxVal
        {
            get
            {
                return this.maxValField;
            }
            set
            {
                this.maxValField = value;
            }
        }

        [XmlAttribute]
        [DefaultValue("0")]
        public string Format
        {
            get
            {
                return this.formatField;
            }
            set
            {
                this.formatField = value;
            }
        }

        [XmlAttribute]
        [DefaultValue(0)]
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

        [XmlIgnore]
        public bool PositionSpecified
        {
            get
            {
                return this.positionFieldSpecified;
            }
            set
            {
                this.positionFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public string UpdateEventCodes
        {
            get
            {
                return this.updateEventCodesField;
            }
            set
            {
                this.updateEventCodesField = value;
            }
        }

        [XmlAttribute]
        public int PollingInterval
        {
            get
            {
                return this.pollingIntervalField;
            }
            set
            {
                this.pollingIntervalField = value;
            }
        }

        [XmlIgnore]
        public bool PollingIntervalSpecified
        {
            get
            {
                return this.pollingIntervalFieldSpecified;
            }
            set
            {
                this.pollingIntervalFieldSpecified = value;
            }
        }

        public CommandSimple()
        {
            this.checkSimulatorField = VisibleMode.NoMatter;
            this.initValField = 0.0;
            this.formatField = "0";
            this.positionField = 0;
        }
    }
    [GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable]
    [DesignerCategory("code")]
    public class CommandButton : Command
    {
        private List<CheckReply> checkReplyField;

        private string titleField;

        private string checkOTYPEField;

        private string checkOPTField;

        private string checkOPTMissingField;

        private string checkMinFWField;

        private string checkMaxFWField;

        private VisibleMode checkSimulatorField;

        private bool checkSimulatorFieldSpecified;

        private string popupField;

        private string postPopupField;

        private string postPopupIfNoErrorField;

        private string postPopupIfErrorField;

        private string instructionField;

        [XmlElement("CheckReply")]
        public List<CheckReply> CheckReply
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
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

        [XmlAttribute]
        [DefaultValue(VisibleMode.NoMatter)]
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

        [XmlIgnore]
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

        [XmlAttribute]
        public string Popup
        {
            get
            {
                return this.popupField;
            }
            set
            {
                this.popupField = value;
            }
        }

        [XmlAttribute]
        public string PostPopup
        {
            get
            {
                return this.postPopupField;
            }
            set
            {
                this.postPopupField = value;
            }
        }

        [XmlAttribute]
        public string PostPopupIfNoError
        {
            get
            {
                return this.postPopupIfNoErrorField;
            }
            set
            {
                this.postPopupIfNoErrorField = value;
            }
        }

        [XmlAttribute]
        public string PostPopupIfError
        {
            get
            {
                return this.postPopupIfErrorField;
            }
            set
            {
                this.postPopupIfErrorField = value;
            }
        }

        [XmlAttribute]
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

        public CommandButton()
        {
            this.checkSimulatorField = VisibleMode.NoMatter;
        }
    }

    [GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable]
    [DesignerCategory("code")]
    public class ValueFromNamedValueProvider
    {
        private string libNameField;

        private string objectNameField;

        [XmlAttribute]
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

        [XmlAttribute]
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

    [GeneratedCode("ZalraLio", "1.0.2788.25655")]
    [Serializable]
    [DesignerCategory("code")]
    public class ValueFromQueryResult
    {
        private string queryField;

        private int positionField;

        [XmlAttribute]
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

        [XmlAttribute]
        [DefaultValue(0)]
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

        public ValueFromQueryResult()
        {
            this.positionField = 0;
        }
    }
}
