// Stand-in for the native map engine's generated wrapper: an array of results.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Esri.ArcGISRuntime.RuntimeCoreNet.GeneratedWrappers
{
    /// <summary>A list of engine objects handed back by the engine (identify results).</summary>
    public class CoreArray : Collection<object>
    {
        /// <summary>Creates an empty array.</summary>
        public CoreArray()
        {
        }

        /// <summary>Creates an array holding <paramref name="items"/>.</summary>
        public CoreArray(IEnumerable<object> items)
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
    }
}
