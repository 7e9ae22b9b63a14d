/*
 * Shows the EMF counters of a lab system's LC modules, grouped by module. The constructor builds
 * an empty scrolling panel and then starts one LcEmfQueryWorker for each connected instrument.
 * When a worker reports WorkDone, ShowCounters turns its result into EMFDevice entries. It adds
 * each entry both to Data and, through CreateDeviceView, to the panel. Because the handler adds
 * controls to devicesPanel, WorkDone must arrive on the UI thread.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Agilent.InstrDiag.Common;
using Agilent.LabDeviceToolkit.IO;

namespace Agilent.InstrDiag.LcAddon.LcScreens.EMF
{
    /// <summary>
    /// The content (WPF) of the EMF screen: for each LC module of the system its EMF counters,
    /// each with its value, its limit and a bar of how much of the limit is used. The counters are
    /// read from the modules (LcEmfQueryWorker) when the screen opens.
    /// </summary>
    public class EMFScreenContent : UserControl
    {
        private readonly ILabSystem system;
        private readonly StackPanel devicesPanel;
        private readonly EMFScreenData data;

        public EMFScreenContent(ILabSystem system)
        {
            this.system = system;
            data = new EMFScreenData { Devices = new List<EMFDevice>() };
            devicesPanel = new StackPanel { Margin = new Thickness(8) };
            Content = new ScrollViewer { Content = devicesPanel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            // The query starts only after devicesPanel and data exist, because the completion
            // handlers add to both.
            QueryCounters();
        }

        /// <summary>
        /// The modules and counters shown.
        /// </summary>
        public EMFScreenData Data
        {
            get { return data; }
        }

        private void QueryCounters()
        {
            // Without a system, no worker starts, the panel stays blank and Data.Devices stays an
            // empty list.
            if (system == null)
            {
                return;
            }

            foreach (ILabInstrument instrument in system.SysInstruments)
            {
                // Instruments with no control, with a driver that is not an IIxteVexDevDrv, or
                // with no open connection are skipped and get no section on the screen.
                IIxteVexDevDrv driver = instrument.Control == null ? null : instrument.Control.InstrumentDriver as IIxteVexDevDrv;
                if (driver == null || driver.Connection == null || !driver.Connection.Connected)
                {
                    continue;
                }

                // Each instrument gets its own worker, and several workers may run at once.
                // Modules are appended as each worker finishes, so their order follows completion
                // order, not the order of SysInstruments.
                LcEmfQueryWorker worker = new LcEmfQueryWorker(driver);
                worker.WorkDone += (sender, e) => ShowCounters(instrument, worker.Result);
                worker.Start();
            }
        }

        private void ShowCounters(ILabInstrument instrument, Dictionary<string, List<IEmfCounter>> counters)
        {
            foreach (KeyValuePair<string, List<IEmfCounter>> module in counters)
            {
                // Result keys have the form "Type:Serial". When no device of the instrument
                // matches, the key itself is split: for "G7111B:DEAB123", Type is the part before
                // the first colon ("G7111B") and Serial is the part after the last colon
                // ("DEAB123"). Name, firmware and image are then left empty.
                ILabDevice labDevice = instrument.InstrDevList.FirstOrDefault(d => d.Type + ":" + d.Serial == module.Key);
                EMFDevice device = new EMFDevice
                {
                    Type = labDevice == null ? module.Key.Split(':')[0] : labDevice.Type,
                    Serial = labDevice == null ? module.Key.Split(':').Last() : labDevice.Serial,
                    Name = labDevice == null ? string.Empty : labDevice.Name,
                    Firmware = labDevice == null ? string.Empty : labDevice.FwRevision,
                    Img = labDevice == null ? null : labDevice.DeviceImage as System.Drawing.Bitmap
                };
                // Hidden counters are left out. Each remaining value keeps a reference to its
                // device.
                device.EMFs = module.Value.Where(c => !c.Hidden).Select(c => EMFValue.FromCounter(c, device)).ToList();
                data.Devices.Add(device);
                devicesPanel.Children.Add(CreateDeviceView(device));
            }
        }

        private UIElement CreateDeviceView(EMFDevice device)
        {
            StackPanel panel = new StackPanel { Margin = new Thickness(0, 0, 0, 12) };
            StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
            if (device.Img != null)
            {
                header.Children.Add(new Image { Height = 32, Source = (ImageSource)new BitmapToBitmapSourceConverter().Convert(device.Img, typeof(ImageSource), null, CultureInfo.CurrentUICulture) });
            }
            header.Children.Add(new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(6, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center,
                                                Text = string.Format("{0} {1} ({2}) {3}", device.Name, device.Type, device.Serial, device.Firmware) });
            panel.Children.Add(header);

            EMFValueToHeaderConverter headerConverter = new EMFValueToHeaderConverter();
            IntToVisibilityConverter visibilityConverter = new IntToVisibilityConverter();
            foreach (EMFValue value in device.EMFs)
            {
                // The tooltip for a row is the header text that EMFValueToHeaderConverter builds
                // for that value.
                Grid row = new Grid { Margin = new Thickness(20, 2, 0, 2), ToolTip = headerConverter.Convert(value, typeof(string), null, CultureInfo.CurrentUICulture) };
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(250) });
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150) });
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                TextBlock title = new TextBlock { Text = value.Title };
                // The limit is shown only when there is one. A counter of 120 h with no limit
                // shows "120 h"; with a limit of 500 it shows "120 h / 500 h".
                TextBlock amount = new TextBlock { Text = string.IsNullOrEmpty(value.Limit) ? value.Value : value.Value + " / " + value.Limit };
                // The bar's value is clamped to the range 0–100. A Percent of -1 (no limit) draws
                // 0, and a Percent of 130.4 draws 100. Visibility is decided separately, from
                // Percent cut down to an int.
                ProgressBar bar = new ProgressBar { Height = 12, Minimum = 0, Maximum = 100, Value = System.Math.Max(0, System.Math.Min(100, value.Percent)),
                                                    Visibility = (Visibility)visibilityConverter.Convert((int)value.Percent, typeof(Visibility), null, CultureInfo.CurrentUICulture) };
                Grid.SetColumn(amount, 1);
                Grid.SetColumn(bar, 2);
                row.Children.Add(title);
                row.Children.Add(amount);
                row.Children.Add(bar);
                panel.Children.Add(row);
            }
            return panel;
        }
    }
}
