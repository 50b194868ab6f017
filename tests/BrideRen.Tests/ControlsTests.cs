/*
 * Tests the entry behaviours and the home-menu repeater, built directly in code without the phone
 * harness. Each behaviour is attached to a bare entry; the test then sets Text and reads the
 * behaviour's IsValid, a shared flag or the cut text. The repeater test edits its ItemsSource and
 * then swaps it, checking the grid's columns and children.
 */
using System.Collections.ObjectModel;
using System.Linq;
using AppDomain.Behaviours;
using AppDomain.Controls;
using AppDomain.Models;
using Xamarin.Forms;
using Xunit;

namespace BrideRen.Tests
{
    // The validators colour the text from the app's resources; with no app running that step fails
    // and is logged, after IsValid is set.
    public class EntryBehaviourTests : OnNewDevice
    {
        [Fact]
        public void EmailNeedsOneAtAndADottedDomainWithoutSpaces()
        {
            var entry = new BaseEntry();
            var email = new EmailValidationBehavior();
            entry.Behaviors.Add(email);

            // Each pair is a text and whether it should pass. The empty text counts as valid, and
            // passing the text as the message names the failing case.
            foreach (var (text, valid) in new[] { ("ann.byrne@mail.ie", true), ("ann@mail", false), ("ann byrne@mail.ie", false), ("ann@@mail.ie", false), ("", true) })
            {
                entry.Text = text;
                Assert.True(email.IsValid == valid, text);
            }
        }

        [Fact]
        public void MobileNumbersAreDigitsOnlyAndTheResultReachesTheFormFlag()
        {
            var entry = new BaseEntry();
            // With this EntryType the result is also written to the static
            // Constants.RegisterMobileValid. That flag is shared, which is why the tests run one
            // at a time.
            var number = new NumberValidatorBehavior { EntryType = "mobileno_reg" };
            entry.Behaviors.Add(number);

            // The plus sign and the space make this invalid, and the shared flag follows.
            entry.Text = "+353 87";
            Assert.False(number.IsValid);
            Assert.False(Constants.RegisterMobileValid);

            entry.Text = "35387";
            Assert.True(Constants.RegisterMobileValid);
        }

        [Fact]
        public void TextIsCutToMaxLength()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new MaxLengthBehavior { MaxLength = 5 });

            // Text longer than MaxLength is cut back to its first five characters.
            entry.Text = "123456789";

            Assert.Equal("12345", entry.Text);
        }
    }

    /// <summary>
    /// Needs no data folder, so it does not derive from OnNewDevice.
    /// </summary>
    public class HomeMenuRepeaterTests
    {
        [Fact]
        public void EachItemGetsAColumnAndTheRowFollowsItsCollection()
        {
            var row = new ObservableCollection<HomeMenuItem> { new HomeMenuItem { SeqNo = 1 }, new HomeMenuItem { SeqNo = 2 } };
            var repeater = new HomeMenuRepeater { ItemTemplate = new DataTemplate(typeof(Label)), ItemsSource = row };

            Assert.Equal(2, repeater.ColumnDefinitions.Count);
            // Each child is placed in the column equal to its index.
            Assert.Equal(new[] { 0, 1 }, repeater.Children.Select(Grid.GetColumn));
            Assert.Equal(row, repeater.Children.Select(v => v.BindingContext));

            // Adding to the collection adds a child without ItemsSource being set again, so the
            // repeater follows the collection's changes.
            row.Add(new HomeMenuItem { SeqNo = 3 });
            Assert.Equal(3, repeater.Children.Count);

            row.Clear();
            repeater.ItemsSource = new ObservableCollection<HomeMenuItem> { new HomeMenuItem { SeqNo = 4 } };
            Assert.Equal(4, ((HomeMenuItem)repeater.Children.Single().BindingContext).SeqNo);
            // After a new collection is set, only its item remains and the columns shrink to match
            // it.
            Assert.Single(repeater.ColumnDefinitions);
        }
    }
}
