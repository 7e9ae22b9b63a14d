using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.Licop.FWUpdate
{
	/// <summary>
	/// String list with an event handler to notify to user if the list changed
	/// </summary>
	public class FirmwareFileNameList : NotifyingList<String>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public FirmwareFileNameList()
		{
		}

		/// <summary>
		/// Joins all elements of this list to a string with a "+" between them
		/// </summary>
		/// <returns>string with all elements with "+" between them</returns>
		public string JoinToString()
		{
			// The separator has a space on each side, so ["a", "b"] joins to "a + b", and an empty
			// list gives an empty string.
			return JoinToString( " + " );
		}

		/// <summary>
		/// <see cref="ToString"/>
		/// </summary>
		/// <returns>string with all elements with "+" between them</returns>
		public override string ToString()
		{
			return JoinToString();
		}
	}

	/// <summary>
	/// Item is the single element for Add, Remove and RemoveAt, but for AddRange it is the whole
	/// collection that was passed in.
	/// </summary>
	public class NotifyingListEventArgs : EventArgs
	{
		private object mItem;

		#region Properties

		/// <summary>
		/// Item of the event
		/// </summary>
		public object Item
		{
			get { return mItem; }
		}

		#endregion Properties

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="item">added/removed item</param>
		public NotifyingListEventArgs( object item )
		{
			mItem = item;
		}

		#endregion Constructors
	}

	/// <summary>
	/// List with default <see cref="List&lt;T>">List</see> behavior including sending events on changes
	/// </summary>
	/// <typeparam name="T">Type to store within the list</typeparam>
	public class NotifyingList<T> : List<T>
		where T : class
	{
		/// <summary>
		/// Different is 0, so a default ComparisonResult means Different.
		/// </summary>
		public enum ComparisonResult
		{
			Different = 0,
			IdenticalContentDifferentOrder,
			Identical,
		}

		#region Events

		/// <summary>
		/// Event which is risen on ADD an element into the list
		/// </summary>
		public event EventHandler<NotifyingListEventArgs> ItemAdded;

		/// <summary>
		/// Event which is risen on REMOVE an element from the list
		/// </summary>
		public event EventHandler<NotifyingListEventArgs> ItemRemoved;

		/// <summary>
		/// Event which is risen on REMOVE on multiple elements at once including 
		/// <see cref="RemoveRange">RemoveRange</see> and <see cref="RemoveAll">RemoveAll</see>
		/// </summary>
		public event EventHandler RangeRemoved;

		#endregion Events

		#region Constructors

		/// <summary>
		/// <see cref="List(T)"/>
		/// </summary>
		public NotifyingList()
		{
		}

		/// <summary>
		/// <see cref="List(T)"/>
		/// </summary>
		/// <param name="capacity"><see cref="List&lt;T>">List</see> capacity</param>
		public NotifyingList( int capacity )
			: base( capacity )
		{
		}

		/// <summary>
		/// <see cref="List(T)"/>
		/// </summary>
		/// <param name="collection"><see cref="List&lt;T>">List</see> collection</param>
		public NotifyingList( IEnumerable<T> collection )
			: base( collection )
		{
		}

		#endregion CConstructors

		#region Methods

		/// <summary>
		/// <see cref="List&lt;T>">List</see> way to add a new element to <see cref="List&lt;T>">List</see>
		/// </summary>
		/// <param name="item">Item to add</param>
		public new void Add( T item )
		{
			// The event is raised after the base add, so handlers already see the new item in the
			// list. These methods hide rather than override the List<T> ones, so calls made
			// through a List<T> or IList<T> reference raise no events.
			base.Add( item );
			RaiseItemAddedEvent( item );
		}

		/// <summary>
		/// <see cref="List&lt;T>">List</see> way to add a new  elements to the end of the <see cref="List&lt;T>">List</see>
		/// </summary>
		/// <param name="collection">Item to add</param>
		public new void AddRange( System.Collections.Generic.IEnumerable<T> collection )
		{
			// One ItemAdded event is raised for the whole range. If the collection is a lazy
			// sequence, a handler that enumerates Item runs it a second time.
			base.AddRange( collection );
			RaiseItemAddedEvent( collection );
		}

		/// <summary>
		/// <see cref="List&lt;T>">List</see> way to remove an element from <see cref="List&lt;T>">List</see>
		/// </summary>
		/// <param name="item">Item to remove</param>
		/// <returns><see cref="Boolean"/>TRUE is successfull remove, otherwise FALSE</returns>
		public new bool Remove( T item )
		{
			bool res = base.Remove( item );
			// ItemRemoved is raised even when base.Remove returned false and nothing was removed.
			RaiseItemRemovedEvent( item );
			return res;
		}

		/// <summary>
		/// <see cref="List&lt;T>">List</see> way to remove elements based on search match
		/// </summary>
		/// <param name="match">Item to remove</param>
		/// <returns>Number of items which got removed</returns>
		public new int RemoveAll( Predicate<T> match )
		{
			int removedNumber = base.RemoveAll( match );
			// RangeRemoved carries no items and is raised even when no element matched.
			RaiseRangeRemovedEvent();

			return removedNumber;
		}

		/// <summary>
		/// <see cref="List&lt;T>">List</see> way to remove a single element by specific index
		/// </summary>
		/// <param name="index">Index to remove</param>
		public new void RemoveAt( int index )
		{
			T removedItem = default( T );

			// An index out of range is ignored. Nothing is thrown and no event is raised, whereas
			// List<T>.RemoveAt would throw.
			if ( ( index > -1 ) && ( index < Count ) )
			{
				removedItem = this[ index ];
				base.RemoveAt( index );
				RaiseItemRemovedEvent( removedItem );
			}
		}

		/// <summary>
		/// <see cref="List&lt;T>">List</see> way to remove a range of elements
		/// </summary>
		/// <param name="index">Start index to remove</param>
		/// <param name="count">Number of elements to remove</param>
		public new void RemoveRange( int index, int count )
		{
			// An invalid range makes the base call throw before the event, so RangeRemoved only
			// follows a successful removal.
			base.RemoveRange( index, count );
			RaiseRangeRemovedEvent();
		}

		/// <summary>
		/// Method to compare two <see cref="NotifyingList&lt;T>">NotifyingList</see>
		/// </summary>
		/// <param name="otherList">List to compare with this</param>
		/// <returns><see cref="ComparisonResult"/> of this comparison</returns>
		public ComparisonResult Compare( NotifyingList<T> otherList )
		{
			ComparisonResult result = ComparisonResult.Identical;

			// A null list counts as equal to an empty one.
			if ( otherList == null )
			{
				return ( this.Count == 0 ) ? ComparisonResult.Identical : ComparisonResult.Different;
			}
			if ( this.Count != otherList.Count )
			{
				return ComparisonResult.Different;
			}

			for ( int i = 0; i < otherList.Count; i++ )
			{
				if ( this[ i ] == null )
				{
					if ( otherList[ i ] != null )
					{
						for ( int j = i + 1; j < otherList.Count; j++ )
						{
							if ( otherList[ j ] == null )
							{
								result = ComparisonResult.IdenticalContentDifferentOrder;
								break;
							}
						}

						if ( result != ComparisonResult.IdenticalContentDifferentOrder )
						{
							return ComparisonResult.Different;
						}
					}
				}
				else
				{
					// Items are compared with Equals, so types that override it compare by value.
					// Example: {a, b} against {a, b} gives Identical, and against {b, a} gives
					// IdenticalContentDifferentOrder.
					if ( !this[ i ].Equals( otherList[ i ] ) )
					{
						// The loop stops at the first position whose item appears elsewhere in the
						// other list. The item counts of both lists are then compared below.
						if ( otherList.Contains( this[ i ] ) )
						{
							result = ComparisonResult.IdenticalContentDifferentOrder;
							break;
						}
						else
						{
							return ComparisonResult.Different;
						}
					}
				}
			}

			if ( result == ComparisonResult.IdenticalContentDifferentOrder )
			{
				foreach ( T item in this )
				{
					if ( CountOf( this, item ) != CountOf( otherList, item ) )
					{
						return ComparisonResult.Different;
					}
				}
			}

			return result;
		}

		private static int CountOf( List<T> list, T item )
		{
			int n = 0;
			foreach ( T element in list )
			{
				if ( item == null ? element == null : item.Equals( element ) )
				{
					n++;
				}
			}
			return n;
		}

		/// <summary>
		/// Joins all elements of this list to a string using a specified separator between them
		/// </summary>
		/// <param name="separator">string to use as separator</param>
		/// <returns>string with all elements with the specified string between them</returns>
		public string JoinToString( string separator )
		{
			// Works on a snapshot of the list. A null element throws here, because ToString is
			// called on every element.
			return String.Join( separator, ToArray().ToList().ConvertAll<string>( element => element.ToString() ).ToArray() );
		}

		/// <summary>
		/// Reaise event on add
		/// </summary>
		/// <param name="addedItem">added item</param>
		private void RaiseItemAddedEvent( object addedItem )
		{
			if ( ItemAdded != null )
			{
				ItemAdded( this, new NotifyingListEventArgs( addedItem ) );
			}
		}

		/// <summary>
		/// Raise event on remove
		/// </summary>
		/// <param name="removedItem">removed item</param>
		private void RaiseItemRemovedEvent( object removedItem )
		{
			if ( ItemRemoved != null )
			{
				ItemRemoved( this, new NotifyingListEventArgs( removedItem ) );
			}
		}

		/// <summary>
		/// Raise event on remove a range of items
		/// </summary>
		private void RaiseRangeRemovedEvent()
		{
			if ( RangeRemoved != null )
			{
				RangeRemoved( this, new EventArgs() );
			}
		}

		#endregion Methods
	}
}
