using System;
using Agilent.LabDeviceToolkit.LC.InstrumentControlScreen;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// Toolbase for ChillerVibrationTest. 
    /// </summary>
    internal class ChillerVibrationTest : LCToolBase
    {
        /// <summary>
        /// Initializes a new instance of the ChillerVibrationTest class.
        /// </summary>
        public ChillerVibrationTest()
        {
            // Pipe-separated module type names; this UI is offered only for these three types.
            MapModuleTypeNamesToUserControl("1314|1234|7167", typeof(ChillerVibrationTestUI));
            IsTest = true;
            // Subscribed for the lifetime of the automation object; the handler is empty.
            Automation.Initializing += new EventHandler(Automation_Initializing);
        }

        private void Automation_Initializing(object sender, EventArgs e)
        {

        }
    }
}
