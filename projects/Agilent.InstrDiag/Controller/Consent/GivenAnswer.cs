using System;

namespace Agilent.InstrDiag.Controller.Consent
{
    /// <summary>
    /// Represents Answer given by user
    /// </summary>
    public class GivenAnswer
    {
        public string AgreementType { get; set; }
        public int AgreementVersion { get; set; }
        /// <summary>
        /// Stored as UTC so answers compare the same across time zones.
        /// </summary>
        public DateTime AnswerDateUTC { get; set; }

        /// <summary>
        /// For each available answer, 0 = not checked, 1 = checked
        /// </summary>
        public int[] Answer { get; set; }
    }
}
