using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.DataConfig
{
    #region CommandSimpleText
    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.2788.25655")]
    [DesignerCategory("code")]
    public class CommandSimpleText
    {
        private string titleField;
        private string productLevelField;
        private int groupIDField;
        private bool groupIDFieldSpecified;
        private int groupPosField;
        private bool groupPosFieldSpecified;
        private string checkOTYPEField;
        private string checkOPTField;
        private string checkMinFWField;
        private string checkMaxFWField;
        private bool residentModeField;
        private bool residentModeFieldSpecified;
        private string descriptionField;
        private string popupField;
        private string instructionField;
        private string queryField;
        private string initValField;
        private string patternField;
        private int positionField;
        private bool positionFieldSpecified;
        private string updateEventCodesField;

        public CommandSimpleText()
        {
            productLevelField = "FSE";
            groupIDField = 0;
            groupPosField = 0;
            residentModeField = false;
            initValField = "";
            patternField = "";
            positionField = 0;
        }

        [XmlAttribute]
        public string Title
        {
            get { return titleField; }
            set { titleField = value; }
        }

        [XmlAttribute]
        [DefaultValue("FSE")]
        public string ProductLevel
        {
            get { return productLevelField; }
            set { productLevelField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupID
        {
            get { return groupIDField; }
            set { groupIDField = value; }
        }

        [XmlIgnore]
        public bool GroupIDSpecified
        {
            get { return groupIDFieldSpecified; }
            set { groupIDFieldSpecified = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupPos
        {
            get { return groupPosField; }
            set { groupPosField = value; }
        }

        [XmlIgnore]
        public bool GroupPosSpecified
        {
            get { return groupPosFieldSpecified; }
            set { groupPosFieldSpecified = value; }
        }

        [XmlAttribute]
        public string checkOTYPE
        {
            get { return checkOTYPEField; }
            set { checkOTYPEField = value; }
        }

        [XmlAttribute]
        public string checkOPT
        {
            get { return checkOPTField; }
            set { checkOPTField = value; }
        }

        [XmlAttribute]
        public string checkMinFW
        {
            get { return checkMinFWField; }
            set { checkMinFWField = value; }
        }

        [XmlAttribute]
        public string checkMaxFW
        {
            get { return checkMaxFWField; }
            set { checkMaxFWField = value; }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool ResidentMode
        {
            get { return residentModeField; }
            set { residentModeField = value; }
        }

        [XmlIgnore]
        public bool ResidentModeSpecified
        {
            get { return residentModeFieldSpecified; }
            set { residentModeFieldSpecified = value; }
        }

        [XmlAttribute]
        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }

        [XmlAttribute]
        public string Popup
        {
            get { return popupField; }
            set { popupField = value; }
        }

        [XmlAttribute]
        public string Instruction
        {
            get { return instructionField; }
            set { instructionField = value; }
        }

        [XmlAttribute]
        public string Query
        {
            get { return queryField; }
            set { queryField = value; }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string InitVal
        {
            get { return initValField; }
            set { initValField = value; }
        }

        [XmlAttribute]
        [DefaultValue("")]
        public string Pattern
        {
            get { return patternField; }
            set { patternField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int Position
        {
            get { return positionField; }
            set { positionField = value; }
        }

        [XmlIgnore]
        public bool PositionSpecified
        {
            get { return positionFieldSpecified; }
            set { positionFieldSpecified = value; }
        }

        [XmlAttribute]
        public string UpdateEventCodes
        {
            get { return updateEventCodesField; }
            set { updateEventCodesField = value; }
        }
    }
    #endregion

    #region CommandCustomControl
    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.2788.25655")]
    [DesignerCategory("code")]
    public class CommandCustomControl
    {
        private string libNameField;
        private string objectNameField;
        private string titleField;
        private string productLevelField;
        private int groupIDField;
        private bool groupIDFieldSpecified;
        private int groupPosField;
        private bool groupPosFieldSpecified;
        private string checkOTYPEField;
        private string checkOPTField;
        private string checkMinFWField;
        private string checkMaxFWField;
        private bool residentModeField;
        private bool residentModeFieldSpecified;
        private string descriptionField;

        public CommandCustomControl()
        {
            productLevelField = "FSE";
            groupIDField = 0;
            groupPosField = 0;
            residentModeField = false;
        }

        [XmlAttribute]
        public string LibName
        {
            get { return libNameField; }
            set { libNameField = value; }
        }

        [XmlAttribute]
        public string ObjectName
        {
            get { return objectNameField; }
            set { objectNameField = value; }
        }

        [XmlAttribute]
        public string Title
        {
            get { return titleField; }
            set { titleField = value; }
        }

        [XmlAttribute]
        [DefaultValue("FSE")]
        public string ProductLevel
        {
            get { return productLevelField; }
            set { productLevelField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupID
        {
            get { return groupIDField; }
            set { groupIDField = value; }
        }

        [XmlIgnore]
        public bool GroupIDSpecified
        {
            get { return groupIDFieldSpecified; }
            set { groupIDFieldSpecified = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupPos
        {
            get { return groupPosField; }
            set { groupPosField = value; }
        }

        [XmlIgnore]
        public bool GroupPosSpecified
        {
            get { return groupPosFieldSpecified; }
            set { groupPosFieldSpecified = value; }
        }

        [XmlAttribute]
        public string checkOTYPE
        {
            get { return checkOTYPEField; }
            set { checkOTYPEField = value; }
        }

        [XmlAttribute]
        public string checkOPT
        {
            get { return checkOPTField; }
            set { checkOPTField = value; }
        }

        [XmlAttribute]
        public string checkMinFW
        {
            get { return checkMinFWField; }
            set { checkMinFWField = value; }
        }

        [XmlAttribute]
        public string checkMaxFW
        {
            get { return checkMaxFWField; }
            set { checkMaxFWField = value; }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool ResidentMode
        {
            get { return residentModeField; }
            set { residentModeField = value; }
        }

        [XmlIgnore]
        public bool ResidentModeSpecified
        {
            get { return residentModeFieldSpecified; }
            set { residentModeFieldSpecified = value; }
        }

        [XmlAttribute]
        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }
    }
    #endregion

    #region CommandMultipleChoice
    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.2788.25655")]
    [DesignerCategory("code")]
    public class CommandMultipleChoice
    {
        private List<CommandMultipleChoiceItem> itemField;
        private string titleField;
        private string productLevelField;
        private int groupIDField;
        private bool groupIDFieldSpecified;
        private int groupPosField;
        private bool groupPosFieldSpecified;
        private string checkOTYPEField;
        private string checkOPTField;
        private string checkMinFWField;
        private string checkMaxFWField;
        private bool residentModeField;
        private bool residentModeFieldSpecified;
        private string descriptionField;
        private string popupField;
        private string postPopupField;
        private string updateEventCodesField;
        private CommandMultipleChoiceStyle styleField;

        public CommandMultipleChoice()
        {
            productLevelField = "FSE";
            groupIDField = 0;
            groupPosField = 0;
            residentModeField = false;
            styleField = CommandMultipleChoiceStyle.RadioButtonWithBorder;
        }

        [XmlElement("Item")]
        public List<CommandMultipleChoiceItem> Item
        {
            get { return itemField; }
            set { itemField = value; }
        }

        [XmlAttribute]
        public string Title
        {
            get { return titleField; }
            set { titleField = value; }
        }

        [XmlAttribute]
        [DefaultValue("FSE")]
        public string ProductLevel
        {
            get { return productLevelField; }
            set { productLevelField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupID
        {
            get { return groupIDField; }
            set { groupIDField = value; }
        }

        [XmlIgnore]
        public bool GroupIDSpecified
        {
            get { return groupIDFieldSpecified; }
            set { groupIDFieldSpecified = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupPos
        {
            get { return groupPosField; }
            set { groupPosField = value; }
        }

        [XmlIgnore]
        public bool GroupPosSpecified
        {
            get { return groupPosFieldSpecified; }
            set { groupPosFieldSpecified = value; }
        }

        [XmlAttribute]
        public string checkOTYPE
        {
            get { return checkOTYPEField; }
            set { checkOTYPEField = value; }
        }

        [XmlAttribute]
        public string checkOPT
        {
            get { return checkOPTField; }
            set { checkOPTField = value; }
        }

        [XmlAttribute]
        public string checkMinFW
        {
            get { return checkMinFWField; }
            set { checkMinFWField = value; }
        }

        [XmlAttribute]
        public string checkMaxFW
        {
            get { return checkMaxFWField; }
            set { checkMaxFWField = value; }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool ResidentMode
        {
            get { return residentModeField; }
            set { residentModeField = value; }
        }

        [XmlIgnore]
        public bool ResidentModeSpecified
        {
            get { return residentModeFieldSpecified; }
            set { residentModeFieldSpecified = value; }
        }

        [XmlAttribute]
        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }

        [XmlAttribute]
        public string Popup
        {
            get { return popupField; }
            set { popupField = value; }
        }

        [XmlAttribute]
        public string PostPopup
        {
            get { return postPopupField; }
            set { postPopupField = value; }
        }

        [XmlAttribute]
        public string UpdateEventCodes
        {
            get { return updateEventCodesField; }
            set { updateEventCodesField = value; }
        }

        [XmlAttribute]
        [DefaultValue(CommandMultipleChoiceStyle.RadioButtonWithBorder)]
        public CommandMultipleChoiceStyle Style
        {
            get { return styleField; }
            set { styleField = value; }
        }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.2788.25655")]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class CommandMultipleChoiceItem
    {
        private string textField;
        private double valueField;
        private double instructionValueField;
        private bool instructionValueFieldSpecified;
        private string instructionField;
        private string queryField;
        private int positionField;
        private bool positionFieldSpecified;
        private string popupField;
        private string postPopupField;

        public CommandMultipleChoiceItem()
        {
            positionField = 0;
        }

        [XmlAttribute]
        public string Text
        {
            get { return textField; }
            set { textField = value; }
        }

        [XmlAttribute]
        public double Value
        {
            get { return valueField; }
            set { valueField = value; }
        }

        [XmlAttribute]
        public double InstructionValue
        {
            get { return instructionValueField; }
            set { instructionValueField = value; }
        }

        [XmlIgnore]
        public bool InstructionValueSpecified
        {
            get { return instructionValueFieldSpecified; }
            set { instructionValueFieldSpecified = value; }
        }

        [XmlAttribute]
        public string Instruction
        {
            get { return instructionField; }
            set { instructionField = value; }
        }

        [XmlAttribute]
        public string Query
        {
            get { return queryField; }
            set { queryField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int Position
        {
            get { return positionField; }
            set { positionField = value; }
        }

        [XmlIgnore]
        public bool PositionSpecified
        {
            get { return positionFieldSpecified; }
            set { positionFieldSpecified = value; }
        }

        [XmlAttribute]
        public string Popup
        {
            get { return popupField; }
            set { popupField = value; }
        }

        [XmlAttribute]
        public string PostPopup
        {
            get { return postPopupField; }
            set { postPopupField = value; }
        }
    }
    #endregion

    #region CustomControl
    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.2788.25655")]
    [DesignerCategory("code")]
    public class CustomControl
    {
        private string libNameField;
        private string objectNameField;

        [XmlAttribute]
        public string LibName
        {
            get { return libNameField; }
            set { libNameField = value; }
        }

        [XmlAttribute]
        public string ObjectName
        {
            get { return objectNameField; }
            set { objectNameField = value; }
        }

        public CustomControl()
        {
        }
    }
    #endregion

    #region CommandComplex
    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.2788.25655")]
    [DesignerCategory("code")]
    public class CommandComplex
    {
        private CustomControl customControlField;
        private List<CommandComplexParameter> parametersField;
        private string titleField;
        private string productLevelField;
        private int groupIDField;
        private bool groupIDFieldSpecified;
        private int groupPosField;
        private bool groupPosFieldSpecified;
        private string checkOTYPEField;
        private string checkOPTField;
        private string checkMinFWField;
        private string checkMaxFWField;
        private bool residentModeField;
        private bool residentModeFieldSpecified;
        private string descriptionField;
        private string popupField;
        private string postPopupField;
        private string instructionField;
        private string queryField;
        private string updateEventCodesField;
        private string customControl1Field;

        public CommandComplex()
        {
            productLevelField = "FSE";
            groupIDField = 0;
            groupPosField = 0;
            residentModeField = false;
        }

        public CustomControl CustomControl
        {
            get { return customControlField; }
            set { customControlField = value; }
        }

        [XmlArrayItem("Parameter", IsNullable = false)]
        public List<CommandComplexParameter> Parameters
        {
            get { return parametersField; }
            set { parametersField = value; }
        }

        [XmlAttribute]
        public string Title
        {
            get { return titleField; }
            set { titleField = value; }
        }

        [XmlAttribute]
        [DefaultValue("FSE")]
        public string ProductLevel
        {
            get { return productLevelField; }
            set { productLevelField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupID
        {
            get { return groupIDField; }
            set { groupIDField = value; }
        }

        [XmlIgnore]
        public bool GroupIDSpecified
        {
            get { return groupIDFieldSpecified; }
            set { groupIDFieldSpecified = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupPos
        {
            get { return groupPosField; }
            set { groupPosField = value; }
        }

        [XmlIgnore]
        public bool GroupPosSpecified
        {
            get { return groupPosFieldSpecified; }
            set { groupPosFieldSpecified = value; }
        }

        [XmlAttribute]
        public string checkOTYPE
        {
            get { return checkOTYPEField; }
            set { checkOTYPEField = value; }
        }

        [XmlAttribute]
        public string checkOPT
        {
            get { return checkOPTField; }
            set { checkOPTField = value; }
        }

        [XmlAttribute]
        public string checkMinFW
        {
            get { return checkMinFWField; }
            set { checkMinFWField = value; }
        }

        [XmlAttribute]
        public string checkMaxFW
        {
            get { return checkMaxFWField; }
            set { checkMaxFWField = value; }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool ResidentMode
        {
            get { return residentModeField; }
            set { residentModeField = value; }
        }

        [XmlIgnore]
        public bool ResidentModeSpecified
        {
            get { return residentModeFieldSpecified; }
            set { residentModeFieldSpecified = value; }
        }

        [XmlAttribute]
        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }

        [XmlAttribute]
        public string Popup
        {
            get { return popupField; }
            set { popupField = value; }
        }

        [XmlAttribute]
        public string PostPopup
        {
            get { return postPopupField; }
            set { postPopupField = value; }
        }

        [XmlAttribute]
        public string Instruction
        {
            get { return instructionField; }
            set { instructionField = value; }
        }

        [XmlAttribute]
        public string Query
        {
            get { return queryField; }
            set { queryField = value; }
        }

        [XmlAttribute]
        public string UpdateEventCodes
        {
            get { return updateEventCodesField; }
            set { updateEventCodesField = value; }
        }

        [XmlAttribute("CustomControl")]
        public string CustomControl1
        {
            get { return customControl1Field; }
            set { customControl1Field = value; }
        }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.2788.25655")]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public class CommandComplexParameter
    {
        private List<NumberToBeReplaced> numberToBeReplacedField;
        private string nameField;
        private string formatField;
        private int positionField;
        private bool positionFieldSpecified;
        private bool showControlField;
        private bool showControlFieldSpecified;
        private double initValField;
        private bool initValFieldSpecified;
        private double minValField;
        private double maxValField;

        public CommandComplexParameter()
        {
            formatField = "0";
            positionField = 0;
            showControlField = true;
        }

        [XmlElement("NumberToBeReplaced")]
        public List<NumberToBeReplaced> NumberToBeReplaced
        {
            get { return numberToBeReplacedField; }
            set { numberToBeReplacedField = value; }
        }

        [XmlAttribute]
        public string Name
        {
            get { return nameField; }
            set { nameField = value; }
        }

        [XmlAttribute]
        [DefaultValue("0")]
        public string Format
        {
            get { return formatField; }
            set { formatField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int Position
        {
            get { return positionField; }
            set { positionField = value; }
        }

        [XmlIgnore]
        public bool PositionSpecified
        {
            get { return positionFieldSpecified; }
            set { positionFieldSpecified = value; }
        }

        [XmlAttribute]
        [DefaultValue(true)]
        public bool ShowControl
        {
            get { return showControlField; }
            set { showControlField = value; }
        }

        [XmlIgnore]
        public bool ShowControlSpecified
        {
            get { return showControlFieldSpecified; }
            set { showControlFieldSpecified = value; }
        }

        [XmlAttribute]
        public double InitVal
        {
            get { return initValField; }
            set { initValField = value; }
        }

        [XmlIgnore]
        public bool InitValSpecified
        {
            get { return initValFieldSpecified; }
            set { initValFieldSpecified = value; }
        }

        [XmlAttribute]
        public double MinVal
        {
            get { return minValField; }
            set { minValField = value; }
        }

        [XmlAttribute]
        public double MaxVal
        {
            get { return maxValField; }
            set { maxValField = value; }
        }
    }
    #endregion

    #region CommandSimple
    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.2788.25655")]
    [DesignerCategory("code")]
    public class CommandSimple
    {
        private List<NumberToBeReplaced> numberToBeReplacedField;
        private string titleField;
        private string productLevelField;
        private int groupIDField;
        private bool groupIDFieldSpecified;
        private int groupPosField;
        private bool groupPosFieldSpecified;
        private string checkOTYPEField;
        private string checkOPTField;
        private string checkMinFWField;
        private string checkMaxFWField;
        private bool residentModeField;
        private bool residentModeFieldSpecified;
        private string descriptionField;
        private string popupField;
        private string postPopupField;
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

        public CommandSimple()
        {
            productLevelField = "FSE";
            groupIDField = 0;
            groupPosField = 0;
            residentModeField = false;
            initValField = 0d;
            formatField = "0";
            positionField = 0;
        }

        [XmlElement("NumberToBeReplaced")]
        public List<NumberToBeReplaced> NumberToBeReplaced
        {
            get { return numberToBeReplacedField; }
            set { numberToBeReplacedField = value; }
        }

        [XmlAttribute]
        public string Title
        {
            get { return titleField; }
            set { titleField = value; }
        }

        [XmlAttribute]
        [DefaultValue("FSE")]
        public string ProductLevel
        {
            get { return productLevelField; }
            set { productLevelField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupID
        {
            get { return groupIDField; }
            set { groupIDField = value; }
        }

        [XmlIgnore]
        public bool GroupIDSpecified
        {
            get { return groupIDFieldSpecified; }
            set { groupIDFieldSpecified = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int GroupPos
        {
            get { return groupPosField; }
            set { groupPosField = value; }
        }

        [XmlIgnore]
        public bool GroupPosSpecified
        {
            get { return groupPosFieldSpecified; }
            set { groupPosFieldSpecified = value; }
        }

        [XmlAttribute]
        public string checkOTYPE
        {
            get { return checkOTYPEField; }
            set { checkOTYPEField = value; }
        }

        [XmlAttribute]
        public string checkOPT
        {
            get { return checkOPTField; }
            set { checkOPTField = value; }
        }

        [XmlAttribute]
        public string checkMinFW
        {
            get { return checkMinFWField; }
            set { checkMinFWField = value; }
        }

        [XmlAttribute]
        public string checkMaxFW
        {
            get { return checkMaxFWField; }
            set { checkMaxFWField = value; }
        }

        [XmlAttribute]
        [DefaultValue(false)]
        public bool ResidentMode
        {
            get { return residentModeField; }
            set { residentModeField = value; }
        }

        [XmlIgnore]
        public bool ResidentModeSpecified
        {
            get { return residentModeFieldSpecified; }
            set { residentModeFieldSpecified = value; }
        }

        [XmlAttribute]
        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }

        [XmlAttribute]
        public string Popup
        {
            get { return popupField; }
            set { popupField = value; }
        }

        [XmlAttribute]
        public string PostPopup
        {
            get { return postPopupField; }
            set { postPopupField = value; }
        }

        [XmlAttribute]
        public string Instruction
        {
            get { return instructionField; }
            set { instructionField = value; }
        }

        [XmlAttribute]
        public string Query
        {
            get { return queryField; }
            set { queryField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public double InitVal
        {
            get { return initValField; }
            set { initValField = value; }
        }

        [XmlAttribute]
        public double MinVal
        {
            get { return minValField; }
            set { minValField = value; }
        }

        [XmlAttribute]
        public double MaxVal
        {
            get { return maxValField; }
            set { maxValField = value; }
        }

        [XmlAttribute]
        [DefaultValue("0")]
        public string Format
        {
            get { return formatField; }
            set { formatField = value; }
        }

        [XmlAttribute]
        [DefaultValue(0)]
        public int Position
        {
            get { return positionField; }
            set { positionField = value; }
        }

        [XmlIgnore]
        public bool PositionSpecified
        {
            get { return positionFieldSpecified; }
            set { positionFieldSpecified = value; }
        }

        [XmlAttribute]
        public string UpdateEventCodes
        {
            get { return updateEventCodesField; }
            set { updateEventCodesField = value; }
        }

        [XmlAttribute]
        public int PollingInterval
        {
            get { return pollingIntervalField; }
            set { pollingIntervalField = value; }
        }

        [XmlIgnore]
        public bool PollingIntervalSpecified
        {
            get { return pollingIntervalFieldSpecified; }
            set { pollingIntervalFieldSpecified = value; }
        }
    }
    #endregion
}
