// Stand-in for the loyalty REST server's /v1 calls, written from AppDomain's ApiServiceV9999/V9998: each reply
// is computed from the state and the request; refusals carry the WS codes the app reads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace LoyaltyApi
{
    /// <summary>
    /// Maps the /v1 routes onto the given route group and answers each one from the shared
    /// LoyaltyState, taking a lock on that state around each handler's work with members, rewards,
    /// offers and the other lists. Request bodies are read as JSON before the lock is taken, and a
    /// body that can't be parsed comes back as null, which the handlers turn into a refusal or an
    /// empty default. Calls for one member go through ForMember, which checks the token stored in
    /// HttpContext.Items against the uid in the path before finding the member. Balances change
    /// only through Charge, which also records each change as an order.
    /// </summary>
    class Calls
    {
        readonly LoyaltyState _state;

        public Calls(LoyaltyState state) { _state = state; }

        // Request bodies: the app's PascalCase names; register and update read both API versions' names.
        class IdentityBody { public string IdentityText { get; set; } public int IdentityTypeId { get; set; } }
        class UsernameBody { public string Username { get; set; } }
        class PasswordBody { public string Password { get; set; } }
        class EntryBody { public int AnswerId { get; set; } public int TotalPlays { get; set; } }
        class EmailBody { public string EmailAddressTo { get; set; } public string BodyMessage { get; set; } public int TransTypeId { get; set; } }
        class AccessBody { public string URL { get; set; } public bool PermissionShared { get; set; } }
        class AnswerBody
        {
            public int CustomFieldId { get; set; }
            public string CustomFieldAnswer { get; set; }
            public List<CustomFieldOption> CustomFieldAnswers { get; set; }
        }
        class MemberBody
        {
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Email { get; set; }
            public string Password { get; set; }
            public string LoyaltyCardNum { get; set; }
            public int? RegistrationType { get; set; }
            public int? StoreId { get; set; }
            public string DateOfBirth { get; set; }
            public int? Gender { get; set; }
            public int? Title { get; set; }
            public string HouseName { get; set; }
            public string AddressLine1 { get; set; }
            public string AddressLine2 { get; set; }
            public string Town { get; set; }
            public string City { get; set; }
            public string PostCode { get; set; }
            public int? County { get; set; }
            public int? Province { get; set; }
            public int? Country { get; set; }
            public string MobileNum { get; set; }
            public int? MobileNumCountryId { get; set; }
            public bool? SMSOptIn { get; set; }
            public bool? EmailOptIn { get; set; }
            public bool? PostOptIn { get; set; }
            public bool? InAppOptIn { get; set; }
            public bool? HomeHeatOil { get; set; }
            public bool? IsEmployee { get; set; }
            public bool? TandCAgreed { get; set; }
        }

        public void Map(RouteGroupBuilder v1)
        {
            // Members
            v1.MapGet("/members/{uid}/Summary", (HttpContext http, string uid) => ForMember(http, uid, m => Reply.Json(new
            {
                m.FirstName,
                m.LastName,
                m.StoreId,
                IsMemberLoginCreated = true,
                HomeStore = _state.FindStore(m.StoreId)?.StoreDisplayName,
                LoyaltyBalance = (decimal)m.Points,
                LinkedPointsBalance = 0m,
                m.SpendBalance,
                m.CardNum,
                CardStatus = "Active",
                m.IsVirtualCard,
            })));
            v1.MapGet("/members/{uid}", (HttpContext http, string uid) => ForMember(http, uid, m => Reply.Json(MemberInfo(m, http.Request.Headers["ApiVersion"] == "2023-09-20"))));
            v1.MapPost("/members/Validate", async (HttpContext http) =>
            {
                var body = await Body<IdentityBody>(http);
                lock (_state)
                    return CheckIdentity(body?.IdentityTypeId ?? 0, body?.IdentityText, TokenOf(http).MemberUId) ?? Reply.Done("Valid");
            });
            v1.MapPost("/members/ForgotPassword", async (HttpContext http) =>
            {
                var body = await Body<UsernameBody>(http);
                lock (_state)
                {
                    var member = _state.FindByEmail(body?.Username);
                    if (member == null)
                        return Reply.Refuse(404, "WS56", "This email address is not registered.");
                    Send(member, null, member.Email, "Follow the link in this email to set a new password for your loyalty account.", 0);
                    return Reply.Done("We have sent you an email.");
                }
            });
            v1.MapPost("/members", async (HttpContext http) =>
            {
                var body = await Body<MemberBody>(http);
                return Register(body);
            });
            v1.MapPatch("/members/{uid}", async (HttpContext http, string uid) =>
            {
                var body = await Body<MemberBody>(http);
                return ForMember(http, uid, m =>
                {
                    if (body == null)
                        return Reply.Refuse(400, "WS58", "The update could not be read.");
                    var refusal = string.IsNullOrWhiteSpace(body.MobileNum) ? null : CheckIdentity(3, body.MobileNum, m.MemberUId);
                    if (refusal != null)
                        return refusal;
                    Apply(m, body);
                    return Reply.Done("Your details have been updated.");
                });
            });
            v1.MapPost("/members/{uid}/DeleteAccount", async (HttpContext http, string uid) =>
            {
                var body = await Body<PasswordBody>(http);
                return ForMember(http, uid, m =>
                {
                    if (body?.Password != m.Password)
                        return Reply.Refuse(400, "WS41", "The password entered does not match our records.");
                    _state.Members.Remove(m);
                    foreach (var token in _state.Tokens.Values.Where(t => t.MemberUId == m.MemberUId).ToList())
                        _state.Tokens.Remove(token.Value);
                    return Reply.Json(new { Success = true });
                });
            });

            // Rewards and donations
            v1.MapGet("/rewards/members/{uid}", (HttpContext http, string uid, int? maxNo, string sortOrder) =>
                ForMember(http, uid, m => Reply.Json(Available(m, _state.Rewards, maxNo, sortOrder).Select(r => new
                {
                    RewardId = r.Id, StartDate = LoyaltyState.Utc(_state.At(r.StartDay)), EndDate = LoyaltyState.Utc(_state.At(r.EndDay)),
                    RewardCategory = r.Category, RewardName = r.Name, RewardDetail = r.Detail, r.ProviderName, r.PointsCost, r.TandC,
                    AppImageLocation = r.Image, WebImageLocation = r.Image, ThumbnailImageLocation = r.Thumbnail, RewardValue = r.Value,
                    r.MaxUnits, r.ClassificationId, r.ClassificationName,
                }))));
            v1.MapPost("/rewards/{id:int}/members/{uid}/Redeem", (HttpContext http, int id, string uid) =>
                ForMember(http, uid, m => Spend(m, _state.Rewards, id, (r, code) => Reply.Json(new
                {
                    Success = true, Message = (string)null, ErrorCode = (string)null,
                    RedeemSubject = r.Name,
                    RedeemMessage = $"You have redeemed {r.Name} for {r.PointsCost:n0} points. Show code {code} in store.",
                    DisplayQRCode = false,
                    RedeemCode = code,
                }, 201))));
            v1.MapGet("/donations/members/{uid}", (HttpContext http, string uid, int? maxNo, string sortOrder) =>
                ForMember(http, uid, m => Reply.Json(Available(m, _state.Donations, maxNo, sortOrder).Select(d => new
                {
                    DonationId = d.Id, StartDate = LoyaltyState.Utc(_state.At(d.StartDay)), EndDate = LoyaltyState.Utc(_state.At(d.EndDay)),
                    DonationCategory = d.Category, DonationName = d.Name, DonationDetail = d.Detail, d.ProviderName, d.PointsCost, d.TandC,
                    AppImageLocation = d.Image, WebImageLocation = d.Image, ThumbnailImageLocation = d.Thumbnail, DonationValue = d.Value, d.MaxUnits,
                }))));
            v1.MapPost("/donations/{id:int}/members/{uid}/Donate", (HttpContext http, int id, string uid) =>
                ForMember(http, uid, m => Spend(m, _state.Donations, id, (d, code) => Reply.Json(new
                {
                    Success = true, Message = (string)null, ErrorCode = (string)null,
                    DonateSubject = d.Name,
                    DonateMessage = $"Thank you: {d.PointsCost:n0} points have been given to {d.ProviderName}.",
                    DisplayQRCode = false,
                }, 201))));

            // Offers
            v1.MapGet("/offers/stores/{storeId:int}/members/{uid}/Details", (HttpContext http, int storeId, string uid, string offerClass, int? maxNo) =>
                ForMember(http, uid, m => _state.FindStore(storeId) == null
                    ? Reply.Refuse(404, "WS68", "There is no such store.")
                    : Reply.Json(Take(CurrentOffers(storeId, offerClass), maxNo).Select(o =>
                    {
                        var json = OfferJson(o);
                        json["OfferDetails"] = OfferDetails(o, m);
                        return json;
                    }))));
            v1.MapGet("/offers/stores/{storeId:int}", (int storeId, string offerClass, int? maxNo) =>
            {
                lock (_state)
                    return _state.FindStore(storeId) == null
                        ? Reply.Refuse(404, "WS68", "There is no such store.")
                        : Reply.Json(Take(CurrentOffers(storeId, offerClass), maxNo).Select(OfferJson));
            });
            v1.MapGet("/offers/{id:int}/members/{uid}/Details", (HttpContext http, int id, string uid) => ForMember(http, uid, m =>
            {
                var offer = _state.Offers.FirstOrDefault(o => o.OfferId == id);
                return offer == null ? Reply.Refuse(404, "WS68", "There is no such offer.") : Reply.Json(OfferDetails(offer, m));
            }));
            v1.MapPost("/offers/{id:int}/members/{uid}/Reserve", (HttpContext http, int id, string uid, int? quantity) => ForMember(http, uid, m =>
            {
                var offer = _state.Offers.FirstOrDefault(o => o.OfferId == id);
                if (offer == null || !_state.IsLive(offer.StartDay, offer.EndDay))
                    return Reply.Refuse(404, "WS32", "This offer is not running.");
                var units = quantity ?? 0;
                if (units < 1)
                    return Reply.Refuse(400, "WS68", "Reserve at least one unit.");
                var progress = Progress(m, offer.OfferId);
                if (offer.MaxUnits > 0 && progress.UnitsEarned + units > offer.MaxUnits)
                    return Reply.Refuse(409, "WS68", $"Only {offer.MaxUnits - progress.UnitsEarned} units of this offer are left for you.");
                var cost = units * offer.PointsCost;
                if (m.Points < cost)
                    return Reply.Refuse(400, "WS16", $"{cost:n0} points are needed; you have {m.Points:n0}.");
                Charge(m, -cost, "Reserved " + offer.OfferText);
                progress.UnitsEarned += units;
                progress.FreeItemDays.AddRange(Enumerable.Repeat(offer.EndDay, units));
                return Reply.Json(new { MessageHeader = offer.OfferText, MessageDetail = $"{units} reserved for {cost:n0} points. Collect by {_state.At(offer.EndDay):dd/MM/yyyy}." });
            }));

            // Surveys and competitions
            v1.MapGet("/surveys", (HttpContext http) =>
            {
                lock (_state)
                {
                    var member = _state.FindByUId(TokenOf(http).MemberUId);
                    return Reply.Json(_state.Surveys
                        .Where(s => _state.IsLive(s.StartDay, s.EndDay) && member?.SurveyEntries.ContainsKey(s.SurveyId) != true)
                        .Select(s => new
                        {
                            s.SurveyId, s.SurveyName, s.SurveyContent, s.PointsAwarded,
                            StartDate = LoyaltyState.Utc(_state.At(s.StartDay)), EndDate = LoyaltyState.Utc(_state.At(s.EndDay)),
                            Enabled = "true",
                            Questions = s.Questions.Select(q => new { q.QuestionNo, q.Question, Answer = "" }),
                        }));
                }
            });
            v1.MapPost("/surveys/{id:int}/members/{uid}/Entry", async (HttpContext http, int id, string uid) =>
            {
                var answers = await Body<List<SurveyQuestion>>(http) ?? new List<SurveyQuestion>();
                return ForMember(http, uid, m =>
                {
                    var survey = _state.Surveys.FirstOrDefault(s => s.SurveyId == id);
                    if (survey == null || !_state.IsLive(survey.StartDay, survey.EndDay))
                        return Reply.Refuse(404, "WS32", "This survey is closed.");
                    if (m.SurveyEntries.ContainsKey(id))
                        return Reply.Refuse(409, "WS42", "You have already answered this survey.");
                    if (survey.Questions.Any(q => string.IsNullOrWhiteSpace(answers.FirstOrDefault(a => a.QuestionNo == q.QuestionNo)?.Answer)))
                        return Reply.Refuse(400, "WS58", "Every question needs an answer.");
                    m.SurveyEntries[id] = answers;
                    Charge(m, survey.PointsAwarded, "Survey: " + survey.SurveyName);
                    return Reply.Done($"Thank you: {survey.PointsAwarded:n0} points have been added.");
                });
            });
            v1.MapGet("/competitions", (int? competitionType, int? maxNo) =>
            {
                lock (_state)
                    return Reply.Json(Take(_state.Competitions.Where(c => (competitionType ?? 0) == 0 || c.CompetitionTypeId == competitionType), maxNo).Select(c => new
                    {
                        c.CompetitionId, WinnerId = 0, c.PointsCost, PointsEarn = c.PointsEarn.ToString(), c.CompetitionTypeId, c.CompetitionQuestionId,
                        c.CompetitionName, c.CompetitionHeading,
                        StartDate = LoyaltyState.Utc(_state.At(c.StartDay)), EndDate = LoyaltyState.Utc(_state.At(c.EndDay)),
                        c.CompetitionContent, c.CompetitionFindOutMore, c.CompetitionTermsConditions,
                        Claimed = "false", Enabled = "true", ThumbnailFilePath = c.AppImageFilePath, ImageFilePath = c.AppImageFilePath, FlashFilePath = (string)null,
                        c.AppImageFilePath, Comments = (string)null, c.CompetitionType,
                        CompetitionQuestion = new { c.QuestionDescription, c.QuestionAnswers },
                    }));
            });
            v1.MapPost("/competitions/{id:int}/members/{uid}/entry", async (HttpContext http, int id, string uid) =>
            {
                var entry = await Body<EntryBody>(http) ?? new EntryBody();
                return ForMember(http, uid, m =>
                {
                    var competition = _state.Competitions.FirstOrDefault(c => c.CompetitionId == id);
                    if (competition == null)
                        return Reply.Refuse(404, "WS68", "There is no such competition.");
                    var now = DateTime.UtcNow;
                    if (now <= _state.At(competition.StartDay) || now >= _state.At(competition.EndDay))
                        return Reply.Refuse(400, "WS32", "This competition is not open.");
                    var skill = competition.QuestionAnswers.Count > 0;
                    if (skill && competition.QuestionAnswers.All(a => a.AnswerID != entry.AnswerId))
                        return Reply.Refuse(400, "WS68", "Choose one of the answers.");
                    var plays = Math.Max(1, entry.TotalPlays);
                    var cost = plays * competition.PointsCost;
                    if (m.Points < cost)
                        return Reply.Refuse(400, "WS16", $"{cost:n0} points are needed; you have {m.Points:n0}.");
                    Charge(m, plays * competition.PointsEarn - cost, "Competition: " + competition.CompetitionName);
                    m.CompetitionEntries.AddRange(Enumerable.Repeat(id, plays));
                    return Reply.Done(!skill ? "You have been entered into the draw."
                        : entry.AnswerId == competition.CorrectAnswerId ? "Congratulations! You have been entered into the draw."
                        : "Sorry, that answer is not correct.");
                });
            });

            // Messages, orders, stores, email
            v1.MapGet("/Communications/Members/{uid}", (HttpContext http, string uid) => ForMember(http, uid, m => Reply.Json(
                m.Messages.OrderByDescending(x => x.Day).Select(x => new
                {
                    x.CommunicationId, x.Subject, Message = x.Message ?? "", DateCreated = LoyaltyState.Utc(_state.At(x.Day)), x.Read,
                }))));
            v1.MapGet("/orders/Members/{uid}", (HttpContext http, string uid) => ForMember(http, uid, m => Reply.Json(
                m.Orders.OrderByDescending(o => o.Day).Select(o => new
                {
                    o.OrderId, StoreName = _state.FindStore(o.StoreId)?.StoreDisplayName ?? "", o.TransactionRef,
                    TransDate = LoyaltyState.Utc(_state.At(o.Day)), o.OrderPoints, o.Prepaid, o.TotalValue, o.NumBasketItems,
                }))));
            v1.MapGet("/partners/stores", (int? countyId, int? countryId) =>
            {
                lock (_state)
                    return Reply.Json(_state.Stores.Where(s => (countyId ?? 0) == 0 || s.CountyId == countyId).Where(s => (countryId ?? 0) == 0 || s.CountryId == countryId));
            });
            v1.MapPost("/partners/Members/{uid}/SendEmail", async (HttpContext http, string uid) =>
            {
                var email = await Body<EmailBody>(http);
                return ForMember(http, uid, m =>
                {
                    if (string.IsNullOrWhiteSpace(email?.BodyMessage))
                        return Reply.Refuse(400, "WS58", "The message is empty.");
                    if (!IsEmail(email.EmailAddressTo))
                        return Reply.Refuse(400, "WS40", "Invalid email address.");
                    Send(m, m.Email, email.EmailAddressTo.Trim(), email.BodyMessage, email.TransTypeId);
                    return Reply.Json(new { Success = true });
                });
            });

            // Custom fields and access identifiers
            v1.MapGet("/Customfields/Stores/{storeId}", (string storeId) =>
            {
                lock (_state)
                    return !int.TryParse(storeId, out var id) || _state.FindStore(id) == null
                        ? Reply.Refuse(404, "WS68", "There is no such store.")
                        : Reply.Json(_state.CustomFields.Select(f => CustomFieldJson(f, null)));
            });
            v1.MapGet("/Customfields/Members/{uid}", (HttpContext http, string uid) =>
                ForMember(http, uid, m => Reply.Json(_state.CustomFields.Select(f => CustomFieldJson(f, m)))));
            v1.MapPost("/Customfields/Members/{uid}/Answer", async (HttpContext http, string uid) =>
            {
                var answers = await Body<List<AnswerBody>>(http);
                return ForMember(http, uid, m => SaveAnswers(m, answers));
            });
            v1.MapPost("/AccessIdentifier/Members/{uid}", async (HttpContext http, string uid) =>
            {
                var request = await Body<AccessBody>(http);
                return ForMember(http, uid, m =>
                {
                    if (!Uri.TryCreate(request?.URL, UriKind.Absolute, out _))
                        return Reply.Refuse(400, "WS58", "A full URL is needed.");
                    if (!request.PermissionShared)
                        return Reply.Refuse(403, "WS42", "Sharing was not permitted.");
                    var identifier = Guid.NewGuid().ToString("N");
                    _state.AccessIdentifiers[identifier] = request.URL;
                    return Reply.Json(new
                    {
                        Success = true, Message = "Access identifier created.", ErrorCode = (string)null, ErrorMessage = (string)null,
                        AccessIdentifier = identifier, ExpiryDateTime = LoyaltyState.UtcZ(DateTime.UtcNow.AddMinutes(10)),
                    });
                });
            });
        }

        static Token TokenOf(HttpContext http) => (Token)http.Items[nameof(Token)];

        static async Task<T> Body<T>(HttpContext http) where T : class
        {
            try { return await JsonSerializer.DeserializeAsync<T>(http.Request.Body, LoyaltyState.Json); }
            catch (JsonException) { return null; }
        }

        /// <summary>
        /// Runs a member call under the state's lock. A member token works only for its own member; a
        /// client token (taken once the member's has expired) works for the member named in the path.
        /// </summary>
        IResult ForMember(HttpContext http, string uid, Func<Member, IResult> call)
        {
            var tokenMember = TokenOf(http).MemberUId;
            lock (_state)
            {
                if (tokenMember != null && tokenMember != uid)
                    return Reply.Refuse(403, "WS30", "This token belongs to another member.");
                var member = _state.FindByUId(uid);
                return member == null ? Reply.Refuse(404, "WS30", "Invalid Account Id.") : call(member);
            }
        }

        static bool IsEmail(string text) => text != null && Regex.IsMatch(text.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        /// <summary>1 email, 2 card number, 3 mobile: null when the value is usable by this member.</summary>
        IResult CheckIdentity(int identityTypeId, string text, string memberUId)
        {
            text = text?.Trim();
            var others = _state.Members.Where(m => m.MemberUId != memberUId);
            switch (identityTypeId)
            {
                case 1:
                    if (!IsEmail(text))
                        return Reply.Refuse(400, "WS15", "Invalid email address.");
                    if (others.Any(m => string.Equals(m.Email, text, StringComparison.OrdinalIgnoreCase)))
                        return Reply.Refuse(409, "WS13", "This email address is already registered.");
                    return null;
                case 2:
                    if (!_state.IsValidCard(text))
                        return Reply.Refuse(400, "WS61", "This card number is not valid.");
                    if (others.Any(m => m.CardNum == text))
                        return Reply.Refuse(409, "WS59", "This card is already registered.");
                    return null;
                case 3:
                    if (!Regex.IsMatch(text ?? "", @"^\+?[0-9]{7,15}$"))
                        return Reply.Refuse(400, "WS18", "This mobile number can't be used.");
                    if (others.Any(m => m.MobileNum == text))
                        return Reply.Refuse(409, "WS45", "This mobile number is already registered.");
                    return null;
                default:
                    return Reply.Refuse(400, "WS58", "Unknown identity type.");
            }
        }

        IResult Register(MemberBody body)
        {
            if (body == null || string.IsNullOrWhiteSpace(body.FirstName) || string.IsNullOrEmpty(body.Password))
                return Reply.Refuse(400, "WS58", "A first name, an email address and a password are needed.");
            lock (_state)
            {
                var card = body.LoyaltyCardNum?.Trim();
                var refusal = CheckIdentity(1, body.Email, null)
                    ?? (string.IsNullOrEmpty(card) ? null : CheckIdentity(2, card, null))
                    ?? (string.IsNullOrWhiteSpace(body.MobileNum) ? null : CheckIdentity(3, body.MobileNum, null));
                if (refusal != null)
                    return refusal;

                var member = new Member
                {
                    MemberUId = Guid.NewGuid().ToString(),
                    Email = body.Email.Trim(),
                    Password = body.Password,
                    CardNum = string.IsNullOrEmpty(card) ? _state.NewCardNumber() : card,
                    // Type 4 asks for a plastic card to be sent; otherwise a new card lives in the app.
                    IsVirtualCard = string.IsNullOrEmpty(card) && body.RegistrationType != 4,
                };
                Apply(member, body);
                member.Messages.Add(new MemberMessage
                {
                    CommunicationId = _state.Members.SelectMany(m => m.Messages).Select(x => x.CommunicationId).DefaultIfEmpty(0).Max() + 1,
                    Subject = "Welcome",
                    Message = $"<p>Hi {member.FirstName}, welcome aboard. Your card number is {member.CardNum}.</p>",
                    Day = (DateTime.UtcNow - _state.LoadedUtc).TotalDays,
                });
                _state.Members.Add(member);
                return Reply.Json(new { Success = true, Message = "Member registered.", ErrorCode = (string)null, member.MemberUId, CardNo = member.CardNum }, 201);
            }
        }

        /// <summary>Sets what the body carries; the app sends " " for a value it clears, and 0 for no choice.</summary>
        static void Apply(Member m, MemberBody b)
        {
            static string Text(string value, string held) => value == null ? held : value.Trim() == "" ? null : value.Trim();
            static int? Choice(int? value, int? held) => value == null ? held : value == 0 ? null : value;

            m.FirstName = Text(b.FirstName, m.FirstName);
            m.LastName = Text(b.LastName, m.LastName);
            m.DateOfBirth = Text(b.DateOfBirth, m.DateOfBirth);
            m.HouseName = Text(b.HouseName, m.HouseName);
            m.AddressLine1 = Text(b.AddressLine1, m.AddressLine1);
            m.AddressLine2 = Text(b.AddressLine2, m.AddressLine2);
            m.Town = Text(b.City ?? b.Town, m.Town);
            m.PostCode = Text(b.PostCode, m.PostCode);
            m.MobileNum = Text(b.MobileNum, m.MobileNum);
            m.StoreId = Choice(b.StoreId, m.StoreId);
            m.Gender = Choice(b.Gender, m.Gender);
            m.Title = Choice(b.Title, m.Title);
            m.County = Choice(b.Province ?? b.County, m.County);
            m.Country = Choice(b.Country, m.Country);
            m.MobileNumCountryId = Choice(b.MobileNumCountryId, m.MobileNumCountryId);
            m.SMSOptIn = b.SMSOptIn ?? m.SMSOptIn;
            m.EmailOptIn = b.EmailOptIn ?? m.EmailOptIn;
            m.PostOptIn = b.PostOptIn ?? m.PostOptIn;
            m.InAppOptIn = b.InAppOptIn ?? m.InAppOptIn;
            m.HomeHeatOil = b.HomeHeatOil ?? m.HomeHeatOil;
            m.IsEmployee = b.IsEmployee ?? m.IsEmployee;
            m.TandCAgreed = b.TandCAgreed ?? m.TandCAgreed;
        }

        /// <summary>The 2023-09-20 version names Town City and County Province, and has no HouseName.</summary>
        Dictionary<string, object> MemberInfo(Member m, bool version2023)
        {
            var info = new Dictionary<string, object>
            {
                ["FirstName"] = m.FirstName, ["LastName"] = m.LastName, ["IsRegistered"] = true, ["DateOfBirth"] = m.DateOfBirth,
                ["Gender"] = m.Gender, ["Title"] = m.Title, ["AddressLine1"] = m.AddressLine1, ["AddressLine2"] = m.AddressLine2,
                ["PostCode"] = m.PostCode, ["StoreId"] = m.StoreId, ["IsMemberLoginCreated"] = true, ["Country"] = m.Country,
                ["HomeHeatOil"] = m.HomeHeatOil, ["IsEmployee"] = m.IsEmployee, ["PartnersOptIn"] = false, ["SMSOptIn"] = m.SMSOptIn,
                ["EmailOptIn"] = m.EmailOptIn, ["PostOptIn"] = m.PostOptIn, ["InAppOptIn"] = m.InAppOptIn, ["ResearchOptIn"] = false,
                ["TandCAgreed"] = m.TandCAgreed, ["MobileNumCountryId"] = m.MobileNumCountryId, ["MobileNum"] = m.MobileNum,
                ["HomeNum"] = null, ["WorkNum"] = null, ["Email"] = m.Email,
                ["LoyaltyBalance"] = (decimal)m.Points, ["LinkedPointsBalance"] = 0m, ["SpendBalance"] = m.SpendBalance,
            };
            if (version2023)
            {
                info["City"] = m.Town;
                info["Province"] = m.County;
            }
            else
            {
                info["HouseName"] = m.HouseName;
                info["Town"] = m.Town;
                info["County"] = m.County;
            }
            return info;
        }

        /// <summary>Changes the balance and keeps the change as an order, so it shows among the transactions.</summary>
        void Charge(Member m, int points, string what)
        {
            m.Points += points;
            m.Orders.Add(new Order
            {
                OrderId = _state.Members.SelectMany(x => x.Orders).Select(o => o.OrderId).DefaultIfEmpty(0).Max() + 1,
                StoreId = m.StoreId ?? _state.Settings.StoreId,
                TransactionRef = what,
                Day = (DateTime.UtcNow - _state.LoadedUtc).TotalDays,
                OrderPoints = points,
            });
        }

        void Send(Member m, string from, string to, string body, int transTypeId) =>
            _state.Emails.Add(new SentEmail { MemberUId = m.MemberUId, From = from, To = to, Body = body, TransTypeId = transTypeId, SentUtc = DateTime.UtcNow });

        static IEnumerable<T> Take<T>(IEnumerable<T> items, int? maxNo) => maxNo > 0 ? items.Take(maxNo.Value) : items;

        /// <summary>Live rewards (or donations) this member has not used up; sort order 1 = by name, 2 = by points.</summary>
        IEnumerable<Reward> Available(Member m, List<Reward> list, int? maxNo, string sortOrder)
        {
            var live = list.Where(r => _state.IsLive(r.StartDay, r.EndDay) && (r.MaxUnits == 0 || m.Redeemed.Count(id => id == r.Id) < r.MaxUnits));
            live = sortOrder == "1" ? live.OrderBy(r => r.Name) : sortOrder == "2" ? live.OrderBy(r => r.PointsCost) : live;
            return Take(live, maxNo).ToList();
        }

        IResult Spend(Member m, List<Reward> list, int id, Func<Reward, string, IResult> reply)
        {
            var reward = list.FirstOrDefault(r => r.Id == id);
            if (reward == null || !_state.IsLive(reward.StartDay, reward.EndDay))
                return Reply.Refuse(404, "WS32", "This is not available now.");
            if (reward.MaxUnits > 0 && m.Redeemed.Count(r => r == id) >= reward.MaxUnits)
                return Reply.Refuse(409, "WS68", "You have already taken all you may of this.");
            if (m.Points < reward.PointsCost)
                return Reply.Refuse(400, "WS16", $"{reward.PointsCost:n0} points are needed; you have {m.Points:n0}.");
            Charge(m, -reward.PointsCost, reward.Name);
            m.Redeemed.Add(id);
            return reply(reward, Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant());
        }

        IEnumerable<Offer> CurrentOffers(int storeId, string offerClass) => _state.Offers.Where(o =>
            _state.IsLive(o.StartDay, o.EndDay)
            && (o.StoreIds.Count == 0 || o.StoreIds.Contains(storeId))
            && (string.IsNullOrEmpty(offerClass) || o.OfferClass == offerClass)).ToList();

        Dictionary<string, object> OfferJson(Offer o) => new Dictionary<string, object>
        {
            ["OfferId"] = o.OfferId, ["OfferTypeId"] = o.OfferTypeId, ["OfferText"] = o.OfferText,
            ["StartDate"] = LoyaltyState.Utc(_state.At(o.StartDay)), ["EndDate"] = LoyaltyState.Utc(_state.At(o.EndDay)),
            ["ImageLocation"] = o.ImageLocation, ["FindOutMore"] = o.FindOutMore, ["OfferClass"] = o.OfferClass,
            ["NboText"] = o.NboText, ["Amount"] = o.Amount, ["PointsCost"] = o.PointsCost,
        };

        static OfferProgress Progress(Member m, int offerId)
        {
            if (!m.Offers.TryGetValue(offerId, out var progress))
                m.Offers[offerId] = progress = new OfferProgress();
            return progress;
        }

        /// <summary>The member's stamps or reserved units, and the free items not yet expired.</summary>
        object OfferDetails(Offer o, Member m)
        {
            m.Offers.TryGetValue(o.OfferId, out var progress);
            var expiries = (progress?.FreeItemDays ?? new List<double>()).Select(_state.At).Where(d => d > DateTime.UtcNow).OrderBy(d => d).ToList();
            return new
            {
                o.Multiple, o.OfferDiscount, o.MaxUnits, o.SkusTypeId, o.DiscountTypeId, o.MaxDayTakeup, o.OfferMsg,
                UnitsEarned = progress?.UnitsEarned ?? 0,
                FreeItemsAvailable = new { FreeItems = expiries.Count, ExpiryDates = expiries.Select(LoyaltyState.UtcZ).ToList() },
            };
        }

        /// <summary>A field, with this member's answer when a member is given: text, or the options chosen.</summary>
        static object CustomFieldJson(CustomField f, Member m)
        {
            string answer = null;
            m?.CustomAnswers.TryGetValue(f.CustomFieldId, out answer);
            var chosen = f.CustomFieldType == 1 || answer == null ? null : f.Options.Where(o => answer.Split(',').Contains(o.OptionId.ToString())).ToList();
            return new
            {
                f.CustomFieldId, f.CustomFieldText, f.CustomFieldType, f.CustomFieldCompulsory,
                CustomFieldAnswer = chosen == null ? answer : string.Join(", ", chosen.Select(o => o.OptionDescription)),
                CustomFieldAnswers = m == null ? f.Options : chosen ?? new List<CustomFieldOption>(),
            };
        }

        IResult SaveAnswers(Member m, List<AnswerBody> answers)
        {
            if (answers == null || answers.Count == 0)
                return Reply.Refuse(400, "WS58", "No answers were sent.");
            var saved = new Dictionary<int, string>();
            foreach (var answer in answers)
            {
                var field = _state.CustomFields.FirstOrDefault(f => f.CustomFieldId == answer.CustomFieldId);
                if (field == null)
                    return Reply.Refuse(400, "WS68", $"There is no custom field {answer.CustomFieldId}.");
                if (field.CustomFieldType == 1)
                {
                    if (field.CustomFieldCompulsory && string.IsNullOrWhiteSpace(answer.CustomFieldAnswer))
                        return Reply.Refuse(400, "WS58", $"{field.CustomFieldText} needs an answer.");
                    saved[field.CustomFieldId] = answer.CustomFieldAnswer?.Trim();
                    continue;
                }
                var ids = (answer.CustomFieldAnswers ?? new List<CustomFieldOption>()).Select(o => o.OptionId).Distinct().ToList();
                if (ids.Any(id => field.Options.All(o => o.OptionId != id)) || (field.CustomFieldType == 2 && ids.Count > 1)
                    || (field.CustomFieldCompulsory && ids.Count == 0))
                    return Reply.Refuse(400, "WS58", $"{field.CustomFieldText}: choose from its options.");
                saved[field.CustomFieldId] = string.Join(",", ids);
            }
            foreach (var answer in saved)
                m.CustomAnswers[answer.Key] = answer.Value;
            return Reply.Json(new { Success = true });
        }
    }
}
