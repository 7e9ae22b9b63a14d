/*
 * A user control that stacks a ModuleGrid under a header panel of two labels and keeps those
 * labels lined up over the grid's columns. When UIInitialized fires and an Instrument is set, the
 * instrument is passed to the grid and the device-state column visibility is applied. Resizing and
 * grid module-list updates both re-run ArrangeHeaders, which places the labels using the grid's
 * measured column widths.
 */
using System;
using System.Drawing;
using System.Windows.Forms;


namespace Agilent.LabDeviceToolkit.LC
{
	public partial class LCModuleStateGrid : LCCustomUIBase
	{
		#region Properties
		private bool mDeviceStateVisible = true;
		public bool DeviceStateVisible
		{
			set
			{
				mDeviceStateVisible = value;
				// Column 2 is the column whose header is label2, so the two are shown or hidden
				// together; headers are only realigned when the column becomes visible.
				moduleGrid1.VisibleColumns[2] = mDeviceStateVisible;
				if (mDeviceStateVisible)
					ArrangeHeaders();
				label2.Visible = mDeviceStateVisible;
			}
			get
			{
				return mDeviceStateVisible;
			}
		}

		private bool mHeaderVisible = true;
		public bool HeaderVisible
		{
			set
			{
				mHeaderVisible = value;
				HeaderPanel.Visible = mHeaderVisible;
			}
			get
			{
				return mHeaderVisible;
			}
		}

		public ModuleGrid ModuleGrid
		{
			get
			{
				return moduleGrid1;
			}
		}
		#endregion

		#region Construction
		public LCModuleStateGrid()
		{
			InitializeComponent();

		    moduleGrid1.BackColor = Color.GhostWhite;
		}
		#endregion

		#region Event Handlers
		private void LCModuleStateGrid_UIInitialized(object sender, EventArgs e)
		{
			if (Instrument != null)
			{
				moduleGrid1.VisibleColumns[2] = mDeviceStateVisible;
				moduleGrid1.Instrument = Instrument;
			}
		}

		private void LCModuleStateGrid_UIReleasing(object sender, EventArgs e)
		{
		}

		private void LCModuleStateGrid_Load(object sender, EventArgs e)
		{
		}

		private void ArrangeHeaders()
		{
		    if (moduleGrid1 == null)
		    {
	            return;
		    }

            // If any of the three width reads returns -1, the method stops and the labels stay
            // where they were. Example with widths 40, 120 and 80: label1 is centred at x=40, the
            // boundary between columns 0 and 1, and label2 is centred at 40+120+40+8 = 208, eight
            // pixels right of column 2's middle.
            int xOffset = moduleGrid1.GetColumnWidth(0, 0);
			if (xOffset == -1)
				return;

			int width = moduleGrid1.GetColumnWidth(0, 1);
			if (width == -1)
				return;
			label1.Left = xOffset - label1.Width / 2;

			xOffset += width;

			width = moduleGrid1.GetColumnWidth(0, 2);
			if (width == -1)
				return;
            label2.Left = xOffset + width / 2 - label2.Width / 2 + 8;
		}

		private void moduleGrid1_ModuleListUpdated(object sender, EventArgs e)
		{
			ArrangeHeaders();
		}

		private void LCModuleStateGrid_Resize(object sender, EventArgs e)
		{
			ArrangeHeaders();
		}
		#endregion

		#region Methods
		#endregion
	}
}
