using System;

namespace Agilent.LabDeviceToolkit.LC
{
	/// <summary>
	/// String with a text property and event argument for the TextEventArgs delegate
	/// </summary>
	public class StringEventArgs : System.EventArgs
	{
		private string mText;

		public string Text
		{
			get { return mText; }
			set { mText = value; }
		}

		/// <summary>
		/// Text is stored as given, null included.
		/// </summary>
		public StringEventArgs(string text)
		{
			mText = text;
		}
	}

	/// <summary>
	/// Integer with a number text property and event argument 
	/// for the NumberEventArgs delegate
	/// </summary>
	public class IntEventArgs : System.EventArgs
	{
		private int mNumber;

		public int Number
		{
			get { return mNumber; }
			set { mNumber = value; }
		}

		/// <summary>
		/// Number is stored as given; no range is checked.
		/// </summary>
		public IntEventArgs(int number)
		{
			mNumber = number;
		}
	}

	/// <summary>
	/// Instrument Address and Allowed bool event argument for instrument connecting event
	/// </summary>
	public class InstrumentConnectingEventArgs : System.EventArgs
	{
		private string mInstrumentAddress;
		private bool mConnectionAllowed;

		public string InstrumentAddress
		{
			get { return mInstrumentAddress; }
			set { mInstrumentAddress = value; }
		}
		public bool ConnectionAllowed
		{
			get { return mConnectionAllowed; }
			set { mConnectionAllowed = value; }
		}

		/// <summary>
		/// Both values have setters, so a handler can change them before the raiser reads them back
		/// after the event returns.
		/// </summary>
		public InstrumentConnectingEventArgs(string instrumentAddress, bool connectionAllowed)
		{
			mInstrumentAddress = instrumentAddress;
			mConnectionAllowed = connectionAllowed;
		}
	}

	/// <summary>
	/// Event args class for successfully completed component update or cancelled update.
	/// </summary>
	public class CompletedEventArgs : System.EventArgs
	{
		private string mComponent;
		private string mFrom;
		private string mTo;
		private bool mCancel;
		private bool mRebootRequired;

		public string Component
		{
			get { return mComponent; }
			set { mComponent = value; }
		}
		public string From
		{
			get { return mFrom; }
			set { mFrom = value; }
		}
		public string To
		{
			get { return mTo; }
			set { mTo = value; }
		}
		public bool RebootRequired
		{
			get { return mRebootRequired; }
			set { mRebootRequired = value; }
		}
		public bool Cancel
		{
			get { return mCancel; }
			set { mCancel = value; }
		}

		/// <summary>
		/// The values are stored as given with no checks; Cancel separates a cancelled update from
		/// a finished one, and RebootRequired is reported for either case.
		/// </summary>
		public CompletedEventArgs(string component, string from, string to, bool rebootRequired, bool cancel)
		{
			mComponent = component;
			mFrom = from;
			mTo = to;
			mRebootRequired = rebootRequired;
			mCancel = cancel;
		}
    }
}
