/*
 * Bundles a link's title, group, address and an intranet flag; ToString returns only the title, so
 * a list control showing the object displays that title.
 */
using System.Windows.Forms;

namespace Agilent.InstrDiag.CommonApps
{
    class LinkData
    {
        public string LinkTitle;
        public string LinkGroup;
        public string LinkURL;
        public bool IsIntranet;
        public LinkData(string linkTitel, string linkGroup, string linkURL, bool isIntranet)
        {
            LinkTitle = linkTitel;
            LinkGroup = linkGroup;
            LinkURL = linkURL;
            IsIntranet = isIntranet;
        }
        public override string ToString()
        {
            return LinkTitle;
        }
    }
}
