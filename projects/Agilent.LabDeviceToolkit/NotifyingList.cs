namespace Agilent.LabDeviceToolkit
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A list of notifyable objects (including Added, Removed and RangeRemoved notifications).
    /// </summary>
    /// <typeparam name="T">object type</typeparam>
    public class NotifyingList<T> : List<T>
    {
        /// <summary>
        /// Used to notify subscriber of any items that are added
        /// </summary>
        public event EventHandler<NotifyingListEventArgs> ItemAdded;

        /// <summary>
        /// Used to notify subscriber of any items that are Removed
        /// </summary>
        public event EventHandler<NotifyingListEventArgs> ItemRemoved;

        /// <summary>
        /// Used to notify subscriber of any range that is removed.
        /// </summary>
        public event EventHandler RangeRemoved;

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyingList&lt;T&gt;"/> class. 
        /// </summary>
        public NotifyingList() : base()
        {
        }

        /// <summary>
        /// Adds an item to the list and send notification
        /// </summary>
        /// <param name="item">Item to be added</param>
        new public void Add(T item)
        {
            // Add hides List<T>.Add with "new", so only calls made through a NotifyingList
            // reference raise ItemAdded. Calls through List<T>, IList<T> or ICollection<T> reach
            // the base method and notify no one. The item is stored before the event, so handlers
            // already find it in the list.
            base.Add(item);
            RaiseItemAddedEvent(item);
        }

        /// <summary>
        /// Add range to the list and send notification
        /// </summary>
        /// <param name="collection">Item to be added.</param>
        public new void AddRange(IEnumerable<T> collection)
        {
            base.AddRange(collection);
            // One event is raised for the whole collection, with the collection itself as Item
            // rather than each element. A handler that enumerates it walks the source a second
            // time after the base copy.
            RaiseItemAddedEvent(collection);
        }

        /// <summary>
        /// Removes an item from the list and send notification
        /// </summary>
        /// <param name="item">Item to be removed.</param>
        /// <returns>true is item is removed false otherwise.</returns>
        public new bool Remove(T item)
        {
            // The base result is returned unchanged after the event, so callers still learn
            // whether a match was found.
            bool removed = base.Remove(item);
            if (removed)
            {
                RaiseItemRemovedEvent(item);
            }
            return removed;
        }

        /// <summary>
        /// Removes all the elements that match the conditions defined by the specified predicate.
        /// Notification gets called after items are removed.
        /// </summary>
        /// <param name="match">Predicate delegate</param>
        /// <returns>Number of items removed.</returns>
        public new int RemoveAll(Predicate<T> match)
        {
            // RangeRemoved carries no items, so subscribers must re-read the list to see what is
            // left. It is raised whatever the count, including zero.
            int removedCount = base.RemoveAll(match);
            RaiseRangeRemovedEvent();
            return removedCount;
        }

        /// <summary>
        /// Removes the element at the specified index and send notification.
        /// </summary>
        /// <param name="index">index of the item to be removed.</param>
        public new void RemoveAt(int index)
        {
            T removedItem = default(T);
            // An index outside 0..Count-1 returns quietly with no event, where List<T>.RemoveAt
            // would throw ArgumentOutOfRangeException.
            if (index > -1 && index < this.Count)
            {
                // The item is read before removal because afterwards the index points at the next
                // element, or past the end.
                removedItem = this[index];
                base.RemoveAt(index);
                RaiseItemRemovedEvent(removedItem);
            }
        }

        /// <summary>
        /// Removes a range of elements from the List
        /// </summary>
        /// <param name="index">starting index from where the items should be removed.</param>
        /// <param name="count">number of items to be removed.</param>
        public new void RemoveRange(int index, int count)
        {
            // The base call validates index and count and throws before any event, so RangeRemoved
            // follows only a completed removal.
            base.RemoveRange(index, count);
            RaiseRangeRemovedEvent();
        }

        /// <summary>
        /// Raise item added event
        /// </summary>
        /// <param name="addedItem">added item</param>
        private void RaiseItemAddedEvent(object addedItem)
        {
            // With no subscribers the event field is null, so this check is what lets a change go
            // through without raising anything.
            if (this.ItemAdded != null)
            {
                this.ItemAdded(this, new NotifyingListEventArgs(addedItem));
            }
        }

        /// <summary>
        /// Raise item removed event
        /// </summary>
        /// <param name="removedItem">Removed item.</param>
        private void RaiseItemRemovedEvent(object removedItem)
        {
            if (this.ItemRemoved != null)
            {
                this.ItemRemoved(this, new NotifyingListEventArgs(removedItem));
            }
        }

        /// <summary>
        /// Raise range removed event.
        /// </summary>
        private void RaiseRangeRemovedEvent()
        {
            if (this.RangeRemoved != null)
            {
                this.RangeRemoved(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Event arguments which give back the notified item.
    /// </summary>
    public class NotifyingListEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the Item.
        /// </summary>
        private object mItem;

        /// <summary>
        /// Gets the item which is notified.
        /// </summary>
        public object Item
        {
            get
            {
                return this.mItem;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NotifyingListEventArgs"/> class.
        /// </summary>
        /// <param name="item">Notified item.</param>
        public NotifyingListEventArgs(object item)
        {
            // Item holds either a single element or, from AddRange, the whole added collection, so
            // handlers may need to check its type.
            this.mItem = item;
        }
    }
}
