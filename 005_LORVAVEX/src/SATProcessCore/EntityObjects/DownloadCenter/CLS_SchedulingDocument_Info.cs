using SATProcessCore.EntityObjects.Enums.DownloadCenter;
using System;
using System.Collections.Generic;

namespace SATProcessCore.EntityObjects.DownloadCenter
{
    /// <summary>
    /// Documento programado del centro de descargas (renglón de dbSchedulingDocument) con sus empresas.
    /// </summary>
    public class CLS_SchedulingDocument_Info
    {
        public int Id { get; set; }
        /// <summary>Clave del tipo de documento (dbDocumentType), por ejemplo OPINION_CUMPLIMIENTO.</summary>
        public string DocumentKey { get; set; }
        /// <summary>Clave de la programación; la comparten las ejecuciones de un documento recurrente.</summary>
        public string SchedulingKey { get; set; }
        public DateTime ExecutionDate { get; set; }
        public eExecutionType ExecutionType { get; set; }
        /// <summary>Días entre dos ejecuciones de un documento recurrente.</summary>
        public int RecurrenceDays { get; set; }
        public eStatus Status { get; set; }
        public eStatus DownloadStatus { get; set; }
        public eStatus VerificationStatus { get; set; }
        public double ProgressPorcentage { get; set; }
        public string Information { get; set; }
        public string Result { get; set; }
        public bool Sent { get; set; }
        public bool SentToWS { get; set; }
        /// <summary>Ejecutado a mano: el programador dejó su marca TEMP/TASKEXEC/&lt;SchedulingKey&gt;.date.</summary>
        public bool Manual { get; set; }
        /// <summary>Documento que este reprograma (0 si no reprograma otro).</summary>
        public int RescheduledDocumentId { get; set; }
        public List<CLS_SchedulingCompanies_Info> Companies { get; set; } = new List<CLS_SchedulingCompanies_Info>();

        public object Clone()
        {
            CLS_SchedulingDocument_Info clone = (CLS_SchedulingDocument_Info)MemberwiseClone();
            clone.Companies = Companies?.ConvertAll(x => (CLS_SchedulingCompanies_Info)x.Clone());
            return clone;
        }
    }

    /// <summary>
    /// Empresa de un documento programado (renglón de dbSchedulingCompanies).
    /// </summary>
    public class CLS_SchedulingCompanies_Info
    {
        public int Id { get; set; }
        public int SchedulingDocumentId { get; set; }
        /// <summary>Id del proyecto (Projects.sys) de la empresa.</summary>
        public int CompanyId { get; set; }
        public string Rfc { get; set; }
        public eStatus Status { get; set; }
        public eStatus DownloadStatus { get; set; }
        public eStatus VerificationStatus { get; set; }
        public double ProgressPorcentage { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Information { get; set; }
        public string Result { get; set; }
        public bool Changed { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// Campos de la plantilla del centro de descargas de un documento programado: periodo y tipo de comprobante.
    /// </summary>
    public class CLS_DownloadCenterTemplateFields_Info
    {
        public int IdDocumentoProgramado { get; set; }
        public DateTime FechaInicial { get; set; }
        public DateTime FechaFinal { get; set; }
        public string TipoComprobante { get; set; }
        /// <summary>Método de descarga (verificación de cancelados): servicio web, web scraping o ambos.</summary>
        public Enums.DownloadCenter.eDownloadBy MetodoDescarga { get; set; }
    }

    /// <summary>
    /// Tipo de documento del centro de descargas (renglón de dbDocumentType).
    /// </summary>
    public class CLS_DocumentType_Info
    {
        public string DocumentKey { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Descripción para el usuario de un error conocido (renglón de dbExceptionsDictionary).
    /// </summary>
    public class CLS_ExceptionsDictionary_Info
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Resultado de descargar un documento del portal para una empresa.
    /// </summary>
    public class DownloadDocumentResult
    {
        public bool Result { get; set; }
        public string FilePath { get; set; }
        public string Message { get; set; }
    }
}
