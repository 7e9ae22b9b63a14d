using Agilent.LabDeviceToolkit.LC.Data;
using Agilent.LabDeviceToolkit.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Globalization;
using Agilent.LabDeviceToolkit.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UserInteraction : ScriptStepItemBase
    {
        private UserInteractionPrompt promptField;

        private UserInteractionIcon iconField;

        private UserInteractionButtons buttonsField;

        private UserInteractionSize sizeField;

        private UI_TestType uI_TestField;

        private object[] itemsField;

        private Parameter[] parameterField;

        public UserInteraction()
        {
            this.iconField = UserInteractionIcon.Notification;
        }

        public UserInteractionPrompt Prompt
        {
            get
            {
                return this.promptField;
            }
            set
            {
                this.promptField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(UserInteractionIcon.Notification)]
        public UserInteractionIcon Icon
        {
            get
            {
                return this.iconField;
            }
            set
            {
                this.iconField = value;
            }
        }

        public UserInteractionButtons Buttons
        {
            get
            {
                return this.buttonsField;
            }
            set
            {
                this.buttonsField = value;
            }
        }

        public UserInteractionSize Size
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

        public UI_TestType UI_Test
        {
            get
            {
                return this.uI_TestField;
            }
            set
            {
                this.uI_TestField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Choice", typeof(ChoiceParameter))]
        [System.Xml.Serialization.XmlElementAttribute("InputValue", typeof(UserInteractionInputValueDescription))]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Parameter")]
        public Parameter[] Parameter
        {
            get
            {
                return this.parameterField;
            }
            set
            {
                this.parameterField = value;
            }
        }

        public override void Run()
        {
            base.Run(UseAutoIncrement.No);

            if (this.IsConditionMet())
            {
                string prompt = GetPrompt(this.Prompt);
                bool isAnyValueSpecified = IsAnyValueSpecified(this.Buttons);
                UIMessageDialog.Icons icon = GetIcon(this.Icon);
                UIMessageDialog.Buttons buttons = GetButtons(this.Buttons);
                int width = GetWidth(this.Size);
                int height = GetHeight(this.Size);

                if (this.Items == null)
                {
                    ShowSimpleMessageBox(prompt, icon, buttons, width, height, isAnyValueSpecified);
                }
                else if (this.Items[0] is ParameterInput)
                {
                    ShowChoiceMessageBox(prompt, icon, buttons, width, height, isAnyValueSpecified);
                }
                else if (this.Items[0] is UserInteractionInputValueDescription)
                {
                    ShowInputValuesMessageBox(prompt, icon, buttons, width, height, isAnyValueSpecified);
                }
            }
            else
            {
                this.EpcResources.EpcTest.EPTrace.ScriptItemWarning("Condition not met");
            }
            this.Done();
        }

        private bool IsAnyValueSpecified(UserInteractionButtons buttons)
        {
            if (buttons == null)
                return false;
            else if (IsAnyValueSpecified(buttons.Abort))
                return true;
            else if (IsAnyValueSpecified(buttons.Cancel))
                return true;
            else if (IsAnyValueSpecified(buttons.No))
                return true;
            else if (IsAnyValueSpecified(buttons.OK))
                return true;
            else if (IsAnyValueSpecified(buttons.Skip))
                return true;
            else if (IsAnyValueSpecified(buttons.Yes))
                return true;
            else
                return false;
        }

        private bool IsAnyValueSpecified(UserInteractionButton button)
        {
            if (button == null)
                return false;
            else if (!string.IsNullOrEmpty(button.Value))
                return true;
            else if (!string.IsNullOrEmpty(button.TestValueID))
                return true;
            else if (!string.IsNullOrEmpty(button.SignalID))
                return true;
            else if (!string.IsNullOrEmpty(button.ResultValueID))
                return true;
            else if (!string.IsNullOrEmpty(button.LimitID))
                return true;
            else
                return false;
        }

        private void ShowSimpleMessageBox(string prompt, UIMessageDialog.Icons icon, UIMessageDialog.Buttons buttons, int width, int height, bool isAnyValueSpecified)
        {
            DialogResult result = DialogResult.Cancel;

            result = GetAutoPressState();
            if (DialogResult.None == result)
            {
                if (this.Size == null)
                {
                    result = this.EpcResources.EpcTest.ShowMessageBox(prompt, icon, buttons);
                }
                else
                {
                    result = this.EpcResources.EpcTest.ShowMessageBox(prompt, icon, buttons, width, height);
                }
            }

            if (this.Parameter != null)
            {
                int resultInt;
                string resultString;
                GetButtonIndexAndText(result, this.Buttons, out resultInt, out resultString);

                foreach (Parameter param in this.Parameter)
                {
                    if (isAnyValueSpecified)
                    {
                        if (param.Output != null)
                        {
                            foreach (ParameterOutput po in param.Output)
                            {
                                string id = po.ID;
                                if (id != null)
                                {
                                    if(this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(id))
                                    {
                                        this.EpcResources.EpcTest.PluginData.ResultValues[id].ValueStrLocalized = resultString;
                                    }
                                    else
                                    {
                                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", id);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (param.Output != null)
                        {
                            foreach (ParameterOutput po in param.Output)
                            {
                                string id = po.ID;
                                if (id != null)
                                {
                                    if (this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(id))
                                    {
                                        this.EpcResources.EpcTest.PluginData.ResultValues[id].Value = resultInt;
                                    }
                                    else
                                    {
                                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", id);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            switch (result)
            {
                case DialogResult.OK:
                    break;
                case DialogResult.Cancel:
                    break;
                case DialogResult.Abort:
                    break;
                case DialogResult.Yes:
                    break;
                case DialogResult.No:
                    break;
                default: // DialogResult.None:
                    break;
            }
        }

        private void ShowChoiceMessageBox(string prompt, UIMessageDialog.Icons icon, UIMessageDialog.Buttons buttons, int width, int height, bool isAnyValueSpecified)
        {
            List<ChoiceParameter> chpara = null;
            List<string> cb = GetComboList(this.Items, out chpara);
            string result;

            DialogResult UI_AutoResult = GetAutoPressState();
            if (DialogResult.None != UI_AutoResult)
            {
                result = cb[this.UI_Test.SelectedIndex];
            }
            else
            {
                if (this.Size == null)
                {
                    result = this.EpcResources.EpcTest.ShowMessageBoxComboInput(prompt, icon, buttons, cb);
                }
                else
                {
                    result = this.EpcResources.EpcTest.ShowMessageBoxComboInput(prompt, icon, buttons, cb, width, height);
                }
            }

            if (this.Parameter != null)
            {
                foreach (Parameter param in this.Parameter)
                {
                    if (isAnyValueSpecified)
                    {
                        if (param.Output != null)
                        {
                            foreach (ParameterOutput po in param.Output)
                            {
                                string id = po.ID;
                                if (id != null)
                                {
                                    if (this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(id))
                                    {
                                        this.EpcResources.EpcTest.PluginData.ResultValues[id].ValueStrLocalized = result;
                                    }
                                    else
                                    {
                                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", id);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (param.Output != null)
                        {
                            foreach (ParameterOutput po in param.Output)
                            {
                                string id = po.ID;
                                if (id != null)
                                {
                                    if (this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(id))
                                    {
                                        if(chpara[cb.IndexOf(result)].OutputType == ChoiceParameterOutputType.SelectedText)
                                            this.EpcResources.EpcTest.PluginData.ResultValues[id].ValueStrLocalized = result;
                                        else
                                            this.EpcResources.EpcTest.PluginData.ResultValues[id].Value = cb.IndexOf(result);
                                    }
                                    else
                                    {
                                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", id);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ShowInputValuesMessageBox(string prompt, UIMessageDialog.Icons icon, UIMessageDialog.Buttons buttons, int width, int height, bool isAnyValueSpecified)
        {
            List<InputValueDescription> inputValueList = GetInputValueList(this.Items);
            List<InputValueDescription> result = new List<InputValueDescription>();
            DialogResult UI_AutoResult = GetAutoPressState();
            if (DialogResult.None == UI_AutoResult)
            {
                if (this.Size == null)
                {
                    if (inputValueList.Count == 1)
                    {
                        InputValueDescription iputvd = this.EpcResources.EpcTest.ShowMessageBoxValueInput(prompt, icon, buttons, inputValueList[0]);
                        result = new List<InputValueDescription>();
                        result.Add(iputvd);
                    }
                    else
                    {
                        result = this.EpcResources.EpcTest.ShowMessageBoxValueInput(prompt, icon, buttons, inputValueList);
                    }
                }
                else
                {
                    if (inputValueList.Count == 1)
                    {
                        InputValueDescription iputvd = this.EpcResources.EpcTest.ShowMessageBoxValueInput(prompt, icon, buttons, inputValueList[0], width, height);
                        result = new List<InputValueDescription>();
                        result.Add(iputvd);
                    }
                    else
                    {
                        result = this.EpcResources.EpcTest.ShowMessageBoxValueInput(prompt, icon, buttons, inputValueList, width, height);
                    }
                }
            }
            else
            {
                if (this.Items != null)
                {
                    List<UserInteractionInputValueDescription> InputValueDescriptions = new List<UserInteractionInputValueDescription>();
                    foreach (object item in this.Items)
                        InputValueDescriptions.Add(item as UserInteractionInputValueDescription);

                    foreach (UserInteractionInputValueDescription UII_Value in InputValueDescriptions)
                    {
                        InputValueDescription InputValue = new InputValueDescription(UII_Value.Name);
                        InputValue.Value = CheckForInputValue(UII_Value);
                        if (UII_Value.MaxLengthSpecified)
                            InputValue.MaximumValueLength = UII_Value.MaxLength;
                        InputValue.MinimumValueLength = UII_Value.MinLength;

                        result.Add(InputValue);
                    }
                }
            }

            //Write out the new values to the ResultValue object
            if (this.Parameter != null)
            {
                foreach (Parameter param in this.Parameter)
                {
                    if (param.Output != null)
                    {
                        foreach (ParameterOutput po in param.Output)
                        {
                            string id = po.ID;
                            if (id != null)
                            {
                                if (this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(id))
                                {
                                    if (result.Count > param.Position)
                                        this.EpcResources.EpcTest.PluginData.ResultValues[id].ValueStrLocalized = result[param.Position].Value;
                                }
                                else
                                {
                                    throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", id);
                                }
                            }
                        }
                    }
                }
            }
        }
        private DialogResult GetAutoPressState()
        {
            DialogResult UI_AutoResult = DialogResult.None;

            if ((this.UI_Test != null) && (this.UI_Test.AutoPressButton != null))
            {
                string result = string.Empty;

                //Get the value from TestValue or ResultValue projects
                if (this.UI_Test.AutoPressButton.Item is TestValueLink)
                    result = this.EpcResources.GetDataTestValue(((TestValueLink)this.UI_Test.AutoPressButton.Item).ID).ValueStr;
                else if (this.UI_Test.AutoPressButton.Item is ResultValueLink)
                    result = this.EpcResources.GetDataResultValue(((ResultValueLink)this.UI_Test.AutoPressButton.Item).ID).ValueStr;

                //Check if the value retrieved from project is any of the DialogResult strings
                foreach (DialogResult value in Enum.GetValues(typeof(DialogResult)))
                {
                    if (value.ToString().Equals(result, System.StringComparison.OrdinalIgnoreCase))
                    {
                        UI_AutoResult = value;
                        break;
                    }
                }
            }

            return UI_AutoResult;
        }

        private string CheckForInputValue(UserInteractionInputValueDescription inputVal)
        {
            string value = string.Empty;
            //Get the value from TestValue or ResultValue projects
            if ((inputVal.ValueItem != null) && (inputVal.ValueItem.Item is TestValueLink))
                value = this.EpcResources.GetDataTestValue(((TestValueLink)inputVal.ValueItem.Item).ID).ValueStr;
            else if ((inputVal.ValueItem != null) && (inputVal.ValueItem.Item is ResultValueLink))
                value = this.EpcResources.GetDataResultValue(((ResultValueLink)inputVal.ValueItem.Item).ID).ValueStr;
            else if ((inputVal.ValueItem != null) && (inputVal.ValueItem.Item is String))
                value = inputVal.ValueItem.Item as String;

            return value;
        }

        private string GetPrompt(UserInteractionPrompt prompt)
        {
            string result;

            if (prompt.Argument == null)
            {
                result = this.EpcResources.EpcTest.GetResourceString(prompt.Text);
            }
            else
            {
                string[] arguments = GetPromptArguments(prompt.Argument);
                try
                {
                    CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
                    string format = this.EpcResources.EpcTest.GetResourceString(prompt.Text);
                    object[] args = arguments;
                    result = string.Format(ci, format, args);
                }
                catch
                {
                    throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrParsingEpsXml");
                }
            }

            return TestSetGlobalization.ConvertLiteralEscapeCharacters(result);
        }

        private static UIMessageDialog.Icons GetIcon(UserInteractionIcon icon)
        {
            switch (icon)
            {
                case UserInteractionIcon.Notification:
                    return UIMessageDialog.Icons.NoticeIcon;
                case UserInteractionIcon.Warning:
                    return UIMessageDialog.Icons.WarningIcon;
                case UserInteractionIcon.Error:
                    return UIMessageDialog.Icons.ErrorIcon;
                default:
                    throw new ArgumentException("Unsupported UserInteractionIcon", "icon");
            }
        }

        private static UIMessageDialog.Buttons GetButtons(UserInteractionButtons buttons)
        {
            if (buttons != null)
            {
                if (buttons.OK != null)
                {
                    if (buttons.Cancel != null)
                    {
                        if (buttons.Skip != null)
                        {
                            return UIMessageDialog.Buttons.OkCancelSkip;
                        }
                        else if (buttons.Abort != null)
                        {
                            return UIMessageDialog.Buttons.OkCancelAbrt;
                        }
                        return UIMessageDialog.Buttons.OkCancel;
                    }
                    return UIMessageDialog.Buttons.Ok;
                }
                else if (buttons.Cancel != null)
                {
                    return UIMessageDialog.Buttons.Cancel;
                }
                else if (buttons.Yes != null && buttons.No != null)
                {
                    if (buttons.Abort != null)
                    {
                        return UIMessageDialog.Buttons.YesNoAbrt;
                    }
                    return UIMessageDialog.Buttons.YesNo;
                }
            }
            return UIMessageDialog.Buttons.Ok;
        }

        private void GetButtonIndexAndText(DialogResult dialogResult, UserInteractionButtons buttons, out int buttonIndex, out string buttonText)
        {
            UserInteractionButton button = null;
            buttonText = dialogResult.ToString();
            switch (dialogResult)
            {
                case DialogResult.OK:
                    buttonIndex = 1;
                    if (buttons != null)
                    {
                        button = buttons.OK;
                    }
                    break;
                case DialogResult.Yes:
                    buttonIndex = 1;
                    if (buttons != null)
                    {
                        button = buttons.Yes;
                    }
                    break;
                case DialogResult.Cancel:
                    buttonIndex = 0;
                    if (buttons != null)
                    {
                        button = buttons.Cancel;
                    }
                    break;
                case DialogResult.No:
                    buttonIndex = 0;
                    if (buttons != null)
                    {
                        button = buttons.No;
                    }
                    break;
                case DialogResult.Ignore:
                    buttonIndex = 2;
                    if (buttons != null)
                    {
                        button = buttons.Skip;
                    }
                    buttonText = "Skip";
                    break;
                case DialogResult.Abort:
                    buttonIndex = 3;
                    if (buttons != null)
                    {

                        button = buttons.Abort;
                    }
                    break;
                default:
                    buttonIndex = 0;
                    if (buttons != null)
                    {
                        button = buttons.Cancel;
                    }
                    break;
            }

            if (button != null)
            {
                if (button.Value != null)
                {
                    buttonText = button.Value;
                }
                else if (button.TestValueID != null)
                {
                    if (this.EpcResources.EpcTest.PluginData.TestValues.ContainsKey(button.TestValueID))
                    {
                        buttonText = this.EpcResources.EpcTest.PluginData.TestValues[button.TestValueID].TestXmlItem.VALUEVAL;
                    }
                    else
                    {
                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlTestValueNotFound", button.TestValueID);
                    }
                }
                else if (button.ResultValueID != null)
                {
                    if (this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(button.ResultValueID))
                    {
                        buttonText = this.EpcResources.EpcTest.PluginData.ResultValues[button.ResultValueID].ValueStrLocalized;
                    }
                    else
                    {
                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", button.ResultValueID);
                    }
                }
            }

            buttonText = this.EpcResources.EpcTest.GetResourceString(buttonText);
        }

        private static int GetWidth(UserInteractionSize size)
        {
            if (size != null)
            {
                return size.Width;
            }
            else
            {
                return 100;
            }
        }

        private static int GetHeight(UserInteractionSize size)
        {
            if (size != null)
            {
                return size.Height;
            }
            else
            {
                return 100;
            }
        }

        private string[] GetPromptArguments(UserInteractionPromptArgument[] promptArguments)
        {
            string[] result = null;

            if (promptArguments != null)
            {
                result = new string[promptArguments.Length];
                int index = 0;
                foreach (UserInteractionPromptArgument promptArgument in promptArguments)
                {
                    if (promptArgument.Value != null)
                    {
                        result[index] = this.EpcResources.EpcTest.GetResourceString(promptArgument.Value);
                    }
                    else if (promptArgument.TestValueID != null)
                    {
                        if (this.EpcResources.EpcTest.PluginData.TestValues.ContainsKey(promptArgument.TestValueID))
                        {
                            result[index] = this.EpcResources.EpcTest.PluginData.TestValues[promptArgument.TestValueID].TestXmlItem.VALUEVAL;
                        }
                        else
                        {
                            throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlTestValueNotFound", promptArgument.TestValueID);
                        }
                    }
                    else if (promptArgument.ResultValueID != null)
                    {
                        if (this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(promptArgument.ResultValueID))
                        {
                            result[index] = this.EpcResources.EpcTest.PluginData.ResultValues[promptArgument.ResultValueID].TestXmlItem.NAMEDVALUE_VALUE;
                        }
                        else
                        {
                            throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", promptArgument.ResultValueID);
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Unsupported UserInteractionPromptArgument", "promptArgument");
                    }
                    index++;
                }
            }
            return result;
        }

        private List<string> GetComboList(object[] items, out List<ChoiceParameter> param)
        {
            List<string> result = new List<string>();
            

             param = new List<ChoiceParameter>();
            foreach (object item in items)
            {
                ChoiceParameter chPara = item as ChoiceParameter;
                if (chPara != null)
                {
                    if (chPara.Value != null)
                    {
                        result.Add(chPara.Value);
                        param.Add(chPara);
                    }
                    else if (chPara.TestValueID != null)
                    {
                        if (this.EpcResources.EpcTest.PluginData.TestValues.ContainsKey(chPara.TestValueID))
                        {
                            result.Add(this.EpcResources.EpcTest.PluginData.TestValues[chPara.TestValueID].TestXmlItem.VALUEVAL);
                            param.Add(chPara);
                        }
                    }
                    else if (chPara.ResultValueID != null)
                    {
                        if (this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(chPara.ResultValueID))
                        {
                            result.Add(this.EpcResources.EpcTest.PluginData.ResultValues[chPara.ResultValueID].TestXmlItem.NAMEDVALUE_VALUE);
                            param.Add(chPara);
                        }
                    }
                    else
                    {
                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrParsingEpsXml");
                    }
                }
                else
                {
                    throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrParsingEpsXml");
                }
            }
            return result;
        }

        private List<InputValueDescription> GetInputValueList(object[] items)
        {
            List<InputValueDescription> result = new List<InputValueDescription>();
            foreach (object item in items)
            {
                UserInteractionInputValueDescription uiValue = item as UserInteractionInputValueDescription;
                if (uiValue != null)
                {
                    InputValueDescription iVD = new InputValueDescription(this.EpcResources.EpcTest.GetResourceString(uiValue.Name));
                    iVD.MinimumValueLength = uiValue.MinLength;
                    if (uiValue.MaxLengthSpecified)
                    {
                        iVD.MaximumValueLength = uiValue.MaxLength;
                    }
                    if (uiValue.ValueItem != null)
                    {
                        iVD.Value = CheckForInputValue(uiValue);
                    }
                    if (uiValue.RegExPattern != null)
                    {
                        iVD.ExpectedValue = new Regex(uiValue.RegExPattern);
                    }
                    result.Add(iVD);
                }
                else
                {
                    throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrParsingEpsXml");
                }
            }
            return result;
        }
    }
}
