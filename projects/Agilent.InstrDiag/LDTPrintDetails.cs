namespace Agilent.InstrDiag
{
    /// <summary>
    /// Details as username, phone, email as for printing
    /// </summary>
    public class LDTPrintDetails
    {
        /// <summary>
        /// User real name variable
        /// </summary>
        private string userRealName = string.Empty;

        /// <summary>
        /// User phone number variable
        /// </summary>
        private string userPhoneNumber = string.Empty;

        /// <summary>
        /// User emil adress variable
        /// </summary>
        private string userEmail = string.Empty;

        /// <summary>
        /// Sowtware revision variable
        /// </summary>
        private string softwareRevision = string.Empty;

        /// <summary>
        /// Initializes a new instance of the LDTPrintDetails class.
        /// </summary>
        public LDTPrintDetails()
        {
        }

        /// <summary>
        /// Gets or sets the user name
        /// </summary>
        public string UserRealName
        {
            get
            {
                return this.userRealName;
            }

            // Any value is accepted unchanged, including null.
            set
            {
                this.userRealName = value;
            }
        }

        /// <summary>
        /// Gets or sets the user phone number
        /// </summary>
        public string UserPhoneNumber
        {
            get
            {
                return this.userPhoneNumber;
            }

            set
            {
                this.userPhoneNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets the user email address
        /// </summary>
        public string UserEmail
        {
            get
            {
                return this.userEmail;
            }

            set
            {
                this.userEmail = value;
            }
        }

        /// <summary>
        /// Gets or sets the software revision looks like v02.10
        /// </summary>
        public string SoftwareRevision
        {
            get
            {
                return this.softwareRevision;
            }

            set
            {
                this.softwareRevision = value;
            }
        }
    }
}
