/*
 * Reads a transfer job log file and turns it into a LogResult holding the job id, final status,
 * elapsed time and transfer counts. ParseLog tests each line against fixed text and passes a
 * matching line to a private extractor. Each extractor splits the line on a space or a colon and
 * parses the piece after it. If a matching line appears more than once, the last one wins.
 */
using System;
using System.Globalization;
using System.IO;
using AZCopyStorage.Entities;
using AZCopyStorage.Enums;

namespace AZCopyStorage.Classes
{
    public class LogProcessor
    {
        public LogResult ParseLog(string LogFilePath)
        {
            // The method fails up front, so a bad path never yields an empty result.
            if (!File.Exists(LogFilePath))
            {
                throw new FileNotFoundException("El archivo de log no existe.");
            }

            LogResult logResult = new LogResult();

            string[] lines = File.ReadAllLines(LogFilePath);
            foreach (var line in lines)
            {
                // A line containing "Job" never reaches the prefix checks below, so "Final Job
                // Status" has to be handled inside this branch.
                if (line.Contains("Job"))
                {
                    if (line.Contains("has started"))
                    {
                        logResult.JobId = this.ExtractJobId(line);
                    }
                    else if (line.StartsWith("Final Job Status"))
                    {
                        string finalStatus = this.ExtractFinalStatus(line);
                        FinalJobStatusEnum status;
                        // The match ignores case, and an unknown status throws instead of leaving
                        // the default value.
                        if (Enum.TryParse<FinalJobStatusEnum>(finalStatus, true, out status))
                        {
                            logResult.FinalJobStatus = status;
                        }
                        else
                        {
                            throw new FileNotFoundException("El Final Job Status: " + finalStatus + " no es válido.");
                        }
                    }
                }
                else if (line.StartsWith("Elapsed Time"))
                {
                    logResult.ElapsedTime = this.ExtractElapsedTime(line);
                }
                else if (line.StartsWith("Total Number of Transfers"))
                {
                    logResult.TotalTransfers = this.ExtractIntegerValue(line);
                }
                else if (line.StartsWith("Number of File Transfers Completed"))
                {
                    logResult.CompletedTransfers = this.ExtractIntegerValue(line);
                }
                else if (line.StartsWith("Number of File Transfers Failed"))
                {
                    logResult.FailedTransfers = this.ExtractIntegerValue(line);
                }
                else if (line.StartsWith("Number of File Transfers Skipped"))
                {
                    logResult.SkippedTransfers = this.ExtractIntegerValue(line);
                }
                else if (line.StartsWith("Total Number of Bytes Transferred"))
                {
                    logResult.TotalBytesTransferred = this.ExtractLongValue(line);
                }
            }

            return logResult;
        }

        private string ExtractJobId(string Line)
        {
            // Takes the second space-separated word, so "Job abc has started" gives "abc".
            return Line.Split(' ')[1];
        }

        private TimeSpan ExtractElapsedTime(string Line)
        {
            // Reads the number after the first colon as minutes with a dot decimal, so a value of
            // "1.5" gives 90 seconds.
            return TimeSpan.FromMinutes(double.Parse(Line.Split(':')[1].Trim(), CultureInfo.InvariantCulture));
        }

        private int ExtractIntegerValue(string Line)
        {
            // Only the text between the first and second colon is parsed, and text that is not a
            // number or is too large for an int throws.
            return int.Parse(Line.Split(':')[1].Trim());
        }

        private long ExtractLongValue(string Line)
        {
            return long.Parse(Line.Split(':')[1].Trim());
        }

        private string ExtractFinalStatus(string Line)
        {
            return Line.Split(':')[1].Trim();
        }
    }
}
