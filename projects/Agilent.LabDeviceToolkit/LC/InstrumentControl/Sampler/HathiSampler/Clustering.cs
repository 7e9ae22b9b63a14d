namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.Sampler.HathiSampler
{
    using Agilent.LabDeviceToolkit.LC.InstrumentControl.DeviceRemoteService;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Links the sampler with its pumps and autoscale valve through remote services configured on
    /// the sampler firmware.
    /// </summary>
    public class Clustering
    {
        // Required to get both analytical and preparative Hathi functionallity
        public static readonly List<string> RequiredPumpRemoteServices = new List<string>() { "HighPressLimit" };

        // Will increase injection accuracy with \llp
        public static readonly List<string> DesiredPumpRemoteServices = new List<string>() { "HighPressLimit", "CbltAndPres", "MaxFlowLimit", "WaitVolume" };

        #region Private

        private ICL_HathiSampler Sampler { get; set; }

        private LCRemoteService RemoteServiceController { get; set; }

        #endregion

        internal Clustering(ICL_HathiSampler sampler)
        {
            Sampler = sampler;
            RemoteServiceController = new LCRemoteService(Sampler.DeviceDriver, Sampler);
        }

        /// <summary>
        /// Try to determine how the assigned pumps are clustered. This is based on the name of the serivce vs. the Pump in the instrument map.
        /// The analytical flow is designated with either of these options:
        ///        <HighPressLimit Server="PumpAttachedToHathi 
        ///      /> OR
        ///      <HighPressLimit Server="PumpAttachedToHathi,PumpNot" 
        ///      /> OR
        ///      <HighPressLimit Server="PumpNot,PumpAttachedToHathi" 
        ///      />
        ///      AND/OR
        /// The preparative flow is designated on the secound of these two to option to achieve all prep functionality. For all functionality, all prep parameters must be found on the second pump.
        /// for analytical only workflows anythink that does not meet the criteria of the "analytical" flow will be ignored
        ///      <HighPressLimit Server="PumpAttachedToHathi 
        ///      /> OR
        ///      <HighPressLimit Server="PumpAttachedToHathi,PumpNot" 
        /// The following will ensure the best possible prep performance, in particular for \llp
        ///     <HighPressLimit Server="PumpAttachedToHathi,PumpAttachedToHathiToo
        ///     <Hathi/>
        ///     <CbltAndPres Server="PumpAttachedToHathi,PumpAttachedToHathiToo
        ///     <Hathi/>
        ///     <MaxFlowLimit Server="PumpAttachedToHathi,PumpAttachedToHathiToo
        ///     <Hathi/>
        ///     <WaitVolume Server="PumpAttachedToHathi,PumpAttachedToHathiToo
        ///     <Hathi/>
        /// This is the only setup that truly supports both a and p mode.
        /// <returns></returns>
        public ICL_ReplyLoad<List<ICL_BaseDevice>> GetMatchingPumps()
        {
            var ret = new List<ICL_BaseDevice>();
            var rsRet = new ICL_ReplyLoad<List<ICL_BaseDevice>>();
            rsRet.SetReturnValue(ret);

            List<string> value;
            // With no possible servers for the first required service, the reply carries an empty
            // list and no error.
            if (!RemoteServiceController.PossibleServers.TryGetValue(RequiredPumpRemoteServices.First(), out value))
            {
                return rsRet;
            }

            if (value.Any())
            {
                // A device is kept only when it appears as a possible server in every required
                // service; with one required service that count must equal 1.
                ret.AddRange(value.Where(device => RequiredPumpRemoteServices.Count == RemoteServiceController.PossibleServers.Where(p => RequiredPumpRemoteServices.Contains(p.Key)).Sum(server => server.Value.Contains(device) ? 1 : 0))
                    .Select(device => this.Sampler.Instrument.GetModule<ICL_BaseDevice>(device))
                    .Where(pump => pump != null));
            }

            return rsRet;
        }

        /// <summary>
        /// Determine whether this sampler is clustered with the specified pump. It will search all possible servers and determine with which service the specified pump is clustered.
        /// <returns></returns>
        public ICL_ReplyLoad<PumpLinkState> IsClusteredWithPump(ICL_BaseDevice pump)
        {
            var rsRet = new ICL_ReplyLoad<PumpLinkState>();
            var state = PumpLinkState.Unknown;
            var issues = new StringBuilder("RemoteService configuration issues:\r\n");

            // Refresh before reading, so the indexed configuration reflects the instrument's
            // current state.
            RemoteServiceController.Refresh();
            try
            {
                // The state is folded across every desired service the pump could serve; once it
                // reaches ConfigurationIssue, no later step in the loop moves it back.
                foreach (var server in RemoteServiceController.PossibleServers.Where(i => DesiredPumpRemoteServices.Contains(i.Key)))
                {
                    if (server.Value.Contains(pump.ModuleID))
                    {
                        // The configured cluster index for this pump on this service becomes the
                        // link state on the first match.
                        var idx = RemoteServiceController.ConfiguredServersIndexed[server.Key].Find(i => i.Server.Equals(pump.ModuleID));
                        if (idx == null)
                        {
                            // not configured
                            issues.AppendLine(pump.ModuleID + " not configured for >" + server.Key + "<!");
                            // A pump configured on one service and missing on another is a
                            // ConfigurationIssue; missing everywhere so far stays NotConfigured.
                            if (state > PumpLinkState.Unknown)
                                state = PumpLinkState.ConfigurationIssue;
                            else if (state != PumpLinkState.ConfigurationIssue)
                                state = PumpLinkState.NotConfigured;
                        }
                        else
                        {
                            if (state == PumpLinkState.NotConfigured)
                                state = PumpLinkState.ConfigurationIssue;
                            else if (state == PumpLinkState.Unknown)
                            {
                                try
                                {
                                    // The cast to the enum never throws, so an index outside the
                                    // defined values passes through as an unnamed state.
                                    state = (PumpLinkState)idx.Index;
                                }
                                catch
                                {
                                    state = PumpLinkState.ConfigurationIssue;
                                }
                            }
                            else if (state > PumpLinkState.Unknown && (int)state != idx.Index)
                            {
                                // inconsistent cluster indizes
                                issues.AppendLine($"{pump.ModuleID} index configuration corrupt >{(int)state}< vs. >{idx.Index}@{server.Key}<!");
                                state = PumpLinkState.ConfigurationIssue;
                            }
                        }
                    }
                    else if (state > PumpLinkState.Unknown && RequiredPumpRemoteServices.Contains(server.Key))
                    {
                        state = PumpLinkState.ConfigurationIssue;
                    }
                }

                CleanupMissingRemoteServiceServers();

                // The ordering checks imply that the error states sort below Unknown and the link
                // states above it.
                if (state < PumpLinkState.Unknown)
                {
                    ICL_History.Instance.AddMessage(this.Sampler.ModuleID, issues.ToString());
                    rsRet.SetErrorMessage(issues.ToString());
                }
                else if (state == PumpLinkState.Unknown)
                {
                    ICL_History.Instance.AddMessage(this.Sampler.ModuleID, pump.ModuleID + " not supported for remote service setup!");
                    rsRet.AddError(pump.ModuleID + " not supported for remote service setup!", true);
                }
            }
            catch (Exception e)
            {
                rsRet.AddError("RemoteServiceSetupValidForPump: Exception while checking " + this.Sampler.ModuleID + " RS setup\r\n" + e.ToString(), true);
                ICL_History.Instance.AddMessage(this.Sampler.ModuleID, "RemoteServiceSetupValidForPump: Exception while checking " + this.Sampler.ModuleID + " RS setup\r\n" + e.ToString());
            }
            finally
            {
                // The state is returned in every case, including after an exception, so callers
                // always get a value alongside any error.
                rsRet.SetReturnValue(state);
            }

            return rsRet;
        }

        /// <summary>
        /// Removes the currently active control services on the instrument requirted to run Hathi.
        /// <returns></returns>
        public ICL_Reply TearDownKnownPumpSerivces()
        {
            var reply = new ICL_Reply();
            // Every desired service is torn down, not just those configured, so the result does
            // not depend on the prior state.
            foreach (var remoteService in DesiredPumpRemoteServices)
            {
                reply.AddReply(Sampler.SendCommand("REMOTECLIENT:TEARDOWN '" + remoteService + "'"));
            }
            return reply;
        }

        /// <summary>
        /// Removes the currently active control services on the instrument requirted to run auto scaling via the 1170A valve.
        /// <returns></returns>
        public ICL_Reply TearDownAutoScaleValve()
        {
            var reply = new ICL_Reply();
            reply.AddReply(Sampler.SendCommand("REMOTECLIENT:TEARDOWN 'ValvePath'"));
            return reply;
        }

        /// <summary>
        /// Sets up the control services on the instrument required to run Hathi.
        /// <returns></returns>
        public ICL_Reply SetupPumps(Dictionary<string, PumpLinkState> pumps)
        {
            var reply = new ICL_Reply();
            // make sure there makes sense
            if (pumps.Count < 0 || pumps.Count > 2)
            {
                // 2 => 2 double head pumps!
                reply.AddError("Invalid number of pumps specified!", true);
            }
            else if (pumps.Values.Count(i => i == PumpLinkState.Analytical) > 1)
            {
                reply.AddError("Only one analytical pump allowed!", true);
            }
            else if (pumps.Values.Count(i => i == PumpLinkState.Preparative) > 1)
            {
                reply.AddError("Only one prep pump allowed!", true);
            }
            else
            {
                var numBoth = pumps.Values.Count(i => i == PumpLinkState.Both);
                if (numBoth > 1)
                {
                    reply.AddError("Only one pump allowed that is a/p!", true);
                }
                else if (numBoth == 1 && pumps.Values.Any(i => i == PumpLinkState.Analytical || i == PumpLinkState.Preparative))
                {
                    reply.AddError("While one pump is spcified as a/p there can't be a second analytical or prep pump!", true);
                }
            }

            // Validation failures return before any command reaches the instrument.
            if (!reply) return reply;

            RemoteServiceController.Refresh();
            this.CleanupMissingRemoteServiceServers();

            // The teardown runs before setup so no stale assignment survives; a failed teardown
            // aborts the setup.
            reply = TearDownKnownPumpSerivces(); // to ensure a clean state
            if (!reply) return reply;

            foreach (var pump in pumps)
            {
                // Pumps with any other state are only torn down, never set up again.
                if (pump.Value == PumpLinkState.Analytical || pump.Value == PumpLinkState.Preparative || pump.Value == PumpLinkState.Both)
                {
                    var servers = RemoteServiceController.PossibleServers.Where(i => DesiredPumpRemoteServices.Contains(i.Key) && i.Value.Contains(pump.Key));
                    foreach (var server in servers)
                    {
                        // The enum's integer value is sent as the cluster index, the same index
                        // that IsClusteredWithPump reads back.
                        reply.AddReply(Sampler.SendCommand($"REMOTECLIENT:SETUP '{server.Key}','{pump.Key}',{(int)pump.Value}"));
                    }
                }
                // Stops after the first pump whose setup failed; earlier pumps stay configured.
                if (!reply) return reply;
            }

            return reply;
        }

        public ICL_Reply SetupAutoScaleValve(string uid)
        {
            var reply = new ICL_Reply();
            reply.AddReply(Sampler.SendCommand("REMOTECLIENT:SETUP 'ValvePath','" + uid + "'"));
            return reply;
        }

        /// <summary>
        /// Removes all configured remote services that do not have a remote service server.
        /// </summary>
        public void CleanupMissingRemoteServiceServers()
        {
            RemoteServiceController.Refresh();

            try
            {
                foreach (var configured in RemoteServiceController.ConfiguredServers)
                {
                    // we only care about the pumps
                    foreach (var notReady in RemoteServiceController.NotReadyRemoteServices.Where(i => i.Contains(":")))
                    {
                        if (configured.Value.Contains(notReady))
                        {
                            Sampler.SendCommand("REMOTECLIENT:TEARDOWN '" + configured.Key + "','" + notReady + "'");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ICL_History.Instance.AddMessage(this.Sampler.ModuleID, "Exception while cleaning up missing servers: " + e.ToString());
            }
        }

        /// <summary>
        /// Checkes whether this sampler has a 1170A autoscale valve configured for use with the sampler.
        /// </summary>
        /// <returns>Whether this sampler has a configured 1170A autoscale valve</returns>
        public ICL_ReplyLoad<AutoScaleValveData> IsClusteredWithAutoScaleValve()
        {
            var rsRet = new ICL_ReplyLoad<AutoScaleValveData>();
            rsRet.SetReturnValue(new AutoScaleValveData());
            RemoteServiceController.Refresh();
            try
            {
                // A valve counts as configured only when exactly one server is set for ValvePath.
                if (RemoteServiceController.ConfiguredServers.ContainsKey("ValvePath")
                    && RemoteServiceController.ConfiguredServers["ValvePath"].Count == 1)
                {
                    var valve = RemoteServiceController.ConfiguredServers["ValvePath"].First();
                    if (Is1170AAutoScaleValve(valve))
                    {
                        rsRet.ReturnValue.ConfiguredValve = valve;
                    }
                }
                if (RemoteServiceController.PossibleServers.ContainsKey("ValvePath")
                    && RemoteServiceController.PossibleServers["ValvePath"].Count > 0)
                {
                    foreach (var valve in RemoteServiceController.PossibleServers["ValvePath"].Where(i => i.Contains("1170")))
                    {
                        if (Is1170AAutoScaleValve(valve))
                        {
                            rsRet.ReturnValue.AvailableValves.Add(valve);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                rsRet.AddError("RemoteServiceAutoScaleValveConfigured: Exception while checking 1170 setup\r\n" + e.ToString(), true);
            }
            return rsRet;
        }

        /// <summary>
        /// Deterine whether a specified valve id is a 1170A
        /// <returns>Whether the valve id specifies a 1170A</returns>
        private bool Is1170AAutoScaleValve(string uid)
        {
            // The name check comes before the module query, so no command is sent for other
            // valves.
            if (!uid.Contains("1170"))
                return false;

            var module = this.Sampler.DeviceDriver.Modules.Find(i => i.ModuleUniqueIdentifier.Equals(uid));
            if (module != null)
            {
                var ret = this.Sampler.DeviceDriver.Send(module, "VLVI:ID?");
                // The query must be accepted and its reply must contain the expected
                // identification part number.
                if (ret.IsAcceptedCommand && ret.Reply.Contains("5320-0002"))
                    return true;
            }
            return false;
        }
    }
}
