namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class IOResources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal IOResources()
		{
		}

		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.IO.IOResources", typeof(IOResources).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		/// <summary>
		///   Looks up a localized string similar to The value is not a valid component state.
		/// </summary>
		internal static string ArgumentOutOfRangeException_InvalidComponentStateEnumValue
		{
			get { return ResourceManager.GetString("ArgumentOutOfRangeException_InvalidComponentStateEnumValue", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to The value is not a valid connection state.
		/// </summary>
		internal static string ArgumentOutOfRangeException_InvalidConnectionStatusEnumValue
		{
			get { return ResourceManager.GetString("ArgumentOutOfRangeException_InvalidConnectionStatusEnumValue", resourceCulture); }
		}
	}
}
