/*
 * Holds the plain data for one drop-down entry: Value is matched against query replies, Text is
 * displayed, and the other fields override the control's instruction, query and popups.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public class StateParam
    {
        public string Value;
        public string Text;
        public string InstructionValue;
        public string Instruction;
        public string PrePopup;
        public string PostPopup;
        public string PostPopupIfNoError;
        public string PostPopupIfError;
        public string Description;
        public string Query = "";
        public int Position = -1;
    }
}
