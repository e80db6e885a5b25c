// Stand-in for the Android host API (Mono.Android): memory figures, read from this machine.
using System;
using System.IO;

namespace Android.App
{
    /// <summary>Gives the memory figures of the device (this machine).</summary>
    public class ActivityManager : Java.Lang.Object
    {
        internal ActivityManager()
        {
        }

        /// <summary>Gets the memory a large-heap app may use, in megabytes (memory available to this process).</summary>
        public int LargeMemoryClass
        {
            get { return (int)Math.Min(int.MaxValue, GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        /// <summary>Fills <paramref name="outInfo"/> with the total memory of the machine (/proc/meminfo, else the GC's figure).</summary>
        public void GetMemoryInfo(MemoryInfo outInfo)
        {
            long total = 0;
            try
            {
                foreach (string line in File.ReadLines("/proc/meminfo"))
                {
                    if (line.StartsWith("MemTotal:", StringComparison.Ordinal))
                    {
                        string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        total = long.Parse(parts[1]) * 1024;
                        break;
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
            outInfo.TotalMem = total > 0 ? total : GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        }

        /// <summary>Memory figures of the device.</summary>
        public class MemoryInfo : Java.Lang.Object
        {
            /// <summary>Creates empty figures.</summary>
            public MemoryInfo()
            {
            }

            /// <summary>Gets or sets the total memory in bytes.</summary>
            public long TotalMem { get; set; }
        }
    }
}
