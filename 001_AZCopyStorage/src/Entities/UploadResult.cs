/*
 * Groups upload outcomes: successful paths, failed paths paired with their error, and an overall
 * message.
 */
using System.Collections.Generic;

namespace AZCopyStorage.Entities
{
    public class UploadResult
    {
        public List<string> SuccessfulUploads { get; set; }
        public List<(string filePath, string error)> FailedUploads { get; set; }
        public string ErrorMessage { get; set; }
    }
}
