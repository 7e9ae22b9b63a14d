/*
 * Stores each property value in a dictionary keyed by name, together with a flag recording whether
 * it was changed. PropertyChanged is raised whenever a stored value is added or differs from the
 * one kept. Derived data classes route their getters and setters through GetPropertyValue and
 * SetPropertyValue, so GetIsSet, GetIsModified and SetAllModified see every property handled that
 * way.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class CustomContainerDataBase : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A key is present only once the property has been assigned at least once.
        /// </summary>
        protected Dictionary<string, PropertyValue> propertyValues;

        public CustomContainerDataBase()
        {
            propertyValues = new Dictionary<string, PropertyValue>();
        }


        public virtual bool GetIsModified(string propertyName)
        {
            return propertyValues.ContainsKey(propertyName) ? propertyValues[propertyName].Modified : false;
        }

        public virtual bool GetIsSet(string propertyName)
        {
            return propertyValues.ContainsKey(propertyName);
        }

        /// <summary>
        /// Changes only the flags, not the values or the set of keys; properties never assigned
        /// stay unset.
        /// </summary>
        public void SetAllModified(bool modified)
        {
            foreach (string key in propertyValues.Keys)
            {
                propertyValues[key].Modified = modified;
            }
        }

        internal void Reset()
        {
            propertyValues.Clear();
        }

        /// <summary>
        /// The first assignment always adds an entry flagged modified and raises the event, even
        /// for a default value such as 0. Later assignments convert the stored and the new value to
        /// T and compare them, so assigning an equal int leaves the entry and its flag untouched.
        /// </summary>
        protected void SetPropertyValue<T>(string propertyName, object value) where T : System.IComparable
        {
            if (!propertyValues.ContainsKey(propertyName))
            {
                propertyValues.Add(propertyName, new PropertyValue(value, true));
                RaisePropertyChanged(propertyName);
            }
            else
            {
                if ((propertyValues[propertyName] == null && value != null) ||
                    !(Convert<T>(propertyValues[propertyName].Value).Equals(Convert<T>(value))))
                {
                    propertyValues[propertyName].Value = value;
                    propertyValues[propertyName].Modified = true;
                    RaisePropertyChanged(propertyName);
                }
            }
        }

        /// <summary>
        /// An unassigned name gives default(T): 0 for int, null for string.
        /// </summary>
        public T GetPropertyValue<T>(string propertyName)
        {
            if (!propertyValues.ContainsKey(propertyName))
            {
                return default(T);
            }

            return Convert<T>(propertyValues[propertyName].Value);
        }

        protected T Convert<T>(object value)
        {
            return (T)System.Convert.ChangeType(value, typeof(T));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate first means that a handler removed between the check and the
            // call cannot leave it null.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected class PropertyValue
        {
            public bool Modified { set; get; }
            public object Value { set; get; }

            public PropertyValue(object value, bool modified)
            {

                Modified = modified;
                Value = value;
            }
        }

    }
}
