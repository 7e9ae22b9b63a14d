using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Text.RegularExpressions;


namespace Agilent.LabDeviceToolkit.LC.Data
{
    /// <summary>
    /// Represents a condition node.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ConditionNot))]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class Condition : ConditionBase
    {

        [XmlElement("And", typeof(ConditionsAnd))]
        [XmlElement("AreDifferent", typeof(ConditionsAreDifferent))]
        [XmlElement("AreEqual", typeof(ConditionsAreEqual))]
        [XmlElement("Is1200", typeof(ConditionIs1200))]
        [XmlElement("IsMatch", typeof(ConditionIsMatch))]
        [XmlElement("IsModuleFamily", typeof(ConditionIsModuleFamily))]
        [XmlElement("IsValid", typeof(ConditionIsValid))]
        [XmlElement("Not", typeof(ConditionNot))]
        [XmlElement("Or", typeof(ConditionsOr))]
        public ConditionBase Item { get; set; }

        public override void Init(EpcResources epcResources)
        {
            if (this.Item != null)
            {
                this.Item.Init(epcResources);
            }

            base.Init(epcResources);
        }

        /// <inheritdoc cref="Agilent.LabDeviceToolkit.LC.Data.ConditionBase.IsValid"/>
        public override bool IsValid()
        {
            bool b = this.Item.IsValid();
            return b;
        }
    }

    [Serializable]
    [XmlInclude(typeof(ConditionsAnd))]
    [XmlInclude(typeof(ConditionsOr))]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class ConditionSet : ConditionBase
    {
        [XmlElement("And", typeof(ConditionsAnd))]
        [XmlElement("AreDifferent", typeof(ConditionsAreDifferent))]
        [XmlElement("AreEqual", typeof(ConditionsAreEqual))]
        [XmlElement("Is1200", typeof(ConditionIs1200))]
        [XmlElement("IsMatch", typeof(ConditionIsMatch))]
        [XmlElement("IsModuleFamily", typeof(ConditionIsModuleFamily))]
        [XmlElement("IsValid", typeof(ConditionIsValid))]
        [XmlElement("Not", typeof(ConditionNot))]
        [XmlElement("Or", typeof(ConditionsOr))]
        public ConditionBase[] Items { get; set; }

        public override void Init(EpcResources epcResources)
        {
            if (Items != null)
            {
                foreach (ConditionBase c in Items)
                {
                    c.Init(epcResources);
                }
            }
            base.Init(epcResources);
        }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class ConditionsAnd : ConditionSet
    {
        /// <inheritdoc cref="Agilent.LabDeviceToolkit.LC.Data.ConditionBase.IsValid"/>
        public override bool IsValid()
        {
            bool b = true;
            foreach (ConditionBase c in Items)
            {
                if (c.IsValid() == false)
                {
                    b = false;
                    break;
                }
            }
            epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionAnd.IsValid " + b.ToString());
            return b;
        }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class ConditionsAreDifferent : ConditionBase
    {
        [XmlElement("ResultValue", typeof(ResultValueLink))]
        [XmlElement("TestValue", typeof(TestValueLink))]
        [XmlElement("Value", typeof(string))]
        public object[] Items { get; set; }

        public override void Init(EpcResources epcResources)
        {
            if (Items != null)
            {
                foreach (object o in Items)
                {
                    if (o is ConditionBase) { ((ConditionBase)o).Init(epcResources); }
                }
            }
            base.Init(epcResources);
        }

        /// <inheritdoc cref="Agilent.LabDeviceToolkit.LC.Data.ConditionBase.IsValid"/>
        public override bool IsValid()
        {
            bool b = !AreEqual(Items);
            epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionsAreDifferent.IsValid " + b.ToString());
            return b;
        }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class ResultValueLink
    {
        [XmlAttribute]
        public string ID { get; set; }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class TestValueLink
    {
        [XmlAttribute]
        public string ID { get; set; }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    [XmlInclude(typeof(ConditionIsModuleFamily))]
    [XmlInclude(typeof(ConditionIsMatch))]
    [XmlInclude(typeof(ConditionIs1200))]
    [XmlInclude(typeof(ConditionSet))]
    [XmlInclude(typeof(ConditionsOr))]
    [XmlInclude(typeof(ConditionsAnd))]
    [XmlInclude(typeof(ConditionsAreDifferent))]
    [XmlInclude(typeof(ConditionsAreEqual))]
    [XmlInclude(typeof(ConditionIsValid))]
    [XmlInclude(typeof(Condition))]
    [XmlInclude(typeof(ConditionNot))]
    public class ConditionBase
    {
        private bool initialized = false;

        protected EpcResources epcResources = null;

        protected bool Initialized
        {
            get { return this.initialized; }
        }

        public virtual void Init(EpcResources epcResources)
        {
            this.epcResources = epcResources;
            this.initialized = true;
        }

        public virtual bool IsValid()
        {
            bool b = true;
            epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionBase.IsValid " + b.ToString());
            return b;
        }


        protected bool AreEqual(object[] items)
        {
            string s = null;
            bool first = true;
            foreach (var o in items)
            {
                string value = null;
                if (o.GetType() == typeof(System.String))
                {
                    value = o.ToString();
                }
                else if (o.GetType() == typeof(TestValueLink))
                {
                    string i = (o as TestValueLink).ID;
                    if (this.epcResources.EpcTest.PluginData.TestValues.ContainsKey(i))
                        value = this.epcResources.EpcTest.PluginData.TestValues[i].TestXmlItem.VALUEVAL;
                }
                else if (o.GetType() == typeof(ResultValueLink))
                {
                    string i = ((ResultValueLink)o).ID;
                    if (this.epcResources.EpcTest.PluginData.ResultValues.ContainsKey(i))
                        value = this.epcResources.EpcTest.PluginData.ResultValues[i].ValueStrLocalized;
                }
                else Common.Assert.ShouldNeverGetHere("Unknown item class in ConditionSet.");

                if (first)
                {
                    s = value;
                    first = false;
                }
                else
                {
                    // compare
                    if (string.Compare(s, value) != 0)
                        return false;
                }
            }
            return true;
        }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class ConditionIsModuleFamily : ConditionBase
    {
        [XmlAttribute]
        public ConditionIsModuleFamilyModuleFamily ModuleFamily { get; set; }

        [XmlIgnore]
        public bool ModuleFamilySpecified { get; set; }


        /// <inheritdoc cref="Agilent.LabDeviceToolkit.LC.Data.ConditionBase.IsValid"/>
        public override bool IsValid()
        {
            bool b = true;
            epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionIsModuleFamily: looking for " + ModuleFamily.ToString());
            switch (ModuleFamily)
            {
                case ConditionIsModuleFamilyModuleFamily.Leonardo:
                    b = this.epcResources.EpcTest.ModuleUnderTest.HasCU("RD");
                    break;
                case ConditionIsModuleFamilyModuleFamily.Nucleus:
                    b = this.epcResources.EpcTest.ModuleUnderTest.HasCU("RDSIGMON");
                    break;
                case ConditionIsModuleFamilyModuleFamily.CanSlaveLeo:
                    b = this.epcResources.EpcTest.ModuleUnderTest.IsCANSlave;
                    break;
            }
            epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionIsModuleFamily." + ModuleFamily.ToString() + ".IsValid " + b.ToString());
            return b;
        }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class ConditionIsMatch : ConditionBase
    {
        [XmlElement("ResultValue", typeof(ResultValueLink))]
        [XmlElement("TestValue", typeof(TestValueLink))]
        public object Item { get; set; }

        [XmlAttribute]
        public string RegEx { get; set; }

        /// <inheritdoc cref="Agilent.LabDeviceToolkit.LC.Data.ConditionBase.IsValid"/>
        public override bool IsValid()
        {
            bool b = true;
            string value = null;
            if (Item is TestValueLink)
            {
                string i = (Item as TestValueLink).ID;
                if (this.epcResources.EpcTest.PluginData.TestValues.ContainsKey(i))
                    value = this.epcResources.EpcTest.PluginData.TestValues[i].ValueStr; 
            }
            else if (Item is ResultValueLink)
            {
                string i = ((ResultValueLink)Item).ID;
                if (this.epcResources.EpcTest.PluginData.ResultValues.ContainsKey(i))
                    value = this.epcResources.EpcTest.PluginData.ResultValues[i].ValueStrLocalized;
            }
            else Common.Assert.ShouldNeverGetHere("Unknown item class in ConditionSet.");

            string s = string.Format("ConditionIsMatch: executing RegEx({0}).IsMatch({1})", RegEx, value);
            epcResources.EpcTest.EPTrace.ScriptItemDetails(s);
            if (string.IsNullOrEmpty(value) == false)
            {
                Regex r = new Regex(RegEx);
                b = r.IsMatch(value);
            }
            epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionIsMatch.RegEx(" + RegEx + ").IsMatch(" + value + ") = " + b.ToString());

            return b;
        }
    }

    /// <summary>
    /// Condition is true is module is a 1200 system.
    /// </summary>
    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class ConditionIs1200 : ConditionBase
    {
        /// <inheritdoc cref="Agilent.LabDeviceToolkit.LC.Data.ConditionBase.IsValid"/>
        public override bool IsValid()
        {
            bool b = this.epcResources.EpcTest.ModuleUnderTest.Is1200Module;
            epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionIs1200.IsValid = " + b.ToString());
            return b;
        }
    }

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class ConditionsAreEqual : ConditionBase
    {
        [XmlElement("ResultValue", typeof(ResultValueLink))]
        [XmlElement("TestValue", typeof(TestValueLink))]
        [XmlElement("Value", typeof(string))]
        public object[] Items { get; set; }

        public override void Init(EpcResources epcResources)
        {
            if (Items != null)
            {
                foreach (object o in Items)
                {
                    if (o is ConditionBase) { ((ConditionBase)o).Init(epcResources); }
                }
            }
            base.Init(epcResources);
        }

        /// <inheritdoc cref="Agilent.LabDeviceToolkit.LC.Data.ConditionBase.IsValid"/>
        public override bool IsValid()
        {
            bool b = AreEqual(Items);
            epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionsAreEqual.IsValid " + b.ToString());
            return b;
        }
    }

}
