/*
 * Links an underwriter and their email to a share link.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class ShareFileModel
    {
        public string Underwriter { get; set; }
        public string UnderwriterEmail { get; set; }
        public string SharefileLink { get; set; }
    }
}
