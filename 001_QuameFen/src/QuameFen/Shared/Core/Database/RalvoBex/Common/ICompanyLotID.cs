/*
 * Gives any implementing type a readable and writable CompanyLotID.
 */
namespace QuameFen.Shared.Core.Database.RalvoBex.Common
{
    public interface ICompanyLotID
    {
        long CompanyLotID { get; set; }
    }
}
