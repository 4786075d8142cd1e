namespace TinyIoC
{
    /// <summary>Method should or not attempt to create an unnamed instance of the type as a last resort</summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>Attempt unnamed resolution</summary>
        AttemptUnnamedResolution,

        /// <summary>Fail resolution and throw an exception</summary>
        Fail,
    }
}
