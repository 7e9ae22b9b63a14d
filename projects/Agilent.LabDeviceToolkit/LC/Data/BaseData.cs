namespace Agilent.LabDeviceToolkit.LC.Data {
    using Agilent.LabDeviceToolkit.Xml;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class OnError {

        private ExpectedEvents[] expectedEventField;

        private ExpectedReply[] expectedReplyField;

        private OnErrorAction actionField;

        public OnError() {
            this.actionField = OnErrorAction.UseStandardError;
        }

        [System.Xml.Serialization.XmlElementAttribute("ExpectedEvent")]
        public ExpectedEvents[] ExpectedEvent {
            get {
                return this.expectedEventField;
            }
            set {
                this.expectedEventField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ExpectedReply")]
        public ExpectedReply[] ExpectedReply {
            get {
                return this.expectedReplyField;
            }
            set {
                this.expectedReplyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(OnErrorAction.UseStandardError)]
        public OnErrorAction Action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ExpectedEvents {
        private string dialogInfoField;

        private uint noField;

        public string DialogInfo {
            get {
                return this.dialogInfoField;
            }
            set {
                this.dialogInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint No {
            get {
                return this.noField;
            }
            set {
                this.noField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ExpectedReply {
        private string dialogInfoField;

        private uint noField;

        public string DialogInfo {
            get {
                return this.dialogInfoField;
            }
            set {
                this.dialogInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint No {
            get {
                return this.noField;
            }
            set {
                this.noField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Command : ScriptStepItemBase {

        string[] commandStringField;

        private OnError onErrorField;

        private WaitFor waitForField;

        private Parameter[] parameterField;

        [System.Xml.Serialization.XmlElementAttribute("CommandString")]
        public string[] CommandString {
            get {
                return this.commandStringField;
            }
            set {
                this.commandStringField = value;
            }
        }

        public OnError OnError {
            get {
                return this.onErrorField;
            }
            set {
                this.onErrorField = value;
            }
        }

        public WaitFor WaitFor {
            get {
                return this.waitForField;
            }
            set {
                this.waitForField = value;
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

        public override void Run() {
            base.Run(ScriptStepItemBase.UseAutoIncrement.Yes);
            if (this.IsConditionMet()) {
                string[] commandStrings = this.CommandString;
                SendAndWaitParameter reply = base.EpcResources.SendAndWait(commandStrings, this.OnError, this.Parameter, this.WaitFor, this.Module);
                if (this.WaitFor != null && this.WaitFor.Item != null) {
                    if (this.WaitFor.Item is Events && reply != null) {
                        Events events = this.WaitFor.Item as Events;
                        this.EpcResources.CheckForTimeoutAndMethodCall(reply, this.Script, this.EpcResources, events);
                    }
                }
            }
            else {
                base.EpcResources.EpcTest.EPTrace.ScriptItemWarning("Condition not met");
            }
            this.Done();
        }

        public static Command DeserializeFromString(string xml) {
            XmlSerializer serializer = new XmlSerializer(typeof(Command));
            try {
                System.Xml.XmlReaderSettings settings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
                using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml), settings)) {
                    return (Command)serializer.Deserialize(reader);
                }
            }
            catch (Exception ex) {
                throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrParsingEpsXml", ex);
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class WaitFor : ScriptStepItemBase {

        private object itemField;

        private bool notUsedField;

        private bool notUsedFieldSpecified;

        [System.Xml.Serialization.XmlElementAttribute("Events", typeof(Events))]
        [System.Xml.Serialization.XmlElementAttribute("States", typeof(States))]
        [System.Xml.Serialization.XmlElementAttribute("Timer", typeof(Timer))]
        public object Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool NotUsed {
            get {
                return this.notUsedField;
            }
            set {
                this.notUsedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NotUsedSpecified {
            get {
                return this.notUsedFieldSpecified;
            }
            set {
                this.notUsedFieldSpecified = value;
            }
        }
        public override void Run() {
            base.Run(ScriptStepItemBase.UseAutoIncrement.Yes);
            if (this.IsConditionMet()) {
                SendAndWaitParameter reply = base.EpcResources.SendAndWait(null, null, null, this, this.Module);
                if (this.Item is Events && reply != null) {
                    Events events = this.Item as Events;
                    this.EpcResources.CheckForTimeoutAndMethodCall(reply, this.Script, this.EpcResources, events);
                }
            }
            else {
                base.EpcResources.EpcTest.EPTrace.ScriptItemWarning("Condition not met");
            }
            this.Done();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Events : ScriptStepItemBase {

        private Timeout timeoutField;

        private EventsEvent[] eventField;

        private EventsMode modeField;

        public Events() {
            this.modeField = EventsMode.WaitForAll;
        }

        public Timeout Timeout {
            get {
                return this.timeoutField;
            }
            set {
                this.timeoutField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("Event")]
        public EventsEvent[] Event {
            get {
                return this.eventField;
            }
            set {
                this.eventField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(EventsMode.WaitForAll)]
        public EventsMode Mode {
            get {
                return this.modeField;
            }
            set {
                this.modeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Timeout {
        private string dialogInfoField;

        private double timeField;

        private string actionField;

        public string DialogInfo {
            get {
                return this.dialogInfoField;
            }
            set {
                this.dialogInfoField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Action {
            get {
                return this.actionField;
            }
            set {
                this.actionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class EventsEvent : Event {

    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Event {
        private MethodCall methodCallField;

        private uint paramField;

        private bool paramFieldSpecified;

        private uint noField;

        public MethodCall MethodCall {
            get {
                return this.methodCallField;
            }
            set {
                this.methodCallField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint Param {
            get {
                return this.paramField;
            }
            set {
                this.paramField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ParamSpecified {
            get {
                return this.paramFieldSpecified;
            }
            set {
                this.paramFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint No {
            get {
                return this.noField;
            }
            set {
                this.noField = value;
            }
        }

        internal string Key {
            get {
                return CreateKey((int)No, (int)Param, ParamSpecified);
            }
        }

        public static string CreateKey(int eventNumber, int param, bool useParam) {
            if (useParam) {
                return String.Format(CultureInfo.InvariantCulture, "{0}_{1}", eventNumber, param);
            }
            return String.Format(CultureInfo.InvariantCulture, "{0}", eventNumber);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MethodCall : ScriptStepItemBase {
        private Parameter parameterField;

        private string nameField;

        public Parameter Parameter {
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

        public override void Run() {
            base.Run(ScriptStepItemBase.UseAutoIncrement.Yes);
            if (this.IsConditionMet()) {
                object instance;
                string methodName = this.Name;
                if (methodName.Contains(".")) {
                    throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrLibCallNotFound");
                }
                else {
                    instance = base.EpcResources.EpcTest;
                    base.EpcResources.EpcTest.EPTrace.ScriptItemParameters("Method Name: " + instance.GetType().Name + "::" + methodName);
                    List<object> invokableParameters = new List<object>();
                    if (this.Parameter != null) {
                        if (this.Parameter.Input != null) {
                            foreach (ParameterInput1 input in this.Parameter.Input) {
                                if (input.Value != null) {
                                    invokableParameters.Add(input.Value);
                                }
                                else if (input.TestValueID != null) {
                                    invokableParameters.Add(this.EpcResources.GetDataTestValue(input.TestValueID));
                                }
                                else if (input.LimitID != null) {
                                    invokableParameters.Add(this.EpcResources.GetDataLimit(input.LimitID));
                                }
                                else if (input.ResultValueID != null) {
                                    invokableParameters.Add(this.EpcResources.GetDataResultValue(input.ResultValueID));
                                }
                                else if (input.SignalID != null) {
                                    invokableParameters.Add(this.EpcResources.GetDataSignal(input.SignalID));
                                }
                                else if (input.TableID != null) {
                                    invokableParameters.Add(this.EpcResources.GetDataTable(input.TableID));
                                }
                            }
                        }
                    }
                    Type[] types = new Type[invokableParameters.Count];
                    int i = 0;
                    foreach (object parameter in invokableParameters) {
                        types[i++] = parameter.GetType();
                    }
                    var instanceMethod = instance.GetType().GetMethod(methodName, types);
                    if (instanceMethod == null) {
                        foreach (string assemblyName in this.EpcResources.Assemblies) {
                            Assembly assembly = Array.Find(AppDomain.CurrentDomain.GetAssemblies(), temp => temp.FullName.Equals(assemblyName, StringComparison.OrdinalIgnoreCase));
                            if (assembly != null && instanceMethod == null) {
                                foreach (Type type in assembly.GetTypes()) {
                                    if (type.IsClass) {
                                        var method = type.GetMethod(methodName, types);
                                        if (method != null) {
                                            instanceMethod = method;
                                            instance = method.IsStatic ? null : Activator.CreateInstance(type);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (instanceMethod == null) {   //We couldn't find the method for some reason. 
                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrLibCallNotFound", methodName);
                    }
                    object result = instanceMethod.Invoke(instance, invokableParameters.ToArray());

                    if (this.Parameter != null && this.Parameter.Output != null) {  //Handle Output parameters
                        foreach (ParameterOutput output in this.Parameter.Output) {
                            if (output.ID != null) {    //Only ResultValues are handled here.
                                if (result != null && this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(output.ID)) {
                                    if (result.GetType() == typeof(string))
                                        this.EpcResources.EpcTest.PluginData.ResultValues[output.ID].ValueStr = (string)result;
                                    else if (result.GetType() == typeof(double))
                                        this.EpcResources.EpcTest.PluginData.ResultValues[output.ID].Value = (double)result;
                                    else if (result.GetType() == typeof(int))
                                        this.EpcResources.EpcTest.PluginData.ResultValues[output.ID].ValueInt = (int)result;
                                }
                            }
                        }
                    }
                }
            }
            else {
                base.EpcResources.EpcTest.EPTrace.ScriptItemWarning("Condition not met");
            }
            this.Done();
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class States {
        private string stateMachineNameField;

        private string expectedStateField;

        private StatesStateType stateTypeField;

        private bool stateTypeFieldSpecified;

        public string StateMachineName {
            get {
                return this.stateMachineNameField;
            }
            set {
                this.stateMachineNameField = value;
            }
        }

        public string ExpectedState {
            get {
                return this.expectedStateField;
            }
            set {
                this.expectedStateField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public StatesStateType StateType {
            get {
                return this.stateTypeField;
            }
            set {
                this.stateTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StateTypeSpecified {
            get {
                return this.stateTypeFieldSpecified;
            }
            set {
                this.stateTypeFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Timer {
        private double timeField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double Time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CosyLists {
        private CosyList[] cosyListField;

        [System.Xml.Serialization.XmlElementAttribute("CosyList")]
        public CosyList[] CosyList {
            get {
                return this.cosyListField;
            }
            set {
                this.cosyListField = value;
            }
        }
    }
}
