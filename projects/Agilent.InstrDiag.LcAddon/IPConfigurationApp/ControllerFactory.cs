using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.LcAddon.IPConfigurationApp.Controller;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.LC.InstrumentControl;
using Agilent.Licop;
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Agilent.InstrDiag.LcAddon.IPConfigurationApp
{
    /// <summary>
    /// Picks the controller for a module: the LC driver, a telnet session to a LAN card, or a
    /// DummyController that carries the reason why editing is not possible.
    /// </summary>
    class ControllerFactory
    {
        /// <summary>
        /// Values of LC1100Module.ModuleMode. Any mode at or above HostedDrfMode is treated as a
        /// hosted module without its own LAN.
        /// </summary>
        private const int IntegratedDrfMode = 1;
        private const int HostedDrfMode = 2;

        #region Public members

        /// <summary>
        /// Returns the possible controller for the given connection to read or write the network settings of the module.
        /// Returns a dummy controller which is not valid with a reason, if there is a connection, but not possible to read or write.
        /// </summary>
        /// <param name="instrument"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public static INetworkSettingsController GetController( ILabInstrument instrument, ILabDevice device)
        {
            // Every path assigns this, so callers never receive null. Failures come back as an
            // invalid DummyController.
            INetworkSettingsController controller = null;
            var lcdriver = GetLCDriver(instrument);
            if (lcdriver == null)
            {
                controller = new DummyController(IPConfigStrings.FactoryNoDriver);
                return controller;
            }
            ConnectionMetaInfo connectionInfo = new ConnectionMetaInfo();
            // The check fills connectionInfo with the message, the platform, the init mode and the
            // extra connection type used below.
            if (!CheckIPConfigurationPossible(lcdriver, device, connectionInfo))
            {
                controller = new DummyController(connectionInfo.InfoMessage);
            }
            else
            {
                if (connectionInfo.ExtraConnectionRequired == ExtraConnectionType.None)
                {
                    controller = new LCDriverController(lcdriver, device);
                }

                else if( connectionInfo.ExtraConnectionRequired == ExtraConnectionType.DirectLAN)
                {
                    // A LAN card that can only be configured over a direct cable gets a read-only
                    // view of the values read through the LM lan info command, plus the
                    // explanation text.
                    var networkDetails = new NetworkAddressDetails { IP = connectionInfo.LanInfo.IP, SM = connectionInfo.LanInfo.SM, GW = connectionInfo.LanInfo.GW };
                    var readonlyInfo = new NetworkInfo(readOnly: true, networkDetails: networkDetails );
                    readonlyInfo.Info = connectionInfo.InfoMessage;
                    controller = new DummyController(readonlyInfo);
                }
                else
                {
                    // The telnet target is the address of the driver connection itself. This path
                    // is chosen only when the module is a cluster access point.
                    controller = CreateTelnetConnection(device, lcdriver.Connection.Address);
                }
                // Platform and init mode are copied only onto usable controllers. An init mode the
                // controller already knows is kept.
                if (controller.IsValid)
                {
                    controller.DipPlatform = connectionInfo.DipPlatform;
                    // Only an undefined init mode is replaced, so one set while the controller was
                    // being created is not overwritten.
                    if( controller.DipInitMode == DipModes.Undefined)
                    {
                        controller.DipInitMode = connectionInfo.InitMode;
                    }
                }
            }
            return controller;
        }


        /// <summary>
        /// Returns true, if the connection to the lcdriver allows to configure the LAN, Otherwise false
        /// Fills the ConnectionMetaInfo class with the info whether the connection would allow to establish a new
        /// connection via extra LAN cable to a LAN Card
        /// </summary>
        /// <param name="lcdriver"></param>
        /// <param name="device"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool CheckIPConfigurationPossible(IxteVexDevDrv lcdriver, ILabDevice device, ConnectionMetaInfo info)
        {
            // A null module means the device's identifier (see GetLC1100Module) matches no module
            // in the driver.
            LC1100Module module = GetLC1100Module(lcdriver, device);

            //check if module is part of DRFs
            if (module == null)
            {
                info.InfoMessage = IPConfigStrings.FactoryModuleNotInDriver;
                return false;
            }
            // check if module is Can Slave, in this case we don't return a valid controller
            if (module.IsCANSlave)
            {
                info.InfoMessage = IPConfigStrings.FactoryCANSlavesNoLAN;
                return false;
            }

            // check if module is in hosted DRF
            if (module.IsMainSystemActive)
            {
                // in this case, we want to try to find the integrated DRF path
                if (module.ModuleMode == HostedDrfMode)
                {
                    //find the Integrated DRF of the same type in the LC driver
                    var integratedDrf = lcdriver.Modules.Find(m => m.ModuleMode == IntegratedDrfMode && m.ModuleTypeIntegral.Equals(module.ModuleTypeIntegral));
                    // "??" is shown when no integrated DRF of the same type exists in the driver.
                    var moduleId = integratedDrf != null ? integratedDrf.ModuleUniqueIdentifier : "??";
                    info.InfoMessage = string.Format(IPConfigStrings.FactoryIntegratedModuleNoLAN, moduleId) ;
                    return false;
                }
                // other hosted modules (not DRFs) do not have a LAN
                if( module.ModuleMode >= HostedDrfMode)
                {
                    info.InfoMessage = IPConfigStrings.FactoryHostedModuleNoLAN;
                    return false;
                }
            }


            // get info if the LC driver has the LAN feature, eg the LC has the Integrated cluster router,
            // and a Integrated, Standalone or Cluster DRF
            var reply = lcdriver.Send(module, "LAN:IP?");
            // An accepted LAN:IP? means the driver itself can read and write the settings.
            if (reply.IsAcceptedCommand)
            {
                // supports IP settings via LC driver, continue and go to Configuration stage
                // For Fusion platform, we need to set a DIP switch to allow LC driver settings
                // read TRGT rourt string to decide if we need to display that info later
                var replyTrgt = lcdriver.Send(module, "TRGT?");
                if( replyTrgt.IsAcceptedCommand)
                {
                    // An unknown TRGT reply, or a rejected TRGT? command, leaves DipPlatform at
                    // Unkown.
                    if (replyTrgt.Reply.Equals("FUSION"))
                    {
                        info.DipPlatform = DipMode.DipPlatforms.Fusion;
                    }
                    else if (replyTrgt.Reply.Equals("NUCLEUS"))
                    {
                        info.DipPlatform = DipMode.DipPlatforms.Nucleus;
                    }
                }
                info.ExtraConnectionRequired = ExtraConnectionType.None;
            }
            else if (module.ModuleOptions.Contains("MIO"))
            {
                // it is not possible to configure the IP settings via the correct LC driver, so the LAN would need to be separately digged out.
                // We check if the Intialization Mode is Metioprt and if the type of the LAN port has a LC card attached.
                // For this we send the LM lan info command
                var lcLanInfo = new LCLanInfo(lcdriver, module, doDNSLookup: false );
                // retryLM is false, so a failed LM query is not retried here and ends with the
                // "cannot identify LAN" message.
                if (lcLanInfo.QueryLCLanInfo())
                {
                    info.LanInfo = lcLanInfo;
                    info.InitMode = DipMode.GetDipMode(lcLanInfo.InitMode);
                    if (lcLanInfo.LanType == LCLanInfo.LCLanType.TalkToLabAB || lcLanInfo.LanType == LCLanInfo.LCLanType.TalkToLabC)
                    {
                        info.DipPlatform = DipMode.DipPlatforms.LanCards;
                        // A cluster access point is reached by telnet on its driver address. Any
                        // other module with a LAN card only gets the read-only direct-LAN view.
                        if (module.IsClusterAccessPoint)
                        {
                            info.ExtraConnectionRequired = ExtraConnectionType.Telnet;
                        }
                        else
                        {
                            info.ExtraConnectionRequired = ExtraConnectionType.DirectLAN;
                            var msg = new StringBuilder();
                            // The message lines join as: card identity, config only when directly
                            // connected, try a direct connection, then review the manual.
                            msg.AppendLine(string.Format(IPConfigStrings.FactoryModuleHasLANCard, module.ModuleUniqueIdentifier, lcLanInfo.HWType));
                            msg.Append(IPConfigStrings.FactoryLANCardConfigOnlyDirectlyConnected);
                            msg.AppendLine(IPConfigStrings.FactroyLANCardTryDirectConnection);
                            msg.Append(IPConfigStrings.FactoryReviewUserManual);
                            info.InfoMessage = msg.ToString();
                        }
                    }
                    else if (lcLanInfo.LanType == LCLanInfo.LCLanType.JetDirect)
                    {
                        info.InfoMessage = IPConfigStrings.FactoryJetDirectNotSupported;
                    }
                    else
                    {
                        info.InfoMessage = IPConfigStrings.FactoryLanCardNotSupported;
                    }
                }
                else
                {
                    info.InfoMessage = IPConfigStrings.FactoryCannotIdentifyLan;
                }
            }
            else
            {
                info.InfoMessage = IPConfigStrings.FactoryNoLanToConfigure;
            }

            // Success depends only on whether an extra connection type was set. Every failing
            // branch leaves it at Unknown and sets only the message.
            return info.ExtraConnectionRequired != ExtraConnectionType.Unknown;
        }


        /// <summary>
        /// Connects, then classifies the server by its greeting text. Any connect failure yields a
        /// DummyController that holds the address, and the error is logged.
        /// </summary>
        private static INetworkSettingsController CreateTelnetConnection(ILabDevice device, string address)
        {
            INetworkSettingsController controller = null;
            var telnetClient = new TelnetClient(LinkType.TCP);
            // Timeouts here are in milliseconds, as is the 5000 passed to Connect.
            telnetClient.ReceiveTimeout = 5000;
            telnetClient.SendTimeout = 5000;

            // Cleanup address string
            address = GetCleanAddress(address);

            try
            {
                telnetClient.Connect(address, 5000);
            }
            catch( TimeoutException tx )
            {
                controller = new DummyController(string.Format(IPConfigStrings.FactoryTelnetTimedOut, address));
                FileLogger.Write(LogCategory.Unspecified, LogLevel.Error, "Timeout exception:\r\n" + tx.ToString());
            }
            catch (SocketException sx)
            {
                controller = new DummyController(string.Format(IPConfigStrings.FactoryTelnetSocketException, address, sx.SocketErrorCode.ToString()));
                FileLogger.Write(LogCategory.Unspecified, LogLevel.Error, "Socket exception:\r\n" + sx.ToString());
            }
            catch (Exception ex)
            {
                controller = new DummyController(string.Format(IPConfigStrings.FactoryTelnetConnectException, address));
                FileLogger.Write(LogCategory.Unspecified, LogLevel.Error, "Exception during connect:\r\n" + ex.ToString());
            }
            // A null controller means the connect succeeded.
            if (controller == null)
            {
                try
                {
                    var s = telnetClient.Receive();
                    if (String.IsNullOrEmpty(s))
                    {
                        // If the greeting is not there yet, waits 800 ms once and reads again. If
                        // that read is empty too, the greeting falls through to the unknown-type
                        // message.
                        Thread.Sleep(800);
                        s = telnetClient.Receive();
                    }
                    // This greeting means LAN secure mode is on. The message explains the DIP
                    // change needed and how to restore it afterwards.
                    if (s.ToUpper().Contains("DUMMY TELNET SERVER"))
                    {
                        var msg = new StringBuilder( string.Format(IPConfigStrings.FactoryTelnetLanSecureModeOn, device.Type, device.Serial, device.Name));
                        msg.Append("\r\n\r\n").Append(IPConfigStrings.FactoryTelnetLanSecureModeDipChange);
                        msg.Append("\r\n\r\n").Append(IPConfigStrings.FactoryTelnetLanSecureModeDipRestore);
                        controller = new DummyController(msg.ToString());
                    }
                    // This is what the JDA server responds on connection
                    else if (s.ToUpper().Contains("AGILENT TECHNOLOGIES"))
                    {
                        // The open telnetClient is handed to TelnetController. On every other path
                        // it is left as is.
                        controller = new Controller.TelnetController(telnetClient, device);
                    }
                    else
                    {
                        controller = new DummyController(string.Format(IPConfigStrings.FactoryTelnetLanCardTypeUnknown, address));
                    }
                }
                catch (Exception ex)
                {
                    controller = new DummyController(string.Format(IPConfigStrings.FactoryTelnetExceptionOnLoad, ex.ToString()));
                }
            }
            return controller;
        }


        #endregion Public members


        #region helper

        public static LC1100Module GetLC1100Module(IxteVexDevDrv driver, ILabDevice labDevice)
        {
            // Protected devices carry a "-R" suffix on the type, e.g. "G1311B-R:DE123" versus
            // "G1311B:DE123" for the same module.
            var id = labDevice.Type + (labDevice.Status == Status.Resident ? "-R" : "") + ":" + labDevice.Serial;
            return driver.Modules.Find( tmp => tmp.ModuleUniqueIdentifier.Equals(id));
        }

        private static IxteVexDevDrv GetLCDriver(ILabInstrument instrument)
        {
            // Any other Control type makes this cast null and null is returned, so the null
            // check in GetController covers it as well as a driver of the wrong type.
            var control = instrument.Control as LcController;
            return control != null ? control.InstrumentDriver as IxteVexDevDrv : null;
        }

        /// <summary>
        /// Sometimes the address has not the plain IP address but the JDA or other connection string
        /// Try to extract the IP number if there is the Agilent LAN sting 
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        private static string GetCleanAddress(string address)
        {
            string cAddress = address;
            if (address.ToUpper().Contains("DEVICE="))
            {
                // A address has always this form: "AGILENT LAN -- DEVICE=203.0.113.10; PORT=5024"
                try
                {
                    cAddress = address.Split('=')[1].Split(';')[0];
                }
                catch (Exception)
                {
                }
            }
            return cAddress;
        }

        #endregion helper

    }
}
