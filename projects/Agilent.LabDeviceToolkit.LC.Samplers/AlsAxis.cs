using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>The axes of an autosampler's arm and the directions it is driven in.</summary>
    public static class AlsAxis
    {
        public enum Numbers
        {
            X_AXIS,
            Z_AXIS,
            THETA,
            GRIPPER
        }

        public enum Direction
        {
            LEFT,
            RIGHT
        }

        /// <summary>The name of an axis as the result table shows it.</summary>
        public static string GetAxisName(Numbers axis)
        {
            switch (axis)
            {
                case Numbers.X_AXIS: return "X";
                case Numbers.Z_AXIS: return "Z";
                case Numbers.THETA: return "Theta";
                default: return "Gripper";
            }
        }
    }

    /// <summary>The torque read on one axis, moved in one direction (MONA:TRQ?).</summary>
    public class TorqueValues
    {
        public TorqueValues(AlsAxis.Numbers axis, AlsAxis.Direction direction)
        {
            Axis = axis;
            Direction = direction;
        }

        public AlsAxis.Numbers Axis { get; private set; }

        public AlsAxis.Direction Direction { get; private set; }

        public string DirectionText
        {
            get { return Direction == AlsAxis.Direction.LEFT ? "left" : "right"; }
        }

        public int TorqueMin { get; set; }

        public int TorqueMax { get; set; }

        public int TorqueAverage { get; set; }
    }
}
