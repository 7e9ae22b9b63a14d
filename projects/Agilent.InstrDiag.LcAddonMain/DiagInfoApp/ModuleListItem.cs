namespace Agilent.InstrDiag.LcAddon.DiagInfoApp
{
    /// <summary>
    /// One cell of the diagnostic catalog's grid: a diagnostic item of a module (or the header of
    /// a group of them) with what the details, help and links show for it.
    /// </summary>
    public class ModuleListItem
    {
        public enum ItemTypes
        {
            Procedure,
            Command,
            Button,
            Other
        }

        public enum DrawTypes
        {
            Normal,
            Header,
            Overview
        }

        public ModuleListItem(ItemTypes itemType, string name, DrawTypes drawType)
        {
            ItemType = itemType;
            Name = name ?? string.Empty;
            DrawType = drawType;
            Details = new string[0];
            HelpFile = string.Empty;
            HelpID = string.Empty;
            TWikiLink = string.Empty;
            TestCaseLink = string.Empty;
        }

        public ItemTypes ItemType { get; private set; }
        public string Name { get; private set; }
        public DrawTypes DrawType { get; private set; }
        /// <summary>The product level the item was listed for.</summary>
        public ProductLevelLDT ProdLevel { get; set; }
        public string[] Details { get; set; }
        public string HelpFile { get; set; }
        public string HelpID { get; set; }
        public string TWikiLink { get; set; }
        public string TestCaseLink { get; set; }
        /// <summary>The catalog entry behind the item.</summary>
        public object BusinessObject { get; set; }

        public bool IsHeader
        {
            get { return DrawType == DrawTypes.Header; }
        }

        /// <summary>
        /// The same item (listed for another level).
        /// </summary>
        public bool Match(ModuleListItem other)
        {
            return other != null && other.ItemType == ItemType && other.Name == Name && other.IsHeader == IsHeader;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
