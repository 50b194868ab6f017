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
}
