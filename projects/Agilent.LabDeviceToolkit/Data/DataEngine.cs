/*
 * Keeps a registry of data handlers keyed by a caller-chosen unique name. Handlers come either
 * from plug-in assemblies in the directory given at construction, or are built directly as CSV
 * handlers. Every create path checks the name for uniqueness before registering. Only the plug-in
 * path raises HandlerCreated. Removal closes a handler before dropping it, and disposing the
 * engine closes and removes every handler still registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Agilent.LabDeviceToolkit.Data
{
    /// <summary>
    /// Enumerates the registered handlers; disposal closes all of them.
    /// </summary>
    public class DataEngine : IEnumerable<IDataHandler>, IDisposable
    {
        #region members
        private DirectoryInfo _path;
        /// <summary>
        /// Uses the default string comparer, so names are matched ordinally and case-sensitively.
        /// </summary>
        private Dictionary<string, IDataHandler> _dataHandlers;
        /// <summary>
        /// Guards Dispose so the handlers are closed only once.
        /// </summary>
        private bool _disposed;
        #endregion

        #region constructors
        public DataEngine(string plugInDirectory)
        {
            // Fails at construction with DirectoryNotFoundException rather than letting later
            // plug-in lookups run against a missing directory.
            if (!Directory.Exists(plugInDirectory))
            {
                throw new System.IO.DirectoryNotFoundException("Could Not Locate " + plugInDirectory);
            }
            _path = new System.IO.DirectoryInfo(plugInDirectory);
            _dataHandlers = new Dictionary<string, IDataHandler>();
        }
        #endregion
        #region properties
        public DirectoryInfo Path
        {
            get { return _path; }
        }

        public int HandlerCount
        {
            get { return _dataHandlers.Count; }
        }

        /// <summary>
        /// Returns a data handler that has the specified name
        /// </summary>
        public IDataHandler this[string uniqueName]
        {
            get
            {
                // Returns null for an unknown name instead of throwing; GetDataHandler and callers
                // that test for null rely on this.
                if (_dataHandlers.ContainsKey(uniqueName))
                {
                    return _dataHandlers[uniqueName];
                }

                return null;
            }
        }
        #endregion
        #region public methods
        public object CreateDataHandler(string uniqueName, string handlerType)
        {
            // Passing -1 for both version parts selects the unversioned lookup in the overload
            // below.
            return CreateDataHandler(uniqueName, -1, -1, handlerType);
        }

        /// <summary>
        /// create DataHandler
        /// Example
        /// CreateDatahandler("tempDataLoggerDataHandler",1,0, "LVI.TemperatureDataLogger");
        /// </summary>
        public IDataHandler CreateDataHandler(string uniqueName, int versionMajor, int versionMinor, string handlerType)
        {
            // A fresh PlugInService is built on each call over the same directory and interface
            // type.
            PlugInService plugIns = new PlugInService(_path, typeof(IDataHandler));
            // The duplicate check runs before instantiation, so a name clash throws without
            // creating any object.
            if (_dataHandlers.ContainsKey(uniqueName))
            {
                throw new TypeNotUniqueException();
            }
            object ret;
            // If either part is -1, for example (1, -1), the version is ignored entirely and the
            // unversioned CreateInstance is used.
            if (versionMajor == -1 || versionMinor == -1)
            {
                ret = plugIns.CreateInstance(handlerType);
            }
            else
            {
                ret = plugIns.CreateInstance(handlerType, versionMajor, versionMinor);
            }
            // The object is rejected and never registered when it does not implement IDataHandler.
            IDataHandler dh = ret as IDataHandler;
            if (dh == null)
            {
                throw new InterfaceNotImplementedException(string.Concat(ret.GetType() , " Does Not Implement IDataHandler"));
            }
            // Registered before the event fires, so HandlerCreated subscribers can already look it
            // up by name.
            _dataHandlers.Add(uniqueName, dh);

            // Check to see if there is a wireup to the LDL event.
            if (HandlerCreated != null)
            {
                HandlerCreated(this, new ItemEventArgs(uniqueName, ret));
            }

            return dh;
        }

        public void DisposeDataHandler(string uniqueName)
        {
            // An unknown name throws PlugInNotFoundException rather than being ignored.
            if (!_dataHandlers.ContainsKey(uniqueName))
            {
                throw new PlugInNotFoundException();
            }
            // Close runs before removal, so if Close throws the entry stays registered.
            _dataHandlers[uniqueName].Close();
            _dataHandlers.Remove(uniqueName);
        }

        public void DisposeAllDataHandlers()
        {
            // A new enumerator is taken on each pass because every removal changes the dictionary.
            // The loop ends once the registry is empty.
            while (_dataHandlers.Count > 0)
            {
                System.Collections.IEnumerator en = _dataHandlers.GetEnumerator();
                en.MoveNext();
                string k = ((KeyValuePair<string, IDataHandler>)en.Current).Key;
                DisposeDataHandler(k);
            }
        }

        public PlugInInfo[] GetAvailableDataHandlers()
        {
            PlugInService plugIns = new PlugInService(_path, typeof(IDataHandler));
            // Lists the IDataHandler plug-ins in the directory without creating or registering any
            // of them.
            return plugIns.FindPlugIns();
        }

        public bool ContainsDataHandler(string uniqueName)
        {
            return _dataHandlers.ContainsKey(uniqueName);
        }

        public IDataHandler GetDataHandler(string uniqueName)
        {
            return this[uniqueName];
        }

        // Following are specialized methods for CSVDataHandler

        public CsvDataHandler CreateCsvDataHandler(string uniqueName)
        {
            // CSV handlers skip plug-in loading and raise no HandlerCreated event, but they share
            // the same name space and duplicate check.
            if (_dataHandlers.ContainsKey(uniqueName))
            {
                throw new TypeNotUniqueException();
            }
            CsvDataHandler csv = new CsvDataHandler();
            _dataHandlers.Add(uniqueName, csv);
            return csv;
        }

        public CsvDataHandler CreateCsvDataHandlerAndOpen(string uniqueName, string filePath, bool append)
        {
            CsvDataHandler dh = CreateCsvDataHandler(uniqueName);
            // If Open throws, the handler stays registered under the name.
            dh.Open(filePath, append);
            return dh;
        }
        #endregion

        #region IEnumerable<IDataHandler> Members
        public IEnumerator<IDataHandler> GetEnumerator()
        {
            // Changing the registry during enumeration makes the next step throw
            // InvalidOperationException.
            foreach (IDataHandler dh in _dataHandlers.Values)
            {
                yield return dh;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Handlers are closed only on an explicit Dispose call; with disposing false the
                // engine is merely marked disposed.
                if (disposing)
                {
                    DisposeAllDataHandlers();
                }
                // Set only after cleanup succeeds, so if DisposeAllDataHandlers throws, a later
                // Dispose tries again.
                _disposed = true;
            }
        }

        #endregion

        /// <summary>
        /// Raised only by the plug-in path of CreateDataHandler, with the unique name and the
        /// created object.
        /// </summary>
        internal event EventHandler<ItemEventArgs> HandlerCreated;
    }

    /// <summary>
    /// Thrown when a unique name is already registered.
    /// </summary>
    [Serializable]
    public class TypeNotUniqueException : Exception
    {
        public TypeNotUniqueException()
            : base() { }

        public TypeNotUniqueException(string message)
            : base(message) { }

        public TypeNotUniqueException(string message, Exception innerException)
            : base(message, innerException) { }

        protected TypeNotUniqueException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Thrown when a created plug-in object does not implement IDataHandler.
    /// </summary>
    [Serializable]
    public class InterfaceNotImplementedException : Exception
    {
        public InterfaceNotImplementedException()
            : base() { }

        public InterfaceNotImplementedException(string message)
            : base(message) { }

        public InterfaceNotImplementedException(string message, Exception innerException)
            : base(message, innerException) { }

        protected InterfaceNotImplementedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
