using LORVAVEX.MINETRA.SAT.Descarga.DLL;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.BusinessLayer.SATWSProcess;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.BusinessLayer.SATProcess;
using SATProcessCore.BusinessLayer.WebScraping;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.Enums;
using SATProcessCore.EntityObjects.Permissions;
using SATProcessCore.EntityObjects.SATWSProcess;
using SATProcessCore.Global;
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using static ConnectorSATCore.EntityObjects.Enumeradores;

namespace SATProcessCore.BusinessLayer.WebServices
{
    /// <summary>
    /// Análisis de metadatos por el servicio web de descarga masiva del SAT: pide los metadatos del periodo y tipo de
    /// la empresa, los descarga y los agrega al libro de metadatos del proyecto; luego marca cancelados en la base los
    /// que el SAT reporta cancelados.
    /// </summary>
    public class CLS_AnalisisMetadatos
    {
        /// <summary>Verificaciones de la solicitud antes de darla por no atendida.</summary>
        private const int MaxVerifications = 30;
        /// <summary>Milisegundos entre verificaciones.</summary>
        private const int VerificationWait = 2000;

        public string ConnectionString { get; set; }
        public string ExecutionPath { get; set; }
        public string LogSubdir { get; set; }
        public DateTime InitialDate { get; set; }
        public DateTime FinalDate { get; set; }
        public CLS_SatCfdiDiarioInfo.Tipo Tipo { get; set; }
        public CLS_SchedulingDocument_Info SchedulingDocument { get; set; }
        public CLS_SchedulingCompanies_Info Company { get; set; }

        /// <summary>Metadatos que contestó el SAT en StartProcess.</summary>
        private DataTable Metadata;
        private string Rfc;

        public CLS_AnalisisMetadatos(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Pide, espera y descarga los metadatos del periodo con el estado pedido y agrega los nuevos al libro; regresa
        /// el resumen de la solicitud. Lanza el error del SAT si la rechaza o no la termina.
        /// </summary>
        public string StartProcess(Estado_Comprobante Estado, bool Reintento)
        {
            CLS_DescargaMasivaWS ws = new CLS_DescargaMasivaWS(ConnectionString);
            ws.Autenticar();
            Rfc = ws.Rfc;
            CLS_SolicitudInfo solicitud = new CLS_SolicitudInfo
            {
                FechaInicial = InitialDate,
                FechaFinal = FinalDate,
                TipoSolicitud = "Metadata",
                InvoiceType = (SolicitudSAT.InvoiceType)Tipo
            };
            ws.Solicitar(solicitud);
            Log(string.Format("Solicitud {0} de metadatos {1} del {2:yyyy-MM-dd} al {3:yyyy-MM-dd}: {4} {5}", solicitud.IdSolicitud, Tipo, InitialDate, FinalDate,
                solicitud.CodEstatus, solicitud.Mensaje));
            if (solicitud.Status != SolicitudSAT.Status.Aceptada)
                throw new Exception(string.Format("El SAT rechazó la solicitud de metadatos: {0}", solicitud.Mensaje));

            for (int i = 0; solicitud.Status != SolicitudSAT.Status.Terminada; i++)
            {
                if (i == MaxVerifications || solicitud.Status == SolicitudSAT.Status.Rechazada || solicitud.Status == SolicitudSAT.Status.Expirada)
                    throw new Exception(string.Format("El SAT no terminó la solicitud de metadatos {0}: {1}", solicitud.IdSolicitud, solicitud.Mensaje));
                if (i > 0)
                    Thread.Sleep(VerificationWait);
                ws.Verificar(solicitud);
            }

            Metadata = new DataTable("Metadata");
            CLS_PhpWebScraping_BAL.LoadMetadataTableStructure(Metadata);
            foreach (string paquete in (solicitud.Paquetes ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                ReadPackage(ws.Descargar(paquete));
            if (Estado != Estado_Comprobante.Todos)
            {
                string estatus = Estado == Estado_Comprobante.Cancelado ? "0" : "1";
                Metadata = Metadata.Select("Estatus = '" + estatus + "'").Aggregate(Metadata.Clone(), (t, r) => { t.ImportRow(r); return t; });
            }
            new CLS_MetadatosSAT_BAL(ConnectionString).ImportMetadata(Metadata, 0);
            string resumen = string.Format("Solicitud {0}: {1} metadatos", solicitud.IdSolicitud, Metadata.Rows.Count);
            Log(resumen);
            return resumen;
        }

        /// <summary>
        /// Marca cancelados en la base los metadatos que el SAT reportó cancelados (Estatus 0) y los registra en la
        /// bitácora de cancelados con el documento programado.
        /// </summary>
        public void VerificacionCancelados(Project Project, SolicitudSAT.InvoiceType Tipo, string Mensaje)
        {
            DataTable cancelados = Metadata.Clone();
            foreach (DataRow row in Metadata.Select("Estatus = '0'"))
                cancelados.ImportRow(row);
            Log(string.Format("{0}: {1} cancelados", Mensaje, cancelados.Rows.Count));
            if (cancelados.Rows.Count == 0)
                return;
            CLS_SolicitudInfo solicitud = new CLS_SolicitudInfo
            {
                ProjectId = Project.Id,
                FechaInicial = InitialDate,
                FechaFinal = FinalDate,
                InvoiceType = Tipo,
                RFCSolicitante = Company?.Rfc ?? Rfc
            };
            new CLS_VerificarCancelados_BAL(0, Project.EbookConnectionString).VerifyAndUpdateCanceledMetadata(solicitud, cancelados, SchedulingDocument?.Id ?? 0);
        }

        /// <summary>
        /// Renglones Uuid~RfcEmisor~NombreEmisor~RfcReceptor~NombreReceptor~RfcPac~FechaEmision~FechaCertificacionSat~
        /// Monto~EfectoComprobante~Estatus~FechaCancelacion de los .txt del paquete.
        /// </summary>
        private void ReadPackage(byte[] Package)
        {
            using (ZipArchive zip = new ZipArchive(new MemoryStream(Package)))
            {
                foreach (ZipArchiveEntry entry in zip.Entries.Where(x => x.Name.EndsWith(".txt", StringComparison.OrdinalIgnoreCase)))
                {
                    using (StreamReader reader = new StreamReader(entry.Open()))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string[] split = line.Split('~');
                            if (split.Length < 11 || split[0].Equals("Uuid", StringComparison.OrdinalIgnoreCase))
                                continue;
                            DataRow row = Metadata.NewRow();
                            row["UUID"] = split[0].ToUpper();
                            row["RFCEmisor"] = split[1];
                            row["NombreEmisor"] = split[2];
                            row["RfcReceptor"] = split[3];
                            row["NombreReceptor"] = split[4];
                            row["RfcPac"] = split[5];
                            row["FechaEmision"] = DateTime.Parse(split[6], CultureInfo.InvariantCulture);
                            row["FechaCertificacionSat"] = DateTime.Parse(split[7], CultureInfo.InvariantCulture);
                            row["Monto"] = Convert.ToDouble(split[8], CultureInfo.InvariantCulture);
                            row["EfectoComprobante"] = split[9];
                            row["Estatus"] = split[10];
                            if (split.Length > 11 && !string.IsNullOrWhiteSpace(split[11]))
                                row["FechaCancelacion"] = DateTime.Parse(split[11], CultureInfo.InvariantCulture);
                            Metadata.Rows.Add(row);
                        }
                    }
                }
            }
        }

        private void Log(string Message)
        {
            Funciones.Log(Message, LogSubdir);
        }
    }
}
