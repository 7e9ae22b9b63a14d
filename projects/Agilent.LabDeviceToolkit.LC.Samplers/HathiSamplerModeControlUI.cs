/*
 * Provides a panel where the sampler mode of a HathiDevice is shown and changed, next to a
 * pump-and-valve control bound to the same device. Assigning Device connects the inner control to
 * the device's driver and module and reads the current mode into the radio buttons. When a radio
 * button becomes checked, the new mode is written only if it differs, and the mode is then read
 * back, so the buttons always show what the device reports.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.LC.Samplers.CustomControls;
using System.Threading.Tasks;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	public class HathiSamplerModeControlUI : System.Windows.Forms.UserControl
	{
		private HathiDevice hathiDevice;
		private System.Windows.Forms.GroupBox operationModeGroupBox;
		private ControlScreenHathiSamplerClusterPumpAndSystemValve linkPumpsControl;
		private System.Windows.Forms.RadioButton preparativeRadioButton;
		private System.Windows.Forms.RadioButton analyticalRadioButton;
		private System.Windows.Forms.ErrorProvider errorProvider;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public HathiSamplerModeControlUI()
		{
			this.InitializeComponent();

			this.analyticalRadioButton.CheckedChanged += (a, b) =>
			{
				// Setting an already-checked button to true raises no new CheckedChanged, so
				// reading the mode back in InitializeRadioButtons does not trigger this handler
				// again.
				if (this.analyticalRadioButton.Checked)
				{
					this.SetSamplerMode(HathiDevice.SamplerMode.Analytical);
					this.InitializeRadioButtons();
				}
			};

			this.preparativeRadioButton.CheckedChanged += (a, b) =>
			{
				if (this.preparativeRadioButton.Checked)
				{
					this.SetSamplerMode(HathiDevice.SamplerMode.Preparative);
					this.InitializeRadioButtons();
				}
			};
		}

		public HathiDevice Device
		{
			get
			{
				return this.hathiDevice;
			}
			set
			{
				this.SetDevice(value);
			}
		}

		private void SetDevice(HathiDevice device)
		{
			this.hathiDevice = device;

			// A null device leaves the inner control and the radio buttons unchanged.
			if (this.hathiDevice != null)
			{
				this.linkPumpsControl.Instrument = this.hathiDevice.DeviceDriver;
				this.linkPumpsControl.Item = this.hathiDevice.Module;
				this.InitializeRadioButtons();
			}
		}

		private void SetSamplerMode(HathiDevice.SamplerMode samplerMode)
		{
			if (this.hathiDevice != null)
			{
				var currentSamplerMode = this.hathiDevice.GetSamplerMode();
				// An unchanged mode sends no write command, which also covers the event raised
				// when the read-back checks a button.
				if (currentSamplerMode == samplerMode)
				{
					return;
				}

				// set sampler mode
				this.hathiDevice.SetSamplerMode(samplerMode);
			}
		}

		#region Default UserControl methods

		private async void InitializeRadioButtons()
		{
			// The mode is read on a worker thread. The code after the await resumes on the UI
			// thread that started it, so it can set the radio buttons directly.
			HathiDevice.SamplerMode samplerMode = await Task.Run(() => this.hathiDevice.GetSamplerMode());

			switch (samplerMode)
			{
				case HathiDevice.SamplerMode.Analytical:
					this.analyticalRadioButton.Checked = true;
					break;

				case HathiDevice.SamplerMode.Preparative:
					this.preparativeRadioButton.Checked = true;
					break;

				// Undefined clears both buttons instead of choosing a default.
				case HathiDevice.SamplerMode.Undefined:
					this.analyticalRadioButton.Checked = false;
					this.preparativeRadioButton.Checked = false;
					break;
			}

			this.operationModeGroupBox.Enabled = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HathiSamplerModeControlUI));
			this.operationModeGroupBox = new System.Windows.Forms.GroupBox();
			this.preparativeRadioButton = new System.Windows.Forms.RadioButton();
			this.analyticalRadioButton = new System.Windows.Forms.RadioButton();
			this.linkPumpsControl = new Agilent.LabDeviceToolkit.LC.Samplers.CustomControls.ControlScreenHathiSamplerClusterPumpAndSystemValve();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.operationModeGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// operationModeGroupBox
			// 
			this.operationModeGroupBox.Controls.Add(this.preparativeRadioButton);
			this.operationModeGroupBox.Controls.Add(this.analyticalRadioButton);
			resources.ApplyResources(this.operationModeGroupBox, "operationModeGroupBox");
			this.operationModeGroupBox.Name = "operationModeGroupBox";
			this.operationModeGroupBox.TabStop = false;
			// 
			// preparativeRadioButton
			// 
			resources.ApplyResources(this.preparativeRadioButton, "preparativeRadioButton");
			this.preparativeRadioButton.Name = "preparativeRadioButton";
			this.preparativeRadioButton.TabStop = true;
			this.preparativeRadioButton.UseVisualStyleBackColor = true;
			// 
			// analyticalRadioButton
			// 
			resources.ApplyResources(this.analyticalRadioButton, "analyticalRadioButton");
			this.analyticalRadioButton.Name = "analyticalRadioButton";
			this.analyticalRadioButton.TabStop = true;
			this.analyticalRadioButton.UseVisualStyleBackColor = true;
			// 
			// linkPumpsControl
			// 
			this.linkPumpsControl.CurrentProductLevel = "";
			resources.ApplyResources(this.linkPumpsControl, "linkPumpsControl");
			this.linkPumpsControl.Format = "0";
			this.linkPumpsControl.HasBeenUpdated = false;
			this.linkPumpsControl.Instruction = "";
			this.linkPumpsControl.InstructionUserFriendlyName = "";
			this.linkPumpsControl.Instrument = null;
			this.linkPumpsControl.Item = null;
			this.linkPumpsControl.Name = "linkPumpsControl";
			this.linkPumpsControl.PollingEnabled = false;
			this.linkPumpsControl.PollingInterval = 0;
			this.linkPumpsControl.PostPopup = "";
			this.linkPumpsControl.PostPopupIfError = "";
			this.linkPumpsControl.PostPopupIfNoError = "";
			this.linkPumpsControl.PrePopup = "";
			this.linkPumpsControl.Query = "";
			this.linkPumpsControl.Setpoints = "";
			this.linkPumpsControl.Title = "";
			this.linkPumpsControl.Tooltip = "";
			this.linkPumpsControl.UpdateEventCodes = "";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// HathiSamplerModeControlUI
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.linkPumpsControl);
			this.Controls.Add(this.operationModeGroupBox);
			this.Name = "HathiSamplerModeControlUI";
			this.operationModeGroupBox.ResumeLayout(false);
			this.operationModeGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
