using Agilent.LabDeviceToolkit.LC.Data;
using System;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ChoiceParameter : ParameterInput
    {
        private ChoiceParameterOutputType outputTypeField;

        public ChoiceParameter()
        {
            this.outputTypeField = ChoiceParameterOutputType.SelectedIndex;
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ChoiceParameterOutputType.SelectedIndex)]
        public ChoiceParameterOutputType OutputType
        {
            get
            {
                return this.outputTypeField;
            }
            set
            {
                this.outputTypeField = value;
            }
        }
    }
}
