/*
 * Models a group's plans and its enrolled employees. Plan stores product flags as strings and
 * exposes _has* booleans that count as yes only when the trimmed, lower-cased text is "y". It also
 * has label properties that turn nullable expected premiums into text, or "NA" when the value is
 * missing. EnrollmentModel groups a list of EnrolledEmployeesModel with a separate count. Each
 * employee carries plan names and numbers, waiver flags as strings, a monthly premium formatted as
 * currency, and its own list of Plan objects.
 */
using System;
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Product flags arrive as strings, and the computed _has* properties below turn them into
    /// booleans; IsOther has no such companion.
    /// </summary>
    public class Plan
    {
        public int Id { get; set; }
        public int QuoteId { get; set; }
        public int AgencyId { get; set; }
        public int GroupId { get; set; }
        public int BrokerId { get; set; }
        public string OriginatingBrokerId { get; set; }
        public string IsMedical { get; set; }
        public decimal? Premium { get; set; }

        public bool _hasMedical
        {
            get
            {
                // Trims and lower-cases before comparing, so "Y" and " y " give true, while "yes",
                // "N", an empty string and null give false; the null check comes first so that
                // Trim is never called on null.
                if (!string.IsNullOrEmpty(IsMedical) && IsMedical.Trim().ToLower() == "y")
                    return true;
                return false;
            }
        }
        public string IsDental { get; set; }
        /// <summary>
        /// Same "y" test as _hasMedical, applied to IsDental; _hasLife and _hasVision repeat it for
        /// their own fields.
        /// </summary>
        public bool _hasDental
        {
            get
            {
                if (!string.IsNullOrEmpty(IsDental) && IsDental.Trim().ToLower() == "y")
                    return true;
                return false;
            }
        }
        public string IsLife { get; set; }
        public bool _hasLife
        {
            get
            {
                if (!string.IsNullOrEmpty(IsLife) && IsLife.Trim().ToLower() == "y")
                    return true;
                return false;
            }
        }
        public string IsVision { get; set; }
        public bool _hasVision
        {
            get
            {
                if (!string.IsNullOrEmpty(IsVision) && IsVision.Trim().ToLower() == "y")
                    return true;
                return false;
            }
        }
        public string IsOther { get; set; }
        public string QuoteNumber { get; set; }
        public string PlanNumber { get; set; }
        public string PlanType { get; set; }
        public string PlanName { get; set; }
        public string CarrierName { get; set; }
        public string PolicyNumber { get; set; }
        public string CarrierCode { get; set; }
        public string GroupNumber { get; set; }
        public string MasterGroupId { get; set; }
        public bool IsQuoteSold { get; set; }
        public string ErrorMessage { get; set; }
        public string BenefitType { get; set; }
        public string IsHSA { get; set; }
        public string PlanTypeDescription { get; set; }

        public int? EnrolledEmployees { get; set; }
        public int? EnrolledMembers { get; set; }

        public int? MedicalExpectedPremiums { get; set; }
        /// <summary>
        /// Returns the integer as text when it is set (1250 gives "1250") and "NA" when it is null;
        /// the dental, vision and life labels follow the same rule.
        /// </summary>
        public string MedicalExpectedPremiumLable
        {
            get
            {
                if (MedicalExpectedPremiums != null)
                {
                    return MedicalExpectedPremiums.ToString();
                }
                return "NA";
            }
        }
        public int? DentalExpectedPremiums { get; set; }
        public string DentalExpectedPremiumLable
        {
            get
            {
                if (DentalExpectedPremiums != null)
                {
                    return DentalExpectedPremiums.ToString();
                }
                return "NA";
            }
        }
        public int? VisionExpectedPremiums { get; set; }

        public string VisionExpectedPremiumLable
        {
            get
            {
                if (VisionExpectedPremiums != null)
                {
                    return VisionExpectedPremiums.ToString();
                }
                return "NA";
            }
        }

        public int? LifeExpectedPremiums { get; set; }
        public string LifeExpectedPremiumLable
        {
            get
            {
                if (LifeExpectedPremiums != null)
                {
                    return LifeExpectedPremiums.ToString();
                }
                return "NA";
            }
        }
        public string MemberId { get; set; }
    }
    /// <summary>
    /// EmployeeCount is stored separately and is not computed from Members, so the two can
    /// disagree; Members stays null until it is assigned.
    /// </summary>
    public class EnrollmentModel
    {
        public List<EnrolledEmployeesModel> Members { get; set; }
        public int EmployeeCount { get; set; }
    }
    public class EnrolledEmployeesModel
    {
        public int Id { get; set; }
        public int QuoteId { get; set; }
        public string EmployeeSeqNo { get; set; }
        public string Relationship { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string FullName
        {
            get
            {
                // Always inserts the space, so FirstName "Ann" with no LastName gives "Ann " and
                // two empty names give a single space.
                return ((string.IsNullOrEmpty(FirstName) ? "" : FirstName) +" "+ (string.IsNullOrEmpty(LastName) ? "" : LastName));
            }
        }
        public int Index { get; set; }
        public string ZIPCode { get; set; }
        public string Sex { get; set; }
        public string DOB { get; set; }
        public string HireDate { get; set; }
        public string MedicalPlanName { get; set; }
        public string MedicalPlanNumber { get; set; }
        public string DentalPlanName { get; set; }
        public string DentalPlanNumber { get; set; }
        public string VisionPlanName { get; set; }
        public string VisionPlanNumber { get; set; }
        public string LifePlanName { get; set; }
        public string LifePlanNumber { get; set; }
        public string IsRemoved { get; set; }
        public string IsCobra { get; set; }
        public string IsMedicalWaived { get; set; }
        public string IsDentalWaived { get; set; }
        public string IsVisionWaived { get; set; }
        public string IsLifeWaived { get; set; }
        public decimal? MonthlyPremium { get; set; }

        public string DisplayPremium
        {
            get
            {
                if (MonthlyPremium != null)
                {
                    // The "C" format follows the current culture, so 1234.5 becomes "$1,234.50"
                    // under en-US; a null premium shows a bare "$".
                    return MonthlyPremium.Value.ToString("C");
                }
                return "$";
            }
        }
        public string EnrolledIn { get; set; }
        public string EnrollementTier { get; set; }
        public string MemberId { get; set; }
        public List<Plan> plans { get; set; }

        /// <summary>
        /// Starts plans as an empty list so that callers can add to it without a null check,
        /// although the public setter can still replace it with null.
        /// </summary>
        public EnrolledEmployeesModel()
        {
            plans = new List<Plan>();
        }
    }
}
