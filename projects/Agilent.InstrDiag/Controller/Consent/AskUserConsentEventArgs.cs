using System;

namespace Agilent.InstrDiag.Controller.Consent
{
    /// <summary>
    /// EventArgs for showing consent dialog
    /// </summary>
    public class AskUserConsentEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the agreement to show together with the user's previous answer, so the dialog
        /// can prefill or compare.
        /// </summary>
        public ConsentAgreementInfo ConsentInfo { get; set; }
        public GivenAnswer LastAnswer { get; set; }
    }
}
