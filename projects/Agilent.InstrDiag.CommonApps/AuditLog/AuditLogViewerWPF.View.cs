/*
 * Builds a filter bar and a five-column list over one AuditLogCollection, which is both the list's
 * ItemsSource and the holder of every filter. The node, user and facility boxes list an All item,
 * then the values found in the controller's entries when the control is created. Each selection,
 * date change or Refresh click only sets a property on the collection or calls it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.CommonApps.Resources;

namespace Agilent.InstrDiag.CommonApps.AuditLog
{
    /// <summary>
    /// The WPF list of the audit log with its filter bar (node, user, facility, date range) over an
    /// AuditLogCollection. AuditlogViewer hosts it in an ElementHost.
    /// </summary>
    public class AuditLogViewerWPF : UserControl
    {
        private readonly AuditLogCollection rows = new AuditLogCollection(AuditLogController.Instance);

        public AuditLogViewerWPF()
        {
            var entries = AuditLogController.Instance.Entries;
            var bar = new WrapPanel();
            // Each box's choices are fixed at construction, so nodes, users or facilities logged
            // later do not appear in it.
            bar.Children.Add(Filter(new[] { NodeFilterItem.All }.Concat(entries.Select(e => e.Node).Distinct().Select(n => new NodeFilterItem(n))), i => rows.NodeFilter = (NodeFilterItem)i));
            // Users are grouped by identifier, and the display name comes from the first entry of
            // each group, so an identifier logged under several names shows only one.
            bar.Children.Add(Filter(new[] { UserFilterItem.All }.Concat(entries.GroupBy(e => e.UserIdentifier).Select(g => new UserFilterItem(g.Key, g.First().UserDisplayName))), i => rows.UserFilter = (UserFilterItem)i));
            bar.Children.Add(Filter(new[] { FacilityFilterItem.All }.Concat(entries.Select(e => e.FacilityIdentifier).Distinct().Select(f => new FacilityFilterItem(f))), i => rows.FacilityFilter = (FacilityFilterItem)i));
            var start = new DatePicker();
            // Clearing a picker passes null as the filter value.
            start.SelectedDateChanged += (s, e) => rows.StartDateFilter = start.SelectedDate;
            var end = new DatePicker();
            end.SelectedDateChanged += (s, e) => rows.EndDateFilter = end.SelectedDate;
            var refresh = new Button { Content = Strings.AuditLogRefreshed };
            refresh.Click += (s, e) => rows.Refresh();
            bar.Children.Add(start);
            bar.Children.Add(end);
            bar.Children.Add(refresh);

            var grid = new GridView();
            var image = new FrameworkElementFactory(typeof(Image));
            // The severity column shows an Image bound to SeverityImage; the template is built
            // with a FrameworkElementFactory because it is made in code.
            image.SetBinding(Image.SourceProperty, new Binding(nameof(AuditLogRow.SeverityImage)));
            grid.Columns.Add(new GridViewColumn { CellTemplate = new DataTemplate { VisualTree = image }, Width = 24 });
            grid.Columns.Add(new GridViewColumn { DisplayMemberBinding = new Binding(nameof(AuditLogRow.Date)) });
            grid.Columns.Add(new GridViewColumn { DisplayMemberBinding = new Binding(nameof(AuditLogRow.Node)) });
            grid.Columns.Add(new GridViewColumn { DisplayMemberBinding = new Binding(nameof(AuditLogRow.User)) });
            grid.Columns.Add(new GridViewColumn { DisplayMemberBinding = new Binding(nameof(AuditLogRow.Message)) });
            var list = new ListView { View = grid, ItemsSource = rows };

            var panel = new DockPanel();
            DockPanel.SetDock(bar, Dock.Top);
            panel.Children.Add(bar);
            panel.Children.Add(list);
            Content = panel;
        }

        private static ComboBox Filter(System.Collections.Generic.IEnumerable<object> items, System.Action<object> select)
        {
            // SelectedIndex is set before the handler is attached, so the initial All pick does
            // not call select.
            var box = new ComboBox { ItemsSource = items.ToList(), SelectedIndex = 0, MinWidth = 120 };
            box.SelectionChanged += (s, e) => select(box.SelectedItem);
            return box;
        }
    }
}
