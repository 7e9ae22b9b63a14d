using Agilent.LabDeviceToolkit.LC.Data;
using System;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ConditionIsValid : ConditionBase
    {
        private ResultValueLink itemField;

        [System.Xml.Serialization.XmlElementAttribute("ResultValue")]
        public ResultValueLink Item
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

        public override bool IsValid()
        {
            bool ResultValueIsValid = epcResources.EpcTest.PluginData.ResultValues.ContainsKey(Item.ID);

            if (ResultValueIsValid)
            {
                ResultValueIsValid = epcResources.EpcTest.PluginData.ResultValues[Item.ID].IsValid;
            }
            else
            {
                epcResources.EpcTest.EPTrace.Error("Result Value " + Item.ID + " not found.");
            }

            epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionIsValid: ResultValue.IsValid \"" + Item.ID + "\" = " + ResultValueIsValid.ToString());

            return ResultValueIsValid;
        }
    }
}
