using System;
using System.Threading;

namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// Forwards events of a source to an instance that it holds weakly, so the subscription does not keep the instance alive.
    /// </summary>
    internal class WeakEventListener<TInstance, TSource, TEventSender, TEventArgs> where TInstance : class
    {
        private readonly WeakReference<TInstance> _weakInstance;
        private TSource _source;
        private int _detached;

        /// <summary>
        /// Creates a listener for <paramref name="instance"/> on <paramref name="source"/>.
        /// </summary>
        public WeakEventListener(TInstance instance, TSource source)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            _weakInstance = new WeakReference<TInstance>(instance);
            _source = source;
        }

        /// <summary>
        /// Gets or sets the action called with (instance, sender, event args) when the event is raised.
        /// </summary>
        public Action<TInstance, TEventSender, TEventArgs> OnEventAction { get; set; }

        /// <summary>
        /// Gets or sets the action called with (instance, source, listener) on detach; it unsubscribes <see cref="OnEvent"/>.
        /// </summary>
        public Action<TInstance, TSource, WeakEventListener<TInstance, TSource, TEventSender, TEventArgs>> OnDetachAction { get; set; }

        /// <summary>
        /// Event handler to subscribe on the source: calls <see cref="OnEventAction"/> while the instance lives, else detaches.
        /// </summary>
        public void OnEvent(TEventSender source, TEventArgs eventArgs)
        {
            if (_weakInstance.TryGetTarget(out TInstance instance))
            {
                OnEventAction?.Invoke(instance, source, eventArgs);
            }
            else
            {
                Detach();
            }
        }

        /// <summary>
        /// Calls <see cref="OnDetachAction"/> once and drops the references it holds.
        /// </summary>
        public void Detach()
        {
            if (Interlocked.Exchange(ref _detached, 1) != 0)
            {
                return;
            }

            _weakInstance.TryGetTarget(out TInstance instance);
            var source = _source;
            var detachAction = OnDetachAction;
            _source = default(TSource);
            OnEventAction = null;
            OnDetachAction = null;
            if (source != null)
            {
                detachAction?.Invoke(instance, source, this);
            }
        }
    }
}
