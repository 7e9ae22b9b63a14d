/*
 * Hosts a text console in which the user first types a host address, opens a TCP telnet session to
 * it, and then exchanges command lines with the remote side. Init builds the RichTextBox and calls
 * InitConnection, which sets OnInputAction to OpenTelnetConnection; after a successful connect and
 * banner read, that handler switches to SendAndRead. The typed word exit returns to the address
 * prompt, and a failure ends in Abort. Key presses are handled on the UI thread, while each
 * entered line runs on mInputTask, a chain of background continuations, so lines are processed one
 * at a time in entry order. Print and PrintLine marshal back to the UI thread and move Curser, the
 * start of the editable region.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.IO;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.CommonApps.Resources;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UIShared;
using Agilent.Licop;
using NotificationBar = Agilent.InstrDiag.UIShared.NotificationBar;
using System.Windows;
using Agilent.InstrDiag.Controller;
using System.Reflection;

namespace Agilent.InstrDiag.CommonApps
{
    public class AppTelnetConsole : UserControl, IAppScreen, IAppScreenRestricted
    {
        /// <summary>
        /// Created anew by each Init call; everything before Curser is treated as output and
        /// everything after it as the line being typed.
        /// </summary>
        private System.Windows.Forms.RichTextBox Console;
        /// <summary>
        /// Null until OpenTelnetConnection runs, and null again after Disconnect; the cls command
        /// is only recognised while it is set.
        /// </summary>
        private TelnetClient Telnet;
        /// <summary>
        /// Handler for each entered line: OpenTelnetConnection while an address is expected,
        /// SendAndRead once a session is open. It is read when the queued continuation runs, not
        /// when the line is queued.
        /// </summary>
        private Action<string> OnInputAction { get; set; }
        /// <summary>
        /// Starts as an already completed task so the first entered line can chain onto it; each
        /// new line is appended with ContinueWith, so handlers never overlap and run in entry
        /// order, even when an earlier one throws.
        /// </summary>
        private System.Threading.Tasks.Task mInputTask = System.Threading.Tasks.Task.FromResult(0);

        /// <summary>
        /// Printable banner text read after connecting; it is reprinted as the header whenever the
        /// console is cleared.
        /// </summary>
        private string ConnectionID { get; set; }
        #region IAppScreen
        public string AppName { get { return Strings.TelnetConsoleAppName; } }
        public string Description { get { return Strings.TelnetConsoleAppDescription; } }
        public Image Icon { get { return Helper.LoadIconFromResource("Agilent.InstrDiag.CommonApps.Resources.TelnetConsole.png"); } }
        public int Priority { get { return 10000; } }

        public string HelpName { get { return "LabAdvisorApps"; } }
        public string HelpID { get { return "Apps_TelnetConsole_Descr.htm"; } }

        private string mDataStorage;
        /// <summary>
        /// Setting the path creates the directory if it does not exist; the constructor writes the
        /// backing field directly, so its default path is not created there.
        /// </summary>
        public string DataStoragePath
        {
            get { return mDataStorage; }
            set
            {
                mDataStorage = value;
                if (!Directory.Exists(mDataStorage))
                {
                    Directory.CreateDirectory(mDataStorage);
                }
            }
        }

        public ProductLevel ValidForLevel { get { return ProductLevel.ServiceSolution; } }
        public List<int> ValidForProductNumbers { get { return null; } }
        /// <summary>
        /// Returns true as soon as any add-on carries the one name in the switch; an empty list
        /// gives false.
        /// </summary>
        public bool CheckPrerequisites(List<IAddonInstrument> availableAddons)
        {
            List<IAddonInstrument> compatibleInstrumentWithResourceNames = new List<IAddonInstrument>();
            foreach (var addon in availableAddons)
            {
                switch (addon.AddonName)
                {
                    case "IxteVex/CE":
                        return true;
                }
            }
            return false;
        }
        public bool ShowBuyHint { get { return false; } }


        public void Init()
        {
            // Each Init discards the previous controls and builds a fresh console, so no text from
            // an earlier session survives.
            this.Controls.Clear();
            Console = new RichTextBox();
            Console.ReadOnly = true;
            Console.Font = new System.Drawing.Font("Consolas", 12, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            Console.BackColor = System.Drawing.Color.Black;
            Console.ForeColor = System.Drawing.Color.White;
            Console.KeyDown += Txt_KeyDown;
            Console.MouseDown += Console_MouseDown;
            Console.Dock = System.Windows.Forms.DockStyle.Fill;
            Controls.Add(Console);
            // Must follow Controls.Add because InitConnection writes to and focuses the new
            // console.
            InitConnection();
        }

        /// <summary>
        /// Builds a new context menu on every right click: Copy only when text is selected, Paste
        /// only when the caret is at or after Curser, and Clear always.
        /// </summary>
        private void Console_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                if (Console.SelectionLength > 0)
                {
                    menu.Items.Add(new ToolStripMenuItem(Strings.TelnetConsoleCopy, null, (o, ev) =>
                    {
                        Console.Copy();
                    }));
                }

                if (Console.SelectionStart >= Curser)
                {
                    menu.Items.Add(new ToolStripMenuItem(Strings.TelnetConsolePaste, null, (o, ev) =>
                    {
                        Console.Paste();
                    }));
                }

                menu.Items.Add(new ToolStripMenuItem(Strings.TelnetConsoleClear, null, (o, ev) => ClearConsole()));
                menu.Show(Console, e.Location);
            }
        }

        /// <summary>
        /// Closes any open session; the console itself stays until the next Init replaces it.
        /// </summary>
        public void Release()
        {
            Disconnect();
        }

        private void Txt_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void Txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys whose code, read as a character, is not an ASCII letter are marked handled,
            // except Backspace and Enter, which get the checks below.
            if ((!char.IsLetter((char)e.KeyCode) || (int)e.KeyCode > 127) && e.KeyCode != Keys.Back && e.KeyCode != Keys.Return)
            {
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Back && !(Console.SelectionStart > Curser))
            {
                // Backspace is swallowed when the caret is at or before Curser, so the prompt and
                // earlier output cannot be erased.
                e.Handled = true;
            }
            else
            {
                // Typing with the caret in the output area moves the caret to the end of the text
                // first.
                if (Console.SelectionStart < Curser)
                {
                    Console.SelectionStart = Console.Text.Length;
                }
                if (e.KeyCode == Keys.Return)
                {
                    e.Handled = true;
                    if (Console.SelectionStart < Console.Text.Length)
                    {
                        Console.SelectionStart = Console.Text.Length;
                    }
                    // The typed line is the text from Curser to the caret; for example, with
                    // Curser at 20 and the caret at 23 after typing abc, input is abc. Nothing is
                    // queued when Curser is not yet positive or the line is empty.
                    if (Curser > 0 && Console.SelectionStart - Curser > 0)
                    {
                        string input = Console.Text.Substring(Curser, Console.SelectionStart - Curser);
                        // cls only clears locally while a session is open; before that it is
                        // handed to the handler like any other address text.
                        if (Telnet != null && input.ToLower().Equals("cls"))
                        {
                            ClearConsole();
                            return;
                        }
                        Print("\r\n");
                        // exit closes the session and goes back to the address prompt instead of
                        // being sent to the remote side.
                        if (input.ToLower().Equals("exit"))
                        {
                            Disconnect();
                            InitConnection();
                            return;
                        }
                        if (OnInputAction != null)
                        {
                            // The handler runs on the thread pool after all earlier lines finish;
                            // it must touch the console only through Print, PrintLine or Abort,
                            // which marshal to the UI thread.
                            mInputTask = mInputTask.ContinueWith(t => OnInputAction(input), System.Threading.Tasks.TaskScheduler.Default);
                        }
                    }
                    else
                    {
                        // An empty line just starts a new prompt.
                        e.Handled = true;
                        Print("\r\n>");
                    }
                }
            }

        }

        /// <summary>
        /// Clears the text but keeps the session, then reprints the banner and a prompt, which also
        /// moves Curser to just after the prompt.
        /// </summary>
        private void ClearConsole()
        {
            Console.Clear();
            PrintLine(ConnectionID);
            Print(">");
        }

        /// <summary>
        /// Resets to the address-entry state; called from Init and after exit. ReadOnly is switched
        /// off here so typing becomes possible.
        /// </summary>
        private void InitConnection()
        {
            Console.Clear();
            OnInputAction = OpenTelnetConnection;
            ShowEnterIPMessage();
            Console.ReadOnly = false;
            this.Select();
            Console.Select();
        }

        private void ShowEnterIPMessage()
        {
            PrintLine("Enter connection address/IP and press enter:");
            Print(">telnet ");
        }

        /// <summary>
        /// Runs on the background task with the typed address. A failed connect prints the reason
        /// and the address prompt again, leaving OnInputAction unchanged so the next line is
        /// another attempt.
        /// </summary>
        private void OpenTelnetConnection(string input)
        {
            Telnet = new TelnetClient(LinkType.TCP);
            // The send timeout, the receive timeout and the connect call all use the value 5000.
            Telnet.ReceiveTimeout = 5000;
            Telnet.SendTimeout = 5000;
            try
            {
                Telnet.Connect(input, 5000);
            }
            catch (TimeoutException tex)
            {
                FileLogger.Write(LogCategory.Service, LogLevel.Verbose, "Timeout exception:\r\n" + tex.ToString());
                PrintLine($"Connect to >{input}< timed out!");
                ShowEnterIPMessage();
                return;
            }
            catch (System.Net.Sockets.SocketException scktex)
            {
                FileLogger.Write(LogCategory.Service, LogLevel.Verbose, "Socket exception:\r\n" + scktex.ToString());
                PrintLine($"Connect to >{input}< failed: Socket exception >{scktex.SocketErrorCode.ToString()}<");
                ShowEnterIPMessage();
                return;
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Service, LogLevel.Verbose, "Exception during connect:\r\n" + ex.ToString());
                PrintLine($"Connect to >{input}< failed with an exception.");
                ShowEnterIPMessage();
                return;
            }

            // Gives the remote side half a second to send its greeting before the single Receive
            // that reads it.
            System.Threading.Thread.Sleep(500);

            try
            {
                ConnectionID = Telnet.Receive();
                // Control characters and non-ASCII characters are dropped before the text is
                // searched and shown.
                ConnectionID = GetASCIILetterAndDigits(ConnectionID);

                // For banners with either of the two recognised texts, a usage hint is printed;
                // with the second text, four setup commands are sent first, each followed by a
                // Receive whose answer is discarded.
                if (ConnectionID.Contains("Agilent Technologies") || ConnectionID.Contains("HP JetDirect"))
                {
                    if (ConnectionID.Contains("HP JetDirect"))
                    {
                        // quasi-login halten
                        Telnet.Send("write-mode:eoi_push");
                        string answerString = Telnet.Receive();
                        Telnet.Send("buffer-packing:off");
                        answerString = Telnet.Receive();
                        Telnet.Send("other-protocols:1");
                        answerString = Telnet.Receive(); 
                        Telnet.Send("quit");
                        answerString = Telnet.Receive();
                    }
                    PrintLine(ConnectionID);

                    PrintLine("  Send '/' for settings, '?' for help");
                    PrintLine("  See the LC modules User Manual for additional information");
                }
                else
                {
                    PrintLine(ConnectionID);
                }

                Print(">");
                
                // Only after the banner has been handled do later lines go to the remote side.
                OnInputAction = SendAndRead;


            }
            catch (Exception ex)
            {
                // A failure while reading the banner disables the console through Abort; any error
                // inside Abort is swallowed because this runs on the background task.
                FileLogger.Write(LogCategory.Service, LogLevel.Verbose, "Exception while  init:\r\n" + ex.ToString());
                try
                {
                    Abort(Strings.TelnetConsoleErrorConnectingToServer);
                }
                catch
                {

                }

            }

        }

        /// <summary>
        /// Keeps every printable ASCII character, including spaces and punctuation, not only
        /// letters and digits. Encoding.ASCII turns each non-ASCII character into '?', so leading
        /// '?' characters are trimmed, and a trailing '&gt;' is trimmed as well. Example: two
        /// non-ASCII characters, then Hello, CR, LF and &gt; become ??Hello&gt; after filtering and
        /// Hello after trimming. On any exception an empty string is returned.
        /// </summary>
        private string GetASCIILetterAndDigits(string connectionID)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string retString = string.Empty;
            try
            {
                byte[] listAsciiCharacters = System.Text.Encoding.ASCII.GetBytes(connectionID);
                foreach (var character in listAsciiCharacters)
                {
                    if (0x20 <= character && character < 0x7F)
                    {
                        sb.Append((char)character);
                    }
                }
                retString = sb.ToString();
                retString = retString.TrimStart(new char[] { '?' });
                retString = retString.TrimEnd(new char[] { '>' });
            }
            catch
            {
            }
            return retString;
        }

        /// <summary>
        /// Sends one line and reads one reply. A send error, or a receive error other than a
        /// timeout, ends the session through Abort; a receive timeout only prints a notice and a
        /// prompt and keeps the session open.
        /// </summary>
        private void SendAndRead(string input)
        {
            try
            {
                Telnet.Send(input);
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Service, LogLevel.Verbose, $"Exception while sending {input}:\r\n" + ex.ToString());
                Abort(Strings.TelnetConsoleErrorSendingData);
                return;
            }
            
            string receive = string.Empty;
            try
            {
                receive = Telnet.Receive();
            }
            catch (TimeoutException tex)
            {
                FileLogger.Write(LogCategory.Service, LogLevel.Verbose, "Timeout while waiting for reply:\r\n" + tex.ToString());
                PrintLine("Timeout while waiting for reply...");
                Print(">");
                return;
            }
            catch (Exception ex)
            {
                FileLogger.Write(LogCategory.Service, LogLevel.Verbose, "Exception while waiting for reply:\r\n" + ex.ToString());
                Abort(Strings.TelnetConsoleErrorReceivingData);
                return;
            }
            // Strips an echo of the sent line: input ver with reply ver, CR, LF, 1.0 leaves 1.0.
            if (receive.StartsWith(input))
            {
                receive = receive.Substring(input.Length);
                receive = receive.TrimStart(new char[] { '\r', '\n' });
            }
            // An empty reply only gets a new prompt; a non-empty reply is printed as received,
            // with no prompt added.
            if (string.IsNullOrEmpty(receive))
            {
                Print(">");
            }
            else
            {
                Print(receive);
            }

        }

        /// <summary>
        /// Tries a closing exit command and a disconnect, ignoring failures of either.
        /// </summary>
        private void Disconnect()
        {
            if (Telnet != null)
            {
                try
                {
                    // Telnet is reset to null after Send and Disconnect have been tried.
                    Telnet.Send("exit");
                }
                catch (Exception)
                {

                }
                try
                {
                    Telnet.Disconnect();
                }
                catch (Exception)
                {

                }
                Telnet = null;
            }

        }

        /// <summary>
        /// Re-enters itself on the UI thread when needed, shows an error notification with a fixed
        /// Id, disables the console and closes the session; only a new Init brings back a usable
        /// console.
        /// </summary>
        private void Abort(string error)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => { Abort(error); }));

            }
            else
            {
                UIController.Instance.ShowNotification(new NotificationBar.NotificationMessage
                {
                    Id = "TelnetConsoleNotification",
                    Severity = NotificationBar.MessageSeverity.Error,
                    Message = error
                });
                Console.Enabled = false;
                Disconnect();

            }
        }

        /// <summary>
        /// Invoke blocks the calling background task until the UI thread has appended the text,
        /// which keeps output in order.
        /// </summary>
        private void PrintLine(string output)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => { PrintLine(output); }));
            }
            else
                Print(string.Format("{0}\r\n", output));
        }

        /// <summary>
        /// Text index where the user's input starts; it is -1 until the first Print. Every Print
        /// sets it to the caret position just after the appended text.
        /// </summary>
        private int Curser = -1;
        private void Print(string output)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => { Print(output); }));
            }
            else
            {
                Console.AppendText(output);
                Curser = Console.SelectionStart;
            }
        }

        /// <summary>
        /// Available when the permission lcnetworksettings is not registered at all; otherwise the
        /// current user must hold it.
        /// </summary>
        public bool Active
        {
            get
            {
               
                    IAuthPermission adminPermission = AuthController.Instance.Permissions.FirstOrDefault(p => p.Identifier == "lcnetworksettings" );

                    if (adminPermission == null)
                        return true;
                    else
                        return AuthController.Instance.HasPermission(adminPermission);
                
            }
        }
        public string GrayOutReason { get { return Strings.TelnetConsoleNoPermission; } }


        #endregion

        #region IAppScreenCall
        public event EventHandler<AppCallEventArgs> CallbackEvent;

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        /// <summary>
        /// The default storage path is AddonStorage under the application path plus the name of the
        /// folder that holds this assembly; for example, an assembly in a folder named Telnet gives
        /// AddonStorage\Telnet. The second assignment reads DataStoragePath, which at that point
        /// returns the first value.
        /// </summary>
        public AppTelnetConsole()
        {
            InitializeComponent();
            OnInputAction = null;
            ConnectionID = string.Empty;

            mDataStorage = Path.Combine(AppSet.GetAppPath(), "AddonStorage");
            mDataStorage = Path.Combine(DataStoragePath, Path.GetFileName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)));
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AppTelnetConsole
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AppTelnetConsole";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
