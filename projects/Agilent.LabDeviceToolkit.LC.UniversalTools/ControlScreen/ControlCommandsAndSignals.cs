/*
 * Defines data holders that describe what a control screen can show or send for a module. They
 * cover a control paired with its command, readable actual parameters, button groups, numeric
 * set-commands with limits, and signal series. Most of these types decide whether they apply to a
 * module through IsValidForModule, which matches a stored regular expression against the module's
 * type. It rejects null modules and modules whose resident system is active. SignalParameter also
 * stores its data, keeping a fixed window for single values and appending X positions for blocks
 * of scaled points.
 */
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text.RegularExpressions;






namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen
{
    // holds a control and the command, the control sends, i.e. for debugging purposes in the control panel
    //------------------------------------------------------------------------------------------------------------------------------------------------//
    public class ControlCmdPartner
    {
        /// <summary>
        /// Both fields are public and are set only by the constructor here; nothing in this type
        /// checks that either is non-null.
        /// </summary>
        public Control ctrl;
        public string cmd;
        public ControlCmdPartner(Control control, string command)
        {
            this.ctrl = control;
            this.cmd = command;
        }
    }
    //------------------------------------------------------------------------------------------------------------------------------------------------//
    
    
    // holds an actual parameter, i.e. pressure for the control screen
    //------------------------------------------------------------------------------------------------------------------------------------------------//
    public class ActualParameter
    {
        public string Title;
        public string Instruction; // use this for SendCommand
        private string ModuleID;
        public string ValidForModule; // regular expression string
        public int Position;
        public string QueryInstruction; // use this for LabDevAutomation.QueryForPeriodicUpdate

        /// <summary>
        /// Value starts as the string "0"; nothing in this class updates it afterwards.
        /// </summary>
        public string Value;
        //------------------------------------------------------------------------------------//

        public ActualParameter(String validForModule, String title, String instruction, int position)
        {
            // QueryInstruction is derived by appending "?" to the instruction, so an instruction
            // "X" is queried as "X?"; ModuleID stays null until SetModuleID is assigned.
            this.Title = title;
            this.Instruction = instruction;
            this.QueryInstruction = instruction + "?";
            this.Position = position;
            this.ValidForModule = validForModule;
            this.Value = "0";
        }

        /// <summary>
        /// Returns false for a null module, for a module whose resident system is active, and
        /// whenever the regex throws, because the catch swallows every exception. The pattern is
        /// not anchored, so it matches anywhere in ModuleType: a pattern "12" matches both "G1312"
        /// and "1290".
        /// </summary>
        public bool IsValidForModule(LC1100Module m)
        {
            if (m == null)
                return false;
            try
            {
                if (m.IsResidentSystemActive == true)
                    return false;

                Regex mId = new Regex(ValidForModule);
                return mId.IsMatch(m.ModuleType);
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Matches the pattern against a caller-supplied identifier with no null check, no
        /// resident-system check and no exception handling, so an invalid pattern or a null string
        /// throws to the caller.
        /// </summary>
        public bool IsValidForModule(string mID)
        {
            Regex mId = new Regex(ValidForModule);
                return mId.IsMatch(mID);
            
        }

        /// <summary>
        /// A write-only and a read-only property split access to the private ModuleID: assign
        /// through SetModuleID and read through GetModuleID.
        /// </summary>
        public string SetModuleID
        {
            set { ModuleID = value; }

        }

        public string GetModuleID
        {
            get { return ModuleID;  }
        }

    }
    //------------------------------------------------------------------------------------------------------------------------------------------------//

    // holds a ModuleSpecificButtonGroup
    //------------------------------------------------------------------------------------------------------------------------------------------------//
    public class ModuleSpecificButtonGroup
    {
        /// <summary>
        /// Private and set only by the constructor, so a group's module filter cannot change after
        /// creation.
        /// </summary>
        private string ValidForModule;


        public string GroupBoxText;
        public List<string[]> Buttons;
        public string ModuleID;

        public ModuleSpecificButtonGroup(String validForModule, String groupBoxText)
        {
            this.ValidForModule = validForModule;
            this.GroupBoxText = groupBoxText;
            this.Buttons = new List<string[]>();
        }

        /// <summary>
        /// Each button is stored as a two-element array, with the title at index 0 and the command
        /// at index 1; duplicates are kept in insertion order.
        /// </summary>
        public void AddButton(string title, string cmd)
        {
            string [] button = new string[2] {title, cmd};
            this.Buttons.Add(button);
        }

        /// <summary>
        /// Uses the same filter as ActualParameter. A null module, an active resident system or any
        /// regex exception yields false; otherwise the result is an unanchored match on ModuleType.
        /// </summary>
        public bool IsValidForModule(LC1100Module m)
        {
            if (m == null)
                return false;
            try
            {
                if (m.IsResidentSystemActive == true)
                    return false;

                Regex mId = new Regex(ValidForModule);
                return mId.IsMatch(m.ModuleType);
            }
            catch
            {
            }

            return false;
        }
    }
    //------------------------------------------------------------------------------------------------------------------------------------------------//


    // holds a ModuleSpecificControlCommand
    // these are the groups on the right side of the Control Screen
    //------------------------------------------------------------------------------------------------------------------------------------------------//
    public class ModuleSpecificControlCommand
    {
        private string ValidForModule;

        public string GroupBoxText;
        public string ModuleCmd;
        public string QueryInstruction; // use this for LabDevAutomation.QueryForPeriodicUpdate
        /// <summary>
        /// The initial value, limits and format are stored as given; this class does not check that
        /// Minimum &lt;= TextBoxInitialValue &lt;= Maximum.
        /// </summary>
        public double TextBoxInitialValue;
        public double Maximum;
        public double Minimum;
        public string Format;
        public string ModuleID;

        public ModuleSpecificControlCommand(String validForModule, String groupBoxText, string moduleCmd, double textBoxInitialValue, double minimum, double maximum, string format, string queryInstruction)
        {
            this.ValidForModule = validForModule;
            this.GroupBoxText = groupBoxText;
            this.ModuleCmd = moduleCmd;
            this.TextBoxInitialValue = textBoxInitialValue;
            this.Maximum = maximum;
            this.Minimum = minimum;
            this.Format = format;
            this.QueryInstruction = queryInstruction;
        }

        /// <summary>
        /// The rules are identical to the other IsValidForModule overloads taking a module: a null
        /// module, an active resident system or any exception yields false.
        /// </summary>
        public bool IsValidForModule(LC1100Module m)
        {
            if (m == null)
                return false;
            try
            {
                if (m.IsResidentSystemActive == true)
                    return false;

                Regex mId = new Regex(ValidForModule);
                return mId.IsMatch(m.ModuleType);
            }
            catch
            {
            }

            return false;
        }
    }
    //------------------------------------------------------------------------------------------------------------------------------------------------//


    // holds a signal parameter
    //------------------------------------------------------------------------------------------------------------------------------------------------//
    public class SignalParameter
    {
        public string Title;
        public string Instruction;
        private string ModuleID;
        public string ValidForModule; // regular expression string
        public int Position;

        /// <summary>
        /// SignalY holds the values and SignalX their positions; both start with capacity
        /// NumDataPoints, which AddSignalValue uses as its window size.
        /// </summary>
        public List<double> SignalY;
        public List<double> SignalX;
        public double Scale;
        public int NumDataPoints;
      
        public SignalParameter(String validForModule, String title, String instruction, int position, int numDataPoints, double scale)
        {
            this.Title = title;
            this.Instruction = instruction;
            this.Position = position;
            this.ValidForModule = validForModule;
            this.NumDataPoints = numDataPoints;
            this.Scale = scale;
            this.SignalY = new List<double>(NumDataPoints);
            this.SignalX = new List<double>(NumDataPoints);
        }

        public bool IsValidForModule(LC1100Module m)
        {

            if (m == null)
                return false;
            try
            {
                if (m.IsResidentSystemActive == true)
                    return false;

                Regex mId = new Regex(ValidForModule);
                return mId.IsMatch(m.ModuleType);
            }
            catch
            {
            }

            return false;
        }
      
        public bool IsValidForModule(string mID)
        {
                Regex mId = new Regex(ValidForModule);
                return mId.IsMatch(mID);
        }

        public string SetModuleID
        {
            set { ModuleID = value; }

        }

        public string GetModuleID
        {
            get { return ModuleID; }
        }

        //! update signal for diagnostic signals - from pressure-parameter
        public void AddSignalValue(double value)
        {
            // This keeps a sliding window: when one more value would exceed the list's capacity,
            // the oldest is dropped first. With NumDataPoints 3 and values 1,2,3 stored, adding 4
            // leaves 2,3,4. SignalX is not touched here.
            if ((SignalY.Count + 1) > (SignalY.Capacity))
            {
                SignalY.RemoveAt(0);
            }
            SignalY.Add(value);
        }

        //! update signal for general signals - from pressure-parameter
        public void AddSignalValues(LCSignalData values)
        {
            // The whole block is appended first; X entries are then added only for indices not yet
            // covered, so SignalX catches up with SignalY. Each X is the index times Interval
            // divided by 60000.0: with Interval 500, index 120 gets 1.0.
            SignalY.AddRange(values.ScaledDataPoints);

            for (int x = SignalX.Count; x < SignalY.Count; x++)
            {
                SignalX.Add(x * values.Interval / 60000.0);
            }

        }

        public override string ToString()
        {
            // Title "Pressure" with ModuleID "1" gives "Pressure- 1"; a null ModuleID gives just
            // "Pressure- ".
            return this.Title + "- " + this.ModuleID;
        }
    
    };
    //------------------------------------------------------------------------------------------------------------------------------------------------//
}
