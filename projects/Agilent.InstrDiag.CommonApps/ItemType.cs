namespace Agilent.InstrDiag.CommonApps
{
    /// <summary>
    /// What an item on the box-world board is.
    /// </summary>
    public enum ItemType
    {
        Sokoban,
        Box,
        Goal,
        Wall
    }
}
