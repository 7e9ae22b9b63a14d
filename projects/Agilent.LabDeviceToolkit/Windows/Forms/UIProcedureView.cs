using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	public partial class UIProcedureView : UserControl
	{

		#region Enum

		/// <summary>
		/// Only Error is given a value. The others follow from 0 in declaration order, so inserting
		/// a member shifts every later value.
		/// </summary>
		public enum ViewState
		{
			Error = 0,
			None,
			OK,
			Processing,
			Warning,
			UserInteraction
		}
		#endregion Enum


        #region Public Properties

        /// <summary>
        /// List of all procedure steps
        /// </summary>
        [
        Category("Steps"),
        Description("List of procedure steps"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        DefaultValue(false)]
        public NotifyingList<UIProcedureViewItem> Items
        {
            get { return mItems; }
            set { mItems = value; }
        }
        #endregion Public Properties

        #region private members

        NotifyingList<UIProcedureViewItem> mItems;
        NotifyingList<UIProcedureViewItemControl> mItemControls;

	#endregion private members


	public UIProcedureView()
	{
            InitializeComponent();

            // Created before mItems, so AddStep always has a control list to add to.
            mItemControls = new NotifyingList<UIProcedureViewItemControl>();
            mItemControls.ItemAdded += new EventHandler<NotifyingListEventArgs>(mItemControls_ItemAdded);
            mItemControls.ItemRemoved += new EventHandler<NotifyingListEventArgs>(mItemControls_ItemRemoved);

            mItems = new NotifyingList<UIProcedureViewItem>();
            mItems.ItemAdded += new EventHandler<NotifyingListEventArgs>(mItems_ItemAdded);
            mItems.ItemRemoved += new EventHandler<NotifyingListEventArgs>(mItems_ItemRemoved);
    }

        void mItemControls_ItemRemoved(object sender, EventArgs e)
        {
        }

        void mItemControls_ItemAdded(object sender, NotifyingListEventArgs e)
        {
        }

        void mItems_ItemAdded(object sender, NotifyingListEventArgs e)
        {
            // Try to cast the added items to UIProcedureViewItem
            UIProcedureViewItem item = e.Item as UIProcedureViewItem;
            // AddedItem may be a single step or a sequence of steps. Anything else is ignored.
            if (item != null)
            {
                AddStep(item);
                return;
            }

            // Check if the added item is an IEnumerable<UIProcedureViewItem>
            // If so, add each one of them
            IEnumerable<UIProcedureViewItem> items = e.Item as IEnumerable<UIProcedureViewItem>;
            if (items != null)
            {
                foreach (var newItem in items)
                {
                    AddStep(newItem);
                }
            }
        }

        /// <summary>
        /// Any removal rebuilds the whole view: every control is disposed and one is recreated per
        /// remaining item, which also renumbers RowIndex from 1.
        /// </summary>
        void mItems_ItemRemoved(object sender, EventArgs e)
        {
            // remove all controls from panel
            foreach (UIProcedureViewItemControl ctrl in mItemControls)
            {
                // Each control is detached from the view before disposal.
                ctrl.Parent = null;
                ctrl.Dispose();
            }
            mItemControls.Clear();

            // add all items again
            foreach (UIProcedureViewItem item in mItems)
            {
                AddStep(item);
            }
        }


        #region public methods

        /// <summary>
        /// Adds a procedure step to the view and returns its row index.
        /// </summary>
		/// <param name="item">the item</param>
		/// <returns>the new row index</returns>
		private int AddStep(UIProcedureViewItem item)
		{
			if (item != null)
			{
				UIProcedureViewItemControl control = new UIProcedureViewItemControl();

				control.ImageList = this.StatusImages;
				control.Item = item;
				mItemControls.Add(control);
				control.Parent = this;
				control.Dock = DockStyle.Top;
				// With Top docking, the control at the front is docked last. Bringing each new
				// step to the front therefore places it below the earlier ones, so the list reads
				// in add order.
				control.BringToFront();

				// set index for 'old' style features
				item.RowIndex = mItemControls.Count;

				// RowIndex is 1-based (the count after adding), but SetState, GetText and SetText
				// take 0-based indexes. The step with RowIndex 3 is index 2.
				return item.RowIndex;
			}

			// A null item adds nothing and returns -1.
			return -1;
		}

        /// <summary>
        /// Removes a procedure step from the view.
        /// </summary>
        /// <param name="index">The index.</param>
		private void RemoveStep(int index)
        {
            // Negative and past-the-end indexes are ignored silently.
            if (0 > index) return;
            if (index < mItemControls.Count)
            {
                UIProcedureViewItemControl control = mItemControls[index];
                control.Parent = null;
                mItemControls.Remove(control);
                control.Dispose();
            }
        }

		/// <summary>
		/// Removes a procedure step from the view.
		/// </summary>
		/// <param name="itemControl">The item control.</param>
		private void RemoveStep(UIProcedureViewItemControl itemControl)
		{
			if (itemControl == null) return;
			
				itemControl.Parent = null;
				mItemControls.Remove(itemControl);
				itemControl.Dispose();
	
		}


        /// <summary>
        /// Sets the state of a procedure step. (Used for GUI use.)
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="state">State.</param>
        public void SetState(int index, ViewState state)
        {
            if (0 > index) return;
            if (index < mItemControls.Count)
            {
                // Out-of-range indexes leave every step unchanged.
                mItemControls[index].State = state;
            }
        }

        /// <summary>
        /// Returns the text of the procedure step.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public String GetText(int index)
        {
            // Null is returned for an out-of-range index, so a null result does not by itself mean
            // the step has no text.
            if (0 > index) return null;
            if (index < mItemControls.Count)
            {
                return mItemControls[index].Text;
            }
            return null;
        }

        /// <summary>
        /// Sets the text of the procedure step.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="text">The text.</param>
        public void SetText(int index, String text)
        {
            if (0 > index) return;
            if (index < mItemControls.Count)
            {
                mItemControls[index].Text = text;
            }
        }

        #endregion public methods
    }
}
