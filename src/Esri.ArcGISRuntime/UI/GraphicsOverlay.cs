using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Esri.ArcGISRuntime.Internal;
using Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers;
using Esri.ArcGISRuntime.Symbology;

namespace Esri.ArcGISRuntime.UI
{
    /// <summary>
    /// A layer of graphics drawn over a map or scene.
    /// </summary>
    public class GraphicsOverlay
    {
        /// <summary>
        /// Initializes a new, empty graphics overlay.
        /// </summary>
        public GraphicsOverlay()
            : this(new CoreGraphicsOverlay())
        {
            WrapperCache.Register(CoreGraphicsOverlay, this);
        }

        private GraphicsOverlay(CoreGraphicsOverlay coreGraphicsOverlay)
        {
            CoreGraphicsOverlay = coreGraphicsOverlay;
            Graphics = new GraphicCollection(coreGraphicsOverlay);
        }

        internal CoreGraphicsOverlay CoreGraphicsOverlay { get; }

        /// <summary>
        /// Gets the graphics of the overlay, drawn in list order. A graphic can be in one overlay at a time.
        /// </summary>
        public IList<Graphic> Graphics { get; }

        /// <summary>
        /// Gets or sets the renderer that gives a symbol to graphics that have none.
        /// </summary>
        public Renderer Renderer { get; set; }

        internal static GraphicsOverlay CreateFromCore(CoreGraphicsOverlay core)
        {
            return WrapperCache.GetOrCreate(core, () => new GraphicsOverlay(core));
        }

        /// <summary>
        /// The overlay's graphics; changes are handed on to the engine overlay.
        /// </summary>
        private sealed class GraphicCollection : Collection<Graphic>
        {
            private readonly CoreGraphicsOverlay _core;

            internal GraphicCollection(CoreGraphicsOverlay core)
                : base(core.Graphics.Cast<CoreGraphic>().Select(Graphic.CreateFromCore).ToList())
            {
                _core = core;
            }

            protected override void InsertItem(int index, Graphic item)
            {
                CheckFree(item);
                _core.AddGraphic(item.CoreGraphic);
                _core.Graphics.Remove(item.CoreGraphic);
                _core.Graphics.Insert(index, item.CoreGraphic);
                base.InsertItem(index, item);
            }

            protected override void SetItem(int index, Graphic item)
            {
                if (ReferenceEquals(this[index], item))
                {
                    return;
                }

                CheckFree(item);
                RemoveItem(index);
                InsertItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                Detach(this[index]);
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (Graphic graphic in this)
                {
                    Detach(graphic);
                }

                base.ClearItems();
            }

            private static void CheckFree(Graphic item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException(nameof(item));
                }

                if (item.CoreGraphic.GraphicsOverlay != null)
                {
                    throw new ArgumentException("The graphic is already in a graphics overlay.", nameof(item));
                }
            }

            private void Detach(Graphic graphic)
            {
                _core.Graphics.Remove(graphic.CoreGraphic);
                graphic.CoreGraphic.GraphicsOverlay = null;
            }
        }
    }
}
