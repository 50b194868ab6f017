/*
 * SQLite row for a county, with its own auto key, a CountyId and a CountryId.
 */
using SQLite;

namespace AppDomain.Models
{
	public class County
	{
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int CountyId { get; set; }
        public string CountyText { get; set; }
        public int CountryId { get; set; }
    }
}
