/*
 * SQLite row for one intro screen: sequence number, image, and header and detail text, each with
 * its own visibility flag.
 */
using SQLite;

namespace AppDomain.Models
{
	public class Intro
	{
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public int SeqNo { get; set; }
        public string ImageSource { get; set; }
        public bool IsImageVisible { get; set; }

        public string HeaderText { get; set; }
        public string DetailText { get; set; }
        public bool IsHeaderVisible { get; set; }
        public bool IsDetailVisible { get; set; }
    }
}
