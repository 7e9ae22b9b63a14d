/*
 * Shows help content in a small tool window, one kind at a time: an image in a docked PictureBox,
 * a caller-supplied HelpItemsFlowPanel, or a fallback text label. Every switch calls
 * ClearAndDisposeControls, which empties the form and disposes what it removed, so replaced
 * controls are released. The constructor starts the window hidden and showing the fallback label.
 * Callers then swap in content through the Show methods.
 */
using System.Drawing;


using System.Windows.Forms;

using Agilent.LabDeviceToolkit.LC.LocalizedStrings;

namespace Agilent.LabDeviceToolkit.LC.TaskList
{
    public partial class TaskListUIHelpForm : Form
    {
        public TaskListUIHelpForm()
        {
            this.InitializeComponent();
            this.Visible = false;

            this.ShowNoHelpAvailable();
        }

        /// <summary>
        /// An existing PictureBox is reused, so repeated image calls only swap the Image. Otherwise
        /// the form is cleared and a new box is built. A null image falls back to the no-help
        /// label.
        /// </summary>
        public void ShowImage(System.Drawing.Image content, bool doResize)
        {
            if (content == null)
                this.ShowNoHelpAvailable();
            else
            {
                PictureBox pictureBox = null;
                foreach (Control c in this.Controls)
                {
                    if (c is PictureBox)
                    {
                        pictureBox = c as PictureBox;
                        break;
                    }
                }
                if (pictureBox == null)
                {
                    this.ClearAndDisposeControls(null);
                    pictureBox = new PictureBox();
                    ((System.ComponentModel.ISupportInitialize)(pictureBox)).BeginInit();
                    this.SuspendLayout();
                    pictureBox.Dock = DockStyle.Fill;
                    pictureBox.Location = new Point(0, 0);
                    pictureBox.Name = "pictureBox";
                    pictureBox.Size = new Size(284, 262);
                    pictureBox.TabIndex = 0;
                    pictureBox.TabStop = false;
                    // The size mode is chosen on every layout pass. An image wider than the box is
                    // zoomed: a 400-pixel image in a 284-pixel box zooms. Anything narrower is
                    // centered unscaled. Only width is compared, so a narrow but tall image is
                    // centered, not zoomed.
                    pictureBox.Layout += delegate(object e, LayoutEventArgs s)
                    {
                        if (pictureBox.Image != null &&
                            pictureBox.Image.Width > pictureBox.ClientSize.Width)
                        {
                            pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                        }
                        else
                        {
                            pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
                        }
                    };
                    this.Controls.Add(pictureBox);
                    this.ResumeLayout();
                }
                // Sizing the client area to the image first makes the docked box exactly as wide
                // as the image, so the layout pass chooses CenterImage.
                if (doResize && content != null)
                    this.ClientSize = content.Size;
                pictureBox.Image = content;
                // Runs the Layout handler after the new image is set, so the size mode is chosen
                // for that image.
                pictureBox.PerformLayout();
            }
        }

        public void ShowHelpItemsFlowPanel(HelpItemsFlowPanel content, bool doResize)
        {
            if (content == null)
                ShowNoHelpAvailable();
            else
            {
                // Passing content as keep means that if the panel is already on the form, it is
                // removed without being disposed and then added back.
                this.ClearAndDisposeControls(content);
                this.SuspendLayout();
                this.Controls.Add(content);
                content.Dock = DockStyle.Fill;
                // Adds 6 pixels and one scroll bar's thickness to each preferred dimension. A
                // 300x200 panel with 17-pixel scroll bars gives a 323x223 client area.
                this.ClientSize = new Size(
                    (content.PreferredInitialSize.Width + 6) + SystemInformation.VerticalScrollBarWidth,
                    (content.PreferredInitialSize.Height + 6) + SystemInformation.HorizontalScrollBarHeight);

                this.ResumeLayout();
            }
        }

        public void ShowNoHelpAvailable()
        {
            this.ClearAndDisposeControls(null);
            this.SuspendLayout();

            var label = new Label();
            label.AutoSize = false;
            label.Dock = DockStyle.Fill;
            label.Text = Strings.NoHelpAvailable;
            this.Controls.Add(label);

            this.ResumeLayout();
        }

        /// <summary>
        /// Copies the controls first so they can still be disposed after Clear empties the
        /// collection. Every removed control except keep is disposed, and passing null disposes
        /// them all.
        /// </summary>
        private void ClearAndDisposeControls(Control keep)
        {
            Control[] old = new Control[this.Controls.Count];
            this.Controls.CopyTo(old, 0);
            this.Controls.Clear();
            foreach (Control c in old)
            {
                if (c != keep)
                    c.Dispose();
            }
        }
    }
}
