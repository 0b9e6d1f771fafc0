/*
 * Holds one employee's rating for one plan: a coverage flag, location, age, birth date and tobacco
 * use, followed by the employee premium, the family and dependent premiums, and untyped dependent
 * rates.
 */
using System;
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    public class EmployeeRateModel {

        public int PlanId { get; set; }
        public int EmployeeId { get; set; }
        public bool IsEmployeeCovered { get; set; }        
        public string EmpZipCode { get; set; }
        public Object FirstName { get; set; } 
        public Object LastName { get; set; }        
        public string EmpCountyCode { get; set; } 
        public int EmpAge { get; set; }
        public DateTime EmpDob { get; set; }        
        public int EmpState { get; set; }        
        public string EmpRatingArea { get; set; }
        public bool IsEmpTobaccoUser { get; set; }        
        /// <summary>
        /// Premium is a decimal, but FamilyPremium and DependentPremium are doubles, so adding them
        /// together needs an explicit cast.
        /// </summary>
        public decimal Premium { get; set; }
        public double FamilyPremium { get; set; }
        public double DependentPremium { get; set; }
        public List<Object> DependentRates { get; set; }
    }
}
