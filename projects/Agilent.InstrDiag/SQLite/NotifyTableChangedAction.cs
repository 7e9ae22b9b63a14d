/*
 * Names the kind of row change reported for a SQLite table.
 */
namespace SQLite
{
    public enum NotifyTableChangedAction
    {
        Insert = 0,
        Update = 1,
        Delete = 2
    }
}
