/*
 * Holds the images a tree uses for its root node and for test states: in progress, error,
 * completed, warning and stopped. The default constructor fills most of these slots from
 * ThemeResources, while the second constructor takes every image from the caller. Each setter
 * compares by reference. It calls the inherited RegisterUpdate with the property name only when a
 * different Image object is assigned.
 */
using System.Drawing;

using Agilent.LabDeviceToolkit.Windows.Forms.Theme;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class AutomationTreeImagesStyle : LdtStyleComponent
    {
        private Image _testInProgress;
        private Image _testError;
        private Image _testCompleted;
        private Image _testWarning;
        private Image _testStopped;
        private Image _root;

        /// <summary>
        /// Takes five of the six images from ThemeResources. TestInProgress is not assigned here
        /// and stays null until a caller sets it.
        /// </summary>
        public AutomationTreeImagesStyle()
        {
            _root = ThemeResources.TreeDefault_Root;
            _testError = ThemeResources.TreeDefault_Error;
            _testCompleted = ThemeResources.TreeDefault_Completed;
            _testStopped = ThemeResources.TreeDefault_Stop;
            _testWarning = ThemeResources.TreeDefault_Warning;
        }

        /// <summary>
        /// Stores each argument as given with no null checks, so any slot may end up null. The
        /// parameter order (completed, error, in progress, stopped, warning, root) differs from the
        /// field order, so positional arguments must follow this order.
        /// </summary>
        public AutomationTreeImagesStyle(Image testCompleted,
            Image testError,
            Image testInProgress,
            Image testStopped,
            Image testWarning,
            Image root)
        {
            _testCompleted = testCompleted;
            _testError = testError;
            _testInProgress = testInProgress;
            _testStopped = testStopped;
            _testWarning = testWarning;
            _root = root;
        }

        public Image TestInProgress
        {
            get
            {
                return _testInProgress;
            }
            set
            {
                // Image is compared by reference, so a freshly loaded Image of the same picture
                // still counts as a change and is reported.
                if (value != _testInProgress)
                {
                    _testInProgress = value;
                    RegisterUpdate("TestInProgress");
                }
            }
        }

        public Image TestError
        {
            get
            {
                return _testError;
            }
            set
            {
                if (value != _testError)
                {
                    _testError = value;
                    RegisterUpdate("TestError");
                }
            }
        }

        public Image TestCompleted
        {
            get
            {
                return _testCompleted;
            }
            set
            {
                if (value != _testCompleted)
                {
                    _testCompleted = value;
                    RegisterUpdate("TestCompleted");
                }
            }
        }

        public Image TestWarning
        {
            get
            {
                return _testWarning;
            }
            set
            {
                if (value != _testWarning)
                {
                    _testWarning = value;
                    RegisterUpdate("TestWarning");
                }
            }
        }

        public Image TestStopped
        {
            get
            {
                return _testStopped;
            }
            set
            {
                if (value != _testStopped)
                {
                    _testStopped = value;
                    RegisterUpdate("TestStopped");
                }
            }
        }

        public Image Root
        {
            get
            {
                return _root;
            }
            set
            {
                if (value != _root)
                {
                    _root = value;
                    RegisterUpdate("Root");
                }
            }
        }
    }
}
