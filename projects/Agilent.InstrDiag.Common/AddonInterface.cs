/*
 * Declares the contracts between the host and plug-in addons. IAddon registers an addon and
 * receives an IAddonEnvironment holding the storage path and the host version. IAddonScreen
 * describes a screen: its mode, the product level and product numbers it is valid for, a
 * prerequisite check, and Init and Release. IAddonInstrument creates IInstrumentAdapter objects
 * and loads, saves and creates lab devices. An adapter connects to an instrument and supplies
 * context menus, firmware update objects and diagnostic test plugins (ILDTPlugin). Only signatures
 * are declared here, with no behaviour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Interface for addon registration
    /// </summary>
    public interface IAddon
    {
        string AddonName { get; }
        void SetAddonEnvironment( IAddonEnvironment environment );
    }

    public interface IAddonScreen
    {
        event EventHandler<ScreenActionEventArgs> PerformScreenAction;
        event EventHandler<NavigationEventArgs> NavigationState;

        string AddonName { get; }

		bool AddonGeneral { get; }

		bool NeedsConnection { get; }
        /// <summary>
        /// AddonMode is a [Flags] enum, so a screen can report Online (0x01), Review (0x02) or both
        /// (0x03).
        /// </summary>
        AddonMode Mode { get; }
        string HelpName { get; } // help file name to be called for this screen
        string HelpID { get; } // help topic id to navigate to for this screen

        Image Icon { get; }
        int Priority { get; }
        string DataStoragePath { get; set; } // where the screen's generated data shall be stored
        ProductLevel ValidForLevel { get; }
        List<int> ValidForProductNumbers { get; }
        ILabSynchronize Synchronizer { get; }

        /// <summary>
        /// Returns a list of instrument addons, unlike IAppScreen.CheckPrerequisites, which returns
        /// only a bool.
        /// </summary>
        List<IAddonInstrument> CheckPrerequisites( List<IAddonInstrument> availableAddons );
        void Init( ILabSystem selectedSystem );
        void Release();
	}
	
	/// <summary>
	/// Extends IAppScreen rather than IAddonScreen, adding an Active flag and a text giving the
	/// reason the screen is grayed out.
	/// </summary>
	public interface IAppScreenRestricted : IAppScreen
	{
		bool Active { get; }
		string GrayOutReason { get; }
	}

	public interface IAddonScreenPermRestricted : IAddonScreen
	{
		/// <summary>
		/// The callback returns a bool and is evaluated whenever the caller invokes it, not when
		/// the property is read.
		/// </summary>
		Func<bool> PermissionCallback { get; }
	}

	public interface IAppScreenBottomControlsProvider
	{
		List<Control> BottomControls { get; }
	}

    public interface IAddonEnvironment
    {
        string StoragePath { get; }
        string LabAdvisorVersionHumanReadable { get; }
        Version LabAdvisorVersion { get; }
    }

    public interface IAddonInstrument
    {
        string AddonName { get; }
        /// <summary>
        /// AddonFeatures is a [Flags] enum, so features combine; for example, Diagnostic |
        /// FastConnect is 1 + 4 = 5.
        /// </summary>
        AddonFeatures Features { get; }
        string DataStoragePath { get; set; }
        string HelpName { get; }
        List<string> InstrumentAddressTemplates { get; }
        ILabSynchronize Synchronizer { get; }

        IInstrumentAdapter CreateInstrumentAdapter();
        /// <summary>
        /// Reads a device from an open FileStream, while SaveLabDevice goes the other way and
        /// returns a Stream for the given device.
        /// </summary>
        ILabDevice LoadLabDevice(FileStream deviceFileStream);
        Stream SaveLabDevice(ILabDevice device);
        ILabDevice CreateLabDevice(string deviceType, string deviceSerial);

        void ActivateFullTrace();
        bool MatchesAddon( string instrumentType );
    }

    public interface IInstrumentAdapter
    {
        event EventHandler<MessageEventArgs> ShowStatusMessage;

        Image InstrumentIcon { get; }
        Image InstrumentImage { get; }
        object InstrumentDriver { get; }

        void SetInstrument(ILabInstrument instrument);

        /// <summary>
        /// Connecting and disconnecting each come in two variants, one plain and one with a Sync
        /// suffix.
        /// </summary>
        void Connect();
        void ConnectSync();
        void Disconnect();
        void DisconnectSync();

        ContextMenuStrip GetContextMenu(string deviceType, string deviceSerial);

        IFwUpdate CreateFwUpdateControl();

        /// <summary>
        /// Takes the system, instrument and device plus a ProcedureTypes value; LDTRunTest takes
        /// the same three objects together with one ILDTPlugin.
        /// </summary>
        List<ILDTPlugin> GetLDTPlugins(ILabSystem system, ILabInstrument instrument, ILabDevice device, ProcedureTypes pluginTypes);
        bool LDTRunTest(ILabSystem system, ILabInstrument instrument, ILabDevice device, ILDTPlugin plugin);
        DateTime GetCurrentLogTime(string deviceType, string deviceSerial);
    }

    public interface ILDTPlugin
    {
        string Id { get; }
        string Name { get; }
        string GrayOutReason { get; }
        string Description { get; }
        string ApproximateTime { get; }
        ProcedureUI PluginUI { get; }
        string AssemblyName { get; }
        string ClassName { get; }
        string HelpFilePath { get; }
        string HelpId { get; }
        ProcedureTraceLevel TraceLevel { get; }
        /// <summary>
        /// These three sections are typed as object, so callers must cast them to the concrete type
        /// they expect.
        /// </summary>
        object PrivateDataSection { get; }
        object TestSpecificSection { get; }
        object Testset { get; }
    }

}
