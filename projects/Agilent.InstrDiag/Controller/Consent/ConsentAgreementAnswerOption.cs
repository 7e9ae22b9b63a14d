namespace Agilent.InstrDiag.Controller.Consent
{
    public class ConsentAgreementAnswerOption
    {
        /// <summary>
        /// Index of answer for reference in giving answer. 0 == first entry
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Text shown beside the checkbox for this option.
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the checkbox must be checked or unchecked to give a valid answer
        /// </summary>
        public bool MustBeChecked { get; set; } = false;
    }
}
