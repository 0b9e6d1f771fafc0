/*
 * Describes a request for carriers and plans: the employer's location, SIC code and state,
 * coverage, segment and quote settings, and the employees to be rated. Each employee carries an
 * age, birth date, location, tobacco use, and dependents held as untyped objects.
 */
using System;
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    public class Employee {
        
        public int Id { get; set; }
        public int Age { get; set; }
        /// <summary>
        /// Age and DateOfBirth are stored separately, and nothing here computes one from the other.
        /// </summary>
        public DateTime DateOfBirth { get; set; }
        public string CountyCode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsTobaccoUser { get; set; }
        public int EmployeeType { get; set; }
        public string ZipCode { get; set; }
        public int Gender { get; set; }
        public int State { get; set; }
        public bool IsLifeOnly { get; set; }
        public bool IsCOBRA { get; set; }
        public List<Object> dependents { get; set; }
    }

    public class CarrierAndPlansRequestModel
    {
        public int QuoteClassificationType { get; set; }
        /// <summary>
        /// EmployeeList and Errors have no initializer, so both are null on a new instance.
        /// </summary>
        public List<Employee> EmployeeList { get; set; }
        public DateTime EffectiveDate { get; set; }
        /// <summary>
        /// EffectiveDateStr is separate from EffectiveDate, and setting one does not update the
        /// other.
        /// </summary>
        public string EffectiveDateStr { get; set; }
        public string EmployerZipCode { get; set; }
        public string EmployerCountyCode { get; set; }
        public string SicCode { get; set; }
        public int State { get; set; }
        public int CoverageType { get; set; }
        public int Segment { get; set; }
        public int bundleTypeId { get; set; }
        public Object SelectedPackagePlans { get; set; }
        public bool IsWrappedCarrierRequested { get; set; }
        public bool IsWrappedCarrier { get; set; }
        public int UserRole { get; set; }
        public List<Object> Errors { get; set; }
        public int QuoteType { get; set; }
        public bool IsADP { get; set; }
    }
}
