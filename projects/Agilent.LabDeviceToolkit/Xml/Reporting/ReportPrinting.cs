/*
 * Renders a Report Viewer LocalReport into one EMF image per page, each held in its own temporary
 * file, and prints those pages through a WinForms PrintDocument. PrintReport, or ShowPrintDialog
 * with a report, first calls PreparePrinting. That runs Export, which passes CreateStream to
 * LocalReport.Render to collect the page streams, and then sets the page range on the printer
 * settings. The shared print dialog stores the chosen range in _fromPage and _toPage and saves the
 * printer and page settings to the application settings. PrintReport then trims _pages to that
 * range, and PrintPage draws one metafile per page event. Page streams are replaced on each
 * export, but the temp files are deleted only by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.Reporting.WinForms;
using Agilent.LabDeviceToolkit.Xml.Properties;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    /// <summary>
    /// Provides report's print functionality.
    /// </summary>
    public class ReportPrinting : IDisposable
    {
        /// <summary>
        /// The dialog is created once and reused, so its PrinterSettings and Document carry over
        /// from one ShowPrintDialog call to the next.
        /// </summary>
        private PrintDialog _printDialog;
        private PageSettings _pageSettings;
        /// <summary>
        /// Index into _pages of the next page PrintPage draws; PrintReport resets it to 0 before
        /// each print job.
        /// </summary>
        private int _currentPageIndex = 0;
        /// <summary>
        /// 1-based page range from the last print dialog closed with OK, even one from an earlier
        /// call; both stay 0 until then, which PrintReport treats as printing every page.
        /// </summary>
        private int _fromPage = 0;
        private int _toPage = 0;

        /// <summary>
        /// Null until the first export; afterwards holds one stream per rendered page in page
        /// order, so index 0 is page 1.
        /// </summary>
        IList<Stream> _pages;
        /// <summary>
        /// Lists every temp file this instance has created; unlike _pages it is not emptied on
        /// re-export, so files build up until Dispose.
        /// </summary>
        List<string> _pageFileNames;

        /// <summary>
        /// Gets a print dialog instance.
        /// </summary>
        /// <value>The print dialog.</value>
        public PrintDialog PrintDialog
        {
            get { return _printDialog; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportPrinting"/> class.
        /// </summary>
        public ReportPrinting()
        {
            Initialize();
        }
        private void Initialize()
        {
            _pageSettings = ReportPageSetupDialog.GetPageSettings();
            _printDialog = new PrintDialog();

            _pageFileNames = new List<string>();

            // the event is registered after the print document initialization
        }

        /// <summary>
        /// Closes each page stream and empties the list, but keeps the list object and the files on
        /// disk; entries may be null when CreateStream could not open its file.
        /// </summary>
        private void DeletePages()
        {
            if (_pages != null)
            {
                // Close page streams
                for (int i = _pages.Count - 1; i >= 0; i--)
                {
                    if (_pages[i] == null) continue;
                    _pages[i].Close();
                    _pages[i].Dispose();
                }
                _pages.Clear();
            }
        }

        /// <summary>
        /// Deletes the recorded temp files, silently skipping any that are gone or cannot be
        /// deleted, and empties the name list either way.
        /// </summary>
        private void DeleteTempFiles()
        {
            if (_pageFileNames != null)
            {
                // Delete page temp files
                foreach (string fileName in _pageFileNames)
                {
                    if (File.Exists(fileName))
                    {
                        try
                        {
                            File.Delete(fileName);
                        }
                        catch
                        {
                            // doesn't matter
                        }
                    }
                }
                _pageFileNames.Clear();
            }
        }

        /// <summary>
        /// Matches the Report Viewer CreateStreamCallback signature: Render calls it for each page
        /// and writes the page image into the returned stream, so the name, extension, encoding,
        /// MIME type and seek flag are ignored and each call gets its own temp file.
        /// </summary>
        private Stream CreateStream(string name,
          string fileNameExtension, Encoding encoding,
          string mimeType, bool willSeek)
        {
            // GetTempFileName already creates an empty file, so the existence check below normally
            // succeeds even when opening the stream fails, and a null stream is then recorded.
            string fileName = Path.GetTempFileName();
            Stream stream = null;
            try
            {
                stream = new FileStream(fileName, FileMode.Create);
            }
            catch
            {
                // doesn't matter, be paranoid is better ;)
            }
            if (File.Exists(fileName))
            {
                _pageFileNames.Add(fileName);
                _pages.Add(stream);
            }

            return stream;
        }

        private bool Export(LocalReport report)
        {
            PageSettings settings = new PageSettings();
            // Margins takes left, right, top, bottom in hundredths of an inch: 0 on the left and
            // 0.5 inch elsewhere, kept only if reading the report's defaults throws.
            settings.Margins = new Margins(0, 50, 50, 50);// initial default margins

            try
            {
                settings.PaperSize = report.GetDefaultPageSettings().PaperSize;
                settings.Margins = report.GetDefaultPageSettings().Margins;
            }
            catch
            {
            }

            // Sizes are in hundredths of an inch, divided by 100 and written with two decimals in
            // the invariant culture so the separator is always a point; for example, Letter at 850
            // x 1100 gives 8.50in by 11.00in.
            string deviceInfo = "<DeviceInfo>  <OutputFormat>EMF</OutputFormat>";
            if (ReportPageSetupDialog.GetPrinterSettings().DefaultPageSettings.Landscape == false)
            {
                deviceInfo += string.Format(CultureInfo.InvariantCulture, "<PageWidth>{0:0.00}in</PageWidth>", ((double)settings.PaperSize.Width) / 100);
                deviceInfo += string.Format(CultureInfo.InvariantCulture, "<PageHeight>{0:0.00}in</PageHeight>", ((double)settings.PaperSize.Height) / 100);
            }
            else
            {
                // In landscape, width and height are swapped, so the same Letter paper yields
                // PageWidth 11.00in and PageHeight 8.50in.
                deviceInfo += string.Format(CultureInfo.InvariantCulture, "<PageWidth>{0:0.00}in</PageWidth>", ((double)settings.PaperSize.Height) / 100);
                deviceInfo += string.Format(CultureInfo.InvariantCulture, "<PageHeight>{0:0.00}in</PageHeight>", ((double)settings.PaperSize.Width) / 100);
            }
            deviceInfo +=
                string.Format(CultureInfo.InvariantCulture, "  <MarginTop>{0:0.00}in</MarginTop>", ((double)settings.Margins.Top) / 100) +
                string.Format(CultureInfo.InvariantCulture, "  <MarginLeft>{0:0.00}in</MarginLeft>", ((double)settings.Margins.Left) / 100) +
                string.Format(CultureInfo.InvariantCulture, "  <MarginRight>{0:0.00}in</MarginRight>", ((double)settings.Margins.Right) / 100) +
                string.Format(CultureInfo.InvariantCulture, "  <MarginBottom>{0:0.00}in</MarginBottom>", ((double)settings.Margins.Bottom) / 100) +
                "</DeviceInfo>";

            // Old streams are closed before the list is replaced so a re-export leaves no handles
            // open; their files remain until Dispose.
            DeletePages();
            _pages = new List<Stream>();

            Warning[] warnings;
            report.Render("Image", deviceInfo, CreateStream, out warnings);
            // Rewinding after Render has written the streams lets PrintPage build each Metafile
            // from the start of its data.
            foreach (Stream stream in _pages)
            {
                stream.Position = 0;
            }

            return true;
        }

        /// <summary>
        /// Called once per printed page: draws the current metafile stretched over the full page
        /// bounds, because the margins are already part of the rendered image, and requests another
        /// page while streams remain.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            using (Metafile pageImage = new Metafile(_pages[_currentPageIndex]))
            {
                ev.Graphics.DrawImage(pageImage, ev.PageBounds);
            }

            _currentPageIndex++;
            ev.HasMorePages = (_currentPageIndex < _pages.Count);
        }

        /// <summary>
        /// Renders the report and writes the printable range into the given settings in place;
        /// returns false for a null report, no pages or null settings. A 5-page report, for
        /// example, sets FromPage 1 and ToPage 5.
        /// </summary>
        private bool PreparePrinting(LocalReport localReport, PrinterSettings printerSettings)
        {
            if (localReport == null) return false;
            if (Export(localReport) == false)
            {
                MessageBox.Show(Strings.ReportErrorApplyPrinterSettings, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (_pages == null || _pages.Count == 0 || printerSettings == null) return false;

            printerSettings.MinimumPage = 1;
            printerSettings.FromPage = 1;
            // Because this value is above zero, ShowPrintDialog also enables the page-range
            // option.
            printerSettings.MaximumPage = Int16.MaxValue;// this value is ignored by the printer setting PrintRange allow pages option
            printerSettings.ToPage = _pages.Count;

            return true;
        }

        /// <summary>
        /// Prints the report
        /// </summary>
        /// <param name="localReport">The report to print.</param>
        /// <param name="owner">The owner of the print dialog.</param>
        /// <param name="showDialog">if set to <c>true</c> the print dialog is shown.</param>
        /// <returns>Result of the print dialog.</returns>
        public DialogResult PrintReport(LocalReport localReport, IWin32Window owner, bool showDialog)
        {
            // Exporting before any dialog is shown makes the page count known for the range
            // fields; if preparation fails, Cancel is returned and nothing is shown.
            if (PreparePrinting(localReport, ReportPageSetupDialog.GetPrinterSettings()) == false) return DialogResult.Cancel;
            PrintDocument oPrintDoc = new PrintDocument();
            PrinterSettings printerSettings = ReportPageSetupDialog.GetPrinterSettings();
            oPrintDoc.PrinterSettings = printerSettings;

            if (showDialog == true)
            {
                DialogResult result = ShowPrintDialog(owner, printerSettings, oPrintDoc);
                // Any dialog result other than OK is returned unchanged and nothing is printed.
                if (result != DialogResult.OK) return result;
            }

            // IsValid is false when the named printer is not installed, for example a stored
            // printer that has since been removed.
            if (oPrintDoc.PrinterSettings.IsValid == false)
            {
                string msg = string.Format(Strings.RPErrorCantFindPrinter, oPrintDoc.PrinterSettings.PrinterName);
                MessageBox.Show(owner, msg);
                return DialogResult.Cancel;
            }

            // Trims only for a partial range. With 5 pages and a range of 2 to 4, indices 1 to 3
            // are kept and pages 1 and 5 are closed; a range of 1 to 5 leaves the list untouched.
            if (_fromPage > 0 && _toPage > 0 && (_fromPage != 1 || _toPage != _pages.Count))
            {
                // now if it is set to allow some pages do the page selection
                int fromPage = _fromPage - 1;
                int toPage = _toPage - 1;
                // The pages are copied into an array first because _pages is cleared and then
                // refilled from that copy.
                Array arrayStreamPages = Array.CreateInstance(typeof(Stream), _pages.Count);
                Stream[] streamPages = arrayStreamPages as Stream[];
                _pages.CopyTo(streamPages, 0);
                _pages.Clear();
                for (int page = 0; page < streamPages.GetLength(0); page++)
                {
                    if (page >= fromPage && page <= toPage) _pages.Add(streamPages[page]);
                    else if (streamPages[page] != null) streamPages[page].Close();
                }
            }

            // The index is reset so each job starts at the first remaining page.
            oPrintDoc.PrintPage += new PrintPageEventHandler(PrintPage);
            _currentPageIndex = 0;
            try
            {
                oPrintDoc.Print();
            }
            catch (Exception e)
            {
                // A print failure is shown with the exception message and reported as Cancel.
                string msg = string.Format(Strings.ReportErrorWhilePrinting, e.Message);
                MessageBox.Show(owner, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return DialogResult.Cancel;
            }

            return DialogResult.OK;
        }

        /// <summary>
        /// Shows the print dialog.
        /// </summary>
        /// <returns>Print dialog result.</returns>
        public DialogResult ShowPrintDialog()
        {
            // Uses the stored printer settings with no owner window and no report, so no pages are
            // rendered.
            return ShowPrintDialog(null, ReportPageSetupDialog.GetPrinterSettings());
        }

        /// <summary>
        /// Shows the print dialog.
        /// </summary>
        /// <param name="owner">The dialog owner.</param>
        /// <returns>Print dialog result.</returns>
        public DialogResult ShowPrintDialog(IWin32Window owner)
        {
            return ShowPrintDialog(owner, ReportPageSetupDialog.GetPrinterSettings());
        }

        /// <summary>
        /// Shows the print dialog.
        /// </summary>
        /// <param name="owner">The dialog owner.</param>
        /// <param name="printerSettings">The printer settings.</param>
        /// <returns>Print dialog result.</returns>
        public DialogResult ShowPrintDialog(IWin32Window owner, PrinterSettings printerSettings)
        {
            return ShowPrintDialog(owner, null, printerSettings);
        }

        /// <summary>
        /// Shows the print dialog.
        /// </summary>
        /// <param name="owner">The dialog owner.</param>
        /// <param name="localReport">The report to print using the <see cref="LocalReport.Render()"/> method.
        /// If the value is <c>null</c> the report will not be rendered.</param>
        /// <param name="printerSettings">The printer settings.</param>
        /// <returns>Print dialog result.</returns>
        public DialogResult ShowPrintDialog(IWin32Window owner, LocalReport localReport, PrinterSettings printerSettings)
        {
            PrintDocument printDocument = null;
            // With a null report or a failed preparation no document is created, and the dialog
            // keeps any Document it was given before.
            if (PreparePrinting(localReport, printerSettings) == true)
            {
                printDocument = new PrintDocument();
                printDocument.PrinterSettings = printerSettings;
            }

            return ShowPrintDialog(owner, printerSettings, printDocument);
        }

        /// <summary>
        /// Shows the print dialog.
        /// </summary>
        /// <param name="owner">The dialog owner.</param>
        /// <param name="printerSettings">The printer settings.</param>
        /// <param name="printDocument">The print document.</param>
        /// <returns>Print dialog result.</returns>
        public DialogResult ShowPrintDialog(IWin32Window owner, PrinterSettings printerSettings, PrintDocument printDocument)
        {
            if (printerSettings != null)
            {
                _printDialog.PrinterSettings = printerSettings;
                // After PreparePrinting, MaximumPage is 32767, so the page-range option is on;
                // settings with MaximumPage 0 turn it off.
                _printDialog.AllowSomePages = (printerSettings.MaximumPage > 0);
            }
            else
            {
                // Null settings leave the dialog's earlier PrinterSettings in place but disable
                // the page range.
                _printDialog.AllowSomePages = false;
            }

            if (printDocument != null)
            {
                _printDialog.Document = printDocument;
            }

            DialogResult result = _printDialog.ShowDialog(owner);

            if (result == DialogResult.OK)
            {
                // FromPage is raised to at least 1, and ToPage is clamped to the page count when
                // pages exist; with 5 pages and a range of 3 to 9, 3 and 5 are stored.
                _fromPage = Math.Max(1, _printDialog.PrinterSettings.FromPage);
                _toPage = (_pages != null)
                    ? Math.Min(_pages.Count, _printDialog.PrinterSettings.ToPage)
                    : _printDialog.PrinterSettings.ToPage;
                // Reading PrintFileName can throw; in that case a fresh temp file name is assigned
                // instead.
                try
                {
                    //check if assigning a print could work
                    string s = _printDialog.PrinterSettings.PrintFileName;
                }
                catch { 
                    // the print file name is not accessible: assign a temporary one
                    string file_name = Path.GetTempFileName();
                    // GetTempFileName creates the file, so it is deleted and only the unique name
                    // is kept for the print output.
                    File.Delete(file_name);
                    _printDialog.PrinterSettings.PrintFileName = file_name;
                }

                // Assigning before Save keeps the chosen printer and page settings in effect for
                // this session even if Save throws below.
                Agilent.LabDeviceToolkit.Xml.Properties.Settings.Default.ReportingPrinterSettings = _printDialog.PrinterSettings;
                Agilent.LabDeviceToolkit.Xml.Properties.Settings.Default.ReportingPageSettings = _printDialog.PrinterSettings.DefaultPageSettings;
                try
                {
                    Agilent.LabDeviceToolkit.Xml.Properties.Settings.Default.Save();
                }
                catch (Exception)
                {
                    // it doesn't matter: use only default settings
                }
            }

            return result;
        }

        /// <summary>
        /// Releases all resources used by this object.
        /// </summary>
        public void Dispose()
        {
            // Streams are closed before their files are deleted, since an open FileStream would
            // stop File.Delete from removing the file.
            DeletePages();
            DeleteTempFiles();
        }
    }
}
