using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Agilent.InstrDiag.Controller.Consent
{
    /// <summary>
    /// Describes one consent agreement, identified by type and version.
    /// </summary>
    public class ConsentAgreementInfo
    {
        public string Type { get; set; }

        public int Version { get; set; }

        /// <summary>
        /// Something like "Contact_3"
        /// </summary>
        [IgnoreDataMember]
        public string UniqueKey
        {
            get
            {
                // Example: Type "Contact" with Version 3 gives "Contact_3"; a null Type gives
                // "_3".
                return this.Type + "_" + this.Version.ToString();
            }
        }

        /// <summary>
        /// Marks an agreement whose answer must be asked again.
        /// </summary>
        public bool ReconsentRequired { get; set; }

        public bool MultipleChoice { get; set; } = false;

        public bool LimitToSpecificRegions { get; set; }

        /// <summary>
        /// Only required if <see cref="LimitToSpecificRegions"/> is true.
        /// </summary>
        public IEnumerable<int> ApplicableRegionIDs { get; set; }

        /// <summary>
        /// The actual content of the agreement
        /// </summary>
        public string HTMLContent { get; set; }

        /// <summary>
        /// optional
        /// </summary>
        public string Question { get; set; }

        /// <summary>
        /// Each option's Id is its position, matching an index in GivenAnswer.Answer.
        /// </summary>
        public IEnumerable<ConsentAgreementAnswerOption> AnswerOptions { get; set; }
    }
}
