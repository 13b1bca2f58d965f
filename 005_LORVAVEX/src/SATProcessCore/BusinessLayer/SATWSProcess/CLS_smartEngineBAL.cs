using LORVAVEX.MINETRA.SAT.Descarga.DLL;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.BusinessLayer.SATProcess;
using SATProcessCore.EntityObjects.Enums;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace SATProcessCore.BusinessLayer.SATWSProcess
{
    /// <summary>
    /// Los tres pasos de una solicitud del SAT ya terminada, sobre la base del proyecto: descarga sus paquetes del
    /// servicio de descarga masiva a su carpeta (Solicitudes/&lt;IdSolicitud&gt; bajo la carpeta de trabajo), extrae
    /// los ZIP e importa cada CFDI al libro gMaestraSAT (o, si es de metadatos, el cuadre diario). Cada paso guarda el
    /// estado de la solicitud al empezar, al terminar y al fallar (y entonces lanza la excepción).
    /// </summary>
    public class CLS_smartEngineBAL
    {
        #region Atributos
        private readonly string EbookConnectionString;
        private readonly string WorkPath;
        private readonly CLS_Solicitud_BAL SolicitudBAL;
        #endregion

        /// <summary>Lo que lleva el paso en curso (para quien pregunte por el estado).</summary>
        public string Progress { get; private set; } = string.Empty;

        public CLS_smartEngineBAL(string EbookConnectionString, string WorkPath)
        {
            this.EbookConnectionString = EbookConnectionString;
            this.WorkPath = WorkPath;
            SolicitudBAL = new CLS_Solicitud_BAL(EbookConnectionString);
        }

        #region Funciones
        /// <summary>
        /// Descarga, extracción e importación, una tras otra.
        /// </summary>
        public void Processing(CLS_SolicitudInfo Solicitud)
        {
            Download(Solicitud);
            Extraction(Solicitud);
            Importation(Solicitud);
        }

        /// <summary>
        /// Carpeta de la solicitud: sus paquetes y, en XML/, lo extraído.
        /// </summary>
        public string GetRequestFolder(CLS_SolicitudInfo Solicitud)
        {
            return Path.Combine(WorkPath, "Solicitudes", Solicitud.IdSolicitud);
        }

        public void Download(CLS_SolicitudInfo Solicitud)
        {
            Step(Solicitud, SolicitudSAT.Status.Descargando, SolicitudSAT.Status.Descargada, SolicitudSAT.Status.DescargaFallida, () =>
            {
                CLS_DescargaMasivaWS ws = new CLS_DescargaMasivaWS(EbookConnectionString);
                ws.Autenticar();
                string[] paquetes = (Solicitud.Paquetes ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string folder = GetRequestFolder(Solicitud);
                Directory.CreateDirectory(folder);
                for (int i = 0; i < paquetes.Length; i++)
                {
                    Progress = string.Format("Descargando paquete {0} de {1}", i + 1, paquetes.Length);
                    File.WriteAllBytes(Path.Combine(folder, paquetes[i] + ".zip"), ws.Descargar(paquetes[i]));
                }
                return string.Format("{0} paquete(s) descargado(s)", paquetes.Length);
            });
        }

        public void Extraction(CLS_SolicitudInfo Solicitud)
        {
            Step(Solicitud, SolicitudSAT.Status.Extrayendo, SolicitudSAT.Status.Extraido, SolicitudSAT.Status.ExtraccionFallida, () =>
            {
                string folder = GetRequestFolder(Solicitud);
                string target = Path.Combine(folder, "XML");
                Directory.CreateDirectory(target);
                int archivos = 0;
                foreach (string zip in Directory.GetFiles(folder, "*.zip"))
                {
                    Progress = "Extrayendo " + Path.GetFileName(zip);
                    using (ZipArchive archive = ZipFile.OpenRead(zip))
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries.Where(x => x.Name.Length > 0))
                        {
                            entry.ExtractToFile(Path.Combine(target, entry.Name), true);
                            archivos++;
                        }
                    }
                }
                return string.Format("{0} archivo(s) extraído(s)", archivos);
            });
        }

        public void Importation(CLS_SolicitudInfo Solicitud)
        {
            Step(Solicitud, SolicitudSAT.Status.Importando, SolicitudSAT.Status.Importada, SolicitudSAT.Status.ImportacionFallida, () =>
            {
                string folder = Path.Combine(GetRequestFolder(Solicitud), "XML");
                if (!Directory.Exists(folder))
                    throw new Exception("La solicitud no tiene archivos extraídos.");
                if (string.Equals(Solicitud.TipoSolicitud, "CFDI", StringComparison.OrdinalIgnoreCase))
                    return string.Format("{0} comprobante(s) importado(s)", ImportCfdi(Solicitud, Directory.GetFiles(folder, "*.xml")));
                return string.Format("{0} día(s) de metadatos cuadrado(s)", ImportMetadata(Solicitud, Directory.GetFiles(folder, "*.txt")));
            });
        }

        /// <summary>
        /// Guarda el estado de inicio, corre el paso y guarda el de fin con su mensaje; si falla, el de falla con el
        /// error, y lanza la excepción.
        /// </summary>
        private void Step(CLS_SolicitudInfo Solicitud, SolicitudSAT.Status Inicio, SolicitudSAT.Status Fin, SolicitudSAT.Status Falla, Func<string> Paso)
        {
            SetStatus(Solicitud, Inicio, null);
            try
            {
                SetStatus(Solicitud, Fin, Paso());
            }
            catch (Exception ex)
            {
                SetStatus(Solicitud, Falla, ex.Message);
                throw;
            }
            finally
            {
                Progress = string.Empty;
            }
        }

        private void SetStatus(CLS_SolicitudInfo Solicitud, SolicitudSAT.Status Status, string Mensaje)
        {
            Solicitud.Status = Status;
            Solicitud.EstatusAuditaNET = Status;
            if (Mensaje != null)
                Solicitud.Mensaje = Mensaje;
            SolicitudBAL.Save(Solicitud);
        }

        /// <summary>
        /// Agrega a gMaestraSAT cada CFDI cuyo UUID aún no está y suma los agregados a los comprobantes del día.
        /// </summary>
        private int ImportCfdi(CLS_SolicitudInfo Solicitud, string[] Archivos)
        {
            CLS_SatCfdiDiario_BAL daily = new CLS_SatCfdiDiario_BAL(EbookConnectionString);
            int tipo = (int)Solicitud.InvoiceType;
            int importados = 0;
            using (SqlConnection connection = new SqlConnection(EbookConnectionString))
            {
                connection.Open();
                foreach (string archivo in Archivos)
                {
                    Progress = string.Format("Importando comprobante {0} de {1}", importados + 1, Archivos.Length);
                    string xml = File.ReadAllText(archivo);
                    XElement comprobante = XDocument.Parse(xml).Root;
                    XElement emisor = Child(comprobante, "Emisor"), receptor = Child(comprobante, "Receptor");
                    XElement timbre = comprobante.Descendants().FirstOrDefault(x => x.Name.LocalName == "TimbreFiscalDigital");
                    string uuid = (string)timbre?.Attribute("UUID");
                    if (string.IsNullOrEmpty(uuid))
                        throw new Exception(string.Format("El comprobante {0} no está timbrado.", Path.GetFileName(archivo)));

                    using (SqlCommand exists = new SqlCommand("SELECT COUNT(*) FROM gMaestraSAT WHERE UUIDSAT = @UUID", connection))
                    {
                        exists.Parameters.AddWithValue("@UUID", uuid.ToUpperInvariant());
                        if (Convert.ToInt32(exists.ExecuteScalar()) > 0)
                            continue;
                    }

                    DateTime fecha = DateTime.Parse((string)comprobante.Attribute("Fecha"), CultureInfo.InvariantCulture);
                    string tipoComprobante = (string)comprobante.Attribute("TipoDeComprobante");
                    using (SqlCommand insert = new SqlCommand(@"INSERT INTO gMaestraSAT (UUIDSAT, FechaFacturacionSAT, OrigenSAT, FechaTimbradoSAT, SerieSAT,
    FolioSAT, RFCEmisorSAT, RazonSocialEmisorSAT, RFCReceptorSAT, RazonSocialReceptorSAT, SubtotalSAT, TotalSAT, MonedaSAT, TipoComprobanteSAT,
    VersionSAT, AnioSAT, MesSAT, XmlSAT) VALUES (@UUID, @Fecha, @Origen, @FechaTimbrado, @Serie, @Folio, @RFCEmisor, @RazonSocialEmisor,
    @RFCReceptor, @RazonSocialReceptor, @Subtotal, @Total, @Moneda, @TipoComprobante, @Version, @Anio, @Mes, @Xml)", connection))
                    {
                        insert.Parameters.AddWithValue("@UUID", uuid.ToUpperInvariant());
                        insert.Parameters.AddWithValue("@Fecha", fecha);
                        insert.Parameters.AddWithValue("@Origen", tipoComprobante == "N" ? "Recibos de Nómina" : Solicitud.InvoiceType == SolicitudSAT.InvoiceType.Emitidos ? "Clientes" : "Proveedores");
                        insert.Parameters.AddWithValue("@FechaTimbrado", (object)ToDate((string)timbre.Attribute("FechaTimbrado")) ?? DBNull.Value);
                        insert.Parameters.AddWithValue("@Serie", Value(comprobante, "Serie"));
                        insert.Parameters.AddWithValue("@Folio", Value(comprobante, "Folio"));
                        insert.Parameters.AddWithValue("@RFCEmisor", Value(emisor, "Rfc"));
                        insert.Parameters.AddWithValue("@RazonSocialEmisor", Value(emisor, "Nombre"));
                        insert.Parameters.AddWithValue("@RFCReceptor", Value(receptor, "Rfc"));
                        insert.Parameters.AddWithValue("@RazonSocialReceptor", Value(receptor, "Nombre"));
                        insert.Parameters.AddWithValue("@Subtotal", ToDecimal(Value(comprobante, "SubTotal")));
                        insert.Parameters.AddWithValue("@Total", ToDecimal(Value(comprobante, "Total")));
                        insert.Parameters.AddWithValue("@Moneda", Value(comprobante, "Moneda"));
                        insert.Parameters.AddWithValue("@TipoComprobante", (object)tipoComprobante ?? DBNull.Value);
                        insert.Parameters.AddWithValue("@Version", Value(comprobante, "Version"));
                        insert.Parameters.AddWithValue("@Anio", fecha.Year);
                        insert.Parameters.AddWithValue("@Mes", fecha.Month);
                        insert.Parameters.AddWithValue("@Xml", xml);
                        insert.ExecuteNonQuery();
                    }
                    daily.Sumar(fecha, tipo, 1);
                    importados++;
                }
            }
            return importados;
        }

        /// <summary>
        /// Cuenta por día los comprobantes vigentes que dicen los metadatos y guarda el cuadre de cada día contra los
        /// CFDI descargados de ese tipo.
        /// </summary>
        private int ImportMetadata(CLS_SolicitudInfo Solicitud, string[] Archivos)
        {
            Dictionary<DateTime, int> porDia = new Dictionary<DateTime, int>();
            foreach (string linea in Archivos.SelectMany(File.ReadAllLines).Where(x => x.Contains("~")))
            {
                string[] campos = linea.Split('~');
                DateTime dia = DateTime.Parse(campos[6], CultureInfo.InvariantCulture).Date;
                if (campos.Length > 10 && campos[10] == "0")
                    continue;
                porDia[dia] = (porDia.TryGetValue(dia, out int n) ? n : 0) + 1;
            }
            List<SATProcessCore.EntityObjects.SATWSProcess.CLS_SatCfdiDiarioInfo> cfdi = new CLS_SatCfdiDiario_BAL(EbookConnectionString)
                .GetEntityObjectByRankType(Solicitud.FechaInicial, Solicitud.FechaFinal, (int)Solicitud.InvoiceType);
            CLS_CuadresDiariosBAL cuadres = new CLS_CuadresDiariosBAL(EbookConnectionString);
            for (DateTime dia = Solicitud.FechaInicial.Date; dia <= Solicitud.FechaFinal.Date; dia = dia.AddDays(1))
            {
                int meta = porDia.TryGetValue(dia, out int m) ? m : 0;
                int descargados = cfdi.Where(x => x.Fecha.Date == dia).Sum(x => x.Cantidad);
                cuadres.SaveDailySquaring(dia, Solicitud.InvoiceType, meta, descargados);
            }
            return (Solicitud.FechaFinal.Date - Solicitud.FechaInicial.Date).Days + 1;
        }

        private static XElement Child(XElement Parent, string Name)
        {
            return Parent.Elements().FirstOrDefault(x => x.Name.LocalName == Name);
        }

        private static object Value(XElement Element, string Attribute)
        {
            return (object)(string)Element?.Attribute(Attribute) ?? DBNull.Value;
        }

        private static object ToDecimal(object Value)
        {
            return Value is string text ? (object)decimal.Parse(text, CultureInfo.InvariantCulture) : DBNull.Value;
        }

        private static DateTime? ToDate(string Value)
        {
            return string.IsNullOrEmpty(Value) ? (DateTime?)null : DateTime.Parse(Value, CultureInfo.InvariantCulture);
        }
        #endregion
    }
}
