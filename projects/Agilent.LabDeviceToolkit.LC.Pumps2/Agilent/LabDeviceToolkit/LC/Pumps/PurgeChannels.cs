/*
 * Builds the purge configuration for one pump type: the channel labels, composition commands,
 * event codes and switching-valve choices that fill the @...@ placeholders of a purge command
 * template, plus the flow and time value lists. The constructor chooses everything from the pump
 * type. GetPurgeComp builds the composition mapping and, as a side effect, sets ActualPurgeList to
 * the matching template; GetEvents likewise sets EventList. Every mapping is built by GetMapping,
 * which also appends its placeholder ID to IDs, so after construction IDList and GetParamList name
 * the same placeholders in the same order. The property getters return the live lists and arrays,
 * not copies.
 */
using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.Pumps
{
    internal class PurgeChannels
    {
        #region Enum
        /// <summary>
        /// Every member has its own case in both GetPurgeComp and GetEvents. Only NanoCap changes
        /// the flow list.
        /// </summary>
        public enum PumpTypes { Iso = 0, Quat = 1, BinNoSSV = 2, BinSSV = 3, NanoCap = 4, CompactLC = 5, CompactLCSSV = 6, IsoSSV = 7, InfinitySSV = 8 };
        #endregion

        #region Private attributes
        private List<string> IDs;
        #endregion

        #region Public attributes
        /// <summary>
        /// Composition and events are added for every pump type; the SSV and channel-name mappings
        /// are added only for the types that need them. The named fields below point at the same
        /// objects, and ChannelSSV and ChannelName stay null for other types.
        /// </summary>
        public List<ParameterMapping> PurgeParam;
        public ParameterMapping Composition;
        public ParameterMapping ChannelName;
        public ParameterMapping ChannelSSV;
        public ParameterMapping Events;

        //Purge settings
        public PumpTypes ActualPump;
        /// <summary>
        /// Assigned in the constructor from GetPurgeFlow. It is the same array object as
        /// PurgeFlowNanoCap or PurgeFlowStd, so changing one changes the other.
        /// </summary>
        public string[] Flow;
        /// <summary>
        /// Assigned in the constructor from GetPurgeTime, so it is the PurgeTimeField array itself.
        /// </summary>
        public string[] Time;

        /// <summary>
        /// The template chosen by GetPurgeComp; it still holds the @...@ placeholders that the
        /// mappings and the Flow and Time values supply.
        /// </summary>
        public string ActualPurgeList;
        /// <summary>
        /// Set by GetEvents to the same array as the event mapping's commands: one code for Iso,
        /// two or four for the other types.
        /// </summary>
        public string[] EventList;

        /// <summary>
        /// Labels are ordered channels, flow, time; the NanoCap variant differs only in its flow
        /// label.
        /// </summary>
        public string[] PurgeLabel = new string[] { Strings.PurgeLabelChannels, Strings.PurgeLabelFlow, Strings.PurgeLabelTime };
        public string[] PurgeLabelNanoCap = new string[] { Strings.PurgeLabelChannels, Strings.PurgeLabelFlowNanoCap, Strings.PurgeLabelTime };
       
        //Defaults
        //Channel Default is A
        private string[] PurgeChannelsIso = new string[] { Strings.PurgeChannel_A };
      
        //Channel Default is depeding on which SSV is selected
        private string[] PurgeChannelsIsoSSV = new string[] { Strings.PurgeChannel_A1, Strings.PurgeChannel_A2 };

        //Default depends on number off channels
        private string[] PurgeChannelsNoSSV = new string[] { Strings.PurgeChannel_A, Strings.PurgeChannel_B };
        /// <summary>
        /// Shared by BinSSV, NanoCap, CompactLCSSV and InfinitySSV. GetPurgeComp pairs these labels
        /// index by index with a composition array of the same length.
        /// </summary>
        private string[] PurgeChannelsSSV = new string[] { Strings.PurgeChannel_A1, Strings.PurgeChannel_A2, Strings.PurgeChannel_B1, Strings.PurgeChannel_B2 };
        private string[] PurgeChannelsQuat = new string[] { Strings.PurgeChannel_A, Strings.PurgeChannel_B, Strings.PurgeChannel_C, Strings.PurgeChannel_D };
        
        //Command channel default
        public string[] PurgeChannelsIsoComp = new string[] { "-1,-1,-1" };
        public string[] PurgeChannelsIsoSSVComp = new string[] { "-1,-1,-1", "-1,-1,-1" };
        public string[] PurgeChannelsNoSSVComp = new string[] { "0,0,0", "100,0,0" };
        public string[] PurgeChannelsSSVComp = new string[] { "0,0,0", "0,0,0", "100,0,0", "100,0,0" };
        /// <summary>
        /// Aligned with labels A to D, e.g. C pairs with "-1,100,-1".
        /// </summary>
        public string[] PurgeChannelsQuatComp = new string[] { "-1,-1,-1", "100,-1,-1", "-1,100,-1", "-1,-1,100" };
        /// <summary>
        /// Single values paired with the four SSV labels; only the Infinity template uses them, in
        /// its PCMP command.
        /// </summary>
        public string[] PurgeChannelsInfinityComp = new string[] { "0", "0", "100", "100" };

        //Names for NanoCap Commands
        private string[] PurgeChannelsNames = new string[] { "A1", "A2", "B1", "B2" };

        //Flow defaults depend on pump type
        public string[] PurgeFlowNanoCap = new string[] { "2500", "2000", "1500", "1000", "500" };
        /// <summary>
        /// GetPurgeFlow returns this array for every pump type except NanoCap.
        /// </summary>
        public string[] PurgeFlowStd = new string[] { "5", "4", "3", "2", "1" };

        //Time defaults
        public string[] PurgeTimeField = new string[] { "1", "2", "3", "5", "7", "10", "15" };

        /// <summary>
        /// Aligned index by index with PurgeTimeField, each entry 60 times the matching one: "5" at
        /// index 3 pairs with "300".
        /// </summary>
        public string[] PurgeTimeNucleusTimeBase = new string[] { "60", "120", "180", "300", "420", "600", "900" };
        /// <summary>
        /// Holds one distinct power of two per channel position, so positions can be combined by
        /// bitwise OR: positions 0 and 2 give 1 | 4 = 5.
        /// </summary>
        public int[] PurgeChannelsBitfield = new int[] { 1, 2, 4, 8 };

        //To select the corresponding channel the channel number has to be just A or B -> NO 1 or 2
        public string[] PurgeChannelsSSVInstr = new string[] { "A 0", "A 1", "B 0", "B 1" };
       
        //Events      
        //Events for NanoCap or Bin with SSV 
        private string[] Purge4ChannelsEvents = new string[] { "5010", "5110", "5210", "5310" };
        //Events for Bin no SSV
        private string[] Purge2ChannelsEvents = new  string[] { "5010", "5210" };
        //Events for Iso
        private string[] Purge1ChannelsEvents = new string[] { "5010" };
        //Event for Bin no SSV Additional Events
        private string[] PurgeAdditionalEvents = new string[] { "5110", "5310" };
        //Event for Infinity SSV pumps
        private string[] Purge4ChannelsInfinityEvents = new string[] { "22131" };
        #endregion

        #region Public Command Lists
        //Headers
        public string PurgeListHeader = "COSY:NEW 6;COSY:IPAR 6,'FLOW 0';COSY:EVNT 6,5000";
        /// <summary>
        /// Unlike PurgeListHeader, this header sets MODE 2 and zeroes MFLO as well as FLOW.
        /// </summary>
        public string PurgeListNanoHeader = "MODE 2;COSY:NEW 6;COSY:IPAR 6,'FLOW 0';COSY:IPAR 6,'MFLO 0';COSY:ISEQ 6,'MODE 2';COSY:ISEQ 6,'TEST:EMPV 100';COSY:EVNT 6,5000";

        //Actual List
        public string PurgeListNanoCap = "COSY:ISEQ 6,'COMP @ChannelComposition@'; COSY:ISEQ 6, 'SSV@ChannelSSV@';COSY:ISEQ 6,'MFLO @Flow@';COSY:ISEQ 6,'STRK 100';COSY:ISEQ 6,'CSTR 100';COSY:WAIT 6,@Time@;COSY:ISEQ 6,'MFLO 0';COSY:EVNT 6,@CosyEvent@;";
        /// <summary>
        /// Keeps the SSV, STRK and CSTR steps of the NanoCap list but drives FLOW instead of MFLO.
        /// </summary>
        public string PurgeListBin = "COSY:ISEQ 6,'COMP @ChannelComposition@'; COSY:ISEQ 6, 'SSV@ChannelSSV@';COSY:ISEQ 6,'FLOW @Flow@';COSY:ISEQ 6,'STRK 100';COSY:ISEQ 6,'CSTR 100';COSY:WAIT 6,@Time@;COSY:ISEQ 6,'FLOW 0';COSY:EVNT 6,@CosyEvent@;";
        /// <summary>
        /// Same as PurgeListBin without the SSV step.
        /// </summary>
        public string PurgeListBinNoSSV = "COSY:ISEQ 6,'COMP @ChannelComposition@'; COSY:ISEQ 6,'FLOW @Flow@';COSY:ISEQ 6,'STRK 100';COSY:ISEQ 6,'CSTR 100';COSY:WAIT 6,@Time@;COSY:ISEQ 6,'FLOW 0';COSY:EVNT 6,@CosyEvent@;";
        /// <summary>
        /// Used by Iso, Quat and CompactLC: composition, flow, wait, flow off, event, with no SSV
        /// or stroke commands.
        /// </summary>
        public string PurgeListQuat =  "COSY:ISEQ 6,'COMP @ChannelComposition@'; COSY:ISEQ 6,'FLOW @Flow@';COSY:WAIT 6,@Time@;COSY:ISEQ 6,'FLOW 0';COSY:EVNT 6,@CosyEvent@;";
        /// <summary>
        /// Used by CompactLCSSV and IsoSSV; it is PurgeListQuat with an SSV step after the
        /// composition.
        /// </summary>
        public string PurgeListCompactLCSSV = "COSY:ISEQ 6,'COMP @ChannelComposition@';COSY:ISEQ 6, 'SSV@ChannelSSV@';COSY:ISEQ 6,'FLOW @Flow@';COSY:WAIT 6,@Time@;COSY:ISEQ 6,'FLOW 0';COSY:EVNT 6,@CosyEvent@;";
        /// <summary>
        /// Selects the SSV first and passes composition, flow and time as PCMP, PFLW and PTME. It
        /// then starts the purge with PURG 1 instead of a COSY:WAIT step.
        /// </summary>
        public string PurgeListInfinitySSV = "COSY:ISEQ 6,'SSV@ChannelSSV@';COSY:ISEQ 6,'PCMP @ChannelComposition@';COSY:ISEQ 6,'PFLW @Flow@'; COSY:ISEQ 6,'PTME @Time@'; COSY:ISEQ 6,'PURG 1';COSY:EVNT 6,@CosyEvent@;";

        //Ending List
        public string PurgeListEnd = "COSY:ISEQ 6,'FLOW 0';COSY:EVNT 6,5400;STRS 6";

        //Command to select the right Channel (only for NanoCap or Bin with SSV)
        public string ChannelSelectList = "SSV@ChannelSSV@";
        #endregion

        public PurgeChannels(PumpTypes type)
        {
            ActualPump = type;

            // Init IDs List
            IDs = new List<string>();

            // Init Param List. Needed for Mapping
            PurgeParam = new List<ParameterMapping>();
            // These two calls also choose ActualPurgeList and EventList as side effects.
            PurgeParam.Add(Composition = GetPurgeComp(type));
            PurgeParam.Add(Events = GetEvents(type));

            //Big Binary Pumps with no return valve getting an SSV because the switching valve can purge the channel
            if (type == PumpTypes.BinSSV || type == PumpTypes.NanoCap || type == PumpTypes.CompactLCSSV || type == PumpTypes.IsoSSV || type == PumpTypes.InfinitySSV)
                PurgeParam.Add(ChannelSSV = GetChannelSSV(type));

            //NanoCap Pump with NanoCap Pump Commands 
            if (type == PumpTypes.NanoCap)
                PurgeParam.Add(ChannelName = GetChannelNames());

            // Both arrays are references to the default field arrays.
            Time = GetPurgeTime();
            Flow = GetPurgeFlow(type);
        }

        #region Public Method
        /// <summary>
        /// Returns the XML-IDList
        /// </summary>
        public List<string> IDList
        {
            // Live list: each later call to a public Get...(type) mapping method appends another
            // ID, even one already present.
            get { return IDs; }
        }

        /// <summary>
        /// Returns the actual List
        /// </summary>
        public string GetActualList
        {
            get { return ActualPurgeList; }
        }

        /// <summary>
        /// Returns the actual Paramterlist
        /// </summary>
        public List<ParameterMapping> GetParamList
        {
            get { return PurgeParam; }
        }

        public PumpTypes GetActualPump
        {
            get { return ActualPump; }
        }


        /// <summary>
        /// Returns the Purgetime Settings
        /// </summary>
        public string[] GetPurgeTime()
        {
            // Identical for every pump type.
            return PurgeTimeField;
        }

        /// <summary>
        /// Returns the parameter mapping of the event parameter. Number depends on pump
        /// </summary>
        public ParameterMapping GetEvents(PumpTypes type)
        {
            // This default applies only to a value outside the enum, and then EventList keeps its
            // previous value.
            string[] Events = Purge4ChannelsEvents;
            switch (type)
            {
                // A single event, so the mapping is "5010" to "5010".
                case PumpTypes.Iso:
                    Events = Purge1ChannelsEvents;
                    EventList = Purge1ChannelsEvents;
                    break;
                // Two events, 5010 and 5210.
                case PumpTypes.BinNoSSV:
                case PumpTypes.CompactLC:
                case PumpTypes.IsoSSV:
                    Events = Purge2ChannelsEvents;
                    EventList = Purge2ChannelsEvents;
                    break;
                // Four events, 5010, 5110, 5210 and 5310.
                case PumpTypes.Quat:
                case PumpTypes.BinSSV:
                case PumpTypes.NanoCap:
                case PumpTypes.CompactLCSSV:
                case PumpTypes.InfinitySSV:
                    Events = Purge4ChannelsEvents;
                    EventList = Purge4ChannelsEvents;
                    break;
            }

            // Synonyms and commands come from the same array, so each event code maps to itself.
            return GetMapping("@CosyEvent@", Events, Events);
        }

        public ParameterMapping GetChannelNames()
        {
            // Used only for NanoCap; each name maps to itself.
            return GetMapping("@ChannelName@", PurgeChannelsNames, PurgeChannelsNames);
        }

        public ParameterMapping GetChannelSSV(PumpTypes type)
        {
            // The type argument is not used: every SSV pump gets the same four entries, each
            // mapping to itself.
            return GetMapping("@ChannelSSV@", PurgeChannelsSSVInstr, PurgeChannelsSSVInstr);
        }

        /// <summary>
        /// Returns the parameter mapping of the Channel depeding on the pump type
        /// </summary>
        public ParameterMapping GetPurgeComp(PumpTypes type)
        {
            // These defaults apply only to a value outside the enum, and then ActualPurgeList
            // keeps its previous value.
            string[] Channel = PurgeChannelsQuat;
            string[] ChannelComp = PurgeChannelsQuatComp;

             switch (type)
            {
                case PumpTypes.Iso:
                     Channel = PurgeChannelsIso;
                     ChannelComp = PurgeChannelsIsoComp;
                     // Iso reuses the Quat template with the single channel A.
                     ActualPurgeList = PurgeListQuat;
                     break;
                case PumpTypes.Quat:
                     Channel = PurgeChannelsQuat;
                     ChannelComp = PurgeChannelsQuatComp;
                     ActualPurgeList = PurgeListQuat;
                     break;
                 case PumpTypes.BinSSV:
                     Channel = PurgeChannelsSSV;
                     ChannelComp = PurgeChannelsSSVComp;
                     ActualPurgeList =PurgeListBin;
                     break;
                 case PumpTypes.BinNoSSV:
                     Channel = PurgeChannelsNoSSV;
                     ChannelComp = PurgeChannelsNoSSVComp;
                     ActualPurgeList = PurgeListBinNoSSV;
                     break;
                 case PumpTypes.NanoCap:
                     Channel = PurgeChannelsSSV;
                     ChannelComp = PurgeChannelsSSVComp;
                     ActualPurgeList = PurgeListNanoCap;
                     break;
                 case PumpTypes.CompactLC:
                     Channel = PurgeChannelsNoSSV;
                     ChannelComp = PurgeChannelsNoSSVComp;
                     // Uses the two BinNoSSV channels with the shorter template, so no STRK or
                     // CSTR steps are sent.
                     ActualPurgeList = PurgeListQuat;
                     break;
                 case PumpTypes.CompactLCSSV:
                     Channel = PurgeChannelsSSV;
                     ChannelComp = PurgeChannelsSSVComp;
                     ActualPurgeList = PurgeListCompactLCSSV;
                     break;
                case PumpTypes.IsoSSV:
                    Channel = PurgeChannelsIsoSSV;
                    ChannelComp = PurgeChannelsIsoSSVComp;
                    // Two SSV labels, A1 and A2, both paired with "-1,-1,-1".
                    ActualPurgeList = PurgeListCompactLCSSV;
                    break;
                  case PumpTypes.InfinitySSV:
                    Channel = PurgeChannelsSSV;
                    ChannelComp = PurgeChannelsInfinityComp;
                    ActualPurgeList = PurgeListInfinitySSV;
                    break;
              }

            // Channel labels become the synonyms and ChannelComp entries the commands. For
            // BinNoSSV this gives A to "0,0,0" and B to "100,0,0".
            return GetMapping("@ChannelComposition@", Channel, ChannelComp);
        }

        /// <summary>
        /// Pairs Synonym[i] with Command[i] for each index of Synonym. Command must therefore have
        /// at least as many entries, or the indexing throws IndexOutOfRangeException.
        /// </summary>
        private ParameterMapping GetMapping(string ID, string[] Synonym, string[] Command)
        {
            ParameterMapping parameter = new ParameterMapping();
            parameter.ID = ID;
            // Runs on every call, so IDs records an ID once for each mapping built.
            IDs.Add(ID);

            for (int i = 0; i < Synonym.Length; i++)
            {
                parameter.Command.Add(Command[i]);
                parameter.Synonym.Add(Synonym[i]);
            }

            return parameter;
        }

        /// <summary>
        /// Retruns the Flow depending on the pump type
        /// </summary>
        public string[]  GetPurgeFlow(PumpTypes type)
        {
            // NanoCap gets PurgeFlowNanoCap; every other type falls to default and gets
            // PurgeFlowStd.
            string[] FlowList = PurgeFlowStd;
            switch (type)
            {
              case PumpTypes.NanoCap:
                    FlowList = PurgeFlowNanoCap;
                    break;
               default:
                    FlowList = PurgeFlowStd;
                    break;
            }

            return FlowList;
        }
        #endregion
    }
}
