/*
 * Fills a details-view list with one row per entry of a module's counter list. RefreshCounters
 * sends the query through the driver and splits each entry into fields. It applies EMFKeyFilter
 * and ShowActiveCountersOnly and looks each key up in the driver's counter table for a localized
 * description and scaling. Setting DeviceDriver or Module refreshes the rows, and setting
 * ColumnHeaders or VisibleSubItems rebuilds the columns. Each row's Tag holds the counter key.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Lists the EMF counters of a module: its counter list (DIAG:LIST "CNT", one entry
    /// "key, name, value[, limit]" each), scaled and described by the driver's counter lookups.
    /// </summary>
    public class EMFCounterListView : ListView
    {
        /// <summary>
        /// Each member's value plus one is its index in ColumnHeaders, after the description at 0:
        /// Value 1, Limit 2, Key 3.
        /// </summary>
        public enum VisibleSubItem
        {
            Value,
            Limit,
            Key
        }

        private IxteVexDevDrv deviceDriver;
        private LC1100Module module;
        private VisibleSubItem[] visibleSubItems = { VisibleSubItem.Value, VisibleSubItem.Limit, VisibleSubItem.Key };
        private string[] columnHeaders = { "Description", "Value", "Limit", "Key" };

        public EMFCounterListView()
        {
            View = View.Details;
            FullRowSelect = true;
            Culture = CultureInfo.CurrentCulture;
            EMFKeyFilter = new string[0];
            RebuildColumns();
        }

        /// <summary>Headers of the description, value, limit and key columns.</summary>
        public string[] ColumnHeaders
        {
            get { return columnHeaders; }
            set { columnHeaders = value; RebuildColumns(); }
        }

        public VisibleSubItem[] VisibleSubItems
        {
            get { return visibleSubItems; }
            set { visibleSubItems = value; RebuildColumns(); }
        }

        public CultureInfo Culture { get; set; }

        public bool DefaultContextMenuEnabled { get; set; }

        /// <summary>Keys to list; empty lists all.</summary>
        public string[] EMFKeyFilter { get; set; }

        /// <summary>Lists only counters that have a limit.</summary>
        public bool ShowActiveCountersOnly { get; set; }

        public IxteVexDevDrv DeviceDriver
        {
            get { return deviceDriver; }
            set { deviceDriver = value; RefreshCounters(); }
        }

        public LC1100Module Module
        {
            get { return module; }
            set { module = value; RefreshCounters(); }
        }

        /// <summary>Reads the module's counters anew.</summary>
        public void RefreshCounters()
        {
            Items.Clear();
            // Items are cleared first. A missing driver or module, a rejected reply or an empty
            // data set therefore leaves an empty list; until both properties are set nothing is
            // shown.
            if (deviceDriver == null || module == null)
                return;
            LCReplyData reply = deviceDriver.Send(module, "DIAG:LIST \"CNT\"");
            LCDiagData diag = reply != null && reply.IsAcceptedCommand ? reply.AdditionalLabDeviceData as LCDiagData : null;
            if (diag == null || diag.Data.Count == 0)
                return;
            // Keyed by counter ID. The IDs must be unique, since ToDictionary throws on a
            // duplicate.
            Dictionary<string, LC1100Counter> counters = deviceDriver.GetModuleCounters(module).ToDictionary(c => c.ID);
            foreach (string entry in diag.Data[0].Values)
            {
                // Example: the entry PUMP1, "Seal wear", 1500, 2000 gives key PUMP1, name Seal
                // wear, value 1500 and limit 2000. An entry with three fields has no limit.
                string[] fields = entry.Split(',').Select(f => f.Trim().Trim('"')).ToArray();
                string key = fields[0];
                string limit = fields.Length > 3 ? fields[3] : string.Empty;
                if ((EMFKeyFilter.Length > 0 && !EMFKeyFilter.Contains(key)) || (ShowActiveCountersOnly && string.IsNullOrEmpty(limit)))
                    continue;
                counters.TryGetValue(key, out LC1100Counter counter);
                string value = fields.Length > 2 ? Scaled(fields[2], counter) : string.Empty;
                // The text falls back from the driver's localized description to the entry's name
                // field, then to the key.
                ListViewItem item = new ListViewItem(counter?.DescriptionLocalized ?? (fields.Length > 1 ? fields[1] : key)) { Tag = key };
                // One sub-item per VisibleSubItems member, in the same order as the columns
                // RebuildColumns made.
                foreach (VisibleSubItem sub in visibleSubItems)
                    item.SubItems.Add(sub == VisibleSubItem.Value ? value : sub == VisibleSubItem.Limit ? Scaled(limit, counter) : key);
                Items.Add(item);
            }
        }

        /// <summary>
        /// Returns the raw text when no counter is known, its denominator is zero or the text is
        /// not an invariant-culture number, so an empty limit stays empty. Example: 2500 with
        /// numerator 1 and denominator 1000 gives 2.5 in Culture, a space and the scaled unit.
        /// </summary>
        private string Scaled(string raw, LC1100Counter counter)
        {
            if (counter == null || counter.ScalingDenominator == 0 || !double.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                return raw;
            return (value * counter.ScalingNumerator / counter.ScalingDenominator).ToString(Culture) + " " + counter.ScaledUnitLocalized;
        }

        private void RebuildColumns()
        {
            Columns.Clear();
            Columns.Add(columnHeaders.Length > 0 ? columnHeaders[0] : string.Empty, 200);
            foreach (VisibleSubItem sub in visibleSubItems)
            {
                // When ColumnHeaders is too short, the member name serves as header: with two
                // headers, Limit (index 2) shows as "Limit".
                int index = (int)sub + 1;
                Columns.Add(index < columnHeaders.Length ? columnHeaders[index] : sub.ToString(), 90);
            }
        }
    }
}
