/*
 * Holds the settings, progress flags, counts and notes of a process record, along with the column
 * name of each. It carries every property of CLS_SATProcess_Info, plus cancellation counts, a
 * duration, three approximation strings and a session id. FieldNames pairs each property with a
 * column of the same name, except Id, which maps to NUM_DOC. The two classes share no base type,
 * so values must be moved between them member by member.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess
{
    /// <summary>
    /// Unset members keep the language defaults: DateTime.MinValue for the dates, false for the
    /// flags, 0 for the counts and null for the strings.
    /// </summary>
    public class CLS_ResultSATProcess_Info
    {
        public int Id { get; set; }
        public string ProcessUser { get; set; }
        public DateTime InitialDate { get; set; }
        public DateTime FinalDate { get; set; }
        public bool SaveInvoice { get; set; }
        public bool SaveReceived { get; set; }
        public string Complement { get; set; }
        public DateTime StartOn { get; set; }
        public DateTime EndOn { get; set; }
        public bool SearchFinished { get; set; }
        public bool DownloadFinished { get; set; }
        public bool ImportFinished { get; set; }
        public int AmountFind { get; set; }
        public int AmountDownload { get; set; }
        public int AmountImport { get; set; }
        /// <summary>
        /// Overwrite and the Import flags below are independent bools; nothing here makes one
        /// depend on another.
        /// </summary>
        public bool Overwrite { get; set; }
        public bool ImportClients { get; set; }
        public bool ImportSuppliers { get; set; }
        public bool ImportProducts { get; set; }
        public bool ImportEmployes { get; set; }
        public bool ImportSuplierProduct { get; set; }
        public bool ImportEmployesProduct { get; set; }
        public string Cookie { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// ImportFinished2 is a separate flag from ImportFinished, and each has its own column.
        /// </summary>
        public bool ImportFinished2 { get; set; }
        /// <summary>
        /// CancIssued and CancReceived exist only in this class, not in CLS_SATProcess_Info.
        /// </summary>
        public int CancIssued { get; set; }
        public int CancReceived { get; set; }
        /// <summary>
        /// Duracion and AproxD, AproxH and AproxM are strings, not TimeSpan or int, so any
        /// arithmetic on them needs parsing first.
        /// </summary>
        public string Duracion { get; set; }
        public string AproxD { get; set; }
        public string AproxH { get; set; }
        public string AproxM { get; set; }
        public bool KeepFiles { get; set; }
        public int RetryImport { get; set; }
        public int RetryImportReceived { get; set; }
        /// <summary>
        /// SessionId has no counterpart in CLS_SATProcess_Info.
        /// </summary>
        public int SessionId { get; set; }
        public class FieldNames
        {
            /// <summary>
            /// Id maps to NUM_DOC here but to Id in CLS_SATProcess_Info, so the same property name
            /// points at a different column depending on the class.
            /// </summary>
            public const string Id = "NUM_DOC";
            public const string ProcessUser = "ProcessUser";
            public const string InitialDate = "InitialDate";
            public const string FinalDate = "FinalDate";
            public const string SaveInvoice = "SaveInvoice";
            public const string SaveReceived = "SaveReceived";
            public const string Complement = "Complement";
            public const string StartOn = "StartOn";
            public const string EndOn = "EndOn";
            public const string SearchFinished = "SearchFinished";
            public const string DownloadFinished = "DownloadFinished";
            public const string ImportFinished = "ImportFinished";
            public const string AmountFind = "AmountFind";
            public const string AmountDownload = "AmountDownload";
            public const string AmountImport = "AmountImport";
            public const string Overwrite = "Overwrite";
            public const string ImportClients = "ImportClients";
            public const string ImportSuppliers = "ImportSuppliers";
            public const string ImportProducts = "ImportProducts";
            public const string ImportEmployes = "ImportEmployes";
            public const string ImportSuplierProduct = "ImportSuplierProduct";
            public const string ImportEmployesProduct = "ImportEmployesProduct";
            public const string Cookie = "Cookie";
            public const string Comments = "Comments";
            public const string ImportFinished2 = "ImportFinished2";
            public const string CancIssued = "CancIssued";
            public const string CancReceived = "CancReceived";
            public const string Duracion = "Duracion";
            public const string AproxD = "AproxD";
            public const string AproxH = "AproxH";
            public const string AproxM = "AproxM";
            public const string KeepFiles = "KeepFiles";
            public const string RetryImport = "RetryImport";
            public const string RetryImportReceived = "RetryImportReceived";
            public const string SessionId = "SessionId";
        }
    }
}
