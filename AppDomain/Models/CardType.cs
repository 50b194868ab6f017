/*
 * SQLite table of card types, each with a number and a name; Id is assigned on insert.
 */
using SQLite;

namespace AppDomain.Models
{
    public class CardType
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
    }
}
