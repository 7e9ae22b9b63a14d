/*
 * Holds one permission identifier and its description, which comes from the string resources under
 * "PermissionDescr_" plus the space-trimmed identifier unless one has been assigned; the
 * identifier is returned when no text is found or the lookup throws.
 */
using System;
using System.Text;

using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller.Auth
{
    public class Permission : IAuthPermission
    {
        public string Identifier { get; set; }
        private string description = null;
        public string Description {
            get
            {
                // Any assigned value, even an empty string, wins over the resource lookup; only
                // null falls through to it.
                if (description != null)
                    return description;

                try
                {
                    string s = Strings.ResourceManager.GetString("PermissionDescr_" + this.Identifier.Trim(' '));
                    return String.IsNullOrEmpty(s) ? this.Identifier : s;
                }
                catch
                {
                    return Identifier;
                }
            }
            set
            {
                description = value;
            }
        }
    }
}
