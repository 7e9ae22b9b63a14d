/*
 * Wraps a rack setting value together with a JSON key and flags that tell whether it was ever
 * assigned. Assigning Value, directly or through the implicit conversion from T, sets Modified and
 * IsDefined; only the public setters or Initialize clear them. OdfRackItemBase omits optional
 * wrappers while IsDefined is false.
 */
using System;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class RackProperty
    {
        protected bool modified;
        protected bool isDefined;
        protected string jsonName;

        public RackProperty()
        {
            this.Initialize(String.Empty);
        }

        public RackProperty(string jsonName)
        {
            this.Initialize(jsonName);
        }

        protected void Initialize(string jsonName)
        {
            this.jsonName = jsonName;
            this.modified = false;
            this.isDefined = false;
        }

        public bool Modified
        {
            get { return this.modified;}
            set { this.modified = value; }
        }

        public bool IsDefined
        {
            get { return this.isDefined; }
            set { this.isDefined = value; }
        }

        public string JsonName
        {
            get { return this.jsonName; }
            set { this.jsonName = value; }
        }
    }

    public class RackProperty<T> : RackProperty
    {
        private T value;

        public RackProperty()
        {
            this.Initialize(String.Empty);
        }

        /// <summary>
        /// The base parameterless constructor runs first and sets an empty JsonName; this
        /// Initialize then stores jsonName and resets the value.
        /// </summary>
        public RackProperty(string jsonName)
        {
            this.Initialize(jsonName);
        }

        private void Initialize(string jsonName)
        {
            base.Initialize(jsonName);

            this.value = default(T);
        }

        public static implicit operator T(RackProperty<T> rackProperty)
        {
            return rackProperty.Value;
        }

        /// <summary>
        /// Assigning a plain T builds a new wrapper that is marked defined even for default(T) and
        /// has an empty JsonName, so the old instance and its JsonName are replaced.
        /// </summary>
        public static implicit operator RackProperty<T>(T value)
        {
            RackProperty<T> rackProperty = new RackProperty<T>();
            rackProperty.Value = value;
            return rackProperty;
        }

        public T Value 
        { 
            get { return this.value; }
            set
            {
                this.value = value;
                this.modified = true;
                this.isDefined = true;
            }
        }
    }

}
