using System;
using System.IO;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.Windows.Forms;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Settings, folders and helpers shared by the whole Lab Device Toolkit host: the application
    /// configuration, the tracer, the application name and version, and the message boxes.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// The configuration taken from the command line.
        /// </summary>
        public static AppConfiguration gAppConf;

        /// <summary>
        /// The tracer of the host and its plug-ins.
        /// </summary>
        public static Diagnostics.Tracer gTracer = new Diagnostics.Tracer();

        /// <summary>
        /// Folder of the application, without a trailing separator.
        /// </summary>
        public static string gApplicationPath = Application.StartupPath;

        public static string gApplicationName = Application.ProductName;

        public static string gApplicationVersion = Application.ProductVersion;

        public static int gSINumber;

        public static DirectoryInfo gLogDirectory;

        public static DirectoryInfo gDataDirectory;

        public static DirectoryInfo gExportDirectory;

        /// <summary>
        /// Whether unhandled exceptions of tests are shown to the user and logged to a file.
        /// </summary>
        public static bool ShowUnhandledExceptions { get; set; }

        /// <summary>
        /// Whether the toolkit may end the application after a fatal error (true only when it is
        /// the application itself, not when another program hosts it).
        /// </summary>
        public static bool IsAllowedToCallApplicationExit { get; set; }

        /// <summary>
        /// Shows a message dialog titled with the application name and returns the button chosen.
        /// </summary>
        public static DialogResult ShowMessageBox(IWin32Window owner, string text, UIMessageDialog.Icons icon, UIMessageDialog.Buttons buttons)
        {
            using (UIMessageDialog dialog = new UIMessageDialog())
            {
                dialog.Text = gApplicationName;
                dialog.SetText(text);
                dialog.SetIcon(icon);
                dialog.SetButtons(buttons);
                dialog.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                return dialog.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Shows an exception with its details.
        /// </summary>
        public static void ShowExceptionDialog(Exception ex)
        {
            using (UIErrorBox dialog = new UIErrorBox())
            {
                dialog.Text = string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                    Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.CaptionUnhandledException), gApplicationName);
                dialog.SetIcon(UIMessageDialog.Icons.ErrorIcon);
                dialog.SetText(ex.Message);
                dialog.ExceptionToDisplay = ex;
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// The text of the About box: application name and version.
        /// </summary>
        public static string GenerateAboutDialogText()
        {
            return string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                Globalization.TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.ApplicationVersionFormat), gApplicationName, gApplicationVersion);
        }
    }
}
