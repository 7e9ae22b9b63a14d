using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices.ComTypes;
using System.Xml.Schema;


namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    /// <summary>
    /// <para>[en]
    /// The root XML element for command item inside the GUI definition.
    /// If there is a complex command with some input field in the tabs such as date and value, those input fields should be specified 
    /// in Parameter element (See CommandComplexParameter definition).
    /// 
    /// </para>
    /// 
    /// <para>japanese
    /// GUI定義のルートXML要素であるコマンド項目です。
    /// もし日付と値のような入力欄をが含まれる複合命令の場合、
    /// それら入力欄はParameter要素で特定すべきです。（CommandComplexParameter定義を見て下さい）
    /// </para>
    /// </summary>

    [XmlInclude(typeof(CommandSimpleText))]
    [XmlInclude(typeof(CommandCustomControl))]
    [XmlInclude(typeof(CommandMultipleChoice))]
    [XmlInclude(typeof(CommandComplex))]
    [XmlInclude(typeof(CommandSimple))]
    [XmlInclude(typeof(CommandButton))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Command
    {

        private List<NamedValueMapping> namedValueMappingField;

        private ProductLevelType productLevelField = ProductLevelType.FSE;

        private bool productLevelFieldSpecified;

        private int groupIDField = 0;

        private bool groupIDFieldSpecified;

        private int groupPosField = 0;

        private bool groupPosFieldSpecified;

        private bool residentModeField = false;

        private bool residentModeFieldSpecified;

        private string descriptionField;

        private FlowBreakOuter flowBreakOuterField = Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.FlowBreakOuter.Automatic;

        /// <summary>
        /// Collection of direct replacement between an option or DS point and a value.
        /// <para>（costs portion that will be shown in a command tag are turned into 0.00 if the current system does not have the specified option, and vice versa）</para>
        /// </summary>

        [XmlElement("NamedValueMapping")]

        public List<NamedValueMapping> NamedValueMapping
        {
            get
            {
                return namedValueMappingField;
            }
            set
            {
                namedValueMappingField = value;
            }
        }

        /// <summary>
        /// <para>Specification of the product level that support this command.</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(ProductLevelType.FSE)]
        public ProductLevelType ProductLevel
        {
            get
            {
                return productLevelField;
            }
            set
            {
                productLevelField = value;
            }
        }

        [XmlIgnore()]
        public bool ProductLevelSpecified
        {
            get
            {
                return productLevelFieldSpecified;
            }
            set
            {
                productLevelFieldSpecified = value;
            }
        }

        /// <summary>
        /// <para>
        /// This refers to the group name specified in  GroupString element.</para>
        /// </summary>
        /// 

        [XmlAttribute()]
        [DefaultValue(0)]
        public int GroupID
        {
            get
            {
                return groupIDField;
            }
            set
            {
                groupIDField = value;
            }
        }

        [XmlIgnore()]
        public bool GroupIDSpecified
        {
            get
            {
                return groupIDFieldSpecified;
            }
            set
            {
                groupIDFieldSpecified = value;
            }
        }

        /// <summary>
        /// The position of the command in a specified group by Group element </para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(0)]
        public int GroupPos
        {
            get
            {
                return groupPosField;
            }
            set
            {
                groupPosField = value;
            }
        }

        [XmlIgnore()]
        public bool GroupPosSpecified
        {
            get
            {
                return groupPosFieldSpecified;
            }
            set
            {
                groupPosFieldSpecified = value;
            }
        }

        /// <summary>
        /// A switch about whether to use the resident mode. 
        /// When true, this feature lets a program change to the resident mode using OCAP 
        /// (this happens before the execution of this command) and lets it get back to the monitoring mode (after this command is exectued).
        /// If the whole application is alreadye in the resident mode, this option will just be neglected.
        /// Some commands inroduced in headspace sampler cannnot be used in monitoring mode. So the option is necessary. 
        /// When this flag is on, appearance of this command inside GUI is not effected.
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(false)]
        public bool ResidentMode
        {
            get
            {
                return residentModeField;
            }
            set
            {
                residentModeField = value;
            }
        }

        [XmlIgnore()]
        public bool ResidentModeSpecified
        {
            get
            {
                return residentModeFieldSpecified;
            }
            set
            {
                residentModeFieldSpecified = value;
            }
        }

        /// <summary>
        /// <para>The textual description of this command item.</para>
        /// </summary>

        [XmlAttribute()]
        public string Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
            }
        }

        [XmlAttribute()]
        [DefaultValue(Agilent.LabDeviceToolkit.LC.InstrumentControlScreen.FlowBreakOuter.Automatic)]
        public FlowBreakOuter FlowBreakOuter
        {
            get
            {
                return flowBreakOuterField;
            }
            set
            {
                flowBreakOuterField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CommandSimpleText : Command
    {

        private List<TextToBeReplaced> textToBeReplacedField;

        private List<CheckReply> checkReplyField;

        private string titleField;

        private string checkOTYPEField;

        private string checkOPTField;

        private string checkOPTMissingField;

        private string checkMinFWField;

        private string checkMaxFWField;

        private VisibleMode checkSimulatorField = VisibleMode.NoMatter;

        private bool checkSimulatorFieldSpecified;

        private string popupField;

        private string instructionField;

        private string queryField;

        private string initValField = "";

        private string patternField = "";

        private int positionField = 0;

        private bool positionFieldSpecified;

        private string updateEventCodesField;

        private int pollingIntervalField;

        private bool pollingIntervalFieldSpecified;


        /// <summary>
        /// Definition about a textbox control to be shown within a command tag.
        /// </summary>

        [XmlElement("TextToBeReplaced")]

        public List<TextToBeReplaced> TextToBeReplaced
        {
            get
            {
                return textToBeReplacedField;
            }
            set
            {
                textToBeReplacedField = value;
            }
        }

        /// <summary>
        /// Checker of the reply from the instrument.
        /// </summary>

        [XmlElement("CheckReply")]

        public List<CheckReply> CheckReply
        {
            get
            {
                return checkReplyField;
            }
            set
            {
                checkReplyField = value;
            }
        }

        /// <summary>
        /// <para>Tooltip shown on the GUI tag for a command.</para>
        /// </summary>

        [XmlAttribute()]
        public string Title
        {
            get
            {
                return titleField;
            }
            set
            {
                titleField = value;
            }
        }

        /// <summary>
        /// <para>This control is configured to be visible when an installed option specified by the command can be recognized. 
        /// This attribute specifies the option code to be checked. (Refer to ACC@ command and option setting feature)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOTYPE
        {
            get
            {
                return checkOTYPEField;
            }
            set
            {
                checkOTYPEField = value;
            }
        }

        /// <summary>
        /// <para>Option code AND'ED by the character &'. (ex. S08&S15)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOPT
        {
            get
            {
                return checkOPTField;
            }
            set
            {
                checkOPTField = value;
            }
        }

        /// <summary>
        /// <para>Option code AND'ED by the character &'. (ex. S08&S15)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOPTMissing
        {
            get
            {
                return checkOPTMissingField;
            }
            set
            {
                checkOPTMissingField = value;
            }
        }

        /// <summary>
        /// <para> Checking control's visibility by FW version. Minimun version.  (example: "1.00.01")</para>
        /// </summary>

        [XmlAttribute()]
        public string checkMinFW
        {
            get
            {
                return checkMinFWField;
            }
            set
            {
                checkMinFWField = value;
            }
        }

        /// <summary>
        /// <para> Checking control's visibility by FW version. Maximum version.  (example: "2.09.58")</para>
        /// </summary>

        [XmlAttribute()]
        public string checkMaxFW
        {
            get
            {
                return checkMaxFWField;
            }
            set
            {
                checkMaxFWField = value;
            }
        }

        /// <summary>
        /// <para>Whether this control's visibility changes depending on whether it's a instrument or a simulator.</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(VisibleMode.NoMatter)]
        public VisibleMode checkSimulator
        {
            get
            {
                return checkSimulatorField;
            }
            set
            {
                checkSimulatorField = value;
            }
        }

        [XmlIgnore()]
        public bool checkSimulatorSpecified
        {
            get
            {
                return checkSimulatorFieldSpecified;
            }
            set
            {
                checkSimulatorFieldSpecified = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows before the execution of this command. (leave blank if not needed. )</para>
        /// </summary>

        [XmlAttribute()]
        public string Popup
        {
            get
            {
                return popupField;
            }
            set
            {
                popupField = value;
            }
        }

        /// <summary>
        /// <para>A command sent to the instrument.
        /// When using building blocks written as NamedValueMapping( or THEN_BAND etc)
        /// this attribute should be something like "SCP:STATus? RDS" or something other than null.</para>
        /// </summary>

        [XmlAttribute()]
        public string Instruction
        {
            get
            {
                return instructionField;
            }
            set
            {
                instructionField = value;
            }
        }

        /// <summary>
        /// <para>A command sent to the instrument for query. This is used in command like MONF to get some current settings.</para>
        /// </summary>

        [XmlAttribute()]
        public string Query
        {
            get
            {
                return queryField;
            }
            set
            {
                queryField = value;
            }
        }

        /// <summary>
        /// <para>The content initially shown in the textbox. 
        /// In the processing of! "ActivateFw" command, FW file name is set to this attribute. 
        /// if this value is "", it's not shown in its initial state.</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue("")]
        public string InitVal
        {
            get
            {
                return initValField;
            }
            set
            {
                initValField = value;
            }
        }

        /// <summary>
        /// <para>A regular expression (.NET Framework style) the user input is to be validated with.</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue("")]
        public string Pattern
        {
            get
            {
                return patternField;
            }
            set
            {
                patternField = value;
            }
        }

        /// <summary>
        /// <para>The order in which the command is overlaid within a tab panel.
        /// The lesser the value is, the higher the command is placed.
        /// Equal values are accepted within a tab panel. For example 2 commands with Position 1 are displayed adjoining in a row.</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(0)]
        public int Position
        {
            get
            {
                return positionField;
            }
            set
            {
                positionField = value;
            }
        }

        [XmlIgnore()]
        public bool PositionSpecified
        {
            get
            {
                return positionFieldSpecified;
            }
            set
            {
                positionFieldSpecified = value;
            }
        }

        /// <summary>
        /// <para>The parameter that specify a trigger to a command to acquire a value from an instrument for UI update.
        /// Substantial definition of available trigger is defined in outside of this schema file ("AcquisitionViewMode" DataSet).
        /// The value is comma separated list of event codes to specify multiple triggers to perform update. </para>
        /// </summary>

        [XmlAttribute()]
        public string UpdateEventCodes
        {
            get
            {
                return updateEventCodesField;
            }
            set
            {
                updateEventCodesField = value;
            }
        }

        /// <summary>
        /// <para>The parameter that specify command polling interval in a command to acquire a value from an instrument for UI update.</para>
        /// </summary>

        [XmlAttribute()]
        public int PollingInterval
        {
            get
            {
                return pollingIntervalField;
            }
            set
            {
                pollingIntervalField = value;
            }
        }

        [XmlIgnore()]
        public bool PollingIntervalSpecified
        {
            get
            {
                return pollingIntervalFieldSpecified;
            }
            set
            {
                pollingIntervalFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CommandCustomControl : Command
    {

        private List<CheckReply> checkReplyField;

        private string libNameField;

        private string objectNameField;

        private string titleField;

        private string checkOTYPEField;

        private string checkOPTField;

        private string checkOPTMissingField;

        private string checkMinFWField;

        private string checkMaxFWField;

        private VisibleMode checkSimulatorField = VisibleMode.NoMatter;

        private bool checkSimulatorFieldSpecified;

        /// <summary>
        /// Checker of the reply from the instrument.
        /// </summary>

        [XmlElement("CheckReply")]

        public List<CheckReply> CheckReply
        {
            get
            {
                return checkReplyField;
            }
            set
            {
                checkReplyField = value;
            }
        }

        [XmlAttribute()]
        public string LibName
        {
            get
            {
                return libNameField;
            }
            set
            {
                libNameField = value;
            }
        }

        [XmlAttribute()]
        public string ObjectName
        {
            get
            {
                return objectNameField;
            }
            set
            {
                objectNameField = value;
            }
        }

        /// <summary>
        /// <para>Tooltip that pops up when user hover mouse over the control.</para>
        /// </summary>

        [XmlAttribute()]
        public string Title
        {
            get
            {
                return titleField;
            }
            set
            {
                titleField = value;
            }
        }

        /// <summary>
        /// <para>This control is configured to be visible when an installed option specified by the command can be recognized. 
        /// This attribute specifies the option code to be checked. (Refer to ACC@ command and option setting feature)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOTYPE
        {
            get
            {
                return checkOTYPEField;
            }
            set
            {
                checkOTYPEField = value;
            }
        }

        /// <summary>
        /// <para>AND&'d option code. (ex S05&S09)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOPT
        {
            get
            {
                return checkOPTField;
            }
            set
            {
                checkOPTField = value;
            }
        }

        /// <summary>
        /// <para>AND&'d option code. (ex S05&S09)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOPTMissing
        {
            get
            {
                return checkOPTMissingField;
            }
            set
            {
                checkOPTMissingField = value;
            }
        }

        /// <summary>
        /// <para> Checking control's visibility by FW version. Minimun version.  (example: "1.00.01")</para>
        /// </summary>

        [XmlAttribute()]
        public string checkMinFW
        {
            get
            {
                return checkMinFWField;
            }
            set
            {
                checkMinFWField = value;
            }
        }

        /// <summary>
        /// <para> Checking control's visibility by FW version. Maximum version.  (example: "2.09.58")</para>
        /// </summary>

        [XmlAttribute()]
        public string checkMaxFW
        {
            get
            {
                return checkMaxFWField;
            }
            set
            {
                checkMaxFWField = value;
            }
        }

        /// <summary>
        /// <para>Whether this control's visibility changes depending on whether it's a instrument or a simulator.</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(VisibleMode.NoMatter)]
        public VisibleMode checkSimulator
        {
            get
            {
                return checkSimulatorField;
            }
            set
            {
                checkSimulatorField = value;
            }
        }

        [XmlIgnore()]
        public bool checkSimulatorSpecified
        {
            get
            {
                return checkSimulatorFieldSpecified;
            }
            set
            {
                checkSimulatorFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CommandMultipleChoice : Command
    {

        private List<CheckReply> checkReplyField;

        private List<CommandMultipleChoiceItem> itemField;

        private List<CommandMultipleChoiceTextItem> textItemField;

        private string titleField;

        private string checkOTYPEField;

        private string checkOPTField;

        private string checkOPTMissingField;

        private string checkMinFWField;

        private string checkMaxFWField;

        private VisibleMode checkSimulatorField = VisibleMode.NoMatter;

        private bool checkSimulatorFieldSpecified;

        private string popupField;

        private string postPopupField;

        private string postPopupIfNoErrorField;

        private string postPopupIfErrorField;

        private string updateEventCodesField;

        private int pollingIntervalField;

        private bool pollingIntervalFieldSpecified;

        private CommandMultipleChoiceStyle styleField = CommandMultipleChoiceStyle.RadioButtonWithBorder;


        /// <summary>
        /// Checker of the reply from the instrument.
        /// </summary>

        [XmlElement("CheckReply")]

        public List<CheckReply> CheckReply
        {
            get
            {
                return checkReplyField;
            }
            set
            {
                checkReplyField = value;
            }
        }

        /// <summary>
        /// Radiobuttons. If you assign "QueryThenToggle" to Style parameter, this collection is parsed initially but not used after that. 
        /// If you assign "Toggle" to Style parameter, this collection is the only value used by the control.
        /// </summary>

        [XmlElement("Item")]

        public List<CommandMultipleChoiceItem> Item
        {
            get
            {
                return itemField;
            }
            set
            {
                itemField = value;
            }
        }

        /// <summary>
        /// Radiobuttons. Key-value should be string (unlike those of Item element).
        /// If you assign "QueryThenToggle" to Style parameter, this collection is parsed initially but not used after that. 
        /// If you assign "Toggle" to Style parameter, this collection is the only part to be used to populate the control.
        /// </summary>

        [XmlElement("TextItem")]

        public List<CommandMultipleChoiceTextItem> TextItem
        {
            get
            {
                return textItemField;
            }
            set
            {
                textItemField = value;
            }
        }

        [XmlAttribute()]
        public string Title
        {
            get
            {
                return titleField;
            }
            set
            {
                titleField = value;
            }
        }

        /// <summary>
        /// <para>This control is configured to be visible when an installed option specified by the command can be recognized. 
        /// This attribute specifies the option code to be checked. (Refer to ACC@ command and option setting feature)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOTYPE
        {
            get
            {
                return checkOTYPEField;
            }
            set
            {
                checkOTYPEField = value;
            }
        }

        /// <summary>
        /// <para>AND&'d option code. (ex S05&S09)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOPT
        {
            get
            {
                return checkOPTField;
            }
            set
            {
                checkOPTField = value;
            }
        }

        /// <summary>
        /// <para>AND&'d option code. (ex S05&S09)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOPTMissing
        {
            get
            {
                return checkOPTMissingField;
            }
            set
            {
                checkOPTMissingField = value;
            }
        }

        /// <summary>
        /// <para> Checking control's visibility by FW version. Minimun version.  (example: "1.00.01")</para>
        /// </summary>

        [XmlAttribute()]
        public string checkMinFW
        {
            get
            {
                return checkMinFWField;
            }
            set
            {
                checkMinFWField = value;
            }
        }

        /// <summary>
        /// <para> Checking control's visibility by FW version. Maximum version.  (example: "2.09.58")</para>
        /// </summary>

        [XmlAttribute()]
        public string checkMaxFW
        {
            get
            {
                return checkMaxFWField;
            }
            set
            {
                checkMaxFWField = value;
            }
        }

        /// <summary>
        /// <para>Whether this control's visibility changes depending on whether it's a instrument or a simulator.</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(VisibleMode.NoMatter)]
        public VisibleMode checkSimulator
        {
            get
            {
                return checkSimulatorField;
            }
            set
            {
                checkSimulatorField = value;
            }
        }

        [XmlIgnore()]
        public bool checkSimulatorSpecified
        {
            get
            {
                return checkSimulatorFieldSpecified;
            }
            set
            {
                checkSimulatorFieldSpecified = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows before the execution of this command. (leave blank if not needed. )</para>
        /// </summary>

        [XmlAttribute()]
        public string Popup
        {
            get
            {
                return popupField;
            }
            set
            {
                popupField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command. (leave blank if not needed. per-Item base specification is effective when null here))</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopup
        {
            get
            {
                return postPopupField;
            }
            set
            {
                postPopupField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command when the command returns "0" as its result (No error).)</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopupIfNoError
        {
            get
            {
                return postPopupIfNoErrorField;
            }
            set
            {
                postPopupIfNoErrorField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command when the command returns a non-"0" value as its result (the command failed).)</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopupIfError
        {
            get
            {
                return postPopupIfErrorField;
            }
            set
            {
                postPopupIfErrorField = value;
            }
        }

        /// <summary>
        /// <para>The parameter that specify a trigger to a command to acquire a value from an instrument for UI update.
        /// Substantial definition of available trigger is defined in outside of this schema file ("AcquisitionViewMode" DataSet).
        /// The value is comma separated list of event codes to specify multiple triggers to perform update. </para>
        /// </summary>

        [XmlAttribute()]
        public string UpdateEventCodes
        {
            get
            {
                return updateEventCodesField;
            }
            set
            {
                updateEventCodesField = value;
            }
        }

        /// <summary>
        /// <para>The parameter that specify command polling interval in a command to acquire a value from an instrument for UI update.
        /// The infinite polling can be set by 0 second period.
        /// </para>
        /// </summary>

        [XmlAttribute()]
        public int PollingInterval
        {
            get
            {
                return pollingIntervalField;
            }
            set
            {
                pollingIntervalField = value;
            }
        }

        [XmlIgnore()]
        public bool PollingIntervalSpecified
        {
            get
            {
                return pollingIntervalFieldSpecified;
            }
            set
            {
                pollingIntervalFieldSpecified = value;
            }
        }

        [XmlAttribute()]
        [DefaultValue(CommandMultipleChoiceStyle.RadioButtonWithBorder)]
        public CommandMultipleChoiceStyle Style
        {
            get
            {
                return styleField;
            }
            set
            {
                styleField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CommandMultipleChoiceItem
    {

        private string textField;

        private double valueField;

        private double instructionValueField;

        private bool instructionValueFieldSpecified;

        private string instructionField;

        private string queryField;

        private int positionField = 0;

        private bool positionFieldSpecified;

        private string popupField;

        private string postPopupField;

        private string postPopupIfNoErrorField;

        private string postPopupIfErrorField;

        private string descriptionField;

        /// <summary>
        /// The text of this button.
        /// This text string is also set to SCPI command.
        /// </summary>

        [XmlAttribute()]
        public string Text
        {
            get
            {
                return textField;
            }
            set
            {
                textField = value;
            }
        }

        /// <summary>
        /// The value that is set when this button is checked and "OK" is clicked (or another button is checked).
        /// When this button is assigned to Style="QueryThenToggle" parameter, this value is used for the query reply parse.
        /// </summary>

        [XmlAttribute()]
        public double Value
        {
            get
            {
                return valueField;
            }
            set
            {
                valueField = value;
            }
        }

        /// <summary>
        /// The value that this button communicates to the instrument when checked.
        /// </summary>

        [XmlAttribute()]
        public double InstructionValue
        {
            get
            {
                return instructionValueField;
            }
            set
            {
                instructionValueField = value;
            }
        }

        [XmlIgnore()]
        public bool InstructionValueSpecified
        {
            get
            {
                return instructionValueFieldSpecified;
            }
            set
            {
                instructionValueFieldSpecified = value;
            }
        }

        /// <summary>
        /// This command is to be sent to the instrument when the button checked. 
        /// Description by "InstructionValue" attr is omitted if this attribute description is found.</para>
        /// </summary>

        [XmlAttribute()]
        public string Instruction
        {
            get
            {
                return instructionField;
            }
            set
            {
                instructionField = value;
            }
        }

        /// <summary>
        /// The command querying the instrument status. This command is sent to the instrument when the command panel opens.
        /// The reply of the query parsed into this control "checked" state.</para>
        /// </summary>

        [XmlAttribute()]
        public string Query
        {
            get
            {
                return queryField;
            }
            set
            {
                queryField = value;
            }
        }

        /// <summary>
        /// The place where this control shows up in the list of RadioButtons.
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(0)]
        public int Position
        {
            get
            {
                return positionField;
            }
            set
            {
                positionField = value;
            }
        }

        [XmlIgnore()]
        public bool PositionSpecified
        {
            get
            {
                return positionFieldSpecified;
            }
            set
            {
                positionFieldSpecified = value;
            }
        }

        /// <summary>
        /// Popup message that appears  when this button is check marked but not confirmed with OK.
        /// </summary>

        [XmlAttribute()]
        public string Popup
        {
            get
            {
                return popupField;
            }
            set
            {
                popupField = value;
            }
        }

        /// <summary>
        /// Popup message that appears when Ok button is clicked after the command execution. </para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopup
        {
            get
            {
                return postPopupField;
            }
            set
            {
                postPopupField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command when the command returns "0" as its result (No error).)</para>
        /// <para>This has higher priority than specification by parent part "PostPopup" attribute</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopupIfNoError
        {
            get
            {
                return postPopupIfNoErrorField;
            }
            set
            {
                postPopupIfNoErrorField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command when the command returns a non-"0" value as its result (the command failed).)</para>
        /// <para>This has higher priority than specification by parent part "PostPopup" attribute</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopupIfError
        {
            get
            {
                return postPopupIfErrorField;
            }
            set
            {
                postPopupIfErrorField = value;
            }
        }

        [XmlAttribute()]
        public string Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CommandMultipleChoiceTextItem
    {

        private string textField;

        private string valueField;

        private string instructionValueField;

        private string instructionField;

        private string queryField;

        private int positionField = 0;

        private bool positionFieldSpecified;

        private string popupField;

        private string postPopupField;

        private string postPopupIfNoErrorField;

        private string postPopupIfErrorField;

        private string descriptionField;

        /// <summary>
        /// The text of this button.
        /// This text string is also set to SCPI command.
        /// </summary>

        [XmlAttribute()]
        public string Text
        {
            get
            {
                return textField;
            }
            set
            {
                textField = value;
            }
        }

        /// <summary>
        /// The value that is set when this button is checked and "OK" is clicked (or another button is checked).
        /// When this button is assigned to Style="QueryThenToggle" parameter, this value is used for the query reply parse.
        /// </summary>

        [XmlAttribute()]
        public string Value
        {
            get
            {
                return valueField;
            }
            set
            {
                valueField = value;
            }
        }

        /// <summary>
        /// The value that this button communicates to the instrument when checked.
        /// </summary>

        [XmlAttribute()]
        public string InstructionValue
        {
            get
            {
                return instructionValueField;
            }
            set
            {
                instructionValueField = value;
            }
        }

        /// <summary>
        /// This command is to be sent to the instrument when the button checked. 
        /// Description by "InstructionValue" attr is omitted if this attribute description is found.</para>
        /// </summary>

        [XmlAttribute()]
        public string Instruction
        {
            get
            {
                return instructionField;
            }
            set
            {
                instructionField = value;
            }
        }

        /// <summary>
        /// The command querying the instrument status. This command is sent to the instrument when the command panel opens.
        /// The reply of the query parsed into this control's RadioButton "checked" state.</para>
        /// </summary>

        [XmlAttribute()]
        public string Query
        {
            get
            {
                return queryField;
            }
            set
            {
                queryField = value;
            }
        }

        /// <summary>
        /// The place where this control shows up in the list of RadioButtons.
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(0)]
        public int Position
        {
            get
            {
                return positionField;
            }
            set
            {
                positionField = value;
            }
        }

        [XmlIgnore()]
        public bool PositionSpecified
        {
            get
            {
                return positionFieldSpecified;
            }
            set
            {
                positionFieldSpecified = value;
            }
        }

        /// <summary>
        /// Popup message that appears  when this button is check marked but not confirmed with OK.
        /// </summary>

        [XmlAttribute()]
        public string Popup
        {
            get
            {
                return popupField;
            }
            set
            {
                popupField = value;
            }
        }

        /// <summary>
        /// Popup message that appears when Ok button is clicked after the command execution. </para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopup
        {
            get
            {
                return postPopupField;
            }
            set
            {
                postPopupField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command when the command returns "0" as its result (No error).)</para>
        /// <para>This has higher priority than specification by parent part "PostPopup" attribute</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopupIfNoError
        {
            get
            {
                return postPopupIfNoErrorField;
            }
            set
            {
                postPopupIfNoErrorField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command when the command returns a non-"0" value as its result (the command failed).)</para>
        /// <para>This has higher priority than specification by parent part "PostPopup" attribute</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopupIfError
        {
            get
            {
                return postPopupIfErrorField;
            }
            set
            {
                postPopupIfErrorField = value;
            }
        }

        [XmlAttribute()]
        public string Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CommandComplex : Command
    {

        private CustomControl customControlField;

        private List<CommandComplexParameter> parametersField;

        private List<CheckReply> checkReplyField;

        private string titleField;

        private string checkOTYPEField;

        private string checkOPTField;

        private string checkOPTMissingField;

        private string checkMinFWField;

        private string checkMaxFWField;

        private VisibleMode checkSimulatorField = VisibleMode.NoMatter;

        private bool checkSimulatorFieldSpecified;

        private string popupField;

        private string postPopupField;

        private string postPopupIfNoErrorField;

        private string postPopupIfErrorField;

        private string instructionField;

        private string queryField;

        private string updateEventCodesField;

        private string customControl1Field;

        private string measureTextField;

        public CustomControl CustomControl
        {
            get
            {
                return customControlField;
            }
            set
            {
                customControlField = value;
            }
        }

        [XmlArrayItem("Parameter", IsNullable = false)]
        public List<CommandComplexParameter> Parameters
        {
            get
            {
                return parametersField;
            }
            set
            {
                parametersField = value;
            }
        }

        /// <summary>
        /// Checker of the reply from the instrument.
        /// </summary>

        [XmlElement("CheckReply")]

        public List<CheckReply> CheckReply
        {
            get
            {
                return checkReplyField;
            }
            set
            {
                checkReplyField = value;
            }
        }

        [XmlAttribute()]
        public string Title
        {
            get
            {
                return titleField;
            }
            set
            {
                titleField = value;
            }
        }

        /// <summary>
        /// <para>This control is configured to be visible when an installed option specified by the command can be recognized. 
        /// This attribute specifies the option code to be checked. (Refer to ACC@ command and option setting feature)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOTYPE
        {
            get
            {
                return checkOTYPEField;
            }
            set
            {
                checkOTYPEField = value;
            }
        }

        /// <summary>
        /// <para>AND&'d option code. (ex S05&S09)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOPT
        {
            get
            {
                return checkOPTField;
            }
            set
            {
                checkOPTField = value;
            }
        }

        /// <summary>
        /// <para>AND&'d option code. (ex S05&S09)</para>
        /// </summary>

        [XmlAttribute()]
        public string checkOPTMissing
        {
            get
            {
                return checkOPTMissingField;
            }
            set
            {
                checkOPTMissingField = value;
            }
        }

        /// <summary>
        /// <para> Checking control's visibility by FW version. Minimun version.  (example: "1.00.01")</para>
        /// </summary>

        [XmlAttribute()]
        public string checkMinFW
        {
            get
            {
                return checkMinFWField;
            }
            set
            {
                checkMinFWField = value;
            }
        }

        /// <summary>
        /// <para> Checking control's visibility by FW version. Maximum version.  (example: "2.09.58")</para>
        /// </summary>

        [XmlAttribute()]
        public string checkMaxFW
        {
            get
            {
                return checkMaxFWField;
            }
            set
            {
                checkMaxFWField = value;
            }
        }

        /// <summary>
        /// <para>Whether this control's visibility changes depending on whether it's a instrument or a simulator.</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(VisibleMode.NoMatter)]
        public VisibleMode checkSimulator
        {
            get
            {
                return checkSimulatorField;
            }
            set
            {
                checkSimulatorField = value;
            }
        }

        [XmlIgnore()]
        public bool checkSimulatorSpecified
        {
            get
            {
                return checkSimulatorFieldSpecified;
            }
            set
            {
                checkSimulatorFieldSpecified = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows before the execution of this command. (leave blank if not needed. )</para>
        /// </summary>

        [XmlAttribute()]
        public string Popup
        {
            get
            {
                return popupField;
            }
            set
            {
                popupField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command. (leave blank if not needed. )</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopup
        {
            get
            {
                return postPopupField;
            }
            set
            {
                postPopupField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command when the command returns "0" as its result (No error).)</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopupIfNoError
        {
            get
            {
                return postPopupIfNoErrorField;
            }
            set
            {
                postPopupIfNoErrorField = value;
            }
        }

        /// <summary>
        /// <para>The message a pop-up shows after the execution of this command when the command returns a non-"0" value as its result (the command failed).)</para>
        /// </summary>

        [XmlAttribute()]
        public string PostPopupIfError
        {
            get
            {
                return postPopupIfErrorField;
            }
            set
            {
                postPopupIfErrorField = value;
            }
        }

        /// <summary>
        /// <para>A command sent to the instrument.
        /// When using building blocks written as NamedValueMapping( or THEN_BAND etc)
        /// this attribute should be something like "SCP:STATus? RDS" or something other than null.</para>
        /// </summary>

        [XmlAttribute()]
        public string Instruction
        {
            get
            {
                return instructionField;
            }
            set
            {
                instructionField = value;
            }
        }

        /// <summary>
        /// <para>A command sent to the instrument for query. This is used in command like MONF to get some current settings.</para>
        /// </summary>

        [XmlAttribute()]
        public string Query
        {
            get
            {
                return queryField;
            }
            set
            {
                queryField = value;
            }
        }

        /// <summary>
        /// <para>The parameter that specify a trigger to a command to acquire a value from an instrument for UI update.
        /// Substantial definition of available trigger is defined in outside of this schema file ("AcquisitionViewMode" DataSet).
        /// The value is comma separated list of event codes to specify multiple triggers to perform update. </para>
        /// </summary>

        [XmlAttribute()]
        public string UpdateEventCodes
        {
            get
            {
                return updateEventCodesField;
            }
            set
            {
                updateEventCodesField = value;
            }
        }

        [XmlAttribute("CustomControl")]
        public string CustomControl1
        {
            get
            {
                return customControl1Field;
            }
            set
            {
                customControl1Field = value;
            }
        }

        /// <summary>
        /// <para>The text shown under the chart. This text supports NunmberToBeReplaced( old:MsmGraphData("title").DisplayTag ) </para>
        /// </summary>

        [XmlAttribute()]
        public string MeasureText
        {
            get
            {
                return measureTextField;
            }
            set
            {
                measureTextField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.2788.25655")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class CommandComplexParameter
    {

        private List<NumberToBeReplaced> numberToBeReplacedField;

        private string nameField;

        private string formatField = "0";

        private int positionField = 0;

        private bool positionFieldSpecified;

        private bool showControlField = true;

        private bool showControlFieldSpecified;

        private double initValField;

        private bool initValFieldSpecified;

        private double minValField;

        private double maxValField;

        private bool readOnlyField = false;

        private string measureTextField;

        private SizeMode sizeModeField;

        private bool sizeModeFieldSpecified;

        /// <summary>
        /// <para>Collection of direct replacement between the value retrieved from the instrument and a TextBox.
        /// For instance if the instrument returns 0 from the query command then this textbox shows 'Off'.</para>
        /// </summary>

        [XmlElement("NumberToBeReplaced")]

        public List<NumberToBeReplaced> NumberToBeReplaced
        {
            get
            {
                return numberToBeReplacedField;
            }
            set
            {
                numberToBeReplacedField = value;
            }
        }

        /// <summary>
        /// <para>The name of the parameter.<para>
        /// 
        /// </summary>

        [XmlAttribute()]
        public string Name
        {
            get
            {
                return nameField;
            }
            set
            {
                nameField = value;
            }
        }

        /// <summary>
        /// <para>The string value to be passed to C# ToString function to and from the value of this control.  ex: a format of 2 digit precision is "F2". A format of numbers in exponentioal format with 1 digit precision is "E1".</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue("0")]
        public string Format
        {
            get
            {
                return formatField;
            }
            set
            {
                formatField = value;
            }
        }

        /// <summary>
        /// <para>The position within a command tag of this control.</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(0)]
        public int Position
        {
            get
            {
                return positionField;
            }
            set
            {
                positionField = value;
            }
        }

        [XmlIgnore()]
        public bool PositionSpecified
        {
            get
            {
                return positionFieldSpecified;
            }
            set
            {
                positionFieldSpecified = value;
            }
        }

        [XmlAttribute()]
        [DefaultValue(true)]
        public bool ShowControl
        {
            get
            {
                return showControlField;
            }
            set
            {
                showControlField = value;
            }
        }

        [XmlIgnore()]
        public bool ShowControlSpecified
        {
            get
            {
                return showControlFieldSpecified;
            }
            set
            {
                showControlFieldSpecified = value;
            }
        }

        [XmlAttribute()]
        public double InitVal
        {
            get
            {
                return initValField;
            }
            set
            {
                initValField = value;
            }
        }

        [XmlIgnore()]
        public bool InitValSpecified
        {
            get
            {
                return initValFieldSpecified;
            }
            set
            {
                initValFieldSpecified = value;
            }
        }

        [XmlAttribute()]

        public double MinVal
        {
            get
            {
                return minValField;
            }
            set
            {
                minValField = value;
            }
        }

        [XmlAttribute()]
        public double MaxVal
        {
            get
            {
                return maxValField;
            }
            set
            {
                maxValField = value;
            }
        }

        /// <summary>
        /// <para>Specify this field to be read only. It can be combined with command without argument. Added for drop leak test and drop leak test result</para>
        /// </summary>

        [XmlAttribute()]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get
            {
                return readOnlyField;
            }
            set
            {
                readOnlyField = value;
            }
        }

        [XmlAttribute()]
        public string MeasureText
        {
            get
            {
                return measureTextField;
            }
            set
            {
                measureTextField = value;
            }
        }

        [XmlAttribute()]
        public SizeMode SizeMode
        {
            get
            {
                return sizeModeField;
            }
            set
            {
                sizeModeField = value;
            }
        }

        [XmlIgnore()]
        public bool SizeModeSpecified
        {
            get
            {
                return sizeModeFieldSpecified;
            }
            set
            {
                sizeModeFieldSpecified = value;
            }
        }
    }
}
