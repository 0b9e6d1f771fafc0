using System;
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Defines the <see cref="EmployeeRequestModel" />.
    /// </summary>
    public class EmployeeRequestModel
    {
        /// <summary>
        /// Gets or sets the quoteId.
        /// </summary>
        public int quoteId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsCensusChange.
        /// </summary>
        public bool IsCensusChange { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsAncillaryCoverageAvailable.
        /// </summary>
        public bool IsAncillaryCoverageAvailable { get; set; }

        /// <summary>
        /// Gets or sets the QuoteMembers.
        /// </summary>
        public List<QuoteMember> QuoteMembers { get; set; }
    }

    /// <summary>
    /// Defines the <see cref="QuoteMember" />.
    /// </summary>
    public class QuoteMember
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the FirstName.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the LastName.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the DOB.
        /// </summary>
        public DateTime? DOB { get; set; }

        /// <summary>
        /// Gets or sets the GenderTypeId.
        /// </summary>
        public int GenderTypeId { get; set; }

        /// <summary>
        /// Gets or sets the MemberTypeId.
        /// </summary>
        public int MemberTypeId { get; set; }

        /// <summary>
        /// Gets or sets the ZipCode.
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// Gets or sets the CountyCode.
        /// </summary>
        public string CountyCode { get; set; }

        /// <summary>
        /// Gets or sets the Age.
        /// </summary>
        public int Age { get; set; }

        /// <summary>
        /// Gets or sets the State.
        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the Salary.
        /// </summary>
        public double? Salary { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsCobra.
        /// </summary>
        public bool IsCobra { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsMedicare.
        /// </summary>
        public bool IsMedicare { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsTobacco.
        /// </summary>
        public bool IsTobacco { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsEmployerZipCode.
        /// </summary>
        public bool IsEmployerZipCode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IncludeMedical.
        /// </summary>
        public bool IncludeMedical { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IncludeDental.
        /// </summary>
        public bool IncludeDental { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IncludeVision.
        /// </summary>
        public bool IncludeVision { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IncludeLife.
        /// </summary>
        public bool IncludeLife { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsDisabled.
        /// </summary>
        public bool? IsDisabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether DependentStatus.
        /// </summary>
        public bool? DependentStatus { get; set; }

        /// <summary>
        /// Gets or sets the ParentId.
        /// </summary>
        public int? ParentId { get; set; }

        /// <summary>
        /// Gets or sets the QuoteId.
        /// </summary>
        public int? QuoteId { get; set; }

        /// <summary>
        /// Gets or sets the CreatedBy.
        /// </summary>
        public int CreatedBy { get; set; }

        /// <summary>
        /// Gets or sets the CreatedDate.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the UpdatedBy.
        /// </summary>
        public int UpdatedBy { get; set; }

        /// <summary>
        /// Gets or sets the UpdatedDate.
        /// </summary>
        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// Gets or sets the Order.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Gets or sets the JobTitle.
        /// </summary>
        public string JobTitle { get; set; }

        /// <summary>
        /// Gets or sets the Dependents.
        /// </summary>
        public List<QuoteMember> Dependents { get; set; }
    }
}
