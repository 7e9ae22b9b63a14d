/*
 * Holds one error's message, possible cause, suggested action and an applicability flag, plus two
 * lists of help items, each with a header, an image and a footer. Both lists start empty for every
 * instance and have private setters, so callers add items to them but cannot replace them.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.LC
{
    public class ErrorDetails
    {
        public string ErrorMessage { get; set; }
        public string PossibleCause { get; set; }
        public string SuggestedAction { get; set; }
        public bool IsApplicable { get; set; }

        public List<HelpItem> PossibleCauseHelpItems { get; private set; } = new List<HelpItem>();
        public List<HelpItem> SuggestedActionHelpItems { get; private set; } = new List<HelpItem>();
        public class HelpItem
        {
            public HelpItem(string header, Bitmap image, string footer)
            {
                Header = header;
                Image = image;
                Footer = footer;
            }
            public string Header { get; set; }
            public Bitmap Image { get; set; }
            public string Footer { get; set; }
        }
    }
}
