using System;
using System.Collections.Generic;
using System.Globalization;
using Agilent.LabDeviceToolkit.LC.Data;
using Newtonsoft.Json.Linq;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Class TopologyRoot to configure devices using Topology data.
    /// </summary>
    public class TwoDLCTopologyRoot : OdfObjectData
    {
       
        /// <summary>
        /// Property for dictionary with assembly configurations (capillary connections).
        /// </summary>
        /// <value>A Dictionary of type string (function string) and CAPILLARY.</value>
        public Dictionary<string, TwoDLCTopologyRoot.Capillary> ASMConfig { get; set; }
        /// <summary>
        /// Property for delay volume of connected detector.
        /// </summary>
        /// <value>The detector delay volume.</value>
        public double DetectorDelayVolume { get; set; }
        /// <summary>
        /// Property for assembly ids of connected detector.
        /// </summary>
        /// <value>The current assembly id.</value>
        public string DetectorId { get; set; }
        /// <summary>
        /// Property for loop count of deck A ALS.
        /// </summary>
        /// <value>The deck A loop count.</value>
        public Int64 LoopCountDeckA { get; set; }
        /// <summary>
        /// Property for loop count of deck B ALS.
        /// </summary>
        /// <value>The deck B loop count.</value>
        public Int64 LoopCountDeckB { get; set; }
        /// <summary>
        /// Property software version.
        /// </summary>
        /// <value>The software version.</value>
        public string SoftwareVersion { get; set; }
        /// <summary>
        /// Property Version.
        /// </summary>
        /// <value>The version.</value>
        public string Version { get; set; }


        /// <summary>
        /// Default constructor
        /// </summary>
        public TwoDLCTopologyRoot()
        {
            // Reset fills ASMConfig with the three expected entries so a default instance can be
            // serialized at once.
            Reset();
        }

        /// <summary>
        /// Constructor using a topology json string.
        /// </summary>
        public TwoDLCTopologyRoot(string json) : base(json)
        {
            // Reset runs after the base constructor, so the base constructor has already seen the
            // json; Reset and Initialize then rebuild the whole state from it.
            Reset();
            Initialize(json);
        }

        /// <summary>
        /// Assigns previously aquired settings to this instance. An invalid or existing ODF String should be provided as parameter.
        /// </summary>
        /// <param name="json">a string of type ODF-string</param>
        /// <returns><c>true</c> if the setting could be set; <c>false</c> if the setting could not be set</returns>
        public override bool AssignJson(string json)
        {
            // Clearing first means values from an earlier assignment never survive into a failed
            // or partial parse.
            Reset();
            return Initialize(json);
        }

        /// <summary>
        /// Creates a json string with contained configurations.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string ToOdfJson()
        {
            // The three ASMConfig keys are read by indexer, so removing any of them from the
            // dictionary makes this throw KeyNotFoundException; Reset always restores all three.
            // Invariant culture keeps the decimal point in DetectorDelayVolume as a dot, so a
            // value of 1.5 is written as 1.5 and not 1,5.
            return string.Format(CultureInfo.InvariantCulture, "{{\".KEYS\":{{\"NAMEKEY\":\"{0}\",\"TYPENAME\":\"{1}\",\"dbvolume\":\"{2}\",\"objectid\":{3},\"usercookie\":\"{4}\"}},\"ASM_CONFIG\":[{{\"FUNCTIONSTRING\":\"TRANSFER_CAP\",\"TYPE\":\"{5}\",\"USERSTRING\":\"{6}\"}},{{\"FUNCTIONSTRING\":\"SAMPLE_LOOP\",\"TYPE\":\"{7}\",\"USERSTRING\":\"{8}\"}},{{\"FUNCTIONSTRING\":\"ASM_BRIDGE_CAP\",\"TYPE\":\"{9}\",\"USERSTRING\":\"{10}\"}}],\"DETECTORS\":[{{\"DELAYVOL\":{11},\"DETECTORID\":\"{12}\"}}],\"LOOP_COUNT_DECK_A\":{13},\"LOOP_COUNT_DECK_B\":{14},\"SW_VERSION\":\"{15}\",\"VERSION\":\"{16}\"}}", NameKey, TypeName, DBVolume, ObjectID, UserCookie, ASMConfig["TRANSFER_CAP"].Type, ASMConfig["TRANSFER_CAP"].UserString, ASMConfig["SAMPLE_LOOP"].Type, ASMConfig["SAMPLE_LOOP"].UserString, ASMConfig["ASM_BRIDGE_CAP"].Type, 
                ASMConfig["ASM_BRIDGE_CAP"].UserString, DetectorDelayVolume, DetectorId, LoopCountDeckA, LoopCountDeckB, SoftwareVersion, Version);
        }

        /// <summary>
        /// Resets the members to the original state.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            // A fresh dictionary holding the three fixed function strings is built on every reset,
            // so ToOdfJson can always find its keys even when the parsed JSON lacks one of the
            // entries.
            ASMConfig = new Dictionary<string, TwoDLCTopologyRoot.Capillary>();
            ASMConfig.Add("TRANSFER_CAP", new TwoDLCTopologyRoot.Capillary("TRANSFER_CAP", "topo_capillary", string.Empty));
            ASMConfig.Add("SAMPLE_LOOP", new TwoDLCTopologyRoot.Capillary("SAMPLE_LOOP", "topo_capillary", string.Empty));
            ASMConfig.Add("ASM_BRIDGE_CAP", new TwoDLCTopologyRoot.Capillary("ASM_BRIDGE_CAP", "topo_capillary", string.Empty));
            // NaN marks a delay volume that has not been read; a parsed value replaces it.
            DetectorDelayVolume= double.NaN;
            DetectorId = string.Empty;
            LoopCountDeckA = 0;
            LoopCountDeckB = 0;
            SoftwareVersion = string.Empty;
            Version = string.Empty;
        }

        /// <summary>
        /// Creates the dummy topology.
        /// </summary>
        /// <returns>TopologyRoot.</returns>
        public static TwoDLCTopologyRoot CreateDummyTopology()
        {
            // Sample topology with six loops on each deck and one detector, built through the
            // normal json constructor so it takes the same parsing path as real data.
            string odfCap = "{\".KEYS\":{\"NAMEKEY\":\"topology_root\",\"TYPENAME\":\"topology_root\",\"dbvolume\":\"user\",\"objectid\":1020,\"usercookie\":\"\"},\"ASM_CONFIG\":[{\"FUNCTIONSTRING\":\"TRANSFER_CAP\",\"TYPE\":\"topo_capillary\",\"USERSTRING\":\"5500-1270\"},{\"FUNCTIONSTRING\":\"SAMPLE_LOOP\",\"TYPE\":\"topo_capillary\",\"USERSTRING\":\"5067-6644\"},{\"FUNCTIONSTRING\":\"ASM_BRIDGE_CAP\",\"TYPE\":\"topo_capillary\",\"USERSTRING\":\"5500-1301\"}],\"DETECTORS\":[{\"DELAYVOL\":0,\"DETECTORID\":\"G4212B:DE00000008\"}],\"LOOP_COUNT_DECK_A\":6,\"LOOP_COUNT_DECK_B\":6,\"SW_VERSION\":\"1.0\",\"VERSION\":\"1.0\"}";
            return new TwoDLCTopologyRoot(odfCap);
        }

        /// <summary>
        /// Initializes this topo instance from Json.
        /// </summary>
        /// <param name="json">A string in json format.</param>
        /// <returns>Bool.</returns>
        protected override bool Initialize(string json)
        {
            // The base call reads the key block and sets InitializationSucceeded and odfObject,
            // which the steps below depend on.
            base.Initialize(json);

            try
            {
                Int64 value = 0;
                // Each read is joined with &&, so after the first failure the later reads are
                // skipped and their properties take the out value left from the earlier call, or
                // the initial zero or empty value.
                InitializationSucceeded = InitializationSucceeded && GetValueFromToken<Int64>(odfObject, "LOOP_COUNT_DECK_A", out value, 0);
                LoopCountDeckA = value;
                InitializationSucceeded = InitializationSucceeded && GetValueFromToken<Int64>(odfObject, "LOOP_COUNT_DECK_B", out value, 0);
                LoopCountDeckB = value;
                string strVal = string.Empty;
                InitializationSucceeded = InitializationSucceeded && GetValueFromToken<string>(odfObject, "SW_VERSION", out strVal, string.Empty);
                SoftwareVersion = strVal;
                InitializationSucceeded = InitializationSucceeded && GetValueFromToken<string>(odfObject, "VERSION", out strVal, string.Empty);
                Version = strVal;
                // Only the first element of DETECTORS is read; any further detectors are ignored.
                JToken detector = odfObject?.SelectToken("DETECTORS");
                // A missing DETECTORS section fails the whole parse and returns before ASM_CONFIG
                // is read.
                if (detector == null)
                {
                    this.InitializationSucceeded = false;
                    return this.InitializationSucceeded;
                }
                double val = 0;
                InitializationSucceeded = InitializationSucceeded && GetValueFromToken<double>(detector.First, "DELAYVOL", out val, double.NaN);
                DetectorDelayVolume = val;
                InitializationSucceeded = InitializationSucceeded && GetValueFromToken<string>(detector.First, "DETECTORID", out strVal, string.Empty);
                DetectorId = strVal;

                JToken asmToken = odfObject?.SelectToken("ASM_CONFIG");
                if (asmToken == null)
                {
                    this.InitializationSucceeded = false;
                    return this.InitializationSucceeded;
                }
                // Entries are matched by FUNCTIONSTRING, so their order does not matter; a
                // repeated function string overwrites the earlier entry, and an unknown one is
                // added as a new entry.
                foreach (var capChild in asmToken.Children())
                {
                    InitializationSucceeded = InitializationSucceeded && GetValueFromToken<string>(capChild, "FUNCTIONSTRING", out strVal, string.Empty);
                    if (InitializationSucceeded)
                    {
                        // ToOdfJson writes only the three fixed keys, so any extra entry added
                        // here is kept in memory but never serialized.
                        if (!ASMConfig.ContainsKey(strVal))
                        {
                            ASMConfig.Add(strVal, new TwoDLCTopologyRoot.Capillary());
                        }
                        var asm = ASMConfig[strVal];
                        asm.FunctionString = strVal;
                        // strVal is reused, so the function string has to be stored before this
                        // call overwrites it.
                        InitializationSucceeded = InitializationSucceeded && GetValueFromToken<string>(capChild, "TYPE", out strVal, string.Empty);
                        asm.Type = strVal;
                        InitializationSucceeded = InitializationSucceeded && GetValueFromToken<string>(capChild, "USERSTRING", out strVal, string.Empty);
                        asm.UserString = strVal;
                    }
                }
            }
            catch
            {
                // Any exception during parsing, for example DETECTORS holding no element, is
                // reported as failure and not rethrown.
                this.InitializationSucceeded = false;
            }
            return this.InitializationSucceeded;
        }

        /// <summary>
        /// Holds description of a capillary.
        /// </summary>
        public class Capillary
        {
            /// <summary>
            /// Gets the function string.
            /// </summary>
            /// <value>The function string.</value>
            public string FunctionString { get; set; }
            /// <summary>
            /// Gets the capillary type.
            /// </summary>
            /// <value>The capillary type.</value>
            public string Type { get; set; }
            /// <summary>
            /// Gets the capillary ID string.
            /// </summary>
            /// <value>The id string.</value>
            public string UserString { get; set; }

            /// <summary>
            /// Default constructor with invalid type.
            /// </summary>
            public Capillary()
            {
                // The function string stays empty until Initialize of the topology assigns one
                // from the parsed entry.
                Initialize(string.Empty, "topo_capillary", string.Empty);
            }

            /// <summary>
            /// Constructor with initialization of members.
            /// </summary>
            /// <param name="functionString">The function string.</param>
            /// <param name="type">The type.</param>
            /// <param name="userString">The user string.</param>
            public Capillary(string functionString, string type, string userString)
            {
                Initialize(functionString, type, userString);
            }

            /// <summary>
            /// Initializes the specified function string.
            /// </summary>
            /// <param name="functionString">The function string.</param>
            /// <param name="type">The type.</param>
            /// <param name="userString">The user string.</param>
            private void Initialize(string functionString, string type, string userString)
            {
                FunctionString = functionString;
                Type = type;
                UserString = userString;
            }

        }
        

    }

}
