/*
 * Holds one benefit line of a plan: code, name, text and a deductible marker.
 */
namespace GARVADEX.BrokerApp.Models
{
    public class UIBenefitModel
    {
        public int PlanId { get; set; }
        public string BenefitCode { get; set; }
        public string BenefitName { get; set; }
        public string BenefitText { get; set; }
        public string DeductibleApply { get; set; }
    }
}
