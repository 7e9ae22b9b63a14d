/*
 * Event data holding a product level string and an IsApplicable flag that starts false; both are
 * settable, so a handler can change them.
 */
using System;

namespace Agilent.LabDeviceToolkit.Windows.Forms
{
    public class ProductLevelEventArgs: EventArgs
    {
        private bool isApplicable;
        private string productLevel = "";

        public ProductLevelEventArgs(string productLevel)
        {
            this.productLevel = productLevel;
            isApplicable = false;
        }
        public bool IsApplicable
        {
            get { return isApplicable; }
            set { isApplicable = value; }
        }
        public string ProductLevel
        {
            get { return productLevel; }
            set { productLevel = value; }
        }
    }

}
