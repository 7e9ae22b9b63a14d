/*
 * Lays out captioned images, kept in a dictionary keyed by integer position, as a scrolling flow
 * of PictureBoxWithHeader controls. AddItem works out the picture size from the image and the
 * PictureBoxWidth and PictureBoxHeight settings, and CreatePictureBox builds the box and measures
 * its header and footer text. Adding, removing or clearing items, and changing
 * PictureBoxBorderStyle or AutoVerticalCenter, all end in UpdateFlowLayoutPanel. That method
 * rebuilds the whole control list in ascending position order, can even out header and footer
 * heights, fills gaps with placeholders when missing positions are not allowed, and stores summed
 * sizes in ActualSize. The other settings are read only at the next rebuild.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC
{
    public class HelpItemsFlowPanel : FlowLayoutPanel
    {
        /// <summary>
        /// Items keyed by position. Keys may have gaps, and display order comes from sorting the
        /// keys, not from the order of insertion.
        /// </summary>
        private Dictionary<int, PictureBoxWithHeader> pictureBoxes;

        private BorderStyle pictureBoxBorderStyle;

        /// <summary>
        /// Set to true in the constructor. While true, each rebuild gives every item the same
        /// total, header and footer heights.
        /// </summary>
        private bool autoVerticalCenter;

        /// <summary>
        /// Placeholders made by the last rebuild. The panel owns them and disposes them at the
        /// start of the next rebuild, while real items are only removed from Controls.
        /// </summary>
        private List<PictureBoxWithHeader> placeholders = new List<PictureBoxWithHeader>();

        /// <summary>
        /// A negative value means the width follows the image's aspect ratio from PictureBoxHeight.
        /// Zero counts as a set value.
        /// </summary>
        public int PictureBoxWidth { get; set; } = 400;

        /// <summary>
        /// The default -1 means the height follows the aspect ratio. For example, width 400 with an
        /// 800x400 image gives 400x200. Placeholders also get this value, so with both texts empty
        /// (1 px each) a -1 gives a box 1 px tall.
        /// </summary>
        public int PictureBoxHeight { get; set; } = -1;

        /// <summary>
        /// Used as the picture size instead of PictureBoxWidth and PictureBoxHeight when AddItem
        /// gets no image.
        /// </summary>
        public Size PreferredInitialSize { get; set; } = new Size(400, 750);

        /// <summary>
        /// Only UpdateFlowLayoutPanel sets this, so it holds the 400x750 default until the first
        /// rebuild.
        /// </summary>
        public Size ActualSize { get; private set; } = new Size(400, 750);

        /// <summary>
        /// Read only when AutoVerticalCenter is false. Setting it does not start a rebuild.
        /// </summary>
        public bool AutoArrangeHeaders { get; set; } = false;

        public bool AutoArrangeFooters { get; set; } = false;

        /// <summary>
        /// When false, each unused position from 0 up to the highest key gets an empty placeholder
        /// at the next rebuild.
        /// </summary>
        public bool IsMissingPositionAllowed { get; set; } = true;

        /// <summary>
        /// Used only in the AutoVerticalCenter branch of the rebuild, passed through GetAlignment.
        /// </summary>
        public HorizontalAlignment TextAlignment { get; set; } = HorizontalAlignment.Center;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public HelpItemsFlowPanel()
        {
            // InitializeComponent sets only the name and design size. The dictionary is created
            // after it, and no rebuild runs here.
            InitializeComponent();

            pictureBoxes = new Dictionary<int, PictureBoxWithHeader>();

            AutoScroll = true;

            pictureBoxBorderStyle = BorderStyle.FixedSingle;
            autoVerticalCenter = true;
        }

        public BorderStyle PictureBoxBorderStyle
        {
            get { return pictureBoxBorderStyle; }
            set
            {
                // Skips the full rebuild when the value has not changed.
                if (pictureBoxBorderStyle == value)
                    return;

                pictureBoxBorderStyle = value;
                UpdateFlowLayoutPanel();
            }
        }

        public bool AutoVerticalCenter
        {
            get { return autoVerticalCenter; }
            set
            {
                if (autoVerticalCenter == value)
                    return;

                autoVerticalCenter = value;

                // Turning centering on resets both arrange flags. Turning it off later leaves them
                // false, so they must be set again to take effect.
                if (value)
                {
                    AutoArrangeHeaders = false;
                    AutoArrangeFooters = false;
                }

                UpdateFlowLayoutPanel();
            }
        }

        /// <summary>
        /// Adds the item at a position, or replaces it, and returns the box so the caller can
        /// change it further. There are four sizing cases: no image uses PreferredInitialSize; both
        /// settings negative uses the image's own size; both set gives a fixed size; one negative
        /// derives that side from the image's aspect ratio.
        /// </summary>
        public PictureBoxWithHeader AddItem(int position, string header, Image image, string footer)
        {
            int width, height;

            if (image == null)
            {
                width = PreferredInitialSize.Width;
                height = PreferredInitialSize.Height;
            }
            else
            {
                if (PictureBoxWidth < 0 && PictureBoxHeight < 0)
                {
                    width = image.Width;
                    height = image.Height;
                }
                else if (PictureBoxWidth > -1 && PictureBoxHeight > -1)
                {
                    width = PictureBoxWidth;
                    height = PictureBoxHeight;
                }
                else
                {
                    if (PictureBoxWidth < 0)
                    {
                        height = PictureBoxHeight;
                        // Multiplies by image width over image height,
                        // truncated to int. For example, an 800x400 image with height 200 gives
                        // width 400.
                        width = (int)(PictureBoxHeight * ((decimal)image.Width / (decimal)image.Height));
                    }
                    else
                    {
                        width = PictureBoxWidth;
                        // Image height over image width. For example, an 800x400
                        // image with width 400 gives height 200.
                        decimal whRatio = (decimal)image.Height / (decimal)image.Width;
                        height = (int)(PictureBoxWidth * whRatio);
                    }
                }
            }

            // These sizes are for the picture area only. CreatePictureBox adds the header and
            // footer heights on top.
            PictureBoxWithHeader pictureBoxWithHeader = CreatePictureBox(width, height, header, image, footer);

            // A second add at the same position replaces the stored box, which is then no longer
            // shown after the rebuild.
            if (pictureBoxes.ContainsKey(position))
                pictureBoxes[position] = pictureBoxWithHeader;
            else
                pictureBoxes.Add(position, pictureBoxWithHeader);

            UpdateFlowLayoutPanel();

            return pictureBoxWithHeader;
        }

        public bool PositionExists(int position)
        {
            return pictureBoxes.ContainsKey(position);
        }

        /// <summary>
        /// For an unknown position this returns a new blank box that is neither stored nor shown,
        /// so changes to it do not reach the panel.
        /// </summary>
        public PictureBoxWithHeader GetItem(int position)
        {
            if (pictureBoxes.ContainsKey(position))
                return pictureBoxes[position];

            return CreatePictureBox(PictureBoxWidth, PictureBoxHeight, string.Empty, null, string.Empty);
        }

        /// <summary>
        /// An unknown position does nothing and does not rebuild.
        /// </summary>
        public void RemoveItem(int position)
        {
            if (pictureBoxes.ContainsKey(position))
            {
                pictureBoxes.Remove(position);
                UpdateFlowLayoutPanel();
            }
        }

        public void Clear()
        {
            pictureBoxes.Clear();
            UpdateFlowLayoutPanel();
        }

        private void UpdateFlowLayoutPanel()
        {
            // Everything is removed first, so the boxes are added back in sorted position order.
            Controls.Clear();

            foreach (PictureBoxWithHeader placeholder in placeholders)
                placeholder.Dispose();
            placeholders.Clear();

            // Running totals start from the panel's own margins, plus 2 px when the panel has a
            // border. The height maxima start at 1, the height given to an empty header or footer.
            int headerHeight = 1, pictureHeight = 1, footerHeight = 1, width = BorderStyle == BorderStyle.None ? Margin.Horizontal : Margin.Horizontal + 2, height = BorderStyle == BorderStyle.None ? Margin.Vertical : Margin.Vertical + 2;

            // Maxima use each item's current heights, which earlier rebuilds may already have
            // stretched.
            foreach (PictureBoxWithHeader item in pictureBoxes.Values)
            {
                headerHeight = Math.Max(headerHeight, item.Header.Height);
                pictureHeight = Math.Max(pictureHeight, item.Picture.Height);
                footerHeight = Math.Max(footerHeight, item.Footer.Height);
            }

            // For example, maxima of header 20, picture 200 and footer 1 give a uniform height of
            // 221.
            int uniformHeight = headerHeight + pictureHeight + footerHeight;

            List<int> positions = new List<int>(pictureBoxes.Keys);
            positions.Sort();
            // An empty dictionary gives -1, so the loop does not run and ActualSize keeps only the
            // margin totals.
            int maxPosition = positions.Count == 0 ? -1 : positions[positions.Count - 1];
            // Walks each integer from 0 upward, so items stored under negative keys are never
            // added to Controls.
            for (int i = 0; i <= maxPosition; i++)
            {
                if (pictureBoxes.ContainsKey(i))
                {
                    pictureBoxes[i].BorderStyle = pictureBoxBorderStyle;

                    if (autoVerticalCenter)
                    {
                        // Header text is centred vertically in the tallest header, and footer text
                        // sits at the top of the tallest footer.
                        pictureBoxes[i].Height = uniformHeight;
                        pictureBoxes[i].Header.Height = headerHeight;
                        pictureBoxes[i].Header.TextAlign = GetAlignment(TextAlignment, ContentAlignment.MiddleCenter);
                        pictureBoxes[i].Footer.Height = footerHeight;
                        pictureBoxes[i].Footer.TextAlign = GetAlignment(TextAlignment, ContentAlignment.TopCenter);
                    }
                    else
                    {
                        if (AutoArrangeHeaders)
                        {
                            // Grows the box by the header difference, so the picture area keeps
                            // its height. For example, a header of 18 against a maximum of 36 adds
                            // 18 to the box.
                            pictureBoxes[i].Height += headerHeight - pictureBoxes[i].Header.Height;
                            pictureBoxes[i].Header.Height = headerHeight;
                        }

                        if (AutoArrangeFooters)
                        {
                            pictureBoxes[i].Height += footerHeight - pictureBoxes[i].Footer.Height;
                            pictureBoxes[i].Footer.Height = footerHeight;
                        }
                    }

                    Controls.Add(pictureBoxes[i]);

                    // Both totals add up every shown item, so width is the sum of widths and
                    // height the sum of heights. Placeholders are not counted.
                    width += pictureBoxes[i].Width + pictureBoxes[i].Margin.Horizontal;
                    height += pictureBoxes[i].Height + pictureBoxes[i].Margin.Vertical;
                }
                else if (!IsMissingPositionAllowed)
                {
                    // Placeholders use PictureBoxWidth and PictureBoxHeight as they stand, not
                    // PreferredInitialSize.
                    PictureBoxWithHeader placeholder = CreatePictureBox(PictureBoxWidth, PictureBoxHeight, string.Empty, null, string.Empty);
                    placeholders.Add(placeholder);
                    Controls.Add(placeholder);
                }
            }

            ActualSize = new Size(width, height);
        }

        /// <summary>
        /// The box width is fixed to the given width. Its height is the picture height plus the
        /// measured header and footer heights.
        /// </summary>
        private PictureBoxWithHeader CreatePictureBox(int width, int height, string header, Image image, string footer)
        {
            // The panel's Font is used both to measure and to draw the text, so the measured
            // heights match what is shown.
            Font font = Font;

            PictureBoxWithHeader pictureBoxWithHeader = new PictureBoxWithHeader();
            //
            // pictureBoxWithHeader
            //
            pictureBoxWithHeader.Width = width;
            pictureBoxWithHeader.BorderStyle = pictureBoxBorderStyle;

            int header_more_height = 0;
            // Sets the starting alignment by UI language: "zh" is top-left and others are
            // top-centred. "ja" also adds one more measured line to the header height. The
            // centring rebuild overwrites these alignments.
            switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
            {
                case "zh":
                    pictureBoxWithHeader.Header.TextAlign = ContentAlignment.TopLeft;
                    pictureBoxWithHeader.Footer.TextAlign = ContentAlignment.TopLeft;
                    break;
                case "ja":
                    pictureBoxWithHeader.Header.TextAlign = ContentAlignment.TopCenter;
                    pictureBoxWithHeader.Footer.TextAlign = ContentAlignment.TopCenter;
                    header_more_height += TextRenderer.MeasureText("X", font, new Size(width, 100), TextFormatFlags.WordBreak).Height;
                    break;
                default:
                    pictureBoxWithHeader.Header.TextAlign = ContentAlignment.TopCenter;
                    pictureBoxWithHeader.Footer.TextAlign = ContentAlignment.TopCenter;
                    break;
            }
            //
            // pictureBoxHeader
            //
            pictureBoxWithHeader.Header.Height = string.IsNullOrEmpty(header) ? 1 : TextRenderer.MeasureText(header, font, new Size(width, 100), TextFormatFlags.WordBreak).Height + 3 + header_more_height;
            pictureBoxWithHeader.Header.Padding = new Padding(3);
            pictureBoxWithHeader.Header.ForeColor = ForeColor;
            pictureBoxWithHeader.Header.Font = font;
            pictureBoxWithHeader.Header.Text = header;
            //
            // pictureBoxWithHeader
            //
            pictureBoxWithHeader.Picture.Image = image;
            //
            // pictureBoxFooter
            //
            pictureBoxWithHeader.Footer.Height = string.IsNullOrEmpty(footer) ? 1 : TextRenderer.MeasureText(footer, font, new Size(width, 100), TextFormatFlags.WordBreak).Height + 3;
            pictureBoxWithHeader.Footer.Padding = new Padding(3);
            pictureBoxWithHeader.Footer.ForeColor = ForeColor;
            pictureBoxWithHeader.Footer.Font = font;
            pictureBoxWithHeader.Footer.Text = footer;
            //
            // pictureBoxWithHeader
            //
            pictureBoxWithHeader.Height = height + pictureBoxWithHeader.Header.Height + pictureBoxWithHeader.Footer.Height;

            return pictureBoxWithHeader;
        }

        /// <summary>
        /// Keeps the vertical row of contentAlignment and swaps in the horizontal side from
        /// horizontalAlignment. Center becomes the left variant under a "zh" UI language. Any
        /// pairing not matched falls through to MiddleCenter.
        /// </summary>
        private ContentAlignment GetAlignment(HorizontalAlignment horizontalAlignment, ContentAlignment contentAlignment)
        {
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    switch (contentAlignment)
                    {
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight:
                            switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                            {
                                case "zh": return ContentAlignment.BottomLeft;
                                default: return ContentAlignment.BottomCenter;
                            }
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.MiddleRight:
                            switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                            {
                                case "zh": return ContentAlignment.MiddleLeft;
                                default: return ContentAlignment.MiddleCenter;
                            }
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.TopRight:
                            switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                            {
                                case "zh": return ContentAlignment.TopLeft;
                                default: return ContentAlignment.TopCenter;
                            }
                    }
                    break;
                case HorizontalAlignment.Left:
                    switch (contentAlignment)
                    {
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight: return ContentAlignment.BottomLeft;
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.MiddleRight: return ContentAlignment.MiddleLeft;
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.TopRight: return ContentAlignment.TopLeft;
                    }
                    break;
                case HorizontalAlignment.Right:
                    switch (contentAlignment)
                    {
                        case ContentAlignment.BottomLeft:
                        case ContentAlignment.BottomCenter:
                        case ContentAlignment.BottomRight: return ContentAlignment.BottomRight;
                        case ContentAlignment.MiddleLeft:
                        case ContentAlignment.MiddleCenter:
                        case ContentAlignment.MiddleRight: return ContentAlignment.MiddleRight;
                        case ContentAlignment.TopLeft:
                        case ContentAlignment.TopCenter:
                        case ContentAlignment.TopRight: return ContentAlignment.TopRight;
                    }
                    break;
            }

            return ContentAlignment.MiddleCenter;
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer components, then lets the base panel dispose itself and its
            // current child controls.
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
            this.SuspendLayout();
            // 
            // HelpItemsFlowPanel
            // 
            this.Name = "HelpItemsFlowPanel";
            this.Size = new System.Drawing.Size(271, 259);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
