/*
 * Shows a captioned header strip over a content panel and toggles between full height and
 * header-only height. Both header labels' clicks and the Collapsed setter route through
 * Collapse_Click, which resizes the control and its parent, flips the stored state and raises
 * ChangedState.
 */
using Agilent.InstrDiag.Properties;
using Agilent.InstrDiag.UIControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.InstrDiag.UIControls
{
    public class FilterPanel : System.Windows.Forms.UserControl
    {
        private TransparentLabel label2;
        private Boolean collapsed = false;
        private TransparentLabel btnCollapse;
        /// <summary>
        /// -1 means no expanded height has been given, and the Collapsed setter ignores assignments
        /// until one is.
        /// </summary>
        private int expandedHeight = -1;
        public Panel pContent;
        private TransparentLabel collapseLabel;
        private HeaderPanel headerPanel1;
        private System.ComponentModel.IContainer components = null;

        public FilterPanel()
        {
            InitializeComponent();
        }
        public Boolean Collapsed
        {
            set
            {
                if (!this.DesignMode)
                {
                    if (expandedHeight != -1)
                    {
                        // Stores the inverse because Collapse_Click flips it back. For example,
                        // setting true while expanded stores false, so the click collapses to the
                        // header and ends with collapsed true.
                        collapsed = !value;
                        this.Collapse_Click(this, new System.EventArgs());
                    }
                }
            }
            get
            {
                return collapsed;
            }
        }

        public int ExpandedHeight
        {
            set
            {
                // Only stored here; the height is applied the next time the panel expands.
                expandedHeight = value;
            }
            get
            {
                return expandedHeight;
            }
        }

        [Browsable(true), Localizable(true)]
        public String Caption
        {
            get
            {
                return label2.LblText;
            }
            set
            {
                label2.LblText = value;
            }
        }

        private void Collapse_Click(Object sender, EventArgs e)
        {
            // Branches on the state before the toggle: true means the panel is currently collapsed
            // and now expands.
            if (collapsed)
            {
                collapseLabel.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.Navigation_Expanded;
                btnCollapse.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.Filter1;
                this.Height = expandedHeight;
            }
            else
            {
                collapseLabel.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.Navigation_Collapsed;
                btnCollapse.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.Filter1;
                this.Height = headerPanel1.Height;
            }
            // The parent is given the same height, so a container sized around this panel shrinks
            // and grows with it.
            if (this.Parent != null)
                this.Parent.Height = this.Height;

            // The flip follows the resize, so ChangedState handlers read the new Collapsed value
            // and height.
            collapsed = !collapsed;
            if (this.ChangedState != null)
                this.ChangedState(this, new System.EventArgs());
        }

        public event EventHandler ChangedState;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterPanel));
            this.pContent = new System.Windows.Forms.Panel();
            this.collapseLabel = new TransparentLabel();
            this.btnCollapse = new TransparentLabel();
            this.label2 = new TransparentLabel();
            this.headerPanel1 = new HeaderPanel();
            this.SuspendLayout();
            //
            // pContent
            //
            this.pContent.BackColor = System.Drawing.Color.WhiteSmoke;
            this.pContent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pContent, "pContent");
            this.pContent.Name = "pContent";
            //
            // collapseLabel
            //
            resources.ApplyResources(this.collapseLabel, "collapseLabel");
            this.collapseLabel.AutoEllipsis = false;
            this.collapseLabel.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.Navigation_Expanded;
            this.collapseLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.collapseLabel.ForeColor = System.Drawing.Color.White;
            this.collapseLabel.Name = "collapseLabel";
            this.collapseLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.collapseLabel.Click += new System.EventHandler(this.Collapse_Click);
            //
            // btnCollapse
            //
            this.btnCollapse.AutoEllipsis = false;
            this.btnCollapse.BackgroundImage = global::Agilent.InstrDiag.Properties.Resources.Filter1;
            this.btnCollapse.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.btnCollapse, "btnCollapse");
            this.btnCollapse.ForeColor = System.Drawing.Color.White;
            this.btnCollapse.Name = "btnCollapse";
            this.btnCollapse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCollapse.Click += new System.EventHandler(this.Collapse_Click);
            //
            // label2
            //
            this.label2.AutoEllipsis = false;
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Name = "label2";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            //
            // headerPanel1
            //
            resources.ApplyResources(this.headerPanel1, "headerPanel1");
            this.headerPanel1.ForeColor = System.Drawing.Color.White;
            this.headerPanel1.GradientBeginColor = System.Drawing.Color.FromArgb(113, 119, 140);
            this.headerPanel1.GradientCenterBeginColor = System.Drawing.Color.FromArgb(79, 86, 109);
            this.headerPanel1.GradientCenterEndColor = System.Drawing.Color.FromArgb(47, 59, 75);
            this.headerPanel1.GradientEndColor = System.Drawing.Color.FromArgb(11, 31, 48);
            this.headerPanel1.Name = "headerPanel1";
            //
            // FilterPanel
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.DimGray;
            this.Controls.Add(this.collapseLabel);
            this.Controls.Add(this.btnCollapse);
            this.Controls.Add(this.pContent);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.headerPanel1);
            this.Name = "FilterPanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
