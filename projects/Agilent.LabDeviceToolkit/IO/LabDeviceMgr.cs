/*
 * Manages lab devices, each pairing an instrument driver with a connection object and found by the
 * instrument's Identifier. CreateLabDevice builds devices from plug-ins in one directory: the
 * driver implements IInstrument and the connection implements IConnect. AddLabDevice registers
 * externally created drivers and records their IDs, so DisposeAllLabDevices leaves their
 * connections open. Each added device takes the next value of an ever-growing counter as its ID.
 * Before a device is listed, SetNewInstrumentConnection hands its connection to the driver when
 * the driver implements IConnectable. The usual sequence is create, then ConnectLabDevice,
 * optionally ChangeLabDeviceConnection, then DisposeLabDevice or DisposeAllLabDevices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.Diagnostics;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Contains individual labDevicees.
    /// </summary>
    public class LabDeviceMgr : IEnumerable<IInstrument>
    {
        #region Private member data

        private PlugInService labDeviceConnectPlugins;      // Contains paths to dlls implementing IConnect
        private int labDeviceConsecutiveNumber;             // The next ID number to allocate for a new labDevice
        private PlugInService labDeviceDriverPlugins;       // Contains paths to dlls implementing IInstrument

        // KEEP track of Extern Device IDs in case we need to Dispose().
        private List<int> mExternDeviceIds;

        private List<LabDevice> labDeviceList;              // Each LabDevice contains IInstrument and IConnect pairs.

        #endregion

        #region Constructors

        public LabDeviceMgr(string strPluginsPath)
        {
            // Both plug-in services use the same directory, filtered by different interface types.
            DirectoryInfo pluginDir = new DirectoryInfo(strPluginsPath);
            labDeviceDriverPlugins = new PlugInService(pluginDir, typeof(IInstrument));
            labDeviceConnectPlugins = new PlugInService(pluginDir, typeof(IConnect));
            labDeviceList = new List<LabDevice>();

            // Holds the IDs of devices added through AddLabDevice. Entries are only ever added,
            // never removed, even by Clear in DisposeAllLabDevices.
            mExternDeviceIds = new List<int>();
        }
        #endregion

        #region Internal Members
        /// <summary>
        /// Exposes the live list itself, so code iterating or changing it works on the manager's
        /// own state.
        /// </summary>
        internal List<LabDevice> LabDevices
        {
            get
            {
                return labDeviceList;
            }
        }

        #endregion Internal Members

        #region Header for External labDevicees

        /// <summary>
        /// Temporary solution used in order to add externally instantiated
        /// Instrument objects to the LabDeviceToolKit object hierarchy.
        /// This method must be invoked prior to executing any script/uiexec tests.
        /// </summary>
        /// <param name="driver">Object that implements IInstrument and IConnectable and the name of the created object is configured in instrumentsUnderTest._INSTRUMENTS() []</param>
        /// <param name="instrumentsUnderTest">ID of the instruments provided by the host language in command line argument -dut for the resource manager application.</param>
        public void AddLabDevice(Object driver, INSTRUMENT[] instrumentsUnderTest)
        {
            // The driver must implement both interfaces because its own Connection supplies both
            // the address to match and the connection object.
            if (!(driver is IInstrument && driver is IConnectable))
            {
                throw new PlugInNotFoundException();
            }

            try
            {
                // Only the first INSTRUMENT whose CONNECTION_STRING equals the driver's address is
                // used. For example, with entries "A" and "B" and a driver address of "B", the
                // second entry is used. If nothing matches, the driver is not added and no ID is
                // consumed.
                foreach (INSTRUMENT Settings in instrumentsUnderTest)
                {
                    if (Settings.CONNECTION_STRING.Equals(((IConnectable)driver).Connection.Address))
                    {
                        LabDevice aLabDevice = new LabDevice();
                        aLabDevice.ID = labDeviceConsecutiveNumber++;
                        aLabDevice.IsDeviceUnderTest = true;
                        aLabDevice.Instrument = (IInstrument)driver;
                        // The driver's Identifier is overwritten with the configured name, so
                        // later lookups by friendly name use INSTRUMENT_NAME.
                        aLabDevice.Instrument.Identifier = Settings.INSTRUMENT_NAME;
                        aLabDevice.Connect = ((IConnectable)driver).Connection;
                        aLabDevice.Connect.Address = aLabDevice.Connect.Address;
                        aLabDevice.LabDeviceDriverType = Settings.INSTRUMENT_TYPE;
                        aLabDevice.LabDeviceConnectType = Settings.INSTRUMENT_PROTOCOL;

                        SetNewInstrumentConnection(aLabDevice.Instrument, aLabDevice.Connect);
                        labDeviceList.Add(aLabDevice);

                        mExternDeviceIds.Add(aLabDevice.ID);

                        // AddLabDevice neither checks for an existing friendly name nor raises
                        // LabDeviceAdded.
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged to the debug trace and then rethrown to the caller.
                DebugOperations.LogTrace(e.ToString());
                throw e;
            }
        }
        #endregion Header for External labDevicees

        #region public API
        /// <exception cref="ArgumentNullException">Thrown if the driver type or the connect type is null</exception>
        public IInstrument CreateLabDevice(string strFriendlyName,
            string strLabDeviceDriverType,
            string strLabDeviceConnectType,
            string strConnectString,
            bool bIsDeviceUnderTest)
        {
            // Both type names are checked up front so that a null throws ArgumentNullException
            // instead of reaching the plug-in lookup.
            if(strLabDeviceDriverType is null)
            {
                throw new ArgumentNullException(nameof(strLabDeviceDriverType));
            }

            if(strLabDeviceConnectType is null)
            {
                throw new ArgumentNullException(nameof(strLabDeviceConnectType));
            }

            // check if device with specific name already exists..
            IInstrument instr = null;
            // If a device with this friendly name exists, its instrument is returned as-is. The
            // type, address and DUT arguments are ignored and no event is raised.
            LabDevice labDevice = FindLabDeviceByName(strFriendlyName, false);
            if (labDevice != null)
            {
                instr = labDevice.Instrument;
            }
            else
            {
                try
                {
                    // If not create a new labDevice
                    Object driver = labDeviceDriverPlugins.CreateInstance(strLabDeviceDriverType);
                    // Both objects are created before the interface check, so a failure in either
                    // CreateInstance call is logged and rethrown.
                    Object connect = labDeviceConnectPlugins.CreateInstance(strLabDeviceConnectType);

                    // If either object lacks its interface, nothing is added and no ID is
                    // consumed, because the counter advances only inside this branch.
                    if ((driver is IInstrument) && (connect is IConnect))
                    {
                        labDevice = new LabDevice();
                        // IDs start at 0, the counter's default, and rise by one for each device
                        // added by either method; for example, the third device gets 2.
                        labDevice.ID = labDeviceConsecutiveNumber++;
                        labDevice.IsDeviceUnderTest = bIsDeviceUnderTest;
                        labDevice.Instrument = (IInstrument)driver;
                        labDevice.Instrument.Identifier = strFriendlyName;
                        labDevice.Connect = (IConnect)connect;
                        labDevice.Connect.Address = strConnectString;
                        labDevice.LabDeviceDriverType = strLabDeviceDriverType;
                        labDevice.LabDeviceConnectType = strLabDeviceConnectType;

                        SetNewInstrumentConnection(labDevice.Instrument, labDevice.Connect);
                        labDeviceList.Add(labDevice);
                    }
                    else
                    {
                        throw new PlugInNotFoundException();
                    }
                }
                catch (Exception e)
                {
                    DebugOperations.LogTrace(e.ToString());
                    throw e;
                }

                // Raised only for a newly created device, after it is already in the list.
                if (LabDeviceAdded != null)
                {
                    LabDeviceAdded(this, new ItemEventArgs(strFriendlyName, labDevice));
                }

                instr = labDevice.Instrument;
            }

            return instr;
        }

        public void ConnectLabDevice(string strFriendlyName)
        {
            // An unknown name throws InstrumentNotFoundException.
            LabDevice labDevice = FindLabDeviceByName(strFriendlyName, true);
            if (labDevice.Connect != null)
            {
                // The connection is opened before Initialize, so the driver initializes over an
                // open link; a null Connect goes straight to Initialize.
                labDevice.Connect.Connect();
            }
            labDevice.Instrument.Initialize();
        }

        public void ChangeLabDeviceConnection(string strFriendlyName, string strLabDeviceConnectType, string strConnectString)
        {
            LabDevice labDevice = FindLabDeviceByName(strFriendlyName, true);
            // The new connection object is created before the old one is touched. If its type is
            // not IConnect, the device keeps its old connection and PlugInNotFoundException is
            // thrown.
            Object connect = labDeviceConnectPlugins.CreateInstance(strLabDeviceConnectType);
            if (connect is IConnect)
            {
                // The order is: finalize the driver, disconnect the old link, swap in the new one,
                // rewire the driver, then reinitialize.
                labDevice.Instrument.Finalize();
                if (labDevice.Connect != null)
                {
                    labDevice.Connect.Disconnect();
                }
                labDevice.Connect = null;
                labDevice.Connect = (IConnect)connect;
                labDevice.Connect.Address = strConnectString;
                SetNewInstrumentConnection(labDevice.Instrument, labDevice.Connect);
                labDevice.Instrument.Initialize();
            }
            else
            {
                throw new PlugInNotFoundException();
            }
        }

        public void DisposeLabDevice(string strFriendlyName)
        {
            // Check if device exists.
            LabDevice labDevice = FindLabDeviceByName(strFriendlyName, true);
            // Finalize runs before Disconnect, as in ChangeLabDeviceConnection. If either call
            // throws, the device remains in the list.
            labDevice.Instrument.Finalize();
            if (labDevice.Connect != null)
            {
                labDevice.Connect.Disconnect();
            }
            labDeviceList.Remove(labDevice);
        }

        public bool ContainsLabDevice(string strFriendlyName)
        {
            return (FindLabDeviceByName(strFriendlyName, false) != null);
        }

        public void DisposeAllLabDevices()
        {
            // Devices from AddLabDevice keep their connections open, yet every entry, including
            // theirs, leaves the list through Clear.
            foreach (LabDevice labDevice in labDeviceList)
            {
                // DISABLE Disposing ALL the Factory Instruments e.g. always loaded instruments.
                // Only when labDevice wasn't a Port Instrument..
                if (!mExternDeviceIds.Contains(labDevice.ID))
                {
                    labDevice.Connect.Disconnect();
                    labDevice.Connect = null;
                }
            }
            labDeviceList.Clear();
        }

        public int LabDeviceCount()
        {
            return labDeviceList.Count;
        }

        public string GetFriendlyName(int nIndex)
        {
            // The index-based accessors use insertion order, which shifts after DisposeLabDevice.
            // An out-of-range index throws ArgumentOutOfRangeException from List.
            return labDeviceList[nIndex].Instrument.Identifier;
        }

        public string GetDriverType(int nIndex)
        {
            return labDeviceList[nIndex].LabDeviceDriverType;
        }

        public string GetDriverType(string strFriendlyName)
        {
            LabDevice labDevice = FindLabDeviceByName(strFriendlyName, true);
            return labDevice.LabDeviceDriverType;
        }

        public string GetConnectString(int nIndex)
        {
            return labDeviceList[nIndex].Connect.Address;
        }

        public string GetConnectString(string strFriendlyName)
        {
            LabDevice labDevice = FindLabDeviceByName(strFriendlyName, true);
            return labDevice.Connect.Address;
        }

        public string GetConnectType(int nIndex)
        {
            return labDeviceList[nIndex].LabDeviceConnectType;
        }

        public string GetConnectType(string strFriendlyName)
        {
            LabDevice labDevice = FindLabDeviceByName(strFriendlyName, true);
            return labDevice.LabDeviceConnectType;
        }

        public bool IsDeviceUnderTest(int nIndex)
        {
            return labDeviceList[nIndex].IsDeviceUnderTest;
        }

        public bool IsDeviceUnderTest(string strFriendlyName)
        {
            LabDevice labDevice = FindLabDeviceByName(strFriendlyName, true);
            return labDevice.IsDeviceUnderTest;
        }

        // Indexer needed for easy reference to contained intruments
        // HLL Reference: INST("Instr")[IInstrument].Method()
        public IInstrument this[int nIndex]
        {
            get
            {
                LabDevice labDevice = labDeviceList[nIndex];
                return labDevice.Instrument;
            }
        }

        /// <summary>
        /// Unlike a lookup that returns null, this indexer throws InstrumentNotFoundException for
        /// an unknown name.
        /// </summary>
        public IInstrument this[string strFriendlyName]
        {
            get
            {
                LabDevice labDevice = FindLabDeviceByName(strFriendlyName, true);
                return labDevice.Instrument;
            }
        }

        #endregion

        #region Helper
        // Find Device using the uniqueName
        private LabDevice FindLabDeviceByName(string strFriendlyName, bool bThrowExceptionIfNotFound)
        {
            // Searches linearly by Identifier with ordinal string equality; the first match in
            // list order wins.
            foreach (LabDevice labDevice in labDeviceList)
            {
                if (labDevice.Instrument.Identifier == strFriendlyName)
                {
                    return labDevice;
                }
            }
            if (bThrowExceptionIfNotFound)
            {
                // With the flag false, a miss returns null instead; ContainsLabDevice and
                // CreateLabDevice rely on that.
                throw new InstrumentNotFoundException();
            }
            return null;
        }

        private void SetNewInstrumentConnection(IInstrument Instrument, IConnect Connect)
        {
            // Drivers that do not implement IConnectable are left without a reference to their
            // connection.
            IConnectable c = Instrument as IConnectable;
            if (c != null)
            {
                c.Connection = Connect;
            }
        }

        #endregion

        #region IEnumerable<IInstrument> Members
        public IEnumerator<IInstrument> GetEnumerator()
        {
            // Yields each device's Instrument in list order.
            for (int i = 0; i < this.labDeviceList.Count; i++)
            {
                yield return this.labDeviceList[i].Instrument;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }


        /// <summary>
        /// Raised only by CreateLabDevice when a device is newly created, carrying the friendly
        /// name and the LabDevice.
        /// </summary>
        internal event EventHandler<ItemEventArgs> LabDeviceAdded;

        #endregion
    }
}
