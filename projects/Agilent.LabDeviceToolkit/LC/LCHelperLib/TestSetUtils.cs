/*
 * Checks a TEST definition against the LC1100Module objects found on a system. It reads the
 * required and excluded module lists from the test's TEST_SPECIFIC.GENERAL section. It reports
 * which required entries have no matching module, and whether a given module falls under an
 * exclusion. Each check has a TEST-taking overload that reads the list through a null-tolerant
 * getter and passes it to the list-taking overload, so a test with missing nested sections counts
 * as having no list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;
using System.Text.RegularExpressions;

namespace Agilent.LabDeviceToolkit.LC.LCHelperLib
{
    public class TestSetUtils
    {
        public static Boolean IsExcludedModule(LC1100Module module, TEST test)
        {
            var excludedModules = GetExcludedModules(test);
            return IsExcludedModule(module, excludedModules);
        }

        /// <summary>
        /// A null module or a null exclusion list counts as not excluded. Otherwise the module is
        /// excluded as soon as any entry's IsMatch accepts its type, original type and firmware
        /// revision.
        /// </summary>
        public static Boolean IsExcludedModule(LC1100Module module, ExcludedModule[] excludedModules)
        {
            if (module == null)
                return false;
            if (excludedModules == null)
                return false;

            foreach (var excludedModule in excludedModules)
                if (excludedModule.IsMatch(module.ModuleType, module.ModuleTypeOriginal, module.ModuleFWRevision))
                    return true;

            return false;
        }

        public static String[] GetMissingRequiredModules(List<LC1100Module> lcModules, TEST test)
        {
            return GetMissingRequiredModules(lcModules, GetRequiredModules(test));
        }

        /// <summary>
        /// Each present module can satisfy only one required entry. With requirements "DAD" and
        /// "DAD" and a single DAD module, the first entry consumes the module and the second is
        /// reported missing. Returns null, not an empty array, when nothing is missing or there are
        /// no requirements.
        /// </summary>
        public static String[] GetMissingRequiredModules(List<LC1100Module> lcModules, String[] requiredModules)
        {
            if (requiredModules == null)
                return null; // no required modules 

            // Removal works on this copy, so the caller's list is left unchanged.
            var presentModules = new List<LC1100Module>();
            presentModules.AddRange(lcModules.ToArray());

            List<String> missingModules = null;

            foreach (var req in requiredModules)
            {
                // Each requirement is a regular expression that can match anywhere in ModuleType
                // unless the entry supplies its own anchors.
                Regex moduleExp = new Regex(req);
                Boolean matched = false; // flag to check if match was found
                for (int i = 0; i < presentModules.Count; i++)
                {
                    if (moduleExp.IsMatch(presentModules[i].ModuleType))
                    {
                        matched = true;
                        presentModules.RemoveAt(i);
                        break; // move on to the next required module name
                    }
                }
                if (!matched)
                {
                    if (missingModules == null)
                        missingModules = new List<String>();
                    missingModules.Add(req);
                }
            }

            if (missingModules != null)
                return missingModules.ToArray();
            else
                return null;
        }

        /// <summary>
        /// Returns null when the test or either nested section is null.
        /// </summary>
        public static ExcludedModule[] GetExcludedModules(TEST test)
        {
            if (test != null && test.TEST_SPECIFIC != null && test.TEST_SPECIFIC.GENERAL != null)
                return test.TEST_SPECIFIC.GENERAL.EXCLUDED_MODULES;
            return null;
        }

        public static String[] GetRequiredModules(TEST test)
        {
            if (test != null && test.TEST_SPECIFIC != null && test.TEST_SPECIFIC.GENERAL != null)
                return test.TEST_SPECIFIC.GENERAL.REQUIRED_MODULES;
            return null;
        }
    }
}
