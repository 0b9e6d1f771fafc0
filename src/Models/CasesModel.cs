using System.Collections.Generic;

namespace GARVADEX.BrokerApp.Models
{
    /// <summary>
    /// Cases Model
    /// </summary>
    public class CasesModel
    {
        /// <summary>
        /// List of all cases
        /// </summary>
        public List<Case> AllCases { get; set; }

        /// <summary>
        /// All cases total count
        /// </summary>
        public int Total { get; set; }
    }
}
