using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Threading;

namespace Agilent.LabDeviceToolkit.Globalization
{
	public static class TestSetGlobalization
	{
		/// <summary>
		/// Turns the two-character text sequences \r, \n and \t from resource strings into real
		/// control characters. Doubled backslashes are parked as the alert char first, so the text
		/// \\n ends up as a backslash followed by n, not a newline.
		/// </summary>
		public static string ConvertLiteralEscapeCharacters(string data)
		{
			if (string.IsNullOrEmpty(data)) return data;

			// replace escape sequences with -- alert char
			String copy = data.Replace(@"\\", "\a");
			// process valid con esc chars
			copy = copy.Replace(@"\r", "\r");
			copy = copy.Replace(@"\n", "\n");
			copy = copy.Replace(@"\t", "\t");
			// replace alert char -- process remaining escapes
			return copy.Replace("\a", @"\");
		}

        /// <summary>
        /// Base name used by the overloads that take no resource base name.
        /// </summary>
        private const string RESOURCE_BASE_NAME_DEFAULT = "Agilent.LabDeviceToolkit.Tests.Strings";
        public static string ResourceBaseNameDefault => RESOURCE_BASE_NAME_DEFAULT;

		#region Resource Methods
		/// <summary>
		/// For a given specific file name (full path, including directory and extension), determine
		/// which localized version of the file exists within a sub-directory of the same directory
		/// as the original file.
		/// The sub-directory is first looked up by the name of the current UI culture.
		/// Failing that, the search is repeated using the three-character language code.
		/// Failing that, the original path is used if the file exists there.
		/// Failing that, an empty string is returned.
		/// </summary>
		/// <param name="path">full path of file</param>
		/// <returns>full path of localized file</returns>
		public static string GetLocalizedFileName(string path)
		{
			// Null or empty paths are returned as given, not as string.Empty.
			if (string.IsNullOrEmpty(path))
			{
				return path;
			}

			String originalDirName = Path.GetDirectoryName(path);
			String fileName = Path.GetFileName(path);

			// try alternatives with neutral language code and variations of culture
			string localizedPath = Path.Combine(originalDirName, Thread.CurrentThread.CurrentUICulture.Name);
			localizedPath = Path.Combine(localizedPath, fileName);
			if (File.Exists(localizedPath))
			{
				return localizedPath;
			}
			// try the same but with three-character language code
			localizedPath = Path.Combine(originalDirName, Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName);
			localizedPath = Path.Combine(localizedPath, fileName);
			if (File.Exists(localizedPath))
			{
				return localizedPath;
			}
			// ok, try the original directory
			if (File.Exists(path))
			{
				return path;
			}
			// ok, we failed
			return string.Empty;
		}

		/// <summary>
		/// This function loads the specified assembly and returns a resource manager reference for it.
		/// </summary>
		public static ResourceManager GetResourceManager(string assemblyPath, string resourceBaseName)
		{
			// Null arguments throw, but a missing or unloadable assembly returns null. The
			// LoadString overloads treat a null manager as "not found".
			if (assemblyPath == null)
			{
				throw new ArgumentNullException("assemblyPath");
			}
			if (resourceBaseName == null)
			{
				throw new ArgumentNullException("resourceBaseName");
			}

			if (!File.Exists(assemblyPath))
			{
				return null;
			}

			Assembly theAssembly = null;
			try
			{
				theAssembly = Assembly.LoadFrom(assemblyPath);
			}
			catch (BadImageFormatException e)
			{
				Debug.WriteLine(e.Message);
				return null;
			}
			catch (FileLoadException fLex)
			{
				Debug.WriteLine(fLex.Message);
				return null;
			}
			catch (FileNotFoundException fNFex)
			{
				Debug.WriteLine(fNFex.Message);
				return null;
			}
			// No resource is read yet. A wrong base name only shows up later as
			// MissingManifestResourceException, which LoadString catches.
			return new ResourceManager(resourceBaseName, theAssembly);
		}

		public static string LoadString(string resourceId)
		{
			// Resource ids must be valid C# identifiers. Anything else, such as text that is
			// already readable, comes back unchanged.
			if (!cCodeDomProvider.IsValidIdentifier(resourceId))
			{
				return resourceId;
			}

			// GetCallingAssembly must be called in this overload so it reports the caller's
			// assembly. Moved into a helper, it would report that helper's caller instead.
			return LoadString(resourceId, Assembly.GetCallingAssembly().Location, RESOURCE_BASE_NAME_DEFAULT);
		}

		public static string LoadString(string resourceId, string assemblyName, string resourceBaseName)
		{
			if (!cCodeDomProvider.IsValidIdentifier(resourceId))
			{
				return resourceId;
			}
			if (string.IsNullOrEmpty(assemblyName))
			{
				return resourceId;
			}
			ResourceManager manager = GetResourceManager(assemblyName, resourceBaseName);
			return LoadString(resourceId, manager);
		}

		public static string LoadString(string resourceId, ResourceManager resourceManager)
		{
			if (resourceId == null)
			{
				return null;
			}
			if (resourceManager == null)
			{
				return resourceId;
			}
			if (!cCodeDomProvider.IsValidIdentifier(resourceId))
			{
				return resourceId;
			}
			try
			{
				// GetString can return null for an unknown key when the resource set exists. Only
				// this overload passes that null on to the caller.
				return resourceManager.GetString(resourceId, Thread.CurrentThread.CurrentUICulture);
			}
			catch (MissingManifestResourceException exc)
			{
				Debug.WriteLine(exc.Message);
				return resourceId;
			}
			catch (InvalidOperationException e2)
			{
				Debug.WriteLine(e2.Message);
				return resourceId;
			}
		}

		public static string LoadString(string resourceId, Assembly assembly)
		{
			if (string.IsNullOrEmpty(resourceId))
			{
				return null;
			}
			if (assembly == null)
			{
				return resourceId;
			}
			if (!cCodeDomProvider.IsValidIdentifier(resourceId))
			{
				return resourceId;
			}
			try
			{
				// Tries every embedded table in manifest order; the first non-empty result that
				// differs from the id wins. "X.Strings.resources" becomes the base name
				// "X.Strings".
				string[] names = assembly.GetManifestResourceNames();
				string value = resourceId;
				foreach (string n in names)
				{
					value = TestSetGlobalization.LoadString(
						resourceId, new ResourceManager(n.Replace(".resources", ""), assembly));
					if (!string.IsNullOrEmpty(value) && !string.Equals(resourceId, value))
					{
						break;
					}
				}
				// A null from the last table falls back to the id.
				if (value == null)
				{
					value = resourceId;
				}
				return value;
			}
			catch (MissingManifestResourceException exc)
			{
				Debug.WriteLine(exc.Message);
				return resourceId;
			}
			catch (InvalidOperationException e2)
			{
				Debug.WriteLine(e2.Message);
				return resourceId;
			}
		}
		#endregion

		#region Formatting Methods
		/// <summary>
		/// Same calling-assembly rule as LoadString: this call must stay here.
		/// </summary>
		public static string LoadAndFormatString(string formatResourceId, params object[] args)
		{
			return LoadAndFormatString(formatResourceId, Assembly.GetCallingAssembly(), RESOURCE_BASE_NAME_DEFAULT, Thread.CurrentThread.CurrentUICulture, args);
		}

		public static string LoadAndFormatString(string formatResourceId, Assembly assembly, string resourceBaseName, CultureInfo culture, params Object[] args)
		{
			if (assembly == null)
			{
				return null;
			}
			return TestSetGlobalization.LoadAndFormatString(
				formatResourceId,
				GetResourceManager(assembly.Location, resourceBaseName),
				culture,
				args);
		}

		/// <summary>
		/// Unlike LoadString, every failure here returns null rather than the id. The culture picks
		/// both the resource text and the number formatting of the arguments.
		/// </summary>
		public static string LoadAndFormatString(string formatResourceId, ResourceManager resourceManager, CultureInfo culture, params Object[] args)
		{
			if (resourceManager == null)
			{
				return null;
			}

			if (!cCodeDomProvider.IsValidIdentifier(formatResourceId))
			{
				return null;
			}

			if (culture == null)
			{
				culture = Thread.CurrentThread.CurrentUICulture;
			}

			// Escapes are converted before formatting, so a resource text like "a\nb" gets a real
			// line break.
			String format;
			try
			{
				format = ConvertLiteralEscapeCharacters(resourceManager.GetString(formatResourceId, culture));
			}
			catch (MissingManifestResourceException exc)
			{
				Debug.WriteLine(exc.Message);
				return null;
			}

			if (format != null)
			{
				// A placeholder index beyond the args throws FormatException. It is not caught
				// here.
				return String.Format(culture, format, args);
			}
			return null;
		}

		public static bool ContainsNonASCIICharacters(string text)
		{
			// text must not be null.
			char[] data = text.ToCharArray();
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] > 127)
					return true;
			}
			return false;
		}

		#endregion

		/// <summary>
		/// One shared C# provider, used only to check resource ids against C# identifier rules.
		/// </summary>
		static CodeDomProvider cCodeDomProvider = CodeDomProvider.CreateProvider("C#");
	}
}
