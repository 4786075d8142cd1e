// Stand-in for the Dropbox SDK (Dropbox.Api.Users): the account behind the token and its space usage.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Dropbox.Api.Users
{
    public class Name
    {
        internal Name(string sGivenName)
        {
            GivenName    = sGivenName;
            Surname      = "";
            FamiliarName = sGivenName;
            DisplayName  = sGivenName;
        }

        public string GivenName { get; }
        public string Surname { get; }
        public string FamiliarName { get; }
        public string DisplayName { get; }
    }

    /// <summary>The account is its folder: its id, name and e-mail are made from the token that names it.</summary>
    public class FullAccount
    {
        internal FullAccount(string sToken)
        {
            // Where the SDK reads the account from the Dropbox servers, the id here is the first
            // 12 bytes of the token's SHA-256 hash, written as 24 lowercase hex digits.
            string sId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(sToken)), 0, 12).ToLowerInvariant();
            AccountId    = "dbid:" + sId;
            Name         = new Name(sId);
            Email        = sId + "@dropbox.invalid";
            // Country and locale are the host's current region and culture, not the account's as
            // the SDK reports them.
            Country      = RegionInfo.CurrentRegion.TwoLetterISORegionName;
            Locale       = CultureInfo.CurrentCulture.Name;
            // IsPaired is fixed false here; the SDK gives the value the server returns.
            IsPaired     = false;
            ReferralLink = "https://www.dropbox.com/referrals/" + sId;
        }

        public string AccountId { get; }
        public Name Name { get; }
        public string Email { get; }
        public string Country { get; }
        public string Locale { get; }
        public bool IsPaired { get; }
        public string ReferralLink { get; }
    }

    public class IndividualSpaceAllocation
    {
        internal IndividualSpaceAllocation(ulong ulAllocated) { Allocated = ulAllocated; }
        public ulong Allocated { get; }
    }

    public class TeamSpaceAllocation
    {
        internal TeamSpaceAllocation(ulong ulAllocated) { Allocated = ulAllocated; }
        public ulong Allocated { get; }
    }

    public class SpaceAllocation
    {
        private SpaceAllocation()
        {
        }

        public bool IsIndividual => this is Individual;
        public Individual AsIndividual => this as Individual;
        public bool IsTeam => this is Team;
        public Team AsTeam => this as Team;
        public bool IsOther => !(IsIndividual || IsTeam);

        public sealed class Individual : SpaceAllocation
        {
            public Individual(IndividualSpaceAllocation value) { Value = value; }
            public IndividualSpaceAllocation Value { get; }
        }

        public sealed class Team : SpaceAllocation
        {
            public Team(TeamSpaceAllocation value) { Value = value; }
            public TeamSpaceAllocation Value { get; }
        }
    }

    public class SpaceUsage
    {
        internal SpaceUsage(ulong ulUsed, SpaceAllocation oAllocation)
        {
            Used       = ulUsed;
            Allocation = oAllocation;
        }

        public ulong Used { get; }
        public SpaceAllocation Allocation { get; }
    }
}

namespace Dropbox.Api.Users.Routes
{
    public class UsersUserRoutes
    {
        private readonly Account m_oAccount;

        internal UsersUserRoutes(Account oAccount)
        {
            m_oAccount = oAccount;
        }

        public Task<FullAccount> GetCurrentAccountAsync()
        {
            m_oAccount.Root("users/get_current_account");
            return Task.FromResult(new FullAccount(m_oAccount.Token));
        }

        /// <summary>Used is what the account's files hold; the allocation is the Basic plan's.</summary>
        public Task<SpaceUsage> GetSpaceUsageAsync()
        {
            ulong ulUsed = new Files.Routes.FilesUserRoutes(m_oAccount).Used("users/get_space_usage");
            var oAllocation = new SpaceAllocation.Individual(new IndividualSpaceAllocation(Files.Routes.FilesUserRoutes.ALLOCATED));
            return Task.FromResult(new SpaceUsage(ulUsed, oAllocation));
        }
    }
}
