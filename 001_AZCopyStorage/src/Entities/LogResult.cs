/*
 * Summary counts and outcome of one AzCopy job. LogProcessor parses it from the job's log after
 * each AzCopyManager run, and GetLogResult hands it out.
 */
using AZCopyStorage.Enums;
using System;

namespace AZCopyStorage.Entities
{
    public class LogResult
    {
        public string JobId { get; set; }
        public TimeSpan ElapsedTime { get; set; }
        public int TotalTransfers { get; set; }
        public int CompletedTransfers { get; set; }
        public int FailedTransfers { get; set; }
        public int SkippedTransfers { get; set; }
        public long TotalBytesTransferred { get; set; }
        public FinalJobStatusEnum FinalJobStatus { get; set; }

        public override string ToString()
        {
            // Elapsed time is shown in minutes with two decimals in the current culture; for
            // example, 90 seconds prints as 1.50 minutes. Bytes stay a raw count.
            return $"Job ID: {JobId}\n" +
                   $"Elapsed Time: {ElapsedTime.TotalMinutes:F2} minutes\n" +
                   $"Total Transfers: {TotalTransfers}\n" +
                   $"Completed Transfers: {CompletedTransfers}\n" +
                   $"Failed Transfers: {FailedTransfers}\n" +
                   $"Skipped Transfers: {SkippedTransfers}\n" +
                   $"Total Bytes Transferred: {TotalBytesTransferred} bytes\n" +
                   $"Final Job Status: {FinalJobStatus}";
        }
    }
}
