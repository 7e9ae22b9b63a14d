using System;
using System.Collections;

namespace Agilent.InstrDiag.CommonApps
{
	/// <summary>
	/// A simple History class for undo/redo (keeps track of all User-interactions)
	/// </summary>
	public class History
	{
		/// <summary>
		/// idx counts the entries currently done; entries at idx and beyond are the ones Redo can
		/// replay.
		/// </summary>
		private Logger log;
		private ArrayList buffer=new ArrayList();
		private int idx=0;

		public History(Logger log)
		{
			this.log=log;
		}

		/// <summary>
		/// remove all stored history events
		/// </summary>
		public void Clear()
		{
			this.buffer.Clear();
			this.idx=0;
			log("History.Clear: idx="+this.idx.ToString());
		}

		/// <summary>
		/// Get the current index in the history buffer
		/// </summary>
		public int Index
		{
			get {return this.idx;}
		}

		public bool CanUndo
		{
			get {return this.idx>0;}
		}

		public bool CanRedo
		{
			get {return this.buffer.Count>this.idx;}
		}

		/// <summary>
		/// Store the History event object and advance current history position
		/// </summary>
		/// <param name="history">The event to store</param>
		public void Do(object history)
		{
			// A new action after undos drops the redo tail: with 5 entries and idx 3, entries 3
			// and 4 are removed.
			if (this.buffer.Count>this.idx)
			{
				log("History.Do: removing from "+this.idx.ToString()+" to "+this.buffer.Count.ToString());
				this.buffer.RemoveRange(this.idx,this.buffer.Count-this.idx);
			}
			this.buffer.Add(history);
			this.idx++;
			log("History.Do: idx="+this.idx.ToString()+": "+history.ToString());
		}

		/// <summary>
		/// Undo the last stored event
		/// </summary>
		/// <returns>The undone event</returns>
		public object Undo()
		{
			// Throws when empty, so callers check CanUndo or CanRedo first.
			if (!this.CanUndo) throw new ApplicationException("There is nothing to undo.");
			// Pre-decrement returns the entry just before idx; Redo uses post-increment to return
			// the entry at idx.
			object ret=this.buffer[--this.idx];
			log("History.Undo: idx="+this.idx.ToString()+": "+ret.ToString());
			return ret;
		}

		/// <summary>
		/// Redo the last undone event
		/// </summary>
		/// <returns>The redone event</returns>
		public object Redo()
		{
			if (!this.CanRedo) throw new ApplicationException("There is nothing to redo.");
			object ret=this.buffer[this.idx++];
			log("History.Redo: idx="+this.idx.ToString()+": "+ret.ToString());
			return ret;
		}
    }
}
