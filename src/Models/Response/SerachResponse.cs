/*
 * Holds one search result row with its quote, group and broker identifiers. Two getters derive a
 * display date and a flag that controls whether the disposition is shown.
 */
using System;
namespace GARVADEX.BrokerApp.Models.Response
{
    public class SerachResponse
    {
        /// <summary>
        /// Starts as true for every new instance.
        /// </summary>
        public Boolean NotOther { get; set; } = true;
        public int Id { get; set; }
        public string QuoteNumber { get; set; }
        public DateTime EffectiveDate { get; set; }
        public string Disposition { get; set; }
        public string Name { get; set; }
        public Int32 GroupId { get; set; }
        public string GroupName { get; set; }
        public string BrokerNumber { get; set; }
        public bool DisplayDisposition
        {
            get
            {
                if (!string.IsNullOrEmpty(Disposition))
                {
                    // The match ignores case and surrounding spaces. " Sold " gives true, and
                    // "Declined", null or "" give false.
                    if (Disposition.ToLower().Trim() == "quoted" || Disposition.ToLower().Trim() == "sold"
                        || Disposition.ToLower().Trim() == "final" || Disposition.ToLower().Trim() == "late-pay")
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public string DisplayEffectiveDate
        {
            get
            {
                // The "/" in the format is replaced by the current culture's date separator. An
                // unset date prints as 01/01/0001.
                return EffectiveDate.ToString("MM/dd/yyyy");
            }

        }
    }
}
