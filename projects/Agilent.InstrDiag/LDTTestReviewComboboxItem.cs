/*
 * Wraps one LDT TEST object as a combo box entry, so a list can show the test's localized name
 * beside a status icon. The constructor stores the test and immediately picks the icon from the
 * status of the test's last result, loading it from a PNG embedded in this assembly. ToString
 * supplies the display text, and the implicit conversion lets callers treat a selected item
 * directly as its TEST.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Agilent.LabDeviceToolkit.Xml;
using System.Reflection;

namespace Agilent.InstrDiag
{
    internal class LdtTestReviewComboBoxItem
    {
        /// <summary>
        /// A LDT Test object.
        /// </summary>
        private TEST mTest;

        /// <summary>
        /// Filled once by SetImage during construction; the public setter can replace it
        /// afterwards.
        /// </summary>
        private Image _image;

        #region constructors
        public LdtTestReviewComboBoxItem(TEST test)
        {
            mTest = test;
            // Must follow the assignment of mTest, because the icon choice reads the test's
            // results.
            SetImage();
        }
        #endregion

        /// <summary>
        /// Image to be displayed.
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        #region operators
        /// <summary>
        /// Reads item.Test, so the item itself must not be null.
        /// </summary>
        public static implicit operator TEST(LdtTestReviewComboBoxItem item)
        {
            return item.Test;
        }
        #endregion

        #region overridden Object functions
        public override string ToString()
        {
            // A null test is shown with a marker text instead of a name.
            if (mTest != null)
            {
                return mTest.NameForLocalizedUI;
            }

            return ">>>Corrupt<<<";

        }
        #endregion

        public TEST Test
        {
            get
            {
                return mTest;
            }
        }

        #region helper functions
        private Image GetImage(string resourceName)
        {
            Stream s;
            try
            {
                // Any exception from the lookup is treated the same as a resource that is not
                // found.
                s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            }
            catch
            {
                s = null;
            }
            // A missing resource yields a blank 16×16 bitmap, so the drawing code always gets an
            // image.
            if (s == null)
                return new Bitmap(16, 16);
            else
                return Image.FromStream(s);
        }

        // matches a status item to the image
        private void SetImage()
        {
            // A test with no results reports default(TESTSTATUS), which falls into whichever case
            // matches the enum's zero value.
            TESTSTATUS status = GetTestStatusOfLatestResult();
            // Passed, Done and any unlisted status get the check icon; only the two aborted states
            // and Failed get the x icon.
            switch (status)
            {
                case TESTSTATUS.Passed:
                    Image =
                        GetImage("Agilent.InstrDiag.EmbeddedFiles.ldt_check.png");
                    break;
                case TESTSTATUS.Done:
                    Image = GetImage("Agilent.InstrDiag.EmbeddedFiles.ldt_check.png");
                    break;
                case TESTSTATUS.AbortedbySystem:
                    Image = GetImage("Agilent.InstrDiag.EmbeddedFiles.ldt_x.png");
                    break;
                case TESTSTATUS.Failed:
                    Image = GetImage("Agilent.InstrDiag.EmbeddedFiles.ldt_x.png");
                    break;
                case TESTSTATUS.AbortedbyUser:
                    Image = GetImage("Agilent.InstrDiag.EmbeddedFiles.ldt_x.png");
                    break;
                default:
                    Image = GetImage("Agilent.InstrDiag.EmbeddedFiles.ldt_check.png");
                    break;
            }
        }

        private TESTSTATUS GetTestStatusOfLatestResult()
        {
            if (mTest == null)
                return default(TESTSTATUS);
            if (mTest.RESULTS != null && mTest.RESULTS.Length > 0)
            {
                // The last array element is taken as the latest result; for example, with 3
                // results, index 2 is read.
                return mTest.RESULTS[mTest.RESULTS.Length - 1].TESTSTATUS;
            }
            else
            {
                return default(TESTSTATUS);
            }

        }
        #endregion
    }

}
