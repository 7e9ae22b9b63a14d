using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC
{
    //Use a singleton pattern to return only one instance of this class.
    [Serializable]
    internal sealed class LCFWUpdateConnectedInstruments : SortedDictionary<string, string>
    {
        #region singleton pattern

        /// <summary>
        /// Each key is the occupier's hash, then "*$$$$*", then the normalized identifier; each
        /// value is the normalized identifier. This lets ContainsValue find a module whichever
        /// occupier holds it.
        /// </summary>
        private static readonly LCFWUpdateConnectedInstruments instance = new LCFWUpdateConnectedInstruments();

        public static LCFWUpdateConnectedInstruments Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion


        /// <summary>
        /// Adds one record using given occupier and unique module identifier, if this ID doesn't already exist for any instance 
        /// </summary>
        public bool Add(object occupier, string capModuleUniqueIdentifier)
        {
            // never allow to change the occupier of an existing instrument
            if (Contains(capModuleUniqueIdentifier))
            {
                return false;
            }
            try
            {
                // "-R:" becomes ":" so both spellings map to one module; for example, "M1-R:7"
                // becomes "M1:7". Any failure from base.Add, such as a duplicate key, returns
                // false.
                string uniqueIdentfierWithNormalizedRDownload = capModuleUniqueIdentifier.Replace("-R:", ":");
                base.Add(GetKey(occupier, uniqueIdentfierWithNormalizedRDownload), uniqueIdentfierWithNormalizedRDownload);
            }
            catch { return false; }
            return true;
        }

        /// <summary>
        /// Determines whether the collection has already an entry containing with given unique module identifier, occupied by a different object than the given occupier
        /// </summary>
        public bool OccupiedByAnotherInstance(object occupier,
                                               string capModuleUniqueIdentifier)
        {
            // never allow to change the occupier of an existing instrument
            if (Contains(capModuleUniqueIdentifier))
            {
                string value;
                // The identifier is already held. If it is not stored under this occupier's key,
                // another occupier holds it.
                if (TryGetValue(GetKey(occupier, capModuleUniqueIdentifier), out value))
                {
                    return false;
                }
                else
                {
                    // different key must exist
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Determines whether the collection has already an entry containing with given unique module identifer
        /// </summary>
        public bool Contains(string capModuleUniqueIdentifier)
        {
            return ContainsValue(capModuleUniqueIdentifier.Replace("-R:", ":"));
        }

        /// <summary>
        /// Removes the entry of the given occupier and unique module identifier.
        /// </summary>
        public bool Remove(object occupier, string capModuleUniqueIdentifier)
        {
            // Returns false when this occupier holds no entry for the identifier.
            string key = GetKey(occupier, capModuleUniqueIdentifier);
            if (!ContainsKey(key))
            {
                return false;
            }
            return base.Remove(key);
        }

        /// <summary>
        /// Removes all entries of the given occupier.
        /// </summary>
        public void RemoveAll(object occupier)
        {
            // Occupiers are told apart only by GetHashCode, so two occupiers with equal hash codes
            // share entries.
            string search = (occupier.GetHashCode()).ToString(System.Globalization.CultureInfo.InvariantCulture);
            List<string> keysToRemove = new List<string>();
            foreach (string key in this.Keys)
            {
                if (key.StartsWith(search + "*$$$$*", StringComparison.Ordinal))
                {
                    keysToRemove.Add(key);
                }
            }
            foreach (string key in keysToRemove)
            {
                base.Remove(key);
            }
        }

        /// <summary>
        /// Calculates unique hash key ... using the object hashcode and strings "*$$$$*"
        /// </summary>
        private static string GetKey(object occupier, string capModuleUniqueIdentifier)
        {
            string uniqueIdentfierWithNormalizedRDownload = capModuleUniqueIdentifier.Replace("-R:", ":");
            // For example, occupier hash 42 and "M1-R:7" give "42*$$$$*M1:7".
            return (occupier.GetHashCode()).ToString(System.Globalization.CultureInfo.InvariantCulture) + "*$$$$*" + uniqueIdentfierWithNormalizedRDownload;
        }
    }
}
