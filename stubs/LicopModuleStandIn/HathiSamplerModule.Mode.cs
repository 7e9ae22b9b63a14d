// Stand-in for an LC instrument (see Program.cs): the operation mode of the open-bed sampler
// (analytical or preparative), for the sampler's mode control. Not a model of real hardware.
using System;

namespace LicopModuleStandIn
{
    /// <summary>
    /// SAMPLER:MODE? tells the sampler's mode (1 analytical, 2 preparative; refused while none is
    /// set), SAMPLER:MODE 1|2 sets it; ACT:FLOWPATH:STATE? tells it too.
    /// </summary>
    public sealed partial class HathiSamplerModule
    {
        /// <summary>The sampler's operation mode: 1 analytical, 2 preparative (0: none set).</summary>
        public int Mode { get; set; } = 1;
        /// <summary>How often the mode was asked for (answered or refused).</summary>
        public int ModeQueries { get; private set; }

        protected override string UnitCommand(string header, string argument)
        {
            string value = SamplerMode(header, argument);
            if (value != null)
                Received.Add((header + " " + argument).Trim());
            return value;
        }

        private string SamplerMode(string header, string argument)
        {
            switch (header)
            {
                case "SAMPLER:MODE?":
                    ModeQueries++;
                    if (Mode == 0)
                        throw new InvalidOperationException("no mode set");
                    return Mode.ToString(Invariant);
                case "SAMPLER:MODE":
                    Mode = (int)Number(argument, 1, 2);
                    return "";
                default: return null;
            }
        }
    }
}
