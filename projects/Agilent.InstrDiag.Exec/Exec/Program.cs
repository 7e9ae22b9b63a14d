/*
 * Starts the application: it wires a process-wide crash handler, builds the main form with version
 * text from resources, closes an external splash screen and then runs the form's message loop or
 * shows why it won't start. An unhandled exception is logged, written to a rotating minidump
 * through a native export, announced to the user and, depending on settings, reported onward. The
 * splash screen is closed by signalling a named event whose name comes from a process environment
 * variable; splashClosed records that this was attempted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Threading;
using System.Windows.Forms;

using static Agilent.InstrDiag.AppSet;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Resources;
using Agilent.InstrDiag.NetServices;
using Agilent.InstrDiag.UI;

using System.Collections.Generic;
using System.Globalization;
using System.Security.Principal;


namespace Exec {

  /// <summary>
  /// Main class for Daidalos.
  /// Description: This class creates and starts the main
  ///              application form.
  /// </summary>
  public static class Program {
    private static DaidalosMainForm appForm = null;
    /// <summary>
    /// Set by CloseSplashScreen and read by TraceException, so a crash after startup doesn't signal
    /// the splash event again.
    /// </summary>
    private static bool splashClosed = false;

    /// <summary>
    /// Main routine for Daidalos
    /// </summary>
    /// <param name="args">
    /// Array of strings with arguments to the main routine.
    /// They are passed on to the main application form.
    /// </param>
    [STAThread]
    private static void Main(string[] args)
    {
      string majorVersion;
      string minorVersion;
      string buildNumber;

      // With ThrowException, UI-thread exceptions reach the AppDomain UnhandledException handler
      // below instead of a Forms dialog; this must run before any form is created.
      Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
      AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

      // UI culture follows the regional culture, so localized resources match the user's regional
      // settings.
      Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;

      // Get version info
      majorVersion = Strings.ResourceManager.GetString("MajorVersion", new CultureInfo("en-US"));
      minorVersion = Strings.ResourceManager.GetString("MinorVersion", new CultureInfo("en-US"));
      buildNumber  = Strings.ResourceManager.GetString("BuildNumber",  new CultureInfo("en-US"));

      // Version parts and DevBuild are read with en-US so they don't vary by locale; int.Parse
      // throws if DevBuild isn't numeric, and that exception goes to the unhandled handler.
      appForm = new DaidalosMainForm(args, string.Format(Strings.AppFormVersionString,
                                           majorVersion, minorVersion, buildNumber),
      int.Parse(Strings.ResourceManager.GetString("DevBuild", new CultureInfo("en-US"))));
      // Closing the splash before the CloseApp check hides it on both paths.
      CloseSplashScreen();
      if (!appForm.CloseApp)  {
        Application.Run(appForm);
      } else {
        appForm.ShowCloseReason();
      }
    }

    public static void Dump()
    {
      string[] existingDumps = Directory.GetFiles(Settings.DumpPath, "Dump*");
      // Up to five dump files are kept: with 3 existing the next name is Dump_4, with 5 or more
      // the value is -1, meaning reuse the oldest file.
      int     nextDumpNr = existingDumps.Length > 4 ? -1 : existingDumps.Length + 1;

      nextDumpNr = existingDumps.Length == 0 ? 1 : nextDumpNr;

      string this_dump = "Dump_" + nextDumpNr; 
  
      // Scans all matching files for the earliest LastWriteTime and overwrites that file under its
      // existing name.
      if (nextDumpNr == -1) {
        FileInfo oldestDump = new FileInfo(existingDumps[0]);
        foreach(string currentDump in existingDumps) {
          FileInfo currentFileInfo = new FileInfo(currentDump);
          if (oldestDump.LastWriteTime.CompareTo(currentFileInfo.LastWriteTime) > 0) {
            oldestDump = currentFileInfo;
          }
        }
        this_dump = oldestDump.Name;
      }

      string filename = Settings.DumpPath + "\\" + this_dump;
      int processID = Process.GetCurrentProcess().Id;
      int excThread = Thread.CurrentThread.ManagedThreadId;

      try
      {
        // Pointers for the exception currently being handled, so the dump can record the faulting
        // context.
        IntPtr ExceptionPointer = Marshal.GetExceptionPointers();
        // Any failure from the native call is swallowed so dumping can't raise a second crash.
        int status = CreateDump(processID, filename, (int)MINIDUMP_TYPE.MiniDumpNormal, (int)GetCurrentThreadId(), ExceptionPointer);
      } catch(System.Exception)
      {
      }
    }

    [DllImport("Clrdump.dll", EntryPoint = "CreateDump", CharSet = CharSet.Unicode, SetLastError = true)]
    static extern int CreateDump(int processId, string fileName, int dumpType, int excThreadId, IntPtr extPtrs);

    [DllImport("kernel32.dll")]
    private static extern uint GetCurrentThreadId();

    /// <summary>
    /// Bit flags that can be combined; only MiniDumpNormal is passed here.
    /// </summary>
    [FlagsAttribute]
    public enum MINIDUMP_TYPE
    {
      MiniDumpNormal = 0,
      MiniDumpWithDataSegs = 1,
      MiniDumpWithFullMemory = 2,
      MiniDumpWithHandleData = 4,
      MiniDumpFilterMemory = 8,
      MiniDumpScanMemory = 16,
      MiniDumpWithUnloadedModules = 32,
      MiniDumpWithIndirectlyReferencedMemory = 64,
      MiniDumpFilterModulePaths = 128,
      MiniDumpWithProcessThreadData = 256,
      MiniDumpWithPrivateReadWriteMemory = 512,
      MiniDumpWithoutOptionalData = 1024,
      MiniDumpWithFullMemoryInfo = 2048,
      MiniDumpWithThreadInfo = 4096,
      MiniDumpWithCodeSegs = 8192
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      try
      {
        // ExceptionObject need not be an Exception; in that case the cast fails and nothing is
        // logged.
        TraceException((Exception)e.ExceptionObject);
      } catch (InvalidCastException)
      {
      }
    }

    private static void TraceException(Exception ex)
    {
      try
      {
        FileLogger.Write(LogCategory.GuiConsole, LogLevel.Information, "Unknown Application Error!!!", ex);
        Dump();

        // Closes the splash first so the message box isn't hidden behind it.
        if (!splashClosed) {
          CloseSplashScreen();
        }

        MessageBox.Show(Strings.UnknownErrorMessage, Strings.ApplicationError, MessageBoxButtons.OK);

        // Reports onward only when the reporting level setting is Full or higher.
        if (Settings.HermesLevel >= HermesLevel.Full) {
          ExceptionReporter exceptionReporter = new ExceptionReporter();
          Dictionary<string, string> properties = new Dictionary<string, string>();
          properties.Add("type", "FullCrashException");
          properties.Add("software_version", Settings.AppVersion);
          exceptionReporter.ReportException(100, ex, properties);//arbitrary err num 
        }
      } catch (Exception)
      {
      }
    }

    private static bool CloseSplashScreen()
    {
      // Marked closed even when no event exists, so later calls from TraceException are skipped.
      splashClosed = true;
      string eventName = Environment.GetEnvironmentVariable("AgilentLabAdvisor", EnvironmentVariableTarget.Process);
      if (eventName == null) {
        return false;
      }

      try {
        // A missing event, an I/O error or lack of access all yield false rather than throwing.
        EventWaitHandle handle = EventWaitHandle.OpenExisting(eventName, EventWaitHandleRights.FullControl);
        handle.Set();
        handle.Close();
        return true;
      } catch (WaitHandleCannotBeOpenedException) {
        return false;
      } catch (IOException) {
        return false;
      } catch (UnauthorizedAccessException) {
        return false;
      }
    }
  }
}
