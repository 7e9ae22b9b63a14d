/*
 * Extends ListBox so that sorting keeps the entry whose text equals the localized "all" filter
 * label at the top. Owner-drawn items use the navigation style's selection colours, show enums by
 * their resource names, and render angle-bracketed text in italics.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System;
using System.Drawing;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.UI
{
    using Resources = Agilent.InstrDiag.Properties.Resources;
    public class ListBoxEx : ListBox
    {
        private IContainer components = null;

        public ListBoxEx()
        {
            this.InitializeComponent();
        }

        public ListBoxEx(IContainer container)
        {
            container.Add(this);
            this.InitializeComponent();
        }

        protected override void Sort()
        {
            base.Sort();
            object allEntry = null;
            int allIndex = 0;
            for (int i = 0; i < base.Items.Count; i++)
            {
                object entry = base.Items[i];
                if (entry.ToString().Equals(Resources.DateFilter_All))
                {
                    allIndex = i;
                    allEntry = entry;
                    break;
                }
            }
            // With no exact, case-sensitive match, the base sort order stands unchanged.
            if (allEntry == null)
            {
                return;
            }
            // Puts the "all" entry at index 0 and shifts items 0..allIndex-1 down one slot.
            // Example: sorted [Apr, All, May] gives allIndex 1, so slot 0 becomes All and slot 1
            // gets Apr, yielding [All, Apr, May].
            object carried = base.Items[0];
            object next = null;
            base.Items[0] = allEntry;
            // Rotates items 1..allIndex so that each one takes its predecessor's old value. The loop
            // ends at the slot the "all" entry vacated.
            for (int j = 1; j <= allIndex; j++)
            {
                next = base.Items[j];
                base.Items[j] = carried;
                carried = next;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw, so reading Items would fail.
            if (this.DesignMode || (e.Index == -1))
            {
                return;
            }
            if ((DrawItemState.Selected & e.State) == DrawItemState.Selected)
            {
                // Clearing the Selected flag stops DrawBackground and ForeColor from using the
                // system highlight colours, so the navigation selection colours passed here are
                // used instead.
                e = new DrawItemEventArgs(e.Graphics, e.Font, e.Bounds, e.Index, e.State ^ DrawItemState.Selected, VisualStyle.Navigation.ColSelectionText, VisualStyle.Navigation.ColSelection);
            }
            string s = base.Items[e.Index].ToString();
            if (base.Items[e.Index] is Enum)
            {
                s = ResourceEnumConverter.ConvertToString(base.Items[e.Index] as Enum);
            }
            Font font = e.Font;
            if (s.StartsWith("<") && s.EndsWith(">"))
            {
                font = new Font(e.Font, FontStyle.Italic);
            }
            e.DrawBackground();
            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(s, font, brush, e.Bounds, StringFormat.GenericDefault);
            }
            // Only the italic font created above is owned here; e.Font belongs to the caller and
            // must not be disposed.
            if (font != e.Font)
            {
                font.Dispose();
            }
            e.DrawFocusRectangle();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }
    }
}
