/*
 * A gender option and a list of them. Genders.Items builds its collection on the first read,
 * seeded with one entry of id 0 and empty text, and returns that same collection on every later
 * read.
 */
namespace AppDomain.Models
{
    public class Gender
	{
	    public int GenderId { get; set; }
	    public string GenderText { get; set; }
    }

    public class Genders
    {
        private System.Collections.ObjectModel.ObservableCollection<Gender> _genderItems;

        public System.Collections.ObjectModel.ObservableCollection<Gender> Items
            => _genderItems ?? (_genderItems = new System.Collections.ObjectModel.ObservableCollection<Gender>
            {
                new Gender
                {
                    GenderId = 0,
                    GenderText = ""
                }
            });
    }
}
