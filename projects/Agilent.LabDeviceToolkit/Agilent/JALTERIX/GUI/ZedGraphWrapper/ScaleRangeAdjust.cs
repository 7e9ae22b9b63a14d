/*
 * Dialog code behind a form with a range text box and an optional checked list of further curves.
 * The owner hands in the extra curves, and the checkbox shows and hides the checked list while
 * resizing list and form. After the dialog closes, GetSelectedFurtherCurves maps the ticked rows
 * back to curves by position.
 */
using System;
using System.Collections.Generic;
using ZedGraph;
using System.Windows.Forms;


namespace Agilent.JALTERIX.GUI.ZedGraphWrapper
{
    public partial class ScaleRangeAdjust : Form
    {
        private readonly int mHightListBox;
        private readonly int mHightForm;

        private List<ZedGraph.CurveItem> mFurtherCurveList = new List<ZedGraph.CurveItem>();

        public ScaleRangeAdjust()
        {
            InitializeComponent();
            // Designer heights are captured once, so the form can grow from, and shrink back to,
            // its original size.
            mHightListBox = this.checkedListBoxFurtherSignals.Height;
            mHightForm = this.Height;
            EDBRange.Select();

        }

        private void checkBoxScaleMultiSignals_CheckedChanged(object sender, EventArgs e)
        {
            checkedListBoxFurtherSignals.Enabled = this.checkBoxScaleFurtherSignals.Checked;

            int mShowNumberOfSignal = checkedListBoxFurtherSignals.Items.Count;
            //max 10 signals
            if (mShowNumberOfSignal > 10)
                mShowNumberOfSignal = 10;

            //Show more signal
            if (checkBoxScaleFurtherSignals.Checked)
            {
                // Example: with a designer list height of 20 and 4 further curves, the list
                // becomes 80 high and the form grows by 80. Fifteen curves still give only 10
                // rows.
                checkedListBoxFurtherSignals.Show();
                //resize the box
                checkedListBoxFurtherSignals.Height = mHightListBox * mShowNumberOfSignal;
                //resize the form
                this.Height = mHightForm + checkedListBoxFurtherSignals.Height;
            }
            else
            {
                checkedListBoxFurtherSignals.Hide();
                checkedListBoxFurtherSignals.Height = mHightListBox;
                this.Height = mHightForm;
            }
        }

        public void AddFurtherCurvesToSelectBox(List<ZedGraph.CurveItem> curveList)
        {
            this.checkedListBoxFurtherSignals.Items.Clear();
            // The list is kept by reference and its labels are added in order, so row i of the
            // checked list stands for mFurtherCurveList[i].
            this.mFurtherCurveList = curveList;
            foreach (var curve in mFurtherCurveList)
                this.checkedListBoxFurtherSignals.Items.Add(curve.Label.Text);

            //Show the check box, if there are further signals
            if (mFurtherCurveList.Count > 0)
                checkBoxScaleFurtherSignals.Show();
        }

        public List<ZedGraph.CurveItem> GetSelectedFurtherCurves()
        {
            // Returns an empty list when the checkbox is unchecked, whichever rows are ticked.
            List<ZedGraph.CurveItem> mSelectedCurvesItems = new List<ZedGraph.CurveItem>();
            //get the selected signals
            if (this.checkBoxScaleFurtherSignals.Checked)
                for (int i = 0; this.checkedListBoxFurtherSignals.Items.Count > i; i++)
                    if (this.checkedListBoxFurtherSignals.GetItemChecked(i))
                        mSelectedCurvesItems.Add(mFurtherCurveList[i]);

            return mSelectedCurvesItems;
        }

    }
}
