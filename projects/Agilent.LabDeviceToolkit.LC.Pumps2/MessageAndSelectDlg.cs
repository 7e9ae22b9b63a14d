/*
 * Runs a modal dialog that shows a read-only message, a free-text input box and a drop-down of
 * tagged items, with OK and Cancel buttons that close it with those results. Callers set the text
 * properties and the item list, show the dialog, then read InputBoxValue and Selected.
 * ShowDlgModal shows a form modally on the thread of the first open form, which also becomes its
 * owner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
    public partial class MessageAndSelectDlg : System.Windows.Forms.Form
    {
        public MessageAndSelectDlg()
        {

            //This call is required by the Windows Form Designer.
            InitializeComponent();
            // With DropDownList the user can only pick one of the added items and cannot type free
            // text.
            this.cmBoxSelection.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region public properties
        public string Message
        {
            get { return this.txtPrompt.Text; }
            set { this.txtPrompt.Text = value; }
        }

        public string Caption
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        public string ComboboxTitle
        {
            get { return this.lblSelection.Text; }
            set { this.lblSelection.Text = value; }
        }

        public string InputBoxTitle
        {
            get { return this.lblTxtInput.Text; }
            set { this.lblTxtInput.Text = value; }
        }

        public string InputBoxValue
        {
            get { return this.txtInput.Text; }
            set { this.txtInput.Text = value; }
        }
       
        public List<TaggedComboBoxItem> ComboBoxItems
        {
            set {
                // Clearing first makes each assignment replace the whole list, so a null or empty
                // list leaves no selection and SelectedIndex at -1.
                this.cmBoxSelection.Items.Clear();

                if (value == null)
                    return;

                 foreach(TaggedComboBoxItem item in value)
                    this. cmBoxSelection.Items.Add(item);

                // select 1st item
                if (this.cmBoxSelection.Items.Count > 0)
                    this.cmBoxSelection.SelectedIndex = 0;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return cmBoxSelection.SelectedIndex;
            }
        }

        public TaggedComboBoxItem Selected
        {
            get
            {
                // An index of -1 means nothing is selected, for example after an empty list was
                // assigned.
                if (cmBoxSelection.SelectedIndex < 0)
                    return null;
                return (TaggedComboBoxItem)cmBoxSelection.SelectedItem;
            }
        }

        private delegate DialogResult ShowDlgInvoker(Form f);

        private static DialogResult ShowDlgModal(Form f)
        {
            try
            {
                // From another thread the method calls itself again on the first open form's
                // thread and returns that result; on that thread InvokeRequired is false, so it
                // reaches ShowDialog.
                if (Application.OpenForms[0].InvokeRequired == true)
                    return (DialogResult)Application.OpenForms[0].Invoke(new ShowDlgInvoker(ShowDlgModal), new Object[] { f });
            }
            catch (NullReferenceException)
            {
                return DialogResult.Cancel;
            }
            catch (ArgumentOutOfRangeException)
            {
                // No open form: handled as if the user pressed Cancel.
                return DialogResult.Cancel;
            }

            // The first open form is the owner, so the dialog stays in front of it.
            return f.ShowDialog(Application.OpenForms[0]);
        }
        #endregion public properties
    }
}
