using SATProcessCore.EntityObjects.DownloadCenter;
using System.Collections.Generic;

namespace SATProcessCore.BusinessLayer.DownloadCenter.Interfaces
{
    /// <summary>Campos de la plantilla de los documentos programados.</summary>
    public interface IDownloadCenterTemplateFields
    {
        CLS_DownloadCenterTemplateFields_Info GetEntityObjectByIdDocumentoProgramado(int IdDocumentoProgramado);
    }

    /// <summary>Tipos de documento del centro de descargas.</summary>
    public interface IDocumentType
    {
        CLS_DocumentType_Info GetEntityObjectByDocumentKey(string DocumentKey);
    }

    /// <summary>Diccionario de errores conocidos.</summary>
    public interface IExceptionsDictionary
    {
        CLS_ExceptionsDictionary_Info GetEntityObjectByCode(string Code);
        void Save(CLS_ExceptionsDictionary_Info Info);
    }

    /// <summary>Descarga de los documentos del portal del SAT para una empresa.</summary>
    public interface IDownloadDocuments
    {
        List<DownloadDocumentResult> DownloadDocuments(CLS_SchedulingDocument_Info SchedulingDocument, CLS_SchedulingCompanies_Info Company,
            CLS_DownloadCenterTemplateFields_Info TemplateFields);
    }
}
