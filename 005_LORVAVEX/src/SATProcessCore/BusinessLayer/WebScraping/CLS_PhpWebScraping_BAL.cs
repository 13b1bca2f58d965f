/*
 * Runs an external PHP download process for one project, which fetches invoice XML files and
 * metadata through a FIEL-based portal session, and imports what it returns into the project
 * database. Each public entry point creates working folders under a fresh GUID, copies the
 * project's FIEL files there, runs the PHP process with retries, and rejects output that is empty
 * or contains "ERROR". It then reads markers such as "TOTAL FOUND", "TOTAL DOWNLOADED" and
 * "[METAFILE=...]" from that output text. XML downloads count against a per-project web scraping
 * limit kept in a central control record, which is checked before non-canceled-only downloads and
 * raised after each successful one. Pipe-delimited metadata files are loaded into a DataTable to
 * import metadata, update per-day invoice counts, flag missing or canceled invoices and verify
 * cancellations. Runs end by deleting their temporary folders and, in most entry points, moving
 * the metadata file aside, ignoring any failure during that cleanup.
 */
namespace SATProcessCore.BusinessLayer.WebScraping
{
    using DataLayer.Permissions;
    using Global;
    using LORVAVEX.MINETRA.CoreFoundation.eBook.BusinessLayer.DefaultBooks;
    using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATProcess;
    using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
    using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
    using LORVAVEX.PROCNASA;
    using SATDownloaderCore.Classes;
    using SATDownloaderCore.Entities;
    using SATDownloaderCore.Entities.Enums;
    using SATProcessCore.BusinessLayer.Configuration.AutomaticDownloadParams;
    using SATProcessCore.BusinessLayer.DownloadCenter;
    using SATProcessCore.BusinessLayer.Permissions;
    using SATProcessCore.BusinessLayer.SATProcess;
    using SATProcessCore.BusinessLayer.SATWSProcess;
    using SATProcessCore.DataLayer.SATProcess;
    using SATProcessCore.EntityObjects;
    using SATProcessCore.EntityObjects.Enums;
    using SATProcessCore.EntityObjects.Historics;
    using SATProcessCore.EntityObjects.MissingInvoices;
    using SATProcessCore.EntityObjects.SATWSProcess;
    using SATProcessCore.EntityObjects.WebScraping;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml;
    using static SATProcessCore.EntityObjects.Enums.SolicitudSAT;
    using Funciones = SATProcessCore.Global.Funciones;

    /// <summary>
    /// One instance is bound to one project. The constructor reads the scraping limit and two
    /// configuration flags once, and every entry point reuses them. Separate instances working on
    /// the same project share the database scraping control record and the per-type metadata folder
    /// on disk, but never their GUID-named working folders.
    /// </summary>
    public class CLS_PhpWebScraping_BAL
    {
        /// <summary>
        /// Resolves a project's connection strings and name by id in GetGlobalConfig.
        /// </summary>
        private readonly IPermissions permissions;
        private readonly string CONTROL_FILE_PATH = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Minetra", "AuditaNET", "Importaciones", "WebScraping");
        /// <summary>
        /// Passed as the time limit to every PHP run in this class, not only to runs for canceled
        /// invoices. Its unit follows the timeInMinutes parameter of the RunProcess wrappers.
        /// </summary>
        private const int MinutesForCanceledProcess = 60;
        /// <summary>
        /// Wait in milliseconds (30 seconds) before retrying after a portal page error or an
        /// expired session. With 10 attempts, one run can spend up to 10 × 30 s = 5 minutes
        /// sleeping before it gives up.
        /// </summary>
        private const int SleepTime = 30000;
        /// <summary>
        /// Fallback limit, used when the project has no automatic download parameter record.
        /// </summary>
        public const int DefaultScrapingLimit = 10000;
        /// <summary>
        /// Reads and saves the current scraping control record (TotalDownloaded, Available, Id) on
        /// the central connection string. The limit check and the counter update both go through
        /// it.
        /// </summary>
        private readonly CLS_ScrapingControl_BAL ScrapingControlBAL;
        private CLS_StorageFileConfigurations_BAL StorageFileConfigurationsBAL;
        /// <summary>
        /// Read once in the constructor and handed to the CFDI importer in ImportXmls.
        /// </summary>
        private bool IsThereConnectionAzureBlob;
        /// <summary>
        /// Root for the per-run FIEL copies. Each run appends FIEL-{ProjectID}/{invoiceType}/{guid}
        /// and deletes that leaf folder when it finishes.
        /// </summary>
        private string FielPartialPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Minetra", "PHPDescargas");
        private string CentralConnectionString { get; set; }
        private string ConnectionString { get; set; }
        /// <summary>
        /// Base for the TEMP working folders, for the metadata file names returned by the PHP
        /// process, and for the scripts folder that holds the session cookie files.
        /// </summary>
        private string ExecutionPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
        private int ProjectID { get; set; }
        /// <summary>
        /// Maximum total of XML downloads recorded in the control record before
        /// CanDownloadByScrapingProcess starts to refuse new downloads.
        /// </summary>
        private int WebScrapingLimit { get; set; }
        /// <summary>
        /// When true, a canceled-only request for issued invoices is widened into a full download.
        /// Read once from the project's general configuration.
        /// </summary>
        private bool DownloadCanceledIssuedInvoices;

        /// <summary>
        /// Makes several database reads at construction: automatic download parameters on the
        /// central database, and storage and general configuration on the project database. An
        /// empty or whitespace centralConnectionString falls back to
        /// GLOBAL.CONFIG.SystemConnectionString.
        /// </summary>
        public CLS_PhpWebScraping_BAL(int projectId, string connectionString, string centralConnectionString = "")
        {
            ProjectID = projectId;
            ConnectionString = connectionString;
            CentralConnectionString = string.IsNullOrWhiteSpace(centralConnectionString) ? GLOBAL.CONFIG.SystemConnectionString : centralConnectionString;
            permissions = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
            ScrapingControlBAL = new CLS_ScrapingControl_BAL(CentralConnectionString);
            CLS_AutomaticDownloadParams2_BAL downloadBAL = new CLS_AutomaticDownloadParams2_BAL(CentralConnectionString);
            // A missing parameter record gives a null result, so DefaultScrapingLimit (10000)
            // applies. A stored LimiteCfdi value is used as it is.
            WebScrapingLimit = downloadBAL.findOneByProjectId(projectId)?.LimiteCfdi ?? DefaultScrapingLimit;
            StorageFileConfigurationsBAL = new CLS_StorageFileConfigurations_BAL(ConnectionString);
            IsThereConnectionAzureBlob = StorageFileConfigurationsBAL.IsThereConnectionAzureBlobGMaestraSAT();
            DownloadCanceledIssuedInvoices = new CLS_GeneralConfig_BAL(ConnectionString).GetGeneralConfigInfo().DownloadCanceledIssuedInvoices;
        }

        /// <summary>
        /// Convenience overload that always locks the importation (lockImportation = true).
        /// </summary>
        public int DownloadAndImportXmlByUUIDs(List<CLS_MissingInvoice_Info> missingInvoices, DateTime startDate, DateTime endDate, InvoiceType invoiceType, bool onlyCanceled, bool overwrite = false)
        {
            return DownloadAndImportXmlByUUIDs(missingInvoices, startDate, endDate, invoiceType, onlyCanceled, true, overwrite);
        }

        /// <summary>
        /// Downloads the listed UUIDs, imports their XMLs for startDate..endDate and verifies
        /// cancellations. Along the way it marks each CLS_MissingInvoice_Info whose XML file or
        /// canceled metadata row was found. The return value counts the entries flagged Downloaded,
        /// not the totals reported by the PHP process.
        /// </summary>
        public int DownloadAndImportXmlByUUIDs(List<CLS_MissingInvoice_Info> missingInvoices, DateTime startDate, DateTime endDate, InvoiceType invoiceType, bool onlyCanceled, bool lockImportation, bool overwrite = false)
        {
            // A fresh GUID keeps this run's FIEL, XML, error and UUID folders apart from
            // concurrent runs. The metadata folder has no GUID and collects files from every run
            // of this project and invoice type.
            string guid = Guid.NewGuid().ToString();
            string metadataFile = string.Empty;
            string fielFolder = Path.Combine(FielPartialPath, $"FIEL-{ProjectID}", $"{invoiceType}", guid);
            string outputFolder = Path.Combine(ExecutionPath, "TEMP", "XMLS", $"{ProjectID}", $"{invoiceType}", guid);
            string errorFolder = Path.Combine(ExecutionPath, "TEMP", "ERRORES", $"{ProjectID}", $"{invoiceType}", guid);
            string uuidsFolder = Path.Combine(ExecutionPath, "TEMP", "TXTFILES", $"{ProjectID}", $"{invoiceType}", guid);
            string metadataFolder = Path.Combine(ExecutionPath, "TEMP", "METADATAFILES", $"{ProjectID}", $"{invoiceType}");

            try
            {
                // For issued invoices the request is widened when the configuration allows it. For
                // example, Emited with onlyCanceled true and DownloadCanceledIssuedInvoices true
                // gives onlyCanceled false, so the limit check below runs and downloadType becomes
                // Both. Received invoices keep the caller's value.
                if (onlyCanceled && invoiceType == InvoiceType.Emited)
                {
                    onlyCanceled = DownloadCanceledIssuedInvoices ? false : true;
                }

                Funciones.Log("DownloadAndImportXmlByUUIDs", "PHP-CFDI_Log");
                Funciones.Log($"Invoice Type: {invoiceType}", "PHP-CFDI_Log");
                Funciones.Log($"Download Canceled: {onlyCanceled}", "PHP-CFDI_Log");

                // Canceled-only downloads skip the scraping limit check. Every other request
                // throws here once a stored control record has reached WebScrapingLimit.
                if (!onlyCanceled)
                {
                    CanDownloadByScrapingProcess(ProjectID);
                }

                Global globalConfig = GetGlobalConfig(ProjectID);
                string companyRfc = GetCompanyInformation().Rfc;

                Funciones.Log("Fiel Folder: " + fielFolder, "PHP-CFDI_Log");
                Funciones.Log("XML Folder: " + outputFolder, "PHP-CFDI_Log");
                Funciones.Log("Error Folder: " + errorFolder, "PHP-CFDI_Log");
                Funciones.Log("UUID's Files Folder: " + uuidsFolder, "PHP-CFDI_Log");
                Funciones.Log("Metadata Files Folder: " + metadataFolder, "PHP-CFDI_Log");

                SQLFunctions sqlFunctions = GetSQLFunctions(globalConfig);

                // The FIEL files must be in fielFolder before the PHP process runs, because the
                // parameters built below point the process to that folder.
                DownloadFiel(sqlFunctions, fielFolder);

                List<string> missingUUIDs = new List<string>();
                missingInvoices.ForEach(x => missingUUIDs.Add(x.UUID));
                // Only the UUID strings reach the PHP process, one per line in uuids.txt. The
                // CLS_MissingInvoice_Info objects are kept so their Downloaded flags can be set
                // later.
                string uuidFilePath = CreateUUIDFile(uuidsFolder, missingUUIDs);

                bool isEmitedInvoice = invoiceType == InvoiceType.Emited;
                PhpProcess phpProcess = GetPhpProcess(ExecutionPath);

                // Only a canceled-only request for emitted or received invoices becomes Canceled.
                // Every other case asks for Both, XML and canceled data.
                DownloadType downloadType = ((invoiceType == InvoiceType.Emited || invoiceType == InvoiceType.Received) && onlyCanceled) ? DownloadType.Canceled : DownloadType.Both;
                string parameters = phpProcess.GetUUIDParameters(uuidFilePath, isEmitedInvoice, outputFolder, fielFolder, downloadType);

                Funciones.Log("UUIDs Parameters: " + parameters, "PHP-CFDI_Log");

                // Retries up to 10 times on portal page errors, expired sessions or exceptions.
                // The text returned is then checked by ValidateResult, which throws on empty
                // output or on any occurrence of "ERROR".
                string result = RunProcess(phpProcess, parameters, companyRfc, MinutesForCanceledProcess);

                Funciones.Log("PHP Result String: " + result, "PHP-CFDI_Log");

                ValidateResult(result);

                // Taken from the "[METAFILE=name]" marker and kept in the outer variable, so the
                // finally block can move the file even if a later step throws.
                metadataFile = ExtractMetadataFileName(result);

                if (downloadType == DownloadType.XML || downloadType == DownloadType.Both)
                {
                    // When the output reports "DOWNLOADED: 0", nothing was saved. The counter
                    // update and the import are then skipped.
                    if (!result.Contains("DOWNLOADED: 0"))
                    {
                        // For example, output containing "TOTAL DOWNLOADED: 37" adds 37 to the
                        // control record total before the import runs.
                        int downloaded = ExtractTotalByOutput(result, true);

                        UpdateScrapingControl(ProjectID, downloaded);

                        //En la descarga por UUIDS no se genera archivo de metadata, asi que hay que utilizar la carpeta de salida para actualizar la lista de faltantes
                        SetDownloadStatusToMissingInvoicesByOutputFolder(outputFolder, missingInvoices);

                        // A non-empty string from ImportXmls is an error message, because import
                        // exceptions are caught there and returned as text. Throwing it sends
                        // control to the catch below, which wraps it.
                        string importResult = ImportXmls(companyRfc, startDate, endDate, outputFolder, errorFolder, invoiceType, lockImportation, overwrite);

                        if (!string.IsNullOrWhiteSpace(importResult))
                        {
                            throw new Exception(importResult);
                        }
                    }
                }

                if (downloadType == DownloadType.Canceled || downloadType == DownloadType.Both)
                {
                    // Runs only when the PHP output found something. With "TOTAL FOUND: 0" no
                    // canceled metadata exists to match against the missing invoices.
                    if (!result.Contains("TOTAL FOUND: 0"))
                    {
                        //No se puede utilizar ValidateMoreThan500, porque la Metadata de las UUIDs no corresponde a las facturas de la fecha 
                        //ya que el SAT las agrupa por la fecha de la solicitud y no por cada UUID
                        SetDownloadStatusToMissingInvoicesByMetadata(metadataFile, missingInvoices);

                        // VerifyCanceled returns at once when the output names no usable metadata
                        // file. Its list of UUIDs is not needed by this overload.
                        VerifyCanceled(globalConfig, sqlFunctions, companyRfc, result, lockImportation);
                    }
                }

                // An invoice counts as Downloaded if either its XML landed in outputFolder or its
                // UUID appears among the canceled metadata rows.
                return missingInvoices.Count(x => x.Downloaded);
            }
            catch (Exception ex)
            {
                // Every failure is logged and rethrown with the method name as a prefix, keeping
                // the original exception as InnerException.
                Funciones.Log("PHP Exception: " + ex.Message, "PHP-CFDI_Log");
                throw new Exception($"DownloadAndImportXmlByUUIDs: " + ex.Message, ex);
            }
            finally
            {
                // Errors during cleanup are swallowed so they never replace the method's result or
                // exception. The XML and error folders are passed true, so they stay in place
                // while they still contain .xml files.
                try
                {
                    MoveMetadataFile(metadataFolder, metadataFile);
                    DeleteFolder(fielFolder);
                    DeleteFolder(outputFolder, true);
                    DeleteFolder(errorFolder, true);
                    DeleteFolder(uuidsFolder);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Locks the importation, as the newer wrapper does, and forwards to the string-list
        /// overload below.
        /// </summary>
        [Obsolete("This function is deprecated. Use the function DownloadAndImportXmlByUUIDs(List<CLS_MissingInvoice_Info> missingInvoices, DateTime startDate, DateTime endDate, Enums.SolicitudSAT.InvoiceType invoiceType, bool onlyCanceled) instead.")]
        public int DownloadAndImportXmlByUUIDs(List<string> missingUUIDs, DateTime startDate, DateTime endDate, InvoiceType invoiceType, bool onlyCanceled, bool overwrite = false)
        {
            return DownloadAndImportXmlByUUIDs(missingUUIDs, startDate, endDate, invoiceType, onlyCanceled, true, overwrite);
        }

        /// <summary>
        /// Same flow as the CLS_MissingInvoice_Info version, but with bare UUID strings. No
        /// per-invoice flags are set, and the result is the "TOTAL FOUND" count from the PHP
        /// output.
        /// </summary>
        [Obsolete("This function is deprecated. Use the function DownloadAndImportXmlByUUIDs(List<CLS_MissingInvoice_Info> missingInvoices, DateTime startDate, DateTime endDate, Enums.SolicitudSAT.InvoiceType invoiceType, bool onlyCanceled) instead.")]
        public int DownloadAndImportXmlByUUIDs(List<string> missingUUIDs, DateTime startDate, DateTime endDate, InvoiceType invoiceType, bool onlyCanceled, bool lockImportation, bool overwrite = false)
        {
            string guid = Guid.NewGuid().ToString();
            string metadataFile = string.Empty;
            string fielFolder = Path.Combine(FielPartialPath, $"FIEL-{ProjectID}", $"{invoiceType}", guid);
            string outputFolder = Path.Combine(ExecutionPath, "TEMP", "XMLS", $"{ProjectID}", $"{invoiceType}", guid);
            string errorFolder = Path.Combine(ExecutionPath, "TEMP", "ERRORES", $"{ProjectID}", $"{invoiceType}", guid);
            string uuidsFolder = Path.Combine(ExecutionPath, "TEMP", "TXTFILES", $"{ProjectID}", $"{invoiceType}", guid);
            string metadataFolder = Path.Combine(ExecutionPath, "TEMP", "METADATAFILES", $"{ProjectID}", $"{invoiceType}");

            try
            {
                if (onlyCanceled && invoiceType == InvoiceType.Emited)
                {
                    onlyCanceled = DownloadCanceledIssuedInvoices ? false : true;
                }

                Funciones.Log("DownloadAndImportXmlByUUIDs", "PHP-CFDI_Log");
                Funciones.Log($"Invoice Type: {invoiceType}", "PHP-CFDI_Log");
                Funciones.Log($"Download Canceled: {onlyCanceled}", "PHP-CFDI_Log");

                if (!onlyCanceled)
                {
                    CanDownloadByScrapingProcess(ProjectID);
                }

                Global globalConfig = GetGlobalConfig(ProjectID);
                string companyRfc = GetCompanyInformation().Rfc;

                Funciones.Log("Fiel Folder: " + fielFolder, "PHP-CFDI_Log");
                Funciones.Log("XML Folder: " + outputFolder, "PHP-CFDI_Log");
                Funciones.Log("Error Folder: " + errorFolder, "PHP-CFDI_Log");
                Funciones.Log("UUID's Files Folder: " + uuidsFolder, "PHP-CFDI_Log");
                Funciones.Log("Metadata Files Folder: " + metadataFolder, "PHP-CFDI_Log");

                SQLFunctions sqlFunctions = GetSQLFunctions(globalConfig);

                DownloadFiel(sqlFunctions, fielFolder);

                // The UUIDs are written as given, one per line. An empty list produces an empty
                // uuids.txt.
                string uuidFilePath = CreateUUIDFile(uuidsFolder, missingUUIDs);
                bool isEmitedInvoice = invoiceType == InvoiceType.Emited;
                PhpProcess phpProcess = GetPhpProcess(ExecutionPath);

                DownloadType downloadType = ((invoiceType == InvoiceType.Emited || invoiceType == InvoiceType.Received) && onlyCanceled) ? DownloadType.Canceled : DownloadType.Both;
                string parameters = phpProcess.GetUUIDParameters(uuidFilePath, isEmitedInvoice, outputFolder, fielFolder, downloadType);

                Funciones.Log("UUIDs Parameters: " + parameters, "PHP-CFDI_Log");

                string result = RunProcess(phpProcess, parameters, companyRfc, MinutesForCanceledProcess);

                Funciones.Log("PHP Result String: " + result, "PHP-CFDI_Log");

                ValidateResult(result);

                metadataFile = ExtractMetadataFileName(result);

                if (downloadType == DownloadType.XML || downloadType == DownloadType.Both)
                {
                    if (!result.Contains("DOWNLOADED: 0"))
                    {
                        int downloaded = ExtractTotalByOutput(result, true);

                        UpdateScrapingControl(ProjectID, downloaded);

                        // The failure rule is the same as in the newer overload: any text returned
                        // by ImportXmls aborts the call through the throw below.
                        string importResult = ImportXmls(companyRfc, startDate, endDate, outputFolder, errorFolder, invoiceType, lockImportation, overwrite);

                        if (!string.IsNullOrWhiteSpace(importResult))
                        {
                            throw new Exception(importResult);
                        }
                    }
                }

                if (downloadType == DownloadType.Canceled || downloadType == DownloadType.Both)
                {
                    if (!result.Contains("TOTAL FOUND: 0"))
                    {
                        VerifyCanceled(globalConfig, sqlFunctions, companyRfc, result, lockImportation);
                    }
                }

                // Parsed from "TOTAL FOUND: n". The result is 0 when the marker is missing, even
                // if XMLs were imported.
                return ExtractTotalByOutput(result, false);
            }
            catch (Exception ex)
            {
                Funciones.Log("PHP Exception: " + ex.Message, "PHP-CFDI_Log");
                throw new Exception($"DownloadAndImportXmlByUUIDs: " + ex.Message, ex);
            }
            finally
            {
                try
                {
                    MoveMetadataFile(metadataFolder, metadataFile);
                    DeleteFolder(fielFolder);
                    DeleteFolder(outputFolder, true);
                    DeleteFolder(errorFolder, true);
                    DeleteFolder(uuidsFolder);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Passes only the incidents' UUIDs to the obsolete string-list overload, with onlyCanceled
        /// false. The importation is therefore locked, the scraping limit is checked, and the
        /// result is the "TOTAL FOUND" count.
        /// </summary>
        public int DownloadAndImportXmlByUUIDs(List<CLS_Incidents_Info> incidents, DateTime startDate, DateTime endDate, InvoiceType invoiceType, bool overwrite = false)
        {
            List<string> missingUUIDs = new List<string>();
            incidents.ForEach(x => missingUUIDs.Add(x.UUID));

            return DownloadAndImportXmlByUUIDs(missingUUIDs, startDate, endDate, invoiceType, false, overwrite);
        }

        /// <summary>
        /// Convenience overload that always locks the importation and forwards scheduledDocumentId
        /// and overwrite unchanged.
        /// </summary>
        public int DownloadAndImportXml(DateTime startDate, DateTime endDate, InvoiceType invoiceType, bool onlyCanceled, int scheduledDocumentId = 0, bool overwrite = false)
        {
            return DownloadAndImportXml(startDate, endDate, invoiceType, onlyCanceled, true, scheduledDocumentId, overwrite);
        }

        /// <summary>
        /// Downloads by date range rather than by UUID list. XMLs are imported, the metadata file
        /// is imported into the project, days named by SECOND= markers get their more-than-500
        /// flag, and canceled invoices are verified. When scheduledDocumentId &gt; 0, the canceled
        /// rows found are also written through CLS_BitacoraCanceladosSAT_DAL.InsertFromMetadata.
        /// </summary>
        public int DownloadAndImportXml(DateTime startDate, DateTime endDate, InvoiceType invoiceType, bool onlyCanceled, bool lockImportation, int scheduledDocumentId = 0, bool overwrite = false)
        {
            string guid = Guid.NewGuid().ToString();
            string metadataFile = string.Empty;
            string fielFolder = Path.Combine(FielPartialPath, $"FIEL-{ProjectID}", $"{invoiceType}", guid);
            string outputFolder = Path.Combine(ExecutionPath, "TEMP", "XMLS", $"{ProjectID}", $"{invoiceType}", guid);
            string errorFolder = Path.Combine(ExecutionPath, "TEMP", "ERRORES", $"{ProjectID}", $"{invoiceType}", guid);
            string metadataFolder = Path.Combine(ExecutionPath, "TEMP", "METADATAFILES", $"{ProjectID}", $"{invoiceType}");
            DownloadType downloadType;

            try
            {
                if (onlyCanceled && invoiceType == InvoiceType.Emited)
                {
                    onlyCanceled = DownloadCanceledIssuedInvoices ? false : true;
                }

                Funciones.Log("DownloadAndImportXml", "PHP-CFDI_Log");
                Funciones.Log($"Invoice Type: {invoiceType}", "PHP-CFDI_Log");
                Funciones.Log($"Download Canceled: {onlyCanceled}", "PHP-CFDI_Log");

                if (!onlyCanceled)
                {
                    CanDownloadByScrapingProcess(ProjectID);
                }

                Global globalConfig = GetGlobalConfig(ProjectID);
                string companyRfc = GetCompanyInformation().Rfc;

                Funciones.Log("Fiel Folder: " + fielFolder, "PHP-CFDI_Log");
                Funciones.Log("XML Folder: " + outputFolder, "PHP-CFDI_Log");
                Funciones.Log("Error Folder: " + errorFolder, "PHP-CFDI_Log");
                Funciones.Log("Metadata Files Folder: " + metadataFolder, "PHP-CFDI_Log");

                // Computed inside the try so that the widened onlyCanceled value above is the one
                // used.
                downloadType = ((invoiceType == InvoiceType.Emited || invoiceType == InvoiceType.Received) && onlyCanceled) ? DownloadType.Canceled : DownloadType.Both;

                // Ciec is read from the project's general configuration (ContrasenaSAT) on every
                // run. CerFolder is the per-run FIEL folder that DownloadFiel fills just below.
                DownloadInfo downloadInfo = new DownloadInfo
                {
                    StartDate = startDate,
                    EndDate = endDate,
                    Emited = (invoiceType == InvoiceType.Emited),
                    Received = (invoiceType == InvoiceType.Received),
                    OutputFolder = outputFolder,
                    Rfc = companyRfc,
                    CerFolder = fielFolder,
                    Ciec = new CLS_GeneralConfig_BAL(ConnectionString).GetGeneralConfigInfo().ContrasenaSAT,
                    DownloadType = downloadType
                };

                Funciones.Log($"RFC: {downloadInfo.Rfc} | Tipo {(downloadInfo.Emited ? "Emitido" : "Recibido")} | FECHAS {downloadInfo.StartDate} AL {downloadInfo.EndDate} |", "PHP-CFDI_Log");

                SQLFunctions sqlFunctions = GetSQLFunctions(globalConfig);

                DownloadFiel(sqlFunctions, downloadInfo.CerFolder);

                PhpProcess phpProcess = GetPhpProcess(ExecutionPath);
                // The DownloadInfo overload of RunProcess is used here. onlyCanceled is passed to
                // the PHP process as a separate flag alongside DownloadType.
                string result = RunProcess(phpProcess, downloadInfo, onlyCanceled, MinutesForCanceledProcess);

                Funciones.Log("PHP Result String: " + result, "PHP-CFDI_Log");

                ValidateResult(result);

                metadataFile = ExtractMetadataFileName(result);

                if (downloadType == DownloadType.XML || downloadType == DownloadType.Both)
                {
                    if (!result.Contains("DOWNLOADED: 0"))
                    {
                        int downloaded = ExtractTotalByOutput(result, true);

                        UpdateScrapingControl(ProjectID, downloaded);

                        // Dates are passed through to the importer, which flattens them to whole
                        // days unless they are DateTime.MinValue.
                        string importResult = ImportXmls(companyRfc, startDate, endDate, downloadInfo.OutputFolder, errorFolder, invoiceType, lockImportation, overwrite);

                        if (!string.IsNullOrWhiteSpace(importResult))
                        {
                            throw new Exception(importResult);
                        }
                    }
                }

                // The metadata import and the more-than-500 flagging are best effort here. Any
                // failure is ignored, so the cancellation checks still run and the total is still
                // returned. The onlyCanceled flag selects ImportMetadata's path: a bulk import
                // with daily totals, or per-UUID processing.
                try
                {
                    ImportMetadata(metadataFile, startDate, endDate, invoiceType, onlyCanceled);
                    ValidateMoreThan500(result, startDate, endDate, invoiceType);
                }
                catch
                {
                }

                if (downloadType == DownloadType.Canceled || downloadType == DownloadType.Both)
                {
                    if (!result.Contains("TOTAL FOUND: 0"))
                    {
                        // The returned UUIDs come from
                        // CancelledVerification.VerifyCancelledByUUID. The list is empty when the
                        // output names no usable metadata file.
                        List<string> canceledUuids = VerifyCanceled(globalConfig, sqlFunctions, companyRfc, result, lockImportation);

                        if (scheduledDocumentId > 0)
                        {
                            DataTable canceledInvoices = null;

                            if (canceledUuids.Any())
                            {
                                // Builds one filter over the canceled-only metadata. For example,
                                // ["A1", "B'2"] gives "UUID = 'A1' OR UUID = 'B''2'", where the
                                // doubled quote keeps the filter expression valid.
                                canceledInvoices = LoadMetadata(metadataFile, true)?.Select(string.Join(" OR ", canceledUuids.Select(x => $"UUID = '{x?.Replace("'", "''")}'")))?.CopyToDataTable();
                            }

                            if (canceledInvoices != null && canceledInvoices.Rows.Count > 0)
                            {
                                // Failures while writing the canceled rows are ignored and do not
                                // fail the download.
                                try
                                {
                                    CLS_BitacoraCanceladosSAT_DAL bitacoraCancelados = new CLS_BitacoraCanceladosSAT_DAL(ConnectionString);

                                    bitacoraCancelados.InsertFromMetadata(canceledInvoices, ConnectionString, scheduledDocumentId);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }

                // Returns the "TOTAL FOUND" count parsed from the output, or 0 when that marker is
                // absent.
                return ExtractTotalByOutput(result, false);
            }
            catch (Exception ex)
            {
                Funciones.Log("PHP Exception: " + ex.Message, "PHP-CFDI_Log");
                throw new Exception("DownloadAndImportXml: " + ex.Message, ex);
            }
            finally
            {
                try
                {
                    MoveMetadataFile(metadataFolder, metadataFile);
                    DeleteFolder(fielFolder);
                    DeleteFolder(outputFolder, true);
                    DeleteFolder(errorFolder, true);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Fetches and imports only metadata for a date range. The PHP run is requested as
        /// DownloadType.Canceled, no XML is imported, and the scraping limit is neither checked nor
        /// updated. Returns the number of metadata rows read from the file, or 0 when the output
        /// reports "TOTAL FOUND: 0".
        /// </summary>
        public int DownloadAndImportMetadata(DateTime startDate, DateTime endDate, InvoiceType invoiceType, bool onlyCanceled)
        {
            string guid = Guid.NewGuid().ToString();
            string metadataFile = string.Empty;
            string fielFolder = Path.Combine(FielPartialPath, $"FIEL-{ProjectID}", $"{invoiceType}", guid);
            string outputFolder = Path.Combine(ExecutionPath, "TEMP", "XMLS", $"{ProjectID}", $"{invoiceType}", guid);
            string errorFolder = Path.Combine(ExecutionPath, "TEMP", "ERRORES", $"{ProjectID}", $"{invoiceType}", guid);
            string metadataFolder = Path.Combine(ExecutionPath, "TEMP", "METADATAFILES", $"{ProjectID}", $"{invoiceType}");

            try
            {
                Funciones.Log("DownloadAndImportMetadata", "PHP-CFDI_Log");
                Funciones.Log($"Invoice Type: {invoiceType}", "PHP-CFDI_Log");
                Funciones.Log($"Download Canceled: {onlyCanceled}", "PHP-CFDI_Log");

                Global globalConfig = GetGlobalConfig(ProjectID);
                string companyRfc = GetCompanyInformation().Rfc;

                Funciones.Log("Fiel Folder: " + fielFolder, "PHP-CFDI_Log");
                Funciones.Log("XML Folder: " + outputFolder, "PHP-CFDI_Log");
                Funciones.Log("Error Folder: " + errorFolder, "PHP-CFDI_Log");
                Funciones.Log("Metadata Files Folder: " + metadataFolder, "PHP-CFDI_Log");

                DownloadInfo downloadInfo = new DownloadInfo
                {
                    StartDate = startDate,
                    EndDate = endDate,
                    Emited = (invoiceType == InvoiceType.Emited),
                    Received = (invoiceType == InvoiceType.Received),
                    OutputFolder = outputFolder,
                    Rfc = companyRfc,
                    CerFolder = fielFolder,
                    Ciec = new CLS_GeneralConfig_BAL(ConnectionString).GetGeneralConfigInfo().ContrasenaSAT,
                    DownloadType = DownloadType.Canceled
                };

                Funciones.Log($"RFC: {downloadInfo.Rfc} | Tipo {(downloadInfo.Emited ? "Emitido" : "Recibido")} | FECHAS {downloadInfo.StartDate} AL {downloadInfo.EndDate} |", "PHP-CFDI_Log");

                SQLFunctions sqlFunctions = GetSQLFunctions(globalConfig);

                DownloadFiel(sqlFunctions, downloadInfo.CerFolder);

                PhpProcess phpProcess = GetPhpProcess(ExecutionPath);
                string result = RunProcess(phpProcess, downloadInfo, onlyCanceled, MinutesForCanceledProcess);

                Funciones.Log("PHP Result String: " + result, "PHP-CFDI_Log");

                ValidateResult(result);

                metadataFile = ExtractMetadataFileName(result);
                // Unlike in DownloadAndImportXml, a failure while importing metadata propagates
                // here and fails the call. Only ValidateMoreThan500 is best effort.
                int countOfRowsImported = ImportMetadata(metadataFile, startDate, endDate, invoiceType, onlyCanceled);

                try
                {
                    ValidateMoreThan500(result, startDate, endDate, invoiceType);
                }
                catch
                { }

                // The row count comes from the file, so it is returned even when the rows were
                // already in the database.
                return result.Contains("TOTAL FOUND: 0") ? 0 : countOfRowsImported;
            }
            catch (Exception ex)
            {
                Funciones.Log("PHP Exception: " + ex.Message, "PHP-CFDI_Log");
                throw new Exception("DownloadAndImportMetadata: " + ex.Message, ex);
            }
            finally
            {
                // Output and error folders are deleted even if they hold XML files, because
                // nothing is imported from them in this method.
                try
                {
                    MoveMetadataFile(metadataFolder, metadataFile);
                    DeleteFolder(fielFolder);
                    DeleteFolder(outputFolder);
                    DeleteFolder(errorFolder);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Fetches canceled metadata for a list of UUIDs. The metadata always goes through
        /// ProcessMetadataByUUIDs, which imports it and updates the per-day counts. The scraping
        /// limit is not involved.
        /// </summary>
        public int DownloadAndImportMetadataByUUIDs(List<string> missingUUIDs, InvoiceType invoiceType)
        {
            string guid = Guid.NewGuid().ToString();
            string metadataFile = string.Empty;
            string fielFolder = Path.Combine(FielPartialPath, $"FIEL-{ProjectID}", $"{invoiceType}", guid);
            string outputFolder = Path.Combine(ExecutionPath, "TEMP", "XMLS", $"{ProjectID}", $"{invoiceType}", guid);
            string uuidsFolder = Path.Combine(ExecutionPath, "TEMP", "TXTFILES", $"{ProjectID}", $"{invoiceType}", guid);
            string metadataFolder = Path.Combine(ExecutionPath, "TEMP", "METADATAFILES", $"{ProjectID}", $"{invoiceType}");

            try
            {
                Funciones.Log("DownloadAndImportMetadataByUUIDs", "PHP-CFDI_Log");
                Funciones.Log($"Invoice Type: {invoiceType}", "PHP-CFDI_Log");

                Global globalConfig = GetGlobalConfig(ProjectID);
                string companyRfc = GetCompanyInformation().Rfc;

                Funciones.Log("Fiel Folder: " + fielFolder, "PHP-CFDI_Log");
                Funciones.Log("XML Folder: " + outputFolder, "PHP-CFDI_Log");
                Funciones.Log("UUID's Files Folder: " + uuidsFolder, "PHP-CFDI_Log");
                Funciones.Log("Metadata Files Folder: " + metadataFolder, "PHP-CFDI_Log");

                SQLFunctions sqlFunctions = GetSQLFunctions(globalConfig);
                DownloadFiel(sqlFunctions, fielFolder);

                string uuidFilePath = CreateUUIDFile(uuidsFolder, missingUUIDs);
                bool isEmitedInvoice = invoiceType == InvoiceType.Emited;
                PhpProcess phpProcess = GetPhpProcess(ExecutionPath);

                // Requested as DownloadType.Canceled, so this run asks the PHP process for the
                // metadata of the listed UUIDs rather than for their XML files.
                string parameters = phpProcess.GetUUIDParameters(uuidFilePath, isEmitedInvoice, outputFolder, fielFolder, DownloadType.Canceled);

                Funciones.Log("UUIDs Parameters: " + parameters, "PHP-CFDI_Log");

                string result = RunProcess(phpProcess, parameters, companyRfc, MinutesForCanceledProcess);

                Funciones.Log("PHP Result String: " + result, "PHP-CFDI_Log");

                ValidateResult(result);

                metadataFile = ExtractMetadataFileName(result);

                // The short-circuit skips ImportMetadata entirely when nothing was found.
                // Otherwise the count is the number of rows in the metadata file.
                return result.Contains("TOTAL FOUND: 0") ? 0 : ImportMetadata(metadataFile, invoiceType);
            }
            catch (Exception ex)
            {
                Funciones.Log("PHP Exception: " + ex.Message, "PHP-CFDI_Log");
                throw new Exception("DownloadAndImportMetadataByUUIDs: " + ex.Message, ex);
            }
            finally
            {
                try
                {
                    MoveMetadataFile(metadataFolder, metadataFile);
                    DeleteFolder(fielFolder);
                    DeleteFolder(outputFolder);
                    DeleteFolder(uuidsFolder);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Downloads the XMLs of the given incidents and stores each file's raw text on the
        /// matching incident's Xml property instead of importing it. The working folders also
        /// include year and month. The return value is the "TOTAL DOWNLOADED" count, or 0 when that
        /// marker is missing.
        /// </summary>
        public int DownloadAndSaveXml(List<CLS_Incidents_Info> incidents, int year, int month, InvoiceType invoiceType)
        {
            string guid = Guid.NewGuid().ToString();
            string fielFolder = Path.Combine(FielPartialPath, $"FIEL-{ProjectID}", $"{invoiceType}", guid);
            string outputFolder = Path.Combine(ExecutionPath, "TEMP", "XMLS", $"{ProjectID}", $"{invoiceType}", $"{year}", $"{month}", guid);
            string errorFolder = Path.Combine(ExecutionPath, "TEMP", "ERRORES", $"{ProjectID}", $"{invoiceType}", $"{year}", $"{month}", guid);
            string uuidsFolder = Path.Combine(ExecutionPath, "TEMP", "TXTFILES", $"{ProjectID}", $"{invoiceType}", $"{year}", $"{month}", guid);
            string metadataFolder = Path.Combine(ExecutionPath, "TEMP", "METADATAFILES", $"{ProjectID}", $"{invoiceType}", $"{year}", $"{month}");

            try
            {
                Funciones.Log("DownloadAndSaveXml", "PHP-CFDI_Log");

                // Always checks the scraping limit, because this method only downloads XML.
                CanDownloadByScrapingProcess(ProjectID);

                Global globalConfig = GetGlobalConfig(ProjectID);
                string companyRfc = GetCompanyInformation().Rfc;

                Funciones.Log("Fiel Folder: " + fielFolder, "PHP-CFDI_Log");
                Funciones.Log("XML Folder: " + outputFolder, "PHP-CFDI_Log");
                Funciones.Log("Error Folder: " + errorFolder, "PHP-CFDI_Log");
                Funciones.Log("UUID's Files Folder: " + uuidsFolder, "PHP-CFDI_Log");
                Funciones.Log("Metadata Files Folder: " + metadataFolder, "PHP-CFDI_Log");

                SQLFunctions sqlFunctions = GetSQLFunctions(globalConfig);
                DownloadFiel(sqlFunctions, fielFolder);

                List<string> missingUUIDs = new List<string>();
                incidents.ForEach(x => missingUUIDs.Add(x.UUID));
                string uuidFilePath = CreateUUIDFile(uuidsFolder, missingUUIDs);

                bool isEmitedInvoice = invoiceType == InvoiceType.Emited;
                PhpProcess phpProcess = GetPhpProcess(ExecutionPath);

                // DownloadType.XML asks only for the XML files. No metadata file is expected, and
                // none is moved in the finally block.
                string parameters = phpProcess.GetUUIDParameters(uuidFilePath, isEmitedInvoice, outputFolder, fielFolder, DownloadType.XML);

                Funciones.Log("UUIDs Parameters: " + parameters, "PHP-CFDI_Log");

                string result = RunProcess(phpProcess, parameters, companyRfc, MinutesForCanceledProcess);

                Funciones.Log("PHP Result String: " + result, "PHP-CFDI_Log");

                ValidateResult(result);

                if (!result.Contains("DOWNLOADED: 0"))
                {
                    int downloaded = ExtractTotalByOutput(result, true);

                    UpdateScrapingControl(ProjectID, downloaded);

                    // Must run before the finally block deletes outputFolder. After that, the XML
                    // content survives only in the incidents' Xml strings.
                    SetXmlToHistoricalIncidents(outputFolder, incidents);
                }

                return ExtractTotalByOutput(result, true);
            }
            catch (Exception ex)
            {
                Funciones.Log("PHP Exception: " + ex.Message, "PHP-CFDI_Log");
                // Wraps only the message text of the original exception, without passing it on as
                // InnerException.
                throw new Exception("DownloadAndSaveXml: " + ex.Message);
            }
            finally
            {
                try
                {
                    // All four folders are deleted regardless of their content.
                    DeleteFolder(fielFolder);
                    DeleteFolder(outputFolder);
                    DeleteFolder(errorFolder);
                    DeleteFolder(uuidsFolder);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Answers whether totalInvoices more downloads fit under the limit. For example, with
        /// limit 10000 and 9800 already downloaded, 150 gives 9950 &lt;= 10000 (true), while 250
        /// gives 10050 (false).
        /// </summary>
        public bool DownloadsAvailable(int totalInvoices)
        {
            var control = ScrapingControlBAL.GetCurrentEntityObject(ProjectID);

            return (control.TotalDownloaded + totalInvoices) <= WebScrapingLimit;
        }

        /// <summary>
        /// Returns the limit fixed in the constructor: LimiteCfdi, or DefaultScrapingLimit when
        /// there is no parameter record.
        /// </summary>
        public int GetWebScrapingLimit()
        {
            return WebScrapingLimit;
        }

        /// <summary>
        /// Copies the project's FIEL files into fielFolder through Fiel.DownloadLocal. Every
        /// download path calls this before building the PHP parameters.
        /// </summary>
        private void DownloadFiel(SQLFunctions sqlFunctions, string fielFolder)
        {
            Fiel fiel = new Fiel(sqlFunctions, ProjectID);

            fiel.DownloadLocal(fielFolder);
        }

        /// <summary>
        /// Walks every node below the given one, depth first, and registers each node's prefix and
        /// namespace URI. This lets the XPath with the cfdi: and tfd: prefixes resolve against
        /// whatever namespaces the file actually uses.
        /// </summary>
        private void AddNamespaces(XmlNode nodes, XmlNamespaceManager namespaceManager)
        {
            foreach (XmlNode node in nodes)
            {
                if (node.HasChildNodes)
                {
                    AddNamespaces(node, namespaceManager);
                }
                if (!string.IsNullOrWhiteSpace(node.Prefix) || !string.IsNullOrWhiteSpace(node.NamespaceURI))
                {
                    namespaceManager.AddNamespace(node.Prefix, node.NamespaceURI);
                }
            }
        }

        /// <summary>
        /// Reads every .xml file in outputFolder, takes the UUID attribute of its
        /// cfdi:Comprobante/cfdi:Complemento/tfd:TimbreFiscalDigital node, and copies the raw XML
        /// text onto each incident whose UUID matches, ignoring case.
        /// </summary>
        private void SetXmlToHistoricalIncidents(string outputFolder, List<CLS_Incidents_Info> incidents)
        {
            List<FileDetail> resultList = new List<FileDetail>();
            DirectoryInfo directoryInfoXml = new DirectoryInfo(outputFolder);
            FileInfo[] xmlFiles = directoryInfoXml.GetFiles("*.xml");
            // One XmlDocument is reused for all files. Each LoadXml replaces the previous file's
            // content.
            XmlDocument xmlDocument = new XmlDocument();

            foreach (FileInfo xmlFile in xmlFiles)
            {
                // Read file
                string xml = File.ReadAllText(xmlFile.FullName);

                // Load xml
                xmlDocument.LoadXml(xml);

                // Initialize Namespace Manager
                XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(new NameTable());

                // A new namespace manager per file keeps mappings from one file out of the next.
                AddNamespaces(xmlDocument, nameSpaceManager);

                // Read UUID
                string UUID = xmlDocument.SelectNodes("cfdi:Comprobante/cfdi:Complemento/tfd:TimbreFiscalDigital", nameSpaceManager)?[0]?.Attributes?["UUID"]?.Value;

                // Files without a readable UUID are skipped and cannot match any incident.
                if (!string.IsNullOrWhiteSpace(UUID))
                {
                    // Add element
                    resultList.Add(new FileDetail(xmlFile.Name, xmlFile.FullName, UUID));
                }
            }

            foreach (CLS_Incidents_Info incidence in incidents)
            {
                // The match ignores case. If two files carry the same UUID, Find returns the first
                // one added to resultList.
                FileDetail fileDetail = resultList.Find(x => x.InternalUUID.Equals(incidence.UUID, StringComparison.OrdinalIgnoreCase));

                if (fileDetail != null)
                {
                    // The file is read again rather than reusing the text loaded above. Incidents
                    // without a matching file keep their current Xml value.
                    string xml = File.ReadAllText(fileDetail.FullName);

                    incidence.Xml = xml;
                }
            }
        }

        /// <summary>
        /// Appends one row per line of the metadata file at ExecutionPath/metadataFile. A missing
        /// file adds nothing. Each line must have at least 10 pipe-separated fields, and the date
        /// and amount fields must convert under the current culture. NUM_DOC is never filled here.
        /// </summary>
        private void GetMetadata(DataTable meta, string metadataFile)
        {
            string metadataFilePath = Path.Combine(ExecutionPath, metadataFile);

            if (!File.Exists(metadataFilePath))
            {
                return;
            }

            foreach (string line in File.ReadAllLines(metadataFilePath))
            {
                string[] split = line.Split('|');
                DataRow row = meta.NewRow();

                // UUIDs are stored upper case, so later lookups by UUID compare against that form.
                row["UUID"] = split[0].ToUpper();
                row["RFCEmisor"] = split[1];
                row["NombreEmisor"] = split[2];
                row["RfcReceptor"] = split[3];
                row["NombreReceptor"] = split[4];
                row["RfcPac"] = string.Empty;
                row["FechaEmision"] = Convert.ToDateTime(split[5]);
                row["FechaCertificacionSat"] = Convert.ToDateTime(split[6]);
                // The currency sign and thousands separators are removed before conversion. For
                // example, "$1,234.50" becomes 1234.5.
                row["Monto"] = Convert.ToDouble(split[7]?.Replace("$", "")?.Replace(",", "") ?? "0");
                // Only the first character of the effect field is kept. The field must be
                // non-empty for Substring(0, 1) to succeed.
                row["EfectoComprobante"] = split[8].Substring(0, 1);
                // "Cancelado" in any case becomes "0", and any other status becomes "1". Other
                // methods select canceled rows by Estatus = '0'.
                row["Estatus"] = split[9].Equals("Cancelado", StringComparison.OrdinalIgnoreCase) ? "0" : "1";

                // Only lines with exactly 11 fields can carry a cancellation date. A blank
                // eleventh field leaves FechaCancelacion as DBNull.
                if (split.Length == 11)
                {
                    if (!string.IsNullOrWhiteSpace(split[10]))
                    {
                        row["FechaCancelacion"] = Convert.ToDateTime(split[10]);
                    }
                }

                meta.Rows.Add(row);
            }
        }

        /// <summary>
        /// Returns an empty list when the output names no metadata file or a name containing
        /// "invalid". Otherwise it delegates to CancelledVerification: first the UUID-based check,
        /// whose result is returned, then the metadata-based check.
        /// </summary>
        private List<string> VerifyCanceled(Global globalConfig, SQLFunctions sqlFunctions, string companyRfc, string downloadResult, bool lockImportation)
        {
            string metadataFile = ExtractMetadataFileName(downloadResult);

            if (string.IsNullOrWhiteSpace(metadataFile) || metadataFile.ToLower().Contains("invalid"))
            {
                return new List<string>();
            }

            CancelledVerification cancelledVerification = new CancelledVerification(globalConfig, sqlFunctions, companyRfc, ExecutionPath);
            // The UUID check runs first so its list is available even if nothing further is found.
            // VerifyCancelledMetadata then works on the same output text.
            List<string> result = cancelledVerification.VerifyCancelledByUUID(downloadResult, lockImportation);

            cancelledVerification.VerifyCancelledMetadata(downloadResult);

            return result;
        }

        /// <summary>
        /// Moves the metadata file written next to ExecutionPath into the per-project, per-type
        /// metadata folder. It does nothing when no name was extracted or the file is not there.
        /// </summary>
        private void MoveMetadataFile(string metadataFolder, string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }

            string filePath = Path.Combine(ExecutionPath, fileName);

            if (!File.Exists(filePath))
            {
                return;
            }

            if (!Directory.Exists(metadataFolder))
            {
                Directory.CreateDirectory(metadataFolder);
            }

            string newFilePath = Path.Combine(metadataFolder, fileName);

            // File.Move does not overwrite, so the target name must not already exist in
            // metadataFolder.
            File.Move(filePath, newFilePath);
        }

        private void DeleteFolder(string folder)
        {
            DeleteFolder(folder, false);
        }

        /// <summary>
        /// Deletes a working folder and all of its content. Missing folders are ignored.
        /// </summary>
        private void DeleteFolder(string folder, bool verifyFiles)
        {
            if (!Directory.Exists(folder))
            {
                return;
            }

            //solo se eliminan las carpetas vacias o sin archivos XML
            if (verifyFiles)
            {
                DirectoryInfo directoryInfoXml = new DirectoryInfo(folder);
                FileInfo[] xmlFiles = directoryInfoXml.GetFiles("*.xml");

                if (xmlFiles != null && xmlFiles.Any())
                {
                    return;
                }
            }

            // The true argument makes the delete recursive, so subfolders and non-XML files go
            // too.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Removes the session cookie stored for the company. For example, RFC "AAA010101AAA" maps
        /// to scripts/cookie-aaa010101aaa-fiel.json under ExecutionPath.
        /// </summary>
        private void DeleteCookie(string companyRfc)
        {
            string cookieFile = Path.Combine(ExecutionPath, "scripts", $"cookie-{companyRfc.ToLower()}-fiel.json");

            if (File.Exists(cookieFile))
            {
                File.Delete(cookieFile);
            }
        }

        /// <summary>
        /// Adds the downloaded count to the current control record and recomputes Available. For
        /// example, with limit 10000, a total of 9990 plus 10 gives 10000 and Available false, so
        /// the next CanDownloadByScrapingProcess call throws.
        /// </summary>
        private void UpdateScrapingControl(int projectId, int totalDownloaded)
        {
            var control = ScrapingControlBAL.GetCurrentEntityObject(projectId);

            control.TotalDownloaded += totalDownloaded;
            control.Available = control.TotalDownloaded < WebScrapingLimit;
            // Save returns the record id, which is stored back so a newly created record keeps its
            // identity.
            control.Id = ScrapingControlBAL.Save(control);
        }

        /// <summary>
        /// Throws once the stored total has reached the limit. A control record with Id 0, one not
        /// yet saved, never blocks a download.
        /// </summary>
        private void CanDownloadByScrapingProcess(int projectId)
        {
            var control = ScrapingControlBAL.GetCurrentEntityObject(projectId);

            if (control.Id > 0)
            {
                if (control.TotalDownloaded >= WebScrapingLimit)
                {
                    throw new Exception("Se alcanzó el máximo de descargas permitadas por día mediante Web Scraping");
                }
            }
        }

        /// <summary>
        /// Rejects empty or whitespace output, and any output containing the upper-case text
        /// "ERROR". The check is case-sensitive.
        /// </summary>
        private void ValidateResult(string downloadResult)
        {
            if (string.IsNullOrWhiteSpace(downloadResult))
            {
                throw new Exception("No se obtuvo una respuesta válida del proceso de descarga por Web Scraping");
            }

            if (downloadResult.Contains("ERROR"))
            {
                // The whole PHP output becomes the exception message, so the callers' logs show
                // what the process printed.
                throw new Exception(downloadResult ?? "");
            }
        }

        /// <summary>
        /// Flags days as having more than 500 invoices. For each "SECOND=" timestamp in the output,
        /// the daily record of the same calendar day within startDate..endDate gets MasQuinientos =
        /// true and is saved. It returns early when nothing was found, no timestamps appear, or no
        /// daily records exist.
        /// </summary>
        private void ValidateMoreThan500(string downloadResult, DateTime startDate, DateTime endDate, InvoiceType invoiceType)
        {
            if (downloadResult.Contains("TOTAL FOUND: 0"))
            {
                return;
            }

            List<DateTime> dates = new List<DateTime>();
            // Group 1 captures the whole timestamp. The date parts may be separated by '/' or by
            // '-'.
            Regex regex = new Regex("SECOND=(([0-9]{4})(\\/|-)([0-9]{2})(\\/|-)([0-9]{2})(T)([0-9]{2})(:)([0-9]{2})(:)([0-9]{2}))"); //SECOND=2019-01-07T19:47:34

            foreach (var date in regex.Matches(downloadResult))
            {
                DateTime dateFormat = Convert.ToDateTime(((Match)date).Groups[1].Value);

                dates.Add(dateFormat);
            }

            if (!dates.Any())
            {
                return;
            }

            CLS_SatCfdiDiario_BAL dailyBAL = new CLS_SatCfdiDiario_BAL(ConnectionString);
            // Daily records are loaded once for the whole range and matched in memory below.
            List<CLS_SatCfdiDiarioInfo> daily = dailyBAL.GetEntityObjectByRankType(startDate, endDate, (int)invoiceType);

            if (daily == null || !daily.Any())
            {
                return;
            }

            foreach (DateTime date in dates)
            {
                // Only the date part of the marker is compared with Fecha. Days outside
                // startDate..endDate find no record. Several markers on the same day save that
                // record once per marker.
                CLS_SatCfdiDiarioInfo diarioDate = daily.FirstOrDefault(x => x.Fecha == date.Date);

                if (diarioDate != null)
                {
                    diarioDate.MasQuinientos = true;
                    dailyBAL.Save(diarioDate);
                }
            }
        }

        /// <summary>
        /// Marks a missing invoice as Downloaded when an XML file in outputFolder carries its UUID,
        /// ignoring case. This covers UUID downloads, which produce no metadata file to check
        /// against. Invoices without a matching file keep their current flag.
        /// </summary>
        private void SetDownloadStatusToMissingInvoicesByOutputFolder(string outputFolder, List<CLS_MissingInvoice_Info> missingInvoices)
        {
            List<FileDetail> resultList = new List<FileDetail>();
            DirectoryInfo directoryInfoXml = new DirectoryInfo(outputFolder);
            FileInfo[] xmlFiles = directoryInfoXml.GetFiles("*.xml");
            XmlDocument xmlDocument = new XmlDocument();

            foreach (FileInfo xmlFile in xmlFiles)
            {
                // Read file
                string xml = File.ReadAllText(xmlFile.FullName);

                // Load xml
                xmlDocument.LoadXml(xml);

                // Initialize Namespace Manager
                XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(new NameTable());

                AddNamespaces(xmlDocument, nameSpaceManager);

                // Read UUID
                string UUID = xmlDocument.SelectNodes("cfdi:Comprobante/cfdi:Complemento/tfd:TimbreFiscalDigital", nameSpaceManager)?[0]?.Attributes?["UUID"]?.Value ?? string.Empty;

                if (!string.IsNullOrWhiteSpace(UUID))
                {
                    // Add element
                    resultList.Add(new FileDetail(xmlFile.Name, xmlFile.FullName, UUID));
                }
            }

            foreach (CLS_MissingInvoice_Info missingInvoice in missingInvoices)
            {
                FileDetail fileDetail = resultList.Find(x => x.InternalUUID.Equals(missingInvoice.UUID, StringComparison.OrdinalIgnoreCase));

                if (fileDetail != null)
                {
                    missingInvoice.Downloaded = true;
                }
            }
        }

        /// <summary>
        /// Marks a missing invoice as Downloaded when its UUID appears among the canceled rows
        /// (Estatus '0') of the metadata file. It returns without changes when there is no usable
        /// file name or no canceled row.
        /// </summary>
        private void SetDownloadStatusToMissingInvoicesByMetadata(string fileName, List<CLS_MissingInvoice_Info> missingInvoices)
        {
            if (string.IsNullOrWhiteSpace(fileName) || fileName.ToLower().Contains("invalid"))
            {
                return;
            }

            // LoadMetadata with true already returns only canceled rows, so the Estatus filters
            // below keep every row it returns.
            DataTable metadata = LoadMetadata(fileName, true);

            if (metadata == null || metadata.Select("Estatus = '0'").Length == 0)
            {
                return;
            }

            DataTable canceledMetadata = metadata?.Select("Estatus = '0'")?.CopyToDataTable();

            foreach (CLS_MissingInvoice_Info missingInvoice in missingInvoices)
            {
                // Quotes inside the UUID are doubled so the filter expression stays valid.
                // Metadata UUIDs are stored upper case by GetMetadata.
                if (canceledMetadata?.Select($"UUID = '{missingInvoice.UUID?.Replace("'", "''")}'")?.Length > 0)
                {
                    missingInvoice.Downloaded = true;
                }
            }

            // Both tables are emptied once the flags are set, because they are not used
            // afterwards.
            ClearData(metadata);
            ClearData(canceledMetadata);
        }

        /// <summary>
        /// Empties and disposes a metadata table once its rows have been counted or copied. Any
        /// error during this teardown is ignored, and null is accepted.
        /// </summary>
        private void ClearData(DataTable dataTable)
        {
            try
            {
                if (dataTable != null)
                {
                    dataTable.Rows.Clear();

                    foreach (DataColumn col in dataTable.Columns)
                    {
                        col.Dispose();
                    }

                    // Columns are removed only when the primary key array is empty. With a key
                    // set, the column collection is left as it is.
                    if (dataTable.PrimaryKey != null && dataTable.PrimaryKey.Length == 0)
                    {
                        dataTable.Columns.Clear();
                    }

                    dataTable.Dispose();
                    dataTable = null;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Imports metadata and updates the per-day invoice counts. It snapshots the UUIDs already
        /// stored for the metadata's emission days, imports the rows, snapshots again, and adds
        /// each day's newly stored UUIDs to that day's daily record. A failure on one day does not
        /// stop the other days. The collected messages are thrown together at the end.
        /// </summary>
        private void ProcessMetadataByUUIDs(DataTable metadata, InvoiceType invoiceType)
        {
            string companyRfc = GetCompanyInformation().Rfc;
            string errorMessage = string.Empty;

            try
            {
                bool isEmitedInvoice = invoiceType == InvoiceType.Emited;
                // Only UUID and FechaEmision are needed to work out which days the metadata
                // covers.
                DataTable metadataData = metadata.DefaultView.ToTable(false, "UUID", "FechaEmision");

                // Distinct calendar days of the metadata. For example, rows issued at 2020-03-01
                // 09:00 and 2020-03-01 17:30 both reduce to 2020-03-01.
                List<DateTime> metadataDates = GetUuidInformation(metadataData).Select(x => x.BillingDate).GroupBy(x => x.Date).Select(x => x.Key).ToList();
                // Must be taken before ImportMetadata. Otherwise the new rows would already be in
                // the snapshot and no UUID would count as new.
                List<UuidInformation> uuidsOnDbBefore = GetUuidInformationOnDb(metadataDates, isEmitedInvoice, companyRfc);

                CLS_MetadatosSAT_BAL metadataBAL = new CLS_MetadatosSAT_BAL(ConnectionString);
                metadataBAL.ImportMetadata(metadata, ProjectID);

                //Se recuperan de nuevo los datos porque los nuevos no estaban en los originales
                Funciones.Log("Recuperando UUIDs en DB (Post-Importación)", "ProcessMetadataByUUIDs");
                // The second snapshot includes the rows just imported. The per-day difference
                // against the first one gives the newly stored UUIDs.
                List<UuidInformation> uuidsOnDb = GetUuidInformationOnDb(metadataDates, isEmitedInvoice, companyRfc);

                CLS_SatCfdiDiario_BAL daillyBAL = new CLS_SatCfdiDiario_BAL(ConnectionString);

                foreach (DateTime metadataDate in metadataDates)
                {
                    try
                    {
                        // Each day is bounded by Funciones.GetFlatStartDate and GetFlatEndDate,
                        // the same bounds used by GetUuidInformationOnDb.
                        DateTime startDate = Funciones.GetFlatStartDate(metadataDate);
                        DateTime endDate = Funciones.GetFlatEndDate(metadataDate);
                        List<UuidInformation> uuidsOnDbBeforePerDate = uuidsOnDbBefore.FindAll(x => x.BillingDate >= startDate && x.BillingDate <= endDate);
                        List<UuidInformation> uuidsOnDbPerDate = uuidsOnDb.FindAll(x => x.BillingDate >= startDate && x.BillingDate <= endDate);
                        // UuidComparer compares UUIDs ignoring case. A UUID stored before import
                        // therefore never counts as new, whatever its case.
                        List<UuidInformation> newUuids = uuidsOnDbPerDate.Except(uuidsOnDbBeforePerDate, new UuidComparer()).ToList();

                        CLS_SatCfdiDiarioInfo daily = daillyBAL.GetDaily(metadataDate, (int)(isEmitedInvoice ? CLS_SatCfdiDiarioInfo.Tipo.Emitido : CLS_SatCfdiDiarioInfo.Tipo.Recibido));
                        bool isNewDaily = daily == null;
                        // Without a daily record, all UUIDs stored for the day are counted. With
                        // one, only the new ones are. For example, 80 stored before and 95 after
                        // with Cantidad 80 gives 15 new and a total of 95.
                        int countInvoices = (daily == null) ? uuidsOnDbPerDate.Count : newUuids.Count;
                        bool moreThanFiveHundred = false;

                        // The count check is only a shortcut. The flag is set only when more than
                        // 500 UUIDs share the exact same BillingDate value, not merely the same
                        // day.
                        if (uuidsOnDbPerDate.Count() >= 500)
                        {
                            moreThanFiveHundred = uuidsOnDbPerDate.GroupBy(x => x.BillingDate).Where(x => x.Count() > 500).Any();
                        }

                        if (isNewDaily)
                        {
                            daily = new CLS_SatCfdiDiarioInfo
                            {
                                Fecha = metadataDate,
                                Cantidad = countInvoices,
                                TipoComprobante = isEmitedInvoice ? CLS_SatCfdiDiarioInfo.Tipo.Emitido : CLS_SatCfdiDiarioInfo.Tipo.Recibido,
                                MasQuinientos = moreThanFiveHundred,
                                VerificadoCon = CLS_SatCfdiDiarioInfo.MetodoVerificacion.WebScraping
                            };
                        }
                        else
                        {
                            // With nothing stored before but a positive Cantidad, the day's
                            // existing count is taken off. For example, Cantidad 40 and 100 UUIDs
                            // after import gives 100 - 40 = 60, so the day ends at 100.
                            if (!uuidsOnDbBeforePerDate.Any() && daily.Cantidad > 0)
                            {
                                //Resta las facturas que ya no fueron descargadas
                                countInvoices -= daily.Cantidad;
                            }

                            // A day with no increase keeps its record untouched and is not saved.
                            if (countInvoices <= 0)
                            {
                                //No hay nada que actualizar
                                continue;
                            }

                            daily.Cantidad += countInvoices;
                            daily.VerificadoCon = CLS_SatCfdiDiarioInfo.MetodoVerificacion.WebScraping;

                            // The flag is only ever raised here, never cleared.
                            if (moreThanFiveHundred && daily.MasQuinientos == false)
                            {
                                daily.MasQuinientos = moreThanFiveHundred;
                            }
                        }

                        Funciones.Log($"Guardando información del diario en DB", "ProcessMetadataByUUIDs");
                        daillyBAL.Save(daily);
                    }
                    catch (Exception exDate)
                    {
                        // The day's error is logged and collected, so the remaining days are still
                        // processed and saved.
                        Funciones.Log($"({companyRfc}) Daily Date [{metadataDate:yyyy-MM-dd}]: {exDate.Message}", "ProcessMetadataByUUIDs");
                        errorMessage += $"{exDate.Message}{Environment.NewLine}";
                    }
                }

                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    // All per-day messages are thrown together, one per line, after every day has
                    // been tried.
                    throw new Exception(errorMessage);
                }
            }
            catch (Exception ex)
            {
                Funciones.Log($"ProcessMetadataByUUIDs ({companyRfc}): " + ex.Message, "ProcessMetadataByUUIDs");
                // Rethrows as it is, so callers receive the per-day messages or the original
                // exception.
                throw;
            }
        }

        /// <summary>
        /// Adds the 13 metadata columns that the table still lacks, with their types. It can safely
        /// be called on a table that already has some of them. GetMetadata fills every column
        /// except NUM_DOC.
        /// </summary>
        public static void LoadMetadataTableStructure(DataTable data)
        {
            //Aqui van los campos disponibles de la descarga utilizando la opción Metadata
            if (!data.Columns.Contains("NUM_DOC"))
            {
                data.Columns.Add("NUM_DOC", typeof(int));
            }
            if (!data.Columns.Contains("UUID"))
            {
                data.Columns.Add("UUID", typeof(string));
            }
            if (!data.Columns.Contains("RFCEmisor"))
            {
                data.Columns.Add("RFCEmisor", typeof(string));
            }
            if (!data.Columns.Contains("NombreEmisor"))
            {
                data.Columns.Add("NombreEmisor", typeof(string));
            }
            if (!data.Columns.Contains("RfcReceptor"))
            {
                data.Columns.Add("RfcReceptor", typeof(string));
            }
            if (!data.Columns.Contains("NombreReceptor"))
            {
                data.Columns.Add("NombreReceptor", typeof(string));
            }
            if (!data.Columns.Contains("RfcPac"))
            {
                data.Columns.Add("RfcPac", typeof(string));
            }
            if (!data.Columns.Contains("FechaEmision"))
            {
                data.Columns.Add("FechaEmision", typeof(DateTime));
            }
            if (!data.Columns.Contains("FechaCertificacionSat"))
            {
                data.Columns.Add("FechaCertificacionSat", typeof(DateTime));
            }
            if (!data.Columns.Contains("Monto"))
            {
                data.Columns.Add("Monto", typeof(double));
            }
            if (!data.Columns.Contains("EfectoComprobante"))
            {
                data.Columns.Add("EfectoComprobante", typeof(string));
            }
            if (!data.Columns.Contains("Estatus"))
            {
                data.Columns.Add("Estatus", typeof(string));
            }
            if (!data.Columns.Contains("FechaCancelacion"))
            {
                data.Columns.Add("FechaCancelacion", typeof(DateTime));
            }
        }

        /// <summary>
        /// Loads the project through the permissions instance and copies its eBook and password
        /// connection strings, id and name into the Global configuration used by SQLFunctions and
        /// CancelledVerification.
        /// </summary>
        private Global GetGlobalConfig(int projectId)
        {
            SATProcessCore.EntityObjects.Permissions.Project project = permissions.GetProjectById(projectId, string.Empty);

            return new Global()
            {
                EbookConnectionString = project.EbookConnectionString,
                PasswordConnectionString = project.PasswordConnectionString,
                ProjectId = project.Id,
                ProjectName = project.Name
            };
        }

        /// <summary>
        /// Each download run creates its own SQLFunctions from the project's Global configuration.
        /// The same instance is then used for the FIEL copy and the cancellation checks.
        /// </summary>
        private SQLFunctions GetSQLFunctions(Global globalConfig)
        {
            return new SQLFunctions(globalConfig);
        }

        /// <summary>
        /// A new PhpProcess per run, rooted at ExecutionPath.
        /// </summary>
        private PhpProcess GetPhpProcess(string executionPath)
        {
            return new PhpProcess(executionPath);
        }

        /// <summary>
        /// Reads the company record from the project database. It retries immediately, with no
        /// delay and no limit on attempts, while the exception message contains "TIMEOUT" in any
        /// case. Any other exception is rethrown.
        /// </summary>
        private LORVAVEX.MINETRA.CoreFoundation.eBook.EntityObjects.DefaultBooks.CLS_CompaniaInfo GetCompanyInformation()
        {
            CLS_CompaniaBAL companyBAL = new CLS_CompaniaBAL()
            {
                ConnectionString = ConnectionString
            };

            while (true)
            {
                try
                {
                    return companyBAL.GetCompaniaInfo();
                }
                catch (Exception ex)
                {
                    if (ex.Message.ToUpper().Contains("TIMEOUT"))
                    {
                        continue;
                    }

                    throw;
                }
            }
        }

        /// <summary>
        /// Writes the UUIDs joined by "\n" to uuids.txt in uuidFolder, creating the folder if
        /// needed and overwriting any earlier file. It returns the full path that goes into the PHP
        /// parameters.
        /// </summary>
        private string CreateUUIDFile(string uuidFolder, List<string> missingUUIDs)
        {
            if (!Directory.Exists(uuidFolder))
            {
                Directory.CreateDirectory(uuidFolder);
            }

            string text = string.Join("\n", missingUUIDs);
            string file = Path.Combine(uuidFolder, "uuids.txt");

            File.WriteAllText(file, text);

            return file;
        }

        /// <summary>
        /// Runs the date-range download up to 10 times. A portal page error or an expired session
        /// waits 30 seconds before the next attempt. For an expired session the cookie is deleted
        /// as well. Any other output ends the loop at once.
        /// </summary>
        private string RunProcess(PhpProcess phpProcess, DownloadInfo downloadInfo, bool canceled, int timeInMinutes)
        {
            string result = string.Empty;
            int retries = 10;

            while (retries > 0)
            {
                try
                {
                    result = phpProcess.RunProcess(downloadInfo, false, canceled, timeInMinutes);

                    // The output is trimmed, stripped of CRLF line breaks and upper-cased, so the
                    // marker matches however the text is wrapped or cased.
                    if (result?.Trim()?.Replace("\r\n", string.Empty)?.ToUpper()?.Contains("HTTP CLIENT ERROR WHEN GET PORTAL PAGE") == true)
                    {
                        Thread.Sleep(SleepTime);
                        retries--;
                        continue;
                    }

                    // Deleting the cookie file before the next attempt means that attempt does not
                    // find the stored session for this RFC.
                    if (HasTheCookieExpired(result, downloadInfo.Rfc))
                    {
                        Thread.Sleep(SleepTime);
                        DeleteCookie(downloadInfo.Rfc);
                        retries--;
                        continue;
                    }
                }
                catch (Exception)
                {
                    retries--;
                    continue;
                }

                // Reached only when the output shows neither retry marker. Other errors are left
                // for ValidateResult.
                break;
            }

            // When all 10 attempts fail, the last output is returned for ValidateResult to check.
            // If every attempt threw, that output is an empty string.
            result = result?.Trim();

            return result;
        }

        /// <summary>
        /// Same retry rules as the DownloadInfo overload, but the process gets a prepared UUID
        /// parameter string, and the RFC for the cookie checks is passed separately.
        /// </summary>
        private string RunProcess(PhpProcess phpProcess, string uuidParameters, string companyRfc, int timeInMinutes)
        {
            string result = string.Empty;
            int retries = 10;

            while (retries > 0)
            {
                try
                {
                    result = phpProcess.RunProcess(uuidParameters, timeInMinutes);

                    if (result?.Trim()?.Replace("\r\n", string.Empty)?.ToUpper()?.Contains("HTTP CLIENT ERROR WHEN GET PORTAL PAGE") == true)
                    {
                        Thread.Sleep(SleepTime);
                        retries--;
                        continue;
                    }

                    if (HasTheCookieExpired(result, companyRfc))
                    {
                        Thread.Sleep(SleepTime);
                        DeleteCookie(companyRfc);
                        retries--;
                        continue;
                    }
                }
                catch (Exception)
                {
                    retries--;
                    continue;
                }

                break;
            }

            result = result?.Trim();

            return result;
        }

        /// <summary>
        /// Imports the XML files in outputFolder through CLS_ImportCFDI. The automatic import
        /// options for clients, employees, suppliers and products come from the general
        /// configuration. It returns the importer's result text or the message of any exception it
        /// throws. Callers treat any non-empty result as a failure.
        /// </summary>
        private string ImportXmls(string companyRfc, DateTime startDate, DateTime endDate, string outputFolder, string errorFolder, InvoiceType invoiceType, bool lockImportation, bool overwrite)
        {
            ImportCFDI.BusinessLayer.CLS_ImportCFDI import = new ImportCFDI.BusinessLayer.CLS_ImportCFDI(ConnectionString, "AuditaNET", ProjectID, IsThereConnectionAzureBlob)
            {
                ProductName = ImportCFDI.BusinessLayer.CLS_ImportCFDI.Product.AuditaNET,
                LimitXml = 750,
                LimitXmlInBytes = 7864320,
                OverWrite = overwrite
            };
            CLS_GeneralConfig_Info generalConfig = new CLS_GeneralConfig_BAL(ConnectionString).GetGeneralConfigInfo();

            // IdSolicitud is a new GUID per import. User falls back to "LORVAVEX" when no current
            // user is set. Failed files go to errorFolder.
            ReaderCFDI.Loader.LoaderSettingsDto loader = new ReaderCFDI.Loader.LoaderSettingsDto
            {
                Clients = generalConfig.AutoImmportClient,
                Employees = generalConfig.AutoImmportTrabajador,
                Suppliers = generalConfig.AutoImmportSupplier,
                Products = generalConfig.AutoImmportProduct,
                ProductEmployees = generalConfig.AutoImportTrabajadorProduct,
                ProductSuppliers = generalConfig.AutoImportSupplierProduct,
                IdSolicitud = Guid.NewGuid().ToString(),
                ImportType = ReaderCFDI.Import.TypesEnums.TypeImport.Anual,
                KeepFiles = false,
                Overwrite = overwrite,
                RFCCompany = companyRfc,
                User = GLOBAL.gUsuario?.Iniciales ?? "LORVAVEX",
                TipoFecha = generalConfig.TipoFecha,
                FolderErrorsDefault = errorFolder,
                SolicitudId = 0,
                FechaInicial = startDate != DateTime.MinValue ? Funciones.GetFlatStartDate(startDate) : DateTime.MinValue,
                FechaFinal = endDate != DateTime.MinValue ? Funciones.GetFlatEndDate(endDate) : DateTime.MinValue,
                Emitidos = invoiceType == SATProcessCore.EntityObjects.Enums.SolicitudSAT.InvoiceType.Emited
            };

            string importResult = string.Empty;

            try
            {
                // With locking, the two-argument overload is used. Otherwise the overload taking
                // the lock flag is called with false.
                if (lockImportation)
                {
                    importResult = import.ImportCFDI(outputFolder, loader);
                }
                else
                {
                    importResult = import.ImportCFDI(outputFolder, loader, lockImportation);
                }
            }
            catch (Exception ex)
            {
                // Exceptions become the returned message, so a failed import surfaces through the
                // callers' throw instead of escaping here.
                importResult = ex.Message;
            }

            return importResult;
        }

        /// <summary>
        /// Returns the text after "[METAFILE=" up to the next ']'. For example,
        /// "...[METAFILE=meta_123.txt]..." gives "meta_123.txt". It returns an empty string when
        /// the marker is absent.
        /// </summary>
        private string ExtractMetadataFileName(string downloadResult)
        {
            if (downloadResult.Contains("METAFILE"))
            {
                return Regex.Match(downloadResult, @"\[METAFILE=([^\]]*)")?.Groups[1].Value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads the number after "TOTAL DOWNLOADED:" or "TOTAL FOUND:", allowing zero or one
        /// whitespace character. For example, "TOTAL FOUND:12" gives 12. A missing marker gives 0.
        /// </summary>
        private int ExtractTotalByOutput(string downloadResult, bool onlyDownloaded)
        {
            if (onlyDownloaded)
            {
                return int.TryParse(Regex.Match(downloadResult, @"TOTAL DOWNLOADED:\s?([0-9]+)").Groups[1].Value, out int downloaded) ? downloaded : 0;
            }

            return int.TryParse(Regex.Match(downloadResult, @"TOTAL FOUND:\s?([0-9]+)").Groups[1].Value, out int found) ? found : 0;
        }

        /// <summary>
        /// Imports a date-range metadata file. Without onlyCanceled, all rows are bulk imported and
        /// the per-day totals are saved through SaveCfdiDiario. With onlyCanceled, the rows go
        /// through ProcessMetadataByUUIDs. It returns the number of rows read from the file, or 0
        /// for a blank or "invalid" name.
        /// </summary>
        private int ImportMetadata(string fileName, DateTime startDate, DateTime endDate, InvoiceType invoiceType, bool onlyCanceled)
        {
            if (string.IsNullOrWhiteSpace(fileName) || fileName.ToLower().Contains("invalid"))
            {
                return 0;
            }

            CLS_MetadatosSAT_BAL metadataBAL = new CLS_MetadatosSAT_BAL(ConnectionString);
            CLS_EnvioSolicitudUsuario solicitud = new CLS_EnvioSolicitudUsuario(ConnectionString, CentralConnectionString);
            DataTable metadata = LoadMetadata(fileName);

            if (!onlyCanceled)
            {
                metadataBAL.ImportMetadata(metadata, ProjectID);

                // Describes the date-range request so SaveCfdiDiario can record per-day totals as
                // a web scraping download. TipoComprobante maps Emited to Emitido and anything
                // else to Recibido, then casts back to InvoiceType.
                CLS_SolicitudUsuario_Info solicitudUsuario = new CLS_SolicitudUsuario_Info()
                {
                    FechaInicial = startDate,
                    FechaFinal = endDate,
                    TipoComprobante = (InvoiceType)(invoiceType == InvoiceType.Emited ? CLS_SolicitudUsuario_Info.Tipo_Comprobante.Emitido : CLS_SolicitudUsuario_Info.Tipo_Comprobante.Recibido),
                    ByWebScraping = true,
                    DownloadMethod = GlobalEnums.DownloadMethod.WebScraping,
                    DownloadType = GlobalEnums.DownloadType.DateRange
                };

                solicitud.SaveCfdiDiario(metadata, solicitudUsuario, true);
            }
            else
            {
                ProcessMetadataByUUIDs(metadata, invoiceType);
            }

            // Counted before ClearData empties the table. This is the number of rows in the file,
            // not the number of rows newly stored.
            int totalRowsImported = metadata.Rows.Count;

            ClearData(metadata);

            return totalRowsImported;
        }

        /// <summary>
        /// UUID variant: always goes through ProcessMetadataByUUIDs and returns the number of rows
        /// read from the file, or 0 for a blank or "invalid" name.
        /// </summary>
        private int ImportMetadata(string fileName, InvoiceType invoiceType)
        {
            if (string.IsNullOrWhiteSpace(fileName) || fileName.ToLower().Contains("invalid"))
            {
                return 0;
            }

            DataTable metadata = LoadMetadata(fileName);

            ProcessMetadataByUUIDs(metadata, invoiceType);

            int totalRowsImported = metadata.Rows.Count;

            ClearData(metadata);

            return totalRowsImported;
        }

        /// <summary>
        /// Recognizes two outputs that mean the session must be rebuilt: a failed FIEL login, or a
        /// portal home page registered for a different session than the company RFC (compared upper
        /// case).
        /// </summary>
        private bool HasTheCookieExpired(string downloadResult, string companyRfc)
        {
            string result = downloadResult?.Trim()?.Replace("\r\n", string.Empty)?.ToUpper();

            return result.Contains("ERROR: CONNECTION ERROR WHEN TRY TO LOGIN USING FIEL") || result.Contains($"IT WAS EXPECTED TO HAVE THE SESSION REGISTERED ON PORTAL HOME PAGE WITH RFC {companyRfc.ToUpper()}");
        }

        /// <summary>
        /// Turns metadata rows into UUID and emission date pairs. Rows with a null, blank or
        /// MinValue field are skipped, and a UUID already taken is skipped whatever its case, so
        /// the first occurrence wins.
        /// </summary>
        private List<UuidInformation> GetUuidInformation(DataTable metadata)
        {
            List<UuidInformation> result = new List<UuidInformation>();

            foreach (DataRow dataRow in metadata.Rows)
            {
                if (dataRow["UUID"] == DBNull.Value)
                {
                    continue;
                }

                string uuid = dataRow["UUID"].ToString();

                if (dataRow["FechaEmision"] == DBNull.Value)
                {
                    continue;
                }

                DateTime fechaEmision = Convert.ToDateTime(dataRow["FechaEmision"]);

                // A MinValue emission date is treated like a missing one.
                if (string.IsNullOrWhiteSpace(uuid) || fechaEmision == DateTime.MinValue)
                {
                    continue;
                }

                UuidInformation uuidInformation = new UuidInformation(uuid, fechaEmision);

                //Evita UUIDs Repetidos
                if (!result.Any(x => x.UUID.Equals(uuidInformation.UUID, StringComparison.OrdinalIgnoreCase)))
                {
                    result.Add(uuidInformation);
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the UUIDs already stored for each given day, as emitted or received invoices of
        /// the company, through CLS_MetadatosSAT_BAL. Duplicates are removed within each day only,
        /// since GetUuidInformation runs per day.
        /// </summary>
        private List<UuidInformation> GetUuidInformationOnDb(List<DateTime> dates, bool isEmited, string companyRfc)
        {
            List<UuidInformation> result = new List<UuidInformation>();
            CLS_MetadatosSAT_BAL metadataBAL = new CLS_MetadatosSAT_BAL(ConnectionString);

            foreach (DateTime date in dates)
            {
                DateTime startDate = Funciones.GetFlatStartDate(date);
                DateTime endDate = Funciones.GetFlatEndDate(date);
                DataTable metadatas;

                if (isEmited)
                {
                    metadatas = metadataBAL.GetEmitedMetadataByDates(startDate, endDate, companyRfc);
                }
                else
                {
                    metadatas = metadataBAL.GetReceivedMetadataByDate(startDate, endDate, companyRfc);
                }

                // The query result is narrowed to the two columns that GetUuidInformation reads.
                metadatas = metadatas.DefaultView.ToTable(false, "UUID", "FechaEmision");

                result.AddRange(GetUuidInformation(metadatas));
            }

            return result;
        }

        /// <summary>
        /// Carga el archivo de metadatos
        /// </summary>
        /// <param name="fileName">Nombre que se le dó al archivo de metadatos</param>
        /// <param name="onlyCanceled">true = regresa solo las facturas canceladas</param>
        private DataTable LoadMetadata(string fileName, bool onlyCanceled = false)
        {
            DataTable metadata = new DataTable("PhpMetadata");

            LoadMetadataTableStructure(metadata);

            // A blank or "invalid" name returns the empty but fully structured table, so callers
            // can still read Rows.Count and the columns.
            if (string.IsNullOrWhiteSpace(fileName) || fileName.ToLower().Contains("invalid"))
            {
                return metadata;
            }

            GetMetadata(metadata, fileName);

            // Cancelled rows are those with Estatus "0", as set in GetMetadata. With none (or no
            // file) the table comes back empty, with its columns.
            if (onlyCanceled)
            {
                return new DataView(metadata, "Estatus = '0'", "", DataViewRowState.CurrentRows).ToTable();
            }

            return metadata;
        }

        /// <summary>
        /// A UUID paired with its emission date and time. The per-day counts in
        /// ProcessMetadataByUUIDs filter and group on BillingDate.
        /// </summary>
        private class UuidInformation
        {
            public string UUID { get; set; }
            public DateTime BillingDate { get; set; }

            public UuidInformation(string uuid, DateTime billingDate)
            {
                UUID = uuid;
                BillingDate = billingDate;
            }

            /// <summary>
            /// Leaves UUID null. The equality checks in this class expect UUID to be set.
            /// </summary>
            public UuidInformation()
            { }
        }

        /// <summary>
        /// Treats two UuidInformation values as equal when their UUIDs match ignoring case,
        /// whatever their dates. Used by Except to find the UUIDs stored for the first time.
        /// </summary>
        private class UuidComparer : IEqualityComparer<UuidInformation>
        {
            public bool Equals(UuidInformation x, UuidInformation y)
            {
                return x.UUID.Equals(y.UUID, StringComparison.OrdinalIgnoreCase);
            }

            public int GetHashCode(UuidInformation obj)
            {
                return obj.UUID.GetHashCode();
            }
        }
    }
}
