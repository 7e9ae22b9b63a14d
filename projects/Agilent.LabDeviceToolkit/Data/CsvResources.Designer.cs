namespace Agilent.LabDeviceToolkit.Data
{
	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class CsvResources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal CsvResources()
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
					resourceMan = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.Data.CsvResources", typeof(CsvResources).Assembly);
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
		///   Looks up a localized string similar to The CSV file cannot be written.
		/// </summary>
		internal static string FileCannotWrite
		{
			get { return ResourceManager.GetString("FileCannotWrite", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to The CSV file is not open.
		/// </summary>
		internal static string FileNotOpen
		{
			get { return ResourceManager.GetString("FileNotOpen", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to CSV file open error.
		/// </summary>
		internal static string FileOpen
		{
			get { return ResourceManager.GetString("FileOpen", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to The position must be positive.
		/// </summary>
		internal static string PositionNotPositive
		{
			get { return ResourceManager.GetString("PositionNotPositive", resourceCulture); }
		}
	}
}
