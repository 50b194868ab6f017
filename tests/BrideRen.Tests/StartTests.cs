using BrideRen.ViewModels;
using BrideRen.Views;
using Xunit;

namespace BrideRen.Tests
{
    public class StartTests : OnPhone
    {
        [Fact]
        public void ANewInstallShowsTheIntroWhoseLogInButtonOpensTheLoginScreen()
        {
            Assert.IsType<Intro>(Phone.Page);

            Phone.Tap("Log in");
            Phone.Type("Email", Email);

            var login = Assert.IsType<Login>(Phone.Page);
            Assert.Equal(Email, Assert.IsType<LoginViewModel>(login.BindingContext).UserName);
        }
    }

    public class LoginTests : OnPhone
    {
        [Fact]
        public void AMemberLogsInAndReachesHomeWithTheirPoints()
        {
            LogIn();

            var home = Assert.IsType<HomeViewModel>(Assert.IsType<Home>(Phone.Page).BindingContext);
            Assert.Equal(Held.Points, home.TheMember.PointsBalance);
            Assert.Equal(Held.FirstName, Xamarin.Essentials.Preferences.Get("Forename", ""));

        }
    }
}
