using System;
using System.Linq;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Case data model
    /// </summary>
    public class Case
    {
        /// <summary>
        /// Case Id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Case action
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Case number
        /// </summary>
        public string CaseNumber { get; set; }

        /// <summary>
        /// Contact Name
        /// </summary>
        public string ContactName { get; set; }

        /// <summary>
        /// Account Name
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// Parent Account name
        /// </summary>
        public string ParentAccountName { get; set; }

        /// <summary>
        /// Supplied name
        /// </summary>
        public string SuppliedName { get; set; }

        /// <summary>
        /// Supplied email
        /// </summary>
        public string SuppliedEmail { get; set; }

        /// <summary>
        /// Case type
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Case status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Show Edit Request
        /// </summary>
        public bool ShowEditRequest { get
            {
                // Case and surrounding spaces are ignored, so " Incomplete " also shows the edit
                // request. A null or empty Status returns false.
                if (!string.IsNullOrEmpty(Status) && Status.ToLower().Trim() == "incomplete")
                {
                    return true;
                }

                return false;
            } }

        /// <summary>
        /// Case origin
        /// </summary>
        public string Origin { get; set; }

        /// <summary>
        /// Case title
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// Case priority
        /// </summary>
        public string Priority { get; set; }

        /// <summary>
        /// Case Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Is Case closed
        /// </summary>
        public bool IsClosed { get; set; }

        /// <summary>
        /// Case closed date
        /// </summary>
        public DateTime ClosedDate { get; set; }

        /// <summary>
        /// Case owner id
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// Case created date in salesforce
        /// </summary>
        public DateTime CreatedDateSf { get; set; }

        /// <summary>
        /// Case created by salesforce id
        /// </summary>
        public string CreatedById { get; set; }

        /// <summary>
        ///Modification Date
        /// </summary>
        public DateTime LastModifiedDate { get; set; }

        /// <summary>
        /// Modified by salesforce id
        /// </summary>
        public string LastModifiedById { get; set; }

        /// <summary>
        /// Contact Phone
        /// </summary>
        public string ContactPhone { get; set; }

        /// <summary>
        /// Contact Mobile
        /// </summary>
        public string ContactMobile { get; set; }

        /// <summary>
        /// Contact Email
        /// </summary>
        public string ContactEmail { get; set; }

        /// <summary>
        /// Last days since closed
        /// </summary>
        public double DaysSinceClosed { get; set; }

        /// <summary>
        /// Display Group Name
        /// </summary>
        public string DisplayGroupName
        {
            // Falls back to "NA" when GroupName is null or empty, so the UI never shows a blank.
            get
            {
                if (!string.IsNullOrEmpty(GroupName))

                {
                    return GroupName;
                }

                return "NA";
            }
        }

        /// <summary>
        /// Group name
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Case notes
        /// </summary>
        public string Notes { get; set; }

        /// <summary>
        /// Quote Name
        /// </summary>
        public string QuoteName { get; set; }

        /// <summary>
        /// Quote Id
        /// </summary>
        public int? QuoteId { get; set; }

        /// <summary>
        /// AMSubtype
        /// </summary>
        public string AMSubtype { get; set; }

        /// <summary>
        /// Manager Type based on Compliance Specialist or Account Manager
        /// </summary>
        public string ManagerType
        {
            // Any non-empty ComplianceType marks the case for a Compliance Specialist; every other
            // case is labelled as an Account Manager case.
            get
            {
                if (!string.IsNullOrEmpty(ComplianceType))
                {
                    return "Compliance Specialist";
                }

                return "Account Manager";
            }
        }

        /// <summary>
        /// InsideSalesRep
        /// </summary>
        public string InsideSalesRep { get; set; }

        /// <summary>
        /// BrokerNumber
        /// </summary>
        public string BrokerNumber { get; set; }

        /// <summary>
        /// FieldSalesRep
        /// </summary>
        public string FieldSalesRep { get; set; }

        /// <summary>
        /// ProviderSearchType
        /// </summary>
        public string ProviderSearchType { get; set; }

        /// <summary>
        /// Service requested based on ComplianceType and AMSubType
        /// </summary>
        public string ServiceRequested
        {
            // ComplianceType takes precedence over AMSubtype. For example, ComplianceType "X" with
            // AMSubtype "Y" gives "X". When both are empty, the result is "NA".
            get
            {
                if (!string.IsNullOrEmpty(ComplianceType))
                {
                    if (!string.IsNullOrEmpty(ComplianceType))
                    {
                        return ComplianceType;
                    }
                    else
                    {
                        return "NA";
                    }
                }
                else if (!string.IsNullOrEmpty(AMSubtype))
                {
                    return AMSubtype;
                }

                return "NA";
            }
        }

        /// <summary>
        /// Ticket Title based on ComlianceType and Title
        /// </summary>
        public string TicketTitle
        {
            // Compliance cases take their title from Subject and all other cases from Title, with
            // "NA" when the chosen source is empty. A compliance case with an empty Subject gives
            // "NA" even if Title is set.
            get
            {
                if (!string.IsNullOrEmpty(ComplianceType))
                {
                    if (!string.IsNullOrEmpty(Subject))
                    {
                        return Subject;
                    }
                    else
                    {
                        return "NA";
                    }
                }
                else if (!string.IsNullOrEmpty(Title))
                {
                    return Title;
                }

                return "NA";
            }
        }

        /// <summary>
        /// Effective Date
        /// </summary>
        public DateTime? QuoteEffectiveDate { get; set; }

        /// <summary>
        /// Quote Policy
        /// </summary>
        public string QuotePolicy { get; set; }

        /// <summary>
        /// Policy Numbers
        /// </summary>
        public string PolicyNumbers { get; set; }

        /// <summary>
        /// Broker id for case creation only
        /// </summary>
        public int BrokerId { get; set; }

        /// <summary>
        /// Case title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Case type from master table
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Attached file path URL
        /// </summary>
        public string Files { get; set; }

        /// <summary>
        ///  Flag to indicate to display new case indicater in app
        /// </summary>
        public bool IsNewCase { get; set; }

        /// <summary>
        /// Contact email
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Display Email or Not
        /// </summary>
        public bool DisplayEmail
        {
            // The email is shown only when both the owner and the email are present.
            get
            {
                if ((string.IsNullOrEmpty(OwnerId)) || (string.IsNullOrEmpty(Email)))
                {
                    return false;
                }

                // Cases owned by "integration user" never show the email. The comparison ignores
                // case and surrounding spaces.
                if (!string.IsNullOrEmpty(OwnerId) && OwnerId.ToLower().Trim() == "integration user")
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Last modification updated by
        /// </summary>
        public string UpdatedBy { get; set; }

        /// <summary>
        ///Updated Date
        /// </summary>
        public DateTime? UpdatedDate { get; set; }

        /// <summary>
        /// Created By SF
        /// </summary>
        public string CreatedBy { get; set; }

        /// <summary>
        /// Created date SF
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Record Type Id he will be eventually used to identify the new case identifier
        /// </summary>
        public string RecordTypeId { get; set; }

        /// <summary>
        /// Compliance Type
        /// </summary>
        public string ComplianceType { get; set; }

        /// <summary>
        /// AmReplyto
        /// </summary>
        public string AmReplyto { get; set; }

        /// <summary>
        /// AM Non DradaTec Group
        /// </summary>
        public string AMNonDradaTecGroup { get; set; }

        /// <summary>
        /// WB Quoting
        /// </summary>
        public string WBQuoting { get; set; }

        /// <summary>
        /// Pre sales booleanvalue
        /// </summary>
        public string PreSale { get; set; }

        /// <summary>
        /// Pre sales related info e.g Provider name
        /// </summary>
        public string ProviderInfoName { get; set; }

        /// <summary>
        /// Pre sales related info e.g Provider Addrerss
        /// </summary>
        public string ProviderInfoAddress { get; set; }

        /// <summary>
        /// Pre sales related info e.g Provider Fed Tax ID
        /// </summary>
        public string ProviderInfoFedTaxID { get; set; }

        /// <summary>
        /// Pre sales related info e.g Rx Info Name
        /// </summary>
        public string RxInfoName { get; set; }

        /// <summary>
        /// Pre sales related info e.g Rx Info Dosage
        /// </summary>
        public string RxInfoDosage { get; set; }

        /// <summary>
        /// Pre sales related info e.g Network Selection Notes
        /// </summary>
        public string NetWorkSelectionNotes { get; set; }

        /// <summary>
        /// Pre sales related info e.g Select Network Carrier
        /// </summary>
        public string SelectNetworkCarrier { get; set; }

        /// <summary>
        /// Pre sales related info e.g Select Network Network
        /// </summary>
        public string SelectNetworkNetwork { get; set; }

        /// <summary>
        /// Pre sales related info e.g Select Network State
        /// </summary>
        public string SelectNetworkState { get; set; }

        /// <summary>
        /// Pre sales related info e.g Group Size
        /// </summary>
        public string SelectNetworkGroupSize { get; set; }

        /// <summary>
        /// Display owner's naem in app e.g Name in the activity
        /// </summary>
        public string DisplayOwner { get; set; }

        /// <summary>
        /// Filter color on the basis of status
        /// </summary>
        public Xamarin.Forms.Color StatusColor
        {
            // Status is lowercased and trimmed before each lookup; a case with no status gets the
            // fallback colour. The filter lists are checked in a fixed order, so if a status
            // appears in more than one list, the earliest match decides the colour.
            get
            {
                if (GARVADEX.BrokerApp.Configuration.ConfigurationManager.OnHoldFilter.Contains(this.Status?.ToLower().Trim()))
                {
                    return GARVADEX.BrokerApp.Configuration.ConfigurationManager.OnHoldFilterColor;
                }
                else if (GARVADEX.BrokerApp.Configuration.ConfigurationManager.NewFilter.Contains(this.Status?.ToLower().Trim()))
                {
                    return GARVADEX.BrokerApp.Configuration.ConfigurationManager.NewFilterColor;
                }
                else if (GARVADEX.BrokerApp.Configuration.ConfigurationManager.ClosedFilter.Contains(this.Status?.ToLower().Trim()))
                {
                    return GARVADEX.BrokerApp.Configuration.ConfigurationManager.ClosedFilterColor;
                }
                else if (GARVADEX.BrokerApp.Configuration.ConfigurationManager.IncompleteFilter.Contains(this.Status?.ToLower().Trim()))
                {
                    return GARVADEX.BrokerApp.Configuration.ConfigurationManager.InCompleteFilterColor;
                }
                else if (GARVADEX.BrokerApp.Configuration.ConfigurationManager.InProgressFilter.Contains(this.Status?.ToLower().Trim()))
                {
                    return GARVADEX.BrokerApp.Configuration.ConfigurationManager.InProgressFilterColor;
                }
                else
                {
                    // The fallback colour for a status found in none of the filter lists.
                    return GARVADEX.BrokerApp.Configuration.ConfigurationManager.BackgroundColorDark;
                }
            }
        }
    }
}
