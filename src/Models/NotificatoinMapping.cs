/*
 * Records one device-token registration for a user, with OS, notification type, active flag and
 * timestamps.
 */
using System;

namespace GARVADEX.BrokerApp.Models
{
    public class NotificatoinMapping
    {
        public int Id { get; set; }
        public string OS { get; set; }
        public string Token { get; set; }
        public int UserId { get; set; }
        public string NotificationType { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// Nullable, so it can stay unset, unlike the required CreatedDate.
        /// </summary>
        public DateTime? UpdatedDate { get; set; }
    }
}
