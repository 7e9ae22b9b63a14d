/*
 * Draws a cropped, fit-scaled, optionally greyscale picture centred in the control and places one
 * child control per screw location over it, at fixed source-picture points mapped through the crop
 * offsets, the centring offset and the fit scale. In view mode WashersUI labels show washer sets
 * or plain numbers, chosen by DisplayMode and fed by ApplyAdjustmentData. In edit mode TextBoxes
 * take integer counts that flow through SetNumberOfPlates into NumberOfPlatesChanged. OnPaint
 * shows either the text boxes or the labels according to IsEditMode whenever it draws the picture,
 * and Resize recentres the picture and moves all children. Style properties are stored and pushed
 * to children that already exist, so later-created children pick them up from the fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WinFormsColor = System.Drawing.Color;
using DrawingColor = System.Drawing.Color;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class HathiArmAdjustmentUI : Control
    {
        /// <summary>
        /// Raised by SetNumberOfPlates after a count really changes, and only once the control has
        /// a window handle and is not disposed.
        /// </summary>
        public event EventHandler<NumberOfPlatesEventArgs> NumberOfPlatesChanged;

        /// <summary>
        /// Event data carrying the screw location and its new count.
        /// </summary>
        public class NumberOfPlatesEventArgs : EventArgs
        {
            public HathiArmAdjustmentDataProvider.ScrewLocation Location { get; private set; }
            public int NumberOfPlates { get; private set; }

            public NumberOfPlatesEventArgs(HathiArmAdjustmentDataProvider.ScrewLocation location, int numberOfPlates)
            {
                Location = location;
                NumberOfPlates = numberOfPlates;
            }
        }

        /// <summary>
        /// Selects what ApplyAdjustmentData writes into the labels: washer sets from
        /// AdjustmentData.Washers, or numbers from AdjustmentData.Values.
        /// </summary>
        public enum DisplayModeType
        {
            Washers,
            Values
        }

        /// <summary>
        /// Current count per location, seeded with 0 for all four locations in the constructor; its
        /// indexer throws KeyNotFoundException for any location not seeded there.
        /// </summary>
        private Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, int> numberOfPlates;
        private Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, int> numberOfPlatesDuringMeasurement;
        private Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, int> numberOfPlatesCalculated;
        /// <summary>
        /// Screw points in pixels of the uncropped source picture; placement subtracts the left and
        /// top crop offsets and scales the result.
        /// </summary>
        private Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, Point> screwPositions;
        private Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, WashersUI> washersUIs;
        private Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, TextBox> textBoxes;
        /// <summary>
        /// Centring offset from CalculateImageLocation; OnPaint draws under a page scale and the
        /// placement methods multiply it by the fit scale, so it is used in unscaled units.
        /// </summary>
        private Point imageLocation;
        /// <summary>
        /// originalImage is the picture as the caller gave it; image is the cropped, possibly
        /// greyscale copy that this control creates, draws and disposes.
        /// </summary>
        private Image originalImage;
        private Image image;
        private bool isEditMode;
        private bool isReadOnly;
        private bool isImageGreyscale;
        private DrawingColor textColor;
        private DrawingColor editForeColor;
        private DrawingColor editBackColor;
        private int labelBorderWidth;
        private DrawingColor labelBorderColor;
        private DrawingColor labelForeColor;
        private DrawingColor labelBackColor;
        private string labelNoWashersText;
        private Font editFont;
        private Font labelFont;
        private int cropOffsetLeft;
        private int cropOffsetRight;
        private int cropOffsetTop;
        private int cropOffsetBottom;
        private DisplayModeType displayMode;
        private HathiArmAdjustmentDataProvider.AdjustmentData adjustmentData;
        public DrawingColor LineColor { get; set; }

        public DrawingColor TextColor
        {
            get
            {
                return textColor;
            }
            set
            {
                textColor = value;
            }
        }

        public DrawingColor TextBackColor { get; set; }

        public DrawingColor EditForeColor
        {
            get
            {
                return editForeColor;
            }
            set
            {
                editForeColor = value;
                // Text boxes are created with TextColor and TextBackColor, so this colour reaches
                // them only when the property is set after CreateTextBox has run.
                SetProperty(textBoxes, textBox => textBox.ForeColor = value);
            }
        }
        public DrawingColor EditBackColor
        {
            get
            {
                return editBackColor;
            }
            set
            {
                editBackColor = value;
                SetProperty(textBoxes, textBox => textBox.BackColor = value);
            }
        }

        public Font EditFont
        {
            get
            {
                return editFont;
            }
            set
            {
                editFont = value;
                SetProperty(textBoxes, textBox => textBox.Font = value);
            }
        }

        public int LabelBorderWidth
        {
            get
            {
                return labelBorderWidth;
            }
            set
            {
                labelBorderWidth = value;
                SetProperty(washersUIs, washersUI => washersUI.BorderWidth = value);
            }
        }
        public DrawingColor LabelBorderColor
        {
            get
            {
                return labelBorderColor;
            }
            set
            {
                labelBorderColor = value;
                SetProperty(washersUIs, washersUI => washersUI.BorderColor = value);
            }
        }
        public DrawingColor LabelForeColor
        {
            get
            {
                return labelForeColor;
            }
            set
            {
                labelForeColor = value;
                SetProperty(washersUIs, washersUI => washersUI.ForeColor = value);
            }
        }

        public DrawingColor LabelBackColor
        {
            get
            {
                return labelBackColor;
            }
            set
            {
                labelBackColor = value;
                SetProperty(washersUIs, washersUI => washersUI.BackColor = value);
            }
        }

        public Font LabelFont
        {
            get
            {
                return labelFont;
            }
            set
            {

                labelFont = value;
                SetProperty(washersUIs, washersUI => washersUI.Font = value);
            }
        }

        public string LabelNoWashersText
        {
            get
            {
                return labelNoWashersText;
            }
            set
            {
                labelNoWashersText = value;
                SetProperty(washersUIs, washersUI => washersUI.NoWashersText = value);
            }
        }

        public bool IsEditMode
        {
            get
            {
                return isEditMode;
            }
            set
            {
                // The actual switch between text boxes and labels happens in OnPaint, so
                // invalidating is enough here.
                isEditMode = value;
                Invalidate();
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
                SetProperty(textBoxes, textBox => textBox.ReadOnly = value);
                Invalidate();
            }
        }

        public bool IsImageGreyscale
        {
            get
            {
                return isImageGreyscale;
            }
            set
            {
                isImageGreyscale = value;
                // Reassigning Image rebuilds the displayed copy from the stored original with the
                // new greyscale setting.
                Image = originalImage;
            }
        }

        public int CropOffsetLeft
        {
            get
            {
                return cropOffsetLeft;
            }
            set
            {
                // The cropped copy is built only in the Image setter; a new offset changes child
                // placement and triggers a repaint, but the drawn copy keeps its old crop until
                // Image is assigned again.
                cropOffsetLeft = value;
                Invalidate();
            }
        }

        public int CropOffsetRight
        {
            get
            {
                return cropOffsetRight;
            }
            set
            {
                cropOffsetRight = value;
                Invalidate();
            }
        }

        public int CropOffsetTop
        {
            get
            {
                return cropOffsetTop;
            }
            set
            {
                cropOffsetTop = value;
                Invalidate();
            }
        }

        public int CropOffsetBottom
        {
            get
            {
                return cropOffsetBottom;
            }
            set
            {
                cropOffsetBottom = value;
                Invalidate();
            }
        }

        public Image Image
        {
            get
            {
                return originalImage;
            }
            set
            {
                originalImage = value;
                Image previousImage = image;
                // The cropped copy is built first, because greyscale conversion works on it rather
                // than on the original.
                image = CreateCroppedImage();
                if (IsImageGreyscale)
                {
                    Image croppedImage = image;
                    image = MakeGrayscale(image as Bitmap);
                    // MakeGrayscale returns a new bitmap, so the intermediate cropped one is no
                    // longer needed.
                    croppedImage.Dispose();
                }
                // Only the previously displayed copy is disposed; the caller's picture stays
                // untouched.
                if (previousImage != null)
                {
                    previousImage.Dispose();
                }
                // Assigning null leaves image null and skips recentring and repainting.
                if (image != null)
                {
                    imageLocation = CalculateImageLocation();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Exposes the live dictionary, so callers can restyle or read the children directly.
        /// </summary>
        public Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, TextBox> TextBoxes
        {
            get
            {
                return textBoxes;
            }
        }


        public Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, WashersUI> WasherUIs
        {
            get
            {
                return washersUIs;
            }
        }

        public DisplayModeType DisplayMode
        {
            get
            {
                return displayMode;
            }
            set
            {
                displayMode = value;
                // Re-applies the stored data so the labels switch at once; with no stored data the
                // labels are cleared.
                ApplyAdjustmentData(adjustmentData);
            }
        }

        private System.ComponentModel.IContainer components = null;

        public HathiArmAdjustmentUI()
        {
            InitializeComponent();
            cropOffsetLeft = 0;
            cropOffsetTop = 0;
            cropOffsetRight = 0;
            cropOffsetBottom = 0;
            imageLocation = new Point(0, 0);
            // The picture is set before any child dictionary exists; centring uses the current
            // client size, and the Resize handler redoes it later.
            Image = Images.HathiArmViewForAdjustment;
            isEditMode = false;
            editFont = new Font(Font.FontFamily, 11.25f);
            labelFont = WashersUI.DefaultFont;
            displayMode = DisplayModeType.Washers;
            adjustmentData = null;
            // imageLocation must be recomputed before the placement methods, because both add it
            // to each screw point.
            Resize += (a, b) =>
            {
                imageLocation = CalculateImageLocation();
                Invalidate();
                SetTextBoxAndLabelLocations();
                SetWashersLocations();
            };

            // These setters run while textBoxes and washersUIs are still null; SetProperty skips
            // null dictionaries, so the values are only stored and later copied by CreateWashersUI
            // and CreateTextBox.
            LineColor = WinFormsColor.AliceBlue;
            TextColor = WinFormsColor.YellowGreen;
            TextBackColor = WinFormsColor.Black;
            EditForeColor = WinFormsColor.Chartreuse;
            EditBackColor = WinFormsColor.Black;
            LabelForeColor = WinFormsColor.Chartreuse;
            LabelBackColor = WinFormsColor.Black;
            LabelBorderWidth = 1;
            LabelBorderColor = WinFormsColor.White;
            LabelNoWashersText = " --- ";

            // Must be filled before CreateTextBox, which reads it for each box's initial text.
            numberOfPlates = new Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, int>();
            numberOfPlates.Add(HathiArmAdjustmentDataProvider.ScrewLocation.NorthEast, 0);
            numberOfPlates.Add(HathiArmAdjustmentDataProvider.ScrewLocation.NorthWest, 0);
            numberOfPlates.Add(HathiArmAdjustmentDataProvider.ScrewLocation.SouthEast, 0);
            numberOfPlates.Add(HathiArmAdjustmentDataProvider.ScrewLocation.SouthWest, 0);
            numberOfPlatesCalculated = new Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, int>();
            numberOfPlatesCalculated.Add(HathiArmAdjustmentDataProvider.ScrewLocation.NorthEast, 0);
            numberOfPlatesCalculated.Add(HathiArmAdjustmentDataProvider.ScrewLocation.NorthWest, 0);
            numberOfPlatesCalculated.Add(HathiArmAdjustmentDataProvider.ScrewLocation.SouthEast, 0);
            numberOfPlatesCalculated.Add(HathiArmAdjustmentDataProvider.ScrewLocation.SouthWest, 0);
            numberOfPlatesDuringMeasurement = new Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, int>();
            numberOfPlatesDuringMeasurement.Add(HathiArmAdjustmentDataProvider.ScrewLocation.NorthEast, 0);
            numberOfPlatesDuringMeasurement.Add(HathiArmAdjustmentDataProvider.ScrewLocation.NorthWest, 0);
            numberOfPlatesDuringMeasurement.Add(HathiArmAdjustmentDataProvider.ScrewLocation.SouthEast, 0);
            numberOfPlatesDuringMeasurement.Add(HathiArmAdjustmentDataProvider.ScrewLocation.SouthWest, 0);

            // Must exist before the Create calls below, which read these points.
            screwPositions = new Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, Point>();
            screwPositions.Add(HathiArmAdjustmentDataProvider.ScrewLocation.NorthEast, new Point(608, 195));
            screwPositions.Add(HathiArmAdjustmentDataProvider.ScrewLocation.NorthWest, new Point(749, 198));
            screwPositions.Add(HathiArmAdjustmentDataProvider.ScrewLocation.SouthEast, new Point(603, 476));
            screwPositions.Add(HathiArmAdjustmentDataProvider.ScrewLocation.SouthWest, new Point(744, 479));

            washersUIs = new Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, WashersUI>();
            // Labels start hidden at a provisional position; SetWashers, SetValue or a resize
            // moves them to their final spot.
            CreateWashersUI(HathiArmAdjustmentDataProvider.ScrewLocation.NorthEast);
            CreateWashersUI(HathiArmAdjustmentDataProvider.ScrewLocation.NorthWest);
            CreateWashersUI(HathiArmAdjustmentDataProvider.ScrewLocation.SouthEast);
            CreateWashersUI(HathiArmAdjustmentDataProvider.ScrewLocation.SouthWest);
            textBoxes = new Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, TextBox>();
            CreateTextBox(HathiArmAdjustmentDataProvider.ScrewLocation.NorthEast);
            CreateTextBox(HathiArmAdjustmentDataProvider.ScrewLocation.NorthWest);
            CreateTextBox(HathiArmAdjustmentDataProvider.ScrewLocation.SouthEast);
            CreateTextBox(HathiArmAdjustmentDataProvider.ScrewLocation.SouthWest);
        }

        /// <summary>
        /// Keeps the data so that changing DisplayMode can re-apply it. Null or invalid data sends
        /// null washers to every label. Otherwise only locations present in the dictionary chosen
        /// by displayMode are updated, and labels for other locations keep what they showed.
        /// </summary>
        public void ApplyAdjustmentData(HathiArmAdjustmentDataProvider.AdjustmentData adjustmentData)
        {
            if(adjustmentData != this.adjustmentData)
            {
                this.adjustmentData = adjustmentData;
            }
            if(adjustmentData == null || !adjustmentData.IsValid)
            {
                foreach (HathiArmAdjustmentDataProvider.ScrewLocation location in washersUIs.Keys)
                {
                    SetWashers(location, null);
                }
            }
            else
            {
                if(displayMode == DisplayModeType.Washers)
                {
                    foreach (HathiArmAdjustmentDataProvider.ScrewLocation location in adjustmentData.Washers.Keys)
                    {
                        SetWashers(location, adjustmentData.Washers[location]);
                    }
                }
                else
                {
                    foreach(HathiArmAdjustmentDataProvider.ScrewLocation location in adjustmentData.Values.Keys)
                    {
                        SetValue(location, adjustmentData.Values[location]);
                    }
                }
            }
        }
        /// <summary>
        /// Equal values return at once, with no repaint and no event. The count is stored before
        /// the text is written, because writing the text fires TextChanged, and that handler then
        /// finds the value unchanged and returns instead of calling back in.
        /// </summary>
        public void SetNumberOfPlates(HathiArmAdjustmentDataProvider.ScrewLocation location, int numberOfPlates)
        {
            if (this.numberOfPlates[location] == numberOfPlates)
            {
                return;
            }
            this.numberOfPlates[location] = numberOfPlates;
            textBoxes[location].Text = numberOfPlates.ToString();
            Invalidate();
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null call.
            EventHandler<NumberOfPlatesEventArgs> handler = NumberOfPlatesChanged;
            if (handler != null && IsHandleCreated && !IsDisposed)
            {
                handler(this, new NumberOfPlatesEventArgs(location, numberOfPlates));
            }
        }

        /// <summary>
        /// Locations without a label are ignored. The label is positioned again here because its
        /// width may change with the new content, which affects east-side placement.
        /// </summary>
        public void SetWashers(HathiArmAdjustmentDataProvider.ScrewLocation location, Washers washers)
        {
            if (washersUIs.ContainsKey(location))
            {
                washersUIs[location].ShowWashers(washers);
                washersUIs[location].Location = GetWashersUIPosition(location);
                // OnPaint hides the label again on the next paint while IsEditMode is true.
                washersUIs[location].Visible = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Same flow as SetWashers, but the label shows a number instead of a washer set.
        /// </summary>
        public void SetValue(HathiArmAdjustmentDataProvider.ScrewLocation location, double value)
        {
            if (washersUIs.ContainsKey(location))
            {
                washersUIs[location].ShowValue(value);
                washersUIs[location].Location = GetWashersUIPosition(location);
                washersUIs[location].Visible = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Draws nothing for a missing or zero-area picture; that early return also skips the
        /// visibility switch below.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            if ((image == null) || (image.Size.Width * image.Size.Height == 0))
            {
                return;
            }

            Graphics graphics = pe.Graphics;
            float originalPageScale = graphics.PageScale;
            // Under this page scale both imageLocation and the picture size are multiplied by the
            // fit scale.
            graphics.PageScale = GetIdealScale();
            Rectangle rect = new Rectangle(imageLocation, image.Size);
            graphics.DrawImageUnscaledAndClipped(image, rect);
            // Restores the page scale so later drawing on the same Graphics is not scaled.
            graphics.PageScale = originalPageScale;
            // Runs on every drawn paint, so it overrides any Visible value set by SetWashers,
            // SetValue or a caller.
            SetProperty(textBoxes, textBox => textBox.Visible = IsEditMode);
            SetProperty(washersUIs, washersUI => washersUI.Visible = !IsEditMode);
        }

        /// <summary>
        /// Returns null when there is no original. The original must be a Bitmap, because the cast
        /// throws otherwise. Example: a 1000×700 original with left 100 and right 50 gives a width
        /// of 850, with source columns 100 to 949.
        /// </summary>
        private Image CreateCroppedImage()
        {
            if(originalImage == null)
            {
                return null;
            }
            // Max(1, ...) keeps the result at least 1×1 when the offsets add up to the full size
            // or more.
            int width = Math.Max(1, originalImage.Width - cropOffsetLeft - cropOffsetRight);
            int height = Math.Max(1, originalImage.Height - cropOffsetTop - cropOffsetBottom);
            int originX = 0;
            int originY = 0;
            Color transparent = Color.Transparent;
            Bitmap croppedImage = new Bitmap(width, height);
            for (int x = originX; x < width - originX; x++)
            {
                for(int y = originY; y < height - originY; y++)
                {
                    // Copies pixel by pixel, shifting each source read by the left and top
                    // offsets.
                    croppedImage.SetPixel(x, y, ((Bitmap)originalImage).GetPixel(x - originX + cropOffsetLeft, y - originY + cropOffsetTop));
                }
            }
            return croppedImage;
        }

        /// <summary>
        /// Returns a new bitmap that the caller owns; the input is not changed or disposed here.
        /// </summary>
        public Bitmap MakeGrayscale(Bitmap bitmap)
        {
            Bitmap newBitmap = new Bitmap(bitmap.Width, bitmap.Height);

            using (Graphics graphics = Graphics.FromImage(newBitmap))
            {
                // Every output channel becomes 0.30 R + 0.59 G + 0.11 B, and the fourth row keeps
                // alpha as is; pure green (0,255,0) becomes about 150 in all three channels.
                System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(
                new float[][]
                {
                    new float[]{.30f, .30f, .30f, 0, 0},
                    new float[]{.59f, .59f, .59f, 0, 0},
                    new float[]{.11f, .11f, .11f, 0, 0},
                    new float[]{   0,    0,    0, 1, 0},
                    new float[]{   0,    0,    0, 0, 1},
                });
                using (System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes())
                {
                    attributes.SetColorMatrix(colorMatrix);

                    graphics.DrawImage(
                        bitmap,
                        new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                        0, 0, bitmap.Width, bitmap.Height,
                        GraphicsUnit.Pixel,
                        attributes);
                }

                // The using block disposes the Graphics as the method returns, while the bitmap
                // itself stays alive.
                return newBitmap;
            }
        }

        /// <summary>
        /// A second call for the same location does nothing. The start point ignores imageLocation
        /// and the east-side width shift; with no crop and scale 1, NorthEast starts at (608,195).
        /// </summary>
        private void CreateWashersUI(HathiArmAdjustmentDataProvider.ScrewLocation location)
        {
            if (washersUIs.ContainsKey(location))
            {
                return;
            }
            Point point = new Point(screwPositions[location].X, screwPositions[location].Y);
            float scale = GetIdealScale();
            point.X = (int)((point.X - cropOffsetLeft) * scale);
            point.Y = (int)((point.Y- cropOffsetTop) * scale);
            WashersUI washersUI = new WashersUI();
            washersUI.Location = point;
            // Copies the stored label style, because property setters only reach labels that
            // already exist.
            washersUI.Font = labelFont;
            washersUI.NoWashersText = labelNoWashersText;
            washersUI.ForeColor = labelForeColor;
            washersUI.BackColor = labelBackColor;
            washersUI.BorderWidth = labelBorderWidth;
            washersUI.BorderColor = labelBorderColor;
            washersUI.Visible = false;
            Controls.Add(washersUI);
            washersUIs.Add(location, washersUI);
        }

        /// <summary>
        /// A second call for the same location does nothing. The box starts hidden, showing the
        /// current count, at the same provisional point as its label.
        /// </summary>
        private void CreateTextBox(HathiArmAdjustmentDataProvider.ScrewLocation location)
        {
            if(textBoxes.ContainsKey(location))
            {
                return;
            }
            Point point = new Point(screwPositions[location].X, screwPositions[location].Y);
            float scale = GetIdealScale();
            point.X = (int)((point.X - cropOffsetLeft) * scale);
            point.Y = (int)((point.Y - cropOffsetTop) * scale);
            TextBox textBox = new TextBox();
            textBox.Location = point;
            textBox.Width = 21;
            textBox.Font = editFont;
            textBox.ForeColor = TextColor;
            textBox.BackColor = TextBackColor;
            textBox.Text = numberOfPlates[location].ToString();
            textBox.TextAlign = HorizontalAlignment.Center;
            textBox.Visible = false;
            // Text that does not parse as an integer, such as an empty or partly typed entry, is
            // ignored and the stored count stays as it was.
            textBox.TextChanged += delegate (object a, EventArgs b)
            {
                int value;
                if (Int32.TryParse(textBox.Text, out value))
                {
                    // This check also ends the call chain when SetNumberOfPlates itself writes the
                    // text.
                    if(numberOfPlates[location] == value)
                    {
                        return;
                    }
                    // The reverse lookup finds the same key as the captured location, since each
                    // box is stored under exactly one key.
                    HathiArmAdjustmentDataProvider.ScrewLocation key = textBoxes.FirstOrDefault(x => x.Value == textBox).Key;
                    SetNumberOfPlates(key, value);
                }
            };
            Controls.Add(textBox);
            textBoxes.Add(location, textBox);
        }

        /// <summary>
        /// Applies the action to each child; a null dictionary is skipped, so property setters can
        /// run before the constructor builds the children.
        /// </summary>
        private void SetProperty<T>(Dictionary<HathiArmAdjustmentDataProvider.ScrewLocation, T> dictionary, Action<T> action)
        {
            if (dictionary == null)
            {
                return;
            }
            foreach(T instance in dictionary.Values)
            {
                action(instance);
            }
        }


        /// <summary>
        /// Computes ((imageLocation + screw - crop) × scale). Example: NorthWest (749,198), no
        /// crop, imageLocation (0,50), scale 0.5 gives (374,124). For NorthEast and SouthEast the
        /// label width is subtracted, so the label ends at the point; for the west locations it
        /// starts there.
        /// </summary>
        private Point GetWashersUIPosition(HathiArmAdjustmentDataProvider.ScrewLocation location)
        {
            Point point = new Point(imageLocation.X + screwPositions[location].X, imageLocation.Y + screwPositions[location].Y);
            float scale = GetIdealScale();
            if (location == HathiArmAdjustmentDataProvider.ScrewLocation.NorthEast || location == HathiArmAdjustmentDataProvider.ScrewLocation.SouthEast)
            {
                point.X = (int)((point.X - cropOffsetLeft) * scale) - washersUIs[location].Width;
            }
            else
            {
                point.X = (int)((point.X - cropOffsetLeft) * scale);
            }
            point.Y = (int)((point.Y - cropOffsetTop) * scale);
            return point;
        }

        /// <summary>
        /// Moves every label to GetWashersUIPosition; called from the Resize handler.
        /// </summary>
        private void SetWashersLocations()
        {
            float scale = GetIdealScale();
            if (washersUIs != null)
            {
                foreach (HathiArmAdjustmentDataProvider.ScrewLocation location in washersUIs.Keys)
                {
                    washersUIs[location].Location = GetWashersUIPosition(location);
                }
            }

        }

        /// <summary>
        /// Uses the same formula as the west-side labels, so every box starts at its point with no
        /// width shift.
        /// </summary>
        private void SetTextBoxAndLabelLocations()
        {
            float scale = GetIdealScale();
            if (textBoxes != null)
            {
                foreach (HathiArmAdjustmentDataProvider.ScrewLocation location in textBoxes.Keys)
                {
                    Point point = new Point(screwPositions[location].X, screwPositions[location].Y);
                    point.X = (int)((imageLocation.X + point.X  - cropOffsetLeft) * scale);
                    point.Y = (int)((imageLocation.Y + point.Y - cropOffsetTop) * scale);
                    textBoxes[location].Location = point;
                }
            }
        }

        /// <summary>
        /// Centres the scaled picture in the client area. Example: an 800×600 picture in a 400×400
        /// client gives scale 0.5, a scaled size of 400×300 and a location of (0,50). The fit scale
        /// keeps both differences at zero or above.
        /// </summary>
        private Point CalculateImageLocation()
        {
            if(image == null)
            {
                return new Point(0, 0);
            }
            float scale = GetIdealScale();
            int width = (int)(image.Width * scale);
            int height = (int)(image.Height * scale);
            int locX = (int)((ClientRectangle.Width - width) * 0.5f);
            int locY = (int)((ClientRectangle.Height - height) * 0.5f);
            return new Point(locX, locY);
        }

        /// <summary>
        /// Returns the largest factor that fits both dimensions, which exceeds 1 when the client is
        /// larger than the picture; returns 1 when there is no picture, so placement before the
        /// first picture is unscaled.
        /// </summary>
        private float GetIdealScale()
        {
            if(image == null)
            {
                return 1.0f;
            }
            float scale = Math.Min((float)ClientSize.Width / image.Width, (float)ClientSize.Height / image.Height);
            return scale;
        }

        /// <summary>
        /// Releases the components container; base.Dispose takes care of the control itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
