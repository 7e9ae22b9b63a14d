using System;
using System.Text.RegularExpressions;

namespace Agilent.Licop
{
	/// <summary>
	/// Represents the version of the LICOP protocol the app and the module are running.
	/// </summary>
	/// <remarks>
	/// This class also provides functionality to compare versions and determine which is higher.
	/// </remarks>
	internal class ProtocolVersion
	{
		/// <summary>
		/// The revision is compared as a string before Major and Minor, so any B version is higher
		/// than every A version.
		/// </summary>
		private string mRevision;
		private int mMajor;
		private int mMinor;

		/// <summary>
		/// Constructs a <see cref="ProtocolVersion"/> instance with version A.1.0.
		/// </summary>
		public ProtocolVersion()
		{
			mRevision = "A";
			mMajor = 1;
			mMinor = 0;
		}

		/// <summary>
		/// Constructs a <see cref="ProtocolVersion"/> instance with the specified version.
		/// </summary>
		/// <param name="revision">The revision letter, A, B, ...</param>
		/// <param name="major">The version major revision.</param>
		/// <param name="minor">The version minor revision.</param>
		public ProtocolVersion(string revision, int major, int minor)
		{
			mRevision = revision;
			mMajor = major;
			mMinor = minor;
		}

		/// <summary>
		/// Constructs a <see cref="ProtocolVersion"/> instance using a string representation of a LICOP version.
		/// </summary>
		/// <param name="version">A version string, expected in the format A.01.00.</param>
		public ProtocolVersion(string version)
		{
			// The pattern is not anchored, so the first match anywhere in the input is used: "Rev
			// B.02.10" yields B, 2 and 10. int.Parse drops leading zeros, so "A.01.00" and "A.1.0"
			// give equal instances.
			Regex regex = new Regex(@"(?<Revision>[A-Z])\.(?<Major>\d+)\.(?<Minor>\d+)");

			// If nothing matches, the groups are empty and int.Parse throws FormatException. A
			// null version throws ArgumentNullException.
			Match match = regex.Match(version);
			mRevision = match.Groups["Revision"].Value;
			mMajor = int.Parse(match.Groups["Major"].Value);
			mMinor = int.Parse(match.Groups["Minor"].Value);
		}

		/// <summary>
		/// Gets the version revision.
		/// </summary>
		public string Revision { get { return mRevision; } }

		/// <summary>
		/// Gets the version major revision.
		/// </summary>
		public int Major { get { return mMajor; } }

		/// <summary>
		/// Gets the version minor revision.
		/// </summary>
		public int Minor { get { return mMinor; } }

		/// <summary>
		/// Determines whether the specified object is equal to the current instance.
		/// </summary>
		/// <param name="obj">The object to compare with the current instance.</param>
		/// <returns>true if the specified object is equal to the current instance; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			ProtocolVersion other = obj as ProtocolVersion;
			// The cast to object skips the overloaded == operator, which would call back into
			// Equals.
			if ((object)other == null)
				return false;

			// The revision is compared with ordinal string equality, so "a" and "A" differ.
			return mRevision == other.mRevision && mMajor == other.mMajor && mMinor == other.mMinor;
		}

		/// <summary>
		/// Gets the hash code of the current instance.
		/// </summary>
		/// <returns>The instance's hash code.</returns>
		public override int GetHashCode()
		{
			// Equal instances always format to the same string, so the hash stays consistent with
			// Equals.
			return this.ToString().GetHashCode();
		}

		/// <summary>
		/// Determines whether two versions are equal.
		/// </summary>
		/// <param name="lhs">left hand side protocol version.</param>
		/// <param name="rhs">right hand side protocol version.</param>
		/// <returns>true if the instances are equal, otherwise false.</returns>
		public static bool operator ==(ProtocolVersion lhs, ProtocolVersion rhs)
		{
			// Casting to object keeps the null checks from re-entering this operator.
			if ((object)lhs == null)
				return (object)rhs == null;

			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Determines whether two versions are not equal.
		/// </summary>
		/// <param name="lhs">left hand side protocol version.</param>
		/// <param name="rhs">right hand side protocol version.</param>
		/// <returns>true if the instances are not equal, otherwise false.</returns>
		public static bool operator !=(ProtocolVersion lhs, ProtocolVersion rhs)
		{
			if ((object)lhs == null)
				return (object)rhs != null;

			return !lhs.Equals(rhs);
		}

		/// <summary>
		/// Determines whether the left hand side version is higher than the right hand side.
		/// </summary>
		/// <param name="lhs">left hand side protocol version.</param>
		/// <param name="rhs">right hand side protocol version.</param>
		/// <returns>true if the left hand side version is greater than the right hand side, otherwise false.</returns>
		public static bool operator >(ProtocolVersion lhs, ProtocolVersion rhs)
		{
			// Both operands must be non-null, or this throws NullReferenceException. The revision
			// decides first, then major, then minor: B.01.00 > A.09.99 and A.02.00 > A.01.99.
			if (lhs.mRevision.CompareTo(rhs.mRevision) > 0)
				return true;

			if (lhs.mRevision == rhs.mRevision)
			{
				if (lhs.mMajor > rhs.mMajor)
					return true;

				if (lhs.mMajor == rhs.mMajor)
				{
					if (lhs.mMinor > rhs.mMinor)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determines whether the left hand side version is lower than the right hand side.
		/// </summary>
		/// <param name="lhs">left hand side protocol version.</param>
		/// <param name="rhs">right hand side protocol version.</param>
		/// <returns>true if the left hand side version is lower than the right hand side, otherwise false.</returns>
		public static bool operator <(ProtocolVersion lhs, ProtocolVersion rhs)
		{
			// This mirrors operator >. Both sides must be non-null.
			if (lhs.mRevision.CompareTo(rhs.mRevision) < 0)
				return true;

			if (lhs.mRevision == rhs.mRevision)
			{
				if (lhs.mMajor < rhs.mMajor)
					return true;

				if (lhs.mMajor == rhs.mMajor)
				{
					if (lhs.mMinor < rhs.mMinor)
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Determines whether the left hand side version is higher or equal than the right hand side.
		/// </summary>
		/// <param name="lhs">left hand side protocol version.</param>
		/// <param name="rhs">right hand side protocol version.</param>
		/// <returns>true if the left hand side version is higher or equal than the right hand side, otherwise false.</returns>
		public static bool operator >=(ProtocolVersion lhs, ProtocolVersion rhs)
		{
			// Equal versions are neither greater nor lower, so the equality test is what includes
			// them.
			return (lhs > rhs || lhs == rhs);
		}

		/// <summary>
		/// Determines whether the left hand side version is lower or equal than the right hand side.
		/// </summary>
		/// <param name="lhs">left hand side protocol version.</param>
		/// <param name="rhs">right hand side protocol version.</param>
		/// <returns>true if the left hand side version is lower or equal than the right hand side, otherwise false.</returns>
		public static bool operator <=(ProtocolVersion lhs, ProtocolVersion rhs)
		{
			return (lhs < rhs || lhs == rhs);
		}

		/// <summary>
		/// Gets a string representation of the current instance.
		/// </summary>
		/// <returns>A string representation of the current instance.</returns>
		public override string ToString()
		{
			// Major and minor are zero-padded to at least two digits: A, 1, 0 gives "A.01.00", and
			// 123 stays "123".
			return string.Format("{0}.{1:00}.{2:00}", mRevision, mMajor, mMinor);
		}
	}
}
