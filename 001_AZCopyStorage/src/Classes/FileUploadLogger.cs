/*
 * Keeps an in-memory record for each upload. StartUpload appends an InProcess entry, and
 * CompleteUpload or FailUpload later closes it with an end time, so those two calls only act after
 * a matching StartUpload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AZCopyStorage.Entities;
using AZCopyStorage.Enums;


namespace AZCopyStorage.Classes
{
    public class FileUploadLogger
    {
        private readonly List<FileUploadLog> _logs;

        public FileUploadLogger()
        {
            _logs = new List<FileUploadLog>();
        }

        public void StartUpload(string fileName)
        {
            var log = new FileUploadLog
            {
                FileName = fileName,
                Status = StatusEnum.InProcess,
                StartDate = DateTime.Now
            };
            _logs.Add(log);
        }

        public void CompleteUpload(string fileName)
        {
            // If the same name was started twice, the earliest entry still open is closed first.
            // If no open entry matches, nothing changes.
            var log = _logs.FirstOrDefault(l => l.FileName == fileName && l.Status == StatusEnum.InProcess);
            if (log != null)
            {
                log.Status = StatusEnum.Completed;
                log.EndDate = DateTime.Now;
            }
        }

        public void FailUpload(string fileName, string errorMessage)
        {
            var log = _logs.FirstOrDefault(l => l.FileName == fileName && l.Status == StatusEnum.InProcess);
            if (log != null)
            {
                log.Status = StatusEnum.Failed;
                log.EndDate = DateTime.Now;
                log.ErrorMessage = errorMessage;
            }
        }

        public List<FileUploadLog> GetLogs()
        {
            // Returns the live list, so callers see later status changes.
            return _logs;
        }
    }
}
