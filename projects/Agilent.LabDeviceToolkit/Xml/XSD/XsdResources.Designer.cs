namespace Agilent.LabDeviceToolkit.Xml.XSD
{
	/// <summary>
	///   A strongly-typed resource class holding the schemas of the test-set XML.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class XsdResources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal XsdResources()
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
					resourceMan = new global::System.Resources.ResourceManager("Agilent.LabDeviceToolkit.Xml.XSD.XsdResources", typeof(XsdResources).Assembly);
				}
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		/// <summary>
		///   The schema of a test set (LabDeviceToolkit_TestSet.xsd).
		/// </summary>
		internal static string LabDeviceToolkit_TestSet
		{
			get { return ResourceManager.GetString("LabDeviceToolkit_TestSet", resourceCulture); }
		}

		/// <summary>
		///   The schema of the test-specific GENERAL part (LabDeviceToolkit_JALTERIX_Specific.xsd).
		/// </summary>
		internal static string LabDeviceToolkit_JALTERIX_Specific
		{
			get { return ResourceManager.GetString("LabDeviceToolkit_JALTERIX_Specific", resourceCulture); }
		}
	}
}
