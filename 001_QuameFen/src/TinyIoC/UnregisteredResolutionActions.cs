namespace TinyIoC
{
    /// <summary>Unregistered type resolution actions</summary>
    public enum UnregisteredResolutionActions
    {
        /// <summary>Attempt to create the instance by treating the unregistered type as a concrete type</summary>
        AttemptResolve,

        /// <summary>Fail resolution and throw an exception</summary>
        Fail,

        /// <summary>Attempt to treat unregistered type as a concrete type, but only if the type is generic</summary>
        GenericsOnly,
    }
}
