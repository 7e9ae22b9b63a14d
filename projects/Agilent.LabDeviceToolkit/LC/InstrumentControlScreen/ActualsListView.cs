/*
 * Shows live actual readings from an LC driver in a three-column details list, one row per module
 * and actual. A caller sets DeviceDriver, registers CSActual entries with RegisterActual, then
 * calls Activate. StartMonitoring then reads each module's current monitor list, adds the
 * registered actuals it lacks, and sends a start command on the "MO" channel. DataReceived events
 * carrying LCActualsData are handed to the list view's thread, which updates the value of an
 * existing row or adds a new one. Actuals registered after Activate are not sent until Activate is
 * called again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.UI.LC;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public partial class ActualsListView : UserControl
    {
        /// <summary>
        /// Held from the first assignment through DeviceDriver; later assignments are ignored, so
        /// the data handler is attached at most once.
        /// </summary>
        private IxteVexDevDrv mLCDriver;
        /// <summary>
        /// Filled by RegisterActual and read only by StartMonitoring; duplicates are kept as added.
        /// </summary>
        private List<CSActual> mActuals = new List<CSActual>();

        /// <summary>
        /// Signature used to re-enter UpdateActualsListView on the list view's thread.
        /// </summary>
        private delegate void UpdateUIInvoker(LCActualsData actData);

        public ActualsListView()
        {
            InitializeComponent();

            // Only in the designer is a red hint label laid over the list; at run time nothing is
            // added.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                Label labelHint = new Label();
                labelHint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                labelHint.Font = new System.Drawing.Font(labelHint.Font.FontFamily,
                                                         9,
                                                         System.Drawing.FontStyle.Bold);
                labelHint.ForeColor = System.Drawing.Color.Red;
                labelHint.BackColor = System.Drawing.Color.Transparent;
                labelHint.Width = 300;
                labelHint.Height = 150;
                labelHint.Left = 10;
                labelHint.Top = 25;
                labelHint.Text = string.Format("(This hint is only visible in design mode)" +
                                               "{0}{0}" +
                                               "The ActualsListView control is currently not further developed.{0}{0}" +
                                               "Known limitations:{0}"+
                                               " - Does not support actuals with parameters.",
                                               Environment.NewLine);
                listView3.Controls.Add(labelHint);
            }
        }

        /// <summary>
        /// Write-only; an assignment takes effect only while no driver is held, and it subscribes
        /// the data handler.
        /// </summary>
        public IxteVexDevDrv DeviceDriver
        {
            set
            {
                if (mLCDriver == null)
                {
                    this.mLCDriver = value;
                    this.mLCDriver.DataReceived += new EventHandler<ComponentDataEventArgs>(mLCDriver_DataReceived);
                }
            }
        }

        /// <summary>
        /// Unsubscribes before disposing so the driver stops calling into a disposed control;
        /// removing a new delegate instance works because removal matches by target and method.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (mLCDriver != null)
            {
                this.mLCDriver.DataReceived -= new EventHandler<ComponentDataEventArgs>(mLCDriver_DataReceived);
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only queues the actual; nothing reaches the instrument until Activate.
        /// </summary>
        public void RegisterActual(CSActual act)
        {
            mActuals.Add(act);           
        }

        public void Activate()
        {
            this.StartMonitoring();
        }

        /// <summary>
        /// Returns silently without a driver; otherwise sends one status query per module and at
        /// most one start command per module.
        /// </summary>
        private void StartMonitoring()
        {
            if (mLCDriver == null)
            {
                return;
            }
            string code = "MONI:STRT 1,\"{0}\"";

            foreach (LC1100Module mod in mLCDriver.Modules)
            {
                string monitorString = "";

                // Keeps only the registered actuals that report themselves valid for this driver
                // and module.
                List<CSActual> retAct = mActuals.FindAll(
                    delegate(CSActual candidate)
                    {
                        return candidate.IsValidForModule(mLCDriver,mod);
                    });

                LCReplyData reply = mLCDriver.Send(mod, "MONI:STAT?");

                String repComp = reply.Reply;

                // Only a reply with exactly one quoted section, giving three parts, is parsed;
                // otherwise the existing list is ignored and only the registered actuals are sent.
                String[] repArr = repComp.Split('"');

                // Reply format is "<CODE>","ACT:<cmd>;ACT:<cmd>.."
                if (repArr.Length == 3)
                {
                    // Single quotes are stripped so entries can match the "Instruction?" form used
                    // below.
                    repArr[1] = repArr[1].Replace("'", "");
                    List<String> actuals = new List<String>(repArr[1].Split(','));

                    // Drops registered actuals whose query form is already monitored, e.g. "ACT:X"
                    // is dropped when the list holds "ACT:X?".
                    retAct.RemoveAll(
                        delegate(CSActual tempAct)
                        {
                            return actuals.Contains(tempAct.Instruction + "?");
                        }
                    );

                    // Nothing new for this module, so the running monitor is left untouched.
                    if (retAct.Count == 0)
                    {
                        continue;
                    }

                    // Carries the entries already monitored that contain "ACT:" into the new
                    // command, each followed by ";".
                    foreach (String act in actuals)
                    {
                        if (act.Contains("ACT:"))
                        {
                            monitorString = monitorString.Insert(monitorString.Length, act + ";");
                        }
                    }
                }
                // Example: existing "ACT:A?" and new "ACT:B" give "ACT:A?;ACT:B?;", sent as
                // MONI:STRT 1,"ACT:A?;ACT:B?;".
                foreach (CSActual act in retAct)
                {
                    monitorString = monitorString.Insert(monitorString.Length, act.Instruction + "?;");
                }
                if (retAct.Count > 0)
                {
                    // If the "MO" channel does not open, nothing is sent and nothing is shown; a
                    // rejected start command shows a message naming the module.
                    if (mLCDriver.OpenChannel(mod, "MO"))
                    {
                        if(!mLCDriver.Send(mod, string.Format(code, monitorString)).IsAcceptedCommand)
                        {
                            MessageBox.Show("Could not start actuals monitor: " + mod.ModuleUniqueIdentifier);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each entry is read as "name value" split on spaces; entries with fewer than two parts
        /// are skipped and further parts ignored. The row key is module id plus name, so the same
        /// actual on two modules gets two rows.
        /// </summary>
        private void UpdateActualsListView(LCActualsData actData)
        {
            // Invoke blocks the caller until the UI thread has applied the update.
            if (listView3.InvokeRequired)
            {
                listView3.Invoke(
                    new UpdateUIInvoker(UpdateActualsListView),
                    actData);
            }
            else
            {
                foreach (String act in actData.Data)
                {
                    String[] arr = act.Split(' ');
                    if (arr.Length < 2)
                    {
                        continue;
                    }

                    int index = listView3.Items.IndexOfKey(actData.ModuleUniqueIdentifier + arr[0]);

                    if (index > -1)
                    {
                        // Index 2 is the third column, which holds the value.
                        listView3.Items[index].SubItems[2].Text = arr[1];
                    }
                    else
                    {
                        // New row: module id in the first column, then name, then value, with
                        // image index 0.
                        var newItem = listView3.Items.Add(actData.ModuleUniqueIdentifier + arr[0], actData.ModuleUniqueIdentifier, 0);
                        newItem.SubItems.Add(arr[0]);
                        newItem.SubItems.Add(arr[1]);
                    }

                }
            }
        }

        /// <summary>
        /// Other data types on this event are ignored.
        /// </summary>
        void mLCDriver_DataReceived(object sender, ComponentDataEventArgs e)
        {
            if (e.Data is LCActualsData)
            {
                UpdateActualsListView(e.Data as LCActualsData);
            }
        }
    }
}
