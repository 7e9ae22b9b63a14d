/*
 * Event data for an instrument instruction, with a user-friendly name and Reply and ReplyData
 * slots that start as an empty string and null. The three-argument constructor merges
 * comma-separated setpoint values into the instruction text; the two-argument one keeps the
 * instruction as given.
 */
using System;
using System.Linq;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class SetpointEventArgs : EventArgs
    {
        private object _replyData;
        private string _instruction = "";
        private string _reply = "";
        private string _instructionUserFriendlyName = "";

        public SetpointEventArgs(string instruction, string instructionUserFriendlyName)
        {
            _instruction = instruction;
            _instructionUserFriendlyName = instructionUserFriendlyName;
        }

        public SetpointEventArgs(string instruction, string instructionUserFriendlyName, string setpointValues)
        {
            //Split value
            string[] value = setpointValues.Split(',');
            Boolean isMoreQuery = false;
            // A "*" anywhere is removed before merging and one "*" is appended at the end: "Q*"
            // with "1" becomes "Q 1*".
            if (instruction.Contains("*"))
            {
                instruction = instruction.Replace("*", "");
                isMoreQuery = true;
            }

            // Braces are checked before "@", so a template with both uses string.Format: "SET {0}
            // {1}" with "5,6" gives "SET 5 6". A placeholder index beyond the number of values
            // makes string.Format throw FormatException.
            if (instruction.Contains("{"))
            {
                _instruction = string.Format(instruction, value);
            }
            else if (instruction.Contains("@"))
            {
                int setpointvlauecount = 0;
                // Each "@" is replaced by the next value in order, and "@"s beyond the value count
                // are dropped: "A@B@C@" with "1,2" gives "A1B2C".
                for (int i = 0; i < instruction.Length; i++)
                {
                    if (instruction[i].Equals('@'))
                    {
                        if (setpointvlauecount < value.Length)
                        {
                            _instruction += value[setpointvlauecount];
                            setpointvlauecount++;
                        }
                    }
                    else
                    {
                        _instruction += instruction[i];
                    }
                }
            }
            else if (string.IsNullOrEmpty(instruction))
            {
                // An empty instruction stays empty, so the values are ignored; "*" alone therefore
                // ends as "*".
                _instruction = instruction;
            }
            else
            {
                // Plain instructions get the raw value string appended after a space: "VOLT" with
                // "3.5" gives "VOLT 3.5".
                _instruction = instruction + " " + setpointValues;
            }

            if (isMoreQuery)
            {
                _instruction = _instruction + "*";
            }

            _instructionUserFriendlyName = instructionUserFriendlyName;
        }

        public String Instruction
        {
            get { return _instruction; }
            set { _instruction = value; }
        }

        public object ReplyData
        {
            get { return _replyData; }
            set { _replyData = value; }
        }

        public String Reply
        {
            get { return _reply; }
            set { _reply = value; }
        }

        public string InstructionUserFriendlyName
        {
            get { return _instructionUserFriendlyName; }
            set { _instructionUserFriendlyName = value; }
        }
    }
}
