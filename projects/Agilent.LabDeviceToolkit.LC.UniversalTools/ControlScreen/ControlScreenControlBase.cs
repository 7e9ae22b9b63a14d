using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen
{
	/// <summary>
	/// container object for custom controls with a header
	/// </summary>
	public class ControlScreenControlBase : Control
	{
		#region variables
		private GroupBox mGroupBox;
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region construction and initialization
		/// <summary>
		/// constructor clears the label text and initializes styling
		/// </summary>
		public ControlScreenControlBase()
		{
			InitializeComponent();

			//create the labelcontrol
			this.mGroupBox = new GroupBox();
			this.mGroupBox.Dock = DockStyle.Fill;
			// This fixes the frame left-to-right even when RightToLeft is inherited from a parent.
			this.mGroupBox.RightToLeft = RightToLeft.No;
			// Assigning Parent adds the group box to this control's Controls, so base disposal
			// also disposes it.
			this.mGroupBox.Parent = this;
			// Docking to the top stacks several of these controls vertically, while the group box
			// fills each one.
			this.Dock = DockStyle.Top;
		}

		/// <summary>
		/// creates the component container
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion

		#region properties
		/// <summary>
		/// retrieves the internal groupbox object; applications are not allowed to modify the internal groupbox as this is used for styling the contents and rightToLeft formatting exemption
		/// </summary>
		public GroupBox GroupBox
		{
			get
			{
				return mGroupBox;
			}
		}
		#endregion

		#region interaction
		/// <summary>
		/// adds a sub control to the current item
		/// </summary>
		/// <param name="value">Control object for the contents of this container</param>
		public void AddControl(Control value)
		{
			if(value != null)
			{
				// Null is ignored. Children go into the group box, not this control, so they sit
				// inside the titled frame.
				this.mGroupBox.Controls.Add(value);
			}
		}
		#endregion

		#region event handlers
		/// <summary>
		/// overrides onPaint to provide theme compatible coloring
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
		}
		/// <summary>
		/// disposes of the components within the object
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
	}
}
