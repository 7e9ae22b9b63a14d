/*
 * Lets the user add or edit the session's report comment, titling itself by whether one exists and
 * enabling OK only after an edit; OK stores the text for the session and, if the checkbox is
 * ticked, as the saved default.
 */
using System;
using System.Windows.Forms;
using Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles;
using Agilent.LabDeviceToolkit.Xml.Properties;

namespace Agilent.LabDeviceToolkit.Xml.Reporting
{
	public partial class ReportEditCommentDialog : Form
	{
		public string ReportComment
		{
			get { return textBoxReportComment.Text; }
			// A changed value raises TextChanged, which enables OK.
			set { textBoxReportComment.Text = value; }
		}

		public ReportEditCommentDialog()
		{
			InitializeComponent();
			CurrentVisualStyle.VisualStyle.ApplyVisualStyle(this);
			if (string.IsNullOrEmpty(NonPersistantSettings.Default.ReportComment))
			{
				Text = Strings.ReportCommentDialogTitleAdd;
			}
			else
			{
				Text = Strings.ReportCommentDialogTitleEdit;
			}
			textBoxReportComment.Text = NonPersistantSettings.Default.ReportComment;
			// Must follow the text load, because that assignment can raise TextChanged and enable
			// OK.
			buttonOk.Enabled = false;
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			if (checkBoxDefault.Checked)
			{
				Settings.Default.ReportCommentDefault = textBoxReportComment.Text;
			}
			NonPersistantSettings.Default.ReportComment = textBoxReportComment.Text;
		}

		private void textBoxReportComment_TextChanged(object sender, EventArgs e)
		{
			buttonOk.Enabled = true;
		}
	}
}
