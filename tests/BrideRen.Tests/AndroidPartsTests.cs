/*
 * Drives the Android renderers through the phone harness from OnPhone. Each test reaches a page by
 * tapping, or by pushing one on the UI thread, waits for the phone to go idle, then gets the
 * renderer of a Forms element with Screen.RendererOf and checks its native control. The tests
 * cover the login entries' keyboard actions, the curved button's drawable, the window brightness
 * while the card shows, and what Back does on Home.
 */
using System.Linq;
using Android.App;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using AppDomain.Controls;
using BrideRen.Droid.Renderers;
using BrideRen.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Color = Xamarin.Forms.Color;

namespace BrideRen.Tests
{
    public class AndroidPartsTests : OnPhone
    {
        [Fact]
        public void TheLoginEntriesGetTheirKeyboardActionsAndNextMovesToThePassword()
        {
            Phone.Tap("Log in");
            var login = Assert.IsType<Login>(Phone.Page);
            var email = Assert.IsType<BaseEntryRenderer>(Screen.RendererOf(login.FindByName<BaseEntry>("UserNameEntry")));
            var password = Assert.IsType<BaseEntryRenderer>(Screen.RendererOf(login.FindByName<BaseEntry>("PasswordEntry")));

            Assert.Equal((ImeAction.Next, "Next", null), (email.Control.ImeOptions, email.Control.ImeActionLabel, email.Control.Background));
            Assert.Equal((ImeAction.Done, "Done"), (password.Control.ImeOptions, password.Control.ImeActionLabel));

            // The editor action is raised on the UI thread, as a keyboard would raise it, and
            // WaitIdle lets the focus move finish before IsFocused is read.
            UiThread.Invoke(() => email.Control.OnEditorAction(ImeAction.Next));
            Phone.WaitIdle();

            Assert.True(password.Element.IsFocused);
        }

        [Fact]
        public void ACurvedButtonShownGetsARoundedBackgroundInItsColours()
        {
            var button = new CurvedButton { BackgroundColor = Color.Red, BorderColor = Color.Blue, Text = "Curved" };
            // The button is pushed modally on a page of its own so its renderer is built in the
            // live window; WaitIdle lets it finish before the background is read.
            UiThread.Invoke(() => Phone.Page.Navigation.PushModalAsync(new ContentPage { Content = button }));
            Phone.WaitIdle();

            var background = Assert.IsType<GradientDrawable>(((ButtonRenderer)Screen.RendererOf(button)).Control.Background);
            Assert.Equal((Color.Red.ToAndroid(), Color.Blue.ToAndroid()), (background.Color, background.StrokeColor));
            Assert.True(background.CornerRadius > 0);
        }

        [Fact]
        public void TheCardShowsAtFullBrightnessAndLeavingItGivesItBackToTheSystem()
        {
            LogIn();
            // The window is taken once, before the card opens, so both brightness checks read the
            // same Window.
            var window = Screen.Activity.Window;

            Phone.Tap("My Card");
            Assert.Equal(1f, window.Attributes.ScreenBrightness);

            Phone.Back();
            Assert.IsType<Home>(Phone.Page);
            // A brightness below zero is Android's "no override" value, so the system's own
            // brightness applies again.
            Assert.True(window.Attributes.ScreenBrightness < 0);
        }

        [Fact]
        public void BackOnHomeClosesTheApp()
        {
            LogIn();

            Phone.Back();

            Assert.True(Screen.Activity.IsFinishing);
        }
    }
}
