/*
 * Five comparison relations: equal, greater, less, and their inclusive combinations.
 */
#region using
#endregion using

namespace Agilent.JALTERIX.Utilities.UI
{
    public enum NumberComparison
    {
        Equal,
        EqualOrGreater,
        EqualOrLess,
        Greater,
        Less
    }


}
