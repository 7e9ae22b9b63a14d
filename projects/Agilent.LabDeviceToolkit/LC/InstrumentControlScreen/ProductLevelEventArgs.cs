/*
 * Hands a product level string to handlers, which can set IsApplicable to answer back.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
    public class ProductLevelEventArgs : EventArgs
    {
        bool isApplicable;
        string productLevel = "";
        public ProductLevelEventArgs(string productLevel)
        {
            this.productLevel = productLevel;
            // The flag starts false and stays false unless some handler sets it; handlers may also
            // replace ProductLevel.
            this.isApplicable = false;
        }

        public bool IsApplicable
        {
            get { return this.isApplicable; }
            set { this.isApplicable = value; }
        }
        public string ProductLevel
        {
            get { return this.productLevel; }
            set { this.productLevel = value; }
        }
    }
}
