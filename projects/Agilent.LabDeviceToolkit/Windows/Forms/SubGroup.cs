/*
 * Hosts one GroupControls inside an outlined group box titled from that control's Title, and
 * resizes itself whenever the hosted control resizes.
 */
using System;

using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Control for an outlined control group. 
    /// </summary>
    public partial class SubGroup : UserControl
    {
        private GroupControls mCtrl;

        public SubGroup()
        {
            InitializeComponent();
        }

        public void AddGroupCtrl(GroupControls ctrl)
        {
            mCtrl = ctrl;
            mCtrl.Location = new System.Drawing.Point(3, 17);
            mCtrl.Resize += new EventHandler(ctrl_Resize);
            groupBox1.Controls.Add(mCtrl);
            groupBox1.Text = mCtrl.Title;
            ctrl_Resize(this, new EventArgs());
        }

        private void ctrl_Resize(object sender, EventArgs e)
        {
            // Width rounds up to a multiple of 175, at least 175, plus 6: a 200-wide control gives
            // 356 and a 175-wide one gives 181. Height is the control's height plus 20.
            int width = 175;
            for (;width < mCtrl.Width; width += 175)
            {
            }
            this.Width = width + 6;
            this.Height = mCtrl.Height + 20;            
        }
    }

}
