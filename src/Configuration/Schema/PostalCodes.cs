/*
 * Maps a row of the SQLite PostalCodes table, linking a zip code to its state code and name and to
 * its county code and name.
 */
using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    [Table("PostalCodes")]
    public class PostalCodes
    {
        public int Id { get; set; }

        public string ZipCode { get; set; }

        public string StateCode { get; set; }

        public string StateName { get; set; }

        public string CountyCode { get; set; }

        public string County { get; set; }
    }
}
