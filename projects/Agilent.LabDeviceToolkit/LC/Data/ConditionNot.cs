using Agilent.LabDeviceToolkit.LC.Data;
using System;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ConditionNot : Condition
    {
        public override void Init(EpcResources epcResources)
        {
            if (this.Item != null)
                this.Item.Init(epcResources);

            base.Init(epcResources);
        }

        public override bool IsValid()
        {
            bool valid = !(this.Item.IsValid());

            this.epcResources.EpcTest.EPTrace.ScriptItemDetails("ConditionNot.IsValid " + valid.ToString());

            return valid;
        }
    }
}
