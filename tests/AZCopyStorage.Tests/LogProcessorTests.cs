/*
 * Tests LogProcessor.ParseLog by writing sample job-summary text to a temporary file and checking
 * the fields parsed from it. Each test writes its own file through WriteLog, and none of the files
 * is deleted.
 */
using System;
using System.IO;
using AZCopyStorage.Classes;
using AZCopyStorage.Enums;
using Xunit;

namespace AZCopyStorage.Tests
{
    public class LogProcessorTests
    {
        private static string WriteLog(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ParseLog_ReadsTheJobSummary()
        {
            // Elapsed time is given in minutes, so 1.5 must come back as 90 seconds. 3000000000
            // exceeds the int range, so the byte total has to be parsed as a long.
            string log = WriteLog("INFO: Scanning...\nJob 3f2a-11 has started\nElapsed Time (Minutes): 1.5\nTotal Number of Transfers: 3\n"
                + "Number of File Transfers Completed: 2\nNumber of File Transfers Failed: 1\nNumber of File Transfers Skipped: 0\n"
                + "Total Number of Bytes Transferred: 3000000000\nFinal Job Status: CompletedWithErrors\n");
            var result = new LogProcessor().ParseLog(log);
            Assert.Equal("3f2a-11", result.JobId);
            Assert.Equal(TimeSpan.FromSeconds(90), result.ElapsedTime);
            Assert.Equal(3, result.TotalTransfers);
            Assert.Equal(2, result.CompletedTransfers);
            Assert.Equal(1, result.FailedTransfers);
            Assert.Equal(3000000000L, result.TotalBytesTransferred);
            Assert.Equal(FinalJobStatusEnum.CompletedWithErrors, result.FinalJobStatus);
        }

        [Theory]
        [InlineData("Completed", FinalJobStatusEnum.Completed)]
        [InlineData("CompletedWithSkipped", FinalJobStatusEnum.CompletedWithSkipped)]
        [InlineData("CompletedWithError", FinalJobStatusEnum.CompletedWithError)]
        [InlineData("CompletedWithErrors", FinalJobStatusEnum.CompletedWithErrors)]
        [InlineData("failed", FinalJobStatusEnum.Failed)]
        [InlineData("Cancelled", FinalJobStatusEnum.Cancelled)]
        public void ParseLog_CadaPalabraDeEstadoSeLee(string palabra, FinalJobStatusEnum esperado)
        {
            // The word failed is lower-case while the member is Failed, so the status match has to
            // ignore case.
            Assert.Equal(esperado, new LogProcessor().ParseLog(WriteLog("Final Job Status: " + palabra + "\n")).FinalJobStatus);
        }

        [Fact]
        public void ParseLog_EstadoDesconocidoLanza()
        {
            // A status word that matches no enum member, such as Paused, is expected to raise
            // FileNotFoundException rather than fall back to a default.
            Assert.Throws<FileNotFoundException>(() => new LogProcessor().ParseLog(WriteLog("Job 7 has started\nFinal Job Status: Paused\n")));
        }
    }
}
