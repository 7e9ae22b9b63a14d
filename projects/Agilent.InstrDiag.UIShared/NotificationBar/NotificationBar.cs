/*
 * Keeps notification rows, each pairing a message with the panel that shows it, and changes them
 * only on the UI thread, handing calls from other threads over with BeginInvoke. Showing a message
 * first removes rows with the same non-empty Id, then builds and records a panel and, when Timeout
 * is positive, starts a one-shot timer. The close button, the timer and RemoveNotifications all
 * end in Remove, which disposes the panels and hides the bar once no row is left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIShared.NotificationBar
{
    /// <summary>
    /// A strip at the top of its parent that lists notifications, one row each: the text in the
    /// severity's colour, the message's action buttons and a close button. A message with the Id
    /// of a shown one replaces it; a message with a Timeout goes away after that many
    /// milliseconds. The bar hides itself while it holds no message.
    /// </summary>
    public class NotificationBar : UserControl
    {
        /// <summary>
        /// Rows are kept in the order they were added; RemoveNotification matches the key by
        /// reference.
        /// </summary>
        private readonly List<KeyValuePair<NotificationMessage, Panel>> rows = new List<KeyValuePair<NotificationMessage, Panel>>();

        public NotificationBar()
        {
            Dock = DockStyle.Top;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Visible = false;
        }

        /// <summary>
        /// The messages shown, oldest first.
        /// </summary>
        public List<NotificationMessage> Messages
        {
            // ConvertAll builds a new list, so changing the returned list leaves the bar
            // untouched.
            get { return rows.ConvertAll(r => r.Key); }
        }

        public void ShowNotification(NotificationMessage message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<NotificationMessage>(ShowNotification), message);
                return;
            }
            if (!string.IsNullOrEmpty(message.Id))
            {
                // Called directly because this line already runs on the UI thread, so the old row
                // is gone before the new one is added; the replaced message's timer later finds
                // nothing to remove.
                RemoveNotifications(message.Id);
            }
            Panel row = new Panel { Dock = DockStyle.Top, Height = 32, BackColor = BackColorOf(message.Severity), Padding = new Padding(4) };
            Button close = new Button { Text = "X", Dock = DockStyle.Right, Width = 28, FlatStyle = FlatStyle.Flat };
            close.Click += (s, e) => RemoveNotification(message);
            row.Controls.Add(new Label { Text = message.Message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true });
            row.Controls.Add(close);
            // A null ActionButtons array gives a row with no action buttons.
            foreach (ActionButton action in message.ActionButtons ?? new ActionButton[0])
            {
                Button button = new Button { Text = action.Text, Dock = DockStyle.Right, AutoSize = true };
                // A button whose Callback is null does nothing when pressed.
                button.Click += (s, e) => action.Callback?.Invoke(message);
                row.Controls.Add(button);
            }
            rows.Add(new KeyValuePair<NotificationMessage, Panel>(message, row));
            Controls.Add(row);
            // BringToFront puts the new row first in the z-order, so top docking places it below
            // the rows already shown.
            row.BringToFront();
            Visible = true;
            if (message.Timeout > 0)
            {
                Timer timer = new Timer { Interval = message.Timeout };
                timer.Tick += (s, e) =>
                {
                    // Disposing the timer in its first Tick makes it fire once; if the user
                    // already closed the row, RemoveNotification finds nothing and only updates
                    // Visible.
                    timer.Dispose();
                    RemoveNotification(message);
                };
                timer.Start();
            }
        }

        public void RemoveNotification(NotificationMessage message)
        {
            // This is reference equality, so closing a message object that was shown twice without
            // an Id removes both rows.
            Remove(r => r.Key == message);
        }

        /// <summary>
        /// Removes the shown messages with the given Id.
        /// </summary>
        public void RemoveNotifications(string id)
        {
            // A null id matches the rows whose Id is null.
            Remove(r => r.Key.Id == id);
        }

        private void Remove(Predicate<KeyValuePair<NotificationMessage, Panel>> match)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<Predicate<KeyValuePair<NotificationMessage, Panel>>>(Remove), match);
                return;
            }
            // FindAll returns a separate list, which lets the loop remove items from rows.
            foreach (KeyValuePair<NotificationMessage, Panel> row in rows.FindAll(match))
            {
                rows.Remove(row);
                Controls.Remove(row.Value);
                row.Value.Dispose();
            }
            Visible = rows.Count > 0;
        }

        private static Color BackColorOf(MessageSeverity severity)
        {
            switch (severity)
            {
                case MessageSeverity.Error:
                    return Color.FromArgb(250, 166, 166);
                case MessageSeverity.Warning:
                    return Color.FromArgb(252, 217, 191);
                case MessageSeverity.Success:
                    return Color.FromArgb(204, 235, 197);
                // Info, and any value not listed above, takes this colour.
                default:
                    return Color.FromArgb(222, 235, 247);
            }
        }
    }
}
