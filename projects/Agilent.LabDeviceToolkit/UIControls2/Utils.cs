/*
 * Finds the module on a device driver whose type matches a regular expression. If exactly one
 * module matches, it is returned directly. If several match, the user picks one in a modal
 * selection dialog. When nothing matches, the user cancels, or the input is missing, the result is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;
namespace Agilent.LabDeviceToolkit.UIControls2
{
    public class Utils
    {
        /// <summary>
        /// Uses the dialog's own caption and prompt.
        /// </summary>
        public static LC1100Module FindLCModuleOfType(IxteVexDevDrv devDrv, string moduleType)
        {
            return FindLCModuleOfType(devDrv, moduleType, null, null);

        }
        public static LC1100Module FindLCModuleOfType(IxteVexDevDrv devDrv, string moduleType, string caption, string prompt)
        {
            // A null driver, a null module list or an empty pattern gives null without showing the
            // dialog.
            if ((devDrv != null) && (devDrv.Modules != null))
            {
                if (!string.IsNullOrEmpty(moduleType))
                {
                    List<LC1100Module> modules = new List<LC1100Module>();
                    // moduleType is treated as a regex pattern, not a literal. Every "-R" is
                    // removed from the type before matching, so the pattern ^AB1$ matches the type
                    // AB1-R.
                    System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex(moduleType);
                    foreach (LC1100Module lc in devDrv.Modules)
                    {
                        if (regEx.IsMatch(lc.ModuleType.Replace("-R", "")))
                        {
                            modules.Add(lc);
                        }
                    }
                    // One match is returned without a dialog and no match gives null; only two or
                    // more matches reach the dialog.
                    if (1 == modules.Count)
                    {
                        return modules[0];
                    }
                    else if (0 == modules.Count)
                    {
                        return null;
                    }
                    Agilent.LabDeviceToolkit.Windows.Forms.ModuleSelectionBox mpump = new Agilent.LabDeviceToolkit.Windows.Forms.ModuleSelectionBox();
                    if (!string.IsNullOrEmpty(caption))
                    {
                        mpump.Caption = caption;
                    }

                    if (!string.IsNullOrEmpty(prompt))
                    {
                        mpump.Prompt = prompt;
                    }

                    mpump.DeviceDriver = devDrv;
                    // The dialog offers only the matching modules, not every module on the driver.
                    mpump.Modules = modules;
                    try
                    {
                        // Any result other than OK falls through to null, and the dialog is
                        // disposed in either case.
                        if (System.Windows.Forms.DialogResult.OK == mpump.ShowDialog())
                        {
                            return mpump.SelectedModule;
                        }
                    }
                    finally
                    {
                        mpump.Dispose();
                    }
                }
            }
            return null;
        }
    }
}
