using System.Collections.Generic;
using System.Resources;

namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// The actions that the active test offers in the host's menus. FileMenuName and HelpMenuName
    /// name the host's File and Help menus; ResourceManager holds the host's menu texts.
    /// </summary>
    public class LdtUIMenuItemActionList : List<LdtUIAction>
    {
        public string FileMenuName { get; set; }

        public string HelpMenuName { get; set; }

        public ResourceManager ResourceManager { get; set; }

        /// <summary>
        /// Adds the actions of a list; a null list adds nothing.
        /// </summary>
        public void Add(NotifyingList<LdtUIAction> actionItems)
        {
            if (actionItems != null)
                AddRange(actionItems);
        }

        /// <summary>
        /// Removes the actions of a list; a null list removes nothing.
        /// </summary>
        public void Remove(NotifyingList<LdtUIAction> actionItems)
        {
            if (actionItems != null)
                RemoveAll(actionItems.Contains);
        }
    }
}
