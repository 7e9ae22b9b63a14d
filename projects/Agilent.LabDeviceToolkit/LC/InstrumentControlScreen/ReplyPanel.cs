/*
 * Keeps a running record of LC replies, both as rows in a details ListView and as two in-memory
 * lists of reply objects and timestamps. AddReply moves each reply onto the UI thread, adds and
 * selects a row, scrolls it into view, and then records it. SaveCmdToResult later copies the
 * recorded replies into a "Command history" table of a TESTRESULT.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public class ReplyPanel : UserControl
    {
        /// <summary>
        /// mHistory and mHistoryTime are appended together, so index i in one matches index i in
        /// the other; SaveCmdToResult depends on this pairing.
        /// </summary>
        private List<LCReplyData> mHistory = new List<LCReplyData>();
        private List<DateTime> mHistoryTime = new List<DateTime>();

        public ReplyPanel()
        {
            InitializeComponent();
        }

        public ListView.ListViewItemCollection ListItems
        {
            get
            {
                return mReplyList.Items;
            }
        }

        public void AddReply(LCReplyData repData)
        {
            // Replies that arrive before the handle exists or after disposal are dropped, because
            // Invoke needs a live window handle. Dropped replies are not added to the history
            // either.
            if (repData == null || IsDisposed || !IsHandleCreated)
            {
                return;
            }

            Invoke(new MethodInvoker(delegate ()
            {
                // Row cells follow the column order Reply, Module, Time set in
                // InitializeComponent; the Reply cell shows the unparsed text.
                ListViewItem sub = mReplyList.Items.Add(repData.UnParsed);
                sub.SubItems.Add(repData.ModuleUniqueIdentifier);
                sub.SubItems.Add(DateTime.Now.ToString());
                mReplyList.Items[mReplyList.Items.Count - 1].Selected = true;
                mReplyList.EnsureVisible(mReplyList.Items.Count - 1);

                mHistory.Add(repData);
                // DateTime.Now is read a second time here, so the saved time can differ slightly
                // from the time shown in the row.
                mHistoryTime.Add(DateTime.Now);

            }));
        }

        public void SaveCmdToResult(TESTRESULT result)
        {
            List<string> columnList = new List<string>(new string[] { "Time", "Module", "Reply" });
            result.TABLES.Add("Command history", columnList);

            // Rows are written oldest first. Their Time, Module and Reply cells match columnList,
            // and the Reply cell uses Reply rather than the UnParsed text shown on screen.
            for (int i = 0; i < mHistory.Count; i++)
            {
                LCReplyData item = mHistory[i];
                List<string> list = new List<string>();
                list.Add(mHistoryTime[i].ToString());
                list.Add(item.ModuleUniqueIdentifier);
                list.Add(item.Reply);

                result.TABLES["Command history"].AddRow(list);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            this.mReplyList.View = View.Details;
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

        private System.Windows.Forms.ListView mReplyList;
        private System.Windows.Forms.ColumnHeader columnHeader11;
        private System.Windows.Forms.ColumnHeader columnHeader10;
        private System.Windows.Forms.ColumnHeader columnHeader9;

        private System.ComponentModel.IContainer components = null;
    }
}
