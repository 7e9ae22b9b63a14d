/*
 * Wraps one or more DlbFileInformation entries as a single selectable entry, building both the
 * file-name lists passed on for download and its display text. ToString prefers an explicitly set
 * text, and otherwise joins either the entries' file names or their own text. The IsSpecificOnly
 * and IsRemoveDLD flags reshape the file-name lists.
 */
using System;
using System.Linq;

namespace Agilent.Licop.FWUpdate
{
	internal class DlbFileComboBoxItem
	{
		private bool showFileName = false;
		private NotifyingList<DlbFileInformation> fileInformations;
		private string itemText;

		#region Constructor

		public DlbFileComboBoxItem(DlbFileInformation fileInformation)
		{
			this.fileInformations = new NotifyingList<DlbFileInformation>();
			this.fileInformations.Add(fileInformation);
			this.FakeFirmwareVersion = string.Empty;
			this.IsRemoveDLD = false;
			this.AdditionalItemText = string.Empty;
			this.itemText = string.Empty;
		}

		/// <summary>
		/// A null array leaves the list empty, so ToString returns an empty string unless ItemText
		/// was set.
		/// </summary>
		public DlbFileComboBoxItem(params DlbFileInformation[] fileInformations)
		{
			this.fileInformations = new NotifyingList<DlbFileInformation>();
			if (fileInformations != null)
			{
				foreach (DlbFileInformation item in fileInformations)
				{
					this.fileInformations.Add(item);
				}
			}

			this.FakeFirmwareVersion = string.Empty;
			this.IsRemoveDLD = false;
			this.AdditionalItemText = string.Empty;
			this.itemText = string.Empty;
		}

		#endregion

		public NotifyingList<DlbFileInformation> FileInformations
		{
			get { return fileInformations; }
			set { fileInformations = value; }
		}

		public bool ShowFileName
		{
			get { return showFileName; }
			set { showFileName = value; }
		}

		public bool IsRemoveDLD { get; set; }
		public bool IsDLDOnly { get; set; }
		public bool IsSpecificOnly { get; set; }
		public string AdditionalItemText { get; set; }
		public string FakeFirmwareVersion { get; set; }

		/// <summary>
		/// Reading goes through ToString rather than returning the stored value, so assigning null
		/// or an empty string makes the text fall back to text built from the entries.
		/// </summary>
		public string ItemText
		{
			get
			{
				return this.ToString();
			}
			set
			{
				this.itemText = value;
			}
		}

		/// <summary>
		/// IsSpecificOnly takes precedence: the result is then just the specific-only name, and
		/// both the entries and IsRemoveDLD are ignored. Otherwise the remove name comes after all
		/// entry names, so two entries plus IsRemoveDLD give three names.
		/// </summary>
		public NotifyingList<string> GetFilenames()
		{
			NotifyingList<string> result = new NotifyingList<string>();
			if (this.IsSpecificOnly)
			{
				result.Add(FirmwareDownloader.UPDATE_SPECIFIC_ONLY_FILENAME);
				return result;
			}
			foreach (DlbFileInformation item in this.fileInformations)
			{
				result.Add(item.FileName);
			}

			if (this.IsRemoveDLD)
			{
				result.Add(FirmwareDownloader.REMOVEDLD_FILENAME);
			}

			return result;
		}

		/// <summary>
		/// Follows the same rules as GetFilenames but uses full paths; the two added constant names
		/// are identical in both methods.
		/// </summary>
		public NotifyingList<string> GetFullFilenames()
		{
			NotifyingList<string> result = new NotifyingList<string>();
			if (this.IsSpecificOnly)
			{
				result.Add(FirmwareDownloader.UPDATE_SPECIFIC_ONLY_FILENAME);
				return result;
			}
			foreach (DlbFileInformation item in this.fileInformations)
			{
				result.Add(item.FullFileName);
			}
			if (this.IsRemoveDLD)
			{
				result.Add(FirmwareDownloader.REMOVEDLD_FILENAME);
			}
			return result;
		}

		public string GetFileNameText()
		{
			return string.Join(" + ", Array.ConvertAll(this.fileInformations.ToArray(), element => element.FileName));
		}

		public string GetFileInformationText()
		{
			// For example, FakeFirmwareVersion "A" with entries X and Y gives "A + X + Y";
			// AdditionalItemText is then appended with no separator.
			string itemText = string.IsNullOrEmpty(FakeFirmwareVersion) ? string.Empty : FakeFirmwareVersion + " + ";
			itemText += string.Join(" + ", Array.ConvertAll(this.fileInformations.ToArray(), element => element.ToString()));

			if (!string.IsNullOrEmpty(AdditionalItemText))
				itemText += AdditionalItemText;

			return itemText;
		}

		public override string ToString()
		{
			if (!string.IsNullOrEmpty(this.itemText))
				return itemText;
			// The null check matters because the FileInformations setter accepts any list,
			// including null.
			if (fileInformations != null && fileInformations.Count > 0)
				return (ShowFileName) ? GetFileNameText() : GetFileInformationText();

			return string.Empty;
		}
	}
}
