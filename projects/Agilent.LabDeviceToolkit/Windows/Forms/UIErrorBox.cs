using System;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
	public class UIErrorBox : Agilent.LabDeviceToolkit.Windows.Forms.UIMessageDialog
	{

    //--------------------------------------------------------------------------
    //                             Fields definitions                            
    //--------------------------------------------------------------------------

    public Exception mCurrentException;

    public Panel mExcepPanel = new Panel();
    
    //Returns the Exception to be displayed
		public Exception ExceptionToDisplay
		{
			get 
			{
				return mCurrentException;
			}
			set
			{
				mCurrentException = value;
				// The details button needs an exception to show, so it is disabled when there is
				// none.
				if (mCurrentException == null)
				{  
					// No exception to show
					btnRight.Enabled = false;
				}
				else
				{
					btnRight.Enabled =true;
				}
			}
		}

		static UIErrorBox transDefaultFormUIErrorBox;
		
		/// <summary>
		/// Returns an instance of UIErrorBox class
		/// </summary>
		public static UIErrorBox TransDefaultFormUIErrorBox
		{
			get
			{
				if(transDefaultFormUIErrorBox == null)
				{
					transDefaultFormUIErrorBox = new UIErrorBox();
				}
				return transDefaultFormUIErrorBox;
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Defautl constructor
		/// </summary>
		public UIErrorBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			btnLeft.Visible = false;
			btnCenter.Text = Strings.btnText_OK;
			btnRight.Text = Strings.btnText_MoreDetails;
			btnRight.Enabled = false;
			btnRight.Click += new EventHandler(btnRight_Click);
		
		}

		private void btnRight_Click(object sender, EventArgs e)
		{
			//Display the Panel
			if (btnRight.Text == Strings.btnText_MoreDetails)
			{
        PropertyGrid propertyGrid = new PropertyGrid(); 

        btnRight.Text = Strings.btnText_LessDetails;
        panelMessage.Dock = DockStyle.Top;
        // The grid shows the exception's public properties read-only in form; toolbar and help are
        // hidden.
        propertyGrid = new PropertyGrid();
        propertyGrid.ToolbarVisible = false;
        propertyGrid.HelpVisible = false;
        propertyGrid.SelectedObject = mCurrentException;
        mExcepPanel.Controls.Add(propertyGrid);
        propertyGrid.Dock = DockStyle.Fill;
        Controls.Add(mExcepPanel);
        // Child index 0 gives the fill-docked panel docking priority last, so it takes the space
        // left below the top-docked message panel.
        Controls.SetChildIndex(mExcepPanel,0);
        
        // Set the panel dock style after the control is added to the Controls
        // collection.
        mExcepPanel.Dock = DockStyle.Fill;
        // Add some padding to the panel for a nice border effect.
        mExcepPanel.Padding = new Padding(10);
        // Expanded dialog height is fixed at 400; collapse restores 197.
        this.Height = 400;  
			}		
			else
			{
				btnRight.Text = Strings.btnText_MoreDetails;
        Controls.Remove(mExcepPanel);
        // Clearing removes the grid so the next expansion adds one fresh grid instead of stacking
        // them.
        while (mExcepPanel.Controls.Count > 0)
        {
          mExcepPanel.Controls[0].Dispose();
        }
        mExcepPanel.Controls.Clear();
				panelMessage.Dock = DockStyle.Fill;
				this.Height = 197;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIErrorBox));
      ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).BeginInit();
      this.SuspendLayout();
      // 
      // pictureDialog
      // 
      this.pictureDialog.Location = new System.Drawing.Point(27, 41);
      // 
      // txtPrompt
      // 
      this.txtPrompt.Size = new System.Drawing.Size(365, 98);
      // 
      // UIErrorBox
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(460, 163);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "UIErrorBox";
      ((System.ComponentModel.ISupportInitialize)(this.pictureDialog)).EndInit();
      this.ResumeLayout(false);

		}
		#endregion

	}
}
