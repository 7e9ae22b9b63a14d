/*
 * Lists the ids that AppController reports as not assigned, lets the user tick some, and after a
 * Yes/No confirmation deletes every device file whose name maps to a ticked id. Files that cannot
 * be deleted because of I/O or permission errors are collected and reported together in one error
 * message. The form closes with OK in either case.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Ctrl;

namespace Agilent.InstrDiag.UI
{
    using Strings = Agilent.InstrDiag.Resources.Strings;

    /// <summary>
    /// Deletes the data of modules that belong to no system any more (their device files), so
    /// that they no longer count against the module allowance.
    /// </summary>
    public class RemoveHWMod : Form
    {
        /// <summary>
        /// CheckOnClick lets a single click tick an entry. The items are the plain id strings,
        /// which Delete_Click casts back to string.
        /// </summary>
        private readonly CheckedListBox lbModules = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "lbModules" };
        private readonly Button btnDelete = new Button { Text = Strings.RemoveDevDelete, Dock = DockStyle.Bottom, Name = "btnDelete" };

        public RemoveHWMod()
        {
            Text = Strings.RemoveDevDelete;
            Size = new Size(360, 400);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(lbModules);
            Controls.Add(btnDelete);
            // The list is filled once, at construction, and is not refreshed while the form is
            // open.
            foreach (string id in AppController.Instance.GetNotAssignedDevices())
            {
                lbModules.Items.Add(id);
            }
            btnDelete.Click += Delete_Click;
        }

        private void Delete_Click(object sender, EventArgs e)
        {
            List<string> ids = lbModules.CheckedItems.Cast<string>().ToList();
            // With nothing ticked the click does nothing and the form stays open.
            if (ids.Count == 0)
            {
                return;
            }
            // The question text depends on the count, e.g. two ticked ids select the plural text.
            string question = ids.Count == 1 ? Strings.RemoveDevPermSingular : Strings.RemoveDevPermPlural;
            if (MessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
            {
                return;
            }
            List<string> failed = new List<string>();
            // Each device file whose name DeviceHelper maps to a ticked id is deleted, so one id
            // can remove more than one file.
            foreach (FileInfo file in FileController.Instance.GetAllDevFiles().Where(f => ids.Contains(DeviceHelper.GetDevId(f.Name))))
            {
                try
                {
                    file.Delete();
                }
                catch (IOException)
                {
                    failed.Add(file.Name);
                }
                catch (UnauthorizedAccessException)
                {
                    failed.Add(file.Name);
                }
            }
            // The failure text is followed by the names of the files that could not be deleted,
            // one per line.
            if (failed.Count > 0)
            {
                MessageBox.Show(this, Strings.RemoveDevFail + Environment.NewLine + string.Join(Environment.NewLine, failed), Strings.RemoveDevFailHead, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
