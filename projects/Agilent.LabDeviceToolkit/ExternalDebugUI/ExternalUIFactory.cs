using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Agilent.LabDeviceToolkit.ExternalDebugUI
{
    /// The UI engine needs the LDT Datahandlers, instruments in order to return
    /// scripting UI needed to build a fully-functional scripting UI
    /// 
    /// The Factory is performed in that way because We need to call CreateUI 
    /// thru the UIEngine Class. We are getting DataEngine, InstrMgr object 
    /// references and need to create them on the fly in order to provide a
    /// uniform solution to Scripting and GUI.

    class ExternalUIFactory
    {
        #region Private Members

        private IO.LabDeviceMgr mLabDevMgr;

        private Data.DataEngine mDataEngine;

        #endregion Private Members

        #region Constructors

        public ExternalUIFactory(IO.LabDeviceMgr mgr, Data.DataEngine de)
        {
            this.mLabDevMgr = mgr;
            this.mDataEngine = de;
        }

        #endregion

        #region method CreateUI

        // Need to send Private configuration for UI & HLL Functions
        public ExternalUIBase CreateUI(string libName, string objectName, string[] paramNames, string title, bool passwordProtecction, XmlDocument privateXML)
        {
            ExternalUIBase opUI = null;

            try
            {
                // Search order is data handler, then driver, then tests directory; the first
                // existing file wins, and if none exists the load below fails and null is
                // returned.
                string fileName = Globals.gApplicationPath + "\\" + Globals.gAppConf.DatahandlerDirectory + "\\" + libName;
                if (!File.Exists(fileName))
                {
                    fileName = Globals.gApplicationPath + "\\" + Globals.gAppConf.DriverDirectory + "\\" + libName;
                }
                if (!File.Exists(fileName))
                {
                    fileName = Globals.gApplicationPath + "\\" + Globals.gAppConf.TestsDirectory + "\\" + libName;
                }

                // Loading the dll using reflection.
                Assembly compiled = Assembly.LoadFrom(fileName);

                //Each assembly should contain a program... get its type
                Type formType = compiled.GetType(objectName, true, true);

                // Any failure in loading, type lookup (case-insensitive, throws if absent), the
                // cast or configuration is swallowed, and the caller only sees null.
                opUI = (ExternalUIBase)compiled.CreateInstance(formType.UnderlyingSystemType.ToString());
                opUI.SetUserConfig(privateXML);
                opUI.DataSourcesNeeded = new List<string>(paramNames);
                opUI.PasswordProtecction = passwordProtecction;
                opUI.Title = title;
            }
            catch (Exception)
            {
                return null;
            }

            // Every requested name is matched against devices and then data handlers; a data
            // handler with the same name is assigned last and replaces a device match.
            foreach (string name in paramNames)
            {
                // System Setup's Instrument or IO related info
                if (mLabDevMgr != null)
                {
                    foreach (IO.LabDevice dev in mLabDevMgr.LabDevices)
                    {
                        // A name may match an identifier, address, driver type or connect type, so
                        // a type name binds every device of that type and the last one wins.
                        if (dev.Instrument.Identifier == name ||
                            dev.Connect.Address == name ||
                            dev.LabDeviceDriverType == name ||
                            dev.LabDeviceConnectType == name)
                        {
                            if (opUI.DataSourcesNeeded.Contains(name))
                            {
                                opUI.SetDataSource(name, dev.Instrument);
                            }
                        }
                    }
                }

                // Data Information
                if (mDataEngine != null)
                {
                    if (mDataEngine[name] != null) //Returns a data handler that has the specified name
                    {
                        if (opUI.DataSourcesNeeded.Contains(name))
                        {
                            opUI.SetDataSource(name, mDataEngine[name]);
                        }
                    }
                }
            }

            return opUI;
        }
        #endregion method CreateUI
    }
}
