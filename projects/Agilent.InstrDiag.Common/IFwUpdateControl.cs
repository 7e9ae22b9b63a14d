/*
 * Contracts for firmware update. IFwUpdate is event-driven: it declares events for progress,
 * status, connection and readiness alongside Connect, Disconnect and FirmwareUpdate, which work
 * from InstrumentAddress and FirmwarePath. IFwUpdateControl exposes similar information as
 * properties and reports changes through INotifyPropertyChanged. A provider hands out such a
 * control, and file-location providers list FirmwareFileLocation entries and apply a chosen entry
 * to a control. The Ex variant splits locations into file-system and market sources, and each of
 * those lookups returns an error message through an out parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Agilent.InstrDiag.Common
{
    public interface IFwUpdate
    {
        /// <summary>
        /// Carries an int through IntEventArgs; IFwUpdateControl exposes the same kind of value as
        /// its int Progress property.
        /// </summary>
        event EventHandler<IntEventArgs> Progress;
        event EventHandler<MessageEventArgs> StatusMessage;
        event EventHandler Connecting;
        event EventHandler Connected;
        event EventHandler ConnectFailed;
        event EventHandler Disconnecting;
        event EventHandler Disconnected;
        event EventHandler<IntEventArgs> PreferredHeightChanged;
        event EventHandler ReadyForUpdate;
        event EventHandler NotReadyForUpdate;

        void Connect();
        void Disconnect();
        void FirmwareUpdate();

        string InstrumentAddress { get; set; }
        string FirmwarePath { get; set; }
    }

    public interface IFwUpdateControl : INotifyPropertyChanged
    {
        InstrumentConnectionState ConnectionState { get; }
        FwUpdateState State { get; }
        int Progress { get; }
        string StatusMessage { get; }
        string FirmwarePath { get; set; }
        string HelpName { get; }  // help file name to be called for this screen
        string HelpID { get; }    // help topic id to navigate to for this screen

        Size ProposedSize { get; }
        Color BackColor { get; set; }

        void Connect();
        void Disconnect();
        /// <summary>
        /// Returns a bool, unlike IFwUpdate.FirmwareUpdate, which returns nothing.
        /// </summary>
        bool DoFirmwareUpdate();
    }

    public interface IFWUpdateControlProvider
    {
        IFwUpdateControl GetFwUpdateControl();
    }

    public interface IFWUpdateFileLocationProvider
    {
        event EventHandler FirmwareFileLocationsChanged;
        event EventHandler DefaultFirmwareFileLocationChanged;

        List<FirmwareFileLocation> FirmwareFileLocations { get; }
        FirmwareFileLocation DefaultFirmwareFileLocation { get; }

        /// <summary>
        /// Receives the control to apply the location to, whereas PrepareFirmwareFileLocation
        /// receives only the location itself.
        /// </summary>
        bool ApplyFirmwareFileLocation( IFwUpdateControl fwUpdateControl, FirmwareFileLocation firmwareFileLocation );
        bool PrepareFirmwareFileLocation( FirmwareFileLocation firmwareFileLocation );
    }

    public interface IFWUpdateFileLocationProviderEx
    {
        event EventHandler FirmwareFileSystemLocationsChanged;
        event EventHandler FirmwareMarketLocationsChanged;
        event EventHandler DefaultFirmwareFileLocationChanged;
        event EventHandler<ErrorEventArgs> ReadFromMarketError;

        FirmwareFileLocation.KindType KindOfProvidedFileLocations { get; }
        FirmwareFileLocation DefaultFirmwareFileLocation { get; }

        /// <summary>
        /// Both lookups return a list and hand back an error text through the out parameter, so
        /// callers should check both.
        /// </summary>
        List<FirmwareFileLocation> GetFirmwareFileSystemLocations( out string errorMessage );
        List<FirmwareFileLocation> GetFirmwareMarketLocations( out string errorMessage );
        bool ApplyFirmwareFileLocation( IFwUpdateControl fwUpdateControl, FirmwareFileLocation firmwareFileLocation );
        bool PrepareFirmwareFileLocation( FirmwareFileLocation firmwareFileLocation );
    }

    public interface IFwUpdateEx
    {
        event EventHandler MakeMeVisible;
        event EventHandler HideMe;
    }
}
