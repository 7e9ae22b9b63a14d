/*
 * Holds an instruction and its display name for a setpoint event, with Reply and ReplyData left
 * empty for later assignment through their setters. The three-argument constructor merges setpoint
 * values into the instruction through ButtonPanel.PreformatInstruction, moving any asterisk marker
 * to the end.
 */
using System;
using System.Linq;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UI.LC;


namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public class SetpointEventArgs : EventArgs
    {
        private string _instruction = "";
        private object _replyData = null;
        private string _reply = "";
        private string _instructionUserFriendlyName = "";
               
        public SetpointEventArgs(string instruction, string instructionUserFriendlyName)
        {
            _instruction = instruction;
            _instructionUserFriendlyName = instructionUserFriendlyName;
        }

        /// <summary>
        /// instruction must not be null, because Contains is called on it.
        /// </summary>
        public SetpointEventArgs(string instruction, string instructionUserFriendlyName, string setpointValues)
        {
            bool containsAsterisk = false;

            // Replace removes every asterisk, and one is appended after formatting, so "A*B*" is
            // formatted as "AB" and then ends with a single added "*".
            if (instruction.Contains("*"))
            {
                instruction = instruction.Replace("*", "");
                containsAsterisk = true;
            }

            // PreformatInstruction only ever sees the instruction with its asterisks already
            // removed.
            _instruction = ButtonPanel.PreformatInstruction(instruction, setpointValues);

            if (containsAsterisk)
            {
                _instruction += "*";
            }

            _instructionUserFriendlyName = instructionUserFriendlyName;
        }

        public string Instruction
        {
            set
            {
                _instruction = value;
            }
            get
            {
                return _instruction;
            }
        }

        public object ReplyData
        {
            set
            {
                _replyData = value;
            }
            get
            {
                return _replyData;
            }
        }

        public string Reply
        {
            set
            {
                _reply = value;
            }
            get
            {
                return _reply;
            }
        }

        public string InstructionUserFriendlyName
        {
            set
            {
                _instructionUserFriendlyName = value;
            }
            get
            {
                return _instructionUserFriendlyName;
            }
        }

    }
}
