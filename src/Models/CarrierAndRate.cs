/*
 * Holds one carrier's result for display: its ids, order and paging index, logo and networks,
 * premium and cost figures kept as strings, and the carrier's plans.
 */
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    public class CarrierAndRate
    {
        public int CarrierId { get; set; }
        public int PagingIndex { get; set; }
        public string CarrierName { get; set; }
        public string OrionCarrierId { get; set; }
        public int QuotingBundle { get; set; }
        public int Order { get; set; }
        public string CarrierLogo { get; set; }
        public List<object> Network { get; set; }       
        public string MonthlyPremium { get; set; }
        public string EmployerContribution { get; set; }
        public string LowestCostBasedOn { get; set; }
        public string HighestCostBasedOn { get; set; }
        public string EffectiveDate { get; set; }
        /// <summary>
        /// Plans is a field, not a property, and has no initializer, so it is null until assigned.
        /// </summary>
        public IEnumerable<PlanModel> Plans;
        public string MetalRangeLable { get; set; }
        public string BenfitType { get; set; }
    }
}
