/*
 * Sends a service request's attached files as one multipart POST to the share file upload address.
 * It then builds the list of file addresses from the same file names. The form carries the app
 * code and the broker's full name from the session, followed by one part per file, all under the
 * field name files. The returned addresses are built here, not read from the response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GARVADEX.BrokerApp.Configuration;
using GARVADEX.BrokerApp.Models;

namespace GARVADEX.BrokerApp.Helper
{
    /// <summary>
    /// Uploads the files a broker attached to a service request to the share file folder.
    /// </summary>
    public static class ServiceRequestFiles
    {
        /// <summary>
        /// The uploaded files with their addresses, or null when the upload failed.
        /// </summary>
        public static async Task<RequestFiles> Upload(IEnumerable<SelectedFile> files)
        {
            try
            {
                var address = ConfigurationManager.ShareFileBaseUrl + ConfigurationManager.UploadServiceRequestFiles;
                var upload = new ServiceRequestFileUploadModel { AppCode = ConfigurationManager.AppId, BrokerName = SessionManager.Instance.FirstName + " " + SessionManager.Instance.LastName };
                // A null app code is sent as an empty string. The broker name is always the first
                // name, a space and the last name, so a missing name leaves a space at one edge.
                var form = new MultipartFormDataContent
                {
                    { new StringContent(upload.AppCode ?? ""), nameof(upload.AppCode) },
                    { new StringContent(upload.BrokerName), nameof(upload.BrokerName) }
                };
                foreach (var file in files)
                {
                    form.Add(new ByteArrayContent(file.Source.DataArray), "files", file.Source.FileName);
                }
                var response = await new HttpClient().PostAsync(address, form);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                var requestFiles = new RequestFiles();
                // The files sequence is enumerated a second time here, so it must yield the same
                // files again. For a file named a b.pdf, the address ends in /a%20b.pdf.
                requestFiles.files.AddRange(files.Select(f => new ShareFileDetail
                {
                    fileName = f.Source.FileName,
                    fileUri = address + "/" + Uri.EscapeDataString(f.Source.FileName),
                    uploadedFrom = ConfigurationManager.AppName,
                    uploadedDate = DateTime.Now
                }));
                return requestFiles;
            }
            catch (Exception ex)
            {
                // An exception while building the form or posting is logged and ends in null, the
                // same result as a failed status.
                CustomAnalytics.CustomExceptionLog("ServiceRequestFiles.Upload", ex);
            }
            return null;
        }
    }
}
