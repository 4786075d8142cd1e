namespace QuameFen.Shared.Core.Messenger
{
    /// <summary>
    /// all the session types
    /// </summary>
    public enum LoginSessionType
    {
        /// <summary>
        /// 0 is the default value of an unset field.
        /// </summary>
        Unknown = 0,
        New = 1,
        Existing = 2
    }
}
