/*
 * Pairs an ID with synonym and command lists, both created empty.
 */
using System.Collections.Generic;
namespace Agilent.LabDeviceToolkit.LC.Pumps
{
	class ParameterMapping
	{
		/// <summary>
		/// Stays null until assigned.
		/// </summary>
		public string ID;
		public List<string> Synonym;
		public List<string> Command;
		public ParameterMapping()
		{
			Synonym = new List<string>();
			Command = new List<string>();
		}
	}
}
