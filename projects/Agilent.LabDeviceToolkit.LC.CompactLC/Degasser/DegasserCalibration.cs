/*
 * Asks the operator for a value in a notice dialog with OK and Cancel. On OK with a number, it
 * sends that value, multiplied by 100, to the module under test in a DGAS:SETUP command and
 * finishes the test as passed. Text that does not parse shows an error box and fails the test, and
 * Cancel aborts the test as user-aborted.
 */
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System.Globalization;
using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.CompactLC.Degasser
{
    class DegasserCalibration : CompactLCBase
    {
        public void SendDegCalibrationValue(LC.Data.DataResultValue val)
        {
            InputValueDescription content = new InputValueDescription("");
            InputValueDescription res = ShowMessageBoxValueInput(Strings.DegasserExchangeStepDesc,  UIMessageDialog.Icons.NoticeIcon,  UIMessageDialog.Buttons.OkCancel, content);
            if (res != null)
            {
                double value;
                // Invariant culture with thousands separators disallowed means "1.5" parses but
                // "1,5" fails and takes the error branch.
                if (double.TryParse(content.Value, NumberStyles.Number & ~NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
                {
                    // For example, 1.5 becomes 150, which gives the command "DGAS:SETUP 150,
                    // 100,100".
                    value = value * 100;
                    string cmd = "DGAS:SETUP " + value.ToString( CultureInfo.InvariantCulture) + ", 100,100";
                    EPTrace.InstrumentCommand(cmd);
                    LCReplyData rep = Instrument.SendCommand(ModuleUnderTest, cmd);
                    TestAutomation.Finish(TESTSTATUS.Passed);
                }
                else
                {
                    ShowMessageBox(Strings.DegasserExchangeMsgBoxUnallowedValue, UIMessageDialog.Icons.ErrorIcon, UIMessageDialog.Buttons.Ok);
                    CommonProcs.ErrorAction(this, TESTSTATUS.Failed, Strings.DegasserExchangeMsgBoxUnallowedValue);
                }
            }
            else
            {
                CommonProcs.ErrorAction(this, TESTSTATUS.AbortedbyUser, "");
            }
        }
    }
}
