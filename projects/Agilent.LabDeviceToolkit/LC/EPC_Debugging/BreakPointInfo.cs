/*
 * Holds a step index and a script item index as one pair; both can be changed after construction
 * through their properties.
 */
namespace Agilent.LabDeviceToolkit.LC.EPC_Debugging
{
    class BreakPointInfo
    {
        private int _StepIndex;

        private int _ScriptItemIndex;

        public BreakPointInfo(int stepIndex, int scriptItemIndex)
        {
            _StepIndex = stepIndex;
            _ScriptItemIndex = scriptItemIndex;
        }

        public int ScriptItemIndex
        {
            get { return _ScriptItemIndex; }
            set { _ScriptItemIndex = value; }
        }

        public int StepIndex
        {
            get { return _StepIndex; }
            set { _StepIndex = value; }
        }
    }
}
