/*
 * Unit tests of domain helpers: tag filling in member texts, the attempt counter that locks an
 * action, the member id written to error logs, and the reading of server times. Tests that use
 * preferences or secure storage derive from OnNewDevice, so each starts with an empty data folder.
 */
using System.IO;
using System.Threading.Tasks;
using AppDomain.Helpers;
using AppDomain.Models;
using Xunit;

namespace BrideRen.Tests
{
    public class DynamicTagTests
    {
        static readonly Member Member = new Member { Forename = "Ann", Surname = "Byrne", HomeStore = "Main Street", PointsBalance = 12345, SpendBalance = 0 };

        [Fact]
        public void MemberTagsAreFilledWhateverTheirCase()
        {
            var text = DynamicTagHelper.PopulateDynamicTags("Hi {firstname} {SURNAME}, {Points} points at {Homestore}, {Spendbalance} to spend", Member);

            // Tags match whatever their case, and points get thousands separators: 12345 becomes
            // "12,345".
            Assert.Equal("Hi Ann Byrne, 12,345 points at Main Street, 0 to spend", text);
        }

        [Fact]
        public void TagsWithoutAValueOrMemberStayInTheText()
        {
            // A member without a forename leaves the tag as it is, and so does a null member.
            Assert.Equal("Hi {Firstname}", DynamicTagHelper.PopulateDynamicTags("Hi {Firstname}", new Member()));
            Assert.Equal("Hi {Firstname}", DynamicTagHelper.PopulateDynamicTags("Hi {Firstname}", null));
            Assert.True(DynamicTagHelper.TextHasDynamicTags("Hi {Firstname}"));
            // Empty braces do not count as a tag.
            Assert.False(DynamicTagHelper.TextHasDynamicTags("Hi {}"));
        }
    }

    public class LockAttemptTests : OnNewDevice
    {
        [Fact]
        public async Task AnActionLocksOnceItsAttemptsAreUsedAndTheLockIsDated()
        {
            Assert.Null(await Util.CheckAppLockAttemptsAsync("Login", 1));
            // The counter is stored under "Last" + action + "Attempt" and already counts this
            // attempt: with limit 1, the first call leaves it at 2.
            Assert.Equal(2, Pref.GetPreference("LastLoginAttempt", 0));

            // The next call goes past the limit. It returns the action name plus "Locked" and
            // stores a lock date.
            Assert.Equal("LoginLocked", await Util.CheckAppLockAttemptsAsync("Login", 1));
            Assert.False(string.IsNullOrEmpty(Pref.GetPreference("LastLoginLockDate")));
        }

        [Fact]
        public async Task EachActionKeepsItsOwnCountAndNoLimitNeverLocks()
        {
            // The counter starts at 9, past every limit used below.
            Pref.SetPreference("LastLoginAttempt", 9);

            // A limit of 0 never locks, even with the counter at 9.
            Assert.Null(await Util.CheckAppLockAttemptsAsync("Login", 0));
            Assert.Null(await Util.CheckAppLockAttemptsAsync("", 5));
            Assert.Equal("LoginLocked", await Util.CheckAppLockAttemptsAsync("Login", 5));
            // ForgotPassword keeps its own counter, so the Login count doesn't lock it.
            Assert.Null(await Util.CheckAppLockAttemptsAsync("ForgotPassword", 5));
        }
    }

    public class ErrorLogTests : OnNewDevice
    {
        [Fact]
        public async Task AMemberIdThatCantBeReadIsLoggedAsNoMemberId()
        {
            // The device's secure storage can't be read.
            File.CreateSymbolicLink(Path.Combine(DataFolder, "securestorage.txt"), Path.Combine(DataFolder, "gone", "securestorage.txt"));

            // The link points into a folder that doesn't exist, so secure storage can't be read
            // and the lookup falls back to "NoMemberId".
            Assert.Equal("NoMemberId", await Log.GetMemberUID());
        }
    }

    public class ServerDateTests
    {
        [Fact]
        public void AServerTimeMarkedUtcIsShownInTheAppsZoneLikeAnUnmarkedOne()
        {
            // The "Z" mark must not change the result, so both forms give the same time.
            Assert.Equal(Util.SetTimeZoneDateTime("2024-07-01T10:00:00"), Util.SetTimeZoneDateTime("2024-07-01T10:00:00Z"));
        }
    }
}
