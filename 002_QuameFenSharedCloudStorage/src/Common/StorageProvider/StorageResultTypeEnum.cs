using System;

namespace QuameFen.Shared.CloudStorage.Common.StorageProvider
{
    /// <summary>
    /// Outcome of a storage call.
    /// </summary>
    public enum StorageResultTypeEnum
    {
        Success,
        NotImplemented,
        ErrorGeneral,
        ErrorLogin,
        ErrorValidation
    }
}
