/*
 * Collects a system name and one or more instrument rows, then creates the system through
 * AppController. Adding or removing an InstrumentProperties row grows or shrinks the form by the
 * same amount, and rows can be removed only while more than one exists. While the name box is
 * disabled, it copies the single row's instrument name through NameChanged. Ok_Click validates the
 * name and each row before passing parallel name, address and type lists on.
 */
using Agilent.InstrDiag.Ctrl;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Props = Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UI
{
    public partial class AddSystem : Form
    {
        private string activeGroup;

        public AddSystem(string activeGroup)
        {
            InitializeComponent();
            // Takes off the designer's panel height, so the form height is afterwards built only
            // from the rows that are added.
            Height -= instrumentView.Height;
            this.activeGroup = activeGroup;
            AddInstrument();
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        private void AddInstrument()
        {
            InstrumentProperties addItem = new InstrumentProperties();
            addItem.Remove += new System.EventHandler(addItem_Remove);
            addItem.NameChanged += new System.EventHandler(addItem_NameChanged);
            instrumentView.Controls.Add(addItem);
            // The form grows by the row's height plus the panel's vertical margin. When a row is
            // removed, the same amount is subtracted.
            Height += addItem.Height + instrumentView.Margin.Vertical;
            // Remove is enabled only when at least two rows exist, so the last row cannot be
            // removed.
            foreach (UserControl item in instrumentView.Controls)
            {
                (item as InstrumentProperties).EnabledRemove = instrumentView.Controls.Count > 1;
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            errPovider.Clear();
            if (tbName.Text == string.Empty)
            {
                errPovider.SetError(tbName, Props.Resources.ErrNameEmpty);
                return;
            }

            List<string> instrNames = new List<string>();
            List<string> sysAddresses = new List<string>();
            List<string> sysTypes = new List<string>();
            var instrList = AppController.Instance.Data.GetInstrList();
            int numInstruments = 0;

            // Rows are checked in order, and the first failing row ends the click. An empty name
            // or a name already in the instrument list marks that row, while an empty type closes
            // the dialog without adding anything. Index i of all three lists describes the same
            // row.
            foreach (UserControl addItem in instrumentView.Controls)
            {
                var instrItem = addItem as InstrumentProperties;
                if (string.IsNullOrEmpty(instrItem.InstrumentName))
                {
                    instrItem.SetNameError(Props.Resources.ErrNameEmpty);
                    return;
                }
                if (string.IsNullOrEmpty(instrItem.InstrumentType))
                {
                    Close();
                    return;
                }
                var existingInstr = instrList.Find(retInstr => retInstr.InstrName == instrItem.InstrumentName);
                if (existingInstr != null)
                {
                    instrItem.SetNameError(Props.Resources.ErrInstrNameExists);
                    return;
                }
                instrNames.Add(instrItem.InstrumentName);
                sysAddresses.Add(instrItem.InstrumentAddress);
                sysTypes.Add(instrItem.InstrumentType);
                numInstruments++;
            }

            // An empty or null result means success; any other text is shown on the name box and
            // the dialog stays open.
            string testResult = AppController.Instance.AddSystem(tbName.Text, instrNames, sysAddresses, sysTypes);
            if (string.IsNullOrEmpty(testResult))
            {
                if (numInstruments > 1)
                {
                    Controller.StatsController.Instance.IncrementCounter("MultiInstrumentSystemAdded");
                }
                else
                {
                    Controller.StatsController.Instance.IncrementCounter("SingleInstrumentSystemAdded");
                }
                Close();
            }
            else
            {
                errPovider.SetError(tbName, testResult);
                return;
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // With a second row, the system name no longer follows one instrument, so the name box
            // becomes editable.
            tbName.Enabled = true;
            lblAddSystem.Enabled = true;
            AddInstrument();
        }

        private void addItem_Remove(object sender, EventArgs e)
        {
            // Subtracts the same row height plus margin that AddInstrument added.
            Height -= (sender as UserControl).Height + instrumentView.Margin.Vertical;
            (sender as InstrumentProperties).Remove -= addItem_Remove;
            instrumentView.Controls.Remove(sender as UserControl);
            foreach (UserControl item in instrumentView.Controls)
            {
                (item as InstrumentProperties).EnabledRemove = instrumentView.Controls.Count > 1;
            }
            // Back to one row, the name box is disabled again, takes that row's name and listens
            // to its NameChanged once more, because the handler may have unsubscribed it.
            if (instrumentView.Controls.Count == 1)
            {
                tbName.Enabled = false;
                tbName.Text = (instrumentView.Controls[0] as InstrumentProperties).InstrumentName;
                (instrumentView.Controls[0] as InstrumentProperties).NameChanged += new System.EventHandler(addItem_NameChanged);
            }
        }

        private void addItem_NameChanged(object sender, EventArgs e)
        {
            // While the name box is enabled, the row unsubscribes itself and stops driving the
            // name until addItem_Remove subscribes it again.
            if (!tbName.Enabled)
                tbName.Text = (sender as InstrumentProperties).InstrumentName;
            else
                (sender as InstrumentProperties).NameChanged -= addItem_NameChanged;
        }
    }
}
