using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    /// <summary>
    /// Message box with a bold note, an area that callers fill with their own controls
    /// (AddControl by row and column) and the buttons OK and Skip. OK closes with
    /// DialogResult.OK, Skip with DialogResult.Ignore.
    /// </summary>
    public class UICustomMessageBox : Form
    {
        private readonly Label mNoteLabel;
        private readonly TableLayoutPanel mCustomizableArea;
        private readonly Button mOkButton;
        private readonly Button mSkipButton;

        public UICustomMessageBox()
        {
            SuspendLayout();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            Padding = new Padding(10);
            ClientSize = new Size(420, 200);

            mOkButton = new Button { Text = Strings.btnText_OK, DialogResult = DialogResult.OK, Name = "OkButton" };
            mSkipButton = new Button { Text = Strings.btnText_Skip, DialogResult = DialogResult.Ignore, Name = "SkipButton", Visible = false };
            var buttons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                Padding = new Padding(0, 8, 0, 0)
            };
            buttons.Controls.Add(mOkButton);
            buttons.Controls.Add(mSkipButton);

            mCustomizableArea = new TableLayoutPanel
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                MinimumSize = new Size(400, 100),
                ColumnCount = 1,
                RowCount = 1
            };
            mNoteLabel = new Label
            {
                Dock = DockStyle.Top,
                AutoSize = true,
                MaximumSize = new Size(400, 0),
                Padding = new Padding(0, 0, 0, 8)
            };
            mNoteLabel.Font = new Font(mNoteLabel.Font, FontStyle.Bold);

            Controls.Add(mCustomizableArea);
            Controls.Add(mNoteLabel);
            Controls.Add(buttons);
            AcceptButton = mOkButton;
            ResumeLayout(false);
        }

        /// <summary>
        /// Grows the box to what its note, area and buttons ask for (a form that sizes itself lays
        /// out no docked control under Mono).
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            Size area = mCustomizableArea.GetPreferredSize(Size.Empty);
            int height = mNoteLabel.GetPreferredSize(Size.Empty).Height + area.Height + mOkButton.Parent.GetPreferredSize(Size.Empty).Height;
            ClientSize = new Size(System.Math.Max(ClientSize.Width, area.Width + Padding.Horizontal), System.Math.Max(ClientSize.Height, height + Padding.Vertical));
            base.OnLoad(e);
        }

        /// <summary>
        /// Bold text above the customizable area.
        /// </summary>
        public string Note
        {
            get { return mNoteLabel.Text; }
            set { mNoteLabel.Text = value; }
        }

        public Button OkButton
        {
            get { return mOkButton; }
        }

        public bool SkipButtonVisible
        {
            get { return mSkipButton.Visible; }
            set { mSkipButton.Visible = value; }
        }

        /// <summary>
        /// The size that the area for the caller's controls has now.
        /// </summary>
        public Size CustomizableAreaCurrentSize
        {
            get { return mCustomizableArea.Size; }
        }

        public bool AddControl(int row, Control control)
        {
            return AddControl(row, 0, control);
        }

        /// <summary>
        /// Puts the control into the cell at row and column of the customizable area, adding rows
        /// and columns as needed. Returns false for no control or a negative position.
        /// </summary>
        public bool AddControl(int row, int column, Control control)
        {
            if (control == null || row < 0 || column < 0)
            {
                return false;
            }
            mCustomizableArea.RowCount = System.Math.Max(mCustomizableArea.RowCount, row + 1);
            mCustomizableArea.ColumnCount = System.Math.Max(mCustomizableArea.ColumnCount, column + 1);
            mCustomizableArea.Controls.Add(control, column, row);
            return true;
        }
    }
}
