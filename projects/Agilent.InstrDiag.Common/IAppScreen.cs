using System;
using System.Collections.Generic;

namespace Agilent.InstrDiag.Common
{
	/// <summary>
	/// Starting point for an dynamically loadable application screen
	/// </summary>
    public interface IAppScreen
    {
        event EventHandler<AppCallEventArgs> CallbackEvent;

		string AppName { get;}
        string Description { get; }
        System.Drawing.Image Icon { get; }
        /// <summary>
        /// Set by the screen; no rule on its range is given here.
        /// </summary>
        int Priority { get; }
        string HelpName { get; } // help file name to be called for this screen
        string HelpID { get; } // help topic id to navigate to for this screen (default: the App Name)
        string DataStoragePath { get; set; } // where the screen's generated data shall be stored
        ProductLevel ValidForLevel { get; }
        List<int> ValidForProductNumbers { get; }
        [Obsolete("no longer used")]
        bool ShowBuyHint { get; }

        /// <summary>
        /// Returns only a yes or no, unlike IAddonScreen.CheckPrerequisites, which returns a list
        /// of instruments.
        /// </summary>
        bool CheckPrerequisites( List<IAddonInstrument> availableAddons );
        void Init();
        void Release();
    }
}
