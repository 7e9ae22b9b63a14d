using System;
using System.Windows.Forms;
using System.Resources;
using System.Xml.Serialization;
using System.Xml;

using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("AgtCodeGen", "1.0.2788.25655")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]

    public enum TestStatusTypeState
    {

        /// <remarks/>
        NotSet,

        /// <remarks/>
        Running,

        /// <remarks/>
        Passed,

        /// <remarks/>
        Done,

        /// <remarks/>
        Failed,

        /// <remarks/>
        AbortedbySystem,

        /// <remarks/>
        AbortedbyUser,
    }

}
