namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Module action delegates prodList to manager on appropriate module. Manager activates the 
    /// appropriate branch of the merged tree.
    /// </summary>
    public interface ILdtProductLevelHandling
    {
        /// <summary>
        /// this method is called when the radiobutton for 
        /// the corresponding level in the Actions menu is checked
        /// </summary>
        /// <param name="productLevel">ID of the new product level chosen in the Actions menu from the "Select product level" submenu</param>
        /// <param name="productLevelName">Name of the chosen product level</param>
        void ApplyProductLevel(int productLevel, string productLevelName);
    }
}
