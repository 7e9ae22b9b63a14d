/*
 * Wraps a dialog whose Status text and Progress value write straight through to its label and
 * progress bar; the button closes it.
 */
using System;
using System.Windows.Forms;

namespace Agilent.InstrDiag.CommonApps
{
    public partial class ProgressDlg : Form
    {
        public ProgressDlg()
        {
            InitializeComponent();
        }

        public string Status
        {
            get { return label2.Text; }
            set { label2.Text = value; }
        }

        public int Progress
        {
            get { return progressBar1.Value; }
            // ProgressBar throws when the value lies outside its Minimum to Maximum range.
            set { progressBar1.Value = value; }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
