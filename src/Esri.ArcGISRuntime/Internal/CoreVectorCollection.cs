using System;
using System.Collections.ObjectModel;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// A list of wrappers whose changes are handed on to an engine vector holding their engine objects.
    /// </summary>
    internal sealed class CoreVectorCollection<T> : Collection<T> where T : class
    {
        private readonly CoreVector _coreVector;
        private readonly Func<T, object> _toCore;

        /// <summary>
        /// Creates an empty list mirrored into <paramref name="coreVector"/> through <paramref name="toCore"/>.
        /// </summary>
        internal CoreVectorCollection(CoreVector coreVector, Func<T, object> toCore)
        {
            _coreVector = coreVector ?? throw new ArgumentNullException(nameof(coreVector));
            _toCore = toCore;
        }

        private object ToCore(T item)
        {
            return _toCore(item ?? throw new ArgumentNullException(nameof(item)));
        }

        protected override void InsertItem(int index, T item)
        {
            _coreVector.Insert(index, ToCore(item));
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            _coreVector[index] = ToCore(item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            _coreVector.RemoveAt(index);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            _coreVector.Clear();
            base.ClearItems();
        }
    }
}
