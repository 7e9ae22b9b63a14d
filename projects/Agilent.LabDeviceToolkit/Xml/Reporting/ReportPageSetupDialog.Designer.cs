using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Xml.Properties;

namespace Agilent.LabDeviceToolkit.Xml.Reporting {
	public partial class ReportPageSetupDialog: Component {

		///<summary>
		///Required designer variable.
		///</summary>
		private System.ComponentModel.IContainer components;

		///<summary>
		///Clean up any resources being used.
		///</summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	
		#region Designer_generated

		///<summary>
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor
		///</summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		
		#endregion
	}
}
