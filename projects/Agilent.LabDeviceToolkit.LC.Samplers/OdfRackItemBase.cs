/*
 * Turns the public properties of a rack item into JSON text by reflection, and copies values from
 * a CustomContainerDataBase source into its RackProperty wrappers. PropertiesToJSONSnipsel walks
 * the properties once and builds a key-to-value dictionary, using the attributes from
 * JSONClassHelpers to pick a key, an array slot or a nested object. PropertiesToJSONObjects
 * renders each entry as a "key" : value fragment, and PropertiesToJSON joins them with commas and
 * leaves the outer braces to the caller. Nested objects and lists recurse back into
 * PropertiesToJSON. Initialize should run before serializing, because non-optional wrappers are
 * read without a null check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
    public class OdfRackItemBase
    {
        public OdfRackItemBase()
        {
        }

        /// <summary>
        /// Gives every public property typed exactly RackProperty&lt;int&gt;, &lt;bool&gt;,
        /// &lt;string&gt; or &lt;double&gt; a fresh, undefined wrapper with an empty JsonName.
        /// Properties of other types, including other RackProperty&lt;T&gt; or subclasses, keep
        /// their value. Existing wrappers are replaced too, so calling this after values were set
        /// discards them.
        /// </summary>
        protected void Initialize()
        {
            foreach (PropertyInfo info in this.GetType().GetProperties())
            {
                if (info.PropertyType == typeof(RackProperty<int>))
                {
                    info.SetValue(this, new RackProperty<int>());
                    continue;
                }

                if (info.PropertyType == typeof(RackProperty<bool>))
                {
                    info.SetValue(this, new RackProperty<bool>());
                    continue;
                }

                if (info.PropertyType == typeof(RackProperty<string>))
                {
                    info.SetValue(this, new RackProperty<string>());
                    continue;
                }

                if (info.PropertyType == typeof(RackProperty<double>))
                {
                    info.SetValue(this, new RackProperty<double>());
                    continue;
                }
            }
        }

        /// <summary>
        /// Finds the first public property of target named propertyName and reads its
        /// LimitAttribute through the PropertyInfo overload. With a null target, an unknown name or
        /// no attribute it returns false, and the bounds stay at double.MinValue and
        /// double.MaxValue, so callers can still compare against them.
        /// </summary>
        public bool HasLimits(object target, string propertyName, out double lowerLimit, out double upperLimit)
        {
            lowerLimit = double.MinValue;
            upperLimit = double.MaxValue;

            if (target == null)
                return false;

            foreach (PropertyInfo info in target.GetType().GetProperties())
            {
                if (info.Name == propertyName)
                {
                    return this.HasLimits(info, out lowerLimit, out upperLimit);
                }
            }

            return false;
        }

        protected bool HasLimits(PropertyInfo propertyInfo, out double lowerLimit, out double upperLimit)
        {
            lowerLimit = double.MinValue;
            upperLimit = double.MaxValue;

            if (propertyInfo == null)
                return false;

            if (propertyInfo.IsDefined(typeof(LimitAttribute), true))
            {
                object[] attributes = propertyInfo.GetCustomAttributes(typeof(LimitAttribute), true);
                if (attributes.Length > 0)
                {
                    LimitAttribute limitAttribute = attributes[0] as LimitAttribute;
                    lowerLimit = limitAttribute.LowerLimit;
                    upperLimit = limitAttribute.UpperLimit;

                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// A null target or an unknown name counts as optional here, while the PropertyInfo
        /// overload treats a null PropertyInfo as required.
        /// </summary>
        public bool IsOptional(object target, string propertyName)
        {
            if (target == null)
                return true;

            foreach (PropertyInfo info in target.GetType().GetProperties())
            {
                if (info.Name == propertyName)
                {
                    return this.IsOptional(info);
                }
            }

            return true;
        }

        protected bool IsOptional(PropertyInfo propertyInfo)
        {
            if (propertyInfo == null)
                return false;
            
            if (propertyInfo.IsDefined(typeof(OptionalAttribute), true))
            {
                return true;
            }

            return false;
        }

        protected object GetAttribute(MemberInfo memberInfo, Type typeOfAttribute)
        {
            if (memberInfo == null)
                return null;

            object[] attributes = memberInfo.GetCustomAttributes(typeOfAttribute, true);
            if (attributes.Length > 0)
            {
                return attributes[0];
            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive linear search over the public instance and static properties of
        /// the runtime type; the first match wins.
        /// </summary>
        protected PropertyInfo GetPropertyInfo(object target, string propertyName)
        {
            if (target == null)
                return null;

            foreach (PropertyInfo info in target.GetType().GetProperties())
            {
                if (info.Name == propertyName)
                {
                    return info;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies one source value into target.Value by reflection. The optional check looks for
        /// targetPropertyName among the RackProperty&lt;T&gt; instance's own properties (Value,
        /// Modified, IsDefined, JsonName), and the name-based IsOptional answers true when the name
        /// is not found there.
        /// </summary>
        protected bool SetPropertyValue<T>(RackProperty<T> target, string targetPropertyName, CustomContainerDataBase source, string sourcePropertyName)
        {
            if (target == null)
                return false;
            
            bool optional = this.IsOptional(target, targetPropertyName);

            // The write goes through the Value setter, which also sets Modified and IsDefined, so
            // even a default(T) written below marks the wrapper as defined.
            PropertyInfo targetPropertyInfo = this.GetPropertyInfo(target, "Value");
            // A null source or an unknown source property throws a plain Exception, unlike a null
            // target, which just returns false.
            if (targetPropertyInfo == null || source == null)
                throw new Exception(string.Format("Target property '{0}' does not exist or source is null.", targetPropertyName));

            PropertyInfo sourcePropertyInfo = this.GetPropertyInfo(source, sourcePropertyName);
            if (sourcePropertyInfo == null)
                throw new Exception(string.Format("Source property '{0}' does not exist.", sourcePropertyName));

            // Required path: an unset source still overwrites the target with default(T) (0, false
            // or null) and reports true.
            if (optional == false)
            {
                T value = source.GetIsSet(sourcePropertyName)
                    ? source.GetPropertyValue<T>(sourcePropertyName)
                    : default(T);
                
                targetPropertyInfo.SetValue(target, value);
                return true;
            }
            else
            {
                // Optional path: an unset source leaves the wrapper untouched and returns false,
                // so a wrapper never assigned keeps IsDefined false and the serializer omits it.
                if (source.GetIsSet(sourcePropertyName))
                {
                    targetPropertyInfo.SetValue(target, source.GetPropertyValue<T>(sourcePropertyName));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the caller-supplied value, not one read from source; source and
        /// sourcePropertyName only decide whether an optional target is written. Returns false when
        /// the property is missing, source is null, or the source of an optional target is unset.
        /// </summary>
        protected bool SetPropertyValue<T>(object target, string targetPropertyName, CustomContainerDataBase source, string sourcePropertyName, T value)
        {
            PropertyInfo targetPropertyInfo = this.GetPropertyInfo(target, targetPropertyName);
            if (targetPropertyInfo == null || source == null)
                return false;

            if (this.IsOptional(targetPropertyInfo) == false)
            {
                targetPropertyInfo.SetValue(target, value);
                return true;
            }
            else
            {
                if (source.GetIsSet(sourcePropertyName))
                {
                    targetPropertyInfo.SetValue(target, value);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds key-to-value pairs for one object. Values are already JSON text (quoted strings,
        /// "{...}" or "[...]"), boxed numbers, or int[] and double[] that PropertiesToJSONObjects
        /// renders later. Properties without any JSON attribute are read but never added.
        /// </summary>
        protected Dictionary<string, object> PropertiesToJSONSnipsel(object target)
        {
            Dictionary<string, object> snipsel = new Dictionary<string, object>();

            if (target == null)
                return snipsel;

            foreach (PropertyInfo info in target.GetType().GetProperties())
            {
                object value;
                
                JSONObjectAttribute attribute = this.GetAttribute(info, typeof(JSONObjectAttribute)) as JSONObjectAttribute;
                // A property with JSONObjectAttribute becomes a nested object or array and skips
                // all the rack-property handling below; Dictionary.Add throws if two such
                // properties share a JsonName.
                if (attribute != null)
                {
                    value = info.GetValue(target);
                    string json = string.Empty;

                    // List<T> is invariant, so each list type needs its own exact check. A list of
                    // any other element type reaches the final else branch, where the List's own
                    // properties carry no JSON attributes, so nothing is written.
                    if (value is List<OdfRackItemBase>)
                    {
                        json = this.CompileAndAddListItems<OdfRackItemBase>(value, attribute.JsonName, snipsel);
                    }
                    else if (value is List<OdfSamplerAfracoRack.Location>)
                    {
                        json = this.CompileAndAddListItems<OdfSamplerAfracoRack.Location>(value, attribute.JsonName, snipsel);
                    }
                    else if (value is List<OdfSamplerAfracoRack.Plate>)
                    {
                        json = this.CompileAndAddListItems<OdfSamplerAfracoRack.Plate>(value, attribute.JsonName, snipsel);
                    }
                    else if (value is RackProperty<OdfSamplerAfracoRack.Plate>)
                    {
                        // A Plate inside a RackProperty is unwrapped to its Value; a null Plate,
                        // or one with nothing to serialize, gives empty text and the key is left
                        // out.
                        json = this.PropertiesToJSON((value as RackProperty<OdfSamplerAfracoRack.Plate>).Value);
                        if (string.IsNullOrEmpty(json) == false)
                            snipsel.Add(attribute.JsonName, string.Format("{{{0}}}", json));
                    }
                    else if (value is List<OdfSamplerAfracoRack.Grid>)
                    {
                        json = this.CompileAndAddListItems<OdfSamplerAfracoRack.Grid>(value, attribute.JsonName, snipsel);
                    }
                    else if (value is List<OdfSamplerAfracoRack.ReferenceMark>)
                    {
                        json = this.CompileAndAddListItems<OdfSamplerAfracoRack.ReferenceMark>(value, attribute.JsonName, snipsel);
                    }
                    else
                    {
                        // Any other object, including a null value, is serialized by its own
                        // properties and wrapped in braces; empty output leaves the key out.
                        json = this.PropertiesToJSON(value);
                        if (string.IsNullOrEmpty(json) == false)
                            snipsel.Add(attribute.JsonName, string.Format("{{{0}}}", json));
                    }
                    
                    continue;
                }

                // Only properties whose type derives directly from RackProperty, that is
                // RackProperty<X> itself, go on; a plain RackProperty or a subclass of
                // RackProperty<X> has another base type and is skipped.
                if (info.PropertyType.BaseType != typeof(RackProperty))
                    continue;

                // if the property is optional and not defined then not serialize it
                if (this.IsOptional(info))
                {
                    object o = info.GetValue(target);
                    if (o == null)
                        continue;
                    
                    RackProperty rackProperty = o as RackProperty;
                    // An optional wrapper is written only once IsDefined is set, which the Value
                    // setter, the implicit conversion from T and the public IsDefined setter do.
                    if (rackProperty == null || rackProperty.IsDefined == false)
                        continue;
                }

                // Required wrappers are read without a null check, so each must hold an instance,
                // as Initialize provides for the four basic types.
                if (info.PropertyType == typeof(RackProperty<int>))
                {
                    RackProperty<int> rackProperty = (RackProperty<int>)info.GetValue(target);
                    value = rackProperty.Value;
                }
                else if (info.PropertyType == typeof(RackProperty<double>))
                {
                    RackProperty<double> rackProperty = (RackProperty<double>)info.GetValue(target); 
                    value = rackProperty.Value;
                }
                else if (info.PropertyType == typeof(RackProperty<bool>))
                {
                    RackProperty<bool> rackProperty = (RackProperty<bool>)info.GetValue(target); 
                    // Booleans are written as 1 or 0, not as true or false.
                    value = rackProperty.Value ? 1 : 0;
                }
                else if (info.PropertyType == typeof(RackProperty<string>))
                {
                    RackProperty<string> rackProperty = (RackProperty<string>)info.GetValue(target);
                    // Backslashes and quotes inside the value are escaped before the text is
                    // wrapped in quotes.
                    value = string.Format("\"{0}\"", (rackProperty.Value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\""));
                }
                else
                {
                    // Any other RackProperty<X> keeps the wrapper object itself as the value.
                    value = info.GetValue(target);
                }

                // The first attribute kind found wins, so a property with JSONSimpleValueAttribute
                // never goes into an array. When two properties share a JsonName, the one later in
                // reflection order overwrites the earlier.
                if (info.IsDefined(typeof(JSONSimpleValueAttribute), true))
                {
                    object[] attributes = info.GetCustomAttributes(typeof(JSONSimpleValueAttribute), true);
                    if (attributes.Length > 0)
                    {
                        JSONSimpleValueAttribute simpleValueAttribute = attributes[0] as JSONSimpleValueAttribute;
                        
                        if (snipsel.ContainsKey(simpleValueAttribute.JsonName) == false)
                        {
                            snipsel.Add(simpleValueAttribute.JsonName, value);
                        }
                        else
                        {
                            snipsel[simpleValueAttribute.JsonName] = value;
                        }
                    }
                    continue;
                }

                if (info.IsDefined(typeof(JSONIntArrayAttribute), true))
                {
                    object[] attributes = info.GetCustomAttributes(typeof(JSONIntArrayAttribute), true);
                    if (attributes.Length > 0)
                    {
                        JSONIntArrayAttribute simpleValueAttribute = attributes[0] as JSONIntArrayAttribute;

                        // An existing array under this key grows to Position + 1 when it is too
                        // short, and then the slot is filled. Example: positions 2 then 0 give
                        // [0,0,a] and then [b,0,a]; the reverse order gives [b] and then [b,0,a].
                        // The result does not depend on property order, and slots no property
                        // fills stay 0.
                        if (snipsel.ContainsKey(simpleValueAttribute.JsonName) == true)
                        {
                            int[] intArray = snipsel[simpleValueAttribute.JsonName] as int[];
                            if (((int[])snipsel[simpleValueAttribute.JsonName]).Length < simpleValueAttribute.Position + 1)
                            {
                                Array.Resize<int>(ref intArray, simpleValueAttribute.Position + 1);
                            }
                            // Convert.ToInt32 rounds a double to the nearest integer with ties to
                            // even, so 2.5 becomes 2; a bool wrapper already arrives as 1 or 0.
                            intArray[simpleValueAttribute.Position] = Convert.ToInt32(value);
                            snipsel[simpleValueAttribute.JsonName] = intArray;
                        }
                        else
                        {
                            // The first entry is placed at its Position, so a first entry at
                            // position 2 ends up as [0,0,v].
                            int[] intArray = new int[simpleValueAttribute.Position + 1];
                            intArray[simpleValueAttribute.Position] = Convert.ToInt32(value);
                            snipsel.Add(simpleValueAttribute.JsonName, intArray);
                        }
                    }
                    continue;
                }

                if (info.IsDefined(typeof(JSONDoubleArrayAttribute), true))
                {
                    object[] attributes = info.GetCustomAttributes(typeof(JSONDoubleArrayAttribute), true);
                    if (attributes.Length > 0)
                    {
                        JSONDoubleArrayAttribute simpleValueAttribute = attributes[0] as JSONDoubleArrayAttribute;

                        // Works like the int array case with double[]; unfilled slots stay 0 and
                        // are rendered as 0.0.
                        if (snipsel.ContainsKey(simpleValueAttribute.JsonName) == true)
                        {
                            double[] doubleArray = snipsel[simpleValueAttribute.JsonName] as double[];
                            if (((double[])snipsel[simpleValueAttribute.JsonName]).Length < simpleValueAttribute.Position + 1)
                            {
                                Array.Resize<double>(ref doubleArray, simpleValueAttribute.Position + 1);
                            }
                            doubleArray[simpleValueAttribute.Position] = Convert.ToDouble(value);
                            snipsel[simpleValueAttribute.JsonName] = doubleArray;
                        }
                        else
                        {
                            // Same rule as the int arrays: the first entry is placed at its
                            // Position.
                            double[] doubleArray = new double[simpleValueAttribute.Position + 1];
                            doubleArray[simpleValueAttribute.Position] = Convert.ToDouble(value);
                            snipsel.Add(simpleValueAttribute.JsonName, doubleArray);
                        }
                    }
                    continue;
                }
            }

            return snipsel;
        }

        /// <summary>
        /// Joins the fragments with commas and strips trailing commas. The result has no outer
        /// braces, so callers wrap it as "{...}". A null target, or one with nothing to write,
        /// gives an empty string, which callers take as a sign to omit the key.
        /// </summary>
        protected string PropertiesToJSON(object target)
        {
            if (target == null)
                return string.Empty;

            string json = string.Empty;
            List<string> strings = this.PropertiesToJSONObjects(target);
            foreach (string obj in strings)
            {
                json += obj;
                json += ",";
            }
            return json.TrimEnd(new char[] { ',' });
        }

        /// <summary>
        /// Turns each dictionary entry into a "key" : value fragment, in the dictionary's
        /// enumeration order; keys are written unescaped.
        /// </summary>
        protected List<string> PropertiesToJSONObjects(object target)
        {
            List<string> list = new List<string>();

            if (target == null)
                return list;

            string json = string.Empty;
            Dictionary<string, object> snipsel = this.PropertiesToJSONSnipsel(target);
            foreach (string key in snipsel.Keys)
            {
                json = string.Format("\"{0}\" : ", key);
                if (snipsel[key] is int[])
                {
                    int[] arr = snipsel[key] as int[];
                    json += "[";
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (i < arr.Length - 1)
                        {
                            json += string.Format("{0},", arr[i]);
                        }
                        else
                        {
                            json += Convert.ToString(arr[i]);
                        }
                    }
                    json += "]";
                }
                else if (snipsel[key] is double[])
                {
                    double[] arr = snipsel[key] as double[];
                    json += "[";
                    for (int i = 0; i < arr.Length; i++)
                    {
                        double d = arr[i];
                        // A whole-number double gets one decimal, so 5 becomes "5.0", while 2.25
                        // stays "2.25". Both use the invariant culture, so the decimal separator
                        // is a dot whatever the current culture.
                        string str = d == Math.Truncate(d) ? string.Format(CultureInfo.InvariantCulture, "{0:0.0}", d) : Convert.ToString(d, CultureInfo.InvariantCulture);

                        if (i < arr.Length - 1)
                        {
                            json += string.Format("{0},", str);
                        }
                        else
                        {
                            json += str;
                        }
                    }
                    json += "]";
                }
                else if (snipsel[key] is double)
                {
                    double value = Convert.ToDouble(snipsel[key]);
                    string str = value == Math.Truncate(value) ? string.Format(CultureInfo.InvariantCulture, "{0:0.0}", value) : Convert.ToString(value, CultureInfo.InvariantCulture);
                    json += str;
                }
                else
                {
                    // This covers ints, the 1/0 booleans and text that PropertiesToJSONSnipsel
                    // already formatted as JSON, written as they are.
                    json += Convert.ToString(snipsel[key]);
                }
                
                list.Add(json);
            }

            json = json.TrimEnd(new char[] { ',' });
            return list;
        }

        /// <summary>
        /// Renders each item as "{...}" through PropertiesToJSON and adds "[{...},{...}]" under
        /// jsonName. A null, non-matching or empty list adds nothing and returns an empty string.
        /// An item with nothing to serialize still adds "{}". The returned text lacks the square
        /// brackets.
        /// </summary>
        private string CompileAndAddListItems<T>(object obj, string jsonName, Dictionary<string, object> jsonSnipsel) where T : class
        {
            string json = string.Empty;

            IEnumerable<T> items = null;
            if (obj is IEnumerable<T>)
            {
                items = (IEnumerable<T>)obj;
            }

            if (items == null || items.Count() == 0)
                return json;

            foreach (T item in items)
            {
                json += string.Format("{{{0}}},", this.PropertiesToJSON(item));
            }

            json = json.TrimEnd(new char[] { ',' });

            if (jsonSnipsel != null && string.IsNullOrEmpty(json) == false)
                jsonSnipsel.Add(jsonName, string.Format("[{0}]", json, jsonName));

            return json;
        }
    }
}
