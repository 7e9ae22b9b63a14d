using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Properties;
using System;

namespace Agilent.InstrDiag
{
	internal class LocalizedEnumConverter : ResourceEnumConverter
	{
		/// <summary>
		/// Hands the target enum type and the project's resource manager to ResourceEnumConverter,
		/// which does all the converting.
		/// </summary>
		public LocalizedEnumConverter(Type type)
			: base(type, Properties.Resources.ResourceManager)
		{
		}
	}
}
