using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves
{
    /// <summary>
    /// The FlexCube (G4227A): its two valves and its purge pump. Old firmware knows only the short
    /// valve commands (VLVn instead of VLVn:POS), which is found out once by asking ACT:VLV1:POS?.
    /// </summary>
    [ReflectionModule2ClassMapping("[GK]4227A")]
    public partial class ICL_Flexcube : ICL_SlaveBase
    {
        private bool? _OldCommandSet;

        internal ICL_Flexcube(IIxteVexDevDrv devDriver, LC1100Module module) : base(devDriver, module)
        {
            Valve1 = new FlexCubeValve(this, 1);
            Valve2 = new FlexCubeValve(this, 2);
            PurgePump = new FlexCubePurgePump(this);
        }

        public FlexCubeValve Valve1 { get; }

        public FlexCubeValve Valve2 { get; }

        public FlexCubePurgePump PurgePump { get; }

        public bool IsUsingOldCommandSet
        {
            get
            {
                if (_OldCommandSet == null)
                    _OldCommandSet = !SendCommand("ACT:VLV1:POS?").IsAcceptedCommand;
                return _OldCommandSet.Value;
            }
        }
    }
}
