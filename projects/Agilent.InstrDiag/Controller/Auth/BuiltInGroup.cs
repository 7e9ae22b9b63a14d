/*
 * Describes a fixed authorization group with an identifier and permission list set inside the
 * assembly. Its title is read from the string resources under "PermissionGroupTitle_" plus the
 * identifier with spaces trimmed, and falls back to the identifier when that text is missing or
 * empty or the lookup throws.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Controller.Auth
{
    public class BuiltInGroup : IAuthGroup
    {
        public string Title {
            get
            {
                try {
                    string s = Strings.ResourceManager.GetString("PermissionGroupTitle_" + Identifier.Trim(' '));
                    return String.IsNullOrEmpty(s) ? this.Identifier : s;
                }
                catch
                { 
                    return Identifier;
                }
            }
        }
        public string Identifier { get; internal set; }
        public IEnumerable<IAuthPermission> Permissions { get; internal set; }
        public bool IsBuiltIn { get { return true; } }
    }
}
