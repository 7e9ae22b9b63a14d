/*
 * Shows the operator a dialog with two valve diagrams, upper and lower, each with labels for ports
 * 1, 4 and 6, plus header and instruction text, a status icon with text, an OK button and an
 * optional Cancel button. The constructor builds the controls, sets the safety-warning icon, text
 * and down arrow, and then calls SetProperties with starting valve styles and empty texts. Each
 * later SetProperties call sets Cancel visibility and both text lines, and hands each valve's
 * picture box and port labels to MultiSamplerValveProperties.ApplyStyle. Callers can also change
 * the public controls directly.
 */
namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	//-------------------------------------------------------------------------------------//

	/// <summary>
	/// This class implements a form which provides valve positions during
	/// the seat backflush procedure.
	/// </summary>
	public class MultiSamplerSeatBackflushInstructions : Form
	{
		#region public enum ModeType
		/// <summary>
		/// Enumerator for mode types which determine valve image of valves
		/// </summary>
		public enum ModeType
		{
			/// <summary>mode: port1 = pump, port4 = blocked</summary>
			PumpAtPort4,

			/// <summary>mode: port1 = pump, port4 = backflush</summary>
			PumpAtPort4WasteAtPort6,

			/// <summary>mode: port1 = blocked, port4 = wash</summary>
			PumpAtPort1WasteAtPort4,

			/// <summary>mode: port1 = blocked, port4 = wash, port6 = final position</summary>
			PumpAtPort1WasteAtPort4ColumnAtPort6,

			/// <summary>mode: port1 = blocked, port4 = wash, port6 = q-backflush position</summary>
			PumpAtPort1WasteAtPort4GrayColumnAtPort6,

			/// <summary>mode: port1 = blocked, port4 = wash, port6 = final position (without backflush)</summary>
			PumpAtPort1WasteAtPort4ColumnAtPort6Final
		}
		#endregion
		
		private Panel panel2;
		private Button cancelButton;
		private Button okButton;
		private Panel panel1;
		private Panel panel3;

		/// <summary>
		/// These controls are public so code outside the form can swap images and texts, for
		/// example the status icon or the arrow, between steps of the procedure.
		/// </summary>
		public PictureBox arrowPictureBox;
		public Label instructionsLabel;
		public Label headerLabel;
		public Label lowerPort4Label;
		public Label lowerPort6Label;
		public Label lowerPort1Label;
		public Label upperPort4Label;
		public Label upperPort6Label;
		public Label upperPort1Label;
		public PictureBox upperPictureBox;
		public PictureBox lowerPictureBox;
		public PictureBox statusPictureBox;
		public Label statusLabel;

		private ModeType upperMode = ModeType.PumpAtPort1WasteAtPort4ColumnAtPort6Final;
		private ModeType lowerMode = ModeType.PumpAtPort4WasteAtPort6;
		/// <summary>
		/// Dispose releases this container, but InitializeComponent never assigns it, so it stays
		/// null here.
		/// </summary>
		private IContainer components = null;

		#region public MultiSamplerSeatBackflushInstructions()
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="MultiSamplerSeatBackflushInstructions"/> class.
		/// </summary>
		public MultiSamplerSeatBackflushInstructions()
		{
			//
			// initialize GUI controls
			//
			this.InitializeComponent();
			
			//
			// initially set icons
			//
			this.statusPictureBox.Image       = Images.warning32;
			// These lines run after InitializeComponent, so they replace the designer's infoBubble
			// image and any resource values. Zoom scales the icon to fit the box and keeps its
			// proportions.
			this.statusPictureBox.SizeMode    = PictureBoxSizeMode.Zoom;
			this.statusPictureBox.Visible     = true;
			this.statusLabel.Text             = Strings.SBSafetyWarning;
			this.arrowPictureBox.Image        = Images.SBArrowDown;

			//
			// initially set to safty warning
			//
			SetProperties(
				MultiSamplerValveProperties.Style.Port1PumpPort4WastePort6Column,
				MultiSamplerValveProperties.Style.Port1PumpPort4WastePort6Waste,
				true,
				string.Empty,
				string.Empty
				);
		} // ctor
		#endregion

		#region instances
		#region public bool IsCancelButtonVisible
		/// <summary>
		/// gets/sets the cancel button visibility
		/// </summary>
		public bool IsCancelButtonVisible
		{
			get
			{
				return this.cancelButton.Visible;
			}
			set
			{
				this.cancelButton.Visible = value;
				// When Cancel is shown, OK moves to x = 395. When Cancel is hidden, OK takes
				// Cancel's Left and fills its slot. Nothing here moves Cancel itself, so switching
				// visibility back and forth always gives the same two positions.
				this.okButton.Left        = value ? 395 : this.cancelButton.Left;
			}
		} // IsCancelButtonVisible
		#endregion
		#endregion

		#region public void SetProperties(...)
		/// <summary>
		/// This method is used to initial set the styles for upper and lower port,
		/// to hide/show the cancel button and to set the header and instruction text.
		/// </summary>
		/// <param name="upperStyle">valve style of the upper port</param>
		/// <param name="lowerStyle">valve style of the lower port</param>
		/// <param name="isCancelButtonVisible">true - display cancel button, false - otherwise</param>
		/// <param name="header">Line one of the text below the valves</param>
		/// <param name="instructions">Line two of the text below the valves</param>
		public void SetProperties(
			MultiSamplerValveProperties.Style upperStyle,
			MultiSamplerValveProperties.Style lowerStyle,
			bool isCancelButtonVisible,
			string header,
			string instructions
			)
		{
			//
			// set visibility of cancel button
			//
			this.IsCancelButtonVisible = isCancelButtonVisible;

			//
			// set instructions
			//
			this.headerLabel.Text       = header;
			this.instructionsLabel.Text = instructions;

			//
			// set styles
			//
			MultiSamplerValveProperties.ApplyStyle(upperStyle, this.upperPictureBox, this.upperPort1Label, this.upperPort4Label, this.upperPort6Label);
			// ApplyStyle is called once per valve, so the upper and lower diagrams can show
			// different styles.
			MultiSamplerValveProperties.ApplyStyle(lowerStyle, this.lowerPictureBox, this.lowerPort1Label, this.lowerPort4Label, this.lowerPort6Label);
		} // SetProperties
		#endregion

		#region protected override void Dispose(bool disposing)
		/// <summary>
		/// The components container is disposed only when disposing is true. The base call then
		/// releases the form and its child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region private void InitializeComponent()
		/// <summary>
		/// Layout is suspended while the controls are created and added, and the resource values
		/// supply localized sizes, positions and texts. Panel1 holds the valve diagrams and texts,
		/// and panel3 holds the status area and buttons. Both buttons have a DialogResult, so
		/// clicking either one closes a ShowDialog call with that result.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MultiSamplerSeatBackflushInstructions));
			this.instructionsLabel = new System.Windows.Forms.Label();
			this.headerLabel = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.upperPictureBox = new System.Windows.Forms.PictureBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.statusPictureBox = new System.Windows.Forms.PictureBox();
			this.statusLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lowerPort6Label = new System.Windows.Forms.Label();
			this.lowerPort1Label = new System.Windows.Forms.Label();
			this.arrowPictureBox = new System.Windows.Forms.PictureBox();
			this.lowerPort4Label = new System.Windows.Forms.Label();
			this.lowerPictureBox = new System.Windows.Forms.PictureBox();
			this.upperPort4Label = new System.Windows.Forms.Label();
			this.upperPort6Label = new System.Windows.Forms.Label();
			this.upperPort1Label = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.upperPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.arrowPictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.lowerPictureBox)).BeginInit();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// instructionsLabel
			// 
			resources.ApplyResources(this.instructionsLabel, "instructionsLabel");
			this.instructionsLabel.Name = "instructionsLabel";
			// 
			// headerLabel
			// 
			resources.ApplyResources(this.headerLabel, "headerLabel");
			this.headerLabel.Name = "headerLabel";
			// 
			// panel2
			// 
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.BackColor = System.Drawing.Color.DimGray;
			this.panel2.Name = "panel2";
			// 
			// upperPictureBox
			// 
			resources.ApplyResources(this.upperPictureBox, "upperPictureBox");
			this.upperPictureBox.Name = "upperPictureBox";
			this.upperPictureBox.TabStop = false;
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// statusPictureBox
			// 
			this.statusPictureBox.Image = global::Agilent.LabDeviceToolkit.LC.Samplers.Images.infoBubble;
			resources.ApplyResources(this.statusPictureBox, "statusPictureBox");
			this.statusPictureBox.Name = "statusPictureBox";
			this.statusPictureBox.TabStop = false;
			// 
			// statusLabel
			// 
			resources.ApplyResources(this.statusLabel, "statusLabel");
			this.statusLabel.Name = "statusLabel";
			// 
			// okButton
			// 
			resources.ApplyResources(this.okButton, "okButton");
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Name = "okButton";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.White;
			this.panel1.Controls.Add(this.lowerPort6Label);
			this.panel1.Controls.Add(this.lowerPort1Label);
			this.panel1.Controls.Add(this.arrowPictureBox);
			this.panel1.Controls.Add(this.lowerPort4Label);
			this.panel1.Controls.Add(this.lowerPictureBox);
			this.panel1.Controls.Add(this.upperPort4Label);
			this.panel1.Controls.Add(this.upperPort6Label);
			this.panel1.Controls.Add(this.upperPort1Label);
			this.panel1.Controls.Add(this.instructionsLabel);
			this.panel1.Controls.Add(this.headerLabel);
			this.panel1.Controls.Add(this.panel2);
			this.panel1.Controls.Add(this.upperPictureBox);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			// 
			// lowerPort6Label
			// 
			resources.ApplyResources(this.lowerPort6Label, "lowerPort6Label");
			this.lowerPort6Label.ForeColor = System.Drawing.Color.Gray;
			this.lowerPort6Label.Name = "lowerPort6Label";
			// 
			// lowerPort1Label
			// 
			resources.ApplyResources(this.lowerPort1Label, "lowerPort1Label");
			this.lowerPort1Label.Name = "lowerPort1Label";
			// 
			// arrowPictureBox
			// 
			resources.ApplyResources(this.arrowPictureBox, "arrowPictureBox");
			this.arrowPictureBox.Name = "arrowPictureBox";
			this.arrowPictureBox.TabStop = false;
			// 
			// lowerPort4Label
			// 
			resources.ApplyResources(this.lowerPort4Label, "lowerPort4Label");
			this.lowerPort4Label.Name = "lowerPort4Label";
			// 
			// lowerPictureBox
			// 
			resources.ApplyResources(this.lowerPictureBox, "lowerPictureBox");
			this.lowerPictureBox.Name = "lowerPictureBox";
			this.lowerPictureBox.TabStop = false;
			// 
			// upperPort4Label
			// 
			resources.ApplyResources(this.upperPort4Label, "upperPort4Label");
			this.upperPort4Label.Name = "upperPort4Label";
			// 
			// upperPort6Label
			// 
			resources.ApplyResources(this.upperPort6Label, "upperPort6Label");
			this.upperPort6Label.Name = "upperPort6Label";
			// 
			// upperPort1Label
			// 
			resources.ApplyResources(this.upperPort1Label, "upperPort1Label");
			this.upperPort1Label.Name = "upperPort1Label";
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.cancelButton);
			this.panel3.Controls.Add(this.statusPictureBox);
			this.panel3.Controls.Add(this.statusLabel);
			this.panel3.Controls.Add(this.okButton);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// MultiSamplerSeatBackflushInstructions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel3);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MultiSamplerSeatBackflushInstructions";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.upperPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPictureBox)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.arrowPictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.lowerPictureBox)).EndInit();
			this.panel3.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	} // MultiSamplerSeatBackflushInstructions
}
