namespace Agilent.LabDeviceToolkit
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;
	using System.Security.Policy;
	using Agilent.LabDeviceToolkit.Security;

	/// <summary>
	/// A plug-in service is used to scan folders to discover new plug-ins as well as create plug-in instances.
	/// </summary>
	[Serializable]
	public class PlugInService : MarshalByRefObject
	{
		/// <summary>
		/// The plug-in directory refers to where define this plug-in service instance's
		/// search for potential plug-ins.
		/// </summary>
		private DirectoryInfo _path;

		/// <summary>
		/// The root of the application - plug-ins may reference assemblies in this
		/// location to resolve assembly references.
		/// </summary>
		private DirectoryInfo _rootPath;

		/// <summary>
		/// The type of plug-in 
		/// </summary>
		private Type _plugInType;

		/// <summary>
		/// Used only for <see cref="FindPlugInsBrother"/> static analysis.
		/// </summary>
		private Type _plugInTypeReflection;

		/// <summary>
		/// Indicates whether the plug-in service will attempt to use a
		/// cache file to augment availability of plug-ins.
		/// </summary>
		private bool _cacheEnabled;

		/// <summary>
		/// Indicates whether an instance of the plug-in service object is a
		/// child in an application domain.
		/// </summary>
		private bool _isBrother;

		/// <summary>
		/// Indicates whether plug-ins are required to be strong named assemblies.
		/// </summary>
		private bool _stronglyNamedOnly;

		/// <summary>
		/// Constructs a <see cref="PlugInService"/> object.
		/// </summary>
		/// <remarks>
		/// Constructing a <see cref="PlugInService"/> object sets the path of the object
		/// to <see langword="null"/>, and the plug-in type is too not set.
		/// </remarks>
		public PlugInService()
			: this(null, null)
		{
		}

		/// <summary>
		/// Constructs a <see cref="PlugInService"/> object.
		/// </summary>
		/// <param name="path">The plug-in directory to examine.</param>
		/// <param name="plugInType">The type of interface or abstract base class all plug-ins must inherit from.</param>
		/// <remarks>
		/// Constructing a <see cref="PlugInService"/> object sets the path of the object
		/// but the object does not verify whether or not the directory exists or whether the
		/// plug-in information is valid.
		/// </remarks>
		public PlugInService(DirectoryInfo path, Type plugInType)
		{
			this.Path = path;
			this.PlugInType = plugInType;

			// The root defaults to this domain's base directory; the scan domain uses it as its
			// application base to resolve references.
			this.RootPath = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);

			_cacheEnabled = true;
		}

		/// <summary>
		/// The plug-in directory that the <see cref="PlugInService"/> will scan.
		/// </summary>
		public DirectoryInfo Path
		{
			get { return _path; }
			set { _path = value; }
		}

		/// <summary>
		/// The application root directory that the <see cref="PlugInService"/> will use to resolve assembly references.
		/// </summary>
		public DirectoryInfo RootPath
		{
			get { return _rootPath; }
			set { _rootPath = value; }
		}

		/// <summary>
		/// The type of interface or base class that all plug-ins should inherit.
		/// </summary>
		public Type PlugInType
		{
			get { return _plugInType; }
			set
			{
				if (value == null)
				{
					_plugInType = null;
					return;
				}

				if ((value.IsInterface) || (value.IsClass))
				{
					_plugInType = value;
				}
				else
				{
					throw new ArgumentException(PlugInResources.InvalidPluginType);
				}
			}
		}

		/// <summary>
		/// Controls whether the plug-in service will attempt to use a cache to speed up disovery of plug-ins.
		/// </summary>
		/// <remarks>
		/// Default value is true.
		/// </remarks>
		public bool CacheEnabled
		{
			get { return _cacheEnabled; }
			set { _cacheEnabled = value; }
		}

		/// <summary>
		/// Returns the fully qualified path to where the cache file for the plug-in service exists.
		/// </summary>
		/// <remarks>
		/// This is a read only property because the cache file is generated off of the path and type
		/// information specified by the caller and changing it manually is not supported.
		/// </remarks>
		public string CacheFilePath
		{
			// The file name comes from the plug-in type, for example type A.B.IFoo gives
			// "A_B_IFoo.cache" inside the plug-in folder. Both Path and PlugInType must be set
			// before this is read.
			get { return System.IO.Path.Combine(_path.FullName, _plugInType.FullName.Replace('.', '_') + ".cache"); }
		}

		/// <summary>
		/// Controls whether plug-ins are required to have strong names.
		/// </summary>
		public bool StronglyNamedAssembliesOnly
		{
			get { return _stronglyNamedOnly; }
			set { _stronglyNamedOnly = value; }
		}

		/// <summary>
		/// Indicates whether the executing object is a brother of another one.
		/// </summary>
		/// <remarks>
		/// A <see cref="PlugInService"/> object is considered a brother
		/// if it was created in a different application domain.
		/// </remarks>
		private bool IsBrother
		{
			get { return _isBrother; }
			set { _isBrother = value; }
		}

		/// <summary>
		/// Creates an instance of a plug-in.
		/// </summary>
		/// <param name="plugInName">The friendly name of the plug-in to create.</param>
		/// <returns>An object representing the plug-in discovered or an exception if the plug-in is unable to be created.</returns>
		public object CreateInstance(string plugInName)
		{
			// -1 for both numbers means no version was given, so the newest available version is
			// chosen.
			return this.CreateInstance(plugInName, -1, -1);
		}

		/// <summary>
		/// Creates an instance of a plug-in given a name and minimum version.
		/// </summary>
		/// <param name="plugInName">The friendly name of the plug-in to create.</param>
		/// <param name="majorVersion">The major version of the plug-in, -1 will be interpreted as not specifying a version number.</param>
		/// <param name="minorVersion">The minor version of the plug-in, -1 will be interpreted as not specifying a version number.</param>
		/// <returns>An object representing the plug-in discovered or an exception if the plug-in is unable to be created.</returns>
		public object CreateInstance(string plugInName, int majorVersion, int minorVersion)
		{
			// If either number is given, both must be 0 or more; for example (2, -1) is rejected
			// with minorVersion out of range.
			bool versionSpecified = (majorVersion != -1) || (minorVersion != -1);

			if (string.IsNullOrEmpty(plugInName))
			{
				throw new ArgumentNullException("plugInName");
			}

			if (versionSpecified && majorVersion < 0)
			{
				throw new ArgumentOutOfRangeException("majorVersion");
			}

			if (versionSpecified && minorVersion < 0)
			{
				throw new ArgumentOutOfRangeException("minorVersion");
			}

			PlugInInfo[] plugIns = this.FindPlugIns();
			PlugInInfo desiredPlugIn = null;

			foreach (PlugInInfo info in plugIns)
			{
				// Name matching is exact and case-sensitive, and the first match wins.
				if (info.Name == plugInName)
				{
					desiredPlugIn = info;
					break;
				}
			}

			if (desiredPlugIn == null)
			{
				throw new PlugInNotFoundException();
			}

			// Ambiguous plug-ins are rejected before any version is picked, so the sorted list
			// below has no duplicate versions and no versioned/unversioned mix.
			if (desiredPlugIn.IsAmbiguous)
			{
				throw new PlugInAmbiguousException();
			}

			List<PlugInVersionInfo> versions = new List<PlugInVersionInfo>(desiredPlugIn.GetVersions());

			if (!versionSpecified)
			{
				// invariant - the versions are always sorted
				return CreateInstanceInternal(versions[versions.Count - 1]);
			}
			else
			{
				List<PlugInVersionInfo> acceptableVersions = new List<PlugInVersionInfo>();

				foreach (PlugInVersionInfo info in versions)
				{
					// The major number must match exactly and the minor number is a minimum; for
					// example a request for (2, 1) accepts 2.1 and 2.5 but not 3.0, and takes the
					// highest.
					if (info.Version != null && info.Version.Major == majorVersion)
					{
						if (info.Version.Minor >= minorVersion)
						{
							acceptableVersions.Add(info);
						}
					}
				}

				versions = acceptableVersions;

				if (versions.Count == 0)
				{
					throw new PlugInNotFoundException();
				}
				else
				{
					return CreateInstanceInternal(versions[versions.Count - 1]);
				}
			}
		}

		/// <summary>
		/// Creates an instance of a plug-in based off the exact full version specification.
		/// </summary>
		/// <param name="plugInName">The friendly name of the plug-in to create.</param>
		/// <param name="majorVersion">The major version of the plug-in.</param>
		/// <param name="minorVersion">The minor version of the plug-in.</param>
		/// <param name="buildNumber">The build number of the plug-in.</param>
		/// <returns>An object representing the plug-in discovered or an exception if the plug-in is unable to be created.</returns>
		public object CreateInstanceExact(string plugInName, int majorVersion, int minorVersion, int buildNumber)
		{
			if (string.IsNullOrEmpty(plugInName))
			{
				throw new ArgumentNullException("plugInName");
			}

			if (majorVersion < 0)
			{
				throw new ArgumentOutOfRangeException("majorVersion");
			}

			if (minorVersion < 0)
			{
				throw new ArgumentOutOfRangeException("minorVersion");
			}

			if (buildNumber < 0)
			{
				throw new ArgumentOutOfRangeException("buildNumber");
			}

			PlugInInfo[] plugIns = this.FindPlugIns();
			PlugInInfo desiredPlugIn = null;

			foreach (PlugInInfo info in plugIns)
			{
				if (info.Name == plugInName)
				{
					desiredPlugIn = info;
					break;
				}
			}

			if (desiredPlugIn == null)
			{
				throw new PlugInNotFoundException();
			}

			// An exact request compares against a full three-part attribute; the ambiguity check
			// is skipped here, so the first equal version found is used.
			PlugInVersionAttribute desiredVersion = new PlugInVersionAttribute(majorVersion, minorVersion, buildNumber);

			foreach (PlugInVersionInfo version in desiredPlugIn.GetVersions())
			{
				if (version.Version == desiredVersion)
				{
					return CreateInstanceInternal(version);
				}
			}

			throw new PlugInNotFoundException();
		}

		/// <summary>
		/// Handles the instantiation of a plug-in and throws appropriate exceptions when an issue occurs.
		/// </summary>
		/// <param name="plugInData">The desired plug-in data.</param>
		/// <returns>An object representing a plug-in.</returns>
		private static object CreateInstanceInternal(PlugInVersionInfo plugInData)
		{
			Assembly plugInAssembly = null;

			try
			{
				// The plug-in is loaded into the calling domain for execution; only the scan runs
				// in the separate domain.
				plugInAssembly = Assembly.LoadFrom(plugInData.AssemblyFullPath);
			}
			catch (FileNotFoundException)
			{
				throw new PlugInNotFoundException();
			}
			catch (System.IO.FileLoadException fileLoadException)
			{
				throw new PlugInLoadException(fileLoadException.Message);
			}
			catch (ArgumentException argumentException)
			{
				throw new PlugInNotFoundException(argumentException.Message);
			}
			catch (BadImageFormatException badImageFormatException)
			{
				throw new PlugInLoadException(badImageFormatException.Message);
			}

			Type plugInType = null;

			try
			{
				// GetType returns null, without throwing, when the class is no longer in the
				// assembly; Activator then throws ArgumentNullException, which is reported as not
				// found.
				plugInType = plugInAssembly.GetType(plugInData.ClassFullName);
			}
			catch (TypeLoadException)
			{
				throw new PlugInLoadException(PlugInResources.LoadTypeException);
			}
			catch (ReflectionTypeLoadException)
			{
				throw new PlugInLoadException(PlugInResources.LoadTypeException);
			}
			catch (ArgumentException)
			{
				throw new PlugInNotFoundException();
			}

			object result = null;

			try
			{
				result = Activator.CreateInstance(plugInType);
			}
			catch (ArgumentNullException)
			{
				throw new PlugInNotFoundException();
			}
			catch (ArgumentException)
			{
				throw new PlugInNotFoundException();
			}
			catch (TypeLoadException)
			{
				throw new PlugInLoadException(PlugInResources.LoadTypeException);
			}
			catch (NotSupportedException)
			{
				throw new PlugInLoadException(PlugInResources.LoadTypeException);
			}
			catch (TargetInvocationException targetException)
			{
				throw new PlugInLoadException(PlugInResources.BadConstructorError, targetException);
			}
			catch (MethodAccessException)
			{
				throw new PlugInLoadException(PlugInResources.BadConstructorError);
			}
			catch (MissingMethodException)
			{
				// MissingMethodException is caught before MemberAccessException because it derives
				// from it; after it, this handler would never run.
				throw new PlugInLoadException(PlugInResources.BadConstructorError);
			}
			catch (MemberAccessException)
			{
				throw new PlugInLoadException(PlugInResources.LoadTypeException);
			}
			catch (System.Runtime.InteropServices.InvalidComObjectException)
			{
				throw new PlugInLoadException(PlugInResources.ComLoadError);
			}
			catch (System.Runtime.InteropServices.COMException)
			{
				throw new PlugInLoadException(PlugInResources.ComLoadError);
			}
			return result;
		}

		/// <summary>
		/// Gets a list of all the plug-ins available.
		/// </summary>
		/// <returns>An array of plug-ins collected.</returns>
		/// <remarks>
		/// Method uses a cache if <see cref="CacheEnabled"/> is true.
		/// 
		/// If the cache is enabled, the method will first attempt to collect the cache and look
		/// for any new plug-in assemblies.  If new plug-in assemblies are found this method will
		/// attempt to update the cache.
		/// 
		/// If the cache does not exist, this method will create a cache file.
		/// </remarks>
		public PlugInInfo[] FindPlugIns()
		{
			if (_path == null)
			{
				throw new PlugInDirectoryException(PlugInResources.DirectoryNull);
			}

			if (!_path.Exists)
			{
				throw new PlugInDirectoryException(PlugInResources.DirectoryInvalid);
			}

			if (_rootPath == null)
			{
				throw new PlugInDirectoryException(PlugInResources.DirectoryRootNull);
			}

			if (!_rootPath.Exists)
			{
				throw new PlugInDirectoryException(PlugInResources.DirectoryRootInvalid);
			}

			if (_plugInType == null)
			{
				throw new PlugInTypeNullException();
			}

			if (_cacheEnabled)
			{
				PlugInCache plugInCache = null;

				// retrieval of the plug-in cache, create a clean one if the cache does not exist
				try
				{
					if (File.Exists(this.CacheFilePath))
					{
						UserFileAccess fileAccess = new UserFileAccess(this.CacheFilePath);

						if (fileAccess.CanRead)
						{
							// An unreadable cache file is replaced by an empty cache rather than
							// an error, so all assemblies are rescanned.
							plugInCache = PlugInCache.Load(this.CacheFilePath);
						}
						else
						{
							plugInCache = new PlugInCache();
						}
					}
					else
					{
						plugInCache = new PlugInCache();
					}
				}
				catch (PlugInCacheBadFormatException)
				{
					// if the cache is bad, toss it
					plugInCache = new PlugInCache();
				}
				catch (UnauthorizedAccessException)
				{
					// if for some reason the plug-in cache could not be retrieved due to permissions
					// just disable caching
					_cacheEnabled = false;
				}
				catch (DirectoryNotFoundException)
				{
					throw new PlugInDirectoryException(PlugInResources.DirectoryInvalid);
				}
				catch (PathTooLongException)
				{
					// if the cache couldn't be read due to path length issues, just toss it
					_cacheEnabled = false;
				}
				catch (IOException)
				{
					// if the cache couldn't be read due to some kind of general file system error, just toss it
					_cacheEnabled = false;
				}
				catch (System.Security.SecurityException)
				{
					// if the cache couldn't be read due to working in cas, just toss it
					_cacheEnabled = false;
				}

				bool refreshed = false;

				try
				{
					if (_cacheEnabled)
					{
						// Refresh the plug-in cache, this will update the cache based off
						// registering the new plug-ins
						refreshed = plugInCache.Refresh(_path.FullName, new PlugInScanner(this.FindPlugInsFrom));
					}
				}
				catch (DirectoryNotFoundException)
				{
					throw new PlugInDirectoryException(PlugInResources.DirectoryInvalid);
				}
				catch (PathTooLongException)
				{
					throw new PlugInDirectoryException(PlugInResources.DirectoryInvalid);
				}
				catch (System.Security.SecurityException)
				{
					_cacheEnabled = false;
				}

				// refresh is only done from the plugintype specific directory
				// everything else, including the file already existing just doesn't matter
				try
				{
					// The non-short-circuit & is harmless here because both operands are plain
					// booleans.
					if (_cacheEnabled & refreshed)
					{
						plugInCache.Store(this.CacheFilePath);
					}
				}
				catch (UnauthorizedAccessException)
				{
				}
				catch (System.Security.SecurityException)
				{
				}
				catch (System.Runtime.Serialization.SerializationException)
				{
				}
				catch (DirectoryNotFoundException)
				{
					throw new PlugInDirectoryException(PlugInResources.DirectoryInvalid);
				}
				catch (IOException)
				{
				}

				if (_cacheEnabled)
				{
					return plugInCache.GetPlugIns();
				}
			}

			// all *.dll files, one directory
			string[] plugInAssemblies = Array.ConvertAll<FileInfo, string>(_path.GetFiles("*.dll", SearchOption.TopDirectoryOnly), ConvertFileInfoToString);
			return FindPlugInsInternal(plugInAssemblies);
		}

		/// <summary>
		/// Performs a plug-in discovery scan over the provided assembly collection.
		/// </summary>
		/// <param name="plugInAssemblies">The assemblies that should be scanned.</param>
		/// <returns>The collection of plug-ins found.</returns>
		private PlugInInfo[] FindPlugInsFrom(string[] plugInAssemblies)
		{
			if (plugInAssemblies == null)
			{
				throw new ArgumentNullException("plugInAssemblies");
			}

			if (_rootPath == null)
			{
				throw new PlugInDirectoryException(PlugInResources.DirectoryRootNull);
			}

			if (!_rootPath.Exists)
			{
				throw new PlugInDirectoryException(PlugInResources.DirectoryRootInvalid);
			}

			return FindPlugInsInternal(plugInAssemblies);
		}

		/// <summary>
		/// Performs the plug-in scanner's internal logic.
		/// </summary>
		/// <param name="plugInAssemblies">The assemblies to actively scan.</param>
		/// <returns>The collection of active plug-ins.</returns>
		private PlugInInfo[] FindPlugInsInternal(string[] plugInAssemblies)
		{
			// Scanning runs in a throwaway domain so the reflection-only assemblies it loads can
			// be released by unloading the domain.
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = _rootPath.FullName;

			// inherit current evidence (CAS is pointless if we can't see the environment we're operating in)
			Evidence evidence = new Evidence(AppDomain.CurrentDomain.Evidence);

			AppDomain scanDomain = AppDomain.CreateDomain("Plug-In Load Domain", evidence, setup);

			// ApplyPolicy gives the assembly name after binding policy in the new domain, so the
			// copy created there matches what that domain would bind to.
			string assemblyName = scanDomain.ApplyPolicy(this.GetType().Assembly.GetName().FullName);
			string className = this.GetType().FullName;

			PlugInService pluginActivator = null;

			try
			{
				// Because the class is a MarshalByRefObject, this is a proxy, and the setters and
				// the scan call below run inside the scan domain.
				pluginActivator = (PlugInService)scanDomain.CreateInstance(assemblyName, className).Unwrap();
			}
			catch (MethodAccessException)
			{
				throw new PlugInEnvironmentInitializationException(PlugInResources.ReflectionLoadError);
			}
			catch (MissingMethodException)
			{
				throw new PlugInEnvironmentInitializationException(PlugInResources.ReflectionLoadError);
			}
			catch (BadImageFormatException)
			{
				throw new PlugInEnvironmentInitializationException(PlugInResources.AssemblyCorrupt);
			}
			catch (TypeLoadException)
			{
				throw new PlugInEnvironmentInitializationException(PlugInResources.ReflectionLoadError);
			}

			// The brother flag must be set before scanning; InitializeReflectionEnvironment
			// refuses to run in an instance without it.
			pluginActivator.IsBrother = true;

			pluginActivator.Path = this.Path;
			pluginActivator.PlugInType = this.PlugInType;
			pluginActivator.CacheEnabled = this.CacheEnabled;
			pluginActivator.RootPath = this.RootPath;

			// If the scan throws, the unload below is skipped and the scan domain stays loaded.
			PlugInInfo[] returnVal = pluginActivator.FindPlugInsBrother(plugInAssemblies);

			try
			{
				AppDomain.Unload(scanDomain);
			}
			catch (CannotUnloadAppDomainException)
			{
				throw new PlugInEnvironmentFinalizationException(PlugInResources.ReflectionCleanupError);
			}

			return returnVal;
		}

		/// <summary>
		/// Converts a <see cref="FileInfo"/> to a <see cref="string"/> representing the full file path.
		/// </summary>
		/// <param name="input">The file object.</param>
		/// <returns>The file object's full name.</returns>
		private string ConvertFileInfoToString(FileInfo input)
		{
			return input.FullName;
		}

		/// <summary>
		/// Finds plug-ins on the operating machine starting from the executing object's
		/// path property.
		/// </summary>
		/// <param name="plugInAssemblies">The plug-in assemblies to scan.</param>
		/// <returns>An array of plug-in information found.</returns>
		/// <remarks>
		/// The method will look at all the files ending in ".dll" in the directory specified.
		/// 
		/// The method uses <see cref="System.Reflection.CustomAttributeData"/> to load plug-in metadata.
		/// </remarks>
		/// <exception cref="ArgumentException">No valid plug-in type was specified for the search.</exception>
		private PlugInInfo[] FindPlugInsBrother(string[] plugInAssemblies)
		{
			if (plugInAssemblies == null)
			{
				throw new ArgumentNullException("plugInAssemblies");
			}

			if (_plugInType == null)
			{
				throw new PlugInTypeNullException();
			}

			if (plugInAssemblies.Length == 0)
			{
				return new PlugInInfo[0];
			}

			// load up the reflection environment
			try
			{
				if (!InitializeReflectionEnvironment())
				{
					throw new PlugInEnvironmentInitializationException(PlugInResources.ReflectionLoadError);
				}
			}
			catch (ReflectionTypeLoadException)
			{
				throw new PlugInEnvironmentInitializationException(PlugInResources.ReflectionLoadError);
			}
			catch (FileLoadException)
			{
				throw new PlugInEnvironmentInitializationException(PlugInResources.ReflectionTypeLoadError);
			}
			catch (System.Security.SecurityException)
			{
				throw new PlugInEnvironmentInitializationException(PlugInResources.ReflectionTypeLoadError);
			}

			string imageRuntimeVersion = this.GetType().Assembly.ImageRuntimeVersion;

			System.Collections.Generic.Dictionary<string, PlugInInfo> discoveredPlugins = new System.Collections.Generic.Dictionary<string, PlugInInfo>();

			foreach (string file in plugInAssemblies)
			{
				if (File.Exists(file))
				{
					Assembly assembly = null;

					try
					{
						assembly = Assembly.ReflectionOnlyLoadFrom(file);
					}
					catch (System.Security.SecurityException)
					{
						continue;
					}
					catch (FileNotFoundException)
					{
						continue;
					}
					catch (FileLoadException)
					{
						continue;
					}
					catch (BadImageFormatException)
					{
						continue;
					}

					// An empty public key token means the assembly has no strong name.
					if (_stronglyNamedOnly && assembly.GetName().GetPublicKeyToken().Length == 0)
					{
						continue;
					}

					Type[] types = null;

					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException)
					{
						// expected exception when the scanner finds assembly stubs that have
						// missing dependencies it cannot resolve or cannot otherwise load
						continue;
					}

					foreach (Type type in types)
					{
						if (IsPlugIn(type))
						{
							PlugInDiscoveryInfo data = GetPlugInInfo(type);

							// Classes with the same friendly name, even from different assemblies,
							// are grouped as versions of one plug-in.
							if (!discoveredPlugins.ContainsKey(data.Name))
							{
								discoveredPlugins.Add(data.Name, new PlugInInfo());
								discoveredPlugins[data.Name].Name = data.Name;
							}

							discoveredPlugins[data.Name].AddVersion(data.Version);
						}
					}
				}
			}

			PlugInInfo[] result = new PlugInInfo[discoveredPlugins.Count];
			discoveredPlugins.Values.CopyTo(result, 0);
			return result;
		}

		/// <summary>
		/// Initializes the reflection environment as expected for plug-in discovery.
		/// </summary>
		/// <returns>True if successful, false if not.</returns>
		private bool InitializeReflectionEnvironment()
		{
			if (!IsBrother)
			{
				return false;
			}

			// HOOKUP REFLECTION-ONLY RESOLVE
			AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(this.ReflectionDomain_ReflectionOnlyAssemblyResolve);

			foreach (Assembly assembly in AppDomain.CurrentDomain.ReflectionOnlyGetAssemblies())
			{
				// The reflection-only copy of the plug-in type must be used, because a type from
				// the normal load context is never assignable to reflection-only types.
				if (assembly.FullName == _plugInType.Assembly.FullName)
				{
					// first, just search for the existing assembly (preferred)
					_plugInTypeReflection = assembly.GetType(_plugInType.FullName);
					break;
				}
			}

			if (_plugInTypeReflection == null)
			{
				// If it's not already in our app-domain, manually itself into the domain.
				// This bit requires the files to be on disk next to each other and that
				// their names do not collide with what for example the main application
				// may be expecting. The library path is what is usually incorrect and that
				// problem is partially addressed by using the Plug-Ins directory as the
				// location of the assembly.
				_plugInTypeReflection = Assembly.ReflectionOnlyLoadFrom(_plugInType.Assembly.Location).GetType(_plugInType.FullName);
			}

			return true;
		}

		/// <summary>
		/// Test whether the <see cref="Type"/> specified refers to a valid plug-in to some degree.
		/// The degree is specified by restrictions applied to the <see cref="PlugInService"/>
		/// object's properties.
		/// </summary>
		/// <param name="possiblePlugInType">The type that should be tested.</param>
		/// <returns>True if valid, false if invalid.</returns>
		private bool IsPlugIn(Type possiblePlugInType)
		{
			// Interfaces are excluded; abstract classes still pass this test and would fail later
			// at creation.
			if (!possiblePlugInType.IsClass)
			{
				return false;
			}

			if (!_plugInTypeReflection.IsAssignableFrom(possiblePlugInType))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns the available information about <see cref="PlugInVersionInfo"/> from a <see cref="Type"/> object.
		/// </summary>
		/// <param name="plugIn">The type of object to examine.</param>
		/// <returns>A plug-in information object filled out with the information metadata provided by the object type.</returns>
		private static PlugInDiscoveryInfo GetPlugInInfo(Type plugIn)
		{
			PlugInDiscoveryInfo output = new PlugInDiscoveryInfo();
			// The plain class name is the default; a name attribute found below replaces it.
			output.Name = plugIn.Name;

			// Basic Data
			output.Version.AssemblyFullPath = plugIn.Assembly.Location;
			output.Version.ClassFullName = plugIn.FullName;

			// CustomAttributeData is used because attributes cannot be instantiated on
			// reflection-only types; attributes are matched by full name for the same reason.
			foreach (var data in CustomAttributeData.GetCustomAttributes(plugIn))
			{
				if (data.Constructor.DeclaringType.FullName == typeof(PlugInNameAttribute).FullName)
				{
					output.Name = data.ConstructorArguments[0].Value as String;
				}

				if (data.Constructor.DeclaringType.FullName == typeof(PlugInVersionAttribute).FullName)
				{
					// Argument counts other than 1, 2 or 3 are ignored, leaving the version null.
					switch (data.ConstructorArguments.Count)
					{
						case 1:
							output.Version.Version = new PlugInVersionAttribute((int)data.ConstructorArguments[0].Value);
							break;
						case 2:
							output.Version.Version = new PlugInVersionAttribute((int)data.ConstructorArguments[0].Value, (int)data.ConstructorArguments[1].Value);
							break;
						case 3:
							output.Version.Version = new PlugInVersionAttribute((int)data.ConstructorArguments[0].Value, (int)data.ConstructorArguments[1].Value, (int)data.ConstructorArguments[2].Value);
							break;
					}
				}
			}

			return output;
		}

		/// <summary>
		/// Written to load assemblies requested from the rest of the AppDomain.CurrentDomain.
		/// </summary>
		/// <param name="sender">The source object.</param>
		/// <param name="args">The arguments.</param>
		/// <returns>The assembly, if found.</returns>
		private Assembly ReflectionDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
		{
			// event fires on the current domain
			AssemblyName name = new AssemblyName(args.Name);

			// simply assume the file is there, fail tragically if the assumption is false
			string file = System.IO.Path.Combine(_path.FullName, name.Name + ".dll");

			if (File.Exists(file))
			{
				// this will fail if the assembly is already loaded into the domain
				return Assembly.ReflectionOnlyLoadFrom(file);
			}

			// this will fail if a file goes missing, Load() <> LoadFrom()
			return Assembly.ReflectionOnlyLoad(args.Name);
		}
	}
}
