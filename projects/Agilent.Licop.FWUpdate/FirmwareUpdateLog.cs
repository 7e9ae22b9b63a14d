/*
 * Keeps an in-memory, process-wide list of timestamped log entries tagged by subject, reached
 * through the single Instance. Adding an entry stores it and then raises LogItemAdded. Lookups
 * filter by a set of subjects, an earliest time and optionally trace levels, and deletions remove
 * the matching entries. Every access to the list happens under a lock on the list itself, and
 * readers receive copies they can enumerate without holding that lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Agilent.Licop.FWUpdate
{
	public class FirmwareUpdateLog
	{

		public class FirmwareUpdateLogItem
		{
			public TraceLevel Level { get; set; }
			public DateTime TimeStamp { get; set; }
			public string Message { get; set; }
			public string Subject { get; set; }


			/// <summary>
			/// Stamps the entry with the local DateTime.Now at the moment it is constructed.
			/// </summary>
			public FirmwareUpdateLogItem (TraceLevel level, string subject, string message)
			{
				Initialize (level, DateTime.Now, subject, message);
			}

			public FirmwareUpdateLogItem (TraceLevel level, DateTime timeStamp, string subject, string message)
			{
				Initialize (level, timeStamp, subject, message);				
			}

			public override string ToString ()
			{
				// Produces the timestamp, level, subject and message separated by pipes; the
				// timestamp uses the current culture's default format.
				return string.Format ("{0}|{1}|{2}|{3}", TimeStamp, Level.ToString (), Subject, Message);
			}

			private void Initialize (TraceLevel level, DateTime timeStamp, string subject, string message)
			{
				this.Level = level;
				this.TimeStamp = timeStamp;
				this.Message = message;
				this.Subject = subject;
			}
		}
		static readonly FirmwareUpdateLog instance = new FirmwareUpdateLog ();

		public class LogItemEventArgs : EventArgs {
			public string Subject;
			public LogItemEventArgs(string subject) {
				this.Subject = subject;
			}
		}
		/// <summary>
		/// Shared by every caller of Instance and also used as the lock object for all operations
		/// on it.
		/// </summary>
		private List<FirmwareUpdateLogItem> items;
		public event EventHandler<LogItemEventArgs> LogItemAdded;
		public event EventHandler<LogItemEventArgs> LogItemsDeleted;
		public event EventHandler<LogItemEventArgs> LogItemsCleared;


		private FirmwareUpdateLog ()
		{
			items = new List<FirmwareUpdateLogItem>();
			
		}
		
		internal static FirmwareUpdateLog Instance {
			get {
				return instance;
			}
		}

		public void Add (FirmwareUpdateLogItem item)
		{
			lock (items)
				items.Add(item);
			// The handler is copied to a local and raised after the lock is released. A subscriber
			// that calls back into the log therefore does not run inside the lock, and an
			// unsubscribe between the null check and the call cannot cause a null reference.
			var tempEvent = LogItemAdded;
			if (tempEvent != null) {
				tempEvent(this, new LogItemEventArgs(item.Subject));
			}
			
		}

		public FirmwareUpdateLogItem Add (TraceLevel level, DateTime timeStamp, string subject, string message)
		{
			FirmwareUpdateLogItem item = new FirmwareUpdateLogItem(level, timeStamp, subject, message);
			Add(item);
			return item;
		}

		public FirmwareUpdateLogItem Add(TraceLevel level, string subject, string message) {
			FirmwareUpdateLogItem item = new FirmwareUpdateLogItem(level, subject, message);
			Add(item);
			return item;
		}

		public void Clear() {
			lock (items)
				items.Clear();
		}

		public void Clear(string subject) {
			// Removes every stored entry whose subject matches, by passing the result of FindItems
			// to Delete.
			Delete(FindItems(subject));
		}

		public bool Delete (List<FirmwareUpdateLogItem> items)
		{
			bool success;
			if (items == null)
				success = false;
			else {
				lock (this.items) {
					int deleted = this.items.RemoveAll(delegate(FirmwareUpdateLogItem temp) {
						return items.Contains(temp);
					});
					// Returns true only when the number removed equals the length of the list
					// passed in. For example, passing three entries of which only two are still
					// stored removes those two but returns false.
					success = deleted == items.Count;
				}
			}
			return success;
		}

		public bool Delete(FirmwareUpdateLogItem item) {
			if (item == null)
				return false;
			lock (items)
				return items.Remove(item);
		}


		public List<FirmwareUpdateLogItem> GetAllItems() {
			// Returns a snapshot, so later adds or deletes do not change it.
			lock (items)
				return new List<FirmwareUpdateLogItem> (items);
		}

		public List<FirmwareUpdateLogItem> FindItems (string subject)
		{
			// The subject is wrapped in a one-element array, with no start time
			// (DateTime.MinValue) and no level filter.
			return FindItems(new string[] { subject }, DateTime.MinValue, null);
		}

		public List<FirmwareUpdateLogItem> FindItems (string[] subjects)
		{
			return FindItems (subjects, DateTime.MinValue, null);
		}

		public List<FirmwareUpdateLogItem> FindItems (string subject, DateTime startingFrom)
		{
			return FindItems (new string[] { subject }, startingFrom, null);
		}
		
		public List<FirmwareUpdateLogItem> FindItems (string[] subjects, DateTime startingFrom)
		{
			return FindItems (subjects, startingFrom, null);
		}
		
		public List<FirmwareUpdateLogItem> FindItems (string[] subjects, DateTime startingFrom, params TraceLevel[] levels)
		{
			// A null subjects array makes the List constructor throw ArgumentNullException; a null
			// subject inside the array matches entries whose Subject is null.
			List<string> subjectList = new List<string> (subjects);
			List<FirmwareUpdateLogItem> foundItems;
			// A null or empty levels array means no level filtering; otherwise an entry must also
			// have one of the listed levels.
			if (levels == null || levels.Length == 0) {
				lock (items) {
					foundItems = items.FindAll (delegate(FirmwareUpdateLogItem temp) {
						return subjectList.Contains (temp.Subject) && temp.TimeStamp >= startingFrom;
					});
				}
			} else {
				lock (items) {
					foundItems = items.FindAll (delegate(FirmwareUpdateLogItem temp) {
						return subjectList.Contains (temp.Subject) && temp.TimeStamp >= startingFrom && IsOneOfTheseLevels (temp.Level, levels);
					});
				}
			}
			
			List<FirmwareUpdateLogItem> result = new List<FirmwareUpdateLogItem> (foundItems);
			return result;
		}
		
		private bool IsOneOfTheseLevels (TraceLevel level, params TraceLevel[] levels)
		{
			foreach (TraceLevel temp in levels) {
				if (level == temp)
					return true;
			}
			return false;
		}
	}
}
