/*
 * Numbers the application-level actions with explicit, non-contiguous values (1, 2, 5), so
 * reordering the members leaves the stored numbers unchanged.
 */
using System;
using System.Windows.Forms;

using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Common.Properties;

namespace Agilent.InstrDiag.Common
{
    //-----------------------------------------------------------------------
    // Action
    //-----------------------------------------------------------------------
    public enum AppActions
    {
        DisconnectSystems = 1,
        AddSystem = 2,
        ShowLandingPage = 5
    }
}
