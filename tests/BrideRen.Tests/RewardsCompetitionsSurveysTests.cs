/*
 * Exercises the rewards, competitions and surveys pages for the seeded member, checking each
 * outcome against the server's held record as well as the dialogs shown. Several tests change
 * server state while a page is open, such as points, redemptions, competition end days and survey
 * entries, as another device would. This leaves the server, not the page, to refuse the request.
 * The seeded balance is 1250 points, as the unchanged total in the competition refusal test shows,
 * and the other totals are traced from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrideRen.Resources;
using BrideRen.ViewModels;
using BrideRen.Views;
using Xunit;

namespace BrideRen.Tests
{
    public class RewardsCompetitionsSurveysTests : OnPhone
    {
        [Fact]
        public void RedeemingARewardTakesItsCostFromTheMembersPoints()
        {
            LogIn();
            Phone.Tap("Rewards");
            Phone.Tap("5 Euro Fuel Voucher");
            Phone.Tap("Redeem for 500 points");
            Phone.Answer("OK");

            Assert.StartsWith("You have redeemed 5 Euro Fuel Voucher", Phone.Dialog.Message);
            Phone.Answer("OK");
            // Worked through: the seeded 1250 points less the 500-point cost gives 750.
            Assert.Equal(750, Held.Points);
            // Only the redeemed reward's id is recorded on the member.
            Assert.Equal(new[] { 202 }, Held.Redeemed);
            // The page's own member balance is refreshed too, not just the server's.
            Assert.Equal(750, Assert.IsType<RewardsViewModel>(Assert.IsType<Rewards>(Phone.Page).BindingContext).TheMember.PointsBalance);
        }

        [Fact]
        public void ARewardTheMemberCantAffordOrMayNoLongerTakeIsRefusedAndNothingIsCharged()
        {
            LogIn();
            Phone.Tap("Rewards");
            Phone.Tap("Weekend Hamper");
            Phone.Tap("Redeem for 5,000 points");
            // No confirmation dialog appears for the 5,000-point reward, so it is refused before
            // the server is asked.
            Assert.Null(Phone.Dialog);

            Phone.Back();
            Phone.Tap("Premium Car Wash");
            // Two redemptions are added on the server behind the page's back, so only the server
            // can refuse the third.
            Held.Redeemed.AddRange(new[] { 203, 203 }); // its limit of 2, taken on another device
            Phone.Tap("Redeem for 800 points");
            Phone.Answer("OK");
            Assert.Equal("You have already taken all you may of this.", Phone.Dialog.Message);
            Phone.Answer("OK");

            // The page still shows the old balance, so the server, not the page, refuses the
            // 800-point redemption.
            Held.Points = 100; // spent elsewhere while the page is open
            Phone.Tap("Redeem for 800 points");
            Phone.Answer("OK");
            Assert.Equal(RewardsResources.RewardErrorMessage, Phone.Dialog.Message);
            Phone.Answer("OK");
            // Nothing was charged: the balance and the two earlier redemptions are unchanged.
            Assert.Equal(100, Held.Points);
            Assert.Equal(2, Held.Redeemed.Count);
        }

        [Fact]
        public void TheRewardsAreFilteredByCategoryAndByPointsAndTheCategoriesFollowThePoints()
        {
            LogIn();
            Phone.Tap("Rewards");
            var rewards = Assert.IsType<RewardsViewModel>(Phone.Page.BindingContext);

            Phone.Tap("FILTER BY CATEGORY");
            Phone.Answer("Food & Drink");
            // The category and points filters apply together; the points choice narrows the
            // category's list.
            Assert.Equal(new[] { "Free Coffee", "Weekend Hamper" }, rewards.RewardsFiltered.Select(r => r.Name));

            Phone.Tap("FILTER BY POINTS");
            Phone.Answer("1000+");
            Assert.Equal(new[] { "Weekend Hamper" }, rewards.RewardsFiltered.Select(r => r.Name));

            Phone.Tap("FILTER BY CATEGORY");
            // The offered categories now hold only those among rewards that pass the points
            // filter, between All and Cancel.
            Assert.Equal(new[] { "All", "Food & Drink", "Cancel" }, Phone.Dialog.Buttons);
            Phone.Answer("Cancel");
        }

        [Fact]
        public void EnteringCompetitionsIsRecordedAndCharged()
        {
            LogIn();
            Phone.Tap("Competitions");
            Assert.DoesNotContain(Phone.Items, i => i.Text.Contains("Spring giveaway"));

            Phone.Tap("Weekend away");
            Phone.Tap("Play for 200 points");
            Phone.Answer("OK");
            Assert.Equal(CompetitionsResources.PlaySuccessMessage, Phone.Dialog.Message);
            Phone.Answer("OK");

            Phone.Back();
            Phone.Tap("Win a year's fuel");
            Assert.Contains(Phone.Items, i => i.Text == CommonResources.TAndC);
            Phone.Tap("Play for 100 points");
            // This competition asks a question after Next; the answer picked decides whether the
            // result message holds the success keyword.
            Phone.Answer("Next");
            Phone.Answer("Dublin");
            Assert.Contains(CompetitionsResources.PlaySuccessKeyWord, Phone.Dialog.Message);
            // A win also starts the success sound, checked through the media player's record of
            // started sources.
            Assert.Contains(Android.Media.MediaPlayer.Started, p => p.DataSource.EndsWith("Competition_Success.mp3"));
            Phone.Answer("OK");

            Phone.Tap("Play for 100 points");
            Phone.Answer("Next");
            Phone.Answer("Cork");
            Assert.DoesNotContain(CompetitionsResources.PlaySuccessKeyWord, Phone.Dialog.Message);
            Phone.Answer("OK");
            Phone.Back();

            Assert.IsType<Competitions>(Phone.Page);
            // Worked through: 1250 less 200 and two 100-point entries gives 850, shown as the page
            // title.
            Assert.Equal("850 points", Phone.Page.Title);
            // Entries are recorded in the order played, the losing one included.
            Assert.Equal(new[] { 502, 501, 501 }, Held.CompetitionEntries);
            Assert.Equal(850, Held.Points);
        }

        [Fact]
        public void ACompetitionThatClosedOrWasWithdrawnWhileOpenIsRefusedWithItsOwnMessage()
        {
            LogIn();
            Phone.Tap("Competitions");
            Phone.Tap("Weekend away");
            // An end day in the past, set on the server while the page is open, makes the server
            // refuse the entry with its own message.
            Phone.Server.State.Competitions.Single(c => c.CompetitionId == 502).EndDay = -1;
            Phone.Tap("Play for 200 points");
            Phone.Answer("OK");
            Assert.Equal(ApiErrorsResources.WS32, Phone.Dialog.Message);
            Phone.Answer("OK");

            // Removing the competition entirely gives a different message from the closed case.
            Phone.Server.State.Competitions.RemoveAll(c => c.CompetitionId == 502);
            Phone.Tap("Play for 200 points");
            Phone.Answer("OK");
            Assert.Equal(ApiErrorsResources.WS68, Phone.Dialog.Message);
            Phone.Answer("OK");

            Assert.Empty(Held.CompetitionEntries);
            Assert.Equal(1250, Held.Points);

            // With the server shut down, opening another competition must not leave its view model
            // stuck busy.
            Phone.Server.DisposeAsync().AsTask().GetAwaiter().GetResult();
            Phone.Back();
            Phone.Tap("Bonus points draw");
            Assert.False(Assert.IsType<CompetitionViewModel>(Phone.Page.BindingContext).IsBusy);
        }

        [Fact]
        public void ASubmittedSurveyIsRecordedAndASecondEntryIsRefused()
        {
            LogIn();
            Phone.Tap("open the menu");
            Phone.Tap("Surveys");
            Assert.Contains(Phone.Items, i => i.Text == "Points Awarded: 25");
            Phone.Tap("Coffee tastes");
            AnswerEach("Black", "Colombian");
            Phone.Tap("Submit");
            Phone.Answer("OK");
            Phone.Answer("OK");

            // Answers are stored under the survey's id in the order they were typed.
            Assert.Equal(new[] { "Black", "Colombian" }, Held.SurveyEntries[402].Select(a => a.Answer));
            // Worked through: 1250 plus the 25 points the survey list showed gives 1275.
            Assert.Equal(1275, Held.Points);
            Assert.IsType<Surveys>(Phone.Page);
            // A submitted survey drops off the list.
            Assert.DoesNotContain(Phone.Items, i => i.Text == "Coffee tastes");

            Phone.Tap("Your last visit");
            // Any entry recorded for this survey, even an empty answer list, makes the server
            // refuse the submission, and no points are added.
            Held.SurveyEntries[401] = new List<LoyaltyApi.SurveyQuestion>(); // answered on another device meanwhile
            AnswerEach("Main Street", "5", "Nothing");
            Phone.Tap("Submit");
            Phone.Answer("OK");
            Assert.Equal(ApiErrorsResources.WS42, Phone.Dialog.Message);
            Phone.Answer("OK");
            Assert.Equal(1275, Held.Points);
        }

        void AnswerEach(params string[] answers)
        {
            // Fields are taken in page order and paired with answers by index, so there must be at
            // least as many fields as answers.
            var fields = Phone.Items.Where(i => i.Kind == "field").ToList();
            for (var i = 0; i < answers.Length; i++)
                Phone.Type(fields[i], answers[i]);
        }
    }
}
