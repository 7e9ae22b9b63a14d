/*
 * Builds a Simple MAPI message in unmanaged memory and passes it to mapi32.dll, which shows it in
 * the mail program's compose dialog. SendMailWithDefaultApplication first asks CanSendUnicode
 * whether to use MAPISendMailW with UTF-16 strings or MAPISendMail with ANSI strings. It then
 * copies every text through Text, which records each allocated pointer in one list so that the
 * finally block can free all of them along with the attachment array. The private structs mirror
 * the native MapiMessage and MapiFileDesc layouts field for field, so their field order must not
 * change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// Hands a mail with attachments to the default mail program through Simple MAPI
    /// (mapi32.dll), which opens it for the user to send. Where there is no mail program (or no
    /// MAPI, as on other systems than Windows) IsDefaultMailClientInstalled is false.
    /// </summary>
    public static class MapiWrapper
    {
        /// <summary>
        /// Both flags are passed together: MAPI_LOGON_UI lets MAPI prompt for a logon if one is
        /// needed, and MAPI_DIALOG opens the compose dialog instead of sending without one.
        /// </summary>
        private const int MAPI_LOGON_UI = 0x1;
        private const int MAPI_DIALOG = 0x8;

        /// <summary>
        /// Plain data for one mail. FileAttachments holds full file paths, and its list is created
        /// once in the constructor, so callers add to it rather than replace it.
        /// </summary>
        public class Message
        {
            public Message()
            {
                FileAttachments = new List<string>();
            }

            public string Subject { get; set; }

            public string Body { get; set; }

            public List<string> FileAttachments { get; private set; }
        }

        public static bool IsDefaultMailClientInstalled()
        {
            try
            {
                using (RegistryKey mail = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Clients\Mail"))
                {
                    // True only when the Clients\Mail key exists, its default value names a
                    // program, and mapi32.dll can be loaded; if any one of these is missing, the
                    // result is false.
                    return mail != null && !string.IsNullOrEmpty(mail.GetValue(string.Empty) as string) && LoadLibrary("mapi32.dll") != IntPtr.Zero;
                }
            }
            catch (Exception)
            {
                // Registry errors, such as missing rights to read the key, count as no mail
                // program.
                return false;
            }
        }

        /// <summary>
        /// Whether the mail program takes Unicode text (MAPISendMailW).
        /// </summary>
        public static bool CanSendUnicode()
        {
            try
            {
                IntPtr mapi = LoadLibrary("mapi32.dll");
                // The Unicode entry point is looked up by name. If mapi32.dll exports only the
                // ANSI function, this gives false and the sender falls back to MAPISendMail.
                return mapi != IntPtr.Zero && GetProcAddress(mapi, "MAPISendMailW") != IntPtr.Zero;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens the mail in the default mail program; false if MAPI refuses it.
        /// </summary>
        public static bool SendMailWithDefaultApplication(Message message)
        {
            bool unicode = CanSendUnicode();
            int size = Marshal.SizeOf(typeof(MapiFileDesc));
            // At least one element is allocated, so the block is never zero-sized even without
            // attachments. On a 64-bit process MapiFileDesc is 40 bytes (three ints, 4 bytes of
            // padding, three pointers), so three attachments take 3 * 40 = 120 bytes.
            IntPtr files = Marshal.AllocHGlobal(size * Math.Max(1, message.FileAttachments.Count));
            // Every unmanaged string made for this message goes into this list, and the finally
            // block frees it whatever the outcome.
            List<IntPtr> strings = new List<IntPtr>();
            try
            {
                for (int i = 0; i < message.FileAttachments.Count; i++)
                {
                    // A position of -1 keeps MAPI from placing the attachment inside the body
                    // text. The path is the full file path, and the name is only its file-name
                    // part.
                    MapiFileDesc file = new MapiFileDesc { position = -1, path = Text(message.FileAttachments[i], unicode, strings), name = Text(Path.GetFileName(message.FileAttachments[i]), unicode, strings) };
                    // Element i is written at byte offset i * size, e.g. the third attachment at 2
                    // * 40 = 80 on 64-bit. The last argument is false because the block is fresh
                    // memory with no earlier structure to release.
                    Marshal.StructureToPtr(file, new IntPtr(files.ToInt64() + i * size), false);
                }
                // recipCount stays 0, so the mail opens with no addressee for the user to fill in.
                MapiMessage mail = new MapiMessage { subject = Text(message.Subject, unicode, strings), noteText = Text(message.Body, unicode, strings), fileCount = message.FileAttachments.Count, files = files };
                int result = unicode ? MAPISendMailW(IntPtr.Zero, IntPtr.Zero, ref mail, MAPI_DIALOG | MAPI_LOGON_UI, 0) : MAPISendMail(IntPtr.Zero, IntPtr.Zero, ref mail, MAPI_DIALOG | MAPI_LOGON_UI, 0);
                // MAPI returns 0 when the mail was handled. Any other code, including the user
                // cancelling the dialog, gives false.
                return result == 0;
            }
            catch (Exception ex)
            {
                Common.FileLogger.Write(Common.LogCategory.Application, Common.LogLevel.Error, "UI", "The mail could not be handed to the mail program", ex);
                return false;
            }
            finally
            {
                // The strings and the array must stay valid until the send call has returned, so
                // they are released only here.
                strings.ForEach(Marshal.FreeHGlobal);
                Marshal.FreeHGlobal(files);
            }
        }

        private static IntPtr Text(string text, bool unicode, List<IntPtr> strings)
        {
            // A null text becomes an empty string so that MAPI always gets a valid pointer. The
            // encoding must match the chosen send function: UTF-16 for MAPISendMailW, ANSI for
            // MAPISendMail.
            IntPtr pointer = unicode ? Marshal.StringToHGlobalUni(text ?? string.Empty) : Marshal.StringToHGlobalAnsi(text ?? string.Empty);
            strings.Add(pointer);
            return pointer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MapiMessage
        {
            public int reserved;
            public IntPtr subject;
            public IntPtr noteText;
            public IntPtr messageType;
            public IntPtr dateReceived;
            public IntPtr conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public IntPtr path;
            public IntPtr name;
            public IntPtr type;
        }

        [DllImport("mapi32.dll")]
        private static extern int MAPISendMail(IntPtr session, IntPtr uiParam, ref MapiMessage message, int flags, int reserved);

        [DllImport("mapi32.dll")]
        private static extern int MAPISendMailW(IntPtr session, IntPtr uiParam, ref MapiMessage message, int flags, int reserved);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr module, string procName);
    }
}
