/*
 * Wraps a list of pending items in a single root object.
 */
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    public class RootPendingItemModel
    {
        public List<PendingItemModel> PendingItems { get; set; }
    }
}
