/*
 * Lists the tags a device offers and hands out a reader for one of them by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.InstrumentControl.GenericAssemblies
{
    public class ICL_GenericTagTranceiverCollection : ICL_ITagTranceivers
    {
        private ICL_BaseDevice device;
        private List<string> tagCache;
        public ICL_GenericTagTranceiverCollection(ICL_BaseDevice device)
        {
            this.device = device;
        }

        public ICollection<string> Keys
        {
            get
            {
                // The tag list is fetched once with TAG:TAGS?, cached, and split from the whole
                // reply text on commas, with each name trimmed; a rejected query throws
                // NotSupportedException and leaves the cache null, so the next access tries again.
                if (tagCache == null)
                {
                    var reply = device.SendCommand("TAG:TAGS?");
                    if (!reply.IsAcceptedCommand)
                    {
                        throw new NotSupportedException($"This device does not support the generic Tag interface!");
                    }
                    var splitted = reply.Reply.Split(',');
                    for (int i = 0; i < splitted.Length; i++) splitted[i] = splitted[i].Trim();
                    tagCache = new List<string>(splitted);
                }
                return tagCache;
            }
        }

        public bool Contains(string key)
        {
            return Keys.Contains(key);
        }

        /// <summary>
        /// Each lookup builds a new reader, so field-name caches are not shared between lookups; an
        /// unknown tag throws IndexOutOfRangeException.
        /// </summary>
        public ICL_ITagTranceiver this[string which]
        {
            get
            {
                if (Contains(which))
                {
                    return new ICL_GenericTagTranceiver(device, which);
                }
                else throw new IndexOutOfRangeException($"The device does not contain a tag named {which}");
            }
        }

    }
}
