/*
 * Maps a row of the SQLite SicCode table, pairing a Code string with its Description.
 */
using SQLite;

namespace GARVADEX.BrokerApp.Configuration.Schema
{
    [Table("SicCode")]
    public class SicCode
    {
        public int Id { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }
    }
}
