/*
 * Lets property grids expand an object into its own properties. Support is always reported, and
 * the list is read from the value itself through TypeDescriptor, filtered by the given attributes.
 */
using System;
using System.ComponentModel;

namespace Agilent.LabDeviceToolkit.LC
{
	/// <summary>
	/// Converter class for the FWUpdateStatusMessages object
	/// </summary>
	internal class LCFWUpdateStatusMessagesConverter : TypeConverter
	{
		#region TypeConverter Support

		public override PropertyDescriptorCollection
			GetProperties(ITypeDescriptorContext context, object value, Attribute[] filter)
		{
			return TypeDescriptor.GetProperties(value, filter);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		#endregion
	}
}
