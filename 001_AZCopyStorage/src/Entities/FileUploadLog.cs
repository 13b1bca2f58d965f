/*
 * One upload's record kept by FileUploadLogger. EndDate stays null while Status is InProcess and
 * is set on completion or failure.
 */
using AZCopyStorage.Enums;
using System;

namespace AZCopyStorage.Entities
{
    public class FileUploadLog
    {
        public string FileName { get; set; }
        public StatusEnum Status { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string ErrorMessage { get; set; }
    }
}
