/*
 * Holds an ordered, changeable list of background renderers behind the IList interface. Every list
 * member forwards to a private List, so indexing, removal, copying and enumeration behave as they
 * do on List<T>. Extra shortcuts build solid-color or gradient renderers and append them at the
 * end. The style factories use these shortcuts to assemble layered header backgrounds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
    public class BackgroundRendererCollection : IList<IBackgroundRenderer> 
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so every member reads and writes
        /// this same list.
        /// </summary>
        private List<IBackgroundRenderer> _renderers;

        public BackgroundRendererCollection()
        {
            _renderers = new List<IBackgroundRenderer>();
        }

        #region Implementation of IList<IBackgroundRenderer>

        public int IndexOf(IBackgroundRenderer item)
        {
            return _renderers.IndexOf(item); 
        }

        public void Insert(int index, IBackgroundRenderer item)
        {
            _renderers.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _renderers.RemoveAt(index);
        }

        public IBackgroundRenderer this[int index]
        {
            get { return _renderers[index]; }
            // Only replacement by index rejects null, and the exception carries no parameter name.
            // An index outside 0..Count-1 throws from the inner list instead.
            set
            {
                if (value == null)
                { throw new ArgumentNullException(); }
                _renderers[index] = value;
            }
        }

        public void Add(IBackgroundRenderer item)
        {
            _renderers.Add(item);
        }

        public void Clear()
        {
           _renderers.Clear();
        }

        public bool Contains(IBackgroundRenderer item)
        {
            return _renderers.Contains(item);
        }

        public void CopyTo(IBackgroundRenderer[] array, int arrayIndex)
        {
            _renderers.CopyTo(array,arrayIndex);
        }

        public int Count
        {
            get { return _renderers.Count; }
        }

        public bool IsReadOnly
        {
            // Always false, because every changing member is passed straight to the inner list.
            get { return false; }
        }

        public bool Remove(IBackgroundRenderer item)
        {
            return _renderers.Remove(item);
        }

        /// <summary>
        /// Returns the inner list's enumerator, so changing the collection during a foreach makes
        /// the next step throw.
        /// </summary>
        public IEnumerator<IBackgroundRenderer> GetEnumerator()
        {
            return _renderers.GetEnumerator();
        }

        #endregion
        #region Implementation of IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Uses the renderer's parameterless constructor and appends it after any renderers already
        /// present.
        /// </summary>
        public void AddSolidColorRenderer()
        {
            Add(new SolidColorBackgroundRenderer());
        }

        public void AddSolidColorRenderer(Color color)
        {
            Add(new SolidColorBackgroundRenderer(color));
        }
        public void AddGradientRenderer(Color gradientStart, Color gradientEnd)
        {
            Add(new GradientBackgroundRenderer(gradientStart, gradientEnd));
        }

        /// <summary>
        /// Same as the two-color overload but passes an explicit gradient angle through.
        /// </summary>
        public void AddGradientRenderer(Color gradientStart, Color gradientEnd, float angle)
        {
            Add(new GradientBackgroundRenderer(gradientStart, gradientEnd, angle));
        }


    }
}
