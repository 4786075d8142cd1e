namespace BririDex.Shared.Core.Utilities
{
    public static class StringUtilities
    {
        /// <summary>
        /// The object's text, or sDefault when the object is null.
        /// </summary>
        public static string ForceString(this object o, string sDefault = "")
        {
            return o?.ToString() ?? sDefault;
        }
    }
}
