/*
 * Tests the auto-filter grid end to end. It binds a four-row table to an AutoFilterDataGridView on
 * a shown form and opens the Module column's filter with a reflected header mouse-down. A timer
 * answers the filter box that opens, and the test checks the rows left. It then checks that
 * settings taken from the grid, reapplied after the filter is removed, leave the same rows.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.InstrDiag.UIShared;
using InstrDiag.Tests.Core;
using Xunit;

namespace InstrDiag.Tests.Shell
{
    [Collection(AppDataCollection.Name)]
    public class FilterGridTests
    {
        [Fact]
        public void ColumnFilterKeepsTheCheckedValuesAndComesBackFromItsSettings()
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Module", typeof(string));
            table.Rows.Add(1, "Pump");
            table.Rows.Add(2, "Sampler");
            table.Rows.Add(3, "Pump");
            // The null module is what gives the list its "(Blanks)" entry, which the tick below
            // expects between "(Select All)" and the module names.
            table.Rows.Add(4, null);
            var source = new BindingSource(table, null);
            using (var form = new Form())
            {
                var grid = new AutoFilterDataGridView { Dock = DockStyle.Fill };
                form.Controls.Add(grid);
                grid.DataSource = source;
                form.Show();

                // The user opens the filter of the module column, unchecks "Pump" and confirms.
                DataGridViewColumn module = grid.Columns["Module"];
                var header = (DataGridViewAutoFilterColumnHeaderCell)module.HeaderCell;
                var answered = false;
                // The header mouse-down below runs on this thread and only returns once the filter
                // box is dealt with, so the box is answered from timer ticks every 50 ms; each
                // tick that finds no box returns and waits for the next one.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    // The box is matched by its type's name and by being visible.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "AutoFilterBox");
                    if (box == null)
                        return;
                    timer.Stop();
                    CheckedListBox values = ShellKit.Field<CheckedListBox>(box, "filterListBox");
                    Assert.Equal(new[] { "(Select All)", "(Blanks)", "Pump", "Sampler" }, values.Items.Cast<object>().Select(Convert.ToString));
                    // With "Pump" unchecked, "Sampler" and "(Blanks)" stay checked, so rows 2 and
                    // 4 remain: Id 2 is Sampler and Id 4 has a null module.
                    values.SetItemChecked(values.Items.IndexOf("Pump"), false);
                    answered = true;
                    ShellKit.Field<Button>(box, "okButton").PerformClick();
                };
                timer.Start();
                // The press point is 8 pixels inside the header's right edge, at half the header's
                // height.
                typeof(DataGridViewColumnHeaderCell).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(header, new object[] { new DataGridViewCellMouseEventArgs(module.Index, -1, module.Width - 8, grid.ColumnHeadersHeight / 2, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
                timer.Dispose();
                // False here means no tick ever found the box, so the filter's choices were never
                // made.
                Assert.True(answered);
                Assert.Equal(new object[] { 2, 4 }, source.Cast<DataRowView>().Select(r => r["Id"]));

                // The settings stored, the filter removed, and the stored settings applied again.
                var settings = grid.GetAutoFilterSettings();
                grid.RemoveAutoFilter();
                // All four rows are back once the filter is removed.
                Assert.Equal(4, source.Count);
                grid.SetAutoFilterSettings(settings);
                // Setting the stored settings alone is not asserted; the rows are only checked
                // after they are applied.
                grid.ApplyCurrentAutoFilterSettings();
                Assert.Equal(new object[] { 2, 4 }, source.Cast<DataRowView>().Select(r => r["Id"]));
            }
        }
    }
}
