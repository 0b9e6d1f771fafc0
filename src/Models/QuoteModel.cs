/*
 * Holds one quote or case record for display and binding. Most members are plain data: strings,
 * nullable dates, counts and premiums. A few read-only properties derive display values from them:
 * product flags, a summed monthly premium, pending-item and enrollment tests, an underwriter name
 * and a pending-items label. The derived values are computed on every get and never cached, so
 * they always follow the current raw fields. The "Lable" strings are the exception: they are
 * settable and are not computed here.
 */
using System;
using GARVADEX.BrokerApp.Extensions;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Nullable members let a missing value stay null rather than becoming 0 or a default date.
    /// Getters that read them turn null into false, 0 or "NA".
    /// </summary>
    public class QuoteModel
    {
        public int Id { get; set; }
        public string Action { get; set; }
        public string Name { get; set; }
        public string NameLable
        {
            get
            {
                // Calls the FirstCharToUpper extension on Name each time it is read, with no null
                // check here.
                return Name.FirstCharToUpper();
            }
        }
        public string Disposition { get; set; }
        public DateTime? RequestedEffectiveDate { get; set; }
        public string Web { get; set; }
        public string QuoteType { get; set; }
        public string HasMedical { get; set; }
        /// <summary>
        /// True only when the trimmed, lower-cased flag equals "y". For example, " Y " gives true,
        /// while "Yes", "N", null or "" give false.
        /// </summary>
        public Boolean _hasMedical
        {
            get
            {
                if (!String.IsNullOrEmpty(HasMedical) && HasMedical.Trim().ToLower() == "y")
                    return true;
                return false;
            }
        }
        public string HasDental { get; set; }
        /// <summary>
        /// Same "y" test as the medical flag, applied to HasDental.
        /// </summary>
        public Boolean _hasDental
        {
            get
            {
                if (!String.IsNullOrEmpty(HasDental) && HasDental.Trim().ToLower() == "y")
                    return true;
                return false;
            }
        }
        public string HasVision { get; set; }
        /// <summary>
        /// Same "y" test, applied to HasVision.
        /// </summary>
        public Boolean _hasVision
        {
            get
            {
                if (!String.IsNullOrEmpty(HasVision) && HasVision.Trim().ToLower() == "y")
                    return true;
                return false;
            }
        }
        public string HasLife { get; set; }
        /// <summary>
        /// Same "y" test, applied to HasLife.
        /// </summary>
        public Boolean _hasLife
        {
            get
            {
                if (!String.IsNullOrEmpty(HasLife) && HasLife.Trim().ToLower() == "y")
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Has no boolean counterpart. It is read only by HasMedicalFormatted.
        /// </summary>
        public string HasOther { get; set; }
        public string UnderwritingStatus { get; set; }
        public DateTime? UnderwritingStatusDate { get; set; }
        public string InsideSalesConsultant { get; set; }
        public string AgencyNumber { get; set; }
        public string ParentAgencyNumber { get; set; }
        public string BrokerNumber { get; set; }
        public string QuoteNumber { get; set; }
        public string GroupNumber { get; set; }
        public int? EligibleEmployees { get; set; }
        public DateTime? EffectiveDate { get; set; }
        public string Carrier { get; set; }
        public DateTime? ProcessDate { get; set; }
        public string OnlineEnrollment { get; set; }
        public string Underwriter { get; set; }
        public string DBAName { get; set; }
        public string SICCode { get; set; }
        public string SICDescription { get; set; }
        public string RunFromResidence { get; set; }
        public string GroupTaxID { get; set; }
        public string InitialWaitingPeriod { get; set; }
        public int? TotalFullTimeEmployees { get; set; }
        public int? TotalPartTimeEmployees { get; set; }
        public int? TotalEmployees { get; set; }
        public string EmployeesPaidByCommission { get; set; }
        public string Has1099Employees { get; set; }
        public string LargeGroup { get; set; }
        public string RenewalEmployerContribution { get; set; }
        public string CurrentEmployerContribution { get; set; }
        public decimal? MedicalExpectedPremiums { get; set; }
        public decimal? DentalExpectedPremiums { get; set; }
        public decimal? VisionExpectedPremiums { get; set; }
        public decimal? LifeExpectedPremiums { get; set; }
        /// <summary>
        /// Each null premium counts as 0, so the sum is never null. For example, Medical 100.50,
        /// Dental null, Vision 10 and Life null give 110.50.
        /// </summary>
        public decimal MonthlyPremium
        {
            get
            {
                return (MedicalExpectedPremiums == null ? 0 : MedicalExpectedPremiums.Value) +
                    (DentalExpectedPremiums == null ? 0 : DentalExpectedPremiums.Value) +
                    (VisionExpectedPremiums == null ? 0 : VisionExpectedPremiums.Value) +
                    (LifeExpectedPremiums == null ? 0 : LifeExpectedPremiums.Value);
            }
        }
        public string NoGoReason { get; set; }
        public string PolicyNumbers { get; set; }
        public string CarrierCode { get; set; }
        public string OwnerId { get; set; }
        public string RegionalSalesManager { get; set; }
        public DateTime? EnteredDate { get; set; }
        public decimal? PremiumCurrentYear { get; set; }
        public decimal? PremiumLastYear { get; set; }
        public int? QuoteId { get; set; }
        public DateTime? RenewalEffectiveDate { get; set; }
        public DateTime? PriorEffectiveDate { get; set; }
        public string Region { get; set; }
        public string Rewrite { get; set; }
        public DateTime? SentToCarrierDate { get; set; }
        public string MarketSegment { get; set; }
        public DateTime? UnderwritingReceivedDate { get; set; }
        public string ProductionOnly { get; set; }
        public string OtherProductLines { get; set; }
        public string DispositionLastModifiedBy { get; set; }
        public string DispositionLastModifiedComment { get; set; }
        public string OtherCarrier { get; set; }
        public int? EnrolledEmployees { get; set; }
        public DateTime? LastPaymentDate { get; set; }
        public decimal? LastPayment { get; set; }
        public DateTime? ECCurrentEffectiveDate { get; set; }
        public DateTime? ECRenewalEffectiveDate { get; set; }
        public DateTime? DateApproved { get; set; }
        public DateTime? FollowUpDate { get; set; }
        public int? EmployeesWithDependents { get; set; }
        public int? NumberofDependents { get; set; }
        public decimal? EECostDollar { get; set; }
        public decimal? EECostPercent { get; set; }
        public decimal? DepCostDollar { get; set; }
        public decimal? DepCostPercent { get; set; }
        public int BrokerId { get; set; }
        public int? GroupId { get; set; }
        public string IsNewBusiness { get; set; }
        public string ZipCode { get; set; }
        public string AccountId { get; set; }
        public string ParentAgency { get; set; }
        public string RecordTypeId { get; set; }

        public bool IsQuoteSold { get; set; }
        public string HasBeenSummary { get; set; }
        public string HasBeenCustom { get; set; }
        public string HasBeenEmployeeChoice { get; set; }
        public string PriorCarrier { get; set; }
        public string PriorCarrierCode { get; set; }
        public string QuotedCarriers { get; set; }
        public string OwnerOnlyGroup { get; set; }
        public string SpecialOpenEnrollmentGroup { get; set; }
        public string HusbandandwifeonlyGroup { get; set; }
        public string KaiserPermanenteTotalReplacement { get; set; }
        public string SoldWrap { get; set; }

        public int? RMStatus { get; set; }
        public int? PIStatus { get; set; }

        public string Declined { get; set; }
        public string Withdrawn { get; set; }

        public string WrapQuoteNumber { get; set; }
        public string WrapCarrier { get; set; }

        public int? WrapEligibleEmployees { get; set; }
        public int? WrapEnrolledEmployees { get; set; }
        public Double? WrapPremium { get; set; }
        public string KPCustomerId { get; set; }

        public string QuoteTracking { get; set; }

        public int? WrapCombinedEligibleEmployees { get; set; }
        public int? WrapCombinedEnrollEmployees { get; set; }
        public Double? WrapCombinedPremium { get; set; }

        public string UnderWriterEmail { get; set; }
        public string PendingItems { get; set; }
        public int? PICount { get; set; }
        /// <summary>
        /// A lifted comparison with a null PICount is false, so null and 0 both give false, and 3
        /// gives true.
        /// </summary>
        public bool HasPendingItems
        {
            get
            {
                if (PICount > 0)
                    return true;

                return false;
            }

        }

        public int? EnrolledEmployeesCount { get; set; }
        /// <summary>
        /// Same rule as HasPendingItems: null or 0 enrolled gives false.
        /// </summary>
        public bool HasEnrolledEmployees
        {
            get
            {
                if (EnrolledEmployeesCount > 0)
                    return true;

                return false;
            }

        }
        public Int32 HasPolicy { get; set; }
        /// <summary>
        /// HasPolicy is a plain int, so the default 0 means no policy is displayed.
        /// </summary>
        public Boolean DisplayPolicy
        {
            get
            {
                if (HasPolicy > 0)
                    return true;

                return false;
            }
        }


        public string UnderwriterFirstName { get; set; }
        public string UnderwriterLastName { get; set; }
        public string UnderWriterName
        {
            get
            {
                // When the first name is null or empty, the result is "NA" whatever the last name
                // holds. Otherwise it is the first name, a space and the last name or "". For
                // example, "a" and null give "a ", and "a" and "b" give "a b". Either result then
                // goes through FirstCharToUpper.
                var fullName = string.IsNullOrEmpty(UnderwriterFirstName) ? "NA" : (string.IsNullOrEmpty(UnderwriterFirstName) ? "" : UnderwriterFirstName) + " " + (string.IsNullOrEmpty(UnderwriterLastName) ? "" : UnderwriterLastName);
                if (string.IsNullOrEmpty(fullName))
                    return "NA";

                return fullName.FirstCharToUpper();
            }
        }

        public string CarrierLogo { get; set; }
        public string UnderWrtingCaseStatus { get; set; }

        /// <summary>
        /// Null PICount reads as "0 Pending Items", and 5 reads as "5 Pending Items". The word is
        /// always plural.
        /// </summary>
        public string PICountButtonLable
        {
            get
            {
                if (!PICount.HasValue)
                    return "0 Pending Items";
                return PICount.ToString() + " Pending Items";
            }
        }

        /// <summary>
        /// These label strings are set from outside. Nothing here fills or refreshes them when the
        /// raw fields change.
        /// </summary>
        public string EffectiveDateLable { get; set; }
        public string EnrolledEmployeesLable { get; set; }
        public string CarrierLable { get; set; }
        public string MonthlyPremiumLable { get; set; }
        public string UnderwritingReceivedDateLable { get; set; }
        public string SentToCarrierDateLable { get; set; }
        public string DateApprovedLable { get; set; }
        public string HasMedicalFormatted
        {
            get
            {
                // A flag with no value shows as No.
                return "Medical: " + (HasMedical?.StartsWith("Y") == true ? "Yes" : "No") + ", Dental: " +
                    (HasDental?.StartsWith("Y") == true ? "Yes" : "No") + ", Vision: " + (HasVision?.StartsWith("Y") == true ? "Yes" : "No") + ", Other: " + (HasOther?.StartsWith("Y") == true ? "Yes" : "No");
            }
        }
        public string LastPaymentDateLable { get; set; }
        public string LastPaymentLable { get; set; }

        public bool PaymentDue { get; set; }
        /// <summary>
        /// Xamarin.Forms Color, set from outside and not derived from PaymentDue.
        /// </summary>
        public Color PaymentDueBorderColor { get; set; }

        public string FilterType { get; set; }



        public bool IsJeoPardy { get; set; }    


        public bool? IsNewCase { get; set; }

        public int Index { get; set; }
    }



}
