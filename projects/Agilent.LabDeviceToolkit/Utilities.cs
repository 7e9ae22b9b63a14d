namespace Agilent.LabDeviceToolkit
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Utilities for Reflection call
    /// Use late binding to avoid dependency on Automation BOM assembly.
    /// </summary>
    internal class Utilities
    {
        /// <summary>
        /// Function pointer definition to delegate property call.
        /// </summary>
        /// <param name="target">instance of the object to be reflected.</param>
        /// <param name="propertyName">name of the property to be get.</param>
        /// <param name="value">value of the property to be get.</param>
        /// <returns>true if value retrieved false otherwise.</returns>
        public delegate bool GetPropertyDelegate(object target, string propertyName, ref object value);
        public delegate object GetPropertyDelegate2(object target, string propertyName);

        /// <summary>
        /// Sets a property by name on an object whose type is not referenced at compile time.
        /// Returns false for a null target, a name not found, or any exception from SetValue, such
        /// as a read-only property, a wrong value type or a throwing setter. The exception itself
        /// is discarded.
        /// </summary>
        public static bool SetPropertyValue(object target, string propertyName, object value)
        {
            if (target == null)
            {
                return false;
            }

            // NonPublic lets private and protected instance properties match, but static ones
            // never do. A null name or an ambiguous match throws here, outside the try, and
            // reaches the caller.
            PropertyInfo property = target.GetType().GetProperty(
                                            propertyName, 
                                            BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

            if (null != property)
            {
                try
                {
                    property.SetValue(target, value, null);
                    return true;
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Add event to the object events.
        /// </summary>
        /// <param name="target">instance of the object.</param>
        /// <param name="eventName">name of the event to be set.</param>
        /// <param name="value">delegate of the event.</param>
        /// <returns>true is event handler gets added false otherwise.</returns>
        public static bool AddEventHandler(object target, string eventName, Delegate value)
        {
            if (target == null)
            {
                return false;
            }

            // Lookup rules match the property helpers: instance events of any visibility. A null
            // name or an ambiguous match throws outside the try.
            EventInfo property = target.GetType().GetEvent(
                                            eventName, 
                                            BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

            if (null != property)
            {
                try
                {
                    // The delegate must be of the event's handler type. A mismatch throws inside
                    // the try, and the method returns false.
                    property.AddEventHandler(target, value);
                    return true;
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Removes the event handler.
        /// </summary>
        /// <param name="target">instance of the object.</param>
        /// <param name="eventName">name of the event to be removed.</param>
        /// <param name="value">delegate of the event to be removed.</param>
        /// <returns>true is event handler removed false otherwise.</returns>
        public static bool RemoveEventHandler(object target, string eventName, Delegate value)
        {
            if (target == null)
            {
                return false;
            }

            EventInfo property = target.GetType().GetEvent(
                                            eventName,
                                            BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

            if (null != property)
            {
                try
                {
                    // Removing a delegate that was never attached does not throw, so true here
                    // does not prove a handler was detached.
                    property.RemoveEventHandler(target, value);
                    return true;
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Get value of the property.
        /// </summary>
        /// <param name="target">instance of class/object.</param>
        /// <param name="propertyName">name of the property that need to be queried.</param>
        /// <param name="value">value of the property.</param>
        /// <returns>true if value retrieved; false otherwise.</returns>
        public static bool GetPropertyValue(
                                object target, 
                                string propertyName, 
                                ref object value)
        {
            if (target == null)
            {
                return false;
            }

            PropertyInfo property = target.GetType().GetProperty(
                                                        propertyName, 
                                                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

            if (null != property)
            {
                try
                {
                    // On any failure, value keeps whatever the caller passed in, so check the
                    // return value before using it.
                    value = property.GetValue(target, null);
                    return true;
                }
                catch
                {
                }
            }

            return false;
        }

        /// <summary>
        /// Form without an out flag. A null target gives null, and an exception from the getter,
        /// such as on an indexed property, is swallowed.
        /// </summary>
        public static object GetPropertyValue(
                                object target,
                                string propertyName)
        {
            if (target == null)
            {
                return null;
            }

            PropertyInfo property = target.GetType().GetProperty(
                                                        propertyName,
                                                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic);

            if (null != property)
            {
                try
                {
                    return property.GetValue(target, null);
                }
                catch
                {
                }
            }

            return null;
        }
    }
}
