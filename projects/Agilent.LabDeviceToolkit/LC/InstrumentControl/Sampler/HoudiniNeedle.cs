/*
 * Wraps one of the sampler's needles: Take sends "NEEDLE:TAKE" with the needle's position as an
 * integer and waits up to ten seconds for the needle-finished event.
 */
namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler
{
    public class HoudiniNeedle
    {
        ICL_Houdini _houdini;
        NeedlePosition _position;
        private const string NeedleCommandFinished = "25020";
        

        public HoudiniNeedle(ICL_Houdini houdini, NeedlePosition position)
        {
            _houdini = houdini;
            _position = position;
        }

        public ICL_Reply Take()
        {
            return _houdini.SendAndWaitForEvent($"NEEDLE:TAKE {(int)_position}", true, new[] { NeedleCommandFinished }, 10_000);
        }

    }
}
