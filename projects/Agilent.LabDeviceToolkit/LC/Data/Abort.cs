using System.CodeDom.Compiler;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    using Agilent.LabDeviceToolkit.Xml;

    [Serializable]
    [GeneratedCode("TallalorCodeGen", "1.0.5847.25581")]
    [DesignerCategory("code")]
    public class Abort : ScriptStepItemBase
    {
        private string dialogInfoField;
        private bool byUserField;

        #region Konstruktor
        public Abort()
        {
            this.byUserField = false;
        }
        #endregion //Konstruktor

        public string DialogInfo
        {
            get { return this.dialogInfoField; }
            set { this.dialogInfoField = value; }
        }

        /// <summary>
        /// Set to true to confirm the script was ended by the user. 
        /// False will set the reason for abort as being non-user related.
        /// The default is false.
        /// </summary>
        [XmlAttributeAttribute()]
        [DefaultValueAttribute(false)]
        public bool ByUser
        {
            get
            {
                return this.byUserField;
            }
            set
            {
                this.byUserField = value;
            }
        }

        /// <inheritdoc cref="ScriptStepItemBase.Run()" />
        public override void Run()
        {
            base.Run(UseAutoIncrement.Yes);

            if (IsConditionMet())
            {
                if (!string.IsNullOrEmpty(DialogInfo))
                {
                    string dialogInfoText = this.EpcResources.EpcTest.GetResourceString(DialogInfo);
                    if (dialogInfoText == null)
                    {
                        // Fallback.  Must not crap out when an unexpected error occurs.
                        dialogInfoText = DialogInfo;
                    }

                    this.EpcResources.EpcTest.TestResult.SET_COMMENT = dialogInfoText;
                }
                if (ByUser == true)
                {
                    this.EpcResources.EpcTest.TestStatus = TESTSTATUS.AbortedbyUser;
                }
                else
                {
                    this.EpcResources.EpcTest.TestStatus = TESTSTATUS.Failed;
                }
            }

            Done();
        }
    }
}
