using Agilent.InstrDiag.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Text;

namespace Agilent.InstrDiag.Controller.AuthProvider.Legacy
{
    /// <summary>
    /// User instance
    /// </summary>
    public class User : IUser, IAdvancedUserInfo
    {
        /// <summary>
        /// Gets or sets the user unique identifier.
        /// </summary>
        /// <value>The user unique identifier.</value>
        public string UserUniqueIdentifier { get; set; } = "";
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName { get; set; } = "";
        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
        public string EMail { get; set; } = "";
        /// <summary>
        /// Gets or sets the phone.
        /// </summary>
        /// <value>The phone.</value>
        public string Phone { get; set; } = "";

        /// <summary>
        /// Gets the password salt.
        /// </summary>
        /// <value>The password salt.</value>
        [Browsable(false)]
        public string PasswordSalt { get; set; } = "";

        /// <summary>
        /// Gets the password hash.
        /// </summary>
        /// <value>The password hash.</value>
        [Browsable(false)]
        public string PasswordHash { get; set; } = "";

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="User"/> is active.
        /// </summary>
        /// <value><c>true</c> if active; otherwise, <c>false</c>.</value>
        public bool Active { get; set; } = true;

        /// <summary>
        /// gets or sets the value indicating whether the user is allowed to set the password and reset it.
        /// </summary>
        /// <value><c>true</c> if a password change is allowed and necessary; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool AllowToSetPassword { get; set; } = false;

        /// <summary>
        /// Gets or sets the group identifiers.
        /// </summary>
        /// <value>The group identifiers.</value>
        [Browsable(false)]
        public IEnumerable<string> GroupIdentifiers { get; set; } = new List<string>();

        /// <summary>
        /// Sets the password.
        /// </summary>
        /// <param name="password">The password.</param>
        public void SetPassword(string password)
        {
            byte[] buffer = new byte[32];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(buffer);
            }
            PasswordSalt = BitConverter.ToString(buffer).Replace("-", "").ToLowerInvariant();
            PasswordHash = ComputeHash(password);
        }

        /// <summary>
        /// Checks the password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns><c>true</c> if the password matches, <c>false</c> otherwise.</returns>
        public bool CheckPassword(string password)
        {
            string hash = ComputeHash(password);
            return hash == PasswordHash;
        }

        private string ComputeHash(string password)
        {
            string saltedpassword = password + PasswordSalt;
            var hashAlgorithm = SHA256.Create();
            byte[] hash = hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(saltedpassword));
            return BitConverter.ToString(hash).Replace("-", "");

        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return UserUniqueIdentifier + " (" + DisplayName + ")";
        }
    }
}
