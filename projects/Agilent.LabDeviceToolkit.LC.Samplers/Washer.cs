/*
 * Describes one washer size with its name, its thickness, how many are used and the upper limit on
 * that number; Washers sets the count and the limit.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class Washer
    {
        public string Name { get; private set; }
        public double Thickness { get; private set; }
        public double ThicknessTotal
        {
            get
            {
                // Example: Count 3 with Thickness 0.2 gives about 0.6, as double arithmetic is not
                // exact.
                return Count * Thickness;
            }
        }
        public int Count { get; set; }
        public int MaxCount { get; internal set; }

        public Washer(string name, double thickness)
        {
            Name = name;
            Thickness = thickness;
            MaxCount = int.MaxValue;
        }

        public Washer Clone()
        {
            Washer clone = new Washer(Name, Thickness);
            clone.Count = Count;
            clone.Thickness = Thickness;
            clone.MaxCount = MaxCount;
            return clone;
        }

        /// <summary>
        /// Compares every value, not the reference, so a Clone of this washer counts as equal.
        /// </summary>
        public bool IsEqual(Washer otherWasher)
        {
            if (otherWasher == null)
            {
                return false;
            }
            return Name == otherWasher.Name && Thickness == otherWasher.Thickness && MaxCount == otherWasher.MaxCount && ThicknessTotal == otherWasher.ThicknessTotal && Count == otherWasher.Count;
        }
    }
}
