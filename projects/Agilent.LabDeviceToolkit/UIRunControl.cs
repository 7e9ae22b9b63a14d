/*
 * Provides a single start/stop button, a progress bar and a results panel for a test run. The
 * button's caption holds the run state. A click disables the button and raises StartClick or
 * StopClick depending on that caption. The button stays disabled until an internal Configure
 * method sets the caption and enables it again. SetProgress moves the bar only within the range
 * that ConfigureForRunning set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;

namespace Agilent.LabDeviceToolkit
{
	public class UIRunControl : System.Windows.Forms.UserControl, ILdtVisualStyleSupport
	{
		#region Constructors
		public UIRunControl()
		{
			_visualStyle = null;
			InitializeComponent();

            this.ConfigureForStartEnabled();
		}



		public void ApplyVisualStyle(LdtVisualStyle visualStyle)
		{
			_visualStyle = visualStyle;
			if (_visualStyle != null)
			{
				this.BackColor = _visualStyle.AutomationTree.BackColor;
			}
		} 
		#endregion


		#region User Interface events - incl handling
		public event EventHandler StartClick;
		public event EventHandler StopClick;

		private void btnControl_ClickEventHandler(object sender, System.EventArgs e)
		{
			// Disabling at once stops a second click from raising the event again before the owner
			// reconfigures the button. If the caption matches neither string, the button stays
			// disabled and no event is raised.
			btnControl.Enabled = false;
		    
			if (btnControl.Text == Strings.StartRun)
			{
				if (StartClick != null)
					StartClick(sender, e);
			}
			else if (btnControl.Text == Strings.StopRun)
			{
				if( StopClick != null)
				   StopClick(sender, e);
			}
		}
		#endregion


		#region Internal methods - to be called by LdtBase
		internal void ConfigureForInitialize()
		{
			this.btnControl.Enabled = false;
		}

		internal void ConfigureForStartEnabled()
		{
			// Setting the minimum, maximum and value all to 0 empties the bar.
			this.controlProgress.Minimum = 0;
			this.controlProgress.Maximum = 0;
			this.controlProgress.Value = 0;
			this.btnControl.Text = Strings.StartRun;
			this.btnControl.Enabled = true;
		}

		internal void ConfigureForRunning(bool showProgress, int progMin, int progMax)
		{
			// When showProgress is false, the bar's range, value and visibility stay as they were,
			// and only the button changes.
			if (showProgress)
			{
				controlProgress.Visible = true;
				controlProgress.Minimum = progMin;
				controlProgress.Maximum = progMax;
				controlProgress.Value = progMin;
			}

			btnControl.Text = Strings.StopRun;
			this.btnControl.Enabled = true;
		}

		internal void ConfigureForRunning(bool showProgress, int progMin)
		{
			// Keeps the maximum at 1 or more. With progMin 0 the range is 0..1, and with progMin 5
			// it is 5..5.
			this.ConfigureForRunning(showProgress, progMin, Math.Max(progMin, 1));
		}

		internal void ConfigureForRunning(bool showProgress)
		{
			this.ConfigureForRunning(showProgress, 0);
		}

		internal void ConfigureForRunning()
		{
			this.ConfigureForRunning(true);
		}

		internal void SetProgress(int value)
		{
			// Values outside the current range are ignored rather than clamped. ProgressBar.Value
			// would throw an ArgumentOutOfRangeException for them.
			if ((value >= controlProgress.Minimum) && (value <= controlProgress.Maximum))
			{
				controlProgress.Value = value;
			}
		} 
		#endregion


		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UIRunControl));
			this.controlProgress = new System.Windows.Forms.ProgressBar();
			this.btnControl = new System.Windows.Forms.Button();
			this.panelButton = new System.Windows.Forms.Panel();
			this.panelInfo = new System.Windows.Forms.Panel();
			this.GroupBox1 = new System.Windows.Forms.GroupBox();
			this.Panel2 = new System.Windows.Forms.Panel();
			this.labelTestsFailed = new System.Windows.Forms.Label();
			this.labelTestsPassed = new System.Windows.Forms.Label();
			this.labelTestsRunning = new System.Windows.Forms.Label();
			this.Panel1 = new System.Windows.Forms.Panel();
			this.Label3 = new System.Windows.Forms.Label();
			this.Label2 = new System.Windows.Forms.Label();
			this.Label1 = new System.Windows.Forms.Label();
			this.panelButton.SuspendLayout();
			this.panelInfo.SuspendLayout();
			this.GroupBox1.SuspendLayout();
			this.Panel2.SuspendLayout();
			this.Panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// controlProgress
			// 
			resources.ApplyResources(this.controlProgress, "controlProgress");
			this.controlProgress.Name = "controlProgress";
			// 
			// btnControl
			// 
			resources.ApplyResources(this.btnControl, "btnControl");
			this.btnControl.Name = "btnControl";
			this.btnControl.Click += new System.EventHandler(this.btnControl_ClickEventHandler);
			// 
			// panelButton
			// 
			this.panelButton.Controls.Add(this.btnControl);
			resources.ApplyResources(this.panelButton, "panelButton");
			this.panelButton.Name = "panelButton";
			// 
			// panelInfo
			// 
			this.panelInfo.Controls.Add(this.GroupBox1);
			resources.ApplyResources(this.panelInfo, "panelInfo");
			this.panelInfo.Name = "panelInfo";
			// 
			// GroupBox1
			// 
			this.GroupBox1.Controls.Add(this.Panel2);
			this.GroupBox1.Controls.Add(this.Panel1);
			resources.ApplyResources(this.GroupBox1, "GroupBox1");
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.TabStop = false;
			// 
			// Panel2
			// 
			this.Panel2.Controls.Add(this.labelTestsFailed);
			this.Panel2.Controls.Add(this.labelTestsPassed);
			this.Panel2.Controls.Add(this.labelTestsRunning);
			resources.ApplyResources(this.Panel2, "Panel2");
			this.Panel2.Name = "Panel2";
			// 
			// labelTestsFailed
			// 
			resources.ApplyResources(this.labelTestsFailed, "labelTestsFailed");
			this.labelTestsFailed.Name = "labelTestsFailed";
			// 
			// labelTestsPassed
			// 
			resources.ApplyResources(this.labelTestsPassed, "labelTestsPassed");
			this.labelTestsPassed.Name = "labelTestsPassed";
			// 
			// labelTestsRunning
			// 
			resources.ApplyResources(this.labelTestsRunning, "labelTestsRunning");
			this.labelTestsRunning.Name = "labelTestsRunning";
			// 
			// Panel1
			// 
			this.Panel1.Controls.Add(this.Label3);
			this.Panel1.Controls.Add(this.Label2);
			this.Panel1.Controls.Add(this.Label1);
			resources.ApplyResources(this.Panel1, "Panel1");
			this.Panel1.Name = "Panel1";
			// 
			// Label3
			// 
			resources.ApplyResources(this.Label3, "Label3");
			this.Label3.Name = "Label3";
			// 
			// Label2
			// 
			resources.ApplyResources(this.Label2, "Label2");
			this.Label2.Name = "Label2";
			// 
			// Label1
			// 
			resources.ApplyResources(this.Label1, "Label1");
			this.Label1.Name = "Label1";
			// 
			// UIRunControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelInfo);
			this.Controls.Add(this.panelButton);
			this.Controls.Add(this.controlProgress);
			this.Name = "UIRunControl";
			this.panelButton.ResumeLayout(false);
			this.panelInfo.ResumeLayout(false);
			this.GroupBox1.ResumeLayout(false);
			this.Panel2.ResumeLayout(false);
			this.Panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		internal System.Windows.Forms.ProgressBar controlProgress;
		internal System.Windows.Forms.Button btnControl;
		internal System.Windows.Forms.Panel panelButton;
		internal System.Windows.Forms.Panel panelInfo;
		internal System.Windows.Forms.GroupBox GroupBox1;
		internal System.Windows.Forms.Panel Panel1;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.Label Label1;
		internal System.Windows.Forms.Panel Panel2;
		internal System.Windows.Forms.Label labelTestsFailed;
		internal System.Windows.Forms.Label labelTestsPassed;
		internal System.Windows.Forms.Label labelTestsRunning;
		private LdtVisualStyle _visualStyle;
		private System.ComponentModel.IContainer components;
		#endregion

	}
}
