using System;
using System.Reflection;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControlScreen
{
	/// <summary>
	/// Low level helper for loading types, creating instances and calling members through reflection.
	/// </summary>
	internal static class Reflector
	{
		/// <summary>
		/// Return the Type according to the Assembly Qualified Name
		/// </summary>
		/// <param name="typeName">Assembly Qualified Name, for example:  "System.String, mscorlib, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"</param>
		/// <returns></returns>
		public static Type GetType(string typeName)
		{
			// Type.GetType finds a bare full name only in the calling assembly and mscorlib. An
			// assembly-qualified name can load its own assembly.
			Type type = Type.GetType(typeName);
			if (type != null) return type;
			// Otherwise every assembly already loaded in the domain is searched, ignoring case.
			// The first match in load order wins, and null means no assembly has the type.
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(typeName, false, true);
				if (type != null) {
					return type;
				}
			}
			return null;
		}

		/// <summary>
		/// Return the Type according to the type full name, also try to load the type from specific lib if failed to load using the 
		/// general type function.
		/// </summary>
		/// <param name="typeName">type full name, for example: System.Windows.Forms.Form</param>
		/// <param name="libName">the lib that may contain the type, relative or absolute path here</param>
		/// <returns></returns>
		public static Type GetType(string typeName, string libName) {
			// A null or empty lib name falls back to the general search above.
			if (libName == null || libName.Length  == 0) {
				return  GetType(typeName);
			}

			Type type = null;
			String libPath = null;

			// The lib is looked for beside this assembly first, then beside the entry assembly.
			// Path.Combine returns an absolute libName unchanged, so absolute paths work too.
			if(File.Exists(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), libName))) {
				libPath =  Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), libName);
			} else if(File.Exists(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), libName))) {
				libPath =  Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), libName);
			}

			// When the file is in neither place, the result is null and the loaded assemblies are
			// not searched.
			if ((libPath != null) && (0 != libPath.Length))
			{
				// LoadFrom returns the assembly already loaded from the same path, so repeated
				// lookups do not load a second copy.
				Assembly assembly = Assembly.LoadFrom(libPath);
				if (assembly != null)
				{
					type = assembly.GetType(typeName, false, true);
				}
			}
			return type;
		}

		/// <summary>
		/// Call a static method and return the return value 
		/// </summary>
		/// <typeparam name="T">return type of the static method</typeparam>
		/// <param name="typeName"> type full name, for example: System.Windows.Forms.Form, must be not null</param>
		/// <param name="libName">the lib that may contain the type, relative or absolute path here</param>
		/// <param name="methodName">the method name</param>
		/// <param name="args">parameters, can be null</param>
		/// <returns>the return type as T</returns>
		public static T CallStaticMethod<T>(string typeName, string libName, string methodName, params object[] args)
		{
			Type type = GetType(typeName, libName);
			if (type != null)
			{
				MethodInfo methodInfo;
				// With null args the method is found by name alone, so an overloaded name throws
				// AmbiguousMatchException. FlattenHierarchy lets public static methods of base
				// classes match.
				if (null == args)
				{
					methodInfo = (type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy));
				}
				else
				{
					List<Type> listTypes = new List<Type>();
					foreach (Object obj in args)
					{
						if (obj != null)
						{
							// Overloads are matched against the runtime types of the arguments,
							// not their declared types.
							listTypes.Add(obj.GetType());
						}
						else
						{
							listTypes.Add(typeof(System.Nullable));
						}
					}
					methodInfo = listTypes.Contains(typeof(System.Nullable))
						? (MethodInfo)SelectByArgs(type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy), methodName, args)
						: (type.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy, null, listTypes.ToArray(), null));
				}
				if (methodInfo != null)
				{
					// Exceptions from the called method arrive wrapped in
					// TargetInvocationException.
					object retValue = methodInfo.Invoke(null, args);
					// Unboxing does no conversion. A boxed int read as long throws
					// InvalidCastException, and a void method read as a value type throws
					// NullReferenceException.
					return (T)retValue;
				}
			}

			//  Has to be in this way so that T is not constrained to 
			//  a reference type (it could have been a value type).
			return default(T);
		}

		/// <summary>
		/// Return the instance for specific type name and assembly name. another surch should be made
		/// if not found under the current path. Only public constructor can be called.
		/// </summary>
		/// <param name="typeName">type full name, for example: System.Windows.Forms.Form, must be not null</param>
		/// <param name="libName">the lib that may contain the type, relative or absolute path here</param>
		/// <param name="argsForConstructor">prameter used for the constructor</param>
		/// <returns></returns>
		public static object GetInstance(string typeName, string libName, params object[] argsForConstructor)
		{
			Type type = GetType(typeName, libName);
			if (type != null)
			{
				List<Type> listTypesForConstructor = new List<Type>();
				// Null args give an empty signature, which selects the public parameterless
				// constructor.
				if (argsForConstructor != null)
				{
					foreach (Object obj in argsForConstructor)
					{
						if (obj != null) 
						{
							listTypesForConstructor.Add(obj.GetType());
						} 
						else 
						{
							listTypesForConstructor.Add(typeof(System.Nullable));
						}
					}
				}
				ConstructorInfo constructorInfo = listTypesForConstructor.Contains(typeof(System.Nullable))
					? (ConstructorInfo)SelectByArgs(type.GetConstructors(), ConstructorInfo.ConstructorName, argsForConstructor)
					: type.GetConstructor(listTypesForConstructor.ToArray());
				if (constructorInfo != null)
				{
					object instance = constructorInfo.Invoke(argsForConstructor);
					return instance;
				}
			}
			return null;
		}

		/// <summary>
		/// Return the instance for specific type name and assembly name, return as T
		/// </summary>
		/// <typeparam name="T">return instance as Type T</typeparam>
		/// <param name="typeName">type full name, for example: System.Windows.Forms.Form, must be not null</param>
		/// <param name="libName">the lib that may contain the type, relative or absolute path here</param>
		/// <param name="argsForConstructor">prameter used for the constructor</param>
		/// <returns></returns>
		public static T GetInstance<T>(string typeName, string libName, params object[] argsForConstructor)
		{
			object instance = GetInstance(typeName, libName, argsForConstructor);
			// A created instance that is not a T is dropped and default(T) is returned.
			if (instance != null && instance is T) return (T)instance;
			return default(T);
		}

		/// <summary>
		/// Call the dynamic method for a target with specific return type
		/// </summary>
		/// <typeparam name="T">return type as T</typeparam>
		/// <param name="target">the target to call, it cannot be null</param>
		/// <param name="methodName">the method name, null not accepted</param>
		/// <param name="args">the parameters</param>
		/// <returns>the returned value</returns>
		public static T CallMethod<T>(object target, string methodName, params object[] args)
		{
			if (target == null) return default(T);
			object returnValue = null;
			if (CallMethod(target, methodName, out returnValue, args))
			{
				return (T)returnValue;
			}

			return default(T);
		}

		/// <summary>
		/// Call the dynamic method for a target with specific return type
		/// </summary>
		/// <param name="target">the target to call, it cannot be null</param>
		/// <param name="methodName">the method name, null not accepted</param>
		/// <param name="args">the parameters</param>
		/// <returns>true/false whether the method is executed successfullly</returns>
		public static bool CallMethod(object target, string methodName, out Object returnValue, params object[] args)
		{
			returnValue = null;
			if (target == null) return false;

			Type type = target.GetType();
			if (type != null)
			{
				MethodInfo methodInfo;
				// Null and empty args both look up by name alone. GetMethod(name) matches public
				// instance and static methods.
				if (null == args || 0 == args.Length)
				{
					methodInfo = (type.GetMethod(methodName));
				}
				else
				{
					List<Type> listTypes = new List<Type>();
					foreach (Object arg in args)
					{
						if (arg != null)
						{
							listTypes.Add(arg.GetType());
						}
						else
						{
							listTypes.Add(typeof(System.Nullable));
						}
					}
					methodInfo = listTypes.Contains(typeof(System.Nullable))
						? (MethodInfo)SelectByArgs(type.GetMethods(), methodName, args)
						: (type.GetMethod(methodName, listTypes.ToArray()));
				}
				if (methodInfo != null)
				{
					returnValue = methodInfo.Invoke(target, args);
					// True means the method ran, even when it is void or returned null.
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Set the property defaultValue for a target by calling the public method and set the specified value.
		/// </summary>
		/// <param name="target">target to call set method, it cannot be null</param>
		/// <param name="propertyName">the property name, null not accepted</param>
		/// <param name="value">the value to set</param>
		/// <returns>true/false whther set the defaultValue successfully</returns>
		public static bool SetPropertyValue(object target, string propertyName, object value)
		{
			if (target == null) return false;

			Type type = target.GetType();
			// NonPublic is included, so private and protected instance properties can be set as
			// well.
			PropertyInfo propertyInfo = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (null != propertyInfo)
			{
				try
				{
					// Conversion uses the invariant culture, so "1.5" becomes 1.5 for a double
					// property under any UI culture. A failed conversion or a throwing setter
					// yields false instead of an exception.
					propertyInfo.SetValue(target, Convert.ChangeType(value, propertyInfo.PropertyType, CultureInfo.InvariantCulture), null);
					return true;
				}
				catch
				{
					return false;
				}
			}
			return false;
		}

		/// <summary>
		/// Return the first candidate with the given name whose parameters accept the arguments;
		/// a null argument matches any reference or nullable parameter.
		/// </summary>
		private static MethodBase SelectByArgs(MethodBase[] candidates, string name, object[] args)
		{
			foreach (MethodBase candidate in candidates)
			{
				if (candidate.Name != name) continue;
				ParameterInfo[] parameters = candidate.GetParameters();
				if (parameters.Length != args.Length) continue;
				bool match = true;
				for (int i = 0; i < args.Length && match; i++)
				{
					Type p = parameters[i].ParameterType;
					match = args[i] == null
						? (!p.IsValueType || Nullable.GetUnderlyingType(p) != null)
						: p.IsInstanceOfType(args[i]);
				}
				if (match) return candidate;
			}
			return null;
		}
	}
}
