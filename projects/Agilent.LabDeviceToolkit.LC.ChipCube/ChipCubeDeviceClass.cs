using System;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.LC.ChipCube
{
    /// <summary>
    /// The Chip Cube module as a device: its chip, clamp drive, indoor light and rotor, and its
    /// error and state events (the codes of <see cref="ChipCubeErrorEvent"/> and
    /// <see cref="ChipCubeStateEvent"/>) as typed events.
    /// </summary>
    public class ChipCubeDevice : LCDeviceBase
    {
        private Chip mChip;
        private ClampDrive mClampDrive;
        private IndoorLight mIndoorLight;
        private Rotor mRotor;

        public event EventHandler<ChipCubeErrorEventArgs> OnError;
        public event EventHandler<ChipCubeStateEventArgs> OnStateChange;

        public ChipCubeDevice(LCBase.InstrumentControl instrument, LC1100Module module)
            : this(instrument.DeviceDriver, module)
        {
        }

        public ChipCubeDevice(IxteVexDevDrv deviceDriver, LC1100Module module)
            : base(deviceDriver, module)
        {
            OnEvent += ChipCubeDevice_OnEvent;
        }

        /// <summary>The chip; its position is read when it is first asked for.</summary>
        public Chip Chip
        {
            get { return mChip ?? (mChip = new Chip(this)); }
        }

        public ClampDrive ClampDrive
        {
            get { return mClampDrive ?? (mClampDrive = new ClampDrive(this)); }
        }

        internal IndoorLight IndoorLight
        {
            get { return mIndoorLight ?? (mIndoorLight = new IndoorLight(this)); }
        }

        public Rotor Rotor
        {
            get { return mRotor ?? (mRotor = new Rotor(this)); }
        }

        /// <summary>A device on the same driver and module, with its own subscriptions.</summary>
        public new ChipCubeDevice Clone()
        {
            return new ChipCubeDevice(DeviceDriver, Module);
        }

        public string LookupDescription(ChipCubeErrorEvent error)
        {
            return DeviceDriver.LookupDescription(IxteVexDevDrv.LookupTypes.Events, ((int)error).ToString(System.Globalization.CultureInfo.InvariantCulture), "0");
        }

        public string LookupDescriptionLocalized(ChipCubeErrorEvent error)
        {
            return DeviceDriver.LookupDescriptionLocalized(IxteVexDevDrv.LookupTypes.Events, ((int)error).ToString(System.Globalization.CultureInfo.InvariantCulture), "0");
        }

        private void ChipCubeDevice_OnEvent(object sender, ComponentDataEventArgs e)
        {
            LCEventData eventData = e.Data as LCEventData;
            if (eventData == null || Module == null || eventData.ModuleUniqueIdentifier != Module.ModuleUniqueIdentifier)
                return;
            if (Enum.IsDefined(typeof(ChipCubeErrorEvent), eventData.CodeNumber))
                OnError?.Invoke(this, new ChipCubeErrorEventArgs((ChipCubeErrorEvent)eventData.CodeNumber));
            else if (Enum.IsDefined(typeof(ChipCubeStateEvent), eventData.CodeNumber))
                OnStateChange?.Invoke(this, new ChipCubeStateEventArgs((ChipCubeStateEvent)eventData.CodeNumber));
        }
    }
}
