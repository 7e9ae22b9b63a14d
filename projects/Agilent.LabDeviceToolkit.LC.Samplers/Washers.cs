/*
 * Holds the available washer sizes, thickest first, and chooses how many of each to stack so the
 * total comes closest to a distance in millimetres. Add keeps the order and the per-size limits.
 * SetDistance resets the counts and fills greedily from the thickest size. It also tries variants
 * that allow one extra washer from a chosen size onward and copies the variant with the smallest
 * absolute remainder into this list. Remainer can end negative when a stack overshoots.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class Washers : List<Washer>
    {
        public double DistanceMM { get; private set; }
        public double Remainer { get; private set; }
        public double ThicknessTotal { get; private set; }

        /// <summary>
        /// Starts with a 0.2 mm and a 0.1 mm size; Clone clears these before copying.
        /// </summary>
        public Washers()
            : base()
        {
            Add(new Washer("0.2 mm", 0.2));
            Add(new Washer("0.1 mm", 0.1));
        }

        public override string ToString()
        {
            return ToString(CultureInfo.CurrentCulture);
        }

        public string ToString(IFormatProvider provider)
        {
            if (Count == 0)
            {
                return "None";
            }
            string result = string.Empty;
            foreach (Washer washer in this)
            {
                result += String.Format("[{0}]: Thickness={1} Count={2}   ", washer.Name, washer.Thickness.ToString(provider), washer.Count);
            }
            result += "   Remainer=" + Remainer.ToString(provider) + " ";
            return result;
        }

        /// <summary>
        /// Skips null, non-positive thickness and any thickness already present. The item is
        /// inserted before the first thinner washer, which keeps the list in descending order;
        /// limits are recomputed after every insert.
        /// </summary>
        public void Add(Washer item)
        {
            if (item == null || Contains(item) || item.Thickness <= 0)
            {
                return;
            }
            if (Count == 0)
            {
                base.Add(item);
                CalculateMaximumCounts();
            }
            else
            {
                for (int i = 0; i < Count; i++)
                {
                    if (item.Thickness > base[i].Thickness)
                    {
                        base.Insert(i, item);
                        CalculateMaximumCounts();
                        return;
                    }
                }
                base.Add(item);
                CalculateMaximumCounts();
            }
        }

        /// <summary>
        /// Example for 0.58: the greedy fill uses 2×0.2 and 1×0.1 and leaves 0.08, while the
        /// variant from index 0 uses 3×0.2 and leaves -0.02, so the variant is applied. For 0.55
        /// both leave an absolute remainder of 0.05, and the greedy result stays.
        /// </summary>
        public void SetDistance(double distanceMM) 
        {
            Reset();
            DistanceMM = distanceMM;
            decimal remainer = Convert.ToDecimal(distanceMM);
            // Calculate value for each combination.
            double distanceRemainer;
            // Each cell [i,j] is filled from column j alone: a clone with counts 0 is filled from
            // index j onward, with one extra washer per size.
            Washers[,] washersCombination = new Washers[Count, Count];
            for(int i = 0; i < Count; i++)
            {
                distanceRemainer = distanceMM;
                for (int j = i; j < Count; j++)
                {
                    Washers temp = Clone();
                    distanceRemainer -= temp[j].ThicknessTotal;
                    CalculateCounts(temp, j, 1, remainer);
                    washersCombination[i, j] = temp;
                }
            }
            // Calculate normal value.
            CalculateCounts(this, 0, 0, remainer);
            // Select the smallest remainer value from all combinations.
            double smallestRemainer = Math.Abs(Remainer);
            Washers selectedWashersInstance = this;
            for (int i = 0; i < Count; i++)
            {
                distanceRemainer = distanceMM;
                for (int j = i; j < Count; j++)
                {
                    // The strict comparison keeps the earlier candidate on ties, starting with the
                    // greedy result.
                    if(Math.Abs(washersCombination[i,j].Remainer) < smallestRemainer)
                    {
                        selectedWashersInstance = washersCombination[i,j];
                        smallestRemainer = Math.Abs(selectedWashersInstance.Remainer);
                    }
                }
            }
            if(selectedWashersInstance != this)
            {
                Apply(selectedWashersInstance);
            }
        }

        /// <summary>
        /// Matches by thickness, not by reference or name, so two sizes with equal thickness count
        /// as the same.
        /// </summary>
        public bool Contains(Washer washer)
        {
            if (washer == null)
            {
                return Find(delegate (Washer temp) { return temp == null; }) != null;
            }
            else
            {
                return Find(delegate (Washer temp) { return temp.Thickness == washer.Thickness; }) != null;
            }
        }

        internal Washers Clone()
        {
            // Clear drops the constructor's default sizes; Add then re-sorts the copies and
            // recomputes their limits.
            Washers clone = new Washers();
            clone.Clear();
            foreach(Washer washer in this)
            {
                clone.Add(washer.Clone());
            }
            return clone;
        }

        /// <summary>
        /// The first size keeps its own limit. Each later size may be used at most (previous / own
        /// thickness) − 1 times, but at least once; 0.2 followed by 0.1 gives max(1, 2 − 1) = 1.
        /// </summary>
        private void CalculateMaximumCounts()
        {
            int i = 1;
            while (i < Count)
            {
                if (base[i].Thickness <= 0)
                {
                    i++;
                    continue;
                }
                base[i].MaxCount = Math.Max(1, (int)(Convert.ToDecimal(base[i - 1].Thickness) / Convert.ToDecimal(base[i].Thickness)) - 1);
                i++;
            }
        }

        /// <summary>
        /// Works in decimal so that values such as 0.3 divide evenly by 0.1. It sets the counts
        /// from startIndex onward, stores Remainer and ThicknessTotal on the given list and returns
        /// the remainder.
        /// </summary>
        private decimal CalculateCounts(Washers washers, int startIndex, int offset, decimal distanceMM)
        {
            decimal remainer = distanceMM;
            decimal tempDecimalAsDouble;
            decimal tempremainer = new decimal(0, 0, 0, false, 1);
            for (int i = startIndex; i < washers.Count; i++)
            {
                tempDecimalAsDouble = Convert.ToDecimal(washers[i].Thickness);
                decimal x = remainer % tempDecimalAsDouble;
                // True only when the remainder is at least this thickness, so a size that no
                // longer fits, or a remainder already at or below zero, leaves the count
                // unchanged.
                if (x < remainer)
                {
                    // Uses floor(remainder / thickness) plus offset, capped by MaxCount; for 0.55
                    // and 0.2 with offset 0 this gives 2, leaving 0.15.
                    washers[i].Count = Math.Min(washers[i].MaxCount, (int)(remainer / tempDecimalAsDouble) + offset);
                    tempremainer = remainer - Convert.ToDecimal(washers[i].ThicknessTotal);
                    remainer = tempremainer;
                }
            }
            washers.Remainer = Convert.ToDouble(remainer);
            double total = 0.0;
            foreach (Washer washer in washers)
            {
                total += washer.Thickness * washer.Count;
            }
            washers.ThicknessTotal = total;
            return remainer;
        }

        /// <summary>
        /// Clears the counts and totals before a new distance is worked out.
        /// </summary>
        private void Reset()
        {
            for (int i = 0; i < Count; i++)
            {
                base[i].Count = 0;
            }
            ThicknessTotal = 0;
            Remainer = 0;
            CalculateMaximumCounts();
        }

        /// <summary>
        /// Copies counts by index, so the other list must be a clone with the same order and length
        /// as this one.
        /// </summary>
        private void Apply(Washers otherWashers)
        {
            if (otherWashers == null)
            {
                return;
            }
            for (int i = 0; i < otherWashers.Count; i++)
            {
                base[i].Count = otherWashers[i].Count;
            }
            ThicknessTotal = otherWashers.ThicknessTotal;
            Remainer = otherWashers.Remainer;
        }
    }
}
