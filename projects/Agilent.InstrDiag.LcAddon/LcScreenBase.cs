using Agilent.InstrDiag.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.InstrDiag.LcAddon
{
    /// <summary>
    /// This serves as the foundation for all Addon Screens
    /// </summary>
    public class LcScreenBase : UserControl
    {
        /// <summary>
        /// This event is fired when there's a change in the screen state.
        /// </summary>
        public event EventHandler<ScreenActionEventArgs> PerformScreenAction;

        /// <summary>
        /// This event Is fire when the configuring operation is done. It's used to set navigation state.
        /// </summary>
        public event EventHandler<NavigationEventArgs> NavigationState;



        #region "Properties"
        /// <summary>
        /// Addon General instrument returns false
        /// </summary>
        public bool AddonGeneral
        {
            // Always false for this base and every screen derived from it.
            get { return false; }
        }
        #endregion


        /// <summary>
        /// This function return a lsit of instruments that match the Addon instruments prerequisite. Driven by App
        /// </summary>
        /// <param name="availableAddons"></param>
        /// <returns></returns>
        public List<IAddonInstrument> CheckPrerequisites(List<IAddonInstrument> availableAddons)
        {
            // The result holds at most one add-on; it is empty when none matches or the input list
            // is empty, never null.
            List<IAddonInstrument> matchingAddons = new List<IAddonInstrument>();
            foreach (IAddonInstrument instr in availableAddons)
            {
                // The name must match exactly, including case, with ordinal string comparison.
                if (instr.AddonName == "IxteVex/CE")
                {
                    matchingAddons.Add(instr);
                    // Stop at the first match, so later entries with the same name are never
                    // added.
                    break;
                }
            }
            return matchingAddons;
        }

		/// <summary>
		/// This is a helper function that fires "TitleChanged" event
		/// </summary>
		protected void OnTitleChanged()
		{
			// With no subscribers the call does nothing; firing an event with none attached would
			// throw.
			if (PerformScreenAction != null)
				PerformScreenAction(this, new ScreenActionEventArgs(ScreenActions.TitelChanged));
		}


		/// <summary>
		/// This is a helper function that fires "LeaveScreen" event
		/// </summary>
		protected void OnLeaveScreen()
		{
			if (PerformScreenAction != null)
				PerformScreenAction(this, new ScreenActionEventArgs(ScreenActions.LeaveScreen));
		}

		/// <summary>
		/// This is a helper function that fires "ShowExternal" event
		/// </summary>
		protected void OnShowExternal()
		{
			if (PerformScreenAction != null)
				PerformScreenAction(this, new ScreenActionEventArgs(ScreenActions.ShowExternal));
		}

        /// <summary>
        /// This is a helper function that fires the "NavigationState" event
        /// </summary>
        protected void OnNavigationState(bool enabled, string info)
        {
            // Nothing is raised when no handler is attached, so the enabled flag and info text are
            // dropped.
            if (NavigationState != null)
                NavigationState(this, new NavigationEventArgs(enabled, info));
        }

    }
}
