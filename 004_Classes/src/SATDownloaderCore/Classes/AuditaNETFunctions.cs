/*
 * Reads AuditaNET settings from SQL through SQLFunctions and starts AuditaNET.exe, taken from the
 * folder in the auditaNETPath app setting, with positional command lines. There are two launchers:
 * ANRI imports a folder and ANBQ works on a date range. Both pull the import flags from
 * SATBrowserConfig and the LORVAVEX password, so the Password connection string and
 * Global.ProjectId must already be set by SysFunctions. Each launch runs through a hidden cmd.exe
 * and blocks the caller until it exits.
 */
using System;
using SATDownloaderCore.Entities;
using System.Configuration;
using System.Data;
using System.IO;

namespace SATDownloaderCore.Classes
{
    public static class AuditaNETFunctions
    {

        public static string GetImportationFolder()
        {
            // Uses the config row with the highest positive NUM_DOC. A value without ":\" counts
            // as relative to the AuditaNET folder, so "Import" becomes
            // <auditaNETPath>\Import\Downloader. The Downloader subfolder is created when it is
            // missing.
            var importFolder = (string)SQLFunctions.ExecuteScalar($"SELECT top 1 dirImport FROM SATBrowserConfig where NUM_DOC>0 order by NUM_DOC desc;");
            if (!importFolder.Contains(":\\"))
                importFolder = Path.Combine(GetAuditaNETFolder(), importFolder);
            importFolder = Path.Combine(importFolder, "Downloader");
            if (!Directory.Exists(importFolder))
                Directory.CreateDirectory(importFolder);
            return importFolder;
        }

        public static (string rfc, string razonSocial) GetCompanyInfo()
        {
            // This takes two lookups: first the name of the company table, then that table's
            // newest row. An empty name or a table with no rows gives two empty strings.
            var companyTableName = GetCompanyTableName();
            if (string.IsNullOrEmpty(companyTableName))
                return (string.Empty, string.Empty);
            var companyInfo = GetCompanyDataTableByTableName(companyTableName);
            if (companyInfo == null || companyInfo.Rows.Count == 0)
                return (string.Empty, string.Empty);
            var rfc = (string)GetValueFromTableAndColumnName(companyInfo, "RFC");
            var name = (string)GetValueFromTableAndColumnName(companyInfo, "RazonSocial");
            return (rfc, name);
        }

        public static string GetCiec()
        {
            // Reads the same newest-NUM_DOC row as GetImportationFolder, but takes its stored SAT
            // password column.
            return (string)SQLFunctions.ExecuteScalar($"SELECT TOP 1 ContrasenaSAT FROM SATBrowserConfig WHERE NUM_DOC>0 order by NUM_DOC desc");
        }

        private static string GetCompanyTableName()
        {
            // The table name is registered in dbMAESTRA under a block whose description contains
            // eFact_CompanyInfo and whose status is 'A'. When several blocks match, only the first
            // one returned is used.
            var companyTableSql = $@"SELECT TAB_ENC FROM dbMAESTRA 
                             WHERE cve_bloq=(SELECT top 1 CVE_BLOQ from dbCONF_BLOQ 
                             WHERE DES_BLOQ like '%eFact_CompanyInfo%' and ESTATUS='A')";
            return (string)SQLFunctions.ExecuteScalar(companyTableSql);
        }

        private static DataTable GetCompanyDataTableByTableName(string tableName)
        {
            // Only the row with the highest positive NUM_DOC is read.
            var companySql = "SELECT Top 1 RFC,RazonSocial from " + tableName + " WHERE NUM_DOC>0 Order By NUM_DOC DESC";
            return SQLFunctions.ExecuteDataTable(companySql);
        }

        private static string GetAuditaNETFolder()
        {
            return ConfigurationManager.AppSettings["auditaNETPath"];
        }

        public static void LauchImportationByFolder(string folder, bool overwrite, bool keepFiles)
        {
            var parameters = GetImportationParamsString(folder, overwrite, keepFiles);
            LaunchProcess(parameters);
        }

        /// <summary>
        /// Argument order is positional for AuditaNET.exe: the LORVAVEX password, the ANRI action, the
        /// quoted folder, the overwrite and keep flags, six auto-import flags, the project, and a
        /// trailing 1.
        /// </summary>
        private static string GetImportationParamsString(string folder, bool overwrite, bool keepFiles)
        {
            var configuration = GetAuditaNETConfiguration();
            var password = SysFunctions.GetLORVAVEXPassword();
            // Example result: "<auditaNETPath>\AuditaNET.exe" LORVAVEX <password> ANRI "<folder>"
            // 1 0, then six 0/1 flags, then [ProjectId=7] 1.
            return "\"" + Path.Combine(GetAuditaNETFolder(), "AuditaNET.exe") + "\"" +
                @" LORVAVEX" + 
                @" " + password 
                + @" ANRI" + 
                @" " + "\"" + folder + "\"" + 
                $@" {(overwrite ? 1 : 0)}" + 
                $@" {(keepFiles ? 1 : 0)}" +
                $@" {(configuration.AutoImportClient ? 1 : 0)}" + 
                $@" {(configuration.AutoImportSupplier ? 1 : 0)}" + 
                $@" {(configuration.AutoImportSupplierProduct ? 1 : 0)}" +
                $@" {(configuration.AutoImportProduct ? 1 : 0)}" + 
                $@" {(configuration.AutoImportWorker ? 1 : 0)}" + 
                $@" {(configuration.AutoImportWorkerProduct ? 1 : 0)}" +
                $@" [ProjectId={Global.ProjectId}] 1";
        }

        public static void LauchCancellatedVerification(DownloadInfo download, bool overwrite)
        {
            var parameters = GetCancellatedParamsString(download, overwrite);
            LaunchProcess(parameters);
        }

        private static string GetCancellatedParamsString(DownloadInfo download, bool overwrite)
        {
            var configuration = GetAuditaNETConfiguration();
            var password = SysFunctions.GetLORVAVEXPassword();
            // Positions are: the exe, LORVAVEX, the password and ANBQ; then the quoted start date
            // and unquoted end date, both as dd-MM-yyyy; then the emitted, received and overwrite
            // flags, a fixed 0 and the project token. Unlike the import line, there is no trailing
            // 1.
            return "\"" + Path.Combine(GetAuditaNETFolder(), "AuditaNET.exe") + "\"" + @" LORVAVEX" + @" " + password + @" ANBQ" + " \"" + download.StartDate.ToString("dd-MM-yyyy") + "\"" + @" " + download.EndDate.ToString("dd-MM-yyyy") +
                $@" {(download.Emited ? 1 : 0)}" + $@" {(download.Received ? 1 : 0)}" + $@" {(overwrite ? 1 : 0)} 0" + $@" [ProjectId={Global.ProjectId}]";
        }

        private static Entities.AuditaNETConfiguration GetAuditaNETConfiguration()
        {
            // This query orders by CVE_ENC instead of NUM_DOC, so it can read a different row than
            // the other SATBrowserConfig lookups. With no rows, all six flags keep their default
            // of false.
            var table = SQLFunctions.ExecuteDataTable($"SELECT * from SATBrowserConfig WHERE num_doc>0 order by CVE_ENC desc;");
            if (table == null || table.Rows.Count == 0)
                return new Entities.AuditaNETConfiguration();
            return new Entities.AuditaNETConfiguration
            {
                AutoImportClient = (bool)GetValueFromTableAndColumnName(table, "importClient"),
                AutoImportSupplier = (bool)GetValueFromTableAndColumnName(table, "importSupplier"),
                AutoImportSupplierProduct = (bool)GetValueFromTableAndColumnName(table, "importSupplierProduct"),
                AutoImportProduct = (bool)GetValueFromTableAndColumnName(table, "importProduct"),
                AutoImportWorker = (bool)GetValueFromTableAndColumnName(table, "importTrabajador"),
                AutoImportWorkerProduct = (bool)GetValueFromTableAndColumnName(table, "importTrabajadorProduct")
            };
        }

        private static object GetValueFromTableAndColumnName(DataTable table, string columnName)
        {
            // Always reads the first row. The null-conditionals do not guard an empty Rows
            // collection, so callers check Rows.Count before calling.
            return table?.Rows?[0]?[columnName];
        }

        private static void LaunchProcess(string parameters)
        {
            // cmd.exe /C runs the quoted command line and then closes. The process starts in the
            // AuditaNET folder with its window hidden.
            using (var process = new System.Diagnostics.Process()
            {
                StartInfo =
                {
                    FileName = "cmd.exe",
                    Arguments = "/C \"" + parameters + "\"",
                    WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                    WorkingDirectory = GetAuditaNETFolder()
                }
            })
            {
                process.Start();
                // Blocks the caller until AuditaNET exits, and the exit code is not read.
                process.WaitForExit();
            }
        }
    }
}
