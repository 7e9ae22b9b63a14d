/*
 * Keeps a per-module history of replies, events and free messages in one process-wide instance,
 * keyed by module ID. A module's list must be created by CreateDeviceHistory before anything is
 * recorded for it, because items for unknown module IDs are dropped. Each add stamps the item with
 * the local time and appends it under a lock on the dictionary. ListTrace returns a copy, so
 * callers can read it without holding that lock.
 */
#region Using directives

using Agilent.LabDeviceToolkit.IO;

using System;
using System.Collections.Generic;

#endregion

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl
{
    /// Singleton class containing all history information necessary for History & Error dialog
    internal class ICL_History
    {
        private static ICL_History _Instance = null;
        private static readonly object _InstanceLock = new object();
        private Dictionary<string, List<HistoryStruct>> _HistoryList;

        private ICL_History()
        {
            _HistoryList = new Dictionary<string, List<HistoryStruct>>();
        }

        // Public properties and methods

        // Returns a singleton instance of this class
        internal static ICL_History Instance
        {
            get
            {
                // Creation happens inside the lock so concurrent first calls still build only one
                // instance.
                lock (_InstanceLock)
                {
                    if (_Instance == null)
                    {
                        _Instance = new ICL_History();
                    }
                    return _Instance;
                }
            }
        }

        // Create a history list for a device
        internal void CreateDeviceHistory(ICL_BaseDevice dev)
        {
            lock (_HistoryList)
            {
                // A repeated call for the same module keeps the existing list and its history.
                if (!_HistoryList.ContainsKey(dev.ModuleID))
                    _HistoryList.Add(dev.ModuleID, new List<HistoryStruct>());
            }
        }

        // Add a Reply to the history list
        internal void AddReply(LCReplyData reply, string sender)
        {
            HistoryStruct item = new HistoryStruct();
            item.TimeStamp = DateTime.Now;
            item.Sender = sender;
            item.ModuleID = reply.ModuleUniqueIdentifier;
            item.Message = reply.UnParsed;
            AddHistoryItem(item);
        }

        // Add an Event to the history list
        internal void AddEvent(LCEventData ev)
        {
            HistoryStruct item = new HistoryStruct();
            item.TimeStamp = DateTime.Now;
            item.Sender = "Event";
            item.ModuleID = ev.ModuleUniqueIdentifier;
            item.Message = ev.UnParsed;
            AddHistoryItem(item);
        }

        // Add a message to the history list
        internal void AddMessage(string moduleID, string message)
        {
            HistoryStruct item = new HistoryStruct();
            item.TimeStamp = DateTime.Now;
            item.Sender = "Message";
            item.ModuleID = moduleID;
            item.Message = message;
            AddHistoryItem(item);
        }

        /// <summary>
        /// Returns a snapshot copy, so later additions do not change it. A device without a created
        /// list yields an empty list.
        /// </summary>
        internal List<HistoryStruct> ListTrace(ICL_BaseDevice dev)
        {
            lock (_HistoryList)
            {
                if (_HistoryList.ContainsKey(dev.ModuleID))
                    return new List<HistoryStruct>(_HistoryList[dev.ModuleID]);
            }
            return new List<HistoryStruct>();
        }

        // Clear the history lists
        internal void Clear()
        {
            lock (_HistoryList)
            {
                // Removes the module lists themselves, not just their items, so nothing is
                // recorded until CreateDeviceHistory runs again.
                _HistoryList.Clear();
            }
        }

        // Private methods

        // Add an item to the list
        private void AddHistoryItem(HistoryStruct addItem)
        {
            lock (_HistoryList)
            {
                if (_HistoryList.ContainsKey(addItem.ModuleID))
                {
                    _HistoryList[addItem.ModuleID].Add(addItem);
                }
            }
        }
    }
}
