using Agilent.LabDeviceToolkit.LC.Data;
using System;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class UserInteractionButtons
    {
        private UserInteractionButton okField;

        private UserInteractionButton cancelField;

        private UserInteractionButton skipField;

        private UserInteractionButton yesField;

        private UserInteractionButton noField;

        private UserInteractionButton abortField;

        public UserInteractionButton OK
        {
            get
            {
                return this.okField;
            }
            set
            {
                this.okField = value;
            }
        }

        public UserInteractionButton Cancel
        {
            get
            {
                return this.cancelField;
            }
            set
            {
                this.cancelField = value;
            }
        }

        public UserInteractionButton Skip
        {
            get
            {
                return this.skipField;
            }
            set
            {
                this.skipField = value;
            }
        }

        public UserInteractionButton Yes
        {
            get
            {
                return this.yesField;
            }
            set
            {
                this.yesField = value;
            }
        }

        public UserInteractionButton No
        {
            get
            {
                return this.noField;
            }
            set
            {
                this.noField = value;
            }
        }

        public UserInteractionButton Abort
        {
            get
            {
                return this.abortField;
            }
            set
            {
                this.abortField = value;
            }
        }
    }
}
