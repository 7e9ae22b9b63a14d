/*
 * Holds the set of consent agreement definitions as a single configuration object.
 */
using System.Collections.Generic;

namespace Agilent.InstrDiag.Controller.Consent
{
    public class ConsentConfig
    {
        public IEnumerable<ConsentAgreementInfo> Agreements { get; set; }
    }
}
