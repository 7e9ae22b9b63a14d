namespace Agilent.LabDeviceToolkit.LC.Data {
    using Agilent.LabDeviceToolkit.IO;
    using Strings = Agilent.LabDeviceToolkit.LC.Strings;
    using System.Globalization;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UI_TestType {
        private AutoPressButtonType autoPressButtonField;

        private int selectedIndexField;

        public UI_TestType() {
            this.selectedIndexField = 0;
        }

        public AutoPressButtonType AutoPressButton {
            get {
                return this.autoPressButtonField;
            }
            set {
                this.autoPressButtonField = value;
            }
        }

        [System.ComponentModel.DefaultValueAttribute(0)]
        public int SelectedIndex {
            get {
                return this.selectedIndexField;
            }
            set {
                this.selectedIndexField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AutoPressButtonType {
        private object itemField;

        [System.Xml.Serialization.XmlElementAttribute("ResultValue", typeof(ResultValueLink))]
        [System.Xml.Serialization.XmlElementAttribute("TestValue", typeof(TestValueLink))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UserInteractionInputValueDescription {
        private InputValueType valueItemField;

        private string nameField;

        private string regExPatternField;

        private int minLengthField;

        private int maxLengthField;

        private bool maxLengthFieldSpecified;

        public UserInteractionInputValueDescription() {
            this.minLengthField = 0;
        }

        public InputValueType ValueItem {
            get {
                return this.valueItemField;
            }
            set {
                this.valueItemField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string RegExPattern {
            get {
                return this.regExPatternField;
            }
            set {
                this.regExPatternField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int MinLength {
            get {
                return this.minLengthField;
            }
            set {
                this.minLengthField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int MaxLength {
            get {
                return this.maxLengthField;
            }
            set {
                this.maxLengthField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxLengthSpecified {
            get {
                return this.maxLengthFieldSpecified;
            }
            set {
                this.maxLengthFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class InputValueType {
        private object itemField;

        [System.Xml.Serialization.XmlElementAttribute("ResultValue", typeof(ResultValueLink))]
        [System.Xml.Serialization.XmlElementAttribute("TestValue", typeof(TestValueLink))]
        [System.Xml.Serialization.XmlElementAttribute("Value", typeof(string))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MonitorParameter))]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Parameter {

        private ParameterInput1[] inputField;

        private ParameterOutput1[] outputField;

        private int positionField;

        private bool positionFieldSpecified;

        private double factorField;

        public Parameter() {
            this.factorField = 1D;
        }

        [System.Xml.Serialization.XmlElementAttribute("Input")]
        public ParameterInput1[] Input {
            get {
                return this.inputField;
            }
            set {
                this.inputField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Output")]
        public ParameterOutput1[] Output {
            get {
                return this.outputField;
            }
            set {
                this.outputField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PositionSpecified {
            get {
                return this.positionFieldSpecified;
            }
            set {
                this.positionFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(1D)]
        public double Factor {
            get {
                return this.factorField;
            }
            set {
                this.factorField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ParameterInput1 : ParameterInput {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ParameterOutput1 : ParameterOutput {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ParameterOutput {
        private ParameterOutputType typeField;

        private string idField;

        private string descriptionField;

        public ParameterOutput() {
            this.typeField = ParameterOutputType.ResultXML;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ParameterOutputType.ResultXML)]
        public ParameterOutputType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MonitorParameter : Parameter {

        private string actualField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Actual {
            get {
                return this.actualField;
            }
            set {
                this.actualField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class TestResult : ScriptStepItemBase {
        private TestResultStatus statusField;
        private bool statusFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public TestResultStatus Status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatusSpecified {
            get {
                return this.statusFieldSpecified;
            }
            set {
                this.statusFieldSpecified = value;
            }
        }

        public override void Run() {
            base.Run(ScriptStepItemBase.UseAutoIncrement.No);

            if (this.Condition != null) {
                if (this.IsConditionMet()) {
                    base.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Test Passed.");
                    base.EpcResources.EpcTest.TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed;
                }
                else {
                    base.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Test Failed.");
                    base.EpcResources.EpcTest.TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;
                }
            }
            else {
                if (this.StatusSpecified) {
                    switch (this.Status) {
                        case TestResultStatus.Passed:
                            base.EpcResources.EpcTest.TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Passed;
                            break;
                        case TestResultStatus.Failed:
                            base.EpcResources.EpcTest.TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Failed;
                            break;
                        case TestResultStatus.Done:
                            base.EpcResources.EpcTest.TestStatus = Agilent.LabDeviceToolkit.Xml.TESTSTATUS.Done;
                            break;
                    }
                }
            }
            this.Done();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Group : ScriptStepItemBase {
        private object[] itemsField;
        private bool _Aborted;

        [System.Xml.Serialization.XmlElementAttribute("Abort", typeof(Abort))]
        [System.Xml.Serialization.XmlElementAttribute("Buffer", typeof(Buffer))]
        [System.Xml.Serialization.XmlElementAttribute("Command", typeof(Command))]
        [System.Xml.Serialization.XmlElementAttribute("CosyLists", typeof(CosyLists))]
        [System.Xml.Serialization.XmlElementAttribute("DataAcquisition", typeof(DataAcquisition))]
        [System.Xml.Serialization.XmlElementAttribute("MethodCall", typeof(MethodCall))]
        [System.Xml.Serialization.XmlElementAttribute("TestResult", typeof(TestResult))]
        [System.Xml.Serialization.XmlElementAttribute("Trace", typeof(CommentTrace))]
        [System.Xml.Serialization.XmlElementAttribute("WaitFor", typeof(WaitFor))]
        public object[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }

        public override void Abort() {
            this._Aborted = true;
            base.Abort();
        }


        public override void Run() {
            this._Aborted = false;
            base.Run();

            if (this.IsConditionMet()) {
                foreach (ScriptStepItemBase item in this.Items ?? new object[0]) {
                    if (this.EpcResources.EpcTest.TestAutomation.IsRunning && this._Aborted == false) {
                        item.Init(this.EpcResources, this.Script);
                        item.Run();
                    }
                    else {
                        return;
                    }
                }
            }
            else {
                base.EpcResources.EpcTest.EPTrace.ScriptItemWarning("Condition not met");
            }
        }

        public override double GetCalculatedApproxTime() {
            this.ApproxTime = 0;
            foreach (ScriptStepItemBase item in this.Items ?? new object[0]) {
                this.ApproxTime += item.GetCalculatedApproxTime();
            }
            return this.ApproxTime;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Buffer : ScriptStepItemBase {

        private OnError onErrorField;

        private Parameter[] parameterField;

        private string nameField;

        private string sendCuField;

        private string readCuField;

        private bool reverseBufferField;

        public Buffer() {
            this.sendCuField = "IN";
            this.readCuField = "DI";
            this.reverseBufferField = false;
        }

        public OnError OnError {
            get {
                return this.onErrorField;
            }
            set {
                this.onErrorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Parameter")]
        public Parameter[] Parameter {
            get {
                return this.parameterField;
            }
            set {
                this.parameterField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("IN")]
        public string SendCu {
            get {
                return this.sendCuField;
            }
            set {
                this.sendCuField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("DI")]
        public string ReadCu {
            get {
                return this.readCuField;
            }
            set {
                this.readCuField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool ReverseBuffer {
            get {
                return this.reverseBufferField;
            }
            set {
                this.reverseBufferField = value;
            }
        }

        public override void Run() {
            base.Run(ScriptStepItemBase.UseAutoIncrement.Yes);

            if (this.IsConditionMet()) {
                string bufferName = this.Name;

                base.EpcResources.EpcTest.EPTrace.InstrumentCommand(string.Format(CultureInfo.InvariantCulture, "DIAG:LIST \"{0}\"", bufferName));

                LCReplyData reply1 = base.EpcResources.EpcTest.Instrument.SendCommand(base.EpcResources.GetUsedModule(this.Module), string.Format(CultureInfo.InvariantCulture, "DIAG:LIST \"{0}\"", bufferName));
                if (reply1.Type != LCReplyData.ReplyType.ReplyAccepted) {
                    base.EpcResources.EpcTest.EPTrace.InstrumentReplyWarning("Command not accepted");
                    if (this.OnError == null || onErrorField == null || this.OnError.Action != OnErrorAction.Ignore)
                        throw new EnhancedLCPluginException(Strings.ResourceManager.GetString("ErrFWUnexpectedReplyCode", CultureInfo.InvariantCulture) + " " + reply1.UnParsed, Strings.ErrFWUnexpectedReplyCode);
                    this.Done();
                    return;
                }
                if (reply1.AdditionalLabDeviceData == null) {
                    base.EpcResources.EpcTest.EPTrace.InstrumentReplyWarning("Command timed out");
                    if (this.OnError == null || onErrorField == null || this.OnError.Action != OnErrorAction.Ignore)
                        throw new EnhancedLCPluginException(Strings.ResourceManager.GetString("ErrFWUnexpectedReplyCode", CultureInfo.InvariantCulture) + " " + reply1.UnParsed, Strings.ErrFWUnexpectedReplyCode);
                    this.Done();
                    return;
                }
                base.EpcResources.EpcTest.EPTrace.InstrumentReply("Command accepted");
                ScriptStepItemBase.CheckForExpectedReply(reply1, this.OnError);
                base.EpcResources.EpcTest.EPTrace.InstrumentReply("Valid");
                foreach (LCDiagDataRecord buffer in ((LCDiagData)reply1.AdditionalLabDeviceData).Data) {
                    if (buffer.Item == bufferName) {
                        this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Buffer found, # of values: " + buffer?.Values?.Count);
                        if (this.Parameter != null) {
                            ParseData(buffer, this.Parameter, ReverseBuffer);

                            this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Buffer saved");
                        }
                        this.Done();
                        return;
                    }
                }
                if (this.OnError == null || onErrorField == null || this.OnError.Action != OnErrorAction.Ignore)
                    throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrDiagBufferNotFound", bufferName);
            }
            else
            {
               base.EpcResources.EpcTest.EPTrace.ScriptItemWarning("Condition not met");
            }
            this.Done();
        }
    }
}
