/*
 * Holds one product's name, its paths, a DName string and an ordered list of reference files.
 * Callers add and remove reference files by file name, look up the first Base-type file, and check
 * for a patch by its Id. All lookups scan the list from the start and stop at the first match.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using Agilent.IQ.MELDANOHelper;

namespace MELDANOWizardManaged
{
	public class CProduct
	{
		public string ProductName
		{
			get
			{
				return this.m_ProductName;
			}
			set
			{
				this.m_ProductName = value;
			}
		}

		public List<string> ProductPaths
		{
			get
			{
				return this.m_ProductPaths;
			}
			set
			{
				this.m_ProductPaths = value;
			}
		}

		public string DName
		{
			get
			{
				return this.m_DName;
			}
			set
			{
				this.m_DName = value;
			}
		}

		internal Dictionary<string, ReferenceFileType> ReferenceFiles
		{
			get
			{
				// A new dictionary is built on each call, so edits to it do not reach the list. A
				// duplicate file name in the list makes Add throw.
				Dictionary<string, ReferenceFileType> dictionary = new Dictionary<string, ReferenceFileType>();
				int i = 0;
				if (0 < this.l_refFile.Count)
				{
					do
					{
						dictionary.Add(this.l_refFile[i].FileName, this.l_refFile[i].FileType);
						i++;
					}
					while (i < this.l_refFile.Count);
				}
				return dictionary;
			}
		}

		internal List<ReferenceFile> ProductInfo
		{
			get
			{
				// Returns the live list itself, so changes made through it alter this product's
				// state.
				return this.l_refFile;
			}
		}

		internal string GetBaseReferenceFile()
		{
			// Returns the name of the first Base entry, or null when the list is empty or has no
			// Base entry.
			int i = 0;
			if (0 < this.l_refFile.Count)
			{
				ReferenceFile referenceFile;
				while (true)
				{
					referenceFile = this.l_refFile[i];
					if (referenceFile.FileType == ReferenceFileType.Base)
					{
						break;
					}
					i++;
					if (i >= this.l_refFile.Count)
					{
						return null;
					}
				}
				return referenceFile.FileName;
			}
			return null;
		}

		internal void AddRefFile(string refFile, ReferenceFileType refType, string patchDetails, string patchID)
		{
			// The ReferenceFile constructor takes patchID before patchDetails, the reverse of this
			// method's parameter order.
			ReferenceFile item = new ReferenceFile(refFile, refType, patchID, patchDetails);
			this.l_refFile.Add(item);
		}

		internal void RemoveRefFile(string refFile)
		{
			int i = 0;
			if (0 < this.l_refFile.Count)
			{
				ReferenceFile item;
				while (true)
				{
					item = this.l_refFile[i];
					if (item.FileName.Equals(refFile))
					{
						break;
					}
					i++;
					if (i >= this.l_refFile.Count)
					{
						return;
					}
				}
				// Only the first entry with a matching name is removed, and the match is
				// case-sensitive.
				this.l_refFile.Remove(item);
			}
		}

		internal bool CheckIfPatchPresent(string patchID)
		{
			int i = 0;
			bool result;
			if (0 < this.l_refFile.Count)
			{
				// Compares Ids with case-sensitive string equality.
				while (!this.l_refFile[i].Id.Equals(patchID))
				{
					i++;
					if (i >= this.l_refFile.Count)
					{
						return false;
					}
				}
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		public CProduct()
		{
			// Starting with empty strings and lists lets the getters and scans work before any
			// setter is called.
			this.m_ProductName = "";
			this.m_ProductPaths = new List<string>();
			this.m_DName = "";
			this.l_refFile = new List<ReferenceFile>();
		}

		private string m_ProductName;

		private string m_DName;

		private List<string> m_ProductPaths;

		private List<ReferenceFile> l_refFile;
	}
}
