using System.Collections.Generic;



namespace Agilent.Licop
{
	/// <summary>
	/// Manages the relation between sockets and <see cref="CommunicationUnit"/> instances.
	/// </summary>
	internal class SocketMap
	{
		/// <summary>
		/// All access goes through this lock, so the map can be shared between threads. The map
		/// owns each unit and disposes it when its socket leaves.
		/// </summary>
		private object mLock;
		private Dictionary<ushort, CommunicationUnit> mSockets;

		/// <summary>
		/// Constructs an instance of <see cref="SocketMap"/>.
		/// </summary>
		public SocketMap()
		{
			mLock = new object();
			mSockets = new Dictionary<ushort, CommunicationUnit>();
		}

		/// <summary>
		/// Inserts a new socket and its <see cref="CommunicationUnit"/> instance to the map.
		/// </summary>
		/// <param name="socket">The socket handle.</param>
		/// <param name="unit">The <see cref="CommunicationUnit"/> instance.</param>
		public void Add(ushort socket, CommunicationUnit unit)
		{
			lock (mLock)
			{
				// A duplicate socket throws ArgumentException here, before the unit is
				// initialized.
				mSockets.Add(socket, unit);
				unit.Initialize();
			}
		}

		/// <summary>
		/// Removes a socket and its associated <see cref="CommunicationUnit"/> instance from the instance.
		/// </summary>
		/// <param name="socket">The socket handle.</param>
		/// <returns>true if the socket was found and removed, otherwise false.</returns>
		public bool Remove(ushort socket)
		{
			lock (mLock)
			{
				// first we should dispose the communication unit
				CommunicationUnit unit;
				if (mSockets.TryGetValue(socket, out unit))
				{
					// Disposal happens under the lock, so TryGetValue cannot hand out a unit after
					// it has been disposed.
					unit.Dispose();
					return mSockets.Remove(socket);
				}

				return false;
			}
		}

		/// <summary>
		/// Removes all sockets associated to a given module
		/// </summary>
		/// <param name="module">Module search filter.</param>
		/// <returns>false if any of the module's sockets could not be removed, otherwise true.</returns>
		public bool Remove(ModuleDescriptor module)
		{
			lock (mLock)
			{
				// GetSockets returns a copy, so removing entries inside the loop is allowed. The
				// nested lock is reentrant.
				List<ushort> sockets = this.GetSockets(module);

				bool ok = true;
				// Every socket is tried even after one fails. ok only records whether all of them
				// succeeded.
				foreach (ushort socket in sockets)
					ok &= Remove(socket);

				return ok;
			}
		}

		/// <summary>
		/// Attempts to find the associated <see cref="CommunicationUnit"/> for a given socket.
		/// </summary>
		/// <param name="socket">The socket handle.</param>
		/// <param name="unit">If found, contains a reference to the communication unit.</param>
		/// <returns>true if the unit was found, otherwise false.</returns>
		public bool TryGetValue(ushort socket, out CommunicationUnit unit)
		{
			lock (mLock)
			{
				return mSockets.TryGetValue(socket, out unit);
			}
		}

		/// <summary>
		/// Determines whether the map contains a given socket.
		/// </summary>
		/// <param name="socket">The socket to look for.</param>
		/// <returns>true if the socket is contained in the instance, otherwise false.</returns>
		public bool ContainsKey(ushort socket)
		{
			lock (mLock)
			{
				return mSockets.ContainsKey(socket);
			}
		}

		/// <summary>
		/// Gets all open sockets.
		/// </summary>
		/// <returns>The list of sockets.</returns>
		public List<ushort> GetSockets()
		{
			lock (mLock)
			{
				// This is a snapshot, and later changes to the map do not show in it.
				return new List<ushort>(mSockets.Keys);
			}
		}

		/// <summary>
		/// Gets all open sockets for a given module
		/// </summary>
		/// <param name="module">Module to search the sockets of.</param>
		/// <returns>The list of sockets</returns>
		public List<ushort> GetSockets(ModuleDescriptor module)
		{
			lock (mLock)
			{
				List<ushort> sockets = new List<ushort>();
				foreach (KeyValuePair<ushort, CommunicationUnit> entry in mSockets)
				{
					// A module is matched by type and serial together. The descriptor instance
					// itself is not compared.
					if (entry.Value.Module.Type == module.Type && entry.Value.Module.Serial == module.Serial)
						sockets.Add(entry.Key);
				}

				return sockets;
			}
		}

		/// <summary>
		/// Gets all removed sockets from the updates list.
		/// </summary>
		/// <param name="currentSockets">The current socket list.</param>
		/// <returns>The list of socket, could be empty if no sockets were removed.</returns>
		public List<ushort> GetRemovedSockets(List<ushort> currentSockets)
		{
			lock (mLock)
			{
				List<ushort> removedSockets = new List<ushort>();

				foreach (ushort socket in mSockets.Keys)
				{
					// List.Contains is a linear search, so this costs the map size times the list
					// size.
					if (!currentSockets.Contains(socket))
						removedSockets.Add(socket);
				}

				return removedSockets;
			}
		}

		/// <summary>
		/// Clears all socket and <see cref="CommunicationUnit"/> instances from the map.
		/// </summary>
		public void Clear()
		{
			lock (mLock)
			{
				// Units are disposed before their entries are dropped. An empty map makes this a
				// no-op.
				foreach (CommunicationUnit unit in mSockets.Values)
					unit.Dispose();
				mSockets.Clear();
			}
		}
	}
}
