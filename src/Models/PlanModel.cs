/*
 * Describes one plan as the quoting side sees it: identifiers from several systems, benefit type,
 * rating-rule switches, names, network and deductible details, quotability flags, and lists of
 * benefits and employee rates. It is a pure data holder with no logic, and every property is an
 * auto-property.
 */
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    public class PlanModel
    {
        public int NQSPlanId { get; set; }
        public string CarrierPlanId { get; set; }
        public string OrionPlanId { get; set; }
        public string RollToOrionPlanId { get; set; }
        public int RatingCategory { get; set; }
        public int BenefitTypeId { get; set; }
        public string BenefitType { get; set; }
        public string OrionCarrierId { get; set; }
        public bool IsAvailableForOOS { get; set; }
        public bool InStateRatingByEE { get; set; }
        public bool TobaccoRuleEnabled { get; set; }
        public bool LemonTwistRuleEnabled { get; set; }
        public bool ErRatingWithEmpEligibilityRuleEnabled { get; set; }
        public bool MartiniRatingRuleEnabled { get; set; }
        public bool ProductAvailabilityForInStateWithErZipCodeRuleEnabled { get; set; }
        public bool ProductAvailabilityForOOSWithErZipCodeRuleEnabled { get; set; }
        public bool OOSRatingByEE { get; set; }
        public string PlanName { get; set; }
        public string PlanMediumName { get; set; }
        public string PlanLongName { get; set; }
        public string NetworkName { get; set; }
        public decimal Deductible { get; set; }
        public bool IsCustomQuotable { get; set; }
        public bool IsEmployeeChoiceQuotable { get; set; }
        public bool IsSummaryQuotable { get; set; }
        public bool IsHSAPlan { get; set; }
        public bool IsPlanProtected { get; set; }
        public bool CalculateEmployeeAgeAsOfJanuartyFirst { get; set; }
        /// <summary>
        /// RollToPlans, Benefits and the two network benefit lists are typed as object, so their
        /// items have no compile-time shape; only UIBenefits and EmployeeRates have element types.
        /// None of the lists is initialized, so each one is null until it is assigned.
        /// </summary>
        public List<object> RollToPlans { get; set; }
        public List<UIBenefitModel> UIBenefits { get; set; }
        public List<object> Benefits { get; set; }
        public List<object> PPOInNetWorkBenefits { get; set; }
        public List<object> OutOfNetWorkBenefits { get; set; }
        public List<EmployeeRateModel> EmployeeRates { get; set; }
        public int NetworkId { get; set; }
        public int CarrierCoverageId { get; set; }
        public string BenefitTypeDisplayName { get; set; }
        public int NetworkOrder { get; set; }
        /// <summary>
        /// Nullable, so a plan can have no tier; MetalTypeTierName is a separate string and is not
        /// derived from this ID.
        /// </summary>
        public int? MetalTypeTierId { get; set; }
        public string MetalTypeTierName { get; set; }
    }
}
