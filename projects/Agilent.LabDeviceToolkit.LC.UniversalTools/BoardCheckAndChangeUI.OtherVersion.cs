/*
 * Shows the type, serial number, firmware revision history and manufacturing date of the module
 * chosen in a module grid, and lets the user rewrite type and serial or revert a faked type by
 * sending commands to the instrument. SetModulesInfo loads the grid, and each selection change
 * then runs ShowCurrentBoardInfos, which queries the selected module for its revisions and
 * manufacturing date. The buttons and the command box all send through SendCommandAndShowReply. It
 * logs every reply, and on success it overwrites the target control's text with the reply text.
 * The apply handler chains its sends so that each step runs only if the one before was accepted.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
using Agilent.LabDeviceToolkit.LC;
using Agilent.LabDeviceToolkit.LC.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.LC.UniversalTools;
using Agilent.LabDeviceToolkit.Globalization;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
    /// <summary>
    /// Shows and changes the type and serial number of a module board.
    /// </summary>
    public partial class BoardCheckAndChangeUI : UserControl
    {
        #region variables
        /// <summary>
        /// reference to the test implementation
        /// </summary>
        private LCBase mTestImplementation;
        /// <summary>
        /// Built in code rather than by the designer; it is the source of the selected module for
        /// every command sent from this control.
        /// </summary>
        private ModuleGrid moduleGrid1;
        private delegate void SetModulesInfoDelegate(bool bAdvanced, LC1100Module SelectedModule);
        #endregion
        #region construction/destruction
        /// <summary>
        /// InitializeComponent wires the designer button and key handlers, so the test
        /// implementation is stored first for anything they reach later.
        /// </summary>
        public BoardCheckAndChangeUI(LCBase TestImplementation)
        {
            mTestImplementation = TestImplementation;

            InitializeComponent();
            pngModuleIDPlate.BackgroundImage = Resources.SNLabel;
            moduleGrid1 = new ModuleGrid();
            groupBox1.Controls.Add(moduleGrid1);
            moduleGrid1.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom)
                    | global::System.Windows.Forms.AnchorStyles.Left)
                    | global::System.Windows.Forms.AnchorStyles.Right)));
            moduleGrid1.HeaderVisible = false;
            moduleGrid1.Location = new global::System.Drawing.Point(10, 20);
            moduleGrid1.Modules = null;
            moduleGrid1.Name = "moduleGrid1";
            moduleGrid1.Selectable = true;
            moduleGrid1.SelectionStyle = SelectionStyle.SingleSelectFullRow;
            moduleGrid1.SelectedModule = null;
            moduleGrid1.SelectedModuleIndex = -1;
            moduleGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            moduleGrid1.TabIndex = 0;
            // Every selection change repaints the board details, including the instrument queries
            // in ShowCurrentBoardInfos.
            moduleGrid1.SelectionChanged += new EventHandler<ModuleGrid.SelectionChangedEventArgs>(moduleGrid1_OnSelectionChanged);
        }
        #endregion
        #region public methods
        /// <summary>
        /// Can be called from any thread: off the UI thread it re-invokes itself synchronously
        /// through Invoke and returns. bAdvanced shows or hides the raw command box, Send button
        /// and reply label.
        /// </summary>
        public void SetModulesInfo(bool bAdvanced, LC1100Module SelectedModule)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetModulesInfoDelegate(SetModulesInfo), new object[] { bAdvanced, SelectedModule });
                return;
            }
            txtCommand.Visible = bAdvanced;
            btnSend.Visible = bAdvanced;
            lblReply.Visible = bAdvanced;
            // With a module given, only the instrument is set and that module is selected; the
            // module list is not reloaded.
            if (SelectedModule != null)
            {
                moduleGrid1.Instrument = mTestImplementation.Instrument;
                moduleGrid1.SelectedModule = SelectedModule;
            }
            else
            {
                // Reloads the instrument's modules but keeps the previous row if it still exists.
                // For example, index 3 with only 2 modules now falls back to row 0, and the
                // initial -1 also becomes 0.
                int moduleSelectionIndex = 0;
                int index = moduleGrid1.SelectedModuleIndex;
                moduleGrid1.Modules = mTestImplementation.Instrument.Modules;
                if ((index >= 0) && moduleGrid1.Modules.Count > index)
                {
                    moduleSelectionIndex = index;
                }
                moduleGrid1.SelectedModuleIndex = moduleSelectionIndex;
            }
            ShowCurrentBoardInfos();

        }
        #endregion
        #region private methods
        private void moduleGrid1_OnSelectionChanged(object sender, ModuleGrid.SelectionChangedEventArgs args)
        {
            ShowCurrentBoardInfos();
        }
        private void ShowCurrentBoardInfos()
        {
            // Colours are reset because a rejected command earlier may have turned these boxes
            // red.
            txtType.ForeColor = System.Drawing.Color.Black;
            txtSerial.ForeColor = System.Drawing.Color.Black;
            lblReply.Text = "";
            listBox1.Items.Clear();
            if (moduleGrid1.SelectedModule == null)
            {
                txtType.Text = "";
                txtSerial.Text = "";
                btnRevertToOTYP.Visible = false;
                lblRevertToOTYP.Visible = false;
                lblOTYP.Visible = false;
                lblMFGD.Text = "";
            }
            else
            {
                // The integral type is preferred; the plain module type is shown only when the
                // integral type is null or empty.
                string type = moduleGrid1.SelectedModule.ModuleTypeIntegral;
                if (!String.IsNullOrEmpty(type))
                {
                    txtType.Text = type;
                }
                else
                {
                    txtType.Text = moduleGrid1.SelectedModule.ModuleType;
                }
                txtSerial.Text = moduleGrid1.SelectedModule.ModuleSerial;
                // Revert controls appear only for a faked type whose module type equals the
                // integral type, and never while the resident system is active.
                bool showRevFaked = (moduleGrid1.SelectedModule.IsModuleTypeFaked && (moduleGrid1.SelectedModule.ModuleType == type)) && (!(moduleGrid1.SelectedModule.IsResidentSystemActive));
                btnRevertToOTYP.Visible = showRevFaked;
                lblRevertToOTYP.Visible = showRevFaked;
                lblOTYP.Visible = showRevFaked;
                lblOTYP.Text = moduleGrid1.SelectedModule.ModuleTypeOriginal;
                LCReplyData rd = null;
                // The revision list is queried only when the resident system is inactive and the
                // module is not a CAN slave; otherwise the list falls through to the "no entries"
                // text.
                if (!moduleGrid1.SelectedModule.IsResidentSystemActive && !moduleGrid1.SelectedModule.IsCANSlave)
                {
                    rd = mTestImplementation.Instrument.SendCommand(moduleGrid1.SelectedModule, "DIAG:LIST \"REVS\"" + string.Empty);
                    LCDiagData diag = rd.AdditionalLabDeviceData as LCDiagData;
                    if ((rd.IsAcceptedCommand && (diag != null)) && (diag.Data.Count > 0))
                    {
                        // Each value row of the first data block becomes one entry, formatted as
                        // its date parameter, a colon, and its string parameter.
                        for (int i = 0; i < diag.Data[0].Values.Count; i++)
                        {
                            listBox1.Items.Add(diag.Data[0].GetValueDateTimeParam(i, 0).ToShortDateString() + ": " + diag.Data[0].GetValueStringParam(i, 1));
                        }
                    }
                }
                if (listBox1.Items.Count == 0)
                {
                    listBox1.Items.Add(Strings.BoardCheckNoFWEntriesFound);
                }
                // The "not found" text stays unless the reply is accepted and carries a date later
                // than 1 January 1970.
                lblMFGD.Text = Strings.BoardCheckNoMFGDFound;
                rd = mTestImplementation.Instrument.SendCommand(moduleGrid1.SelectedModule, "MFGD?");
                if (rd.IsAcceptedCommand)
                {
                    DateTime manuDate = rd.GetDateTimeParam(0);
                    if (manuDate > new DateTime(1970, 1, 1)) lblMFGD.Text = manuDate.ToShortDateString();
                }
            }
             
        }

        /// <summary>
        /// Order matters: OTYP is sent first and its result ignored; the serial is sent only if the
        /// type command is accepted, and the warning box appears only if both are accepted. On
        /// acceptance the text boxes hold the instrument's reply, so the message shows those reply
        /// texts.
        /// </summary>
        private void btnApplyType_Click(object sender, EventArgs e)
        {
            SendCommandAndShowReply(moduleGrid1.SelectedModule, "OTYP \"" + txtType.Text + "\"", null);
            if (SendCommandAndShowReply(moduleGrid1.SelectedModule, GetTypeCommand() + " \"" + txtType.Text + "\"", txtType))
            {
                if (SendCommandAndShowReply(moduleGrid1.SelectedModule, "SER \"" + txtSerial.Text + "\"", txtSerial))
                {
                    string userNotificationText = string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.BoardCheckTypeChanged), txtType.Text + ":" + txtSerial.Text);
                    MergeWithModuleSpecificText(moduleGrid1.SelectedModule, txtType.Text,  ref userNotificationText);
                    mTestImplementation.ShowMessageBox(userNotificationText, UIMessageDialog.Icons.Warning, UIMessageDialog.Buttons.OK);
                }
            }
        }

        /// <summary>
        /// Picks the command used to write the type. It returns "~TYPE" while the resident system
        /// is active. It returns "~ITYP" when an integral type exists and an accepted "MOMO?" reply
        /// has 1 or 2 as its first parameter. In all other cases it returns "TYPE". It sends a
        /// query to the instrument as a side effect.
        /// </summary>
        private string GetTypeCommand()
        {
            string typeCommand = "TYPE";
            if (moduleGrid1.SelectedModule.IsResidentSystemActive)
            {
                typeCommand = "~TYPE";
            }
            else
            {
                string type = moduleGrid1.SelectedModule.ModuleTypeIntegral;
                if (!string.IsNullOrEmpty(type))
                {
                    LCReplyData reply = mTestImplementation.Instrument.SendCommand(moduleGrid1.SelectedModule, "MOMO?" + string.Empty);
                    if (reply.IsAcceptedCommand)
                    {
                        if (reply.GetDoubleParam(0) == 1 || reply.GetDoubleParam(0) == 2)
                        {
                            typeCommand = "~ITYP";
                        }
                    }
                }
            }
            return typeCommand;
        }

        /// <summary>
        /// Writes the original type back with TYPE; on acceptance lblOTYP shows the reply text,
        /// which is then used in the notification.
        /// </summary>
        private void btnRevertToOTYP_Click(object sender, EventArgs e)
        {
            if (SendCommandAndShowReply(moduleGrid1.SelectedModule, "TYPE \"" + lblOTYP.Text + "\"", lblOTYP))
            {
                string userNotificationText = string.Format(CultureInfo.CurrentUICulture, TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.BoardCheckTypeChanged), lblOTYP.Text);
                mTestImplementation.ShowMessageBox(userNotificationText, UIMessageDialog.Icons.Warning, UIMessageDialog.Buttons.OK);
            }
        }

        /// <summary>
        /// Enter in the command box sends its text just like the Send button; the box is not
        /// cleared afterwards.
        /// </summary>
        private void txtCommand_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                SendCommandAndShowReply(moduleGrid1.SelectedModule, txtCommand.Text, lblReply);
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            SendCommandAndShowReply(moduleGrid1.SelectedModule, txtCommand.Text, lblReply);
        }

        /// <summary>
        /// Returns true only for an accepted reply; a null module, a null or empty command, or a
        /// null reply return false without touching the UI. With no target control only acceptance
        /// is reported. For a rejected reply, the control shows the unparsed text in red if there
        /// is any; otherwise it shows the reply type name in its current colour.
        /// </summary>
        private bool SendCommandAndShowReply(LC1100Module Module, string strCommand, Control TextControl)
        {
            if (Module != null && strCommand != null && strCommand.Length > 0)
            {
                LCReplyData reply = this.mTestImplementation.Instrument.SendCommand(Module, strCommand);
                if (null != reply)
                {
                    this.mTestImplementation.AddLogLine(reply.ToString(), LOG_CATEGORY.NONE);

                    if (null == TextControl) return (reply.IsAcceptedCommand);

                    if (reply.IsAcceptedCommand)
                    {
                        TextControl.Text = reply.Reply;
                        TextControl.ForeColor = System.Drawing.Color.Black;
                        return true;
                    }
                    else
                    {
                        if (reply.UnParsed.Length > 0)
                        {
                            TextControl.Text = reply.UnParsed;
                            TextControl.ForeColor = System.Drawing.Color.Red;
                        }
                        else
                        {
                            TextControl.Text = reply.Type.ToString();
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Appends bullet lines, each a newline plus "· ", to the notification. Firmware revisions
        /// starting with "D." or "W." get one set of hints, and every other revision gets another.
        /// Any exception, such as a null revision or type, is traced as a warning, and the text
        /// keeps whatever was already appended.
        /// </summary>
        private void MergeWithModuleSpecificText(LC1100Module Module, string newModuleType, ref string userNotificationText)
        {
            try
            {
                string linebreak = String.Format(CultureInfo.CurrentUICulture, "{0}· ", Environment.NewLine);
                if (Module.ModuleFWRevision.StartsWith("D.") || Module.ModuleFWRevision.StartsWith("W."))
                {
                    userNotificationText += linebreak + Strings.BoardCheckAddMsgFusionFW;
                    userNotificationText += linebreak + Strings.BoardCheckAddMsgCloseLA;
                    userNotificationText += linebreak + Strings.BoardCheckAddMsgRebootHW;
                }
                else
                {
                    userNotificationText += linebreak + Strings.BoardCheckAddMsgCloseLA;
                    userNotificationText += linebreak + Strings.BoardCheckAddMsgRebootHW;
                    userNotificationText += linebreak + Strings.BoardCheckAddMsgOldFW;
                }
                
                // Characters 1 to 4 of the type pick an optional extra resource. For example
                // "A1234B" gives key "BoardCheckAddMsgType1234", and "A0123B" parses to 123,
                // giving "BoardCheckAddMsgType123". A missing resource returns null and adds
                // nothing.
                int typeIdent = 0;
                if (newModuleType.Length >= 6)
                {
                    if (Int32.TryParse(newModuleType.Substring(1, 4), out typeIdent))
                    {
                        string additionalMessage = Strings.ResourceManager.GetString("BoardCheckAddMsgType" + typeIdent, CultureInfo.CurrentUICulture);
                        if (!String.IsNullOrEmpty(additionalMessage))
                        {
                            userNotificationText += linebreak + additionalMessage;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                mTestImplementation.Tracer.WriteLine(TraceLevel.Warning, ex.ToString());
            }
        }
        #endregion
    }
}
