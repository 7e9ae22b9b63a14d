namespace Agilent.LabDeviceToolkit.LC.Data
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CosyList
    {

        private object itemField;

        private string numberField;

        private string cosyRsetField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Blocks", typeof(Blocks))]
        [System.Xml.Serialization.XmlElementAttribute("Lines", typeof(Lines))]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Number
        {
            get
            {
                return this.numberField;
            }
            set
            {
                this.numberField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CosyRset
        {
            get
            {
                return this.cosyRsetField;
            }
            set
            {
                this.cosyRsetField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Blocks
    {
        private BlocksBlock[] blockField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Block")]
        public BlocksBlock[] Block
        {
            get
            {
                return this.blockField;
            }
            set
            {
                this.blockField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BlocksBlock : Block
    {
        private Condition conditionField;

        private Line[] linesField;

        /// <remarks/>
        public Condition Condition
        {
            get
            {
                return this.conditionField;
            }
            set
            {
                this.conditionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public Line[] Lines
        {
            get
            {
                return this.linesField;
            }
            set
            {
                this.linesField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Line
    {

        private string commandField;

        private string paramField;

        /// <remarks/>
        public string Command
        {
            get
            {
                return this.commandField;
            }
            set
            {
                this.commandField = value;
            }
        }

        /// <remarks/>
        public string Param
        {
            get
            {
                return this.paramField;
            }
            set
            {
                this.paramField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Block
    {
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Lines
    {
        private Line[] lineField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Line")]
        public Line[] Line
        {
            get
            {
                return this.lineField;
            }
            set
            {
                this.lineField = value;
            }
        }
    }
}
namespace Agilent.LabDeviceToolkit.LC.Data
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using Agilent.LabDeviceToolkit.IO;
    using System.Globalization;
    using System.ComponentModel;

    /// <summary>
    /// Data Acquisition
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class DataAcquisition : ScriptStepItemBase
    {
        private object itemField;
        private bool runDataOnlyField;
        private bool switchOnField;
        private int updateFrequencyField;
        private bool updateFrequencyFieldSpecified;

        public DataAcquisition() : base()
        {
            this.runDataOnlyField = false;
            this.switchOnField = false;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Event", typeof(Event))]
        [System.Xml.Serialization.XmlElementAttribute("Monitor", typeof(MonitorChannel))]
        [System.Xml.Serialization.XmlElementAttribute("RawData", typeof(RawDataChannel))]
        public object Item
        {
            get
            {
                return itemField;
            }
            set
            {
                itemField = value as object;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool RunDataOnly
        {
            get
            {
                return runDataOnlyField;
            }
            set
            {
                runDataOnlyField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool SwitchOn
        {
            get
            {
                return switchOnField;
            }
            set
            {
                switchOnField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int UpdateFrequency
        {
            get
            {
                return updateFrequencyField;
            }
            set
            {
                updateFrequencyField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UpdateFrequencySpecified
        {
            get
            {
                return updateFrequencyFieldSpecified;
            }
            set
            {
                updateFrequencyFieldSpecified = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is within a run.
        /// </summary>
        /// <value><c>true</c> if this instance is within run; otherwise, <c>false</c>.</value>
        private static bool IsWithinRun { get; set; }

        private static bool MonitorStarted { get; set; }

        private static bool RawDataStarted { get; set; }

        /// <summary>
        /// Run data acqusition
        /// </summary>
        public override void Run()
        {
            this.Run(UseAutoIncrement.Yes);
            IsWithinRun = false; //always start with false, whether the DAQ is placed before OR inside the run block!

            DataAcquisitionEntry entry = new DataAcquisitionEntry();

            if (IsConditionMet())
            {
                if (this.EpcResources.DataAcquisitionStop == null)
                {
                    this.EpcResources.CleanupDelegates.Insert(0, new EpcResources.CleanupDelegate(this.Stop));
                    this.EpcResources.DataAcquisitionStop = new EpcResources.CleanupDelegate(this.Stop);
                }

                if (this.Item is RawDataChannel)
                {
                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Prepare Acquisition");

                    RawDataChannel rd = (RawDataChannel)Item;

                    entry.CuName = rd.CuName;
                    entry.Module = this.EpcResources.GetUsedModule(this.Module);

                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("starting raw data on module: \"" + entry.Module.ModuleUniqueIdentifier + "\"");

                    //===============================================================
                    //process rawdata signals

                    if (rd.Signals != null)
                    {
                        entry.DataAcquisitionActiveType = DataAcquisitionEntry.DataAcquistionType.RawDataSignal;

                        List<int> daqSignalIds = new List<int>(); //will have to iterate over this to construct the daq rawdata set-string command
                        foreach (Parameter param in rd.Signals)
                        {
                            this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(param);
                            foreach (ParameterOutput paramOut in param.Output)
                            {
                                this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(paramOut);
                                if (paramOut.Type == ParameterOutputType.ResultXML)
                                {
                                    if (!this.EpcResources.EpcTest.PluginData.Signals.ContainsKey(paramOut.ID))
                                    {
                                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlSignalNotFound", new object[] { paramOut.ID });
                                    }
                                    entry.DataAcqRawDataSignals.Add(new DataAcquisitionSignal(
                                        param.Position,
                                        this.EpcResources.EpcTest.PluginData.Signals[paramOut.ID],
                                        param.Factor,
                                        this.EpcResources.EpcTest));

                                    daqSignalIds.Add(param.Position);
                                }
                            }
                        }
                        entry.SetCommand = GetRawDataSetCommand(daqSignalIds, entry.CuName, entry.Module, this.SwitchOn);
                    }
                    else if (rd.Parameter != null)
                    {
                        entry.DataAcquisitionActiveType = DataAcquisitionEntry.DataAcquistionType.RawDataSignal;

                        List<int> daqSignalIds = new List<int>(); //will have to iterate over this to construct the daq rawdata set-string command
                        foreach (Parameter param in rd.Parameter)
                        {
                            this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(param);
                            foreach (ParameterOutput paramOut in param.Output)
                            {
                                this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(paramOut);
                                if (paramOut.Type == ParameterOutputType.ResultXML)
                                {
                                    if (!this.EpcResources.EpcTest.PluginData.Signals.ContainsKey(paramOut.ID))
                                    {
                                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlSignalNotFound", new object[] { paramOut.ID });
                                    }
                                    entry.DataAcqRawDataSignals.Add(new DataAcquisitionSignal(
                                        param.Position,
                                        this.EpcResources.EpcTest.PluginData.Signals[paramOut.ID],
                                        param.Factor,
                                        this.EpcResources.EpcTest));

                                    daqSignalIds.Add(param.Position);
                                }
                            }
                        }
                        entry.SetCommand = GetRawDataSetCommand(daqSignalIds, entry.CuName, entry.Module, this.SwitchOn);
                    }

                    //===============================================================
                    //process rawdata spectra

                    if (rd.Spectra != null)
                    {
                        entry.DataAcquisitionActiveType = DataAcquisitionEntry.DataAcquistionType.RawDataSpectrum;

                        List<int> daqSignalIds = new List<int>(); //will have to iterate over this to construct the daq rawdata set-string command
                        foreach (Parameter param in rd.Spectra)
                        {
                            this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(param);
                            foreach (ParameterOutput paramOut in param.Output)
                            {
                                this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(paramOut);
                                if (paramOut.Type == ParameterOutputType.ResultXML)
                                {
                                    if (!this.EpcResources.EpcTest.PluginData.Signals.ContainsKey(paramOut.ID))
                                    {
                                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlSignalNotFound", new object[] { paramOut.ID });
                                    }
                                    entry.DataAcqSpectrums.Add(new DataAcquisitionSpectrum(
                                        param.Position,
                                        this.EpcResources.EpcTest.PluginData.Signals[paramOut.ID],
                                        param.Factor,
                                        this.EpcResources.EpcTest));

                                    daqSignalIds.Add(param.Position);
                                }
                            }
                        }
                        entry.SetCommand = GetRawDataSetCommand(daqSignalIds, entry.CuName, entry.Module, this.SwitchOn);
                    }
                    this.EpcResources.EpcTest.EPTrace.ScriptItemParameters("CU Name: " + entry.CuName);
                    if (!this.EpcResources.EpcTest.Instrument.OpenChannel(entry.Module, entry.CuName))
                    {
                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrOpeningChannel", new object[] { entry.CuName });
                    }
                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Opened Channel " + entry.CuName + ".");

                    //send the command:
                    if (!string.IsNullOrEmpty(entry.SetCommand))
                    {
                        LCReplyData reply = this.EpcResources.EpcTest.Instrument.SendCommand(entry.Module, entry.SetCommand);
                        if (reply.IsAcceptedCommand == false)
                        {
                            this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Could not start rawdata :" + reply.UnParsed + ".");
                            throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrGenericReplyError", new object[] { reply.CodeDescription, reply.Code });
                        }
                        this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Started rawdata :" + reply.UnParsed + ".");
                    }
                    if (!RawDataStarted && !this.Aborted)
                    {
                        RawDataStarted = true;
                        this.EpcResources.EpcTest.OnSignalData += new EventHandler<ComponentDataEventArgs>(this.myTest_OnSignalData);
                    }
                }
                else if (this.Item is MonitorChannel)
                {
                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Prepare monitor aquisition");

                    MonitorChannel mon = this.Item as MonitorChannel;
                    entry.Module = this.EpcResources.GetUsedModule(this.Module);

                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Starting monitor on module: \"" + entry.Module.ModuleUniqueIdentifier + "\"");

                    entry.CuName = mon.CuName;

                    List<string> monitorCommands = new List<string>();


                    foreach (MonitorParameter param in mon.MonitorParameter)
                    {
                        this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(param);
                        monitorCommands.Add(param.Actual);
                        foreach (ParameterOutput paramOut in param.Output)
                        {
                            this.EpcResources.EpcTest.EPTrace.ScriptItemParameters(paramOut);
                            if (paramOut.Type == ParameterOutputType.ResultXML)
                            {
                                if (!this.EpcResources.EpcTest.PluginData.Signals.ContainsKey(paramOut.ID))
                                {
                                    //for backwards compatibility test per monitor parameter if result was signal or result value
                                    if (!this.EpcResources.EpcTest.PluginData.ResultValues.ContainsKey(paramOut.ID))
                                    {
                                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrXmlResultValueNotFound", new object[] { paramOut.ID });
                                    }
                                    entry.DataAcquisitionActiveType = DataAcquisitionEntry.DataAcquistionType.MonitorValue;
                                    entry.DataAcqMonValues.Add(new MonitorAcquisitionValue(
                                        param.Actual,
                                        param.Position,
                                        this.EpcResources.EpcTest.PluginData.ResultValues[paramOut.ID],
                                        param.Factor,
                                        this.EpcResources.EpcTest));
                                }
                                else
                                {
                                    entry.DataAcquisitionActiveType = DataAcquisitionEntry.DataAcquistionType.MonitorSignal;
                                    entry.DataAcqMonSignals.Add(new MonitorAcquisitionSignal(
                                        param.Actual,
                                        param.Position,
                                        this.EpcResources.EpcTest.PluginData.Signals[paramOut.ID],
                                        param.Factor,
                                        this.EpcResources.EpcTest));
                                }
                            }
                        }
                    }
                    this.EpcResources.EpcTest.EPTrace.ScriptItemParameters("CU Name: " + entry.CuName);
                    if (!this.EpcResources.EpcTest.Instrument.OpenChannel(entry.Module, entry.CuName))
                    {
                        throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrOpeningChannel", new object[] { entry.CuName });
                    }

                    // send monitor command:
                    entry.SetCommand = GetMonitorSetCommand(monitorCommands, entry.Module);

                    if (SwitchOn && !string.IsNullOrEmpty(entry.SetCommand))
                    {
                        LCReplyData reply = this.EpcResources.EpcTest.Instrument.SendCommand(entry.Module, entry.SetCommand);

                        if (!reply.IsAcceptedCommand)
                        {
                            this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Could not start monitor: \"" + reply.UnParsed + "\".");
                            throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrGenericReplyError", new object[] { reply.CodeDescription, reply.Code });
                        }
                        this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Started monitor: \"" + reply.UnParsed + "\".");
                    }
                    if (!MonitorStarted && !this.Aborted)
                    {
                        MonitorStarted = true;
                        this.EpcResources.EpcTest.OnActual += new EventHandler<ComponentDataEventArgs>(myTest_OnActual);
                    }
                }

                entry.SwitchedOn = this.SwitchOn;

                this.EpcResources.DataAcquisitionContainer.Add(entry);
            }
            else
            {
                this.EpcResources.EpcTest.EPTrace.ScriptItemWarning("Condition not met");
            }
            this.Done();
        }

        /// <summary>
        /// Gets the acquisition entries of the given type, one per module and CU name
        /// </summary>
        /// <returns></returns>
        internal List<Agilent.LabDeviceToolkit.LC.Data.DataAcquisitionEntry> GetModules( DataAcquisitionEntry.DataAcquistionType type)
        {
            List<DataAcquisitionEntry> active = new List<DataAcquisitionEntry>();
            foreach (var entry in this.EpcResources.DataAcquisitionContainer.AcquisitionEntries.ToArray())
            {
                if (entry.DataAcquisitionActiveType == type)
                {
                    var added = active.Find((temp)=>{
                        bool found = true;
                        found &= temp.Module == entry.Module;
                        found &= temp.CuName == entry.CuName;
                        return found;
                    });
                    if (added == null)
                        active.Add(entry);
                }
            }
            return active;
        }

        /// <summary>
        /// stop acquisition
        /// </summary>
        public void Stop()
        {
            this.EpcResources.EpcTest.EPTrace.Method();

            this.EpcResources.EpcTest.OnSignalData -= new EventHandler<ComponentDataEventArgs>(this.myTest_OnSignalData);
            this.EpcResources.EpcTest.OnActual -= new EventHandler<ComponentDataEventArgs>(this.myTest_OnActual);

            MonitorStarted = false;
            RawDataStarted = false;

            if (this.EpcResources.CleanupDelegates.Contains(new EpcResources.CleanupDelegate(this.Stop)))
            {
                this.EpcResources.CleanupDelegates.Remove(new EpcResources.CleanupDelegate(this.Stop));
                this.EpcResources.DataAcquisitionStop = null;
            }
            
            // close rawdata channels

            List<DataAcquisitionEntry> entries = this.GetModules(DataAcquisitionEntry.DataAcquistionType.RawDataSignal );
            foreach (DataAcquisitionEntry entry in entries)
            {
                if (!this.EpcResources.EpcTest.Instrument.CloseChannel(entry.Module, entry.CuName))
                {
                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Could not close Channel " + entry.CuName + ".");
                }
                else
                {
                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Closed Channel " + entry.CuName + ".");
                }
            }
            entries = this.GetModules(DataAcquisitionEntry.DataAcquistionType.RawDataSpectrum);
            foreach (DataAcquisitionEntry entry in entries)
            {
                if (!this.EpcResources.EpcTest.Instrument.CloseChannel(entry.Module, entry.CuName))
                {
                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Could not close Channel " + entry.CuName + ".");
                }
                else
                {
                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Closed Channel " + entry.CuName + ".");
                }
            }

            //monitor
            entries = this.GetModules( DataAcquisitionEntry.DataAcquistionType.MonitorValue );
            entries.AddRange(this.GetModules(DataAcquisitionEntry.DataAcquistionType.MonitorSignal));

            List<DataAcquisitionEntry> mods = new List<DataAcquisitionEntry>();
            foreach (DataAcquisitionEntry entry in entries)
            {
                if (!mods.Exists((m) => m.Module == entry.Module && m.CuName == entry.CuName))
                    mods.Add( entry);
            }
            //stop monitor channel (only once per module and CU name)
            foreach (DataAcquisitionEntry entry in mods)
            {
                if (!this.EpcResources.EpcTest.Instrument.CloseChannel(entry.Module, entry.CuName))
                {
                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Could not close Channel \"" + entry.CuName + "\".");
                }
                else
                {
                    this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Closed Channel \"" + entry.CuName + "\".");
                }
            }
        }

        /// <summary>
        /// Gets the monitor set command.
        /// </summary>
        /// <param name="monitorCommands">The monitor commands.</param>
        /// <param name="mod">The module.</param>
        /// <returns>System.String.</returns>
        private string GetMonitorSetCommand(List<string> monitorCommands, LC1100Module mod)
        {
            string setCmd = "MONI:STRT 1,\"{0}\"";

            string cmd = string.Empty;

            //Check if there are other monitor commands already activated
            LCReplyData moniStatus = this.EpcResources.EpcTest.Instrument.SendCommand(mod, "MONI:STAT?");
            string replyString = moniStatus.GetStringParam(2);

            replyString = replyString.Replace("MONI:INST 1,", "");
            List<string> monStatusCommands = new List<string>();
            if (!string.IsNullOrEmpty(replyString))
            {
                replyString = replyString.Replace("'", "");
                monStatusCommands = new List<string>(replyString.Split(new char[] { ',' }));
            }

            foreach (string monCmd in monitorCommands)
            {
                string monCmdParsed = monCmd + "?";
                if (!monStatusCommands.Contains(monCmdParsed))
                    monStatusCommands.Add(monCmdParsed);
            }
            
            foreach (string cmdString in monStatusCommands)
            {
                cmd += cmdString + ";";
            }
            return string.Format(CultureInfo.InvariantCulture, setCmd, cmd);
        }

        /// <summary>
        /// Gets the set command.
        /// </summary>
        /// <param name="sigIDs">The sig i ds.</param>
        /// <param name="cuName">Name of the cu.</param>
        /// <param name="mod">The module.</param>
        /// <param name="switchOn">if set to <c>true</c> [switch on].</param>
        /// <returns>System.String.</returns>
        private string GetRawDataSetCommand(List<int> sigIDs, string cuName, LC1100Module mod, bool switchOn)
        {
            string setCmd = string.Empty;

            if (cuName == "RD")
            {
                int actSigsToInt = 0;

                //Check if there are other rawdata commands already activated and query them in order to prevent overwriting with RAWS command
                LCReplyData rswStatus = this.EpcResources.EpcTest.Instrument.SendCommand(mod, "RAWS?");

                actSigsToInt = int.Parse(rswStatus.Reply, CultureInfo.InvariantCulture);

                int i = 0;

                foreach (int id in sigIDs)
                {
                    i |= 1 << id;
                }

                i |= actSigsToInt; //add values to already active rawd signals

                setCmd = "RAWS " + i.ToString();
                if (switchOn)
                {
                    bool active = false;
                    //Check there is other active rawd.
                    foreach (var entry in GetModules(DataAcquisitionEntry.DataAcquistionType.RawDataSignal))
                    {
                        if (entry.Module == mod && entry.SwitchedOn)
                        {
                            active = true;
                        }
                    }
                    if (!active)
                        setCmd += ";RAWD:STOP;RAWD:RSET;RAWD:STRT!";  //restart the rawdata stream
                }
            }
            else if (cuName == "RDSIGMON")
            {
                string sigIDString = string.Empty;
                foreach (int id in sigIDs)
                    sigIDString += id.ToString() + ",";
                sigIDString = sigIDString.Remove(sigIDString.Length - 1, 1);

                setCmd = "RAWD:CSIGMON:ADD " + sigIDString;

                if (switchOn)
                    setCmd += ";RAWD:SIGMON 1!";
            }
            else if (cuName == "RDSCANMON")
            {
                string scanSigIDString = string.Empty;
                foreach (int id in sigIDs)
                    scanSigIDString += id.ToString() + ",";
                scanSigIDString = scanSigIDString.Remove(scanSigIDString.Length - 1, 1);

                setCmd += "RAWD:SCANMON:SOURCE " + scanSigIDString;

                if (switchOn)
                    setCmd += ";RAWD:SCANMON 1!";

            }
            return setCmd;
        }

        /// <summary>
        /// Handles the OnActual event of the myTest control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs"/> instance containing the event data.</param>
        private void myTest_OnActual(object sender, ComponentDataEventArgs e)
        {
            this.EpcResources.EpcTest.EPTrace.EventHandler(EPEvent.RealTime);

            LCActualsData data = e.Data as LCActualsData;

            this.EpcResources.DataAcquisitionContainer.AddMonitorData(data);
        }

        /// <summary>
        /// Handles the OnSignalsData event of the myTest control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Agilent.LabDeviceToolkit.IO.ComponentDataEventArgs"/> instance containing the event data.</param>
        private void myTest_OnSignalData(object sender, ComponentDataEventArgs e)
        {
            this.EpcResources.EpcTest.EPTrace.EventHandler(EPEvent.RealTime);

            LCSignalData data = e.Data as LCSignalData;
            #region Add Signal Data to Container
            if (data != null)
            {
                switch (data.RecordType)
                {
                    case LCSignalDataBase.RecordTypes.SampleMonitorData:
                        this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Monitor record received");
                        break;
                    case LCSignalDataBase.RecordTypes.CompleteMonitorInfo:
                        this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Complete Monitor record received");
                        break;
                    case LCSignalDataBase.RecordTypes.RunStart:
                        this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Run Start record received");
                        IsWithinRun = true;
                        break;
                    case LCSignalDataBase.RecordTypes.RunStop:
                        this.EpcResources.EpcTest.EPTrace.ScriptItemDetails("Run Stop record received");
                        IsWithinRun = false;
                        break;
                    case LCSignalDataBase.RecordTypes.Data:
                        if (!this.RunDataOnly || (this.RunDataOnly && IsWithinRun))
                        {
                            this.EpcResources.DataAcquisitionContainer.AddRawSignal(data);
                        }
                        break;
                    case LCSignalDataBase.RecordTypes.ScanData:
                        if (!this.RunDataOnly || (this.RunDataOnly && IsWithinRun))
                        {
                            this.EpcResources.DataAcquisitionContainer.AddRawScan(data);
                        }
                        break;
                }
            }
            #endregion
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MonitorChannel
    {

        private MonitorParameter[] monitorParameterField;

        private string cuNameField;

        public MonitorChannel()
        {
            this.cuNameField = "MO";
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("MonitorParameter")]
        public MonitorParameter[] MonitorParameter
        {
            get
            {
                return this.monitorParameterField;
            }
            set
            {
                this.monitorParameterField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("MO")]
        public string CuName
        {
            get
            {
                return this.cuNameField;
            }
            set
            {
                this.cuNameField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class RawDataChannel
    {
        private Parameter[] parameterField;

        private Parameter[] signalsField;

        private Parameter[] spectraField;

        private string cuNameField;

        public RawDataChannel()
        {
            this.cuNameField = "RD";
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Parameter")]
        public Parameter[] Parameter
        {
            get
            {
                return this.parameterField;
            }
            set
            {
                this.parameterField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public Parameter[] Signals
        {
            get
            {
                return this.signalsField;
            }
            set
            {
                this.signalsField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public Parameter[] Spectra
        {
            get
            {
                return this.spectraField;
            }
            set
            {
                this.spectraField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute("RD")]
        public string CuName
        {
            get
            {
                return this.cuNameField;
            }
            set
            {
                this.cuNameField = value;
            }
        }
    }
}
namespace Agilent.LabDeviceToolkit.LC.Data
{
    using System;
    using System.Collections.Generic;
    using Agilent.LabDeviceToolkit.Common;
    using System.Diagnostics;
    using System.Xml.Serialization;
    using Agilent.LabDeviceToolkit.IO;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class CommentTrace : ScriptStepItemBase
    {

        private string commentField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Comment
        {
            get
            {
                return this.commentField;
            }
            set
            {
                this.commentField = value;
            }
        }

        /// <remarks/>                                                      
        public override void Run()
        {
            base.Run();
            this.EpcResources.EpcTest.Tracer.WriteLine(TraceLevel.Info, Comment);
            this.Done();
        }
    }
}
namespace Agilent.LabDeviceToolkit.LC.Data
{
    using System;
    using Agilent.LabDeviceToolkit.IO;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AbortSection
    {
        private Script scriptField;

        /// <remarks/>
        public Script Script
        {
            get
            {
                return this.scriptField;
            }
            set
            {
                this.scriptField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AutoErrorHandling
    {
        private Event[] eventsToIgnoreField;

        private string enabledField;

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable = false)]
        public Event[] EventsToIgnore
        {
            get
            {
                return this.eventsToIgnoreField;
            }
            set
            {
                this.eventsToIgnoreField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Enabled
        {
            get
            {
                return enabledField;
            }
            set
            {
                enabledField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ClearErrorSTM
    {
        private ModulesToClear modulesField;
        private bool advancedField;

        public ClearErrorSTM() : base()
        {
            this.modulesField = ModulesToClear.None;
            this.advancedField = false;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ModulesToClear.None)]
        public ModulesToClear Modules
        {
            get
            {
                return this.modulesField;
            }
            set
            {
                this.modulesField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Advanced
        {
            get
            {
                return this.advancedField;
            }
            set
            {
                this.advancedField = value;
            }
        }

        public LCBase.AutomaticClearErrorMode ToAutomaticCleanErrorMode()
        {
            switch (Modules)
            {
                case ModulesToClear.ModuleUnderTest:
                    if (Advanced)
                    {
                        return LCBase.AutomaticClearErrorMode.ModuleUnderTestOnlyAdvanced;
                    }
                    else
                    {
                        return LCBase.AutomaticClearErrorMode.ModuleUnderTestOnlySimple;
                    }
                case ModulesToClear.AllModules:
                    if (Advanced)
                    {
                        return LCBase.AutomaticClearErrorMode.AllConnectedModulesAdvanced;
                    }
                    else
                    {
                        return LCBase.AutomaticClearErrorMode.AllConnectedModulesSimple;
                    }
                case ModulesToClear.None:
                default:
                    return LCBase.AutomaticClearErrorMode.NoAutomaticErrorClearing;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class StateMachines
    {
        private ClearErrorSTM clearErrorSTMField;
        private bool checkErrorSTMField;
        private bool checkTestSTMField;

        public StateMachines() : base()
        {
            this.checkErrorSTMField = true;
            this.checkTestSTMField = true;
        }

        /// <remarks/>
        public ClearErrorSTM ClearErrorSTM
        {
            get
            {
                return clearErrorSTMField;
            }
            set
            {
                clearErrorSTMField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool CheckErrorSTM
        {
            get
            {
                return checkErrorSTMField;
            }
            set
            {
                checkErrorSTMField = value;
            }
        }

        /// <remarks/>
        [System.ComponentModel.DefaultValueAttribute(true)]
        public bool CheckTestSTM
        {
            get
            {
                return checkTestSTMField;
            }
            set
            {
                checkTestSTMField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("TallalorCodeGen", "1.0.5847.25581")]
    [System.Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class Start
    {
        private StateMachines stateMachinesField;
        private AutoErrorHandling autoErrorHandlingField;

        /// <remarks/>
        public StateMachines StateMachines
        {
            get
            {
                return this.stateMachinesField;
            }
            set
            {
                this.stateMachinesField = value;
            }
        }

        /// <remarks/>
        public AutoErrorHandling AutoErrorHandling
        {
            get
            {
                return this.autoErrorHandlingField;
            }
            set
            {
                this.autoErrorHandlingField = value;
            }
        }
    }
}
