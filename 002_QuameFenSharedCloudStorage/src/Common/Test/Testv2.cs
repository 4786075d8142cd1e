/*
 * Runs a console check against the Dropbox API. Test1 opens a client with an access token, prints
 * the current account's profile fields, and then lists the root folder through the same client.
 * The listing is awaited inside the using block because the client is disposed when that block
 * ends.
 */
using Dropbox.Api;
using Dropbox.Api.Files;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QuameFen.Shared.CloudStorage.Common.Test
{
    public class Testv2
    {
        public Testv2()
        {
        }

        public async Task Test1()
        {
            using (var dbx = new DropboxClient("YOUR_DROPBOX_ACCESS_TOKEN"))
            {
                var full = await dbx.Users.GetCurrentAccountAsync().ConfigureAwait(false);
                Console.WriteLine("===================================================");
                Console.WriteLine("{0} - {1}", full.Name.DisplayName, full.Email);
                Console.WriteLine("Account id    : {0}", full.AccountId);
                Console.WriteLine("Country       : {0}", full.Country);
                Console.WriteLine("Email         : {0}", full.Email);
                Console.WriteLine("Is paired     : {0}", full.IsPaired ? "Yes" : "No");
                Console.WriteLine("Locale        : {0}", full.Locale);
                Console.WriteLine("Name");
                Console.WriteLine("  Display  : {0}", full.Name.DisplayName);
                Console.WriteLine("  Familiar : {0}", full.Name.FamiliarName);
                Console.WriteLine("  Given    : {0}", full.Name.GivenName);
                Console.WriteLine("  Surname  : {0}", full.Name.Surname);
                Console.WriteLine("Referral link : {0}", full.ReferralLink);

                await ListRootFolder(dbx).ConfigureAwait(false);
            }

        }

        async Task ListRootFolder(DropboxClient dbx)
        {
            // An empty path names the root folder. Only the entries of this one response are
            // printed, and no follow-up request is made for further pages.
            var list = await dbx.Files.ListFolderAsync(string.Empty, false, false, false, false, true, null, null, null, true).ConfigureAwait(false);
            // show folders then files
            foreach (var item in list.Entries.Where(i => i.IsFolder))
            {
                Console.WriteLine("D  {0}/", item.Name);
            }

            // Filtering on IsFile first means each item here is a file, so AsFile gives its file
            // metadata and Size.
            foreach (var item in list.Entries.Where(i => i.IsFile))
            {
                // The size is right-aligned in an eight-character field so the names line up.
                Console.WriteLine("F{0,8} {1}", item.AsFile.Size, item.Name);
            }
        }
    }
}
