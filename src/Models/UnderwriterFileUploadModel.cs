/*
 * Groups small upload and file-listing payloads. There are app and person details for underwriter
 * and service-request uploads, file entries with name, URI, source and date, a list wrapper, and a
 * broker data request.
 */
using System;
namespace GARVADEX.BrokerApp.Models
{
    public class UnderwriterFileUploadModel
    {
        public string AppCode { get; set; }
        public string UnderwriterName { get; set; }
        public string BrokerNumber { get; set; }
        public string QuoteNumber { get; set; }
        public string Client { get; set; }
    }

    public class ServiceRequestFileUploadModel
    {
        public string AppCode { get; set; }
        public string BrokerName { get; set; }
    }

    public class ShareFileDetail
    {
        public string fileName { get; set; }
        public string fileUri { get; set; }
        public string uploadedFrom { get; set; }
        public DateTime uploadedDate { get; set; }
    }

    public class RequestFiles
    {
        public RequestFiles()
        {
            // The list starts empty, so files can be added without a null check.
            files = new System.Collections.Generic.List<ShareFileDetail>();
        }
        public System.Collections.Generic.List<ShareFileDetail> files { get; set; }
    }

    public class BrokerDataReuqestModel
    {
        public string brokerNumber { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Several quote ids travel as one string, not as a list.
        /// </summary>
        public string quoteIds { get; set; }
    }
}
