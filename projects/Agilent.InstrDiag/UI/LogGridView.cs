using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// The logs and results of the logs screen: a block for each system (its name over a grid of
    /// its entries). A chosen or double-clicked entry is passed on.
    /// </summary>
    public class LogGridView : Panel
    {
        private readonly List<ILogResult> data = new List<ILogResult>();

        public event IResultHandler LogSelected;
        public event IResultHandler LogDoubleClick;

        public LogGridView()
        {
            AutoScroll = true;
            BackColor = Color.White;
        }

        /// <summary>
        /// The lab data the systems come from.
        /// </summary>
        public IObserveData LogDataSource { get; set; }

        /// <summary>
        /// The entries shown.
        /// </summary>
        public List<ILogResult> Data
        {
            get { return new List<ILogResult>(data); }
        }

        /// <summary>
        /// Shows the entries of each system (the key); with timeCol the time of each entry too.
        /// </summary>
        public void SetData(Dictionary<string, List<ILogResult>> logs, bool timeCol)
        {
            SuspendLayout();
            foreach (Control c in Controls.Cast<Control>().ToList())
            {
                c.Dispose();
            }
            Controls.Clear();
            data.Clear();
            foreach (KeyValuePair<string, List<ILogResult>> system in logs.OrderByDescending(s => s.Key))
            {
                List<ILogResult> entries = system.Value.OrderByDescending(l => l.TimeStamp).ToList();
                data.AddRange(entries);
                RowControlLog rows = new RowControlLog { Dock = DockStyle.Top };
                rows.SetData(entries, timeCol, system.Key);
                rows.LogSelected += (s, e) =>
                {
                    foreach (RowControlLog other in Controls.OfType<RowControlLog>().Where(o => o != s))
                    {
                        other.ClearSelection();
                    }
                    LogSelected?.Invoke(this, e);
                };
                rows.LogDoubleClick += (s, e) => LogDoubleClick?.Invoke(this, e);
                Controls.Add(rows);
                Label header = new Label { Text = system.Key, Dock = DockStyle.Top, Height = 24, Font = new Font(Font, FontStyle.Bold), BackColor = VisualStyle.TreeHeader.ColBack, TextAlign = ContentAlignment.MiddleLeft };
                Controls.Add(header);
            }
            ResumeLayout();
        }
    }
}
