/*
 * Points the app's BaseService at a loyalty server started afresh for each test. It does this by
 * filling in the static Constants and AppConfig values the service reads, then checks that the
 * token is reused and that a newer API version reads the member correctly. Since those settings
 * are static, tests can't run side by side, and parallel runs are turned off for the assembly.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AppDomain.Models;
using AppDomain.Resources;
using AppDomain.Services;
using Xunit;

namespace BrideRen.Tests
{
    /// <summary>The app's BaseService against the loyalty server stand-in, started afresh for each test.</summary>
    public abstract class OnLoyaltyServer : OnNewDevice
    {
        /// <summary>
        /// The member the server holds under these credentials; Held finds it by this email.
        /// </summary>
        protected const string Email = "ann.byrne@example.com";
        protected const string Password = "Loyalty2024";
        /// <summary>
        /// Started in the field initialiser, so the server is running before the constructor copies
        /// its addresses into Constants.
        /// </summary>
        protected readonly LoyaltyApi.LoyaltyServer Server = LoyaltyApi.LoyaltyServer.StartAsync().GetAwaiter().GetResult();

        protected OnLoyaltyServer()
        {
            // What the app's start-up sets: the server's addresses, this client's keys (in halves, the
            // store id Base64-encoded), the error texts, and no token yet.
            Constants.RestApiUrl = Server.RestApiUrl;
            Constants.RestApiTokenUrl = Server.TokenUrl;
            Constants.ProjectName = "BrideRen";
            Constants.AppApiVersion = EApiVersion.V9999_2021_03_01;
            Constants.ApiVersion = null;
            Constants.AccessToken = "";
            Constants.TokenExpiration = "";
            Constants.GeneralErrorMessage = "Something went wrong.";
            // A lookup from error key to message, built from the invariant culture's resource set.
            Constants.ApiErrors = ApiErrorsResources.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true)
                .Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (string)e.Value);
            // The keys are split at half their length. A 10-character key gives characters 0–4 and
            // 5–9; an odd length gives the second half the extra character.
            AppConfig.ClientId1 = Server.ClientId.Substring(0, Server.ClientId.Length / 2);
            AppConfig.ClientId2 = Server.ClientId.Substring(Server.ClientId.Length / 2);
            AppConfig.BasicKey1 = Server.BasicKey.Substring(0, Server.BasicKey.Length / 2);
            AppConfig.BasicKey2 = Server.BasicKey.Substring(Server.BasicKey.Length / 2);
            // The store id is turned into text, then UTF-8 bytes, then Base64: 101 becomes "MTAx".
            AppConfig.StoreId = Convert.ToBase64String(Encoding.UTF8.GetBytes(Server.StoreId.ToString()));
        }

        public override void Dispose()
        {
            // The server is stopped before the base class deletes the data folder.
            Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
            base.Dispose();
        }

        protected LoyaltyApi.Member Held => Server.State.FindByEmail(Email);

        protected async Task<BaseService> LoggedInAsync()
        {
            var service = new BaseService();
            // IsMemberUIdCreated shows that the login stored a member id.
            Assert.True((await service.ValidateMemberAsync(new MemberLogin { Username = Email, Password = Password })).IsMemberUIdCreated);
            return service;
        }
    }

    public class ApiServiceRulesTests : OnLoyaltyServer
    {
        [Fact]
        public async Task TheClientTokenIsKeptWhileValidAndAskedForAgainOnceExpired()
        {
            Server.State.Settings.TokenSeconds = 2;
            var service = new BaseService();

            Assert.NotEmpty(await service.GetStoresAsync());
            var first = Constants.AccessToken;
            Assert.NotEmpty(await service.GetStoresAsync());
            // The second call reuses the token it already has.
            Assert.Equal(first, Constants.AccessToken);

            // The wait runs 100 ms past the two-second lifetime, so the next call must ask for a
            // new token, making two in all on the server.
            await Task.Delay(2100);
            Assert.NotEmpty(await service.GetStoresAsync());
            Assert.NotEqual(first, Constants.AccessToken);
            Assert.Equal(2, Server.State.Tokens.Count);
        }

        [Fact]
        public async Task TheNewerApiVersionReadsTheMemberInItsOwnShape()
        {
            Constants.AppApiVersion = EApiVersion.V9998_2023_09_20;

            var info = await (await LoggedInAsync()).GetMemberInfoAsync();

            // Under the newer version, the town arrives in Addr3 and the county in CountyId.
            Assert.Equal((Held.Town, Held.County), (info.Addr3, info.CountyId));
        }
    }
}
