namespace QuameFen.Shared.Droid.UI.Login
{
    /// <summary>
    /// Which content the login form shows. ContentUser: the user's own credentials, a username
    /// and a password.
    /// </summary>
    public enum LoginViewType
    {
        ContentUser
    }
}
