namespace BririDex.Shared.Droid.UI.DataBinding
{
    /// <summary>
    /// Validation helpers for bound form fields. The forms import it statically; they call no
    /// member of it yet.
    /// </summary>
    public static class DataValidator
    {
    }
}
