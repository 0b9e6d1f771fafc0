/*
 * Pairs comment text with the string ID of a pending item.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class PendingItemCommentRequest
    {
        public int Id { get; set; }
        public string PendingItemId { get; set; }
        public string CommentText { get; set; }
    }
}
