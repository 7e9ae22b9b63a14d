/*
 * A fixed dialog with a progress bar, a cancel button that closes it with DialogResult.Cancel, and
 * a scrolling log text box.
 */
using System;
using System.Windows.Forms;

namespace Agilent.InstrDiag {
	public class ProgressForm : System.Windows.Forms.Form {
		private ProgressBar progressBar1;
		private Button btnCancel;
		private System.ComponentModel.IContainer components = null;
		private TextBox textBox1;

		public ProgressForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public int Progress {
			get {
				return progressBar1.Value;
			}
			set {
				// Only the upper end is clamped: 150 becomes 100. Refresh repaints at once, even
				// while a long task is running.
				progressBar1.Value = Math.Min(value, 100);
				this.progressBar1.Refresh();
			}
		}

		public bool EnableButtons {
			get {
				return btnCancel.Enabled;
			}
			set {
				btnCancel.Enabled = value;
				// Disables the window's close box together with Cancel, so the dialog cannot be
				// closed while both are off.
				ControlBox = value;
			}
		}

		public void AddLogLine(string line) {
			textBox1.SuspendLayout();
			textBox1.Text += line + "\r\n";
			// Moving the caret to the end before ScrollToCaret keeps the newest line in view.
			textBox1.SelectionStart = textBox1.Text.Length;
			textBox1.ScrollToCaret();
			textBox1.ResumeLayout();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if ( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Generated Code

		private void InitializeComponent() {
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.btnCancel = new System.Windows.Forms.Button();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			resources.ApplyResources(this.progressBar1, "progressBar1");
			this.progressBar1.Name = "progressBar1";
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			// 
			// ProgressForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.CausesValidation = false;
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.progressBar1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
