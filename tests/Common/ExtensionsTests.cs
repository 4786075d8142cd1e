/*
 * Checks three helper extensions: enum descriptions, walking a null list as empty, and a semaphore
 * wait that releases the semaphore when its handle is disposed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QuameFen.Shared.Common.Enums;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Common.Protocol.CommLink.Jobs.MobileJobInfoResponseTx;
using Xunit;

namespace QuameFen.Tests.Common
{
    public class ExtensionsTests
    {
        [Fact]
        public void Description_EmptyWithTheAttribute_NullWithout()
        {
            // An enum member with an empty Description gives "", while a member with none gives
            // null, so callers must tell the two apart.
            Assert.Equal("", CallType.Normal.GetDescription());
            Assert.Null(JobStatusEnum.ARRIVED.GetDescription());
        }

        [Fact]
        public void OrEmptyIfNull_LetsANullListBeWalked()
        {
            List<int> oNone = null;

            // The null list becomes an empty sequence instead of throwing; a real list passes
            // through with its items in order.
            Assert.Empty(oNone.OrEmptyIfNull());
            Assert.Equal(new[] { 1, 2 }, new List<int> { 1, 2 }.OrEmptyIfNull());
        }

        [Fact]
        public async Task SemaphoreLock_HoldsUntilDisposed()
        {
            var oSemaphore = new SemaphoreSlim(1, 1);

            var oFirst = await oSemaphore.LockWithAutoReleaseAsync();
            Task<IDisposable> oSecond = oSemaphore.LockWithAutoReleaseAsync();
            // With a count of one, the second wait stays pending while the first handle is held.
            Assert.False(oSecond.IsCompleted);

            oFirst.Dispose();
            (await oSecond).Dispose();
            // Back to 1 after both disposes, so each handle released exactly once.
            Assert.Equal(1, oSemaphore.CurrentCount);
        }
    }
}
