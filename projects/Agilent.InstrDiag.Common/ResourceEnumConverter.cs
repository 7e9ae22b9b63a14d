using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Agilent.InstrDiag.Common
{
    /// <summary>
    /// Shows enum members by the text that a resource file holds under Type_Member; a member with no
    /// such entry shows its own name.
    /// </summary>
    public class ResourceEnumConverter : EnumConverter
    {
        private readonly ResourceManager resourceManager;

        public ResourceEnumConverter(Type type, ResourceManager resourceManager)
            : base(type)
        {
            this.resourceManager = resourceManager;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
            {
                string text = resourceManager.GetString(EnumType.Name + "_" + value, culture);
                return text ?? value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// The display text of an enum value, through the converter its type names.
        /// </summary>
        public static string ConvertToString(Enum value)
        {
            if (value == null)
                return string.Empty;
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToString(value);
        }
    }
}
