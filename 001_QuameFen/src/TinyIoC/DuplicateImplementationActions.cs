namespace TinyIoC
{
    /// <summary>Duplicate registration types</summary>
    public enum DuplicateImplementationActions
    {
        /// <summary>Register the new implementation as a singleton</summary>
        RegisterSingle,

        /// <summary>Register the new implementation as a multiple instance class</summary>
        RegisterMultiple,

        /// <summary>Fail the registration, and throw an exception</summary>
        Fail,
    }
}
