using System.Diagnostics.Contracts;


namespace Agilent.InstrDiag.Common
{
    /// <summary> Interface providing a Lab feature view for the srevices  </summary>
    public interface ILabFeature
    {
        /// <summary>
        /// Name, title and whether the feature is unlocked, as seen by the services.
        /// </summary>
        string Name { get;}
        string Title { get;  }
        bool IsUnlocked { get; }
       
       
    }
}
