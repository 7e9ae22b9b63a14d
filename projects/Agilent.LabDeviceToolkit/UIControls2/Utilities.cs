/*
 * Finds named controls across the open forms, and reads or writes object members by reflection.
 * The public FindFirstControl walks Application.OpenForms and hands each form to a private
 * depth-first overload. FindLDTUIApplicationControl and FindLDTUIResultControl call it with fixed
 * types and names. The reflection helpers turn a missing member or an exception into false or null
 * instead of throwing. SetAutoScaleMode applies one scaling mode to a tree of containers, children
 * before parent.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.UIControls2
{
    public class Utilities
    {
        /// <summary>
        /// Forms are searched in Application.OpenForms order and the first hit ends the search. The
        /// type must match exactly, so a control of a derived type is not found, and the name
        /// comparison is case-sensitive.
        /// </summary>
        public static Control FindFirstControl(Type type, string name)
        {
            Control result = null;

            foreach (Form frm in Application.OpenForms)
            {
                if (FindFirstControl(frm, type, name, ref result))
                {
                    return result;
                }
            }

            return null;
        }
        public static UIApplication FindLDTUIApplicationControl()
        {
            return FindFirstControl(typeof(UIApplication), "ctrlApplication") as UIApplication;
        }
        public static UIResultControl FindLDTUIResultControl()
        {
            return FindFirstControl(typeof(UIResultControl), "UIResultControl") as UIResultControl;
        }
        /// <summary>
        /// Searches depth-first: the parent itself is tested, then each child in Controls order,
        /// and a child's subtree is searched before its next sibling. On a miss foundControl is
        /// reset to null, so after any false return the ref holds null.
        /// </summary>
        private static bool FindFirstControl(Control parent, Type type, string name, ref Control foundControl)
        {
            if (parent != null)
            {
                if (parent.GetType() == type && parent.Name.Equals(name))
                {
                    foundControl = parent;
                    return true;
                }
                foreach (Control c in parent.Controls)
                {
                    if (c.GetType() == type && c.Name.Equals(name))
                    {
                        foundControl = c;
                        return true;
                    }
                    else
                    {
                        if (FindFirstControl(c, type, name, ref foundControl))
                        {
                            return true;
                        }
                    }
                }
            }

            foundControl = null;
            return false;
        }

        public static bool SetFieldValue(object target, string fieldName, object value)
        {
            if (target == null)
            {
                return false;
            }
            // With these flags GetField finds public and non-public instance fields of the runtime
            // type, but private fields declared in a base class are not returned, so such a name
            // yields false.
            FieldInfo fInfo = target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (null != fInfo)
            {
                // An exception from SetValue, for instance one caused by a value whose type does
                // not fit the field, is swallowed and reported as false.
                try
                {
                    fInfo.SetValue(target, value);
                    return true;
                }
                catch
                {
                }
            }
            return false;
        }
        public static bool SetPropertyValue(object target, string propertyName, object value)
        {
            if (target == null)
            {
                return false;
            }
            PropertyInfo pInfo = target.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (null != pInfo)
            {
                // A property without a setter, or a value of the wrong type, makes SetValue throw;
                // that is caught and reported as false.
                try
                {
                    pInfo.SetValue(target, value, null);
                    return true;
                }
                catch
                {
                }
            }
            return false;
        }
        /// <summary>
        /// These delegate types match the signatures of the two GetPropertyValue overloads below.
        /// </summary>
        public delegate bool GetPropertyDelegate(object target, string propertyName, ref object value);
        public delegate object GetPropertyDelegate2(object target, string propertyName);

        /// <summary>
        /// On any failure value is left as passed in, so the return value, not value, tells whether
        /// a read happened.
        /// </summary>
        public static bool GetPropertyValue(object target, string propertyName, ref object value)
        {
            if (target == null)
            {
                return false;
            }
            PropertyInfo pInfo = target.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (null != pInfo)
            {
                try
                {
                    value = pInfo.GetValue(target, null);
                    return true;
                }
                catch
                {
                }
            }
            return false;
        }

        /// <summary>
        /// A null target, a missing property or a throwing getter yields null.
        /// </summary>
        public static object GetPropertyValue(object target, string propertyName)
        {
            if (target == null)
            {
                return null;
            }
            PropertyInfo pInfo = target.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

            if (null != pInfo)
            {
                try
                {
                    return pInfo.GetValue(target, null);
                }
                catch
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Sets all containers AutoScaleMode to Dpi
        /// 
        /// This should be done for all forms and containers after setting all Controls Parents. For example after InitializeComponents();
        /// </summary>
        public static void SetCorrectAutoScaleMode(ContainerControl parent)
        {
            SetAutoScaleMode(parent, AutoScaleMode.Dpi);
        }

        /// <summary>
        /// Sets all containers AutoScaleMode to autoScaleMode
        /// 
        /// This should be done for all forms and containers after setting all Controls Parents. For example after InitializeComponents();
        /// Root Elements need setting to AutoScaleMode.Dpi.
        /// </summary>
        public static void SetAutoScaleMode(ContainerControl parent, AutoScaleMode autoScaleMode)
        {
            if (parent == null)
            {
                return;
            }
            // Recursion goes only through children that are ContainerControls; containers nested
            // inside a plain Panel or GroupBox are not reached, because those are not
            // ContainerControls themselves.
            foreach (Control c in parent.Controls)
            {
                if (c is ContainerControl)
                {
                    SetAutoScaleMode(c as ContainerControl, autoScaleMode);
                }
            }
            // The parent is set after its children, so every nested container has its mode before
            // the outer one changes.
            parent.AutoScaleMode = autoScaleMode;
        }
    }
}
