/*
 * Shows the names of the given processes in a list and, when the terminate button is clicked,
 * kills each one and waits briefly for it to exit; the button's DialogResult of OK is then set on
 * the form. Cancel or Escape leaves every process running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace Agilent.InstrDiag.Lax.Installer
{
    /// <summary>
    /// Lists the running programs of a package and ends them when the user agrees.
    /// </summary>
    public class TerminateProcesses : Form
    {
        private readonly List<Process> processes;

        public TerminateProcesses(List<Process> processes)
        {
            // The caller's list object is kept as is, so ok_Click ends whatever that list holds
            // when the button is clicked.
            this.processes = processes;
            Text = Strings.TerminateProcessesTitle;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, 200);
            ListBox list = new ListBox { Dock = DockStyle.Fill };
            foreach (Process process in processes)
            {
                list.Items.Add(process.ProcessName);
            }
            Button ok = new Button { Text = Strings.TerminateButtonText, DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button cancel = new Button { Text = Strings.CancelButtonText, DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            ok.Click += new EventHandler(ok_Click);
            Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(list);
            Controls.Add(buttons);
            CancelButton = cancel;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            foreach (Process process in processes)
            {
                try
                {
                    // Any exception from Kill or WaitForExit is swallowed, so the loop still goes
                    // on to the remaining processes.
                    process.Kill();
                    // Waits at most five seconds per process and ignores whether it exited, so
                    // three slow processes can block the click for up to fifteen seconds.
                    process.WaitForExit(5000);
                }
                catch (Exception)
                {
                    // the process has ended by itself
                }
            }
        }
    }
}
