using Agilent.LabDeviceToolkit.LC.Data;
using System;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ConditionsOr : ConditionSet
    {
        public override bool IsValid()
        {
            bool valid = false;

            foreach (ConditionBase item in this.Items)
            {
                if (item.IsValid())
                {
                    valid = true;
                    break;
                }
            }

            this.epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionOr.IsValid " + valid.ToString());

            return valid;
        }
    }
}
