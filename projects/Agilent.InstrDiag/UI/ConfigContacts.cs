/*
 * Edits five traceability settings through labelled text boxes whose index order fixes the
 * mapping: company, user name, telephone, e-mail and report title. Load copies the settings into
 * the boxes and clears the change flag, any edit sets the flag and enables Save, and Save writes
 * the boxes back and persists them. The host calls EnteringScreen to reload and LeavingScreen to
 * offer saving, discarding or staying while edits are pending.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;

    /// <summary>
    /// The traceability page of the configuration: the company and the contact that reports
    /// carry (name, phone, e-mail) and the title of the status report. Leaving with changes asks
    /// whether to save them.
    /// </summary>
    public class ConfigContacts : UserControl, IConfigScreen
    {
        private readonly DaidalosMainForm app;
        private readonly TextBox[] boxes = new TextBox[5];
        private readonly Button btnSave = new Button { Text = "Save", Location = new Point(160, 156), Name = "btnSave" };
        private bool changed;

        public ConfigContacts(DaidalosMainForm app)
        {
            this.app = app;
            // The labels line up by index with boxes, and Load and Save use the same index order,
            // so adding a field means changing all three.
            string[] labels = { "Company", "Name", "Phone", "E-mail", "Report title" };
            for (int i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(12, 16 + i * 28), AutoSize = true });
                boxes[i] = new TextBox { Location = new Point(160, 12 + i * 28), Width = 300, Name = "tb" + i };
                Controls.Add(boxes[i]);
            }
            Controls.Add(btnSave);
            btnSave.Click += (s, e) => Save();
            Load();
        }

        private new void Load()
        {
            boxes[0].Text = AppSet.Settings.CustomerCompanyName;
            boxes[1].Text = AppSet.Settings.StatusReportUserName;
            boxes[2].Text = AppSet.Settings.StatusReportTelephoneNumber;
            boxes[3].Text = AppSet.Settings.StatusReportEMailAdress;
            boxes[4].Text = AppSet.Settings.StatusReportTitle;
            foreach (TextBox box in boxes)
            {
                // Removing before adding keeps one handler per box however often Load runs, since
                // EnteringScreen and the No answer call it again.
                box.TextChanged -= Box_TextChanged;
                box.TextChanged += Box_TextChanged;
            }
            // On reloads the handler is already attached, so setting Text above marks the page
            // changed; resetting here undoes that.
            changed = false;
            btnSave.Enabled = false;
        }

        private void Box_TextChanged(object sender, EventArgs e)
        {
            changed = true;
            btnSave.Enabled = true;
        }

        public void Save()
        {
            AppSet.Settings.CustomerCompanyName = boxes[0].Text;
            AppSet.Settings.StatusReportUserName = boxes[1].Text;
            AppSet.Settings.StatusReportTelephoneNumber = boxes[2].Text;
            AppSet.Settings.StatusReportEMailAdress = boxes[3].Text;
            // The title-modified flag is set only when the title differs, so saving other fields
            // leaves it as it was.
            if (AppSet.Settings.StatusReportTitle != boxes[4].Text)
            {
                AppSet.Settings.StatusReportTitle = boxes[4].Text;
                AppSet.Settings.StatusReportTitleModified = true;
            }
            AppSet.Save();
            changed = false;
            btnSave.Enabled = false;
        }

        public void EnteringScreen()
        {
            Load();
        }

        /// <summary>
        /// With unsaved changes the user saves, drops them, or stays.
        /// </summary>
        public void LeavingScreen(ref bool canLeave)
        {
            if (!changed)
            {
                return;
            }
            switch (MessageBox.Show(this, Strings.ContactsUserInformationChangedSaveOrDiscard, Strings.ContactsUserInformationChangedSave, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    Save();
                    break;
                case DialogResult.No:
                    // Reloading from the settings throws away the edits and clears the flag, so
                    // leaving goes ahead.
                    Load();
                    break;
                // Cancel or closing the box keeps the user on the page.
                default:
                    canLeave = false;
                    break;
            }
        }
    }
}
