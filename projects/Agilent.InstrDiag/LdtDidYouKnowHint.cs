/*
 * Reads an optional DIDYOUKNOW_HINT element from private XML data into hint properties and decides
 * whether the hint is usable. The constructor picks the first element with that name and passes it
 * to Initialize, which copies its attributes, parses the threshold and maps the default answer to
 * a message box button. Without data or a matching element, every property keeps its default and
 * IsValid stays false.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace Agilent.InstrDiag
{
    public class LdtDidYouKnowHint
    {
        public string ID { get; private set; } = string.Empty;

        public string Description { get; private set; } = string.Empty;

        public string Question { get; private set; } = string.Empty;

        public string Action { get; private set; } = string.Empty;

        public int Threshold { get; private set; } = 1;

        public bool IsValid { get; private set; } = false;

        public MessageBoxDefaultButton DefaultButton { get; private set; } = MessageBoxDefaultButton.Button1;

        public LdtDidYouKnowHint(Agilent.LabDeviceToolkit.Xml.PRIVATEDATA privateData)
        {
            if (privateData != null)
                this.Initialize(Array.Find(privateData.Any, x => x.Name == "DIDYOUKNOW_HINT"));
        }

        private void Initialize(XmlElement didYouKnowHint)
        {

            if (didYouKnowHint == null)
                return;

            ID = didYouKnowHint.GetAttribute("ID");
            Description = didYouKnowHint.GetAttribute("Description");
            Question = didYouKnowHint.GetAttribute("Question");
            Action = didYouKnowHint.GetAttribute("Action");
            int parseResult;
            // A missing or non-numeric Threshold, such as "abc", leaves the default of 1.
            if (Int32.TryParse(didYouKnowHint.GetAttribute("Threshold"), out parseResult))
                Threshold = parseResult;
            // Lowercasing makes "YES" or "Yes" select Button1, while any other value selects
            // Button2.
            DefaultButton = didYouKnowHint.GetAttribute("DefaultAnswer").ToLower() == "yes" ? MessageBoxDefaultButton.Button1 : MessageBoxDefaultButton.Button2;
            // Question is optional, so a hint with ID, Description and Action is valid.
            IsValid = !string.IsNullOrEmpty(ID) && !string.IsNullOrEmpty(Description) && !string.IsNullOrEmpty(Action);
        }

        /// <summary>
        /// Sets every property except DefaultButton from arguments and applies the same validity
        /// rule as the XML overload.
        /// </summary>
        private void Initialize(string id, string description, string question, string action, int threshold)
        {
            ID = id;
            Description = description;
            Question = question;
            Action = action;
            Threshold = threshold;
            IsValid = !string.IsNullOrEmpty(ID) && !string.IsNullOrEmpty(Description) && !string.IsNullOrEmpty(Action);
        }

    }
}
