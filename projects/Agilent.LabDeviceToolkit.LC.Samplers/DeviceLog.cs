/*
 * Records device log entries and lists them in a grid. A DeviceLogEntry stamps the local time,
 * turns its category name into a spaced Action label and picks a row colour from the category.
 * DeviceLogViewer.AddLog(entry) passes the entry's Action, Result and colour to the general AddLog
 * overload. That overload adds a row with a running number, the current time, the action and the
 * result, then scrolls to it. Clear empties the list and restarts the numbering at 1.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    /// <summary>
    /// One line of a tool's device log: what happened (Action, the kind of entry) and its outcome
    /// (Result, the message), with the time and the colour the kind is shown in.
    /// </summary>
    public class DeviceLogEntry
    {
        public enum CategoryType
        {
            UserInteraction,
            UserInteractionInformation,
            UserInteractionError,
            DeviceReplyAccepted,
            DeviceReplyError,
            DeviceReplyImpossible,
            DeviceReplyTimeout,
            DeviceError,
            DeviceStateChanged
        }

        public DeviceLogEntry(CategoryType category, string message)
        {
            Category = category;
            Time = DateTime.Now;
            // The lookarounds insert a space only between a lower-case letter and a following
            // capital, so DeviceReplyTimeout becomes "Device Reply Timeout".
            Action = Regex.Replace(category.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
            // A null message is stored as an empty string, so Result is never null.
            Result = message ?? string.Empty;
        }

        public CategoryType Category { get; private set; }

        public DateTime Time { get; private set; }

        public string Action { get; private set; }

        public string Result { get; private set; }

        /// <summary>The colour an entry of this kind is shown in.</summary>
        public Color BackColor
        {
            get
            {
                // UserInteraction, UserInteractionInformation and DeviceStateChanged fall to the
                // default case and get Color.Empty, which the viewer treats as "keep the list's
                // own colour".
                switch (Category)
                {
                    case CategoryType.DeviceReplyAccepted:
                        return Color.Honeydew;
                    case CategoryType.DeviceReplyError:
                    case CategoryType.DeviceReplyImpossible:
                    case CategoryType.DeviceReplyTimeout:
                    case CategoryType.DeviceError:
                    case CategoryType.UserInteractionError:
                        return Color.MistyRose;
                    default:
                        return Color.Empty;
                }
            }
        }
    }

    /// <summary>Lists a tool's device log entries, the newest at the bottom.</summary>
    public class DeviceLogViewer : UserControl
    {
        private readonly ListView list;
        /// <summary>
        /// Running row number, incremented before it is used so the first row is 1; only Clear
        /// resets it.
        /// </summary>
        private int entries;

        public DeviceLogViewer()
        {
            list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            list.Columns.Add("#", 40);
            list.Columns.Add(string.Empty, 70);
            list.Columns.Add(string.Empty, 160);
            list.Columns.Add(string.Empty, 300);
            Controls.Add(list);
        }

        /// <summary>Whether the entries are numbered.</summary>
        [DefaultValue(true)]
        public bool ShowEntryNumber
        {
            // Hiding is done by a zero column width, so the number column and its values stay in
            // every row.
            get { return list.Columns[0].Width > 0; }
            set { list.Columns[0].Width = value ? 40 : 0; }
        }

        /// <summary>The number of entries.</summary>
        public int Count { get { return list.Items.Count; } }

        public void AddLog(DeviceLogEntry entry)
        {
            // Color.Empty as the fore colour leaves the list's default text colour.
            AddLog(entry.Action, entry.Result, Color.Empty, entry.BackColor);
        }

        public void AddLog(string action, string result, Color foreColor, Color backColor)
        {
            // The time column is taken when the row is added, shown with the culture's long time
            // pattern ("T").
            ListViewItem item = new ListViewItem(new[] { (++entries).ToString(CultureInfo.CurrentCulture), DateTime.Now.ToString("T", CultureInfo.CurrentCulture), action, result });
            // An empty colour is skipped so the item keeps the ListView's default instead of an
            // empty colour.
            if (!foreColor.IsEmpty)
                item.ForeColor = foreColor;
            if (!backColor.IsEmpty)
                item.BackColor = backColor;
            list.Items.Add(item);
            // Scrolls the new row into view, so the newest entry stays visible.
            item.EnsureVisible();
        }

        public void Clear()
        {
            list.Items.Clear();
            // Resetting the counter together with the items makes the next row number 1 again.
            entries = 0;
        }
    }
}
