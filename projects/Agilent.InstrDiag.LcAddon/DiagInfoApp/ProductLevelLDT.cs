namespace Agilent.InstrDiag.LcAddon.DiagInfoApp
{
    /// <summary>
    /// The product levels diagnostic items are made for, lowest first; the values are those of
    /// the program's ProductLevel of the same name.
    /// </summary>
    public enum ProductLevelLDT
    {
        Lite = 10,
        Full = 20,
        CE = 30,
        IS = 40
    }
}
