/*
 * Declares delegate types for collapse and expand notifications, each taking a sender and a
 * matching event-argument type.
 */
using System;
using AdvancedDataGridView;

namespace Agilent.JALTERIX.Utilities.UI.Helpers
{
    #region Delegate
    public delegate void CollapsingEventHandler(object sender, CollapsingEventArgs e);
    public delegate void CollapsedEventHandler(object sender, CollapsedEventArgs e);
    public delegate void ExpandingEventHandler(object sender, ExpandingEventArgs e);
    public delegate void ExpandedEventHandler(object sender, ExpandedEventArgs e);
    #endregion
}
