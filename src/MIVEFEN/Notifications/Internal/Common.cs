namespace MIVEFEN.Common
{
}

namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// Project-wide values the native plugin paths are built from.
    /// It lives here and not in MIVEFEN.Common: inside this namespace the name Common would bind to that namespace.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Android package id of the application (placeholder).
        /// </summary>
        public const string ProjectPackageName = "com.company.product";
    }
}
