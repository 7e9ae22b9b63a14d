namespace Agilent.LabDeviceToolkit.LC.Samplers
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;

	//-------------------------------------------------------------------------------------//

	/// <summary>
	/// This class implements a class that is later displayed
	/// as message in the event log besides the standard ListViewItem members.
	/// </summary>
	internal class LogEntryItem : ListViewItem
	{
		#region private members
		/// <summary>
		/// Backing field for Category. It is written only through the setter, so the colours and
		/// first-column text always match it.
		/// </summary>
		CategoryType category;
		#endregion

		#region public enum CategoryType
		/// <summary>
		/// This enum defines the different categories of
		/// device replies and/or messages
		/// </summary>
		public enum CategoryType
		{
			/// <summary>A user interaction happened (e.g. pressed the resque button)</summary>
			UserInteraction,

			/// <summary>A user interaction caused an error</summary>
			UserInteractionError,

			/// <summary>A user interaction information</summary>
			UserInteractionInformation,

			/// <summary>device error</summary>
			DeviceError,

			/// <summary>the device changed its state (e.g. idle <-> processing)</summary>
			DeviceStateChanged,

			/// <summary>the device accepted a command/request (e.g. command was replied)</summary>
			DeviceReplyAccepted,

			/// <summary>The device replied an error</summary>
			DeviceReplyError,

			/// <summary>The device could not handle the command/request written on its interface</summary>
			DeviceReplyImpossible,

			/// <summary>The deivce did not reply in the expected time</summary>
			DeviceReplyTimeout

		} // enum CategoryType
		#endregion

		#region public CategoryType Category
		public CategoryType Category
		{
			get 
			{
				return category;
			}
			set 
			{
				category = value;
				// Rewrites ForeColor, BackColor and Text each time, so changing the category of an
				// existing row recolours and relabels it.
				SetCategory();
			}
		}
		#endregion

		#region public string Message
		public string Message
		{
			get 
			{
				// The message is sub-item 1. Sub-item 0 is the item's own Text, which holds the
				// category label. An item without a second column yields an empty string instead
				// of an index error.
				if (SubItems.Count < 2)
				{
					return string.Empty;
				}
				else
				{
					return SubItems[1].Text;
				}
			}
			set
			{
				if (SubItems.Count < 2)
				{
					// Sub-item 0 always exists as the item's Text, so the added sub-item becomes
					// index 1.
					SubItems.Add(value);
				}
				else
				{
					SubItems[1].Text = value;
				}
			}
		}
		#endregion

		#region ctor
		/// <summary>
		/// storage class for one message in the log frame
		/// </summary>
		/// <param name="category">the category (e.g. success, user-instraction required)</param>
		/// <param name="message">the message visalized in this list item</param>
		public LogEntryItem(CategoryType category, string message)
		{
			// Category goes first so the category label fills column 0 before Message adds column
			// 1.
			Category = category;
			Message = message;
		}
		#endregion

		#region private void SetCategory()
		private void SetCategory()
		{
			// Only the UserInteraction cases set ForeColor. The reset stops a colour left from an
			// earlier category from staying on the row.
			ForeColor = Color.Black;
			
			// There is no default case, so an unlisted value keeps the previous BackColor and
			// Text.
			switch(category)
			{
				case CategoryType.UserInteraction:
					BackColor = Color.FromKnownColor(KnownColor.Info);
					ForeColor = Color.FromKnownColor(KnownColor.InfoText);
					Text      = Strings.LogEntryUserInteraction;
					break;
				case CategoryType.UserInteractionError:
					BackColor = Color.OrangeRed;
					Text      = Strings.LogEntryError;
					break;
				case CategoryType.UserInteractionInformation:
					BackColor = Color.White;
					ForeColor = Color.Black;
					Text      = Strings.LogEntryInformation;
					break;
				case CategoryType.DeviceError:
					BackColor = Color.OrangeRed;
					Text      = Strings.LogEntryDeviceError;
					break;
				case CategoryType.DeviceStateChanged:
					BackColor = Color.LightGray;
					Text      = Strings.LogEntryDeviceStateChanged;
					break;
				case CategoryType.DeviceReplyAccepted:
					BackColor = Color.PaleGreen;
					Text      = Strings.LogEntryDeviceReplyAccepted;
					break;
				case CategoryType.DeviceReplyError:
					BackColor = Color.OrangeRed;
					Text      = Strings.LogEntryDeviceError;
					break;
				case CategoryType.DeviceReplyImpossible:
					BackColor = Color.OrangeRed;
					Text      = Strings.LogEntryDeviceReplyImpossible;
					break;
				case CategoryType.DeviceReplyTimeout:
					BackColor = Color.OrangeRed;
					Text      = Strings.LogEntryDeviceReplyTimeout;
					break;
			}
		}
		#endregion
	} // class LogEntryItem
}
