/*
 * Lists device replies in a three-column list view and keeps its own record of each reply with the
 * time it was added. Callers supply replies to AddReply. SaveCmdToResult later copies the recorded
 * replies into a "Command history" table of a test result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Agilent.LabDeviceToolkit.IO;

namespace Agilent.LabDeviceToolkit.UI.LC
{
    ///<summary>A list of reply commands</summary>
    public class ReplyPanel : UserControl
    {
        #region Class data

        /// <summary>
        /// Parallel to mHistoryTime: the reply at index i was received at time i. AddReply must add
        /// to both lists together.
        /// </summary>
        private List<LCReplyData> mHistory = new List<LCReplyData>();
        private List<DateTime> mHistoryTime = new List<DateTime>();

        private System.Windows.Forms.ListView mReplyList;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader9;
        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>Initializes a ReplyPanel</summary>
        public ReplyPanel()
        {
            InitializeComponent();
        }

        /// <summary>Reply command list items</summary>
        public  ListView.ListViewItemCollection ListItems
        {
            // Gives the live collection of the list view. Changing it does not alter the saved
            // history.
            get { return this.mReplyList.Items; }
        }

        ///<summary>Add a reply command to the list </summary>
        public void AddReply(LCReplyData repData)
        {
            // A null reply is ignored and adds nothing to the list or the history.
            if (repData == null)
                return;

            System.Windows.Forms.ListViewItem li;
            // The list row shows the unparsed reply text, followed by sub-items for module and
            // time, matching the Reply, Module, Time column order.
            li = this.mReplyList.Items.Add(repData.UnParsed);
            li.SubItems.Add(repData.ModuleUniqueIdentifier);
            li.SubItems.Add(DateTime.Now.ToString());
            // Selects and scrolls to the row just added, so the newest reply stays in view.
            this.mReplyList.Items[this.mReplyList.Items.Count-1].Selected = true;
            this.mReplyList.EnsureVisible(this.mReplyList.Items.Count-1);

            mHistory.Add(repData);
            // DateTime.Now is read again here, so the saved time can differ slightly from the time
            // shown in the list.
            mHistoryTime.Add(DateTime.Now);
        }

        ///<summary>Save the reply commands to the XML file upon close of RC</summary>
        public void SaveCmdToResult(Xml.TESTRESULT result)
        {
            // The result table lists Time, Module, Reply, the reverse of the list view's column
            // order.
            List<string> rows = new List<string> ( new string[] {  "Time", "Module", 
                                                                   "Reply"     } );

            result.TABLES.Add("Command history",  rows);

            for (int i = 0; i < this.mHistory.Count; i++)
            {
                var reply = this.mHistory[i];

                List<string> list = new List<string>();
                list.Add(this.mHistoryTime[i].ToString());
                list.Add(reply.ModuleUniqueIdentifier);
                // The saved table uses the Reply text, whereas the list view shows UnParsed.
                list.Add(reply.Reply);
                result.TABLES["Command history"].AddRow(list);
            }
        }

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.mReplyList = new System.Windows.Forms.ListView();
            this.columnHeader11 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader10 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader9 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            //
            // mReplyList
            //
            this.mReplyList.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.mReplyList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                this.columnHeader11,
                this.columnHeader10,
                this.columnHeader9});
            this.mReplyList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mReplyList.GridLines = true;
            this.mReplyList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.mReplyList.Location = new System.Drawing.Point(0, 0);
            this.mReplyList.Name = "mReplyList";
            this.mReplyList.ShowItemToolTips = true;
            this.mReplyList.Size = new System.Drawing.Size(532, 183);
            this.mReplyList.TabIndex = 13;
            this.mReplyList.UseCompatibleStateImageBehavior = false;
            this.mReplyList.View = System.Windows.Forms.View.Details;
            //
            // columnHeader11
            //
            this.columnHeader11.Text = "Reply";
            this.columnHeader11.Width = 130;
            //
            // columnHeader10
            //
            this.columnHeader10.Text = "Module";
            this.columnHeader10.Width = 120;
            //
            // columnHeader9
            //
            this.columnHeader9.Text = "Time";
            this.columnHeader9.Width = 120;
            //
            // ReplyPanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mReplyList);
            this.Name = "ReplyPanel";
            this.Size = new System.Drawing.Size(532, 183);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
