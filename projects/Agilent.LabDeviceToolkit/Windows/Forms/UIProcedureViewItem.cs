/*
 * Holds one procedure step's data and the row control that shows it. Setting Item copies the
 * item's text and state into the control. Later Text or State sets write back to that item, so the
 * two stay in step. ShowState picks the state image from the ImageList by the state's numeric
 * value and runs whenever the state or the list changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// One step of a UIProcedureView: its text and state; RowIndex is its 1-based place in the
    /// view.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UIProcedureViewItem
    {
        public UIProcedureViewItem()
        {
            State = UIProcedureView.ViewState.None;
        }

        public UIProcedureViewItem(string text)
            : this()
        {
            Text = text;
        }

        public string Text { get; set; }

        public UIProcedureView.ViewState State { get; set; }

        [Browsable(false)]
        public int RowIndex { get; set; }
    }

    /// <summary>
    /// The row that shows one step: the image of its state (from ImageList, by the ViewState
    /// value) and its text.
    /// </summary>
    [ToolboxItem(false)]
    public class UIProcedureViewItemControl : UserControl
    {
        private readonly PictureBox mStateImage;
        private readonly Label mTextLabel;
        private UIProcedureViewItem mItem;
        private UIProcedureView.ViewState mState = UIProcedureView.ViewState.None;
        private ImageList mImageList;

        public UIProcedureViewItemControl()
        {
            Height = 22;
            mStateImage = new PictureBox { Dock = DockStyle.Left, Width = 22, SizeMode = PictureBoxSizeMode.CenterImage };
            mTextLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, AutoEllipsis = true };
            // The Fill label is added before the Left-docked picture box, so the picture box is
            // docked first and the label fills only the space to its right; with the order swapped
            // the label would cover the image.
            Controls.Add(mTextLabel);
            Controls.Add(mStateImage);
        }

        public UIProcedureViewItem Item
        {
            get { return mItem; }
            set
            {
                mItem = value;
                // A null item leaves the shown text and state as they were.
                if (mItem != null)
                {
                    // These go through the properties, so the same values are written back to the
                    // item and the state image is refreshed.
                    Text = mItem.Text;
                    State = mItem.State;
                }
            }
        }

        public ImageList ImageList
        {
            get { return mImageList; }
            set
            {
                mImageList = value;
                ShowState();
            }
        }

        public UIProcedureView.ViewState State
        {
            get { return mState; }
            set
            {
                mState = value;
                if (mItem != null)
                {
                    mItem.State = value;
                }
                ShowState();
            }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return mTextLabel.Text; }
            set
            {
                mTextLabel.Text = value;
                if (mItem != null)
                {
                    mItem.Text = value;
                }
            }
        }

        private void ShowState()
        {
            int index = (int)mState;
            // With no ImageList, or no image at that index, the image is cleared; e.g. state 2
            // with a list of 2 images shows none.
            mStateImage.Image = mImageList != null && index >= 0 && index < mImageList.Images.Count ? mImageList.Images[index] : null;
        }
    }
}
