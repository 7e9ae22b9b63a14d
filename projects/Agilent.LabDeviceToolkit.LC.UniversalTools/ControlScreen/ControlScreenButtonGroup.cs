using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen
{
	/// <summary>
	/// This class is a type of container class for user control tools.
	/// To have your test output appear as a button when you are implementing a ControlScreen, instantiate one of these classes and add them to a groupbox.
	/// </summary>
	public class ControlScreenButtonGroup : ControlScreenControlBase
	{
		#region variables
		private List<Button> mButtons;
		private int mButtonDistance = 10;
		private int mButtonHeight = 0;
		private int mButtonWidth = 0;
		private int mMinButtonHeight = -1;
		private int mMinButtonWidth = -1;
		/// <summary>
		/// This container is separate from the base class's private one. Each class disposes its
		/// own.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region construction and initialization
		/// <summary>
		/// initializes the group box and all variables
		/// </summary>
		public ControlScreenButtonGroup()
		{
			//group components
			InitializeComponent();

			// A throwaway Button supplies the default button size as the initial dimensions.
			using (Button tempButton = new Button() )
			{
				this.mButtonHeight = tempButton.Height;
				this.mButtonWidth = tempButton.Width;
			}

			this.mButtons = new List<Button>();
			// The initial height fits one button with ButtonDistance above and below it.
			this.Height = (2 * this.mButtonDistance) + this.mButtonHeight;
			this.Resize += new System.EventHandler(this.ControlScreenButtonGroup_Resize);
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
		/// number of pixels between each button. alters the size of the frame containing the buttons accordingly
		/// </summary>
		public int ButtonDistance
		{
			get { return this.mButtonDistance; }
			// The layout reruns on every assignment, even when the value is unchanged.
			set { this.mButtonDistance = value; CorrectButtonSizeAndPosition(); }
		}

		/// <summary>
		/// current height of the buttons, adjusts to the highest button (e.g. due to wrapping)
		/// </summary>
		public int ButtonHeight
		{
			get { return this.mButtonHeight; }
		}
		/// <summary>
		/// current width of the buttons, adjusts to the widest button
		/// </summary>
		public int ButtonWidth
		{
			get { return this.mButtonWidth; }
		}
		/// <summary>
		/// buttons will never be small then this
		/// </summary>
		public int MinButtonHeight
		{
			get { return this.mMinButtonHeight; }
			set
			{
				// The layout reruns only on a real change.
				if (this.mMinButtonHeight != value)
				{
					this.mMinButtonHeight = value;
					CorrectButtonSizeAndPosition();
				}
			}
		}
		/// <summary>
		/// buttons will never be small then this
		/// </summary>
		public int MinButtonWidth
		{
			get { return this.mMinButtonWidth; }
			set
			{
				if (this.mMinButtonWidth != value)
				{
					this.mMinButtonWidth = value;
					CorrectButtonSizeAndPosition();
				}
			}
		}
		#endregion

		#region event handlers

		private void ControlScreenButtonGroup_Resize(object sender, EventArgs e)
		{
			CorrectButtonSizeAndPosition();
		}
		#endregion

		#region interaction
		/// <summary>
		/// adds a button to the control screen table
		/// </summary>
		/// <param name="text">the button text</param>
		/// <returns>the created button object for optional event handler setups</returns>
		public Button AddButton(string text)
		{
			//creat the button
			Button newButton = new Button();

			//set the text and allow auto-grow of buttons
			newButton.Text = text;
			// AutoSize lets each button grow to fit its text. The layout then stretches every
			// button to the largest one.
			newButton.AutoSize = true;
			newButton.Padding = new Padding(10, newButton.Padding.Top, 10, newButton.Padding.Bottom);

			//add the button to the form
			this.AddControl(newButton);

			//add the button to the internal reference
			this.mButtons.Add(newButton);

			//resize the frame
			this.MinimumSize = new Size(this.Width + 10, CorrectButtonSizeAndPosition());

			//add height change handler to the button
			newButton.Resize += new System.EventHandler(this.button_Resize);

			return newButton;
		}

		/// <summary>
		/// responds to button resize events
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void button_Resize(object sender, EventArgs e)
		{
			CorrectButtonSizeAndPosition();
		}

		/// <summary>
		/// makes buttons equal in size based on the widest and tallest, then align them to the frame
		/// </summary>
		/// <returns>total height of the control, to optionally set it to wrap around the buttons precisely</returns>
		public int CorrectButtonSizeAndPosition()
		{
			// The first button sits ButtonDistance below the group box's top plus its vertical
			// padding.
			int buttonYPos = this.mButtonDistance + this.GroupBox.Top + this.GroupBox.Padding.Vertical;
			int buttonIndex = 0;

			//find the highest and widest button and adjust minimum button dimensions accordingly
			this.mButtonHeight = this.mMinButtonHeight;
			// Minimums default to -1, so any real button size exceeds them.
			this.mButtonWidth = this.mMinButtonWidth;
			foreach (Button button in this.mButtons)
			{
				if (button.Height > this.mButtonHeight)
				{
					this.mButtonHeight = button.Height;
				}
				if (button.Width > this.mButtonWidth)
				{
					this.mButtonWidth = button.Width;
				}
			}
			//align buttons based on highest and widest measurement
			foreach (Button button in this.mButtons)
			{
				if (button != null)
				{
					// Changing a size raises the button's Resize event, which re-enters this
					// method. The inner call finds the same maxima and changes nothing further.
					button.Height = this.mButtonHeight;
					button.Width = this.mButtonWidth;
					// right padding may be incorrect while in design environment
					button.Left = (this.GroupBox.ClientRectangle.Width / 2) - (button.Width / 2);
					button.Top = buttonYPos;
					buttonYPos += this.mButtonDistance + this.mButtonHeight;
					buttonIndex++;
				}
			}

			// This is the bottom of the last button plus one gap. With a gap of 10, zero offsets
			// and two buttons of height 23: 10 + 23 + 10 + 23 + 10 = 76.
			return buttonYPos;
		}
		#endregion

		#region event handlers
		/// <summary>
		/// perform painting on the control including styling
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
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
