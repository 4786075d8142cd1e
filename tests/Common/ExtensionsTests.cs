using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using QuameFen.Shared.Common;
using QuameFen.Shared.Common.Conversions;
using QuameFen.Shared.Common.Enums;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Common.Protocol.CommLink.Jobs.MobileJobInfoResponseTx;
using Xunit;

namespace QuameFen.Tests.Common
{
    public class ExtensionsTests
    {
        [Fact]
        public void RangerCodes_MapBothWays_WholeAndCaseSensitive()
        {
            Assert.Equal(CallType.TransportLite, "TL".GetRangerEnumValueFromCode<CallType>());
            Assert.Equal(CallType.Transport, "T".GetRangerEnumValueFromCode<CallType>());
            Assert.Equal(CallType.Unknown, "tl".GetRangerEnumValueFromCode<CallType>());
            Assert.Equal(TransactionType.Unknown, "01".GetRangerEnumValueFromCode<TransactionType>());
            Assert.Equal("WL", CallType.WreckerLite.GetCode());
            Assert.Throws<InvalidOperationException>(() => "x".GetRangerEnumValueFromCode<string>());
        }

        [Fact]
        public void Description_EmptyWithTheAttribute_NullWithout()
        {
            Assert.Equal("", CallType.Normal.GetDescription());
            Assert.Null(JobStatusEnum.ARRIVED.GetDescription());
        }

        [Fact]
        public void ToEnum_IgnoresCase_AndFallsBackToTheDefault()
        {
            Assert.Equal(JobStatusEnum.ARRIVED, "arrived".ToEnum<JobStatusEnum>());
            Assert.Equal(JobStatusEnum.UNKNOWN, "nonsense".ToEnum<JobStatusEnum>());
            Assert.Equal(JobStatusEnum.CLEAR, ((string)null).ToEnum(JobStatusEnum.CLEAR));
        }

        [Fact]
        public void OrEmptyIfNull_LetsANullListBeWalked()
        {
            List<int> oNone = null;

            Assert.Empty(oNone.OrEmptyIfNull());
            Assert.Equal(new[] { 1, 2 }, new List<int> { 1, 2 }.OrEmptyIfNull());
        }

        [Fact]
        public void RemoveMilliseconds_Truncates_AndKeepsKindAndNull()
        {
            var dTime = new DateTime(2024, 1, 31, 10, 15, 30, 999, DateTimeKind.Utc);

            Assert.Equal(new DateTime(2024, 1, 31, 10, 15, 30, DateTimeKind.Utc), dTime.RemoveMilliseconds());
            Assert.Equal(DateTimeKind.Utc, dTime.RemoveMilliseconds().Kind);
            Assert.Null(((DateTime?)null).RemoveMilliseconds());
        }

        [Fact]
        public async Task SemaphoreLock_HoldsUntilDisposed()
        {
            var oSemaphore = new SemaphoreSlim(1, 1);

            var oFirst = await oSemaphore.LockWithAutoReleaseAsync();
            Task<IDisposable> oSecond = oSemaphore.LockWithAutoReleaseAsync();
            Assert.False(oSecond.IsCompleted);

            oFirst.Dispose();
            (await oSecond).Dispose();
            Assert.Equal(1, oSemaphore.CurrentCount);
            Assert.Throws<ArgumentNullException>(() => ((SemaphoreSlim)null).LockWithAutoRelease());
        }

        [Fact]
        public void ObjectConverter_ConvertsOrGivesTheDefault()
        {
            Assert.Equal(42, ObjectConverter.ConvertToType<int?>("42"));
            Assert.Equal(7, ObjectConverter.ConvertToType("abc", 7));
            Assert.Null(ObjectConverter.ConvertToType<int?>(DBNull.Value));
            Assert.True(ObjectConverter.getBoolean("ON", false));
            Assert.False(ObjectConverter.getBoolean("1", true));
            Assert.True(ObjectConverter.getBoolean(null, true));
        }

        [Fact]
        public void AssemblyVersion_HasFourParts()
        {
            Assert.Matches(@"^v\d+\.\d+\.\d+\.\d+$", typeof(ObjectBase).Assembly.GetVersion());
        }
    }
}
