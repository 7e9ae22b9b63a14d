/*
 * Wraps the designer-built prompt form in a small API. Callers set the caption, message, purge
 * flow text and three option lists, then read back the purge check box, serial text and chosen
 * flow and purge time. Every list goes through SetComboBox, so each combo box holds only the items
 * last supplied. ShowDlgModal shows a form modally over the first open application form, switching
 * to that form's thread first when needed.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public partial class McgvPrepareDialog : Form
    {
        public McgvPrepareDialog()
        {
            InitializeComponent();
            // Repeats the designer's DropDownList style, so a purge time can only be picked from
            // the supplied list and never typed in.
            cmbPurgeTime.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public string Caption
        {
            get { return Text; }
            set { Text = value; }
        }

        public string Message
        {
            get { return txtPrompt.Text; }
            set { txtPrompt.Text = value; }
        }

        public bool PurgeSelected
        {
            get { return ckBPurge.Checked; }
        }

        public double PurgeFlowShown
        {
            // Formats with the UI culture, so 2.5 appears as "2,5" under a culture that uses a
            // decimal comma.
            set { lblPurgeFlow.Text = value.ToString(CultureInfo.CurrentUICulture); }
        }

        public string McgvSerial
        {
            get { return txtMcgvSerial.Text; }
        }

        public ComboBoxItemDouble SelectedFlow
        {
            // Null until a non-empty Flows list has been set; the cast holds because SetComboBox
            // is the only shown code that adds items.
            get { return cmbMeasurementFlow.SelectedIndex < 0 ? null : (ComboBoxItemDouble)cmbMeasurementFlow.SelectedItem; }
        }

        public ComboBoxItemDouble SelectedPurgeTime
        {
            get { return cmbPurgeTime.SelectedIndex < 0 ? null : (ComboBoxItemDouble)cmbPurgeTime.SelectedItem; }
        }

        public List<ComboBoxItemDouble> Flows
        {
            set { SetComboBox(cmbMeasurementFlow, value); }
        }

        public List<ComboBoxItemDouble> PurgeTimes
        {
            set { SetComboBox(cmbPurgeTime, value); }
        }

        public List<ComboBoxItemDouble> FlushTimes
        {
            set { SetComboBox(cmbFlushTime, value); }
        }

        /// <summary>
        /// Clearing first stops repeated sets from stacking duplicates; a null or empty list leaves
        /// the box empty with no selection, and otherwise the first item is preselected, so a
        /// three-item list starts at index 0.
        /// </summary>
        private void SetComboBox(ComboBox combo, List<ComboBoxItemDouble> value)
        {
            combo.Items.Clear();

            if (value == null)
                return;

            foreach (var flow in value)
            {
                combo.Items.Add(flow);
            }

            if (combo.Items.Count > 0)
                combo.SelectedIndex = 0;
        }

        /// <summary>
        /// Matches ShowDlgModal's signature so Control.Invoke can run it on the owner form's
        /// thread.
        /// </summary>
        private delegate DialogResult ShowDlgInvoker(Form f);

        /// <summary>
        /// Shows f modally, owned by the first open form. Off that form's thread it re-invokes
        /// itself there. A NullReferenceException or ArgumentOutOfRangeException in that check yields Cancel.
        /// </summary>
        private static DialogResult ShowDlgModal(Form f)
        {
            try
            {
                if (Application.OpenForms[0].InvokeRequired)
                {
                    // On the owner's thread the nested call sees InvokeRequired as false and
                    // reaches ShowDialog; the boxed result from Invoke is unboxed here.
                    return (DialogResult) Application.OpenForms[0].Invoke(new ShowDlgInvoker(ShowDlgModal), f);
                }
            }
            catch (NullReferenceException)
            {
                return DialogResult.Cancel;
            }
            catch (ArgumentOutOfRangeException)
            {
                return DialogResult.Cancel;
            }

            // Blocks until the form closes, for example through a button whose DialogResult is OK
            // or Cancel.
            return f.ShowDialog(Application.OpenForms[0]);
        }

        private void cmbMeasurementFlow_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblFlushFlow.Text = SelectedFlow.Value.ToString(CultureInfo.CurrentUICulture);
        }
    }
}
