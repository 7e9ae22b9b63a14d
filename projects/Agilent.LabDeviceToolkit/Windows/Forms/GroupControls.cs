/*
 * Hosts child controls in four stacked FlowLayoutPanels (plain buttons, command controls, groups
 * and multiple-choice states) and keeps its own height equal to the content. AddControl picks a
 * panel by control type and records the widest control per panel. ArrangeItems then gives every
 * control in a panel that width, and DetermineHeight sizes and restacks the panels. Resize and
 * visibility changes rerun DetermineHeight, and the resulting height is copied to a
 * CustomUCTreeNode parent. Children that grow can only widen this control, never narrow it.
 */
namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class GroupControls : UserControl
    {
        /// <summary>
        /// Widest Button added since the last ClearControls; ArrangeItems sets every control in
        /// pButtons to this width.
        /// </summary>
        private int mButtonWidth;
        /// <summary>
        /// Widest command control in pCommands, used the same way as mButtonWidth.
        /// </summary>
        private int mCmdBtnWidth;
        private int mMultipleChoiceWidth;
        private int mGroupWidth;
        /// <summary>
        /// Width at which heights were last computed, so OnResize can skip recomputation when only
        /// the height changed.
        /// </summary>
        private int mWidth;
        private int mGroupID;
        /// <summary>
        /// Starts at -1 until ParentID is set.
        /// </summary>
        private int mParentGroupID = -1;

        /// <summary>
        /// mPriority, mTitle and mInitialCollapse are only stored and returned here; nothing in
        /// this class reads them.
        /// </summary>
        private int mPriority;
        private string mTitle;
        private bool mInitialCollapse;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.FlowLayoutPanel pButtons;
        private System.Windows.Forms.FlowLayoutPanel pCommands;
        private System.Windows.Forms.FlowLayoutPanel pGroups;
        private System.Windows.Forms.FlowLayoutPanel pMultipleChoices;

        public GroupControls()
        {
            InitializeComponent();
            this.AutoScroll = false;
            mInitialCollapse = false;
            // Records the designer width of 350, so the first OnResize recomputes heights only if
            // the width really differs.
            mWidth = this.Width;
        }

        public int ID
        {
            get { return mGroupID; }
            set { mGroupID = value; }
        }

        public int ParentID
        {
            get { return mParentGroupID; }
            set { mParentGroupID = value; }
        }

        public string Title
        {
            get { return mTitle; }
            set { mTitle = value; }
        }
        public int NumControls
        {
            get
            {
                // Counts only the children of the four panels, not the panels themselves.
                return pCommands.Controls.Count +
                            pButtons.Controls.Count +
                            pGroups.Controls.Count +
                            pMultipleChoices.Controls.Count;
            }
        }

        public int Priority
        {
            get
            {
                return mPriority;
            }

            set
            {
                mPriority = value;
            }
        }

        public bool InitialCollapse
        {
            get
            {
                return mInitialCollapse;
            }

            set
            {
                mInitialCollapse = value;
            }
        }

        protected override void OnVisibleChanged(System.EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Heights are recomputed when the control is shown, then passed on to a tree-node
            // parent.
            if (this.Visible)
            {
                DetermineHeight();
                Resize();
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // A width change can reflow FlowLayoutPanel rows, so heights are redone.
            // DetermineHeight sets this.Height, which re-enters OnResize with an unchanged width
            // and so only calls Resize, ending the recursion.
            if (mWidth != this.Width)
            {
                DetermineHeight();
                mWidth = this.Width;
            }
            Resize();
        }

        private void Resize()
        {
            // Only a CustomUCTreeNode parent is resized, and its height is set equal to this
            // control's height.
            if (this.Parent is CustomUCTreeNode)
                this.Parent.Height = this.Height;
        }

        private void DetermineHeight()
        {
            // Returns without changes while any of the four panels is still null.
            if (pButtons == null || pCommands == null || pGroups == null || pMultipleChoices == null)
                return;

            // Each panel's content height is the largest child bottom (Y + Height), or 0 when
            // empty: children at Y=0 and Y=26, both 23 tall, give 49.
            int mButtonHeight = 0;
            foreach (var Buttons in pButtons.Controls)
            {

                Point ButtonPos = ((Control)Buttons).Location;
                int tHeight = ButtonPos.Y + ((Control)Buttons).Height;
                mButtonHeight = (mButtonHeight < tHeight) ? tHeight : mButtonHeight;
            }
            pButtons.Height = mButtonHeight;

            int mCmdHeight = 0;
            foreach (var Buttons in pCommands.Controls)
            {

                Point ButtonPos = ((Control)Buttons).Location;
                int tHeight = ButtonPos.Y + ((Control)Buttons).Height;
                mCmdHeight = (mCmdHeight < tHeight) ? tHeight : mCmdHeight;
            }
            // Each panel's top is placed at the previous panel's bottom, so panels must be sized
            // in this order: buttons, commands, groups, multiple choices.
            pCommands.Location = new Point(pCommands.Left, pButtons.Bottom);
            pCommands.Height = mCmdHeight;

            int mGroupHeight = 0;
            foreach (var Buttons in pGroups.Controls)
            {

                Point ButtonPos = ((Control)Buttons).Location;
                int tHeight = ButtonPos.Y + ((Control)Buttons).Height;
                mGroupHeight = (mGroupHeight < tHeight) ? tHeight : mGroupHeight;
            }
            pGroups.Location = new Point(pGroups.Left, pCommands.Bottom);
            pGroups.Height = mGroupHeight;

            int mMultipleChoicesHeight = 0;
            foreach (var Buttons in pMultipleChoices.Controls)
            {
                Point ButtonPos = ((Control)Buttons).Location;
                int tHeight = ButtonPos.Y + ((Control)Buttons).Height;
                mMultipleChoicesHeight = (mMultipleChoicesHeight < tHeight) ? tHeight : mMultipleChoicesHeight;
            }

            // If at least 1 of the display mode is set to button, set all the other choices to the same height as button appearance
            int isButtonDisplayModeHeight = -1;

            // The first CmdSimpleState with Button appearance supplies the height; -1 means none
            // was found.
            foreach (Control control in pMultipleChoices.Controls)
            {
                if (control is CmdSimpleState && ((CmdSimpleState)control).Appearance == System.Windows.Forms.Appearance.Button)
                {
                    isButtonDisplayModeHeight = ((CmdSimpleState)control).Height;
                    break;
                }
            }

            if (isButtonDisplayModeHeight != -1)
            {
                foreach (Control control in pMultipleChoices.Controls)
                {
                    if (control is CmdSimpleState && ((CmdSimpleState)control).Appearance != System.Windows.Forms.Appearance.Button)
                    {
                        ((CmdSimpleState)control).Height = isButtonDisplayModeHeight;
                    }
                }
            }

            pMultipleChoices.Location = new Point(pMultipleChoices.Left, pGroups.Bottom);
            // Only this panel adds its vertical padding to its height.
            pMultipleChoices.Height = mMultipleChoicesHeight + pMultipleChoices.Padding.Vertical;

            // Sets the overall height to the sum of the four content heights, which triggers
            // OnResize.
            this.Height = mButtonHeight + mCmdHeight + mGroupHeight + mMultipleChoicesHeight;
        }

        /// <summary>
        /// Widens this control for c before adding it, and subscribes to c.Resize so later growth
        /// widens it too. The first matching type picks the panel: Button, then CmdSimpleCtrl or
        /// CmdSimpleTextCtrl, then CmdSimpleState, and anything else goes to pGroups.
        /// </summary>
        public void AddControl(Control c)
        {

            subControl_Resize(c, new System.EventArgs());
            c.Resize += subControl_Resize;

            if (c is System.Windows.Forms.Button)
            {
                pButtons.Controls.Add(c);
                if (mButtonWidth < c.Width)
                {
                    mButtonWidth = c.Width;
                }
            }
            else if (c is CmdSimpleCtrl || c is CmdSimpleTextCtrl)
            {
                pCommands.Controls.Add(c);
                if (mCmdBtnWidth < c.Width)
                {
                    mCmdBtnWidth = c.Width;
                }
            }
            else if (c is CmdSimpleState)
            {
                pMultipleChoices.Controls.Add(c);
                if (mMultipleChoiceWidth < c.Width)
                {
                    mMultipleChoiceWidth = c.Width;
                }
            }
            else
            {
                pGroups.Controls.Add(c);
                if (mGroupWidth < c.Width)
                {
                    mGroupWidth = c.Width;
                }
            }

            // Reapplies the per-panel widths to all children and recomputes heights.
            ArrangeItems();
        }

        private void subControl_Resize(object sender, System.EventArgs e)
        {
            // Keeps 15 pixels of margin past the child: a child 340 wide makes a 350-wide control
            // 355 wide. It never shrinks this control.
            int btnWidth = ((Control)sender).Width + 15;
            if (this.Width < btnWidth)
                this.Width = btnWidth;
        }

        public void ClearControls()
        {
            pButtons.Controls.Clear();
            // Panels go back to a 10-pixel height and the width maxima to 0, so the next
            // AddControl starts fresh. Resize then copies the current height to the parent,
            // without recomputing it.
            pButtons.Height = 10;

            pCommands.Controls.Clear();
            pCommands.Height = 10;

            pGroups.Controls.Clear();
            pGroups.Height = 10;

            pMultipleChoices.Controls.Clear();
            pMultipleChoices.Height = 10;

            mButtonWidth = 0;
            mCmdBtnWidth = 0;
            mGroupWidth = 0;
            mMultipleChoiceWidth = 0;

            Resize();
        }
        private void ArrangeItems()
        {
            foreach (var b in pButtons.Controls)
                ((Control)b).Width = mButtonWidth;
            foreach (var b in pCommands.Controls)
                ((Control)b).Width = mCmdBtnWidth;
            foreach (Control c in pGroups.Controls)
            {
                c.Width = mGroupWidth;
                // Group controls taller than 50 get double the shared width: with mGroupWidth 150,
                // a group 60 tall becomes 300 wide.
                if (c.Height > 50)
                    c.Width *= 2;
            }
            // Initialize status buttons to same width as the other group did
            foreach (var b in pMultipleChoices.Controls)
                ((Control)b).Width = mMultipleChoiceWidth;
            // New widths can change how rows wrap, so heights are measured after widths are set.
            DetermineHeight();
        }

        /// <summary>
        /// Releases the designer components container, then the base control.
        /// </summary>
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
            this.pButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.pCommands = new System.Windows.Forms.FlowLayoutPanel();
            this.pGroups = new System.Windows.Forms.FlowLayoutPanel();
            this.pMultipleChoices = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // pButtons
            // 
            this.pButtons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pButtons.Location = new System.Drawing.Point(1, 0);
            this.pButtons.Name = "pButtons";
            this.pButtons.Size = new System.Drawing.Size(340, 10);
            this.pButtons.TabIndex = 7;
            // 
            // pCommands
            // 
            this.pCommands.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pCommands.Location = new System.Drawing.Point(1, 13);
            this.pCommands.Name = "pCommands";
            this.pCommands.Size = new System.Drawing.Size(340, 8);
            this.pCommands.TabIndex = 8;
            // 
            // pGroups
            // 
            this.pGroups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pGroups.Location = new System.Drawing.Point(1, 26);
            this.pGroups.Name = "pGroups";
            this.pGroups.Size = new System.Drawing.Size(340, 8);
            this.pGroups.TabIndex = 9;
            // 
            // pMultipleChoices
            // 
            this.pMultipleChoices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pMultipleChoices.Location = new System.Drawing.Point(1, 37);
            this.pMultipleChoices.Name = "pMultipleChoices";
            this.pMultipleChoices.Size = new System.Drawing.Size(340, 8);
            this.pMultipleChoices.TabIndex = 10;
            // 
            // GroupControls
            // 
            this.Controls.Add(this.pMultipleChoices);
            this.Controls.Add(this.pGroups);
            this.Controls.Add(this.pCommands);
            this.Controls.Add(this.pButtons);
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.MinimumSize = new System.Drawing.Size(175, 20);
            this.Name = "GroupControls";
            this.Size = new System.Drawing.Size(350, 48);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
