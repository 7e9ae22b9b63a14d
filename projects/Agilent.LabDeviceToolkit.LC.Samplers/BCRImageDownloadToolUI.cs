/*
 * Provides a Windows Forms test panel that lists the BCR images held by the sampler, lets the user
 * tick which ones to copy, and downloads them into a timestamped folder on the PC. When the host
 * raises UIInitialized, the panel creates the HoudiniDevice and BCRImageDownloader, checks the BCR
 * power mode, and loads one BCRListViewItem per upload item into the list view. DoDownload awaits
 * the downloader once for each checked row. Progress events from the downloader drive both
 * progress bars, and each step is echoed to the log list box and the test log. Afterwards SaveLog
 * stores the selection and the log as a result table and as a text file in the download folder. A
 * 10-second timer, the keep-power-on flags and CanClose keep the BCR out of eco mode only while
 * the tool needs it.
 */
using Agilent.LabDeviceToolkit.LC.Samplers.Houdini_GALS.BCR.BCRImageDownloader;
using Agilent.LabDeviceToolkit.Xml;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    using ProgressBar = System.Windows.Forms.ProgressBar;
        public class BCRImageDownloadToolUI : LCCustomUIBase,
        Agilent.LabDeviceToolkit.ITestClosing,
        Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles.ILdtVisualStyleSupport
    {
        #region Configuration
        /// <summary>
        /// Stays null until UIInitialized runs, because it needs the host's Instrument and
        /// ModuleUnderTest. GetBCRPowerMode checks for this null case.
        /// </summary>
        HoudiniDevice houdiniDevice;
        BCRImageDownloader imageDownloader;
        /// <summary>
        /// Holds the folder of the last finished download and drives the explore button. The button
        /// is enabled only for a non-empty path that exists on disk. DoDownload clears the folder
        /// at the start, which disables the button until the run ends.
        /// </summary>
        private string DownloadFolder
        {
            get => downloadFolder;
            set
            {
                downloadFolder = value;
                exploreButton.Enabled = !string.IsNullOrEmpty(value) && Directory.Exists(value);
            }
        }
        /// <summary>
        /// Counts the files completed in the current run, so the overall progress bar can add 100
        /// per finished file to the live percentage.
        /// </summary>
        private int numberOfDownloadedFiles = 0;
        private Timer bcrPowerModeTimer;
        private string downloadFolder;
        private ToolTip toolTip;

        /// <summary>
        /// A list row that keeps its BCRUploadItem and formats each value into a sub-item looked up
        /// by name. CreateSubItems must run before any setter, or the SubItems["…"] lookups return
        /// null.
        /// </summary>
        class BCRListViewItem : ListViewItem
        {
            public BCRUploadItem BCRItem { get; set; }
            public int Floor 
            { 
                get => floor;
                set
                {
                    floor = value;

                    // Zero or negative floors show as not applicable. For example, 0 gives the
                    // NotApplicable text and 3 gives "3".
                    SubItems["Floor"].Text = value < 1 ? Strings.NotApplicable : $"{value}";
                }
            }
            public int Room
            {
                get => room;
                set
                {
                    room = value;

                    // Maps 1 to the front text and every other positive value to the rear text.
                    // For example, 2 shows as rear and 0 shows as not applicable.
                    SubItems["Room"].Text = value < 1 ? Strings.NotApplicable : value == 1 ? Strings.Front : Strings.Rear;
                }
            }
            public int BCRImageIndex 
            {
                get => bcrImageIndex;
                set
                {
                    bcrImageIndex = value;

                    // Index -1 is the marker for scan types without an image index, and it shows
                    // as not applicable. Zero and above show as the number itself.
                    SubItems["BCRImageIndex"].Text = value > -1 ? $"{value}" : Strings.NotApplicable;
                }
            }
            public long FileSize
            {
                get => fileSize;
                set
                {
                    fileSize = value;

                    // Converts bytes to binary megabytes. For example, 3,145,728 bytes becomes
                    // 3.00 MB, and 1,572,864 bytes becomes 1.50 MB.
                    decimal mbyte = (decimal)fileSize / (1024 * 1024);

                    SubItems["FileSize"].Text = $"{mbyte:0.00} MB";
                }
            }
            public BCRUploadItem.ScanTypeEnum ScanType 
            {
                get => scanType;
                set
                {
                    scanType = value;

                    SubItems["ScanType"].Text = value.ToUserVisibleText();
                }
            }
            /// <summary>
            /// This is the relative path returned by GetPCStoragePath. DoDownload combines the same
            /// path with the timestamped target folder.
            /// </summary>
            public string PCStoragePath { get => pcStoragePath; }
            public string PCDirectory { get => Path.GetDirectoryName(pcStoragePath); }
            public string PCFileName { get => Path.GetFileName(pcStoragePath); }

            string pcStoragePath = string.Empty;
            int floor = 0;
            int room = 0;
            int bcrImageIndex = 0;
            long fileSize = 0;
            BCRUploadItem.ScanTypeEnum scanType = default(BCRUploadItem.ScanTypeEnum);

            public BCRListViewItem()
            {
                CreateSubItems();
            }

            /// <summary>
            /// Fills the sub-items in the same order as the designer's columns, after the leading
            /// check-box column.
            /// </summary>
            public BCRListViewItem(BCRUploadItem item) : base()
            {
                CreateSubItems();

                BCRItem = item;

                Floor = item.Floor;
                Room = item.Room;
                ScanType = (BCRUploadItem.ScanTypeEnum)item.ScanType;
                if (ScanType == BCRUploadItem.ScanTypeEnum.BOTTOM ||
                    ScanType == BCRUploadItem.ScanTypeEnum.SHORT_SIDE || ScanType == BCRUploadItem.ScanTypeEnum.LONG_SIDE)
                {
                    // Captures the last run of digits in the path, meaning digits followed only by
                    // non-digits up to the end. For example, "scan_07_img12.png" yields 12.
                    Match match = Regex.Match(item.FilePath, @"(\d+)(?=\D*$)");
                    if (match.Success && int.TryParse(match.Value, out int result))
                    {
                        BCRImageIndex = result;
                    }
                    else
                    {
                        // This branch runs when the path has no digits or the digit run does not
                        // fit into an int. It falls back to the index reported by the device.
                        BCRImageIndex = item.ImageIndex;
                    }
                }
                else
                {
                    BCRImageIndex = -1;
                }
                FileSize = item.FileSize;
                pcStoragePath = BCRItem.GetPCStoragePath();

                SubItems["PCDirectory"].Text = PCDirectory;
                SubItems["PCFileName"].Text = PCFileName;
            }

            void CreateSubItems()
            {
                // The names here are the keys the property setters use. Their order must match
                // columns 1 to 7 in InitializeComponent.
                SubItems.Add(string.Empty).Name = "Floor";
                SubItems.Add(string.Empty).Name = "Room";
                SubItems.Add(string.Empty).Name = "BCRImageIndex";
                SubItems.Add(string.Empty).Name = "ScanType";
                SubItems.Add(string.Empty).Name = "FileSize";
                SubItems.Add(string.Empty).Name = "PCDirectory";
                SubItems.Add(string.Empty).Name = "PCFileName";
            }
        }

        #endregion Configuration

        #region UI Creation

        public BCRImageDownloadToolUI()
        {
            InitializeComponent();
            toolTip = new ToolTip();

            // The abort button sits exactly on top of the start button. DoDownload and its finish
            // code swap which of the two is visible.
            abortButton.Location = startButton.Location;
            abortButton.Visible = false;

            targetFolderTextBox.Text = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                "Agilent",
                "Sampler ID Reader");

            currentTimeLabel.Text = Strings.BCRImageDownloadProgressIdle;

            locationsListView.ColumnWidthChanged += (sender, e) =>
            {
                // Ensure last column gets always the remaining space
                if (locationsListView.Columns.Count > 0 && e.ColumnIndex != (locationsListView.Columns.Count - 1))
                {
                    locationsListView.Columns[locationsListView.Columns.Count - 1].Width = -2;
                }
            };
            logListBox.MouseMove += (sender, e) =>
            {
                int index = logListBox.IndexFromPoint(e.Location);

                if (index != -1)
                {
                    string itemText = logListBox.Items[index].ToString();

                    using (Graphics graphics = logListBox.CreateGraphics())
                    {
                        // The tooltip is set only when the hovered line is wider than the list
                        // box. Otherwise it is cleared, so short lines show no tooltip.
                        if (graphics.MeasureString(itemText, logListBox.Font).Width > logListBox.ClientSize.Width)
                            toolTip.SetToolTip(logListBox, itemText);
                        else
                            toolTip.SetToolTip(logListBox, string.Empty);
                    }
                }
            };

            UIInitialized += (a, b) =>
            {
                // The device objects are built here and not in the constructor, because Instrument
                // and ModuleUnderTest are only available once the host UI is initialized.
                HasTestResult = true;
                EnsureThatTestResultBlockExists();

                houdiniDevice = new HoudiniDevice(Instrument.DeviceDriver, ModuleUnderTest);

                deviceStatusBox.DeviceDriver = Instrument.DeviceDriver;
                deviceStatusBox.Module = ModuleUnderTest;
                imageDownloader = new BCRImageDownloader(houdiniDevice);
                // Messages from the downloader go straight to the test log, while WriteToLog also
                // fills the on-screen list.
                imageDownloader.LogLineAdded += (sender, e) => { Test.AddLogLine(e.Message, e.Category); };
                imageDownloader.Progress += ImageDownloader_Progress;

                // Check current state. Device must be in operation (not in eco mode), otherwise
                // do not further do anything except showing warning
                HoudiniDevice.BCRPowerModeType mode = GetBCRPowerMode();
                // GetBCRPowerMode reports NotApplicable as InOperation, so only a real eco or
                // other non-operating mode ends up in the warning branch.
                bool capable = mode == HoudiniDevice.BCRPowerModeType.InOperation;
                if (!capable)
                {
                    // In this branch no list, timer or property handler is set up. The panel stays
                    // disabled with only the warning visible.
                    ShowWarning(string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadBCRIsInEcoMode,
                        Test.TestXML.NameForLocalizedUI));
                }
                else
                {
                    // Start timer to keep BCR in operation mode
                    houdiniDevice.KeepBCRPowerOnTimeout = TimeSpan.FromMinutes(15);
                    houdiniDevice.IsKeepBCRPowerOn = true;

                    // Fill location list view
                    FillLocationsListView();

                    // Check firmware version
                    if (!ModuleUnderTest.HasCU("UP"))
                    {
                        // The list is still filled, but ShowWarning disables the controls, so
                        // nothing can be downloaded.
                        ShowWarning(string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadSamplerFirmwareTooOld,
                            ModuleUnderTest.ModuleUniqueIdentifier, ModuleUnderTest.ModuleFWRevision));
                    }
                    else
                    {
                        warningPanel.Visible = false;
                        configGroupBox.Top = 5;
                    }

                    bcrPowerModeTimer = new Timer
                    {
                        Interval = 10000
                    };
                    // Polls every 10 seconds. When the BCR leaves operation mode, the timer stops
                    // itself, any running download is asked to abort, and the panel is locked with
                    // the warning.
                    bcrPowerModeTimer.Tick += (i, j) =>
                    {
                        if (GetBCRPowerMode() != HoudiniDevice.BCRPowerModeType.InOperation)
                        {
                            bcrPowerModeTimer.Enabled = false;
                            DoAbort();

                            ShowWarning(string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadBCRIsInEcoMode,
                                Test.TestXML.NameForLocalizedUI));
                        }
                    };
                    bcrPowerModeTimer.Enabled = true;

                    // This is very naive implementation, but IsBCRScanActive is only getter for
                    // current state, there are no related events
                    houdiniDevice.PropertyChanged += (sender, e) =>
                    {
                        // PropertyChanged may arrive on a non-UI thread, so the update is
                        // marshalled through DoInvokeMethod.
                        switch (e.PropertyName)
                        {
                            case nameof(houdiniDevice.IsBCRScanActive):
                                DoInvokeMethod(new MethodInvoker(() =>
                                {
                                    scanActiveLabel.Visible = houdiniDevice.IsBCRScanActive;

                                    // If scan starts, download should not be possible. Therefore 
                                    // we take odd approach by emulating refresh button click which
                                    // should already reset things
                                    if (startButton.Enabled && !scanActiveLabel.Visible)
                                    {
                                        // The reload is triggered only when scanning has just
                                        // stopped and the start button is enabled. While a
                                        // download runs, the start button is disabled, so the list
                                        // is left alone.
                                        refreshButton.PerformClick();
                                    }
                                }));
                                break;
                        }
                    };
                }

                // Runs on every branch, so the status group stays level with the config group
                // wherever ShowWarning or the success path placed it.
                statusGroupBox.Top = configGroupBox.Top;
            };

            browseButton.Click += (a, b) => { BrowseForTargetFolder(); };
            exploreButton.Click += (a, b) =>
            {
                try
                {
                    // Opens the folder in the shell. If this fails, for example because the folder
                    // was deleted, only a message box is shown.
                    Process.Start(downloadFolder);
                }
                catch (Exception ex)
                {
                    _ = MessageBox.Show(this, ex.Message, Application.ProductName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            };
            startButton.Click += (a, b) =>
            {
                // Disabled before the call, so a second click cannot start a parallel run while
                // DoDownload is still switching the buttons.
                startButton.Enabled = false;
                DoDownload();
            };
            abortButton.Click += (a, b) =>
            {
                abortButton.Enabled = false;
                DoAbort();
            };
            locationsListView.ItemChecked += (a, b) =>
            {
                // The list view is disabled during a download, so ticking rows then cannot
                // re-enable the start button.
                startButton.Enabled = locationsListView.Enabled && locationsListView.CheckedItems.Count > 0;
            };
            refreshButton.Click += (a, b) =>
            {
                refreshButton.Enabled = false;
                if (!houdiniDevice.IsKeepBCRPowerOn)
                {
                    // Resets the device's eco-mode countdown only when keep-power-on is not
                    // already holding the BCR awake.
                    houdiniDevice.DoResetBCRPowerModeTimer();
                }
                FillLocationsListView();
                refreshButton.Enabled = true;
            };
        }

        /// <summary>
        /// Returns Unknown until UIInitialized has created the device.
        /// </summary>
        HoudiniDevice.BCRPowerModeType GetBCRPowerMode()
        {
            if (houdiniDevice == null)
            {
                return HoudiniDevice.BCRPowerModeType.Unknown;
            }
            else
            {
                var mode = houdiniDevice.BCRPowerMode;
                return 
                    mode == HoudiniDevice.BCRPowerModeType.NotApplicable 
                        ? HoudiniDevice.BCRPowerModeType.InOperation 
                        : mode;
            }
        }

        private void ShowWarning(string text)
        {
            // Moves both group boxes below the warning panel, using the panel's left margin as the
            // gap, then locks every input so that only the warning remains usable.
            configGroupBox.Top = warningPanel.Bottom + warningPanel.Left;
            statusGroupBox.Top = configGroupBox.Top;

            warningLabel.Text = text;
            warningPanel.Visible = true;

            startButton.Enabled = false;
            browseButton.Enabled = false;
            configGroupBox.Enabled = false;
            statusGroupBox.Enabled = false;
        }

        private void FillLocationsListView()
        {
            // Remembers the file paths the user has unticked. After the reload those rows stay
            // unticked, while every other row, including new ones, comes back ticked.
            List<string> selectedFiles = locationsListView.Items
              .Cast<BCRListViewItem>()
              .Where(i => i.BCRItem != null && !i.Checked)
              .Select(i => i.BCRItem.FilePath)
              .ToList();

            // If reading the upload data throws, the list stays empty and the error is logged.
            locationsListView.Items.Clear();
            locationsListView.BeginUpdate();
            try
            {
                BCRUploadData data = imageDownloader.GetUploadData();
                // For invalid upload data the list is left empty and no column sizing is done.
                if (data.IsValid)
                {
                    foreach (BCRUploadItem i in data.Items)
                    {
                        locationsListView.Items.Add(new BCRListViewItem(i)).Checked = !selectedFiles.Contains(i.FilePath);
                    }
                    ArrangeLocationListViewItems();
                }
            }
            catch (Exception ex)
            {
                Test.AddLogLine(ex.Message, LOG_CATEGORY.LogError);
            }
            finally
            {
                locationsListView.EndUpdate();
            }
        }

        private void ArrangeLocationListViewItems()
        {
            locationsListView.BeginUpdate();

            try
            {
                locationsListView.AutoArrange = false;

                // Columns 0 to 3 hold short values, so they are sized to their headers. Columns 4
                // to 6 are sized to their content plus 6 pixels of padding. The last column is
                // then stretched with -2.
                int[] columnIndices = { 0, 1, 2, 3 };
                foreach (int index in columnIndices)
                {
                    locationsListView.Columns[index].AutoResize(ColumnHeaderAutoResizeStyle.HeaderSize);
                }
                columnIndices = new int[] { 4, 5, 6 };
                foreach (int index in columnIndices)
                {
                    locationsListView.Columns[index].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                    locationsListView.Columns[index].Width += 6;
                }

                columnHeaderFileName.Width = -2;
            }
            catch { }
            locationsListView.EndUpdate();
        }

        private void ImageDownloader_Progress(object sender, BCRImageDownloader.DownloadProgressEventArgs e)
        {
            // Progress can still arrive after the control is torn down. Skipping it here avoids
            // calling Invoke on a control without a handle.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }

            // Update both progress bars values
            Invoke((Action)(() =>
            {
                try
                {
                    // The overall bar has a maximum of 100 per selected file. For example, with 3
                    // files, 2 done and the current one at 40%, this gives 240 of 300. An
                    // out-of-range value throws, and the exception is ignored.
                    overallProgressBar.Value = 100 * numberOfDownloadedFiles + e.Percentage;
                }
                catch { }

                try
                {
                    currentProgressBar.Value = e.Percentage;
                }
                catch { }

                // The remaining time is shown as minutes and seconds. For example, 95 seconds
                // appears as 01:35.
                currentTimeLabel.Text = string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadProgressTimeLeft,
                    string.Format("{0:mm\\:ss}", e.TimeLeft));
            }));
        }
        #endregion UI Creation

        #region Downloading
        private void DoAbort()
        {
            // Does nothing when no download is running. The loop in DoDownload sees
            // IsAbortedByUser after the awaited call returns false.
            if (imageDownloader.IsDownloadActive)
            {
                imageDownloader.AbortCurrentDownload();

                currentTimeLabel.Text = Strings.BCRImageDownloadProgressIdle;

                WriteToLog(Strings.BCRImageDownloadLogAbortPending);
            }
        }

        /// <summary>
        /// This is async void and starts on the UI thread, so the code after each await resumes
        /// there and may touch controls directly. Exceptions from each item are caught inside the
        /// loop.
        /// </summary>
        private async void DoDownload()
        {
            startButton.Enabled = false;
            startButton.Visible = false;

            abortButton.Visible = true;
            abortButton.Enabled = true;

            DownloadFolder = string.Empty;

            SetConfigurationEnabled(false);

            // Don't allow download to be aborted when turn to eco mode
            houdiniDevice.KeepBCRPowerOnTimeout = TimeSpan.MaxValue;
            houdiniDevice.IsKeepBCRPowerOn = true;

            // This is a lazy query that is re-evaluated by each Count() and Last(). The list view
            // is disabled during the run, so the ticked set does not change.
            IEnumerable<BCRListViewItem> items = locationsListView.Items.Cast<BCRListViewItem>().Where(i => i.Checked);

            overallProgressBar.Value = 0;
            overallProgressBar.Maximum = items.Count() * 100;
            currentProgressBar.Maximum = 100;
            numberOfDownloadedFiles = 0;
            currentTimeLabel.Text = Strings.BCRImageDownloadProgressIdle;
            // Every run writes into a fresh subfolder named with the current time down to the
            // second.
            string targetFolder = Path.Combine(
                targetFolderTextBox.Text,
                DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss"));

            ClearLog();

            WriteToLog(string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadLogSetTargetFolder, targetFolder));

            bool isErrorOccured = false;
            foreach (BCRListViewItem item in items)
            {
                try
                {
                    currentProgressBar.Value = 0;
                    currentTimeLabel.Text = Strings.BCRImageDownloadProgressPrepare;

                    // Actual file for Test application to use
                    string fileName = item.BCRItem.GetPCStoragePath();
                    // The storage path is relative, so images keep their device-side subfolder
                    // layout under the run folder.
                    string directory = Path.Combine(targetFolder, Path.GetDirectoryName(fileName));
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    WriteToLog(string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadLogStartedDownload,
                        numberOfDownloadedFiles + 1, items.Count()));
                    WriteToLog(string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadLogDownloadingImage,
                            "\"" + item.BCRItem.FilePath + "\""));

                    bool succeeded = await imageDownloader.DownloadImage(
                        targetFolder, fileName, item.BCRItem);

                    if (!succeeded)
                    {
                        // A user abort ends the loop without marking an error. Any other failure
                        // marks an error and also stops the remaining files.
                        if (imageDownloader.IsAbortedByUser)
                        {
                            WriteToLog(Strings.BCRImageDownloadLogAbortedByUser);
                            break;
                        }
                        else
                        {
                            isErrorOccured = true;

                            WriteToLog(string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadLogAbortAfterError, fileName));
                            break;
                        }
                    }

                    // A reported success still counts as an error when the expected file is not on
                    // disk.
                    if (!File.Exists(Path.Combine(targetFolder, fileName)))
                    {
                        isErrorOccured = true;
                        WriteToLog(string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadLogNoFileAfterSucceeeded,
                            Path.Combine(targetFolder, fileName)));
                        break;
                    }

                    WriteToLog(
                        string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadLogFinishedDownload, "\"" + item.BCRItem.FilePath + "\""));
                    WriteToLog(
                        string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadLogSavedFile, "\"" + fileName + "\""));

                    numberOfDownloadedFiles++;

                    // Sets the bar to full after the last file, since the progress events may stop
                    // short of 100%.
                    if (succeeded && item == items.Last())
                    {
                        overallProgressBar.Value = overallProgressBar.Maximum;
                    }
                }
                catch (Exception error)
                {
                    // Any exception, for example from creating the directory, ends the whole run
                    // after the error is logged both to the test and to the list box.
                    isErrorOccured = true;
                    Test.AddLogLine(error.Message, LOG_CATEGORY.LogError);
                    logListBox.Items.Add(error.ToString());
                    break;
                }
            }

            // Allow device to turn to normal mode now as scanning is not anymore
            // time critical
            houdiniDevice.IsKeepBCRPowerOn = false;
            houdiniDevice.DoResetBCRPowerModeTimer();

            // The log is saved after every run, including aborted and failed ones, into the same
            // timestamped folder.
            SaveLog(targetFolder, Test.TestXML.NameForLocalizedUI + ".log");

            currentTimeLabel.Text = isErrorOccured ? Strings.BCRImageDownloadProgressError : Strings.BCRImageDownloadProgressIdle;

            abortButton.Enabled = false;
            abortButton.Visible = false;
            startButton.Visible = true;
            startButton.Enabled = true;

            // Re-enables the explore button, but only if the run folder was actually created.
            DownloadFolder = targetFolder;

            SetConfigurationEnabled(true);
        }

        private void BrowseForTargetFolder()
        {
            // Starts from the current text. Because the text box is read-only, this dialog is the
            // only way to change the target folder.
            FolderBrowserDialog dialog = new FolderBrowserDialog
            {
                RootFolder = Environment.SpecialFolder.MyComputer,
                SelectedPath = targetFolderTextBox.Text,
                ShowNewFolderButton = true
            };

            // A cancelled dialog leaves the previous folder unchanged.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                targetFolderTextBox.Text = dialog.SelectedPath;
            }
        }

        private void ClearLog()
        {
            logListBox.Items.Clear();
        }

        private void WriteToLog(string message)
        {
            // Messages that arrive before the handle exists or after disposal are dropped, both on
            // screen and in the test log.
            if (!IsHandleCreated || IsDisposed)
            {
                return;
            }

            Invoke((Action)(() =>
            {
                logListBox.Items.Add(message);
                Test.AddLogLine(message);

                // Scrolls the list box so the newest line is visible.
                logListBox.TopIndex = logListBox.Items.Count - 1;
            }));
        }

        private void SaveLog(string directory, string fileName)
        {
            IEnumerable<BCRListViewItem> items = locationsListView.Items.Cast<BCRListViewItem>();

            // The result table is keyed by the run folder. Calling this again for the same folder
            // appends to the rows already present.
            string resultValueName = string.Format(CultureInfo.CurrentUICulture, Strings.BCRImageDownloadLogResultValueName, directory);
            TABLE table = AddOrGetResultTable(resultValueName, 
                new List<string> { Strings.BCRImageDownloadLogMessageColumn }, 
                DISPLAYLEVEL.Standard);

            List<ROW> rows;
            if (table.ROWS == null)
            {
                rows = new List<ROW>();
            }
            else
            {
                rows = new List<ROW>(table.ROWS);
            }

            // Reuses the header text as the start of the text file. The table receives the same
            // header, then one row per list item marked [X] or [_], then each log line.
            string imageSelectionHeader = Strings.BCRImageDownloadLogImageSelectionHeader;
            rows.Add(new ROW
            {
                CELL = new CELL[] { new CELL { CELLVAL = imageSelectionHeader, ISVALID = true } },
                ISVALID = true
            });

            IEnumerable<string> imageSelectionRows = 
                items.Select(i => $"  {(i.Checked ? "[X]" : "[_]")} {i.BCRItem.FilePath}");
            foreach (string itemText in imageSelectionRows)
            {
                rows.Add(new ROW
                {
                    CELL = new CELL[] { new CELL { CELLVAL = itemText, ISVALID = true } },
                    ISVALID = true
                });
            }

            // The file layout is the header, the selection lines, a blank line, then the log
            // lines, with trailing whitespace removed.
            imageSelectionHeader += Environment.NewLine;
            imageSelectionHeader += string.Join(Environment.NewLine, imageSelectionRows.ToList());
            imageSelectionHeader += Environment.NewLine;
            imageSelectionHeader += Environment.NewLine;

            foreach (object item in logListBox.Items)
            {
                imageSelectionHeader += item.ToString();
                imageSelectionHeader += Environment.NewLine;

                rows.Add(new ROW
                {
                    CELL = new CELL[] { new CELL { CELLVAL = item.ToString(), ISVALID = true } },
                    ISVALID = true
                });
            }
            imageSelectionHeader = imageSelectionHeader.TrimEnd();

            try
            {
                File.WriteAllText(
                    Path.Combine(directory, fileName), 
                    imageSelectionHeader.TrimEnd());
            }
            catch (Exception ex)
            {
                // A failed file write is only logged. The result table below is still filled.
                Test.AddLogLine(ex.Message, LOG_CATEGORY.LogError);
            }

            table.ROWS = rows.ToArray();
            table.COMPLETETOSHOW = true;
        }

        private void SetConfigurationEnabled(bool enabled)
        {
            locationsListView.Enabled = enabled;
            targetFolderTextBox.Enabled = enabled;
            browseButton.Enabled = enabled;
            refreshButton.Enabled = enabled;
        }

        /// <summary>
        /// Returns null, instead of throwing, when the control has no handle, is disposed, or the
        /// invoked delegate fails.
        /// </summary>
        private object DoInvokeMethod(MethodInvoker methodInvoker)
        {
            try
            {
                return IsHandleCreated && !IsDisposed ? Invoke(methodInvoker) : null;
            }
            catch
            {
                return null;
            }
        }
        #endregion Downloading

        #region Dependeny Properties
        public bool CanClose()
        {
            // UpdateLRSFile runs before the download check, so it runs even when the user then
            // keeps the panel open.
            UpdateLRSFile();

            if (imageDownloader.IsDownloadActive)
            {
                DialogResult result = MessageBox.Show(this, Strings.BCRImageDownloadToolAbortConfirmation, 
                    Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    DoAbort();
                }
                else
                {
                    // Returning false here keeps the panel open and lets the download continue.
                    return false;
                }
            }

            // Releases the BCR so it can fall back to eco mode. The timer is null when the panel
            // started in eco mode.
            houdiniDevice.IsKeepBCRPowerOn = false;
            if (bcrPowerModeTimer != null)
            {
                bcrPowerModeTimer.Enabled = false;
            }

            return true;
        }
        #endregion Dependeny Properties

        #region Visual Style
        public void ApplyVisualStyle(Windows.Forms.VisualStyles.LdtVisualStyle visualStyle)
        {
            base.ApplyVisualStyle(visualStyle);

            // Matches the log list box to the styled background, and keeps the warning in the
            // system info colour.
            logListBox.BackColor = this.BackColor;

            warningPanel.BackColor = Color.FromKnownColor(KnownColor.Info);
            warningLabel.BackColor = warningPanel.BackColor;

            // Column widths depend on font metrics, so they are recalculated after a style change.
            ArrangeLocationListViewItems();
        }
        #endregion Visual Style

        #region Component Designer generated code
        private IContainer components = null;

        private GroupBox configGroupBox;
        private GroupBox statusGroupBox;
        private Button startButton;
        private Label label1;
        private ListView locationsListView;
        private ColumnHeader columnHeaderDownload;
        private ColumnHeader columnHeaderFloor;
        private ColumnHeader columnHeaderRoom;
        private ColumnHeader columnHeaderIndex;
        private ColumnHeader columnHeaderType;
        private ColumnHeader columnHeaderSize;
        private Button refreshButton;
        private Label label5;
        private Button browseButton;
        private TextBox targetFolderTextBox;
        private ListBox logListBox;
        private Label label2;
        private Label label6;
        private Label currentTimeLabel;
        private Label label4;
        private Label label3;
        private ProgressBar currentProgressBar;
        private ProgressBar overallProgressBar;
        private LCStatusBox deviceStatusBox;
        private Button abortButton;
        private Label label7;
        private Label warningLabel;
        private Panel warningPanel;
        private PictureBox pictureBox2;
        private ColumnHeader columnHeaderPath;
        private ColumnHeader columnHeaderFileName;
        private Label scanActiveLabel;
        private Button exploreButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout, text and sizes come from the resource file. The check-box list view is in
        /// details view, and its column order must match the sub-items created by BCRListViewItem.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BCRImageDownloadToolUI));
            configGroupBox = new GroupBox();
            exploreButton = new Button();
            scanActiveLabel = new Label();
            label5 = new Label();
            browseButton = new Button();
            targetFolderTextBox = new TextBox();
            label1 = new Label();
            locationsListView = new ListView();
            columnHeaderDownload = new ColumnHeader();
            columnHeaderFloor = new ColumnHeader();
            columnHeaderRoom = new ColumnHeader();
            columnHeaderIndex = new ColumnHeader();
            columnHeaderType = new ColumnHeader();
            columnHeaderSize = new ColumnHeader();
            columnHeaderPath = new ColumnHeader();
            columnHeaderFileName = new ColumnHeader();
            refreshButton = new Button();
            statusGroupBox = new GroupBox();
            label7 = new Label();
            abortButton = new Button();
            deviceStatusBox = new LCStatusBox();
            logListBox = new ListBox();
            label2 = new Label();
            label6 = new Label();
            currentTimeLabel = new Label();
            label4 = new Label();
            label3 = new Label();
            currentProgressBar = new ProgressBar();
            overallProgressBar = new ProgressBar();
            startButton = new Button();
            warningLabel = new Label();
            warningPanel = new Panel();
            pictureBox2 = new PictureBox();
            configGroupBox.SuspendLayout();
            statusGroupBox.SuspendLayout();
            warningPanel.SuspendLayout();
            ((ISupportInitialize)pictureBox2).BeginInit();
            SuspendLayout();
            // 
            // configGroupBox
            // 
            configGroupBox.Controls.Add(exploreButton);
            configGroupBox.Controls.Add(scanActiveLabel);
            configGroupBox.Controls.Add(label5);
            configGroupBox.Controls.Add(browseButton);
            configGroupBox.Controls.Add(targetFolderTextBox);
            configGroupBox.Controls.Add(label1);
            configGroupBox.Controls.Add(locationsListView);
            configGroupBox.Controls.Add(refreshButton);
            resources.ApplyResources(configGroupBox, "configGroupBox");
            configGroupBox.Name = "configGroupBox";
            configGroupBox.TabStop = false;
            // 
            // exploreButton
            // 
            resources.ApplyResources(exploreButton, "exploreButton");
            exploreButton.Name = "exploreButton";
            exploreButton.UseVisualStyleBackColor = true;
            // 
            // scanActiveLabel
            // 
            resources.ApplyResources(scanActiveLabel, "scanActiveLabel");
            scanActiveLabel.Name = "scanActiveLabel";
            // 
            // label5
            // 
            resources.ApplyResources(label5, "label5");
            label5.Name = "label5";
            // 
            // browseButton
            // 
            resources.ApplyResources(browseButton, "browseButton");
            browseButton.Name = "browseButton";
            browseButton.UseVisualStyleBackColor = true;
            // 
            // targetFolderTextBox
            // 
            resources.ApplyResources(targetFolderTextBox, "targetFolderTextBox");
            targetFolderTextBox.Name = "targetFolderTextBox";
            targetFolderTextBox.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // locationsListView
            // 
            resources.ApplyResources(locationsListView, "locationsListView");
            locationsListView.CheckBoxes = true;
            locationsListView.Columns.AddRange(new ColumnHeader[] {
                columnHeaderDownload,
                columnHeaderFloor,
                columnHeaderRoom,
                columnHeaderIndex,
                columnHeaderType,
                columnHeaderSize,
                columnHeaderPath,
                columnHeaderFileName});
            locationsListView.FullRowSelect = true;
            locationsListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            locationsListView.HideSelection = false;
            locationsListView.Name = "locationsListView";
            locationsListView.ShowItemToolTips = true;
            locationsListView.UseCompatibleStateImageBehavior = false;
            locationsListView.View = View.Details;
            // 
            // column headers
            // 
            resources.ApplyResources(columnHeaderDownload, "columnHeaderDownload");
            resources.ApplyResources(columnHeaderFloor, "columnHeaderFloor");
            resources.ApplyResources(columnHeaderRoom, "columnHeaderRoom");
            resources.ApplyResources(columnHeaderIndex, "columnHeaderIndex");
            resources.ApplyResources(columnHeaderType, "columnHeaderType");
            resources.ApplyResources(columnHeaderSize, "columnHeaderSize");
            resources.ApplyResources(columnHeaderPath, "columnHeaderPath");
            resources.ApplyResources(columnHeaderFileName, "columnHeaderFileName");
            // 
            // refreshButton
            // 
            resources.ApplyResources(refreshButton, "refreshButton");
            refreshButton.Name = "refreshButton";
            refreshButton.UseVisualStyleBackColor = true;
            // 
            // statusGroupBox
            // 
            statusGroupBox.Controls.Add(label7);
            statusGroupBox.Controls.Add(abortButton);
            statusGroupBox.Controls.Add(deviceStatusBox);
            statusGroupBox.Controls.Add(logListBox);
            statusGroupBox.Controls.Add(label2);
            statusGroupBox.Controls.Add(label6);
            statusGroupBox.Controls.Add(currentTimeLabel);
            statusGroupBox.Controls.Add(label4);
            statusGroupBox.Controls.Add(label3);
            statusGroupBox.Controls.Add(currentProgressBar);
            statusGroupBox.Controls.Add(overallProgressBar);
            statusGroupBox.Controls.Add(startButton);
            resources.ApplyResources(statusGroupBox, "statusGroupBox");
            statusGroupBox.Name = "statusGroupBox";
            statusGroupBox.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(label7, "label7");
            label7.Name = "label7";
            // 
            // abortButton
            // 
            resources.ApplyResources(abortButton, "abortButton");
            abortButton.Name = "abortButton";
            abortButton.UseVisualStyleBackColor = true;
            // 
            // deviceStatusBox
            // 
            deviceStatusBox.BackColor = Color.Gray;
            deviceStatusBox.Black = Color.Black;
            deviceStatusBox.Blue = Color.Blue;
            deviceStatusBox.BorderStyle = BorderStyle.FixedSingle;
            deviceStatusBox.DeviceDriver = null;
            resources.ApplyResources(deviceStatusBox, "deviceStatusBox");
            deviceStatusBox.ForeColor = Color.White;
            deviceStatusBox.Green = Color.Lime;
            deviceStatusBox.Grey = Color.Gray;
            deviceStatusBox.Magenta = Color.Magenta;
            deviceStatusBox.Module = null;
            deviceStatusBox.Name = "deviceStatusBox";
            deviceStatusBox.Red = Color.Red;
            deviceStatusBox.TextOverload = "";
            deviceStatusBox.White = Color.White;
            deviceStatusBox.Yellow = Color.Yellow;
            // 
            // logListBox
            // 
            resources.ApplyResources(logListBox, "logListBox");
            logListBox.BackColor = SystemColors.ButtonFace;
            logListBox.BorderStyle = BorderStyle.FixedSingle;
            logListBox.FormattingEnabled = true;
            logListBox.Name = "logListBox";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // currentTimeLabel
            // 
            resources.ApplyResources(currentTimeLabel, "currentTimeLabel");
            currentTimeLabel.Name = "currentTimeLabel";
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // currentProgressBar
            // 
            resources.ApplyResources(currentProgressBar, "currentProgressBar");
            currentProgressBar.Name = "currentProgressBar";
            // 
            // overallProgressBar
            // 
            resources.ApplyResources(overallProgressBar, "overallProgressBar");
            overallProgressBar.Name = "overallProgressBar";
            // 
            // startButton
            // 
            resources.ApplyResources(startButton, "startButton");
            startButton.Name = "startButton";
            startButton.UseVisualStyleBackColor = true;
            // 
            // warningLabel
            // 
            warningLabel.BackColor = SystemColors.Info;
            resources.ApplyResources(warningLabel, "warningLabel");
            warningLabel.Name = "warningLabel";
            // 
            // warningPanel
            // 
            warningPanel.BackColor = SystemColors.Info;
            warningPanel.BorderStyle = BorderStyle.FixedSingle;
            warningPanel.Controls.Add(pictureBox2);
            warningPanel.Controls.Add(warningLabel);
            resources.ApplyResources(warningPanel, "warningPanel");
            warningPanel.Name = "warningPanel";
            // 
            // pictureBox2
            // 
            pictureBox2.Image = Images.warning32;
            resources.ApplyResources(pictureBox2, "pictureBox2");
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            // 
            // BCRImageDownloadToolUI
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(warningPanel);
            Controls.Add(statusGroupBox);
            Controls.Add(configGroupBox);
            resources.ApplyResources(this, "$this");
            Name = "BCRImageDownloadToolUI";
            configGroupBox.ResumeLayout(false);
            configGroupBox.PerformLayout();
            statusGroupBox.ResumeLayout(false);
            statusGroupBox.PerformLayout();
            warningPanel.ResumeLayout(false);
            ((ISupportInitialize)pictureBox2).EndInit();
            ResumeLayout(false);
        }
        #endregion Component Designer generated code
    }
}
