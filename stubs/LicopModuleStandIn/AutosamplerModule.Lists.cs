// Stand-in for an LC instrument (see Program.cs): what the 4282 autosampler adds for the Compact
// LC plug-in's ALS wrong-pressure check: command lists (StandInModule.CommandLists.cs), the
// injection position (IPOS) and vial (VIAL), and the restriction its flow path adds to the pump's
// pressure in mainpass (none in bypass, VLVE 2), and the share of the flow a leak in that path
// loses before the column. Not a model of real hardware.
namespace LicopModuleStandIn
{
    public sealed partial class AutosamplerModule
    {
        /// <summary>The pressure the sampler's flow path adds in mainpass, bar per ml/min (a blocked needle or seat adds much).</summary>
        public double Restriction { get; set; } = 2;
        /// <summary>The share of the flow (0 to 1) that leaks out of the sampler's path in mainpass.</summary>
        public double Leak { get; set; }
        public int InjectionPosition { get; private set; }
        public int Vial { get; private set; }

        /// <summary>The restriction the pump's flow meets in the sampler now (bar per ml/min).</summary>
        public double FlowResistance { get { return Bypassed ? 0 : Restriction; } }

        /// <summary>The share of the pump's flow that passes the sampler and reaches the column now.</summary>
        public double FlowShare { get { return Bypassed ? 1 : 1 - Leak; } }

        /// <summary>A list comes in one command line.</summary>
        protected override ushort InputSize { get { return 1024; } }

        private string ListCommand(string header, string argument)
        {
            switch (header)
            {
                case "IPOS": InjectionPosition = (int)Number(argument, 0, 100); return "";
                case "VIAL": Vial = (int)Number(argument, 0, 10000); return "";
                default: return CommandList(header, argument);
            }
        }
    }
}
