using Agilent.LabDeviceToolkit.IO; 

using Agilent.LabDeviceToolkit.LC; 
using System;
using System.Reflection;
using System.Text.RegularExpressions;
namespace FinalTestFunctions
{
    /// <summary>
    /// Wraps relay-board commands and the module configuration check for one test set. The relay
    /// board is looked up once and then cached in mRelayBoard for the life of this object.
    /// </summary>
    public class FinalTestFunctions
    {
        /// <summary>
        /// The test set supplies both the instrument module list and the test XML that the
        /// configuration check reads.
        /// </summary>
        LCBase mTestSet;
        /// <summary>
        /// Stays null until findRelayBoard finds a module whose option string contains "contacts".
        /// It stays null if no module matches.
        /// </summary>
        LC1100Module mRelayBoard = null; 

        /// <summary>
        /// Constructor of the class 
        /// </summary>
        /// <param name="testSet">The test set instance</param>
        public FinalTestFunctions(LCBase testSet)
        {
            mTestSet = testSet;
        }

        /// <summary>
        /// Function used to set the valves in the Instrument Verification Kit (N6210-68050) or the External Valve Kit (0100-3521)
        /// </summary>
        /// <param name="Valve1">Valve 1 State</param>
        /// <param name="Valve2">Valve 2 State</param>
        /// <param name="Valve3">Valve 3 State</param>
        public void SetTestBoxValves(ValveState Valve1, ValveState Valve2, ValveState Valve3)
        {
            // Must run before the command is sent, because mRelayBoard is null until the first
            // lookup succeeds.
            findRelayBoard(); 

            //The "EC0 x;EC1 y;EC2 z" command is used to set the state of the valves.   
            //for more information on accessing modules and sending commands please see the LdtModuleImplementationGuide.pdf
            mTestSet.Instrument.SendManagedCommand(mRelayBoard, "ec0 " + ((int)Valve1).ToString() + ";ec1 " + ((int)Valve2).ToString() + ";ec2 " + ((int)Valve3).ToString());
        }

        /// <summary>
        /// Function used to Turn on or off the power to all modules
        /// </summary>
        /// <param name="PowerState">(0) Off (1) On</param>
        public void SetModulePower(ModulePower PowerState)
        {
            // The board is located before the command so the command has a target module.
            findRelayBoard(); 

            //The "EC3 x" command is used to Turn on or off the power to the modules.   
            //for more information on accessing modules and sending commands please see the LdtModuleImplementationGuide.pdf
            mTestSet.Instrument.SendManagedCommand(mRelayBoard, "ec3 " + ((int)PowerState).ToString());
        }

        /// <summary>
        /// Function to get the relay board module of the instrument
        /// </summary>
        /// <returns>The relay board module</returns>
        public LC1100Module  GetRelayBoardLocation()
        {
            // Triggers the lookup, so the returned module is null only when no module reports
            // "contacts".
            findRelayBoard();
            return mRelayBoard;
        }

        /// <summary>
        /// Function to see the power status of the modules
        /// </summary>
        /// <returns>On if the modules are powered, Off otherwise</returns>
        public ModulePower GetModulePower()
        {
            findRelayBoard(); 
            //The "EC3?" command is used to check the current state the module power.   
            //for more information on accessing modules and sending commands please see the LdtModuleImplementationGuide.pdf
            LCReplyData Reply = mTestSet.Instrument.SendCommand(mRelayBoard, "EC3?");
            // The reply must be a plain integer. int.Parse throws if the reply is not numeric. A
            // value other than 0 or 1 is cast without any check and matches neither Off nor On.
            return (ModulePower)int.Parse(Reply.Reply); 
        }

        /// <summary>
        /// Function to find the relay board module.  If the field mRelayBoard is null it will search
        /// it because we know the the ManagedModule type is not a configurable module.
        /// If this field is not null then the module will not be searched for.
        /// </summary>
        private void findRelayBoard()
        {
        // Once a board has been found, later calls send no "opt?" queries. A failed search is not
        // cached, so the scan repeats on every call.
        if (mRelayBoard != null)
            return; 

        LCReplyData Reply;

        for (int moduleCounter = 0; moduleCounter < mTestSet.Instrument.Modules.Count; moduleCounter++)
        {
            // This command is used to get a string that contains the modules options.  In our case we are 
            // looking for the relay board option that contains the word "contacts", if we find this 
            // module we break out of the for loop.  
            // for more information on accessing modules and sending commands please see the LdtModuleImplementationGuide.pdf
            Reply = mTestSet.Instrument.SendCommand(mTestSet.Instrument.Modules[moduleCounter], "opt?" );
            // The match ignores case, so "Contacts" and "CONTACTS" are both accepted. The first
            // matching module wins.
            if (Reply.Reply.ToLower().Contains("contacts"))
            {
                mRelayBoard = mTestSet.Instrument.Modules[moduleCounter];
                // Stops the scan so no further modules are queried once the board is known.
                break;
            }
        }
    }

        /// <summary>
        /// The numeric values are fixed explicitly. Code that stores or compares the raw numbers
        /// depends on them.
        /// </summary>
        public enum ConfigResults
        {
            ConfigValid = 0,
            PumpMissing = 1,
            DADMissing = 2,
            PumpAndDADMissing = 3,
            MoreThanOneModuleOfAKindFound = 4,
            ConfigInvalid = 5
        }

        /// <summary>
        /// Function to ensure that the correct modules are connected to the test set for this test to run.
        /// </summary>
        public ConfigResults checkInjectorConfiguration(ref LC1100Module Detector, ref LC1100Module Pump)
        {
            LC1100Module Pump_Detector = null;
            LC1100Module Auto_sampler = null;
            bool moreThanOne = false;
            ConfigResults testConfigStatus;

            // With no REQUIRED_MODULES list, the method returns ConfigInvalid without scanning any
            // modules.
            if (mTestSet.TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES == null)
            {
                testConfigStatus = ConfigResults.ConfigInvalid;
            }

            else
            {
                for (int reqCounter = 0; reqCounter < mTestSet.TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES.Length; reqCounter++)
                {
                    for (int instCounter = 0; instCounter < mTestSet.Instrument.Modules.Count; instCounter++)
                    {
                        // An entry that is not a valid pattern makes the Regex constructor throw
                        // ArgumentException.
                        Regex regEx = new Regex(mTestSet.TestXML.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES[reqCounter]);
                        // IsMatch matches anywhere in the string. An unanchored pattern such as
                        // "G13" would match any ModuleType that contains it.
                        if (regEx.IsMatch(mTestSet.Instrument.Modules[instCounter].ModuleType))
                        {
                            if (mTestSet.Instrument.Modules[instCounter].ModuleClassName == "Pump")
                            {
                                if (Pump_Detector == null) Pump_Detector = mTestSet.Instrument.Modules[instCounter];
                                else moreThanOne = true;
                            }
                            else if (mTestSet.Instrument.Modules[instCounter].ModuleClassName == "Detector")
                            {
                                if (Auto_sampler == null) Auto_sampler = mTestSet.Instrument.Modules[instCounter];
                                else moreThanOne = true;
                            }
                        }
                    }
                }
                Detector = Auto_sampler;
                Pump = Pump_Detector;

                // Duplicates are checked first, so they take priority over a missing module.
                if (moreThanOne) testConfigStatus = ConfigResults.MoreThanOneModuleOfAKindFound;
                else if (Pump_Detector != null & Auto_sampler != null) testConfigStatus = ConfigResults.ConfigValid;
                else
                {
                    // With both null this reports PumpAndDADMissing. The single-missing branches
                    // are reached only when exactly one of the two is found.
                    if (Pump_Detector == null & Auto_sampler == null) testConfigStatus = ConfigResults.PumpAndDADMissing;
                    else if (Pump_Detector == null) testConfigStatus = ConfigResults.PumpMissing;
                    else if (Auto_sampler == null) testConfigStatus = ConfigResults.DADMissing;
                    else
                    {
                        testConfigStatus = ConfigResults.ConfigInvalid;
                    }
                }
            }

            return testConfigStatus;
        }

        #region Enum
        /// <summary>
        /// Module Power State
        /// </summary> 
        public enum ModulePower
        {
            /// <summary>
            /// Off is 0 and On is 1. Both the "ec3" command and the parsing of the "EC3?" reply
            /// depend on these values.
            /// </summary>
            Off,
            On
        }

        /// <summary>
        /// Valve State
        /// </summary>    
        public enum ValveState
        {
            /// <summary>
            /// Position_1 is 0 and Position_2 is 1, and these are the integers sent in the
            /// "ec0"–"ec2" commands.
            /// </summary>
            Position_1,
            Position_2
        }

        #endregion
    }
} 
