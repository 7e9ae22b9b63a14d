using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Xml.Serialization;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    [Serializable]
    [GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategoryAttribute("code")]
    public class Finish
    {
        public FinishScript Script { get; set; }
    }

    [Serializable]
    [GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategoryAttribute("code")]
    public class FinishScript : Script
    {
        private bool processWhenAbortedField;

        /// <summary>
        /// Initializes a new instance of the <see cref="FinishScript"/> class.
        /// </summary>
        public FinishScript()
        {
            this.processWhenAbortedField = true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [process when aborted].
        /// </summary>
        [XmlAttributeAttribute()]
        [DefaultValueAttribute(true)]
        public bool ProcessWhenAborted
        {
            get { return this.processWhenAbortedField; }
            set { this.processWhenAbortedField = value; }
        }

        /// <inheritdoc cref="Script.Run()"/>
        public virtual bool Run(TestFinishEventArgs e)
        {

            if (e.Aborted)
            {
                if (!ProcessWhenAborted)
                {
                    EpcResources.EpcTest.EPTrace.ScriptItemDetails("Skip Finish Script from EPC, because not appropriate for Abort.");
                    return true;
                }
            }

            return base.Run();
        }
    }
}
