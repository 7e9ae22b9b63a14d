/*
 * Serializable feature record whose title falls back to the name when null or empty, and whose
 * unlock flag can change later.
 */
using System;
using Agilent.InstrDiag.Common;

namespace Agilent.InstrDiag.Ctrl
{
    [Serializable]
    public class LabFeature : ILabFeature
    {
        #region public

        public LabFeature(string name, string title, bool isUnlocked)
        {
            Name = name;
            Title = string.IsNullOrEmpty(title) ? name : title;
            IsUnlocked = isUnlocked;
        }

        #endregion
        #region ILabFeature implementation

        public string Name
        {
            get;
            private set;
        }

        public string Title
        {
            get;
            private set;
        }

        /// <summary>
        /// This is the only property with a public setter, so a feature can be unlocked or locked
        /// after construction while Name and Title stay fixed.
        /// </summary>
        public bool IsUnlocked
        {
            get;
            set;
        }

        #endregion
    }
}
