using Agilent.LabDeviceToolkit.LC.Pumps2.Data;
using Agilent.LabDeviceToolkit.LC.Pumps2.Dialog.PrepareDialogs.Data;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    /// <summary>
    /// Represents the results of <see cref=PrepareDialog/>
    /// </summary>
    public class PrepareDialogOutput
    {
        /// <summary>
        /// True if dialog was closed by "Prepare" button.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// The selected maximum pressure.
        /// </summary>
        public double TestPressure { get; set; }

        /// <summary>
        /// Selected Channels to be prepared an the cannel specific flow settings.
        /// </summary>
        public ChannelStruct[] Channels { get; set; }

        /// <summary>
        /// True if prepare process _includes_ flushing, False otherwise.
        /// </summary>
        public bool Purge { get; set; }

        /// <summary>
        /// True if BlankNutLocation is available
        /// </summary>
        public bool IsBlankNutLocationSpecified => BlankNutLocation != null;

        /// <summary>
        /// Location of the Blank Nut. ( Only if plugin is connected to RFID of Flow certified Blank Nut )
        /// </summary>
        public BlankNutLocation BlankNutLocation { get; set; } = null;

    }
}
