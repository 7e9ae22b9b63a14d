using System;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    //Container class used to store extra details that are used by the system information checkbox
    internal class SystemInformationCheckBox : CheckBox
    {
        public SystemInformationReader.InformationType Section { get; set; }
        public SystemInformationCheckBox()
        {
            this.Section = SystemInformationReader.InformationType.OperatingSystem;
        }
    }
}
