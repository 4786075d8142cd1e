using System;

namespace QuameFen.Shared.CloudStorage.Common.StorageProvider
{
    /// <summary>
    /// Outcome of a login request. The base provider answers NotImplemented.
    /// </summary>
    public enum LoginResultTypeEnum
    {
        NotImplemented
    }
}
