/*
 * Shows procedure steps in a headerless two-column list, with the step text first and the state
 * second. AddStep appends a row and returns its index, and SetState and StepActivated use that
 * same index. SetState writes the state name, colours Error and AbortedByUser red and Warning dark
 * orange, and bolds Processing and UserInteraction.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.TaskList
{
    /// <summary>
    /// Shows the steps of a task list procedure one row each, with the state of each step.
    /// </summary>
    public class ProcedureView : UserControl
    {
        public enum ViewState
        {
            /// <summary>
            /// None shows as a blank state cell, and every other value shows its enum name.
            /// </summary>
            None,
            Processing,
            OK,
            Warning,
            Error,
            Skipped,
            AbortedByUser,
            UserInteraction,
            Unspecified
        }

        private readonly ListView list;

        /// <summary>Raised with the row of the step the user double-clicks.</summary>
        public event EventHandler<int> StepActivated;

        public ProcedureView()
        {
            list = new ListView
            {
                Dock = DockStyle.Fill,
                View = View.Details,
                HeaderStyle = ColumnHeaderStyle.None,
                FullRowSelect = true,
                BorderStyle = BorderStyle.None
            };
            list.Columns.Add(string.Empty, 260);
            list.Columns.Add(string.Empty, 110);
            Controls.Add(list);
            // ItemActivate fires on the list's activation gesture, by default a double-click or
            // Enter, and passes the focused row's index.
            list.ItemActivate += (s, e) =>
            {
                if (list.FocusedItem != null)
                    StepActivated?.Invoke(this, list.FocusedItem.Index);
            };
        }

        /// <summary>Adds a step and returns its row.</summary>
        public int AddStep(string text)
        {
            ListViewItem item = new ListViewItem(text);
            item.SubItems.Add(string.Empty);
            list.Items.Add(item);
            return item.Index;
        }

        public void Clear()
        {
            list.Items.Clear();
        }

        public void SetState(int index, ViewState state)
        {
            // An index with no row is ignored without raising an error.
            if (index < 0 || index >= list.Items.Count)
                return;
            ListViewItem item = list.Items[index];
            item.SubItems[1].Text = state == ViewState.None ? string.Empty : state.ToString();
            item.ForeColor = state == ViewState.Error || state == ViewState.AbortedByUser ? Color.Red
                : state == ViewState.Warning ? Color.DarkOrange : ForeColor;
            // Each call for Processing or UserInteraction creates a new bold Font from the
            // control's font, and other states reset the row to the control's font.
            item.Font = state == ViewState.Processing || state == ViewState.UserInteraction ? new Font(Font, FontStyle.Bold) : Font;
        }
    }
}
