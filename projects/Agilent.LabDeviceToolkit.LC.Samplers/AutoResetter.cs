using System;
using System.Reflection;

using Agilent.LabDeviceToolkit;
using Agilent.LabDeviceToolkit.UIControls2;

namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	/// <summary>
	/// Sets a field or property to a value and restores the previous value when disposed.
	/// </summary>
	public class AutoResetter : IDisposable
	{
		private object target;
		private string fieldOrPropertyName;
		private bool oldValue = false;

		/// <summary>
		/// Stores the member's current value, then writes value; Dispose writes the stored value
		/// back, so the object belongs in a using block. A property is tried first, then a field.
		/// </summary>
		public AutoResetter(object target, string fieldOrPropertyName, object value)
		{
			this.target = target;
			this.fieldOrPropertyName = fieldOrPropertyName;

			if (null != this.target)
				if (!string.IsNullOrEmpty(fieldOrPropertyName))
				{
					object temp = null;
					// first treat as a property
					if (Utilities.GetPropertyValue(this.target, this.fieldOrPropertyName, ref temp))
					{
						// The previous value is kept as a bool, so only members that convert to
						// bool are restored as they were.
						oldValue = Convert.ToBoolean(temp);
						Utilities.SetPropertyValue(this.target, fieldOrPropertyName, value);
					}
					else
					{
						if (GetFieldValue(this.target, fieldOrPropertyName, out temp))
						{
							oldValue = Convert.ToBoolean(temp);
							SetFieldValue(this.target, this.fieldOrPropertyName, value);
						}
					}
				}
		}

		#region IDisposable Members
		public void Dispose()
		{
			if (null != target && !string.IsNullOrEmpty(fieldOrPropertyName))
			{
				// first treat as a property
				if (Utilities.SetPropertyValue(target, fieldOrPropertyName, oldValue))
				{
					// succeeded, nothing else to do.
				}
				else
				{
					SetFieldValue(target, fieldOrPropertyName, oldValue);
				}
			}
		}
		#endregion


		#region Static functions
		/// <summary>
		/// Get value of a private field
		/// </summary>
		public static bool GetFieldValue(object target, string fieldName, out object value)
		{
			if (null == target)
			{
				value = null;
				return false;
			}

			// Find field
			value = null;
			// Only instance fields visible on the runtime type are found; private fields declared
			// in base classes are not.
			FieldInfo field = target.GetType().GetField(fieldName,
				BindingFlags.Public |
				BindingFlags.NonPublic |
				BindingFlags.Instance);

			if (null != field)
			{
				// Reflection errors are swallowed and reported as false.
				try
				{	// private field
					// don't lock, since may be private
					value = field.GetValue(target);

				}
				catch
				{
					return false;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Set value of a private field
		/// </summary>
		public static bool SetFieldValue(object target, string fieldName, object value)
		{
			if (null == target)
			{
				return false;
			}

			// Find field
			FieldInfo field = target.GetType().GetField(fieldName,
				BindingFlags.Public |
				BindingFlags.NonPublic |
				BindingFlags.Instance);

			if (null != field)
			{ // private field
				try
				{
					field.SetValue(target, value);
				}
				catch
				{
					return false;
				}
				return true;
			}

			return false;
		}
		#endregion
	}
}
