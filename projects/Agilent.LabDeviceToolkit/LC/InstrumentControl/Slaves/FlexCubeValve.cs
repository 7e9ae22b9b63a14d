using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies;
using System;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Slaves
{
    /// <summary>
    /// A FlexCubeValve object is a representation of a valve in a standalone module.
    /// It has a slave gateway reference.
    /// </summary>
    public class FlexCubeValve : ICL_IValveDrive
    {
        /// <summary>
        /// int.MinValue marks "not yet read"; the Position getter queries the module only while
        /// this sentinel is set.
        /// </summary>
        private int _Position = int.MinValue;

        ICL_Flexcube _FlexCube;
        int _ValveNumber;

        /// <summary>
        /// FlexCubeValve Ctor 
        /// </summary>
        /// <param name="flexCube">Flexcube slave used</param>
        /// <param name="valveNumber">Valve based 1 = ValveA, 2 = ValveB</param>
        public FlexCubeValve(ICL_Flexcube flexCube, int valveNumber)
        {
            _FlexCube = flexCube;
            _ValveNumber = valveNumber;
        }

        /// <summary>
        /// Valve number 1 maps to 'A' and 2 to 'B', because 64 + 1 is the character code of 'A';
        /// the SSV commands address the valve by this letter, not by number.
        /// </summary>
        private char ValveName { get { return Convert.ToChar(64 + _ValveNumber); } }

        /// <summary>
        /// returns the configuration Number of the valve on the slave
        /// </summary>
        public int ValveNumber { get { return _ValveNumber; } }

        /// <summary>
        /// Get or sets the position of the valve in the slave flexCube.
        /// use SendCommand to control the valve from Command Line.
        /// </summary>
        public int Pos
        {
            get
            {
                return Position;
            }
            set
            {
                Position = value;
            }
        }

        public int Position
        {
            get
            {
                // Once read or set, the cached value is returned without asking the module again,
                // so a position changed elsewhere is not seen here.
                if (_Position.Equals(int.MinValue))
                {
                    string command = "ACT:VLV{0}:POS?";
                    // Modules on the old command set use the shorter query form without the ":POS"
                    // suffix.
                    if (_FlexCube.IsUsingOldCommandSet)
                    {
                        command = "ACT:VLV{0}?";
                    }
                    LCReplyData reply = _FlexCube.SendCommand(
                        string.Format(CultureInfo.InvariantCulture, command, _ValveNumber));
                    // A reply that cannot be converted yields int.MinValue, which leaves the cache
                    // unset so the next read queries again.
                    _Position = IOUtilities.ConvertReplyToInt(reply, int.MinValue);
                }
                return _Position;
            }

            set
            {
                string command = "VLV{0}:POS {1}";
                if (_FlexCube.IsUsingOldCommandSet)
                {
                    command = "VLV{0} {1}";
                }
                LCReplyData reply = _FlexCube.SendCommand(
                    string.Format(CultureInfo.InvariantCulture, command, _ValveNumber, value.ToString(CultureInfo.InvariantCulture)));
                // A null reply is not treated as a rejection; the cache is still updated and the
                // change event raised.
                if (reply != null && !reply.IsAcceptedCommand)
                {
                    throw new Exception(reply.CodeDescriptionLocalized);
                }
                // The cache is updated only after the module accepted the command, so a rejected
                // value never becomes the reported position.
                _Position = value;
                // The event name carries the valve number, e.g. "Valve2.Position", so listeners
                // can tell the valves apart.
                _FlexCube.RaisePropertyChangedEvent(
                    string.Format(CultureInfo.InvariantCulture, "Valve{0}.Position", _ValveNumber));
            }
        }

        public int PositionMin { get { return -7; } }
        public int PositionMax { get { return 31; } }

        /// <summary>
        /// Get or sets the solvent Channel for the Valve. <see cref="SolventChannelMax"/> and <see cref="SolventChannelMin"/>
        /// use SendCommand to control the solvent Channel from Command Line
        /// </summary>
        public int SolventChannel
        {
            get
            {
                // The solvent channel is not cached; every read queries the module and returns
                // int.MinValue when the reply cannot be converted.
                return IOUtilities.ConvertReplyToInt(_FlexCube.SendCommand(string.Format(CultureInfo.InvariantCulture, "SSV{0}?", ValveName)), int.MinValue);
            }
            set
            {
                LCReplyData reply = _FlexCube.SendCommand(string.Format(CultureInfo.InvariantCulture, "SSV{0} {1}", ValveName, value.ToString(CultureInfo.InvariantCulture)));
                if (reply != null && !reply.IsAcceptedCommand)
                {
                    throw new Exception(reply.CodeDescriptionLocalized);
                }
                // Unlike Position, this event name carries no valve number, so listeners cannot
                // tell which valve changed.
                _FlexCube.RaisePropertyChangedEvent("Valve.SolventChannel");
            }
        }

        /// <summary>
        /// minimum value for the valve solvent channel property 
        /// </summary>
        public int SolventChannelMin
        {
            get { return 0; }
        }

        /// <summary>
        /// maximum value for the valve solvent channel property 
        /// </summary>
        public int SolventChannelMax
        {
            get { return 1; }
        }


        /// <summary>
        /// Gets or sets the IsNeeded flag to the valve.
        /// Use SendCommand to control the flag from Command Line.
        /// </summary>
        public bool IsNeeded
        {
            get
            {
                string command = "NEED:VLV{0}?";
                return IOUtilities.ConvertReplyToBool(_FlexCube.SendCommand(string.Format(CultureInfo.InvariantCulture, command, _ValveNumber)), false);
            }

            set
            {
                string command = "NEED:VLV{0} {1}";
                // The flag is sent as 1 or 0; the reply is not checked, so a rejected command goes
                // unnoticed.
                if (value)
                {
                    _FlexCube.SendCommand(string.Format(CultureInfo.InvariantCulture, command, _ValveNumber, 1));
                }
                else
                {
                    _FlexCube.SendCommand(string.Format(CultureInfo.InvariantCulture, command, _ValveNumber, 0));
                }
            }
        }

        public ICL_ValveInfo ValveInfo
        {
            get
            {
                // Each property is read from tag memory under the section "Valve1" or "Valve2",
                // using the keys PN, RN and SN.
                ICL_ValveInfo eduValveInfo = new ICL_ValveInfo
               {
                   ProductNumber = _FlexCube.TagEEProm.Read(string.Format("Valve{0}", ValveNumber), "PN"),
                   RealProductNumber = _FlexCube.TagEEProm.Read(string.Format("Valve{0}", ValveNumber), "RN"),
                   SerialNumber = _FlexCube.TagEEProm.Read(string.Format("Valve{0}", ValveNumber), "SN")
               };
                return eduValveInfo;
            }
        }

        public bool IsSimulatingValve
        {
            get { return false; }
        }

        /// <summary>
        ///  Converts a <see cref="Position"/> to a user friendly description to be used in GUI
        /// </summary>
        /// <param name="position"> position to convert, must be between <see cref="PositionMin"/> and  <see cref="PositionMax"/></param>
        /// <returns>Translated value</returns>
        public string GetPositionUserName(int position)
        {
            // Values outside -7..31 are reported as invalid before the special codes are checked.
            if (this.PositionMin > position || this.PositionMax < position)
            {
                return Strings.FlexCubePositionInvalidPosition;
            }
            // Negative values from -1 to -7 are special switching codes rather than physical
            // positions; each maps to its own text.
            if (-1 == position)
            {
                return Strings.FlexCubePositionNoSwitchAtParamterRestauration;
            }
            if (-2 == position)
            {
                return Strings.FlexCubePositionToggleAtEndOfRun;
            }
            if (-3 == position)
            {
                return Strings.FlexCubePositionToggleAtEndOfPostrun;
            }
            if (-4 == position)
            {
                return Strings.FlexCubePositionToggleAtEndOfAnalysis;
            }
            if (-5 == position)
            {
                return Strings.FlexCubePositionToggleAtPrepare;
            }
            if (-6 == position)
            {
                return Strings.FlexCubePositionToggleAtBeginOfRun;
            }
            if (-7 == position)
            {
                return Strings.FlexCubePositionToggleAsTimeTableCommand;
            }
            // Positions 0 to 31 are shown as plain numbers, formatted independently of the user's
            // culture.
            return position.ToString(CultureInfo.InvariantCulture);
        }
    }
}
