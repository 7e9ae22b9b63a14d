/*
 * Represents a group defined at run time and stored as JSON, where only Identifier, Title and
 * PermissionIdentifiers are serialized; Permissions is rebuilt on every read by resolving the
 * stored identifiers against AuthController.Instance.Permissions.
 */
using System;
using System.Collections.Generic;

using Agilent.InstrDiag.Common;

using Newtonsoft.Json;

namespace Agilent.InstrDiag.Controller.Auth
{
    public class UserDefinedGroup: IAuthGroup
    {
        public string Identifier { get; set; } = String.Empty;
        public string Title { get; set; } = String.Empty;

        [JsonIgnore]
        public IEnumerable<IAuthPermission> Permissions
        {
            get
            {
                List<IAuthPermission> result = new List<IAuthPermission>();
                foreach (string perm in PermissionIdentifiers)
                {
                    // Identifiers with no matching permission are dropped without notice, so the
                    // result can be shorter than PermissionIdentifiers, while a duplicated
                    // identifier adds the same permission twice.
                    var permission = AuthController.Instance.Permissions.Find(p => p.Identifier == perm);
                    if(permission != null)
                    {
                        result.Add(permission);
                    }
                }
                return result;
            }
        }

        [JsonIgnore]
        public bool IsBuiltIn { get { return false; } }

        public  List<string> PermissionIdentifiers { get; set; } = new List<String>();
    }
}
