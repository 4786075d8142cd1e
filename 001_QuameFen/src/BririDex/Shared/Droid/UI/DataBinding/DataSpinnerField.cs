namespace BririDex.Shared.Droid.UI.DataBinding
{
    /// <summary>
    /// Helpers for spinner form fields. The forms import it statically; they call no member of it
    /// yet.
    /// </summary>
    public static class DataSpinnerField
    {
    }
}
