/*
 * Static helpers that show a WinForms PageSetupDialog for reports and keep the chosen page and
 * printer settings in the application's user settings. ShowDialog builds the dialog through
 * CreatePageSetupDialog, which fills any missing argument from GetPrinterSettings and
 * GetPageSettings; these create defaults when nothing is stored, after TestSettingsObject has
 * checked that the user settings can be read. On OK, SaveSettings stores both settings objects and
 * saves them. If showing the dialog throws, the stored printer settings are reset and the dialog
 * is tried once more, with a message box if that also fails.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;
using Agilent.LabDeviceToolkit.Xml.Properties;
using static System.Windows.Forms.Application;
using static System.Windows.Forms.MessageBoxButtons;
using static System.Windows.Forms.MessageBoxIcon;


namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
    //Return Ignore if the user has not selected a printer

    public partial class ReportPageSetupDialog : Component
    {
        public ReportPageSetupDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding itself to the container makes the container dispose this component along with its
        /// others.
        /// </summary>
        public ReportPageSetupDialog(IContainer container)
        {

            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        public static DialogResult ShowDialog()
        {
            return ShowDialog(null);
        }

        public static DialogResult ShowDialog(IWin32Window owner)
        {
            return ShowDialog(owner, null, null);
        }

        /// <summary>
        /// Returns the dialog's own result, Ignore when OK was pressed but the paper has a zero
        /// width or height (nothing is saved then), or None when both attempts threw.
        /// </summary>
        public static DialogResult ShowDialog(IWin32Window owner, PageSettings pageSettings, PrinterSettings printerSettings)
        {
            var pageSetupDialog = CreatePageSetupDialog(pageSettings, printerSettings);
            DialogResult result;
            try
            {
                if (owner == null)
                {
                    result = pageSetupDialog.ShowDialog();
                }
                else
                {
                    result = pageSetupDialog.ShowDialog(owner);
                }

                if (result == DialogResult.OK)
                {
                    // The product is zero when either side is zero, e.g. 850 × 0 gives 0.
                    if (pageSetupDialog.PageSettings.PaperSize.Width * pageSetupDialog.PageSettings.PaperSize.Height == 0)
                    {
                        return DialogResult.Ignore;
                    }
                    SaveSettings(pageSetupDialog);
                }
                return result;
            }
            catch
            {
                // ignored
            }

            //here just delete wrong settings,because on this PC printersettings are invalid
            Settings.Default.ReportingPrinterSettings = new PrinterSettings();
            // The retry passes null printer settings, so CreatePageSetupDialog loads them through
            // GetPrinterSettings, which now returns the fresh PrinterSettings just stored; the
            // caller's page settings are reused.
            pageSetupDialog = CreatePageSetupDialog(pageSettings, null);
            try
            {
                if (owner == null)
                {
                    result = pageSetupDialog.ShowDialog();
                }
                else
                {
                    result = pageSetupDialog.ShowDialog(owner);
                }

                if (result == DialogResult.OK)
                {
                    if (pageSetupDialog.PageSettings.PaperSize.Width * pageSetupDialog.PageSettings.PaperSize.Height == 0)
                    {
                        return DialogResult.Ignore;
                    }
                    SaveSettings(pageSetupDialog);
                }
                return result;
            }
            catch (Exception exception)
            {
                MessageBox.Show(owner, exception.Message, Strings.ReportPageSetupButtonText, OK, Hand);
            }
            return DialogResult.None;
        }

        /// <summary>
        /// Stores the page settings first, then the printer settings, and writes both with one
        /// Save.
        /// </summary>
        public static void SaveSettings(PageSetupDialog pageSetupDialog)
        {
            Settings.Default.ReportingPageSettings = pageSetupDialog.PageSettings;
            try
            {
                // Reading PrintFileName is only a probe. If the getter throws, a temp file name is
                // assigned instead; the file that GetTempFileName creates is deleted at once, so
                // only a unique name that is not in use remains.
                var _ = pageSetupDialog.PrinterSettings.PrintFileName;
            }
            catch
            {
                var tmpFile = Path.GetTempFileName();
                File.Delete(tmpFile);
                pageSetupDialog.PrinterSettings.PrintFileName = tmpFile;
            }
            Settings.Default.ReportingPrinterSettings = pageSetupDialog.PrinterSettings;
            Settings.Default.Save();
        }


        /// <summary>
        /// Reads the page settings only to force the user settings to load; a
        /// ConfigurationException means they could not be read.
        /// </summary>
        static void TestSettingsObject()
        {
            try
            {
                var pageSettings = Settings.Default.ReportingPageSettings;
            }
            catch (System.Configuration.ConfigurationException exc)
            {
                // The file name comes from the exception itself or, failing that, from an inner
                // ConfigurationException; with neither, it stays empty and execution simply
                // continues.
                string filename = "";
                if (!string.IsNullOrEmpty(exc.Filename))
                {
                    filename = exc.Filename;
                }
                else
                {
                    var innerExc = exc.InnerException as System.Configuration.ConfigurationException;
                    if (innerExc != null && !string.IsNullOrEmpty(innerExc.Filename))
                    {
                        filename = innerExc.Filename;
                    }
                }

                if (File.Exists(filename))
                {
                    // The user is asked whether to delete the settings file, and the process is
                    // killed whatever the answer.
                    if (MessageBox.Show(string.Format(Strings.ReportPrintingCorruptUserSettings, ProductName, filename, ProductName),
                                          Strings.ReportPrintingCorruptUserSettingsTitle,
                                          YesNo,
                                          Hand) == DialogResult.Yes)
                    {
                        File.Delete(filename);
                    }
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
        }

        /// <summary>
        /// When no page settings are stored, seeds them from the printer's DefaultPageSettings. If
        /// reading PaperSize throws, paper size, source and margins are replaced with new default
        /// objects first. The value is only assigned, not saved to disk.
        /// </summary>
        public static PageSettings GetPageSettings()
        {
            TestSettingsObject();
            // A missing entry and an entry with no value both count as nothing stored.
            if (Settings.Default.PropertyValues["ReportingPageSettings"] == null
                || Settings.Default.PropertyValues["ReportingPageSettings"].PropertyValue == null)
            {
                var pageSettings = GetPrinterSettings().DefaultPageSettings;
                //hack for 2 archs - 1 invalid PC
                try
                {
                    var _ = pageSettings.PaperSize;
                }
                catch
                {
                    pageSettings.PaperSize = new PaperSize();
                    pageSettings.PaperSource = new PaperSource();
                    pageSettings.Margins = new Margins();
                }
                Settings.Default.ReportingPageSettings = pageSettings;
            }
            return Settings.Default.ReportingPageSettings;
        }

        /// <summary>
        /// Creates empty printer settings when none are stored, and returns the stored object.
        /// </summary>
        public static PrinterSettings GetPrinterSettings()
        {
            TestSettingsObject();
            if (Settings.Default.PropertyValues["ReportingPrinterSettings"] == null
                || Settings.Default.PropertyValues["ReportingPrinterSettings"].PropertyValue == null)
            {
                Settings.Default.ReportingPrinterSettings = new PrinterSettings();
            }
            if (Settings.Default.PropertyValues["ReportingPageSettings"] == null
                || Settings.Default.PropertyValues["ReportingPageSettings"].PropertyValue == null)
            {
                // Only when page settings are also absent: ps is built from the stored printer
                // settings, or is a plain PageSettings if that constructor throws.
                PageSettings ps;
                try
                {
                    ps = new PageSettings(Settings.Default.ReportingPrinterSettings);
                }
                catch
                {
                    ps = new PageSettings();
                }

                PageSettings dps;
                // dps is the stored printer's DefaultPageSettings only when a DefaultPageSettings
                // setting has a value; otherwise it is a new PageSettings.
                if (Settings.Default.PropertyValues["DefaultPageSettings"] == null
                    || Settings.Default.PropertyValues["DefaultPageSettings"].PropertyValue == null)
                {
                    dps = new PageSettings();
                }
                else
                {
                    dps = Settings.Default.ReportingPrinterSettings.DefaultPageSettings;
                }
                //hack for 2 archs - 1 invalid PC
                try
                {
                    // Each property is copied in its own try, so a getter that throws resets only
                    // that one property to a default and the others are still copied.
                    dps.Landscape = ps.Landscape;
                }
                catch
                {
                    dps.Landscape = false;
                }

                try
                {
                    dps.PaperSize = ps.PaperSize;
                }
                catch
                {
                    dps.PaperSize = new PaperSize();
                }

                try
                {
                    dps.PaperSource = ps.PaperSource;
                }
                catch
                {
                    dps.PaperSource = new PaperSource();
                }

                try
                {
                    dps.Margins = ps.Margins;
                }
                catch
                {
                    dps.Margins = new Margins();
                }
            }
            return Settings.Default.ReportingPrinterSettings;
        }

        public static PageSetupDialog CreatePageSetupDialog()
        {
            return CreatePageSetupDialog(null, null);
        }
        /// <summary>
        /// Metric units and margin editing are turned off. Null arguments are filled from the
        /// stored settings. An exception while loading or assigning either one is swallowed and
        /// leaves that dialog property at its default, so a dialog is always returned.
        /// </summary>
        public static PageSetupDialog CreatePageSetupDialog(PageSettings pageSettings, PrinterSettings printerSettings)
        {
            var pageSetupDialog = new PageSetupDialog();

            pageSetupDialog.EnableMetric = false;
            pageSetupDialog.AllowMargins = false;
            try
            {
                if (printerSettings == null)
                {
                    printerSettings = GetPrinterSettings();
                }
                pageSetupDialog.PrinterSettings = printerSettings;
            }
            catch
            {
                // ignored
            }
            try
            {
                if (pageSettings == null)
                {
                    pageSettings = GetPageSettings();
                }
                pageSetupDialog.PageSettings = pageSettings;
            }
            catch
            {
                // ignored
            }
            return pageSetupDialog;
        }
    }
}
