/*
 * A user control that lists the instrument's modules in a grid and, for the selected one, shows
 * its type, serial, firmware revision entries and manufacturing date, and lets the user write a
 * new type and serial, revert a faked type, or send raw commands in advanced mode. The owning test
 * calls SetModulesInfo to fill the grid. Each later selection change refreshes the details through
 * ShowCurrentBoardInfos. All device traffic goes through the owner's Instrument.SendCommand.
 * SendCommandAndShowReply logs each reply and, when given a control, writes the reply into it and
 * colours it.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using Agilent.LabDeviceToolkit.Globalization;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools
{
	/// <summary>
	/// Summary description for BoardCheckAndChangeUI.
	/// </summary>
	public class BoardCheckAndChangeUI : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Owning test; supplies the Instrument used for every command, plus message boxes, logging
		/// and the tracer.
		/// </summary>
		LCBase mTestImplementation;

		#region Windows.Forms Designer

		private ModuleGrid moduleGrid1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.TextBox txtSerial;
		private System.Windows.Forms.TextBox txtType;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.Label lblReply;
		private System.Windows.Forms.TextBox txtCommand;
		private System.Windows.Forms.Button btnApplyUID;
		private System.Windows.Forms.Button btnRevertToOTYP;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label lblMFGD;
		private System.Windows.Forms.Label lblRevertToOTYP;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label lblOTYP;
		private System.Windows.Forms.PictureBox pngModuleIDPlate;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructors
		public BoardCheckAndChangeUI(LCBase TestImplementation)
		{
			mTestImplementation = TestImplementation;

			InitializeComponent();

			// Must follow InitializeComponent, because the picture box and group box exist only
			// after it has run.
			pngModuleIDPlate.BackgroundImage = Resources.SNLabel;

			// Initialize module grid
			moduleGrid1 = new ModuleGrid();

			groupBox1.Controls.Add(moduleGrid1);

			moduleGrid1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left) | AnchorStyles.Right;
			moduleGrid1.HeaderVisible = false;
			moduleGrid1.Location = new System.Drawing.Point(10, 20);
			moduleGrid1.Modules = null;
			moduleGrid1.Name = "moduleGrid1";
			moduleGrid1.Selectable = true;
			moduleGrid1.SelectionStyle = SelectionStyle.Filled;
			moduleGrid1.SelectedModule = null;
			moduleGrid1.SelectedModuleIndex = -1;
			moduleGrid1.Dock = DockStyle.Fill;
			moduleGrid1.TabIndex = 0;

			// Subscribed only after the setup above, so the property writes in this constructor do
			// not run ShowCurrentBoardInfos.
			moduleGrid1.SelectionChanged += new EventHandler<ModuleGrid.SelectionChangedEventArgs>(moduleGrid1_OnSelectionChanged);
		}
		#endregion Constructors

		#region Update UI if test was invoked from DeviceGroup.xml
		private delegate void SetModulesInfoDelegate(bool bAdvanced, LC1100Module SelectedModule);
		public void SetModulesInfo(bool bAdvanced, LC1100Module SelectedModule)
		{
			// May be called from a non-UI thread, so the call is marshalled onto the control's
			// thread with the same arguments.
			if (this.InvokeRequired)
			{
				this.Invoke(new SetModulesInfoDelegate(this.SetModulesInfo), bAdvanced, SelectedModule);
			}
			else
			{
				// These three controls are the raw-command console; they are shown only in
				// advanced mode.
				txtCommand.Visible = bAdvanced;
				btnSend.Visible = bAdvanced;
				lblReply.Visible = bAdvanced;

				// Did test get invoked from a DeviceGroup XML children list, which was just populated?
				// --> In this case, no direct modules access necessary any more
				if (SelectedModule != null)
				{
					moduleGrid1.Instrument = mTestImplementation.Instrument;
					moduleGrid1.SelectedModule = SelectedModule;
				}
				else
				{
					int NewIndex = 0;
					int iOldIndex = moduleGrid1.SelectedModuleIndex;
					moduleGrid1.Modules = mTestImplementation.Instrument.Modules;
					// Keeps the previous selection only while it still indexes a loaded module;
					// otherwise the first one is selected. Example: old index 3 with 2 modules
					// gives 0, and an old index of -1 also gives 0.
					if (iOldIndex >= 0 && moduleGrid1.Modules.Count > iOldIndex)
					{
						NewIndex = iOldIndex;
					}

					moduleGrid1.SelectedModuleIndex = NewIndex;
				}

				// Show boardinfos of current module
				ShowCurrentBoardInfos();
			}
		}
		#endregion Update UI if test was invoked from DeviceGroup.xml

		#region Private functionality
		private void moduleGrid1_OnSelectionChanged(object sender, ModuleGrid.SelectionChangedEventArgs args)
		{
			// Show boardinfos of current module
			ShowCurrentBoardInfos();
		}

		/// <summary>
		/// Clears all detail fields first, so nothing from the previously selected module stays on
		/// screen.
		/// </summary>
		private void ShowCurrentBoardInfos()
		{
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
				// The integral type is preferred for display; ModuleType is used only when it is
				// null or empty.
				string strITYP = moduleGrid1.SelectedModule.ModuleTypeIntegral;
				if (!string.IsNullOrEmpty(strITYP))
				{
					txtType.Text = strITYP;
				}
				else
				{
					txtType.Text = moduleGrid1.SelectedModule.ModuleType;
				}

				txtSerial.Text = moduleGrid1.SelectedModule.ModuleSerial;

				// Revert is offered only when the type is flagged as faked, the current type
				// equals the integral type, and the resident system is not active.
				bool bShowRevertToOTYP = moduleGrid1.SelectedModule.IsModuleTypeFaked && moduleGrid1.SelectedModule.ModuleType == strITYP && !moduleGrid1.SelectedModule.IsResidentSystemActive;
				btnRevertToOTYP.Visible = bShowRevertToOTYP;
				lblRevertToOTYP.Visible = bShowRevertToOTYP;
				lblOTYP.Visible = bShowRevertToOTYP;
				lblOTYP.Text = moduleGrid1.SelectedModule.ModuleTypeOriginal;


				LCReplyData Reply = null;

				// show FW entries of module
				if (!moduleGrid1.SelectedModule.IsResidentSystemActive && !moduleGrid1.SelectedModule.IsCANSlave)
				{
					// Revision history is queried only from modules that are neither in the
					// resident system nor CAN slaves. Each record of the first data block becomes
					// one "date: text" line.
					Reply = mTestImplementation.Instrument.SendCommand(moduleGrid1.SelectedModule, "DIAG:LIST \"REVS\"");
					LCDiagData DiagData = Reply.AdditionalLabDeviceData as LCDiagData;
					if (Reply.IsAcceptedCommand && DiagData != null && DiagData.Data.Count > 0)
					{
						for (int rec = 0; rec < DiagData.Data[0].Values.Count; rec++)
						{
							listBox1.Items.Add(DiagData.Data[0].GetValueDateTimeParam(rec, 0).ToShortDateString() + ": " + DiagData.Data[0].GetValueStringParam(rec, 1));
						}
					}
				}
				// Reached also when the query was skipped or rejected, so the list is never left
				// empty.
				if (listBox1.Items.Count == 0)
				{
					listBox1.Items.Add(Strings.BoardCheckNoFWEntriesFound);
				}

				// show MFGD
				lblMFGD.Text = Strings.BoardCheckNoMFGDFound;
				Reply = mTestImplementation.Instrument.SendCommand(moduleGrid1.SelectedModule, "MFGD?");
				if (Reply.IsAcceptedCommand)
				{
					DateTime dtMFGD = Reply.GetDateTimeParam(0);
					// Dates at or before the 1970 epoch are treated as unset, and the placeholder
					// text stays.
					if (dtMFGD > new DateTime(1970, 1, 1))
					{
						lblMFGD.Text = dtMFGD.ToShortDateString();
					}
				}

				// Show status bit integrity info
				try
				{
					// Any exception from the status bit query is swallowed, so this step cannot
					// stop the refresh.
					if (moduleGrid1.SelectedModule.HasAttribute(LCAttributes.SupportStatusBit))
					{
						Reply = mTestImplementation.Instrument.SendCommand(moduleGrid1.SelectedModule, "~sbi?");
					}
				}
				catch
				{
				}
			}
		}

		private void btnApplyType_Click(object sender, EventArgs e)
		{
			// Matches "K", four digits not in the excluded list, then an uppercase letter,
			// anywhere in the text. For example "K1234A" matches and is refused, while "K7116A"
			// does not match.
			Regex KBoardRegex = new Regex("(K)(?!(7116|7112|7167|7120))([0-9]{4})([A-Z])");

			if (KBoardRegex.IsMatch(txtType.Text))
			{
				mTestImplementation.ShowMessageBox(string.Format(Strings.BCCChangeTypeToKNotPossible, txtType.Text), Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.WarningIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.Ok);
			}
			else
			{
				// Sent without a target control, and its result is ignored; the following steps
				// run either way.
				SendCommandAndShowReply(moduleGrid1.SelectedModule, "OTYP \"" + txtType.Text + "\"", null);

				LCReplyData Reply = mTestImplementation.Instrument.SendCommand(moduleGrid1.SelectedModule, "TIME?");
				DateTime TimeStamp = new DateTime(1970, 1, 1);
				// The module clock is read as seconds since 1970. A reply of 0 gives year 1970,
				// which is below 1971, so the clock is set to the current local time in seconds.
				TimeStamp = TimeStamp.AddSeconds(Reply.GetDoubleParam(0));
				if (TimeStamp.Year < 1971)
				{
					int iSeconds = (int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
					mTestImplementation.Instrument.SendCommand(moduleGrid1.SelectedModule, "TIME " + iSeconds.ToString());
				}

				// The serial is written only after the type command was accepted, and the notice
				// appears only when both were accepted.
				if (SendCommandAndShowReply(moduleGrid1.SelectedModule, GetTypeCommand() + " \"" + txtType.Text + "\"", txtType))
				{
					if (SendCommandAndShowReply(moduleGrid1.SelectedModule, "SER \"" + txtSerial.Text + "\"", txtSerial))
					{
						string strUserNotification = string.Format(System.Globalization.CultureInfo.CurrentUICulture,
							TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.BoardCheckTypeChanged), txtType.Text + ":" + txtSerial.Text);

						MergeWithModuleSpecificText(moduleGrid1.SelectedModule, txtType.Text, ref strUserNotification);

						mTestImplementation.ShowMessageBox(strUserNotification, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.Ok);
					}
				}
			}
		}

		/// <summary>
		/// Returns "~TYPE" when the resident system is active. Returns "~ITYP" when an integral
		/// type exists and an accepted MOMO? reply has first value 1 or 2. Otherwise returns
		/// "TYPE".
		/// </summary>
		private string GetTypeCommand()
		{
			string strResult = "TYPE";

			if (moduleGrid1.SelectedModule.IsResidentSystemActive)
			{
				strResult = "~TYPE";
			}
			else
			{
				string strITYP = moduleGrid1.SelectedModule.ModuleTypeIntegral;
				if (!string.IsNullOrEmpty(strITYP))
				{
					LCReplyData Reply = mTestImplementation.Instrument.SendCommand(moduleGrid1.SelectedModule, "MOMO?");
					if (Reply.IsAcceptedCommand)
					{
						if (Reply.GetDoubleParam(0) == 1 || Reply.GetDoubleParam(0) == 2)
						{
							strResult = "~ITYP";
						}
					}
				}
			}

			return strResult;
		}

		private void btnRevertToOTYP_Click(object sender, EventArgs e)
		{
			// Writes the stored original type back; the module's reply replaces the text of
			// lblOTYP.
			if (SendCommandAndShowReply(moduleGrid1.SelectedModule, "TYPE \"" + lblOTYP.Text + "\"", lblOTYP))
			{
				string strUserNotification = string.Format(System.Globalization.CultureInfo.CurrentUICulture,
					TestSetGlobalization.ConvertLiteralEscapeCharacters(Strings.BoardCheckTypeChanged), lblOTYP.Text);

				mTestImplementation.ShowMessageBox(strUserNotification, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Icons.NoticeIcon, Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog.Buttons.Ok);
			}
		}

		private void txtCommand_KeyPress(object sender, KeyPressEventArgs e)
		{
			// The Enter key sends the command, the same as pressing btnSend.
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
		/// Returns true only when a reply came back and the command was accepted. A null module or
		/// a null or empty command returns false without sending. Every reply received is added to
		/// the log.
		/// </summary>
		private bool SendCommandAndShowReply(LC1100Module Module, string strCommand, Control TextControl)
		{
			if (Module != null && strCommand != null && strCommand.Length > 0)
			{
				LCReplyData Reply = mTestImplementation.Instrument.SendCommand(Module, strCommand);
				if (Reply != null)
				{
					mTestImplementation.AddLogLine(Reply.ToString(), LOG_CATEGORY.LogMessage);

					if (TextControl == null)
					{
						return Reply.IsAcceptedCommand;
					}
					else
					{
						if (Reply.IsAcceptedCommand)
						{
							// An accepted reply is shown in black; a rejected one shows its
							// unparsed text in red, or else the reply type name with the colour
							// left unchanged.
							TextControl.Text = Reply.Reply;
							TextControl.ForeColor = System.Drawing.Color.Black;
							return true;
						}
						else
						{
							if (Reply.UnParsed.Length > 0)
							{
								TextControl.Text = Reply.UnParsed;
								TextControl.ForeColor = System.Drawing.Color.Red;
							}
							else
							{
								TextControl.Text = Reply.Type.ToString();
							}
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Appends bullet lines to the notice: fixed lines chosen by firmware prefix, then an
		/// optional line keyed by the numeric part of the new type. Any exception, such as a null
		/// firmware revision, is only traced as a warning.
		/// </summary>
		private void MergeWithModuleSpecificText(LC1100Module Module, string newModuleType, ref string userNotificationText)
		{
			try
			{
				string lineBreak = string.Format(System.Globalization.CultureInfo.CurrentUICulture, "{0}· ", Environment.NewLine);
				if (Module.ModuleFWRevision.StartsWith("D.") || Module.ModuleFWRevision.StartsWith("W."))
				{
					userNotificationText += lineBreak + Strings.BoardCheckAddMsgCloseLA;
					userNotificationText += lineBreak + Strings.BoardCheckAddMsgRebootHW;
					userNotificationText += lineBreak + Strings.BoardCheckAddMsgFusionFW;
				}
				else
				{
					userNotificationText += lineBreak + Strings.BoardCheckAddMsgCloseLA;
					userNotificationText += lineBreak + Strings.BoardCheckAddMsgRebootHW;
					userNotificationText += lineBreak + Strings.BoardCheckAddMsgOldFW;                    
				}

				int iModuleID = 0;
				if (newModuleType.Length >= 6)
				{
					// Characters 1 to 4 of the type form the resource key. Example: "X1234Y" gives
					// "BoardCheckAddMsgType1234", and "X0123Y" gives "...Type123". A missing
					// resource adds nothing.
					if (Int32.TryParse(newModuleType.Substring(1, 4), out iModuleID))
					{
						string strMessErrVal = Strings.ResourceManager.GetString("BoardCheckAddMsgType" + iModuleID.ToString(), System.Globalization.CultureInfo.CurrentUICulture);
						if (!string.IsNullOrEmpty(strMessErrVal))
						{
							userNotificationText += lineBreak + strMessErrVal;
						}
					}
				}
			}
			catch (Exception mergeEx)
			{
				mTestImplementation.Tracer.WriteLine(System.Diagnostics.TraceLevel.Warning, mergeEx.ToString());
			}
		}

		#region TextBox input handler
		private void txtType_KeyUp(object sender, KeyEventArgs e)
		{
			// Writing Text resets the caret, so its position is saved before the text is
			// upper-cased and restored afterwards.
			int iSelectionStart = txtType.SelectionStart;
			txtType.Text = txtType.Text.ToUpperInvariant();
			txtType.SelectionStart = iSelectionStart;
		}

		private void txtSerial_KeyUp(object sender, KeyEventArgs e)
		{
			int iSelectionStart = txtSerial.SelectionStart;
			txtSerial.Text = txtSerial.Text.ToUpperInvariant();
			txtSerial.SelectionStart = iSelectionStart;
		}
		#endregion
		#endregion Private functionality

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released here, and only on explicit disposal; the base
			// class then disposes the child controls.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BoardCheckAndChangeUI));
			this.panel2 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.pngModuleIDPlate = new System.Windows.Forms.PictureBox();
			this.lblOTYP = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.lblRevertToOTYP = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.txtSerial = new System.Windows.Forms.TextBox();
			this.txtType = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.lblMFGD = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.btnApplyUID = new System.Windows.Forms.Button();
			this.btnRevertToOTYP = new System.Windows.Forms.Button();
			this.btnSend = new System.Windows.Forms.Button();
			this.lblReply = new System.Windows.Forms.Label();
			this.txtCommand = new System.Windows.Forms.TextBox();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pngModuleIDPlate)).BeginInit();
			this.SuspendLayout();
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.groupBox2);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.pngModuleIDPlate);
			this.groupBox2.Controls.Add(this.lblOTYP);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.lblRevertToOTYP);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.listBox1);
			this.groupBox2.Controls.Add(this.txtSerial);
			this.groupBox2.Controls.Add(this.txtType);
			this.groupBox2.Controls.Add(this.label4);
			this.groupBox2.Controls.Add(this.lblMFGD);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.label1);
			this.groupBox2.Controls.Add(this.btnApplyUID);
			this.groupBox2.Controls.Add(this.btnRevertToOTYP);
			this.groupBox2.Controls.Add(this.btnSend);
			this.groupBox2.Controls.Add(this.lblReply);
			this.groupBox2.Controls.Add(this.txtCommand);
			this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// pngModuleIDPlate
			// 
			resources.ApplyResources(this.pngModuleIDPlate, "pngModuleIDPlate");
			this.pngModuleIDPlate.Name = "pngModuleIDPlate";
			this.pngModuleIDPlate.TabStop = false;
			// 
			// lblOTYP
			// 
			resources.ApplyResources(this.lblOTYP, "lblOTYP");
			this.lblOTYP.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblOTYP.Name = "lblOTYP";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// lblRevertToOTYP
			// 
			resources.ApplyResources(this.lblRevertToOTYP, "lblRevertToOTYP");
			this.lblRevertToOTYP.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblRevertToOTYP.Name = "lblRevertToOTYP";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// listBox1
			// 
			resources.ApplyResources(this.listBox1, "listBox1");
			this.listBox1.FormattingEnabled = true;
			this.listBox1.Name = "listBox1";
			// 
			// txtSerial
			// 
			resources.ApplyResources(this.txtSerial, "txtSerial");
			this.txtSerial.Name = "txtSerial";
			this.txtSerial.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtSerial_KeyUp);
			// 
			// txtType
			// 
			resources.ApplyResources(this.txtType, "txtType");
			this.txtType.Name = "txtType";
			this.txtType.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtType_KeyUp);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// lblMFGD
			// 
			resources.ApplyResources(this.lblMFGD, "lblMFGD");
			this.lblMFGD.Name = "lblMFGD";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// btnApplyUID
			// 
			resources.ApplyResources(this.btnApplyUID, "btnApplyUID");
			this.btnApplyUID.Name = "btnApplyUID";
			this.btnApplyUID.UseVisualStyleBackColor = true;
			this.btnApplyUID.Click += new System.EventHandler(this.btnApplyType_Click);
			// 
			// btnRevertToOTYP
			// 
			resources.ApplyResources(this.btnRevertToOTYP, "btnRevertToOTYP");
			this.btnRevertToOTYP.Name = "btnRevertToOTYP";
			this.btnRevertToOTYP.UseVisualStyleBackColor = true;
			this.btnRevertToOTYP.Click += new System.EventHandler(this.btnRevertToOTYP_Click);
			// 
			// btnSend
			// 
			resources.ApplyResources(this.btnSend, "btnSend");
			this.btnSend.Name = "btnSend";
			this.btnSend.UseVisualStyleBackColor = true;
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
			// 
			// lblReply
			// 
			resources.ApplyResources(this.lblReply, "lblReply");
			this.lblReply.Name = "lblReply";
			// 
			// txtCommand
			// 
			resources.ApplyResources(this.txtCommand, "txtCommand");
			this.txtCommand.Name = "txtCommand";
			this.txtCommand.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCommand_KeyPress);
			// 
			// BoardCheckAndChangeUI
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel2);
			this.Name = "BoardCheckAndChangeUI";
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pngModuleIDPlate)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion Component Designer generated code

		#endregion Windows.Forms Designer
	}
}
