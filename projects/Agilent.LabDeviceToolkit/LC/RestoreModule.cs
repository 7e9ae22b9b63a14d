using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// Captures module settings by querying them before a test, and replays them as commands
    /// afterwards.
    /// </summary>
    public class RestoreModule
    {
        public LC1100Module Module
        {
            get
            {
                return this.mModule;
            }
        }

        LCBase.InstrumentControl mInstrument;
        LC1100Module mModule;
        LCBase mSender;
        EPTrace mTrace;
        List<string> mInstBuffers = new List<string>();
        bool mTestResources = false;

        /// <summary>
        /// Stores references only. Nothing is queried until GetRestoreInstructions or
        /// AddGenericBuffers is called.
        /// </summary>
        public RestoreModule(object sender, LC1100Module module)
        {
            SetTestReference(sender, module);
        }

        /// <summary>
        /// Queries the module immediately, including the "*" buffer.
        /// </summary>
        public RestoreModule(object sender, LC1100Module module, params string [] BackupRestoreParameters)
        {
            RestoreModuleCall(sender, module, BackupRestoreParameters, new string[0]);
        }

        public RestoreModule(object sender, LC1100Module module, string[] BackupRestoreParameters, string[] AdditionalBuffers)
        {
            RestoreModuleCall(sender, module, BackupRestoreParameters, AdditionalBuffers);
        }

        public bool GetRestoreInstructions(string[] instructions)
        {
            mTrace.Method();
            return (GetRestoreInstructionsCall(instructions, new string[0]));
        }

        public bool GetRestoreInstructions(string[] instructions, string[] AdditionalBufffers)
        {
            mTrace.Method();
            return (GetRestoreInstructionsCall(instructions, AdditionalBufffers));
        }

        /// <summary>
        /// Method allows user to send a complete set of instructions without having use the restore Module mechanism.
        /// </summary>
        /// <param name="instructions">Set of instructions to be sent out to HWCFG Channel. Example: new string[] { "*CLS", "PROT 115200,8,NONE,1" }</param> 
        public void SendMultilineInstructionSet(string[] instructions)
        {
            mTrace.Method();
            try
            {
                SendMultiLineInstruction(new List<string>(instructions));
            }
            catch (Exception e)
            {
                mTrace.Error("Restoring module failed: " + e.ToString());
            }
        }

        public void SendRestoreInstructions()
        {
            mTrace.Method();
            SendRestoreInstructionsCall(new string[0]);
        }

        public void SendRestoreInstructions(string[] additionalRestoreInstructions)
        {
            mTrace.Method();
            SendRestoreInstructionsCall(additionalRestoreInstructions);
        }

        public void AddRestoreInstruction(string additionalRestoreInstruction)
        {
            mTrace.Method();
            string[] s = new string[] { additionalRestoreInstruction };
            // The module is queried now, and the command built from its reply is stored, not the
            // given text.
            mInstBuffers.AddRange(this.AcquireRestoreInstructions(s));
        }

        public void AddRestoreInstruction(string[] additionalRestoreInstructions)
        {
            mTrace.Method();
            mInstBuffers.AddRange(this.AcquireRestoreInstructions(additionalRestoreInstructions));
        }

        public void AddGenericBuffers()
        {
            mTrace.Method();
            // Reads the "*" buffer again. Entries already captured are added a second time.
            this.GetRestoreInstructionsCall(new string[0], new string[0]);
        }
                
        public bool ContainsValue(string value)
        {
            // Only the first word is compared, as a prefix. "PROT 115200" matches any stored entry
            // starting with "PROT". An empty value matches any stored entry.
            string[] v = value.Split(' ');
            foreach (string s in mInstBuffers)
            {
                if (s.StartsWith(v[0])) return true;
            }
            return false;
        }

        #region Private methods
        private void RestoreModuleCall(object sender, LC1100Module module, string[] RestoreParameters, string[] AdditonalBuffers)
        {
            SetTestReference(sender, module);
            GetRestoreInstructionsCall(RestoreParameters, AdditonalBuffers);
        }

        private void SetTestReference(object sender, LC1100Module module)
        {
            // The sender must be an LCBase, or the cast throws. Buffers are cleared, so captured
            // state from earlier use is dropped.
            this.mSender = (LCBase)sender;
            mInstrument = mSender.Instrument;
            mModule = module;
            mTrace = mSender.EPTrace;
            mInstBuffers.Clear();
            mTestResources = false;
        }

        /// <summary>
        /// Method processes a list of instructions and adds the status to the internal list
        /// </summary>
        /// <param name="InstructionList">As list of instructions.</param>
        /// <returns></returns>
        private List<string> AcquireRestoreInstructions( string[] InstructionList)
        {
            List<string> restoreInstructions = new List<string>();

            // TWO: Grab the instruction states.
            foreach (string s in InstructionList)
            {
                mTrace.InstrumentCommand(s );
                LCReplyData rd = mSender.Instrument.SendCommand(mModule, s);
                mTrace.InstrumentReply(rd.UnParsed);
                // A rejected query adds nothing, so that setting is not restored. Any accepted
                // query enables the later restore.
                if (rd.IsAcceptedCommand)
                {
                    mTestResources = true;
                    // Drops everything up to and including the first space at or after index 4. If
                    // there is no such space, IndexOf returns -1 and the whole reply is kept.
                    string str = rd.UnParsed.Remove(0, rd.UnParsed.IndexOf(" ", 4) + 1);
                    if (str.Contains("ACT:")) str = str.Replace("ACT:", "");
                    restoreInstructions.Add(str);
                }
            }

            // THREE: Return.
            return restoreInstructions;
        }

        /// <summary>
        /// This method extract the buffer list from an agilent module buffer (Test Mini Buffers), and saves the current instrument state in order to restore it after
        /// test completion.  This method is used to create the buffers used for other commands and methods in this class, and to add new buffers to the class
        /// for future restore.  Generic instructions are backed up automatically.
        /// </summary>
        /// <param name="instructions">Set of instrument instructions to restore.</param>
        /// <param name="buffer">Buffer of Strings to add to current list.</param>
        /// <returns></returns>
        private bool GetRestoreInstructionsCall(string[] instructions, string[] buffer)
        {
            // The "*" buffer is always read first, then the caller's buffers. Buffers are read
            // only if channel "LI" opens. Instructions are queried either way, and the return
            // value reflects only the channel.
            List<string> l = new List<string>(new string[] { "*" });
            bool status = true;
            mTrace.Method();

            if (buffer != null) l.AddRange(buffer);
            if (!mInstrument.OpenChannel(mModule, "LI"))
            {
                status = false;
            }
            else
            {
                mTestResources = true;
                foreach (string s in l) mInstBuffers.AddRange(ParseBufferIntoList(s));
            }

            mInstBuffers.AddRange(AcquireRestoreInstructions(instructions));

            return status;
        }

        /// <summary>
        /// This method restores the current instrument state from the backup and restore instructions at the 
        /// completion of a test procedure.  It also restores resources at the end of the test procedure.
        /// 
        /// Buffers relating to HOWCFG Channel ("*" "SSTEP" "PROTOCOL" "SECURE") created in the constructor are automatically 
        /// Backed up and restored by calling this function.
        /// </summary>
        /// <param name="additionalRestoreInstructions">String Array containing the additional 
        /// restore commands to be used to reset Instrument and module state </param>
        private void SendRestoreInstructionsCall(string[] additionalRestoreInstructions)
        {
            if (mTestResources)
            {
                // The flag is cleared first, so restore runs at most once per capture. Additional
                // instructions are appended after captured ones and sent as given, without a
                // query.
                mTestResources = false;
                if (additionalRestoreInstructions != null) mInstBuffers.AddRange(additionalRestoreInstructions);
                if (mInstBuffers!=null && mInstBuffers.Count > 0)
                {
                    SendMultiLineInstruction(mInstBuffers);
                }
                // The channel is closed whenever captured data existed, even if only instructions
                // were accepted.
                mInstrument.CloseChannel(mModule, "LI");
            }
        }

        /// <summary>
        /// Parses results of a _Buffer query into a List of Strings.
        /// 
        /// </summary>
        /// <param name="buffername">String containing single buffer name</param>
        /// <returns>List of Strings containing buffer data</returns>
        private List<string> ParseBufferIntoList( string buffername)
        {
            List<string> values = new List<string>();

            mTrace.InstrumentCommand("LIST \"" + buffername + "\"");
            LCReplyData rd = mInstrument.SendCommand(mModule, "LIST \"" + buffername + "\"");
            LCListData parseValues = new LCListData();

            // Non-list data makes the cast throw. Null data gives an empty list.
            parseValues = (LCListData)rd.AdditionalLabDeviceData;
            if (parseValues != null)
            {
                foreach (LCListDataRecord lcld in parseValues.Data) values.AddRange(lcld.Values);
            }
            return values;
        }

        /// <summary>
        /// This function sends a list of instructions to a LC Module Method via multiple commands.  It combines the input array into strings of less than 300 characters
        /// in length and sends them into the instrument instead of the individual commands.  If a combined command is rejected, its single commands are sent one by one.
        /// </summary>
        /// <param name="list">List of single commands to send.</param>
        private void SendMultiLineInstruction(List<string> list)
        {
            var commandLists = Create300CharCommandLists(list);
            foreach (var singleLine in commandLists)
            {
                // Chunk commands are joined with ";" and ended with ";!".
                string command = String.Join(";", singleLine.ToArray()) + ";!";
                mTrace.InstrumentCommand("Sending multiline restore command to " + mModule.ModuleUniqueIdentifier + ": " + command);
                LCReplyData rd = mInstrument.SendCommand(mModule, command);
                // A rejected chunk is resent one command at a time. Single failures are only
                // logged, and later chunks are still sent.
                if (!rd.IsAcceptedCommand)
                {
                    mTrace.InstrumentReply("Sending multiline restore command to " + mModule.ModuleUniqueIdentifier + " failed: " + rd.UnParsed);
                    singleLine.ForEach(singleCmd =>
                    {
                        mTrace.InstrumentCommand(singleCmd);
                        LCReplyData rd2 = mInstrument.SendCommand(mModule, singleCmd);
                        if (!rd2.IsAcceptedCommand)
                        {
                            mTrace.InstrumentReplyWarning("Sending single restore command to " + mModule.ModuleUniqueIdentifier + " failed: " + rd2.UnParsed);
                        }
                    });
                }
            }

        }

        private List<List<string>> Create300CharCommandLists(List<string> input)
        {
            var nList = new List<List<string>>();

            int listInd = -1;
            // Starting above the limit forces a new list for the first element, so nList[-1] is
            // never used. Empty input gives no lists.
            int length = 301;   //includes the final ';!'
            foreach (var el in input)
            {
                // Example: 100-character commands give 101, then 202, and the third (303) starts a
                // new list. A command of 300 or more characters still goes alone into its own
                // list.
                if (length + el.Length + 1 >= 300)   // +1 for mandatory ';'
                {
                    nList.Add(new List<string>());
                    listInd++;
                    length = 0;
                }
                nList[listInd].Add(el);
                length += el.Length + 1;
            }
            return nList;
        }

        #endregion;
    }
}
