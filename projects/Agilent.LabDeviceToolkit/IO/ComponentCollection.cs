using System;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// Represents a collection of <see cref="IComponent"/> objects.
	/// </summary>
	public class ComponentCollection : ICollection<IComponent>, ICollection, IDisposable
	{
		#region Fields
		/// <summary>
		/// Holds the caller's array itself. Changes the caller makes to it show through here, and
		/// the identifier index is not rebuilt for them.
		/// </summary>
		private IComponent[] _components;
		/// <summary>
		/// Maps identifier to component; rebuilt completely on any IdentifierChanged event.
		/// </summary>
		private Dictionary<string, IComponent> _componentsIndex;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="ComponentCollection"/> class.
		/// </summary>
		/// <param name="components">An array containing the <see cref="IComponent"/> objects.</param>
		public ComponentCollection(IComponent[] components)
		{
			// The array and each element must be non-null; the loop below dereferences both.
			_components = components;

			foreach (IComponent component in _components)
			{
				// The components hold a reference to this collection through the handler until
				// Dispose removes it.
				component.IdentifierChanged += IComponent_IdentifierChanged;
			}

			// Two components with the same non-empty identifier make Dictionary.Add throw
			// ArgumentException, here and on any later identifier change.
			RefreshComponentsIndex();
		}
		#endregion

		#region Properties
		/// <summary>
		/// Returns the <see cref="IComponent"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the component to get.</param>
		public IComponent this[int index]
		{
			get
			{
				return _components[index];
			}
		}

		/// <summary>
		/// Returns the <see cref="IComponent"/> with the specified identifier.
		/// </summary>
		/// <param name="identifier">The <see cref="IComponent"/> identifier.</param>
		public IComponent this[string identifier]
		{
			get
			{
				// An unknown or empty identifier gives null rather than an exception; a null
				// identifier makes ContainsKey throw ArgumentNullException.
				if (!_componentsIndex.ContainsKey(identifier))
				{
					return null;
				}

				return _componentsIndex[identifier];
			}
		}
		#endregion

		#region ICollection implementation
		/// <summary>
		/// Adds an item to the <see cref="ComponentCollection"/>.
		/// </summary>
		/// <param name="item">The <see cref="IComponent"/> object to add to the <see cref="ComponentCollection"/>.</param>
		/// <exception cref="NotSupportedException">The <see cref="ComponentCollection"/> is read-only.</exception>
		void ICollection<IComponent>.Add(IComponent item)
		{
			// Explicit implementations keep the mutators off the public surface; through
			// ICollection<IComponent> they throw NotSupportedException.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Removes all items from the <see cref="ComponentCollection"/>.
		/// </summary>
		/// <exception cref="NotSupportedException">The <see cref="ComponentCollection"/> is read-only.</exception>
		void ICollection<IComponent>.Clear()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Determines whether the <see cref="ComponentCollection"/> contains a specific value.
		/// </summary>
		/// <param name="item">The <see cref="IComponent"/> object to locate in the <see cref="ComponentCollection"/>.</param>
		/// <returns>
		/// true if item is found in the <see cref="ComponentCollection"/>; otherwise, false.
		/// </returns>
		public bool Contains(IComponent item)
		{
			foreach (IComponent component in _components)
			{
				// == on interface types compares references; Equals overrides of components are
				// not used.
				if (item == component)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Copies the elements of the <see cref="ICollection"/> to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ComponentCollection"/>.</param>
		/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
		public void CopyTo(IComponent[] array, int arrayIndex)
		{
			// Throws ArgumentException when the target is too short, e.g. 3 components into a
			// 4-element array from index 2.
			_components.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Gets the number of elements contained in the <see cref="ComponentCollection"/>.
		/// </summary>
		public int Count
		{
			get
			{
				return _components.Length;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ComponentCollection"/> is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Removes the first occurrence of a specific object from the <see cref="ComponentCollection"/>.
		/// </summary>
		/// <param name="item">The <see cref="IComponent"/> object to remove from the <see cref="ComponentCollection"/>.</param>
		/// <returns>
		/// true if item was successfully removed from the <see cref="ComponentCollection"/>; otherwise, false. This method also returns false if item is not found in the original <see cref="ComponentCollection"/>.
		/// </returns>
		/// <exception cref="NotSupportedException">The <see cref="ComponentCollection"/> is read-only.</exception>
		bool ICollection<IComponent>.Remove(IComponent item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns an enumerator that iterates through the <see cref="ComponentCollection"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="IEnumerator"/> object that can be used to iterate through the <see cref="ComponentCollection"/>.
		/// </returns>
		public IEnumerator<IComponent> GetEnumerator()
		{
			for (int index = 0; index < _components.Length; index++)
			{
				yield return _components[index];
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through the <see cref="ComponentCollection"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="IEnumerator"/> object that can be used to iterate through the <see cref="ComponentCollection"/>.
		/// </returns>
		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			// The non-generic path hands out the array's own enumerator.
			return _components.GetEnumerator();
		}

		/// <summary>
		/// Copies the elements of the <see cref="ComponentCollection"/> to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ComponentCollection"/>.</param>
		/// <param name="index">The zero-based index in array at which copying begins.</param>
		void ICollection.CopyTo(Array array, int index)
		{
			_components.CopyTo(array, index);
		}

		/// <summary>
		/// Gets a value indicating whether access to the <see cref="ComponentCollection"/> is synchronized (thread safe).
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				// Arrays always report false here, and SyncRoot is the array itself.
				return _components.IsSynchronized;
			}
		}

		/// <summary>
		/// Gets an object that can be used to synchronize access to the <see cref="ComponentCollection"/>.
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return _components.SyncRoot;
			}
		}
		#endregion

		#region Methods
		private void RefreshComponentsIndex()
		{
			// Assigned before being filled, so a duplicate identifier leaves lookups holding only
			// the components added before it.
			_componentsIndex = new Dictionary<string, IComponent>();

			foreach (IComponent component in _components)
			{
				// Components with a null or empty identifier are left out and cannot be found by
				// identifier.
				if (!string.IsNullOrEmpty(component.Identifier))
				{
					_componentsIndex.Add(component.Identifier, component);
				}
			}
		}
		#endregion

		#region Event handlers
		private void IComponent_IdentifierChanged(object sender, EventArgs e)
		{
			// The sender is ignored; any change rebuilds the whole index.
			RefreshComponentsIndex();
		}
		#endregion

		#region IDisposable implementation
		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Lets a derived class that declares a finalizer skip it after explicit disposal.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources. 
		/// </summary>
		/// <param name="disposing">
		///   <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			// Only detaches the handlers; the components themselves are not disposed. Calling
			// Dispose twice is harmless, since removing a detached handler does nothing.
			if (disposing && _components != null)
			{
				foreach (IComponent component in _components)
				{
					component.IdentifierChanged -= IComponent_IdentifierChanged;
				}
			}
		}
		#endregion
	}
}
