/*
 * Holds the options, progress flags, counts and notes of a process record, with FieldNames pairing
 * each property with a column of the same name. Its members are the ones CLS_ResultSATProcess_Info
 * repeats before adding its own. The classes are not linked, so a member added here has no
 * counterpart there until it is added by hand.
 */
using System;

namespace LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATProcess
{
    /// <summary>
    /// There is no constructor and no logic. The DateTime members start at DateTime.MinValue, the
    /// bools at false, the ints at 0 and the strings at null until set.
    /// </summary>
    public class CLS_SATProcess_Info
    {
        public int Id { get; set; }
        public string ProcessUser { get; set; }
        public DateTime InitialDate { get; set; }
        public DateTime FinalDate { get; set; }
        public bool SaveInvoice { get; set; }
        public bool SaveReceived { get; set; }
        /// <summary>
        /// Complement is a free string; nothing here restricts its values.
        /// </summary>
        public string Complement { get; set; }
        public DateTime StartOn { get; set; }
        public DateTime EndOn { get; set; }
        public bool SearchFinished { get; set; }
        public bool DownloadFinished { get; set; }
        public bool ImportFinished { get; set; }
        public int AmountFind { get; set; }
        public int AmountDownload { get; set; }
        /// <summary>
        /// AmountFind, AmountDownload and AmountImport are independent ints; nothing here keeps
        /// them in order or non-negative.
        /// </summary>
        public int AmountImport { get; set; }
        public bool Overwrite { get; set; }
        public bool ImportClients { get; set; }
        public bool ImportSuppliers { get; set; }
        public bool ImportProducts { get; set; }
        public bool ImportEmployes { get; set; }
        public bool ImportSuplierProduct { get; set; }
        public bool ImportEmployesProduct { get; set; }
        public string Cookie { get; set; }
        public string Comments { get; set; }
        public bool ImportFinished2 { get; set; }
        /// <summary>
        /// KeepFiles and the two retry counts follow ImportFinished2 here. In the result class, the
        /// cancellation and duration fields come between them.
        /// </summary>
        public bool KeepFiles { get; set; }
        public int RetryImport { get; set; }
        public int RetryImportReceived { get; set; }
        public class FieldNames
        {
            
            /// <summary>
            /// Id maps to the literal Id, where CLS_ResultSATProcess_Info maps the same property to
            /// NUM_DOC.
            /// </summary>
            public const string Id = "Id";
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
            public const string KeepFiles = "KeepFiles";
            public const string RetryImport = "RetryImport";
            public const string RetryImportReceived = "RetryImportReceived";
        }
    }
}
