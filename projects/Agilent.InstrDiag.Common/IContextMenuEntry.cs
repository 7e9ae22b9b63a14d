/*
 * A single context-menu item: its label, its enabled flag and the Action it runs.
 */
using System;

namespace Agilent.InstrDiag.Common
{
    public interface IContextMenuEntry
    {
        bool Enabled { get; }
        string Text { get; }
        Action Action { get; }
    }
}
