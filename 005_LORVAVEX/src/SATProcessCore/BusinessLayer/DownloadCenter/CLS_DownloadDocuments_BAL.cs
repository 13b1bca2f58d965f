using LORVAVEX.MINETRA.SAT.Descarga.DLL;
using SATProcessCore.BusinessLayer.DownloadCenter.Interfaces;
using SATProcessCore.EntityObjects.DownloadCenter;
using System;
using System.Collections.Generic;
using System.IO;

namespace SATProcessCore.BusinessLayer.DownloadCenter
{
    /// <summary>
    /// Descarga los documentos del portal del SAT de una empresa (con la e.firma de su base eBook) a
    /// DOCUMENTOS/&lt;SchedulingKey&gt;/&lt;RFC&gt;/ en la carpeta del programa.
    /// </summary>
    public class CLS_DownloadDocuments_BAL : IDownloadDocuments
    {
        private readonly string EbookConnectionString;

        public CLS_DownloadDocuments_BAL(string EbookConnectionString)
        {
            this.EbookConnectionString = EbookConnectionString;
        }

        /// <summary>
        /// Un resultado por documento descargado; un error del portal se lanza como excepción.
        /// </summary>
        public List<DownloadDocumentResult> DownloadDocuments(CLS_SchedulingDocument_Info SchedulingDocument, CLS_SchedulingCompanies_Info Company,
            CLS_DownloadCenterTemplateFields_Info TemplateFields)
        {
            CLS_DescargaMasivaWS ws = new CLS_DescargaMasivaWS(EbookConnectionString);
            ws.Autenticar();
            string archivo;
            byte[] contenido = ws.DescargarDocumento(SchedulingDocument.DocumentKey, out archivo);
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DOCUMENTOS", SchedulingDocument.SchedulingKey, ws.Rfc);
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, archivo);
            File.WriteAllBytes(path, contenido);
            return new List<DownloadDocumentResult> { new DownloadDocumentResult { Result = true, FilePath = path, Message = archivo } };
        }
    }
}
