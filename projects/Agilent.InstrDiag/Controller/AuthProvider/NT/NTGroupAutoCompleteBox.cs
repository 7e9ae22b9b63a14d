/*
 * A text box for typing domain group names, with a helper that searches the domain for groups
 * whose name starts with the given text.
 */
using System.Collections.Generic;
using System.Linq;
using System.DirectoryServices.AccountManagement;
using System.Windows.Forms;


namespace Agilent.InstrDiag.Controller.AuthProvider.NT
{
    public class NTGroupAutoCompleteBox: TextBox

    {
        public NTGroupAutoCompleteBox(): base()
        {
        }


        /// <summary>
        /// The trailing "*" turns the name into a prefix pattern for the principal search, and
        /// Take(5) caps the names returned at five.
        /// </summary>
        private IEnumerable<string> autoCompleteGroup(string startsWith)
        {
            PrincipalContext pc = new PrincipalContext(ContextType.Domain);
            
            GroupPrincipal gp = new GroupPrincipal(pc);
            gp.Name = startsWith + "*";

            var searcher = new PrincipalSearcher(gp);
            var result = searcher.FindAll();

            return result.Take(5).Select(p => p.Name);
        }
    }
}
