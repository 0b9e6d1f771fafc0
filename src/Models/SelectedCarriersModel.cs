/*
 * Shapes the payload for saving carrier selections. PostCarriersRequestModel wraps
 * SelectedCarriersData, which holds an activity id, a quote reference and the list of per-carrier
 * SelectedCarriersModel entries.
 */
using System.Collections.Generic;
namespace GARVADEX.BrokerApp.Models
{
    public class SelectedCarriersModel
    {
        public int Id { get; set; }
        public int ActivityId { get; set; }
        public int CarrierId { get; set; }
        public string Carrier { get; set; }
        public string OrionCarrierId { get; set; }
        public int Order { get; set; }
        /// <summary>
        /// Typed as object, so any value passes through without a compile-time shape.
        /// </summary>
        public object SelectedNetworkModel { get; set; }
        public int BundleTypeId { get; set; }
        public object EffectiveDate { get; set; }
        public object LifeOptions { get; set; }
    }

    /// <summary>
    /// Holds only an Id, enough to reference the quote.
    /// </summary>
    public class Quote
    {
        public int Id { get; set; }
    }
    public class SelectedCarriersData
    {
        public int ActivityId { get; set; }
        public List<SelectedCarriersModel> SelectedCarriersModelList { get; set; }
        public object QuoteName { get; set; }
        public bool IsSaveExit { get; set; }
        public Quote Quote { get; set; }
    }

    /// <summary>
    /// The outer request. Its SelectedCarriersData carries the carrier list.
    /// </summary>
    public class PostCarriersRequestModel
    {
        public int Id { get; set; }
        public int QuoteId { get; set; }
        public object QuoteName { get; set; }
        public int QuoteTypeId { get; set; }
        public bool IsFinished { get; set; }
        public int ProductTypeId { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsLastDeliveredQuoteActivity { get; set; }
        public bool IsCurrentQuoteActivity { get; set; }
        public SelectedCarriersData SelectedCarriersData { get; set; }
    }


}
