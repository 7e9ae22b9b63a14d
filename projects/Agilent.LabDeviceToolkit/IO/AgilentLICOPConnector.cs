using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.IO;
using System;
using System.Collections;
// for old LICOP .NET wrapper
using Licop;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Plug-in wrapping a LICOP instrument; it is connected only while mInstrument is set,
	/// connected and reports at least one module.
	/// </summary>
	[PlugInName("LICOP")]
	public class AgilentLICOPConnector : IxteVexConnectBase, IConnect
	{
		private LicopInstrument mInstrument = null;

		/// <summary>
		/// Constructor called after LDT instrument driver constructor (derived class)
		/// Ensure that device is connected after construction!
		///"Connector" is suffix for class names of connect plugins, "Drv" for instrument driver plugins
		/// </summary>
		public AgilentLICOPConnector()
		{
			//set Instrument to NULL
			mInstrument = null;
		}


		/// <summary>
		/// Disconnect device (internal and called by LDT base)
		/// </summary>
		/// <remarks>Caller's responsibility to store settings!</remarks>
		public override void Disconnect()
		{
			// Channels are disposed before the instrument is disconnected, so none still refers to
			// a dropped connection.
			TraceData("IConnect.Disconnect() called");

			// Errors are only traced, so base.Disconnect() below always runs even if the
			// instrument fails to close.
			try
			{
				//Set connect state
				InternSetState(ConnectionState.Disconnecting);
				DisposeAllChannels();

				//...close port and free resources
				if (mInstrument != null)
				{
					if (mInstrument.Connected)
					{
						mInstrument.Disconnect();
					}
					// Cleared even when already disconnected, so IsConnected() reports false from
					// now on.
					mInstrument = null;
				}

				//Set connect state
				InternSetState(ConnectionState.ClosedDown);
			}
			catch (Exception exc)
			{
				IxteVexDevDrv.mTracer.WriteError(exc.ToString());
			}
			//base terminates...
			base.Disconnect();
		}

		/// <summary>
		/// Retrieve all available module informations (MID)
		/// Derived from LDT interface IConnectLICOP
		/// </summary>
		public override Hashtable GetModuleInfos()
		{
			// Keys are a field name plus the module index, e.g. "Type0", "Serial0", "CUNames0" for
			// module 0; Hashtable.Add throws on a duplicate key.
			TraceData("IConnectLICOP.GetModuleInfos() called");

			//put all module infos in HasTable --> can be retrieved from Instrument_derived.cs 
			Hashtable hsImlInfos = new Hashtable();

			// With no instrument the table comes back empty rather than null.
			if (mInstrument != null)
			{

				for (int nModuleNum = 0; nModuleNum < mInstrument.NumModules; nModuleNum++)
				{
					//...get module instance
					LicopModule licopModule = mInstrument.GetModule(nModuleNum);
					// A module that cannot be fetched leaves a gap in the indices, so readers must
					// not assume keys are consecutive.
					if (licopModule != null)
					{
						hsImlInfos.Add("Number" + nModuleNum.ToString(), nModuleNum);
						//Module type: e.g. KT7000M_MAIN_SYSTEM_MODULE
						hsImlInfos.Add("Type" + nModuleNum.ToString(), licopModule.Name);
						//Module Serial
						hsImlInfos.Add("Serial" + nModuleNum.ToString(), licopModule.Serial);
						//CAN slave?
						hsImlInfos.Add("CANSlave" + nModuleNum.ToString(), licopModule.Slave);
						//CU list?
						string strCUNames = "";
						//for CAN Slaves no LDT CUs (only for CS-IO pins) - otherwise call causes a negative number !
						if (licopModule.Slave)
						{
							// CAN slaves report the single name CS_IO instead of their channel
							// list, because reading the channel count for them gives a negative
							// number.
							strCUNames = "CS_IO";
						}
						else
						{
							//...for all these channels...
							for (int nCUNum = 0; nCUNum < licopModule.NumChannels; nCUNum++)
							{
								// Builds a comma-separated list, e.g. "A,B,C"; empty when the
								// module has no channels.
								if (strCUNames.Length > 0)
									strCUNames += ",";
								strCUNames += licopModule.GetChannelName(nCUNum);
							}
						}
						hsImlInfos.Add("CUNames" + nModuleNum.ToString(), strCUNames);
					}
				} //for nModuleNum
			}
			return hsImlInfos;
		}

		#region specialized methods

		/// <summary>
		/// Handles module attach and detach: channels are updated first, then one event is posted
		/// to listeners.
		/// </summary>
		private void mInstrument_OnConfigChange(ConfigChangeReason Reason, string ModuleID)
		{
			TraceData("ConfigurationChangedEvent received");

			// Create LDT event data
			LCProtocolData protocolData = new LCProtocolData();

			// Any other reason still posts an event, with the event data left at its defaults.
			switch (Reason)
			{
				case ConfigChangeReason.ModuleDetached:
					// Remove obsolete channels
					RemoveAllChannels(ModuleID);
					protocolData.EventType = LCProtocolData.ProtocolEventType.ConfigChangeRemovedModule;
					protocolData.Param = ModuleID;
					break;
				case ConfigChangeReason.ModuleAttached:
					// Add new channels
					AddBasicChannels(ModuleID);
					protocolData.EventType = LCProtocolData.ProtocolEventType.ConfigChangeNewModule;
					protocolData.Param = ModuleID;
					break;
			}

			// Send event to interested customers
			PostData(this, new ConnectEventArgs(protocolData));
		}



		#endregion


		#region override methods from base class

		/// <summary>
		/// Inherited, returns the connection state
		/// </summary>
		/// <returns>true, if connected</returns>
		protected override bool IsConnected()
		{
			// An instrument that is connected but lists no modules counts as not connected.
			return ((mInstrument != null) && mInstrument.Connected && (mInstrument.NumModules > 0));
		}
		
		/// <summary>
		/// Inherited, returns the COMLicopChannel class instance
		/// </summary>
		protected override ILicopChannel GetLicopChannel(string strModuleID, string strChannelName, bool bUseEvents)
		{
			// Check if correct instrument exists
			if (mInstrument != null)
			{
				// Find module in LICOP configuration
				LicopModule licopModule = mInstrument.FindModule(strModuleID);
				// Returns null when there is no instrument or the module ID is unknown; callers
				// must check.
				if (licopModule != null)
				{
					// Ask for index of module within LICOP configuration
					int nModuleIndex = 0;
					// The index is found by a separate scan; if no ID matches, the index stays 0.
					for (int n = 0; n < mInstrument.NumModules; n++)
					{
						if (mInstrument.GetModuleID(n) == strModuleID)
						{
							nModuleIndex = n;
							break;
						}
					}

					// Create a channel specifing the instrument and a channel within the instrument
					return new COMLicopChannel(licopModule, strChannelName, bUseEvents, nModuleIndex);
				}
			}

			return null;
		}

		#endregion

	}


}
