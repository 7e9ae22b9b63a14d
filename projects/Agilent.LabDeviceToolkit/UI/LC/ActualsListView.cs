/*
 * Shows live readings from an LC device driver in a three-column list of module identifier,
 * instruction name and value. Callers set the driver once, register the actuals they want, then
 * call Activate. For each module, Activate asks which items are already monitored and restarts the
 * monitor with the existing ACT: entries plus the new ones. Readings arrive through the driver's
 * DataReceived event, are moved to the UI thread when needed, and update rows keyed by module
 * identifier plus name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.UI.LC
{
    public partial class ActualsListView : UserControl
    {
        private IxteVexDevDrv mLCDriver;

        /// <summary>
        /// Registered actuals are added as given, so duplicates stay in the list.
        /// </summary>
        private List<CSActual> mActuals = new List<CSActual>();

        public ActualsListView()
        {
            InitializeComponent();
        }

        public IxteVexDevDrv DeviceDriver
        {
            set
            {
                // Only the first driver assigned is kept and subscribed, so later assignments do
                // not attach the handler twice.
                if (mLCDriver == null)
                {
                    mLCDriver = value;
                    mLCDriver.DataReceived += mLCDriver_DataReceived;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribes even when disposing is false, so the driver stops calling into this
            // control.
            if (mLCDriver != null)
            {
                mLCDriver.DataReceived -= mLCDriver_DataReceived;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void RegisterActual(CSActual act)
        {
            mActuals.Add(act);
        }

        public void Activate()
        {
            StartMonitoring();
        }

        private void StartMonitoring()
        {
            if (mLCDriver == null) return;

            string monstcmd = @"MONI:STRT 1,""{0}""";

            foreach (LC1100Module mod in mLCDriver.Modules)
            {
                string actualsString = "";

                // The registered actuals this module supports.
                List<CSActual> actuals = mActuals.FindAll(retAct => retAct.IsValidForModule(mod));

                LCReplyData lcrd = mLCDriver.Send(mod, "MONI:STAT?");

                string reply = lcrd.Reply;

                // The reply must contain one quoted list to split into three parts. For example,
                // 1,"'ACT:P?','ACT:T?'" gives ACT:P? and ACT:T? once the ticks are removed. Any
                // other shape ignores the current monitor set.
                string[] stat = reply.Split('"');
                if (stat.Length == 3)
                {
                    stat[1] = stat[1].Replace("'", "");	//remove tick marks

                    List<string> largs = new List<string>(stat[1].Split(','));

                    // Drops actuals that are already monitored. If none are new, this module's
                    // monitor is left unchanged.
                    actuals.RemoveAll(tempAct => largs.Contains(tempAct.Instruction + "?"));
                    if (actuals.Count == 0) continue;

                    // Carries the existing ACT: entries into the new command so that restarting
                    // the monitor keeps them.
                    foreach (string inst in largs)
                    {
                        if( inst.Contains("ACT:"))
                            actualsString = actualsString + inst + ";";
                    }
                }
                foreach (CSActual act in actuals)
                {
                    actualsString = actualsString + act.Instruction + "?;";
                }
                if (actuals.Count > 0)
                {
                    // The start command is sent only after the MO channel opens. If it fails to
                    // open, the module is skipped without a message.
                    if (mLCDriver.OpenChannel(mod, "MO"))
                    {
                        if (!mLCDriver.Send(mod, string.Format(monstcmd, actualsString)).IsAcceptedCommand)
                        {
                            MessageBox.Show("Could not start actuals monitor: " + mod.ModuleUniqueIdentifier);
                        }
                    }
                }
            }
        }

        delegate void UpdateUIInvoker(LCActualsData actData);
        void UpdateActualsListView(LCActualsData actData)
        {
            if (this.listView3.InvokeRequired)
            {
                // Invoke is synchronous, so the driver's event thread waits until the list is
                // updated.
                this.listView3.Invoke(new UpdateUIInvoker(UpdateActualsListView), new object[] { actData });
            }
            else
            {
                foreach (string dat in actData.Data)
                {
                    // Each entry is expected to be a name and a value separated by a space.
                    // Entries with no space are skipped.
                    string[] actvals = dat.Split(' ');
                    if (actvals.Length < 2) continue;

                    // For example, module M1 with ACT:P gives the key M1ACT:P. A matching row has
                    // its third column updated; otherwise a new row is added.
                    int idx = listView3.Items.IndexOfKey(actData.ModuleUniqueIdentifier + actvals[0]);
                    if (idx > -1)
                    {
                        listView3.Items[idx].SubItems[2].Text = actvals[1];
                    }
                    else
                    {
                        ListViewItem li = listView3.Items.Add(actData.ModuleUniqueIdentifier + actvals[0], actData.ModuleUniqueIdentifier, 0);
                        li.SubItems.Add(actvals[0]);
                        li.SubItems.Add(actvals[1]);
                    }
                }
            }
        }

        void mLCDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            // Other kinds of received data are ignored.
            if (e.Data is LCActualsData)
            {
                UpdateActualsListView(e.Data as LCActualsData);
            }
        }
    }
}
