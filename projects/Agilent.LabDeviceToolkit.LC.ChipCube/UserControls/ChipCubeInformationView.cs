/*
 * Fills a tiled, grouped list view with device and chip details and keeps some of the values
 * ticking while a chip is in place. Every device change and every device property change rebuilds
 * the whole list through ShowChipAndTagInfos. That method clears all items, stops the one-second
 * timer and restarts it only when the chip is in Operate or Standby. Between rebuilds the timer
 * advances the load-time value on each tick and rereads the total operate time every 300 ticks,
 * using two item references that each rebuild resets. Hosts can extend the list through ListView,
 * AddListViewGroup and AddListViewItem, but any rebuild removes the items they added.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.LC.ChipCube;


namespace Agilent.LabDeviceToolkit.LC.ChipCube.UserControls
{
    /// <summary>
    /// Shows a list of information of the device and the inserted chip
    /// </summary>
    public partial class ChipCubeInformationView : ChipCubeUserControl
    {
        /// <summary>
        /// Item whose value text the timer increments on each tick. It is null whenever no chip is
        /// in Operate or Standby, and the tick handler checks for that.
        /// </summary>
        private ListViewItem mLoadTimeItem;
        private ListViewItem mTotalOperateTimeItem;
        /// <summary>
        /// Counts timer ticks toward the next total operate time refresh. A rebuild does not reset
        /// it, so the first refresh after a rebuild can come sooner than 300 ticks.
        /// </summary>
        private int mTimerTicks = 0;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChipCubeInformationView()
        {
            InitializeComponent();

            OnChipCubeDevicePropertyChanged += new EventHandler<PropertyChangedEventArgs>(ChipCubeInformationView_OnChipCubeDevicePropertyChanged);
            OnChipCubeSet += new EventHandler(ChipCubeInformationView_OnChipCubeSet);
            OnChipCubeStateEvent += new EventHandler<ChipCubeStateEventArgs>(ChipCubeInformationView_OnChipCubeStateEvent);

            // initialize the list view
            AddListViewGroup("General", Strings.ChipCubeInfoListGeneral);
            // ShowChipAndTagInfos looks groups up by these keys, so the keys must match exactly in
            // both places.
            AddListViewGroup("Chip", Strings.ChipCubeInfoListItemChip);
            AddListViewGroup("ChipTagDetails", Strings.ChipCubeInfoListItemChipTagDetails);
        }

        /// <summary>
        /// Gets the embedded List control
        /// </summary>
        public ListView ListView
        {
            get { return listView1; }
        }

        /// <summary>
        /// DevicePropertyChanged Event
        /// </summary>
        void ChipCubeInformationView_OnChipCubeDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowChipAndTagInfos();
        }


        /// <summary>
        /// OnChipCubeStateEvent
        /// </summary>
        void ChipCubeInformationView_OnChipCubeStateEvent(object sender, ChipCubeStateEventArgs e)
        {
        }

        /// <summary>
        /// ChipCubeSet Event
        /// </summary>
        void ChipCubeInformationView_OnChipCubeSet(object sender, EventArgs e)
        {
            ShowChipAndTagInfos();
        }

        /// <summary>
        /// Adds a group to the listview
        /// </summary>
        public ListViewGroup AddListViewGroup(string key, string headerText)
        {
            return listView1.Groups.Add(key, headerText);
        }
        public int AddListViewGroup(ListViewGroup group)
        {
            return listView1.Groups.Add(group);
        }

        /// <summary>
        /// Adds a key/value combination to the specified group
        /// </summary>
        public ListViewItem AddListViewItem(ListViewGroup group, string itemText, string subItemText)
        {
            // The item joins the group that is passed in. Its Text is the key column, and its
            // single sub item, SubItems[1], holds the value that timer1_Tick reads and rewrites.
            ListViewItem lvi = new ListViewItem(group);
            lvi.Text = itemText;
            // Derives a bold font from the item's current font so that keys stand out from their
            // values.
            lvi.Font = new Font(lvi.Font, FontStyle.Bold);
            lvi.ForeColor = Color.DarkSlateGray;
            lvi.SubItems.Add(subItemText);
            listView1.Items.Add(lvi);

            return lvi;
        }
        #region private methods

        #region GUI behavior
        /// <summary>
        /// Explicitly shows if a tag is inserted and its details
        /// </summary>
        private void ShowChipAndTagInfos()
        {
            // no ticking here
            timer1.Enabled = false;

            listView1.SuspendLayout();
            // Removes every item, including items a host added through AddListViewItem, but the
            // groups remain. Nulling the two references below keeps the timer from writing to
            // removed items.
            listView1.Items.Clear();
            mLoadTimeItem = null;
            mTotalOperateTimeItem = null;

            // With no device set, the list stays empty and the timer stays off.
            if (null == mChipCube)
            {
                listView1.ResumeLayout();
                return;
            }

            Chip.Positions position = mChipCube.Chip.Position;

            if (Chip.Positions.Operate == position || Chip.Positions.Standby == position)
            {
                AddListViewItem(listView1.Groups["General"], Strings.ChipCubeInfoListTrapPump, mChipCube.Chip.Tag.ID);
                AddListViewItem(listView1.Groups["General"], Strings.ChipCubeInfoListSeparationPump, mChipCube.Chip.Tag.ID);
                // Motor force is formatted with the invariant culture, while the two times below
                // use the current UI culture.
                AddListViewItem(listView1.Groups["General"], Strings.ChipCubeInfoListClampDriveMotorForce, mChipCube.ClampDrive.MotorForce.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddListViewItem(listView1.Groups["Chip"], Strings.ChipTagId, mChipCube.Chip.Tag.ID);
                AddListViewItem(listView1.Groups["Chip"], Strings.ChipCubeInfoListComment, mChipCube.Chip.Comment);
                AddListViewItem(listView1.Groups["Chip"], Strings.ChipCubeInfoListPosition, position.ToString());
                mLoadTimeItem = AddListViewItem(listView1.Groups["Chip"], Strings.ChipCubeInfoListActualLoadTime, mChipCube.Chip.ActualLoadTime.Time.ToString(CultureInfo.CurrentUICulture));
                mTotalOperateTimeItem = AddListViewItem(listView1.Groups["Chip"], Strings.ChipCubeInfoListTotalOperateTime, mChipCube.Chip.TotalOperateTime.ToString(CultureInfo.CurrentUICulture));

                // Keys and Values are paired by position, so the n-th key is shown with Values[n].
                int index = 0;
                foreach (string key in mChipCube.Chip.Tag.OperationalInfos.Keys)
                {
                    AddListViewItem(listView1.Groups["ChipTagDetails"], key, mChipCube.Chip.Tag.OperationalInfos.Values[index]);
                    index++;
                }

                // now enable ticking
                timer1.Enabled = true;
            }
            else // chip not here
            {
                // In any other position, Unloaded or Unknown for example, only motor force and
                // position are shown and the timer stays off, so nothing ticks.
                AddListViewItem(listView1.Groups["General"], Strings.ChipCubeInfoListClampDriveMotorForce, mChipCube.ClampDrive.MotorForce.ToString(System.Globalization.CultureInfo.InvariantCulture));
                AddListViewItem(listView1.Groups["Chip"], Strings.ChipCubeInfoListPosition, position.ToString());
            }
            listView1.ResumeLayout();
        }


        /// <summary>
        /// Event, device properties changed
        /// </summary>
        private void mChipCube_DevicePropertyChanged(object sender, EventArgs e)
        {
            ShowChipAndTagInfos();
        }

        private void ChipCubeInformationView_Resize(object sender, EventArgs e)
        {
            // Tile width is the client width minus 18, so a 300 pixel client area gives 282 pixel
            // tiles. Tiles are resized only when that width and the current tile height are both
            // positive.
            if ((listView1.ClientSize.Width - 18) > 0 && listView1.TileSize.Height > 0)
            {
                listView1.TileSize = new Size(listView1.ClientSize.Width - 18, listView1.TileSize.Height);
            }
        }
        #endregion

        #region Timer Tick

        private void timer1_Tick(object sender, EventArgs e)
        {
            // update load time
            int loadTimeValue;
            if (null != mLoadTimeItem)
            {
                // The value advances only while its text parses as an integer. Text that does not
                // parse stays unchanged.
                if(int.TryParse(mLoadTimeItem.SubItems[1].Text, out loadTimeValue))
                {
                    loadTimeValue++;
                    mLoadTimeItem.SubItems[1].Text = loadTimeValue.ToString();
                }
            }

            // update operation time
            if (300 == mTimerTicks)
            {
                // The counter starts at zero, so it first reaches 300 on the 301st tick. After the
                // refresh it is set to 0 and then incremented to 1, so later refreshes come every
                // 300 ticks, about five minutes at the 1000 ms interval.
                if (null != mTotalOperateTimeItem)
                {
                    mTotalOperateTimeItem.SubItems[1].Text = mChipCube.Chip.TotalOperateTime.ToString(CultureInfo.CurrentUICulture);
                }
                mTimerTicks = 0;
            }
            mTimerTicks++;
        }
        #endregion

        #endregion
    }
}
