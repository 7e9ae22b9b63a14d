namespace Agilent.LabDeviceToolkit
{
    /// <summary>
    /// Interface for providing custom actions for a module
    /// </summary>
    public interface ICustomActionItems
    {
        /// <summary>
        /// This method is called by the module manager while putting the module tree together.
        /// </summary>
        NotifyingList<LdtUIAction> CustomActionItems
        {
            // The returned list is a NotifyingList, so the manager can react when items change
            // after the tree is built.
            get;
        }
    }
}
