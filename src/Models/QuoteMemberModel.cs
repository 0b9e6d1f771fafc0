/*
 * Describes the people on a quote. Each member has a name, coverage and COBRA flags, a state, a
 * job title, an optional salary and a list of dependents, and each dependent has the same
 * per-person fields apart from job title and salary.
 */
using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    public class QuoteMemberModel
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IncludeMedical { get; set; }
        public bool IsEmployerZipCode { get; set; }
        public int Order { get; set; }
        public bool IsCobra { get; set; }
        public string State { get; set; }
        public string JobTitle { get; set; }
        public double? Salary { get; set; }
        /// <summary>
        /// Not initialized here, so it is null until it is set.
        /// </summary>
        public List<DependentModel> Dependents { get; set; }
    }
    public class DependentModel
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IncludeMedical { get; set; }
        public bool IsEmployerZipCode { get; set; }
        public int Order { get; set; }
        public bool IsCobra { get; set; }
        public string State { get; set; }
    }
}
