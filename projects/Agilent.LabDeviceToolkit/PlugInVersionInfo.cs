namespace Agilent.LabDeviceToolkit
{
	using System;

	/// <summary>
	/// Information about a specific version of a plug-in.
	/// </summary>
	/// <remarks>
	/// The <see cref="PlugInVersionInfo"/> type captures basic information about the version of a 
	/// specific plug-in. This information includes the following.
	/// 
	/// <list type="Bullet">
	/// <item><description>Assembly Location</description></item>
	/// <item><description>Class Implementing the Plug-In Behavior</description></item>
	/// <item><description>Version Attribute information</description></item>
	/// </list>
	/// 
	/// The class is marked as serializable to allow for it to be sent across application domain
	/// boundaries or process boundaries for any IPC mechanism.
	/// </remarks>
	[Serializable]
	public class PlugInVersionInfo
		: IComparable, ICloneable
	{
		/// <summary>
		/// The assembly where the plug-in can be found.
		/// </summary>
		private string _assembly;

		/// <summary>
		/// The fully qualified name of the class implementing the plug-in behavior.
		/// </summary>
		private string _class;

		/// <summary>
		/// The version attribute information, if available.
		/// </summary>
		private PlugInVersionAttribute _version;

		/// <summary>
		/// The fully qualified path to the assembly containing the plug-in.
		/// </summary>
		public string AssemblyFullPath
		{
			get { return _assembly; }
			set { _assembly = value; }
		}

		/// <summary>
		/// The fully qualified name of the class implementing the plug-in.
		/// </summary>
		public string ClassFullName
		{
			get { return _class; }
			set { _class = value; }
		}

		/// <summary>
		/// The <see cref="PlugInVersionAttribute"/> found on the class for the plug-in.
		/// </summary>
		public PlugInVersionAttribute Version
		{
			get { return _version; }
			set { _version = value; }
		}

		#region Overloaded Operators
		/// <summary>
		/// Compares this <see cref="PlugInVersionInfo"/> object with the specified input object for equality.
		/// </summary>
		/// <param name="leftSide">The left hand side object of the operator.</param>
		/// <param name="rightSide">The right hand side object of the operator.</param>
		/// <returns>True if the objects are equal, false if they are not.</returns>
		public static bool operator ==(PlugInVersionInfo leftSide, PlugInVersionInfo rightSide)
		{
			// The casts to Object force reference comparison, so this test does not call back into
			// this operator and recurse.
			if ((Object)leftSide == null && (Object)rightSide == null)
			{
				return true;
			}

			if ((Object)leftSide == null || (Object)rightSide == null)
			{
				return false;
			}

			// Equality looks only at the version attribute; two entries from different assemblies
			// or classes with the same version compare equal.
			return leftSide.Version == rightSide.Version;
		}

		/// <summary>
		/// Compares this <see cref="PlugInVersionInfo"/> object with the specified input object for inequality.
		/// </summary>
		/// <param name="leftSide">The left hand side object of the operator.</param>
		/// <param name="rightSide">The right hand side object of the operator.</param>
		/// <returns>True if the objects are unequal, false if they are not.</returns>
		public static bool operator !=(PlugInVersionInfo leftSide, PlugInVersionInfo rightSide)
		{
			return !(leftSide == rightSide);
		}

		/// <summary>
		/// Determines whether the value of the left hand operand is less than the right hand operand.
		/// </summary>
		/// <param name="leftSide">The left hand side object of the operator.</param>
		/// <param name="rightSide">The right hand side object of the operator.</param>
		/// <returns>True if the left hand operand has a lower version than the right, false if it does not or the versions are the same.</returns>
		public static bool operator <(PlugInVersionInfo leftSide, PlugInVersionInfo rightSide)
		{
			if (leftSide == null)
			{
				throw new ArgumentNullException("leftSide");
			}

			if (rightSide == null)
			{
				throw new ArgumentNullException("rightSide");
			}

			return leftSide.CompareTo(rightSide) < 0;
		}

		/// <summary>
		/// Determines whether the value of the left hand operand is greater than the right hand operand.
		/// </summary>
		/// <param name="leftSide">The left hand side object of the operator.</param>
		/// <param name="rightSide">The right hand side object of the operator.</param>
		/// <returns>True if the left hand operand has a higher version than the right, false if it does not or the versions are the same.</returns>
		public static bool operator >(PlugInVersionInfo leftSide, PlugInVersionInfo rightSide)
		{
			if (leftSide == null)
			{
				throw new ArgumentNullException("leftSide");
			}

			if (rightSide == null)
			{
				throw new ArgumentNullException("rightSide");
			}

			return leftSide.CompareTo(rightSide) > 0;
		}
		#endregion

		/// <summary>
		/// Compares this <see cref="PlugInVersionInfo"/> object with the specified input object for equality.
		/// </summary>
		/// <param name="obj">The object to compare to this one, must be of type <see cref="PlugInVersionInfo"/>.</param>
		/// <returns>True if the objects are equal, false if they are not.</returns>
		public override bool Equals(Object obj)
		{
			if (!(obj is PlugInVersionInfo input))
			{
				return false;
			}

			return this == input;
		}

		/// <summary>
		/// Returns the hash code of this object.
		/// </summary>
		/// <returns>A hash code for the object.</returns>
		public override int GetHashCode()
		{
			// The hash is taken from the version, matching what Equals compares.
			return this.Version == null ? 0 : this.Version.GetHashCode();
		}

		/// <summary>
		/// Compares this <see cref="PlugInVersionInfo"/> object with the object of the same type, indicating
		/// whether this instance precedes, follows, or occurs in the same position in the sort order
		/// as the specified <see cref="PlugInVersionInfo"/>.
		/// </summary>
		/// <param name="inputObj">The object to compare with this object.</param>
		/// <returns>
		/// A 32-bit signed integer that indicates the relative order of the objects being compared.
		/// The return value has these meanings: Value Meaning Less than zero This instance is older
		/// than <paramref name="inputObj"/>. Zero This instance is the same age as <paramref name="inputObj"/>.
		/// Greater than zero This instance is younger than <paramref name="inputObj"/>.
		/// </returns>
		public int CompareTo(PlugInVersionInfo inputObj)
		{
			if (inputObj == null)
			{
				return -1;
			}

			// A missing version sorts after every versioned entry, so after sorting an unversioned
			// plug-in ends up last.
			if (this.Version == null)
			{
				return inputObj.Version == null ? 0 : 1;
			}

			if (inputObj.Version == null)
			{
				return -1;
			}

			return this.Version.CompareTo(inputObj.Version);
		}

		/// <summary>
		/// Compares this <see cref="PlugInVersionInfo"/> object with the specified object, indicating
		/// whether this instance precedes, follows, or occurs in the same position in the sort order
		/// as the specified object.
		/// </summary>
		/// <param name="obj">The object to compare with this object.</param>
		/// <returns>
		/// A 32-bit signed integer that indicates the relative order of the objects being compared.
		/// Less than zero if the object was null, otherwise the result of comparing the versions.
		/// </returns>
		/// <exception cref="ArgumentException">The input object is not of type <see cref="PlugInVersionInfo"/>.</exception>
		public int CompareTo(Object obj)
		{
			if (obj == null)
			{
				return -1;
			}

			if (!(obj is PlugInVersionInfo input))
			{
				throw new ArgumentException(PlugInResources.InvalidObjectType);
			}

			return this.CompareTo(input);
		}

		/// <summary>
		/// Clones the plug-in version information.
		/// </summary>
		/// <returns>A clone of the object.</returns>
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Clones the plug-in version information.
		/// </summary>
		/// <returns>A clone of the object.</returns>
		public PlugInVersionInfo Clone()
		{
			PlugInVersionInfo result = new PlugInVersionInfo();
			// This throws if AssemblyFullPath or ClassFullName is null; the scanner always sets
			// both before an entry is added.
			result.AssemblyFullPath = this.AssemblyFullPath.Clone() as string;
			result.ClassFullName = this.ClassFullName.Clone() as string;

			if (this.Version != null)
			{
				result.Version = this.Version.Clone() as PlugInVersionAttribute;
			}

			return result;
		}
	}
}
