/*
 * A combo box whose items each show a main text and an optional subtext. Both are requested from
 * TextRequired subscribers through GetItemTexts, and default to the item's ToString() and an empty
 * string. DrawItem paints each row, with the subtext right-aligned and faded while the list is
 * open. Opening the list widens it to the widest text plus subtext. In DropDownList style the
 * DropDownStyle setter turns on user painting, and OnPaint then draws the closed face itself as a
 * button with an arrow image and the current text.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Agilent.Licop.FWUpdate
{
    public class SubItemComboBox : ComboBox
    {
        private Rectangle buttonRectangle;

        public event EventHandler<ItemTextEventArgs> TextRequired;

        private System.ComponentModel.IContainer components = null;

        public SubItemComboBox()
        {
            InitializeComponent();

            buttonRectangle = new Rectangle(ClientRectangle.X - 1, ClientRectangle.Y - 1, ClientRectangle.Width + 2, ClientRectangle.Height + 2);

            DrawMode = DrawMode.OwnerDrawVariable;
            DrawItem += new DrawItemEventHandler(SubItemComboBox_DrawItem);
            // The width is worked out each time the list opens, so items or texts changed since
            // the last time are taken into account. The list is never narrower than the control
            // itself.
            DropDown += delegate
            {
                DropDownWidth = Math.Max(this.Width, GetMaxTextWidth());
            };
        }

        private void SubItemComboBox_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            string text;
            string subText;
            if (GetItemTexts(e.Index, out text, out subText))
            {
                int textHeight = Convert.ToInt32(e.Graphics.MeasureString(text, this.Font).Height);
                e.ItemHeight = textHeight + 4 + 10;
            }
        }

        /// <summary>
        /// Hides the base property with new, so the paint styles change only when it is set through
        /// a SubItemComboBox reference. Setting it through a ComboBox reference reaches the base
        /// setter directly.
        /// </summary>
        public new ComboBoxStyle DropDownStyle
        {
            get { return base.DropDownStyle; }
            set
            {
                switch (value)
                {
                    case ComboBoxStyle.Simple:
                    case ComboBoxStyle.DropDown:
                        this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque, false);
                        break;
                    case ComboBoxStyle.DropDownList:
                        this.SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque, true);
                        break;
                }
                base.DropDownStyle = value;
            }
        }

        /// <summary>
        /// Starts at 1, so an empty list still gives 1 + 20 = 21. Example: a text 80 pixels wide
        /// plus a subtext 40 pixels wide gives 140.
        /// </summary>
        private int GetMaxTextWidth()
        {
            int result = 1;
            for (int i = 0; i < Items.Count; i++)
            {
                string text;
                string subText;
                GetItemTexts(i, out text, out subText);

                int width = GetTextWidth(text);
                width += GetTextWidth(subText);
                result = Math.Max(result, width);
            }
            return result + 20;
        }

        /// <summary>
        /// Measures a single line with no size limit, using a regular-style copy of the control
        /// font that is disposed afterward. An empty subtext adds no width.
        /// </summary>
        private int GetTextWidth(string text)
        {
            Size size = new Size(int.MaxValue, int.MaxValue);
            using (Font font = new Font(this.Font, FontStyle.Regular))
            {
                return TextRenderer.MeasureText(text, font, size, TextFormatFlags.SingleLine).Width;
            }
        }

        /// <summary>
        /// An index outside the list, such as the −1 that drawing passes when there is no item,
        /// gives empty strings and false, so callers can skip drawing.
        /// </summary>
        private bool GetItemTexts(int index, out string text, out string subText)
        {
            if (index < 0 || index > Items.Count - 1)
            {
                text = string.Empty;
                subText = string.Empty;
                return false;
            }
            object item = Items[index];
            // Subscribers may overwrite Text and SubText on these arguments. With no subscriber,
            // the item's ToString() is used and the subtext stays empty.
            ItemTextEventArgs textLookupArgs = new ItemTextEventArgs(index, item.ToString(), string.Empty);
            EventHandler<ItemTextEventArgs> textLookup = TextRequired;
            if (textLookup != null)
            {
                textLookup(this, textLookupArgs);
            }
            text = textLookupArgs.Text;
            subText = textLookupArgs.SubText;
            return true;
        }

        private void SubItemComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();
            // The edit portion of the control first gets the control's current Text. The item text
            // below is then drawn in the same bounds.
            if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit)
            {
                using (SolidBrush editBrush = new SolidBrush(e.ForeColor))
                {
                    e.Graphics.DrawString(this.Text, e.Font, editBrush, e.Bounds);
                }
            }
            string text;
            string subText;
            // When there is no valid item, only the background and the focus rectangle are
            // painted.
            if (!GetItemTexts(e.Index, out text, out subText))
            {
                return;
            }
            if (!string.IsNullOrEmpty(text))
            {
                Color textColor;
                if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    textColor = ((SolidBrush)SystemBrushes.HighlightText).Color;
                }
                else
                {
                    textColor = this.ForeColor;
                }
                using (SolidBrush textBrush = new SolidBrush(textColor))
                {
                    e.Graphics.DrawString(text, this.Font, textBrush, e.Bounds);
                }
                // Subtexts appear only in the rows of the open list and never in the edit portion.
                // They are drawn at half the alpha of the text colour.
                if (DroppedDown)
                {
                    if (!((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit))
                    {
                        Color fadedColor = Color.FromArgb(128, textColor);
                        if (!string.IsNullOrEmpty(subText))
                        {
                            using (SolidBrush fadedBrush = new SolidBrush(fadedColor))
                            {
                                // Right-aligned by subtracting the measured width. Example: a row
                                // 200 pixels wide and a subtext 50 pixels wide start the subtext
                                // at x = 150.
                                e.Graphics.DrawString(subText, this.Font, fadedBrush, e.Bounds.Width - GetTextWidth(subText), e.Bounds.Y);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws its own face only for DropDownList, where the setter enabled UserPaint. Other
        /// styles defer to the base painting. The text is drawn over the result in both cases.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            Graphics g = pe.Graphics;
            {
                if (this.DropDownStyle != ComboBoxStyle.DropDownList)
                {
                    base.OnPaint(pe);
                }
                else
                {
                    using (SolidBrush backBrush = new SolidBrush(BackColor))
                    {
                        g.FillRectangle(backBrush, ClientRectangle);
                    }

                    //1.Rectangle for Drop-down Arrow 
                    Rectangle buttonRectangle = new Rectangle(ClientRectangle.Right - 18, ClientRectangle.Top + 1, 18, ClientRectangle.Height - 2);
                    //2. Rectangle for background
                    Rectangle _bgRect = new Rectangle(ClientRectangle.X - 1, ClientRectangle.Top - 1, ClientRectangle.Width + 2, ClientRectangle.Height + 2);

                    if (Enabled)
                    {
                        if (DroppedDown)
                        {
                            if (Focused)
                            {
                                //1. Background of the dropdown button
                                ButtonRenderer.DrawButton(g, _bgRect, System.Windows.Forms.VisualStyles.PushButtonState.Hot);
                            }
                            else
                            {
                                ButtonRenderer.DrawButton(pe.Graphics, _bgRect, System.Windows.Forms.VisualStyles.PushButtonState.Normal);
                            }
                        }
                        else
                        {
                            // When the list is closed, the button looks hot only while the mouse
                            // pointer is inside the control at the moment of painting.
                            bool isMouseOver = ClientRectangle.Contains(PointToClient(Control.MousePosition));
                            if (isMouseOver)
                            {
                                ButtonRenderer.DrawButton(pe.Graphics, _bgRect, System.Windows.Forms.VisualStyles.PushButtonState.Hot);
                            }
                            else
                            {
                                ButtonRenderer.DrawButton(pe.Graphics, _bgRect, System.Windows.Forms.VisualStyles.PushButtonState.Normal);
                            }
                        }
                        //2.Arrow for dropdown
                        try
                        {
                            // The arrow image is 7×4 pixels, drawn 12 pixels from the right and
                            // centred vertically. Example: a client height of 21 places it at y =
                            // 1 + 17 / 2 = 9. If drawing the image fails, the arrow is left out.
                            g.DrawImage(Resources.Resources.DropDownButton, ClientRectangle.Width - 12, 1 + (this.ClientRectangle.Height - 4) / 2, 7, 4);
                        }
                        catch { }
                    }
                    else
                    {
                        ButtonRenderer.DrawButton(pe.Graphics, _bgRect, System.Windows.Forms.VisualStyles.PushButtonState.Disabled);
                        try
                        {
                            g.DrawImage(Resources.Resources.DropDownButtonDisabled, ClientRectangle.Width - 12, 1 + (this.ClientRectangle.Height - 4) / 2, 7, 4);
                        }
                        catch { }
                    }
                }

                //draw string
                Rectangle rec = new Rectangle(ClientRectangle.Left + 3, ClientRectangle.Top,
                    ClientRectangle.Width - 18, ClientRectangle.Height);

                // The text rectangle starts 3 pixels in and is 18 pixels narrower than the
                // control, leaving room for the arrow. The text stays on one line, is cut at a
                // character boundary, and is centred vertically.
                using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
                using (SolidBrush textBrush = new SolidBrush(Enabled ? ForeColor : Color.FromKnownColor(KnownColor.GrayText)))
                {
                    sf.Alignment = StringAlignment.Near;
                    sf.Trimming = StringTrimming.Character;
                    sf.LineAlignment = StringAlignment.Center;

                    g.DrawString(Text, Font, textBrush, rec, sf);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        /// <summary>
        /// Carries one item's index and its two texts to TextRequired subscribers. The index is
        /// read-only, while Text and SubText are meant to be replaced by the handler.
        /// </summary>
        public class ItemTextEventArgs : EventArgs
        {
            private int index;
            private string text;
            private string subText;

            public ItemTextEventArgs(int index, string text, string subText)
            {
                this.index = index;
                this.text = text;
                this.subText = subText;
            }

            public int Index
            {
                get { return this.index; }
            }

            public string Text
            {
                get { return this.text; }
                set { this.text = value; }
            }

            public string SubText
            {
                get { return this.subText; }
                set { this.subText = value; }
            }
        }
    }
}
