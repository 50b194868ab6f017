// Stand-in for the loyalty REST server's data: members, stores, rewards, donations, offers, surveys,
// competitions, custom fields, tokens and sent emails, held in memory for one run and seeded from
// LoyaltyApi.json beside this assembly. Seed dates are day offsets from the moment of loading.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace LoyaltyApi
{
    public class Settings
    {
        public string ClientId { get; set; }
        public string BasicKey { get; set; }
        public int StoreId { get; set; }
        public int TokenSeconds { get; set; }
        /// <summary>Card numbers are 16 digits: this prefix, a serial and a Luhn check digit.</summary>
        public string CardPrefix { get; set; }
    }

    public class Store
    {
        public int StoreId { get; set; }
        public string StoreName { get; set; }
        public string StoreDisplayName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string PostCode { get; set; }
        public int CountyId { get; set; }
        public string CountyName { get; set; }
        public int CountryId { get; set; }
        public string CountryName { get; set; }
        public string OpeningHours { get; set; }
        public string StoreComments { get; set; }
        public string ContactNumber { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    /// <summary>A reward or a donation: both are bought with points.</summary>
    public class Reward
    {
        public int Id { get; set; }
        public double StartDay { get; set; }
        public double EndDay { get; set; }
        public string Category { get; set; }
        public string Name { get; set; }
        public string Detail { get; set; }
        public string ProviderName { get; set; }
        public int PointsCost { get; set; }
        public string TandC { get; set; }
        public string Image { get; set; }
        public string Thumbnail { get; set; }
        public double Value { get; set; }
        /// <summary>How many times one member may take it; 0 = no limit.</summary>
        public int MaxUnits { get; set; }
        public int ClassificationId { get; set; }
        public string ClassificationName { get; set; }
    }

    public class Offer
    {
        public int OfferId { get; set; }
        public int OfferTypeId { get; set; }
        public string OfferText { get; set; }
        public double StartDay { get; set; }
        public double EndDay { get; set; }
        public string ImageLocation { get; set; }
        public string FindOutMore { get; set; }
        public string OfferClass { get; set; }
        public string NboText { get; set; }
        public decimal Amount { get; set; }
        public int PointsCost { get; set; }
        /// <summary>Stores that run it; empty = every store.</summary>
        public List<int> StoreIds { get; set; } = new List<int>();
        public int Multiple { get; set; }
        public decimal OfferDiscount { get; set; }
        /// <summary>Units one member may reserve; 0 = no limit.</summary>
        public int MaxUnits { get; set; }
        public int SkusTypeId { get; set; }
        public int DiscountTypeId { get; set; }
        public int MaxDayTakeup { get; set; }
        public string OfferMsg { get; set; }
    }

    public class Survey
    {
        public int SurveyId { get; set; }
        public string SurveyName { get; set; }
        public string SurveyContent { get; set; }
        public int PointsAwarded { get; set; }
        public double StartDay { get; set; }
        public double EndDay { get; set; }
        public List<SurveyQuestion> Questions { get; set; } = new List<SurveyQuestion>();
    }

    public class SurveyQuestion
    {
        public int QuestionNo { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
    }

    public class Competition
    {
        public int CompetitionId { get; set; }
        public int CompetitionTypeId { get; set; }
        public string CompetitionType { get; set; }
        public int PointsCost { get; set; }
        public int PointsEarn { get; set; }
        public string CompetitionName { get; set; }
        public string CompetitionHeading { get; set; }
        public double StartDay { get; set; }
        public double EndDay { get; set; }
        public string CompetitionContent { get; set; }
        public string CompetitionFindOutMore { get; set; }
        public string CompetitionTermsConditions { get; set; }
        public string AppImageFilePath { get; set; }
        public int CompetitionQuestionId { get; set; }
        public string QuestionDescription { get; set; }
        public List<CompetitionAnswer> QuestionAnswers { get; set; } = new List<CompetitionAnswer>();
        public int CorrectAnswerId { get; set; }
    }

    public class CompetitionAnswer
    {
        public string AnswerDescription { get; set; }
        public int AnswerID { get; set; }
    }

    public class CustomField
    {
        public int CustomFieldId { get; set; }
        public string CustomFieldText { get; set; }
        /// <summary>1 = free text, 2 = one option, 3 = several options.</summary>
        public int CustomFieldType { get; set; }
        public bool CustomFieldCompulsory { get; set; }
        public List<CustomFieldOption> Options { get; set; } = new List<CustomFieldOption>();
    }

    public class CustomFieldOption
    {
        public int OptionId { get; set; }
        public string OptionDescription { get; set; }
        public string OptionValue { get; set; }
    }

    public class Order
    {
        public long OrderId { get; set; }
        public int StoreId { get; set; }
        public string TransactionRef { get; set; }
        public double Day { get; set; }
        public decimal OrderPoints { get; set; }
        public decimal Prepaid { get; set; }
        public decimal TotalValue { get; set; }
        public int NumBasketItems { get; set; }
    }

    public class MemberMessage
    {
        public int CommunicationId { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public double Day { get; set; }
        public bool Read { get; set; }
    }

    /// <summary>A member's standing on one offer: stamps or reserved units, and free items with their expiry.</summary>
    public class OfferProgress
    {
        public int UnitsEarned { get; set; }
        public List<double> FreeItemDays { get; set; } = new List<double>();
    }

    public class Member
    {
        public string MemberUId { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CardNum { get; set; }
        public bool IsVirtualCard { get; set; }
        public int Points { get; set; }
        public decimal SpendBalance { get; set; }
        public int? StoreId { get; set; }
        public string DateOfBirth { get; set; }
        public int? Gender { get; set; }
        public int? Title { get; set; }
        public string HouseName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Town { get; set; }
        public string PostCode { get; set; }
        public int? County { get; set; }
        public int? Country { get; set; }
        public string MobileNum { get; set; }
        public int? MobileNumCountryId { get; set; }
        public bool SMSOptIn { get; set; }
        public bool EmailOptIn { get; set; }
        public bool PostOptIn { get; set; }
        public bool InAppOptIn { get; set; }
        public bool HomeHeatOil { get; set; }
        public bool IsEmployee { get; set; }
        public bool TandCAgreed { get; set; }
        public List<Order> Orders { get; set; } = new List<Order>();
        public List<MemberMessage> Messages { get; set; } = new List<MemberMessage>();
        public Dictionary<int, OfferProgress> Offers { get; set; } = new Dictionary<int, OfferProgress>();
        /// <summary>Reward and donation ids taken, one entry per unit.</summary>
        public List<int> Redeemed { get; set; } = new List<int>();
        public Dictionary<int, List<SurveyQuestion>> SurveyEntries { get; set; } = new Dictionary<int, List<SurveyQuestion>>();
        public List<int> CompetitionEntries { get; set; } = new List<int>();
        /// <summary>Custom field id → answer text (types 1, 2) or chosen option ids (type 3, comma-separated).</summary>
        public Dictionary<int, string> CustomAnswers { get; set; } = new Dictionary<int, string>();
    }

    public class SentEmail
    {
        public string MemberUId { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Body { get; set; }
        public int TransTypeId { get; set; }
        public DateTime SentUtc { get; set; }
    }

    public class Token
    {
        public string Value { get; set; }
        /// <summary>Null for a client-credentials token.</summary>
        public string MemberUId { get; set; }
        public DateTime Expires { get; set; }
    }

    public class LoyaltyState
    {
        public Settings Settings { get; set; }
        public List<Store> Stores { get; set; }
        public List<Reward> Rewards { get; set; }
        public List<Reward> Donations { get; set; }
        public List<Offer> Offers { get; set; }
        public List<Survey> Surveys { get; set; }
        public List<Competition> Competitions { get; set; }
        public List<CustomField> CustomFields { get; set; }
        public List<Member> Members { get; set; }

        [JsonIgnore] public List<SentEmail> Emails { get; } = new List<SentEmail>();
        [JsonIgnore] public Dictionary<string, Token> Tokens { get; } = new Dictionary<string, Token>();
        /// <summary>Access identifier → the URL it was made for.</summary>
        [JsonIgnore] public Dictionary<string, string> AccessIdentifiers { get; } = new Dictionary<string, string>();
        /// <summary>The moment the seed was loaded: every day offset counts from it.</summary>
        [JsonIgnore] public DateTime LoadedUtc { get; private set; }

        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            PropertyNamingPolicy = null,
            PropertyNameCaseInsensitive = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        public static LoyaltyState Load(string path = null)
        {
            path ??= Path.Combine(AppContext.BaseDirectory, "LoyaltyApi.json");
            var state = JsonSerializer.Deserialize<LoyaltyState>(File.ReadAllText(path), Json);
            var now = DateTime.UtcNow;
            state.LoadedUtc = new DateTime(now.Ticks - now.Ticks % TimeSpan.TicksPerSecond, DateTimeKind.Utc);
            return state;
        }

        public DateTime At(double days) => LoadedUtc.AddDays(days);

        public bool IsLive(double startDay, double endDay)
        {
            var now = DateTime.UtcNow;
            return At(startDay) <= now && now <= At(endDay);
        }

        /// <summary>UTC without a zone mark, as the app's date helper converts it from UTC.</summary>
        public static string Utc(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>UTC with its Z, for values the app compares as they are (token expiry).</summary>
        public static string UtcZ(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

        public Member FindByEmail(string email) =>
            Members.FirstOrDefault(m => string.Equals(m.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

        public Member FindByUId(string uid) => Members.FirstOrDefault(m => m.MemberUId == uid);

        public Store FindStore(int? storeId) => Stores.FirstOrDefault(s => s.StoreId == storeId);

        public bool IsValidCard(string card) =>
            card != null && card.Length == 16 && card.All(char.IsDigit) && card.StartsWith(Settings.CardPrefix)
            && LuhnDigit(card.Substring(0, 15)) == card[15];

        public string NewCardNumber()
        {
            for (long serial = 1; ; serial++)
            {
                var body = Settings.CardPrefix + serial.ToString().PadLeft(15 - Settings.CardPrefix.Length, '0');
                var card = body + LuhnDigit(body);
                if (Members.All(m => m.CardNum != card))
                    return card;
            }
        }

        static char LuhnDigit(string body)
        {
            int sum = 0;
            bool twice = true;
            for (int i = body.Length - 1; i >= 0; i--, twice = !twice)
            {
                int d = body[i] - '0';
                if (twice && (d *= 2) > 9) d -= 9;
                sum += d;
            }
            return (char)('0' + (10 - sum % 10) % 10);
        }

        public Token IssueToken(string memberUId)
        {
            var token = new Token { Value = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"), MemberUId = memberUId, Expires = DateTime.UtcNow.AddSeconds(Settings.TokenSeconds) };
            Tokens[token.Value] = token;
            return token;
        }
    }
}
