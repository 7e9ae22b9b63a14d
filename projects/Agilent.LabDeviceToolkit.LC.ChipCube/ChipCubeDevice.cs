/*
 * Groups the ChipCube's device features into small wrappers, each holding the LCDeviceBase and
 * turning property reads and method calls into text commands and parsed replies. Chip keeps a
 * cached position that only ReadPosition and failed loads change; device state events trigger
 * ReadPosition, and each real change raises "Chip.Position". ChipTag listens for that property
 * change, rereads its operational infos and raises "ChipTag" in turn. Chip's OnError handler
 * records the last error, and Load turns it into an error reply. The Chip constructor must build
 * its ChipTag before the first ReadPosition, because ReadPosition checks Tag.IsValid.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Timers;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Timer = System.Timers.Timer;

#endregion

namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
    #region Internal Class Indoor Light
    /// <summary>
    /// Indoor Light LEDs are located throughout the ChipCube enclosure to ensure that the targeted
    /// working area is sufficiently lit.
    /// </summary>
    class IndoorLight
    {
        /// <summary>
        /// Device that receives the INDL commands; the constructor stores it without a null check.
        /// </summary>
        private LCDeviceBase mChipCube;

        public IndoorLight(LCDeviceBase chipCube)
        {
            mChipCube = chipCube;
        }

        /// <summary>
        /// Tell the device to turn on the indoor lights.
        /// </summary>
        /// <returns>Feed back from the device.</returns>
        public LCReplyData TurnOn()
        {
            // The device's reply is returned unchanged, so acceptance or rejection is left to the
            // caller.
            return mChipCube.SendCommandSynchronously("INDL 1");
        }

        /// <summary>
        /// Tell the device to turn off the indoor lights.
        /// </summary>
        /// <returns>Feed back from the device.</returns>
        public LCReplyData TurnOff()
        {
            return mChipCube.SendCommandSynchronously("INDL 0");
        }
    }
    #endregion

    #region Internal Class Rotor
    /// <summary>
    /// The Rotor can be moved to the maintenance position.
    /// </summary>
    public class Rotor
    {
        private ChipCubeDevice mChipCube;

        public Rotor(ChipCubeDevice chipCube)
        {
            mChipCube = chipCube;
        }

        #region Made public by Class
        /// <summary>
        /// Set the Rotor to the Maintenance Position
        /// </summary>
        /// <returns>Feed back from the device.</returns>
        public LCReplyData GotoMaintenancePosition()
        {
            // The reply to CLER is discarded; only the EXRO result reaches the caller.
            mChipCube.SendCommandSynchronously("CLER");
            // EXRO gets a 30000 timeout and treats "5455" as its success code, the same code
            // Chip.Load uses for the Unloaded target.
            LCReplyData cd = mChipCube.SendCommand("EXRO",
                                                   30000,
                                                   true,
                                                   new string[] { "5455" });

            // Rejected or failed replies skip the error-state check and are returned as they came
            // back.
            if (cd.IsAcceptedCommand)
            {
                cd =
                    mChipCube.ConvertTimeoutToReplyError(cd);
                // An accepted command can still end in an error reply: if the driver's common
                // error state machine for this module reports Error, the reply is rebuilt from the
                // device's error event.
                if (mChipCube.DeviceDriver.GetCommonStateMachines(mChipCube.Module).ErrorSTM ==
                    LC1100ErrorSTM.Error)

                {
                    LCEventData ec =
                        mChipCube.TryToGetErrorEventData();
                    // When no error event can be fetched, the reply from
                    // ConvertTimeoutToReplyError is returned instead.
                    if (null != ec)
                    {
                        LCReplyData cdErr =
                            new LCReplyData();
                        cdErr.CodeNumber = ec.CodeNumber;
                        // LookupErrorMessage is called with true for the plain description and
                        // with false for the localized one.
                        cdErr.CodeDescription =
                            mChipCube.LookupErrorMessage(ec,
                                                         true);
                        cdErr.CodeDescriptionLocalized =
                            mChipCube.LookupErrorMessage(ec,
                                                         false);
                        cdErr.Type = LCReplyData.ReplyType.ReplyError;
                        cd = cdErr;
                    }
                }
            }
            return cd;
        }
        #endregion
    }
    #endregion

    #region Internal Class Chip
    /// <summary>
    /// Chip object handels all chip relevant issues of the ChipCube.
    /// </summary>
    public class Chip
    {
        #region data members
        private LCDeviceBase mChipCube;
        private ChipTag mChipTag;
        /// <summary>
        /// Set by the OnError handler and reset to Unknown at the start of each Load, so Load only
        /// reacts to errors reported while its own LOAD command was running.
        /// </summary>
        private ChipCubeErrorEvent mLastErrorEvent = ChipCubeErrorEvent.Unknown;
        /// <summary>
        /// Cached position. Only ReadPosition changes it, plus Load, which sets Unknown after an
        /// error or a timeout. A successful Load leaves it to the next state event.
        /// </summary>
        private Positions mPosition = Positions.Unloaded;

        /// <summary>
        /// Serializes the LOAD command with the check of mLastErrorEvent, so concurrent Load calls
        /// cannot mix up each other's errors.
        /// </summary>
        private object mChipLoadLock = new object();
        #endregion

        #region constructor
        /// <summary>
        /// Constructor for Chip class.
        /// </summary>
        /// <param name="chipCube">LCDeviceBase of the Chipcube device.</param>
        public Chip(LCDeviceBase chipCube)
        {
            mChipCube = chipCube;
            // Events are only subscribed when the device is a ChipCubeDevice. Otherwise the
            // position is read only here and is changed afterwards only by failed loads.
            ChipCubeDevice chipCubeDevice = mChipCube as ChipCubeDevice;
            if (null != chipCubeDevice)
            {
                // Subscribe for the OnError Event.
                chipCubeDevice.OnError += new EventHandler<ChipCubeErrorEventArgs>(mChipCube_OnError);
                chipCubeDevice.CanAbortCommandExecution += new EventHandler<LCDeviceBase.CanAbortCommandExecutionEventArgs>(chipCubeDevice_CanAbortCommandExecution);
                chipCubeDevice.OnStateChange += new EventHandler<ChipCubeStateEventArgs>(chipCubeDevice_OnStateChange);
            }
            // Must stay before ReadPosition, which reads Tag.IsValid; swapping the two lines would
            // dereference a null tag.
            mChipTag = new ChipTag(chipCube);
            ReadPosition();
        }

        /// <summary>
        /// See documentation of LCDeviceBase.CanAbortCommandExecuteEvent()
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void chipCubeDevice_CanAbortCommandExecution(object sender, LCDeviceBase.CanAbortCommandExecutionEventArgs e)
        {
            // Aborts the running command only when the event's code number is a defined
            // ChipCubeErrorEvent value; all other codes let it continue.
            e.DoAbort =
                Enum.IsDefined(typeof(ChipCubeErrorEvent),
                               e.EventData.CodeNumber);
        }
        #endregion

        #region event handler
        /// <summary>
        /// Eventhandler for Chipcube state events. This is necessary for knowing in wich Position the Chip ist currently.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">ChipcubeState=Statechange Event.</param>
        void chipCubeDevice_OnStateChange(object sender, ChipCubeStateEventArgs e)
        {
            // A newly loaded chip only forces a reread when the cached position is Unloaded or
            // Unknown.
            if (e.State == ChipCubeStateEvent.NewChipWasLoaded)
            {
                if (Positions.Unloaded == mPosition ||
                   Positions.Unknown == mPosition)
                {
                    ReadPosition();
                }
            }
            else if (mPosition != Positions.Unloaded ||
                    Positions.Unknown == mPosition)
            {
                if (ChipCubeStateEvent.StandbyPosition == e.State ||
                    ChipCubeStateEvent.OperatePosition == e.State ||
                    ChipCubeStateEvent.UnloadPosition == e.State)
                {
                    ReadPosition();
                }
            }
        }

        /// <summary>
        /// Get the last error event for checking wich command fails.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event args contains ChipCubeErrorEvent.</param>
        void mChipCube_OnError(object sender, ChipCubeErrorEventArgs e)
        {
            // Load reads this value after its LOAD command returns.
            mLastErrorEvent = e.Error;
        }
        #endregion

        #region methods
        /// <summary>
        /// Verify in which position the Chip is currenty located.
        /// </summary>
        private void ReadPosition()
        {
            // Starts from the cached value so an unchanged result raises no event.
            Positions position = mPosition;
            LCReplyData cd;
            // When NotReadyContains(32768) reports true, the device is not queried. An Operate
            // chip is taken as Standby, and anything else as Unloaded.
            if (mChipCube.NotReadyContains(32768))
            {
                if (Positions.Operate == mPosition)
                {
                    position = Positions.Standby;
                }
                else
                {
                    position = Positions.Unloaded;
                }
            }
            else
            {
                cd =
                    mChipCube.SendCommandSynchronously("ACT:LOAD?");
                if (cd.IsAcceptedCommand)
                {
                    // The reply is parsed as an invariant-culture integer and cast, so "2" gives
                    // Operate. A non-numeric reply makes Convert.ToInt32 throw FormatException out
                    // of this method and out of the constructor.
                    position =
                        (Positions)Convert.ToInt32(cd.Reply,
                                                   CultureInfo.InvariantCulture);
                }
                else
                {
                    position = Positions.Unknown;
                }
            }
            // Standby or Operate without a readable tag ID counts as Unloaded. This check sends a
            // CTAG:ID? query.
            if (Positions.Operate == position ||
                Positions.Standby == position)
            {
                if (!Tag.IsValid)
                {
                    position = Positions.Unloaded;
                }
            }
            // The property change is only raised on a real change. That event makes ChipTag reread
            // its operational infos.
            if (position != mPosition)
            {
                mPosition = position;
                mChipCube.RaisePropertyChangedEvent("Chip.Position");
            }
        }

        #region Made public by this class
        /// <summary>
        /// Load Command set the chip to one of the possible positions. Unload, Standby or Operate.
        /// </summary>
        /// <param name="chipPosition">This is the new position into which the chip will be moved.</param>
        /// <returns>Feed back from the device.</returns>
        public LCReplyData Load(Positions chipPosition)
        {
            LCReplyData cd;
            string[] successReplyCode;
            bool shouldCatchNotReadyContainsBit = false;

            // Asking for the current position sends nothing and returns a locally built accepted
            // reply. The comparison goes through the Position property.
            if (chipPosition == Position)
            {
                cd = new LCReplyData();
                cd.Type = LCReplyData.ReplyType.ReplyAccepted;
                return cd;
            }

            mLastErrorEvent = ChipCubeErrorEvent.Unknown;

            switch (chipPosition)
            {
                case Positions.Unloaded:
                    successReplyCode = new string[] { "5455" };
                    break;

                // From Unloaded, Standby accepts 5456 or 5405 and enables the not-ready flag; from
                // any other position only 5456 counts.
                case Positions.Standby:

                    if (Positions.Unloaded == mPosition)
                    {
                        successReplyCode = 
                            new string[] { "5456", "5405" };
                        shouldCatchNotReadyContainsBit = true;
                    }
                    else
                    {
                        successReplyCode = new string[] { "5456" };
                    }
                    break;
                // From Unloaded, Operate accepts 5405 or 5457. Otherwise it accepts 0109, 0129 or
                // 5457. The not-ready flag stays off in both cases.
                case Positions.Operate:
                    if (Positions.Unloaded == mPosition)
                    {
                        successReplyCode =
                            new string[] { "5405", "5457" };
                    }
                    else
                    {
                        successReplyCode =
                            new string[] { "0109", 
                                           "0129", // Make the command succeed if maintenance position is blocked. E.G: Maintenance position has to be moved to standby first.
                                           "5457" };
                    }
                    shouldCatchNotReadyContainsBit = false;
                    break;

                // Unknown or undefined targets get an empty success list but still send a LOAD
                // command; Unknown sends "LOAD 3".
                default:
                    successReplyCode = new string[0];
                    break;
            }

            lock(mChipLoadLock)
            {
                // The enum value is sent as a number, so Standby becomes "LOAD 1". The timeout is
                // 40000.
                cd =
                    mChipCube.SendCommand(String.Format("LOAD {0}",
                                                        (int)chipPosition),
                                          40000,
                                          shouldCatchNotReadyContainsBit,
                                          successReplyCode,
                                          true);

                // If OnError reported a defined ChipCubeErrorEvent during the command, the
                // device's reply is replaced by an error reply carrying that code and its
                // descriptions, and the position becomes Unknown.
                if (ChipCubeErrorEvent.Unknown != mLastErrorEvent &&
                    Enum.IsDefined(typeof(ChipCubeErrorEvent),
                                mLastErrorEvent))
                {
                    mPosition = Positions.Unknown;
                    cd = new LCReplyData();
                    cd.CodeNumber = (int)mLastErrorEvent;
                    cd.CodeDescription =
                        ((ChipCubeDevice)mChipCube).LookupDescription(mLastErrorEvent);
                    cd.CodeDescriptionLocalized =
                        ((ChipCubeDevice)mChipCube).LookupDescriptionLocalized(mLastErrorEvent);
                    cd.Type = LCReplyData.ReplyType.ReplyError;
                }

                // A timeout becomes error 62, with descriptions looked up in the driver's reply
                // table. Setting Unknown makes the next position state event trigger a reread.
                if (LCReplyData.ReplyType.ReplyTimeout ==
                cd.Type)
                {
                    mPosition = Positions.Unknown;
                    LCReplyData cdErr =
                            new LCReplyData();
                    cdErr.CodeNumber = 62;
                    cdErr.CodeDescription =
                        mChipCube.DeviceDriver.LookupDescription(
                        IxteVexDevDrv.LookupTypes.Replies,
                        "62",
                        "0");
                    cdErr.CodeDescriptionLocalized =
                        mChipCube.DeviceDriver.LookupDescriptionLocalized(
                        IxteVexDevDrv.LookupTypes.Replies,
                        "62",
                        "0");
                    cdErr.Type = LCReplyData.ReplyType.ReplyError;
                    cd = cdErr;
                }
            }
            // On success mPosition is not updated here; it follows the next state event that calls
            // ReadPosition.
            return cd;
        }
        #endregion
        #endregion

        #region properties
        /// <summary>
        /// Returns the cached value without querying the device. Unknown is returned when there is
        /// no device.
        /// </summary>
        public Positions Position
        {
            get
            {
                if (null == mChipCube)
                {
                    return Positions.Unknown;
                }
                return mPosition;
            }
        }

        /// <summary>
        /// Queries ACT:CMNT? on every read and returns null when there is no device or the command
        /// is rejected.
        /// </summary>
        public string Comment
        {
            get
            {
                if (null == mChipCube)
                {
                    return null;
                }
                LCReplyData cd;
                cd =
                    mChipCube.SendCommandSynchronously("ACT:CMNT?");
                if (cd.IsAcceptedCommand)
                {
                    return cd.Reply;
                }
                return null;
            }
        }

        public ChipTag Tag
        {
            get
            {
                return mChipTag;
            }
        }

        /// <summary>
        /// Returns the actual time and position.
        /// </summary>
        public LoadTime ActualLoadTime
        {
            get
            {
                // The reply is split on commas into position and time, so "2,15" gives Operate and
                // 15. No device or a rejected command gives Unknown and -1. A reply without a
                // comma throws IndexOutOfRangeException.
                LoadTime lt =
                    new LoadTime();
                if (null != mChipCube)
                {
                    LCReplyData cd;
                    cd =
                        mChipCube.SendCommandSynchronously("ACT:LTME?");
                    if (cd.IsAcceptedCommand)
                    {
                        lt.Position =
                            (Positions)Convert.ToInt32(cd.Reply.Split(new char[] { ',' })[0], CultureInfo.InvariantCulture);
                        lt.Time =
                            Convert.ToInt32(cd.Reply.Split(new char[] { ',' })[1], CultureInfo.InvariantCulture);
                        return lt;
                    }
                }
                lt.Position = Positions.Unknown;
                lt.Time = -1;
                return lt;
            }
        }

        /// <summary>
        /// Returns the total operate time of the chip in min.
        /// </summary>
        public int TotalOperateTime
        {
            // Returns -1 when there is no device or the command is rejected, so callers cannot
            // mistake a failure for a real time.
            get
            {
                if (null == mChipCube)
                {
                    return -1;
                }
                LCReplyData cd;
                cd =
                    mChipCube.SendCommandSynchronously("ACT:TOPT?");
                if (cd.IsAcceptedCommand)
                {
                    return Convert.ToInt32(cd.Reply, CultureInfo.InvariantCulture);
                }
                else
                {
                    return -1;
                }
            }
        }
        #endregion

        #region inner types

        /// <summary>
        /// The numbers are sent in LOAD and parsed from the ACT:LOAD? and ACT:LTME? replies, so
        /// they must match the device's codes.
        /// </summary>
        public enum Positions
        {
            Unloaded = 0,
            Standby = 1,
            Operate = 2,
            Unknown = 3
        }

        /// <summary>
        /// Returned by value from ActualLoadTime; a Time of -1 marks a failed query.
        /// </summary>
        public struct LoadTime
        {
            public Positions Position;
            public int Time;
        };
        #endregion
    }
    #endregion

    #region Internal Class ChipTag
    /// <summary>
    /// Most of the Chips do have a chip tag. Chips that are only usable for a limited number of applications.
    /// The chip tag informs the user of the nescessary conditions, the chip operational information,
    /// such as child chip information, is stored.
    /// </summary>
    public class ChipTag
    {
        private LCDeviceBase mChipCube;
        /// <summary>
        /// Keyed by localized resource strings; SortedList keeps the keys in sorted order, not in
        /// reply order.
        /// </summary>
        private SortedList<string, string> mOperationalInfos;

        public ChipTag(LCDeviceBase chipCube)
        {
            mChipCube = chipCube;
            mOperationalInfos =
                new SortedList<string, string>();
            // Only a ChipCubeDevice raises the property changes that keep the infos current.
            // Otherwise they are read once, here.
            ChipCubeDevice ccd =
                mChipCube as ChipCubeDevice;
            if (null != ccd)
            {
                // Subscribe for the PropertyChanged Event.
                ccd.PropertyChanged += new PropertyChangedEventHandler(chipCubeDevice_PropertyChanged);
            }
            ReadOperationalInfos();
        }

        #region event handler
        /// <summary>
        /// Refresh the operational infos when the chip position has changed.
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="e">Event args contains the name of the changed property.</param>
        void chipCubeDevice_PropertyChanged(object sender,
                                            PropertyChangedEventArgs e)
        {
            // Rereads only when Chip reports a position change, then raises "ChipTag" so listeners
            // see the refreshed list.
            if (e.PropertyName.Equals("Chip.Position"))
            {
                ReadOperationalInfos();
                mChipCube.RaisePropertyChangedEvent("ChipTag");
            }
        }
        #endregion

        #region made public by this class

        private void chipCubeDevice_OnStateChange(object sender, ChipCubeStateEventArgs e)
        {
        }

        /// <summary>
        /// Queried on every read. The empty string stands for no device, a rejected command, or
        /// code 610.
        /// </summary>
        public string ID
        {
            get
            {
                if (null != mChipCube)
                {
                    LCReplyData cd = mChipCube.SendCommandSynchronously("CTAG:ID?");
                    if ((true == cd.IsAcceptedCommand) && (610 != cd.CodeNumber))
                    {
                        return cd.Reply;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Each read sends CTAG:ID? through ID, so callers that check it repeatedly query the
        /// device each time.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !String.IsNullOrEmpty(ID);
            }
        }

        /// <summary>
        /// Checks if the chip tag is not busy with a data transfer.
        /// </summary>
        /// <returns></returns>
        public bool IsChipTagReadyForRead()
        {
            // True when NotReadyContains(36864) reports false.
            return (false == mChipCube.NotReadyContains(36864)); // DATA_TRANSFER
        }

        /// <summary>
        /// Refresh the operational infos.
        /// </summary>
        public void ReadOperationalInfos()
        {
            // Cleared first, so an invalid tag or an unusable reply leaves an empty list rather
            // than stale values.
            mOperationalInfos.Clear();
            if (IsValid)
            {
                LCReplyData cd = mChipCube.SendCommandSynchronously("CTAG:OP?");
                if (cd.IsAcceptedCommand)
                {
                    string[] values = cd.Reply.Split(new char[] { ',' });
                    // Needs at least five comma-separated fields; extra fields are ignored, and
                    // fewer leave the list empty.
                    if (values.Length > 4)
                    {
                        mOperationalInfos.Add(Strings.ChipTagApplicationKey, values[0].ToString(CultureInfo.InvariantCulture));
                        mOperationalInfos.Add(Strings.ChipTagNumberOfTips, values[1].ToString(CultureInfo.InvariantCulture));
                        mOperationalInfos.Add(Strings.ChipTagNumberOfEnrichmentColumns, values[2].ToString(CultureInfo.InvariantCulture));
                        mOperationalInfos.Add(Strings.ChipTagNumberOfAnalyticalColumns, values[3].ToString(CultureInfo.InvariantCulture));
                        mOperationalInfos.Add(Strings.ChipTagMaximumPressure, values[4].ToString(CultureInfo.InvariantCulture));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, so callers see later refreshes. Without a device, each read
        /// returns a new empty list.
        /// </summary>
        public SortedList<string, string> OperationalInfos
        {
            get
            {
                if(null == mChipCube)
                {
                    return new SortedList<string, string>();
                }
                return mOperationalInfos;
            }
        }
        #endregion
    }
    #endregion

    #region Internal Class Chip.ClampDrive
    /// <summary>
    /// ClampDrive holds all nescessary properties/methods to hold a Chip in the right position.
    /// </summary>
    public class ClampDrive
    {
        private LCDeviceBase mChipCube;

        public ClampDrive(LCDeviceBase chipCube)
        {
            mChipCube = chipCube;
        }

        /// <summary>
        /// Reads DSET 4368 and takes the fourth comma-separated field (index 3). A rejected command
        /// or a reply that cannot be parsed falls back to MotorForceMin, so a failed read looks
        /// like 200.
        /// </summary>
        public int MotorForce
        {
            get
            {
                LCReplyData cd =
                    mChipCube.SendCommandSynchronously("SYSE:DSET? 4368");
                if (cd.IsAcceptedCommand)
                {
                    try
                    {
                        return Convert.ToInt32(cd.Reply.Split(new char[] { ',' })[3],
                                            CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }
                }
                return MotorForceMin;
            }
            set
            {
                // The value is formatted invariantly, so 500 sends "SYSE:DSET 4368,500".
                LCReplyData cd = mChipCube.SendCommand(String.Format(CultureInfo.InvariantCulture,
                                                                     "SYSE:DSET 4368,{0}",
                                                                     value.ToString(CultureInfo.InvariantCulture)));
                // A null reply counts as accepted. A rejected command throws with the localized
                // description, and no change is broadcast.
                if(false == (cd == null ? true : cd.IsAcceptedCommand))
                {
                    throw new Exception(cd.CodeDescriptionLocalized);
                }
                // Reached only after the command was accepted or returned null.
                mChipCube.BroadcastPropertyChangedEvent("ClampDrive.MotorForce");                
            }
        }

        /// <summary>
        /// Fixed lower bound, also returned by the getter when a read fails.
        /// </summary>
        public int MotorForceMin
        {
            get
            {
                return 200;
            }
        }

        /// <summary>
        /// Fixed upper bound of 2000.
        /// </summary>
        public int MotorForceMax
        {
            get
            {
                return 2000;
            }
        }
    }
    #endregion
}
