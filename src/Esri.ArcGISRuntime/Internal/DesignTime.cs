namespace Esri.ArcGISRuntime.Internal
{
    /// <summary>
    /// AppContext utility class
    /// </summary>
    internal static class DesignTime
    {
        private static bool? s_isInDesignMode;

        /// <summary>
        /// Gets or sets whether the current context is running cross-compilation at design-time
        /// </summary>
        public static bool IsDesignMode
        {
            get
            {
                // Never set means not design mode; the getter stores false, which a later set can
                // still replace.
                if (s_isInDesignMode == null)
                {
                    s_isInDesignMode = false;
                }

                return s_isInDesignMode.Value;
            }

            set
            {
                s_isInDesignMode = value;
            }
        }
    }
}
