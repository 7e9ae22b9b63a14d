using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.InstrDiag.UIControls;

namespace Agilent.InstrDiag.UI
{
    /// <summary>
    /// A group of the main window's navigation: an icon, a headline and the links of mLinkList,
    /// one below the other. A click on a link raises ShowScreen with the link's screen type.
    /// </summary>
    public class NavBase : UserControl
    {
        protected TransparentLabel lblHeadline;
        protected Label LblIcon;
        protected List<NavLink> mLinkList = new List<NavLink>();
        private NavLink selected;

        public event ShowScreenHandler ShowScreen;

        public NavBase()
        {
            LblIcon = new Label { Location = new Point(4, 4), Size = new Size(24, 24), BackgroundImageLayout = ImageLayout.Zoom };
            lblHeadline = new TransparentLabel { Location = new Point(32, 4), Size = new Size(160, 24) };
            Controls.Add(LblIcon);
            Controls.Add(lblHeadline);
            BackColor = Color.White;
            Width = 200;
        }

        public Image Icon { get; set; }

        public string Headline
        {
            get { return lblHeadline.LblText; }
            set { lblHeadline.LblText = value; }
        }

        /// <summary>
        /// The links in the order shown.
        /// </summary>
        public IList<NavLink> Links
        {
            get { return mLinkList; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int y = 32;
            foreach (NavLink link in mLinkList)
            {
                link.Location = new Point(0, y);
                link.Width = Width;
                link.Click -= Link_Click;
                link.Click += Link_Click;
                Controls.Add(link);
                y += link.Height;
            }
            Height = y + 4;
        }

        /// <summary>
        /// Marks the link of the given screen type as the shown one (none if no link has it).
        /// </summary>
        public void SetSelected(Type screenType)
        {
            selected = null;
            foreach (NavLink link in mLinkList)
            {
                link.Selected = link.ScreenType == screenType;
                if (link.Selected)
                {
                    selected = link;
                }
            }
        }

        private void Link_Click(object sender, EventArgs e)
        {
            NavLink link = (NavLink)sender;
            ShowScreen?.Invoke(this, link.ScreenType);
        }
    }

    /// <summary>
    /// One entry of a navigation group: text and image of a screen, the screen's type and its
    /// number in the full list of the group.
    /// </summary>
    public class NavLink : Label
    {
        private bool selected;

        public NavLink(string text, Image image, Type screenType, int number)
        {
            Text = text;
            Image = image;
            ImageAlign = ContentAlignment.MiddleLeft;
            TextAlign = ContentAlignment.MiddleLeft;
            Padding = new Padding(32, 0, 0, 0);
            Height = 30;
            Cursor = Cursors.Hand;
            UseMnemonic = false;
            ScreenType = screenType;
            Number = number;
        }

        public Type ScreenType { get; private set; }

        public int Number { get; private set; }

        public bool Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                BackColor = value ? VisualStyle.Navigation.ColSelection : Color.Transparent;
                ForeColor = value ? VisualStyle.Navigation.ColSelectionText : Color.Black;
            }
        }
    }
}
