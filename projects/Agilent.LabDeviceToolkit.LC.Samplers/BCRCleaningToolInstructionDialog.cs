/*
 * Builds an instruction dialog whose body is assembled at run time. Callers set an optional
 * warning and the cancel button's visibility, then call AddBullet and AddHorizontalRuler in
 * display order, each stacking Top-docked rows into panel3. Continue and cancel close the form
 * with OK or Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC.Samplers {
    public partial class BCRCleaningToolInstructionDialog : Form {
        /// <summary>
        /// Designer position of the continue button, captured once so it can be restored when
        /// cancel is shown again.
        /// </summary>
        private int continueButtonLeft;
        public BCRCleaningToolInstructionDialog() {
            InitializeComponent();

            this.continueButtonLeft = this.continueButton.Left;
            this.CreateControl();

            // Limits the dialog to the height of the screen holding it.
            var screenRectangle = Screen.GetBounds(this);
            if (Height > screenRectangle.Height) { Height = screenRectangle.Height; }

            // Each button sets its dialog result before closing, so ShowDialog returns OK or
            // Cancel.
            this.continueButton.Click += (s, e) => { this.DialogResult = DialogResult.OK; this.Close(); };
            this.cancelButton.Click += (s, e) => { this.DialogResult = DialogResult.Cancel; this.Close(); };
        }

        public string WarningMessage {
            get { return this.warningTextBox.Text; }
            set {
                this.warningTextBox.Text = value;
                // Null or empty text hides both the warning icon and its label.
                this.warningPictureBox.Visible = !string.IsNullOrEmpty(value);
                this.warningTextBox.Visible = !string.IsNullOrEmpty(value);
            }
        }

        public bool IsCancelButtonVisible {
            get { return this.cancelButton.Visible; }
            set {
                this.cancelButton.Visible = value;
                // With cancel hidden, continue moves into cancel's slot.
                this.continueButton.Left = value ? this.continueButtonLeft : this.cancelButton.Left;
            }
        }

        /// <summary>
        /// Adds one row with a header, wrapped text and an optional picture; a null picture gives a
        /// text-only row that fills the width.
        /// </summary>
        public PictureBoxWithHeader AddBullet(int index, int headerWidth, Bitmap headerImage, int headerImageWidth, string text, int textWidth, Bitmap picture, int pictureHeight) {
            var bullet = new PictureBoxWithHeader();

            if (picture != null) {
                bullet.Picture.Image = picture;
                bullet.Picture.Height = pictureHeight;
                bullet.Footer.MinimumSize = new Size(0, pictureHeight); // To keep footer aligned with picture
            }            

            if (headerImage != null) {                
                float scaleFactor = (float)headerImageWidth / (float)headerImage.Width;
                // Keeps the aspect ratio and rounds up; e.g. a 48x35 image at width 32 gets scale
                // 0.667 and height ceil(23.3) = 24.
                int scaledHeight = (int)System.Math.Ceiling(headerImage.Height * scaleFactor);
                Bitmap scaledBitmap = new Bitmap(headerImage, headerImageWidth, scaledHeight);
                bullet.Header.Image = scaledBitmap;
                bullet.Header.ImageAlign = ContentAlignment.MiddleLeft; // Adjusting center of image so that it appears aligned with footer                
            }
            // Index 3 shows "3."; zero or negative shows two spaces, leaving the bullet
            // unnumbered.
            bullet.Header.Text = index > 0 ? $"{index}." : "  ";
            
            bullet.Header.Font = new Font(bullet.Footer.Font, FontStyle.Bold);
            bullet.Header.AutoSize = false;
            bullet.Header.Width = headerWidth;
            bullet.Header.Dock = DockStyle.Left;

            bullet.Footer.Text = text;
            bullet.Footer.Dock = DockStyle.Left;

            bullet.Margin = new Padding(0, 0, 0, 0);
            panel3.Controls.Add(bullet);
            bullet.Dock = DockStyle.Top;
            // Top docking lays out from the back of the z-order, so bringing each new row to front
            // places it below the rows added before.
            bullet.BringToFront();

            // To adjust text labels' widths and make the label wrap using correct width. Set height by measuring actual height and adjusting 
            bullet.Layout += (s, e) => {
                if (picture == null) {
                    bullet.Picture.Visible = false;
                    // Text-only rows take all width left after header and padding, and the row
                    // height follows the text wrapped at that width.
                    bullet.Footer.Width = bullet.Width - headerWidth - bullet.Padding.Horizontal;
                    bullet.Height = bullet.Footer.GetPreferredSize(new Size(bullet.Footer.Width, 25)).Height;
                }
                else {
                    bullet.Footer.Width = textWidth;
                    // Row is as tall as the wrapped text or the picture, whichever is larger.
                    bullet.Height = System.Math.Max(bullet.Footer.GetPreferredSize(new Size(textWidth, 25)).Height, pictureHeight);
                }
            };
            // Runs the handler once now so the row is sized before the dialog is shown.
            bullet.PerformLayout();

            return bullet;
        }

        /// <summary>
        /// Stacks three Top-docked panels: a margin.Top spacer, a one-pixel Gainsboro line inset by
        /// margin.Left and margin.Right, and a margin.Bottom spacer.
        /// </summary>
        public void AddHorizontalRuler(Padding margin) {
            var padding = new Panel();
            padding.Height = margin.Top;
            padding.Dock = DockStyle.Top;            
            panel3.Controls.Add(padding);
            padding.BringToFront();

            var ruler = new Panel();
            ruler.Height = 1;
            ruler.Dock = DockStyle.Top;
            ruler.Padding = new Padding(margin.Left, 0, margin.Right, 0);
            ruler.Controls.Add(
                new Panel() {
                    Height = 1,
                    BackColor = Color.FromKnownColor(KnownColor.Gainsboro),
                    Dock = DockStyle.Fill
                });
            panel3.Controls.Add(ruler);
            ruler.Dock = DockStyle.Top;
            ruler.BringToFront();

            padding = new Panel();
            padding.Height = margin.Bottom;
            padding.Dock = DockStyle.Top;          
            panel3.Controls.Add(padding);
            padding.BringToFront();
        }
    }
}
