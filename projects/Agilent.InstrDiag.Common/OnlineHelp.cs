using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Agilent.InstrDiag.Common.Properties;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// OnlineHelp encapsulates the way an application displays compiled HTML help files (PDFs
    /// are not supported).
    /// </summary>
    public class OnlineHelp
    {
        // temporary help file tracking for removable drive issue
        private static List<string> tempHelpFiles = new List<string>();
        /// <summary>
        /// Only folders this class created are listed, so cleanup never removes a temp Help folder
        /// that existed before.
        /// </summary>
        private static List<string> tempDirectories = new List<string>();

        /// <summary>
        /// Show Context sensitive help for application-based file only, i.e. this does not support
        /// addons. The default and the fallback location is the external "Help" folder.  However,
        /// it is also possible to provided a custom one.  The link <see cref="string"/> "hierarchy" is below
        /// </summary>
        /// <param name="parent"><see cref="Control"/> "owning" this call, which determines some factors 
        /// about how the help file is shown.  This cannot be implemented in this non-related module, but
        /// hopefully improperly-defined help files will be a moot point for the future.
        /// </param>
        /// <param name="chmName">The root name of the file, excluding path and extension, of the
        /// help file to be shown.  This root name is selected according to the current locale.  This only
        /// supports existing application-based help files.  This parameter WILL have precedence over
        /// developer-provided help files.</param>
        /// <param name="helpID">The address WITHIN the help file that will be resolved to for the 
        /// context help request.</param>
        /// <param name="activeScreen">Optional parameter that MUST be a screen that implements <see cref="IOnlineHelpResolver"/>
        /// to do "advanced" help resolving.</param>
        public static void ShowHelp( Control parent, string chmName, string helpID, object activeScreen = null )
        {
            // A null or empty name returns at once: no help is shown and nothing is logged.
            if ( string.IsNullOrEmpty( chmName ) )
            {
                return;
            }
            {
                bool success = false;
                // Search order is the resolver paths, then the screen assembly's folder, then
                // Addons, then Help. The first root that finds a file stops the search.
                if ( activeScreen != null )
                {
                    if ( activeScreen is IOnlineHelpResolver )
                    {
                        //  allow for helpSearchPaths override
                        IOnlineHelpResolver resolver = activeScreen as IOnlineHelpResolver;
                        // Paths are tried in array order, and the first that resolves wins.
                        foreach ( string path in resolver.HelpSearchPaths )
                        {
                            FileLogger.Write( LogCategory.Appdata, LogLevel.Verbose, "HelpResolver: considering " + path + " from IOnlineHelpResolver interface" );
                            success = TryShowHelp( parent, chmName, helpID, helpRoot: path);
                            if (success)
                            {
                                break; // break the foreach loop
                            }
                        }
                    }
                    // Also reached when activeScreen does not implement IOnlineHelpResolver.
                    if (!success)
                    {
                        // we didn't get a match from any of the helpSearchPaths, OR we do not
                        // implement IOnlineHelpResolver. Use the reflected location.
                        string ourHelpPath = Path.GetDirectoryName(activeScreen.GetType().Assembly.Location).Replace(Path.GetDirectoryName(Application.ExecutablePath) + @"\", "");
                        if (!string.IsNullOrWhiteSpace(ourHelpPath))
                        {
                            FileLogger.Write(LogCategory.Appdata, LogLevel.Verbose, "HelpResolver: Considering " + ourHelpPath + " from location of declaring type");
                            success = TryShowHelp(parent, chmName, helpID, helpRoot: ourHelpPath);
                        }
                    }

                }

                // Addons is only tried when chmName has a folder part. For example, "X\Tool" looks
                // under Addons\X.
                if (!success && chmName.Contains(Path.DirectorySeparatorChar.ToString()))
                {
                    FileLogger.Write(LogCategory.Appdata, LogLevel.Verbose, @"HelpResolver: Considering Addons path as chmName contains a directory seperator");
                    success = TryShowHelp( parent, chmName, helpID, helpRoot: "Addons" );
                }

                {
                    if ( !success )
                    {
                        FileLogger.Write( LogCategory.Appdata, LogLevel.Verbose, @"HelpResolver: Considering Help folder as fallback / default route" );
                        // The result is ignored. If no root matches, nothing is shown and only
                        // verbose log lines record it.
                        TryShowHelp( parent, chmName, helpID, helpRoot: "Help" );
                    }
                }
            }
        }


        /// <summary>
        /// Some help files deployed from removable drives (either removable flash or optical drives)
        /// cannot be viewed that way (you will get a messages about not being able to access help DB),
        /// so a temporary location is used.  After exit this should get rid of it.
        /// </summary>
        public static void DeleteTempHelpFiles()
        {
            // Files go first because Directory.Delete without recursion only removes empty
            // folders.
            foreach (string file in tempHelpFiles)
            {
                if (File.Exists(file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                        // can't delete file, reboot will take care of it
                    }
                }
            }
            // Cleared even when deletes failed, so those files are not retried on a later call.
            tempHelpFiles.Clear();
            foreach (string dir in tempDirectories)
            {
                // GetFiles counts files only; a folder that still holds subfolders throws in
                // Delete, and that error is swallowed.
                if (Directory.Exists(dir) && (Directory.GetFiles(dir).Length == 0))
                {
                    try
                    {
                        Directory.Delete(dir);
                    }
                    catch
                    {
                        // can't delete file, reboot will take care of it
                    }
                }
            }
            tempDirectories.Clear();
        }

        /// <summary>
        /// Implements the "logic" of {@link ShowHelp} for one help root.  This is
        /// provided because it is not known before-hand whether the call is for WHATEVER reason best off with an Addon-provided
        /// help file or the external ("base") "Help" folder content.  Proper <see cref="IOnlineHelpResolver"/> calling can 
        /// definitely aid in this process.
        /// </summary>
        /// <param name="parent"><see cref="Control"/> "owning" the context-sensitive call <see cref="string"/> to 
        /// ShowHelp.
        /// </param>
        /// <param name="chmName">The root name of the file, excluding path and extension, of the
        /// help file to be shown.</param>
        /// <param name="helpID">The address WITHIN the help file that will be resolved to for the 
        /// context help request.</param>
        /// <param name="helpRoot">The current "root" of one of the possible help roots.</param>
        /// <returns>TRUE if the help string resolves to an existing help file path.</returns>
        private static bool TryShowHelp( Control parent, string chmName, string helpID, string helpRoot )
        {
            //
            // get the full path to the help folder
            //
            string helpPath = Path.Combine( Path.GetDirectoryName( Application.ExecutablePath ), helpRoot );

            //
            // determine the language extension corresponding to the current UI culture
            //
            string extension = GetLocalizedExtension();

            //
            // 1.) look for a localized help file
            //
            string fullHelpPath = Path.Combine( helpPath, chmName + extension );
            // For chmName "Tool" under Japanese, the order is Tool_Jpn.chm, Tool.chm, Tool, then
            // index.htm.
            if ( File.Exists( fullHelpPath ) )
            {
                // The extension doubles as the copy pattern in CopyHelpFiles, so only files ending
                // in it are copied.
                ShowHelp( parent, helpID, extension, helpPath, fullHelpPath );
                return true;
            }

            //
            // 2.) look for a language independent help file
            //
            fullHelpPath = Path.Combine( helpPath, chmName + ".chm" );
            if ( File.Exists( fullHelpPath ) )
            {
                // The ".chm" pattern copies every .chm in the folder, the localized ones included.
                ShowHelp( parent, helpID, ".chm", helpPath, fullHelpPath );
                return true;
            }

            //
            // 3.) look for just the bare name
            //
            fullHelpPath = Path.Combine( helpPath, chmName );
            if ( File.Exists( fullHelpPath ) )
            {
                ShowHelp( parent, helpID, ".chm", helpPath, fullHelpPath );
                return true;
            }

            //
            // 4.) try the HTML help path
            //
            {
                // One index.htm serves the whole root; the page is chosen by query parameters, not
                // by file name.
                string helpFile = "index.htm";
                string helpFilePath = Path.Combine( helpPath, helpFile );

                // helpID "Setup.htm" gives label "Setup"; an empty helpID gives "index". With
                // chmName "Tool" the context id is "Tool_Setup".
                string helpIdBase = string.IsNullOrWhiteSpace( helpID ) ? "index" : helpID;
                string helpPageLabel = helpIdBase.Split( '.' )[0];

                // Only "en", "ja" or "zh" can come back.
                string languageCode = GetGuiLanguageCode();
                string contextId = Uri.EscapeDataString( chmName + "_" + helpPageLabel );

                string parameters = "?context-sensitive-id=" + contextId +
                                    "&calling-system=lc-lab-advisor" +
                                    "&gui-language=" + languageCode;

                if ( Directory.Exists( helpPath ) && File.Exists( helpFilePath ) )
                {
                    string url = "file:///" + helpFilePath.Replace( '\\', '/' ) + parameters;
                    ShowHtmlHelp( parent, url );
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Accepts a path or a file URL. Parameters, when given, are appended as a query.
        /// </summary>
        private static void ShowHtmlHelp( Control parent, string fullHtmlPath, string parameters = null )
        {
            try
            {
                FileLogger.Write( LogCategory.Appdata, LogLevel.Information, "Common", "ShowHtmlHelp " + fullHtmlPath );

                string target = fullHtmlPath;

                if ( !string.IsNullOrEmpty( parameters ) )
                {
                    // append as URL query
                    // If caller gives ?foo=bar  -> append directly
                    // If caller gives foo=bar   -> add leading ? or &
                    if ( !target.StartsWith( "file:///", StringComparison.OrdinalIgnoreCase ) )
                        target = "file:///" + target.Replace( '\\', '/' );

                    target = target + (target.Contains( "?" ) ? "&" : "?") + parameters.TrimStart( '?' );
                }

                // Validate URI
                if ( !Uri.TryCreate( target, UriKind.Absolute, out Uri uri ) )
                {
                    // Fallback for a plain or relative path. It is resolved against the current
                    // directory.
                    uri = new Uri( Path.GetFullPath( target ) ); // builds file:/// URI correctly
                }

                // AbsoluteUri percent-escapes characters such as spaces, for example %20.
                string absoluteUri = uri.AbsoluteUri;

                // The .htm handler is started with the URL as an argument. If no handler is found,
                // nothing is shown and no message appears.
                string htmlExe = FileExtensionMapper.GetAssociatedExecutable( ".htm" );
                if ( !string.IsNullOrEmpty( htmlExe ) )
                {
                    var psi = new ProcessStartInfo( htmlExe ) { Arguments = absoluteUri, UseShellExecute = true };
                    Process.Start( psi );
                }
            }
            catch ( Exception ex )
            {
                FileLogger.Write( LogCategory.Exception, LogLevel.Error, "Common", "Cannot show HTML help", ex );
                MessageBox.Show(
                    parent,
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Resources.Error_WhileCopyingHelpFile,
                        Environment.NewLine,
                        ex.Message ),
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error );
            }
        }


        /// <summary>
        /// Shows the help dialog.  Uses the Windows HTML Help Viewer.
        /// If executed from external media, first copy the necessary help files to a temporary
        /// directory.
        /// </summary>
        /// <param name="parent">Parent form.</param>
        /// <param name="helpID">Help topic ID.</param>
        /// <param name="extension">Name extension.</param>
        /// <param name="helpPath">Help path.</param>
        /// <param name="fullHelpPath">Full help path.</param>
        private static void ShowHelp( Control parent, string helpID, string extension, string helpPath,
                                     string fullHelpPath )
        {
            // Removable, optical, network and unresolvable locations are viewed from a temp copy.
            // If the copy fails, the user sees a message and the original is not opened.
            if ( IsRemovableDrive( helpPath ) )
            {
                string tempHelpFileName;
                try
                {
                    CopyHelpFiles( fullHelpPath, extension, out tempHelpFileName );
                }
                catch ( Exception ex )
                {
                    FileLogger.Write( LogCategory.Exception, LogLevel.Error, "Common",
                                     "Cannot copy help files to temporary folder", ex );
                    MessageBox.Show( parent,
                                    string.Format( CultureInfo.CurrentCulture,
                                                  Resources.Error_WhileCopyingHelpFile,
                                                  Environment.NewLine,
                                                  ex.Message ),
                                    Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error );
                    return;
                }
                FileLogger.Write( LogCategory.Appdata, LogLevel.Information, "Common",
                                 "ShowHelp " + tempHelpFileName + " - " + helpID );
                // Opens the copy, not the source path.
                Help.ShowHelp( parent, tempHelpFileName, HelpNavigator.Topic, helpID );
            }
            else
            {
                FileLogger.Write( LogCategory.Appdata, LogLevel.Information, "Common",
                                 "ShowHelp " + fullHelpPath + " - " + helpID );
                Help.ShowHelp( parent, fullHelpPath, HelpNavigator.Topic, helpID );
            }
        }

        /// <summary>
        /// Gets the name extension to be used depending on the current UI culture.
        /// </summary>
        /// <returns>Name extension.</returns>
        private static string GetLocalizedExtension()
        {
            // Only Japanese and Chinese have their own files. Every "zh" culture, simplified or
            // traditional, maps to _Chs.
            switch ( Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName )
            {
            case "ja":
                return "_Jpn.chm";

            case "zh":
                return "_Chs.chm";

            default:
                return "_Enu.chm";
            }
        }

        /// <summary>
        /// Locale code, e.g. en, zh, ja. Uses <see cref="CultureInfo.TwoLetterISOLanguageName"/>.
        /// </summary>
        private static string GetGuiLanguageCode()
        {
            // Keep this language set in step with GetLocalizedExtension.
            try
            {
                // Two-letter ISO, e.g. "en", "zh", "ja"
                string lang = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                if ( lang == "ja" || lang == "zh" )
                {
                    return lang;
                }
            }
            catch
            {
                // ignore and fall back below
            }

            return "en";
        }

        /// <summary>
        /// Copies temporary help files.
        /// </summary>
        /// <param name="helpFilePath">The full help file path.</param>
        /// <param name="extension">The file name extension.</param>
        /// <param name="tempHelpFileName">The reference to a string that will contain the path name
        /// to the temporarily copied file.</param>
        private static void CopyHelpFiles( string helpFilePath, string extension, out string tempHelpFileName )
        {
            // some help files will only work if their directory
            // doesn't already exist so create one if it doesn't
            // already exist
            string destDir = Path.GetTempPath() + "Help";
            // One fixed folder under the temp path serves all help roots.
            if ( !Directory.Exists( destDir ) )
            {
                try
                {
                    Directory.CreateDirectory( destDir );
                }
                catch
                {
                    throw;
                }
                // Recorded only when created here, so DeleteTempHelpFiles leaves a pre-existing
                // folder alone.
                tempDirectories.Add( destDir );
            }

            // copy help file to temp path
            tempHelpFileName = Path.Combine( destDir, Path.GetFileName( helpFilePath ) );
            // An existing temp copy is reused as is, and nothing is copied again, even if the
            // source has changed.
            if ( !File.Exists( tempHelpFileName ) )
            {
                try
                {
                    // copy the help file and also any supporting
                    // files from the source folder
                    string[] files = Directory.GetFiles( Path.GetDirectoryName( helpFilePath ),
                                                        "*" + extension );
                    // All sibling files with the same extension are copied, so help files that
                    // link to each other stay together.
                    foreach ( string file in files )
                    {
                        string dest = Path.Combine( destDir, Path.GetFileName( file ) );
                        if ( !File.Exists( dest ) )
                        {
                            File.Copy( file, dest );
                            // Clears attributes copied from the source, such as read-only from
                            // optical media, so File.Delete can remove the copy later.
                            File.SetAttributes( dest, FileAttributes.Normal);
                            // Only files copied here are tracked; files already in the folder are
                            // never deleted by cleanup.
                            tempHelpFiles.Add( dest );
                        }
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Determines whether the path is on a removable drive (flash, optical) or a network drive.
        /// </summary>
        /// <param name="path">The path to be checked.</param>
        /// <returns>true if path is on removable drive or cannot be resolved to a drive, otherwise false.</returns>
        private static bool IsRemovableDrive( string path )
        {
            // DriveInfo throws for UNC paths, so a share path lands in the catch and is treated
            // like a removable drive.
            try
            {
                DriveInfo info = new DriveInfo( path );
                return info.DriveType == DriveType.Removable || info.DriveType == DriveType.CDRom || info.DriveType == DriveType.Network;
            }
            catch ( Exception )
            {
            }
            return true;
        }
    }
}
