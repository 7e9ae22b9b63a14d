/*
 * Plain settings holder for drawing from a vessel position. The needle defaults to Right, and
 * volume, draw speed and needle offset each pair a source that defaults to AsDefined with a
 * numeric value.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.Houdini
{
    public class DrawFromPositionParameters
    {
        public NeedlePosition Needle { get; set; } = NeedlePosition.Right;
        public VolumeSource VolumeSource { get; set; } = VolumeSource.AsDefined;
        public DrawSpeedSource DrawSpeedSource { get; set; } = DrawSpeedSource.AsDefined;
        public NeedleOffsetSource NeedleOffsetSource { get; set; } = NeedleOffsetSource.AsDefined;

        public double Volume { get; set; }
        public double DrawSpeed { get; set; }
        public double NeedleOffset { get; set; }
        public VeselPosition Position { get; set; }
    }
}
