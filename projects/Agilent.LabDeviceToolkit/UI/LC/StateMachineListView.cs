/*
 * User control that lists state machines for one module in a three-column details view. A driver
 * is set once and an optional list of state machines can be registered. SetFilter then rebuilds
 * the rows, either from lookups of only the registered IDs or from the driver's full list for the
 * module. Each row uses a registered title when one matches its state machine.
 */
namespace Agilent.LabDeviceToolkit.UI.LC
{
	using System.Windows.Forms;
	using System.ComponentModel;
	using Agilent.LabDeviceToolkit.IO;
	using System.Collections.Generic;

	public class StateMachineListView : System.Windows.Forms.UserControl
	{
		IxteVexDevDrv		mLCDriver	= null;
		List<CSStateMachine> mSTMs		= null;

		private System.Windows.Forms.ListView mStateList;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.ComponentModel.IContainer components = null;

		public StateMachineListView()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
		}
		public IxteVexDevDrv DeviceDriver
		{
			// Only the first non-null value is kept; later assignments, null included, are
			// ignored.
			set
			{
				// Set driver only once
				if (this.mLCDriver == null)
				{
					this.mLCDriver = value;
				}
			}
		}
		/// <summary>
		/// Keeps the reference, not a copy, and SetFilter reads it on each call; a null or empty
		/// list makes SetFilter use the driver's full list.
		/// </summary>
		public void RegisterStateMachines(List<CSStateMachine> STMs)
		{
			this.mSTMs = STMs;
		}
		public void SetFilter(LC1100Module filter)
		{
			// Returns without clearing the rows, so the old contents stay visible.
			if (this.mLCDriver == null || filter == null)
			{
				return;
			}

			// Cleared first so rows don't pile up across repeated calls.
			this.mStateList.Items.Clear();
			List<LCEventData> lList = null;
			if (this.mSTMs != null && this.mSTMs.Count > 0)
			{
				lList = new List<LCEventData>();
				foreach (CSStateMachine lSTM in this.mSTMs)
				{
					// IDs the lookup returns null for are skipped; three registered IDs with one
					// unknown give two rows.
					LCEventData lED = this.mLCDriver.LookupStateMachine(filter, lSTM.ID);
					if (lED != null)
					{
						lList.Add(lED);
					}
				}
			}
			else
			{
				lList = this.mLCDriver.GetStateMachineList(filter);
			}

			if (lList != null)
			{
				foreach (LCEventData lEventData in lList)
				{
					ListViewItem lItem = this.mStateList.Items.Add(FindAlternativeStateMachineTitle(lEventData));
					lItem.SubItems.Add(lEventData.CodeDescriptionLocalized);
					lItem.SubItems.Add(lEventData.Code);
				}
			}
		}

		/// <summary>
		/// Starts from the localized name and scans the whole list without breaking, so with
		/// duplicate IDs the last non-empty title wins.
		/// </summary>
		private string FindAlternativeStateMachineTitle(LCEventData evData)
		{
			string lStateMachineTitle = evData.StateMachineLocalized;
			if (this.mSTMs != null && this.mSTMs.Count > 0)
			{
				foreach (CSStateMachine lSTM in this.mSTMs)
				{
					if (lSTM.ID == evData.StateMachine && !string.IsNullOrEmpty(lSTM.Title))
					{
						lStateMachineTitle = lSTM.Title;
					}
				}
			}

			return lStateMachineTitle;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mStateList = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// mStateList
			// 
			this.mStateList.Activation = System.Windows.Forms.ItemActivation.OneClick;
			this.mStateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						 this.columnHeader1,
																						 this.columnHeader2,
																						 this.columnHeader3});
			this.mStateList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mStateList.GridLines = true;
			this.mStateList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.mStateList.Location = new System.Drawing.Point(0, 0);
			this.mStateList.Name = "mStateList";
			this.mStateList.Size = new System.Drawing.Size(351, 152);
			this.mStateList.TabIndex = 11;
			this.mStateList.UseCompatibleStateImageBehavior = false;
			this.mStateList.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "State Machine";
			this.columnHeader1.Width = 100;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Code Description";
			this.columnHeader2.Width = 180;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Code";
			this.columnHeader3.Width = 61;
			// 
			// StateMachineListView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mStateList);
			this.Name = "StateMachineListView";
			this.Size = new System.Drawing.Size(351, 152);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
