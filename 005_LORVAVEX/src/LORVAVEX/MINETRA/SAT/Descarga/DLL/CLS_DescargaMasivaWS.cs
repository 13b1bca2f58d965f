using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using LORVAVEX.PROCNASA.DataAccess;
using Newtonsoft.Json.Linq;
using SATProcessCore.EntityObjects.Enums;
using System;
using System.Data;
using System.Globalization;
using System.Net;
using System.Text;

namespace LORVAVEX.MINETRA.SAT.Descarga.DLL
{
    /// <summary>
    /// Cliente del servicio web de descarga masiva del SAT (dirección en Settings.SATDescargaMasivaURL): se autentica
    /// con la e.firma de la empresa (tabla SATFiel de la base del proyecto), hace solicitudes de CFDI o metadatos de un
    /// periodo, las verifica y descarga sus paquetes; también descarga los documentos del portal (centro de descargas).
    /// </summary>
    public class CLS_DescargaMasivaWS
    {
        #region Atributos
        private readonly string EbookConnectionString;
        private readonly string Url;
        private string Token;
        #endregion

        /// <summary>RFC de la e.firma con que se autenticó.</summary>
        public string Rfc { get; private set; }

        public CLS_DescargaMasivaWS(string EbookConnectionString, string Url = null)
        {
            this.EbookConnectionString = EbookConnectionString;
            this.Url = (Url ?? SATProcessCore.Properties.Settings.Default.SATDescargaMasivaURL).TrimEnd('/');
        }

        #region Funciones
        /// <summary>
        /// Se autentica con el certificado de la e.firma guardada en la base del proyecto.
        /// </summary>
        public void Autenticar()
        {
            DataTable fiel = SqlHelper.ExecuteDatatable("SELECT TOP 1 ArchivoCer FROM SATFiel WHERE NUM_DOC > 0 ORDER BY NUM_DOC DESC", EbookConnectionString);
            if (fiel.Rows.Count == 0)
                throw new Exception("La empresa no tiene e.firma registrada.");

            JObject respuesta = Post("/autenticacion", new JObject { ["Certificado"] = Convert.ToBase64String((byte[])fiel.Rows[0]["ArchivoCer"]) });
            Token = (string)respuesta["Token"];
            Rfc = (string)respuesta["Rfc"];
        }

        /// <summary>
        /// Pide al SAT la solicitud (periodo, tipo de comprobante y tipo CFDI o Metadata) y le pone el identificador,
        /// código y mensaje que contesta. Aceptada si el código es 5000, Rechazada si no.
        /// </summary>
        public void Solicitar(CLS_SolicitudInfo Solicitud)
        {
            JObject pedido = new JObject
            {
                ["RfcSolicitante"] = Rfc,
                ["FechaInicial"] = Solicitud.FechaInicial.ToString("s", CultureInfo.InvariantCulture),
                ["FechaFinal"] = Solicitud.FechaFinal.ToString("s", CultureInfo.InvariantCulture),
                ["TipoSolicitud"] = Solicitud.TipoSolicitud
            };
            pedido[Solicitud.InvoiceType == SolicitudSAT.InvoiceType.Emitidos ? "RfcEmisor" : "RfcReceptor"] = Rfc;
            JObject respuesta = Post("/solicitud", pedido);
            Solicitud.RFCSolicitante = Rfc;
            Solicitud.IdSolicitud = (string)respuesta["IdSolicitud"];
            Solicitud.CodEstatus = (string)respuesta["CodEstatus"];
            Solicitud.Mensaje = (string)respuesta["Mensaje"];
            Solicitud.Status = Solicitud.CodEstatus == "5000" ? SolicitudSAT.Status.Aceptada : SolicitudSAT.Status.Rechazada;
            Solicitud.EstatusAuditaNET = Solicitud.Status;
        }

        /// <summary>
        /// Verifica la solicitud: EnProceso mientras el SAT la prepara; Terminada con sus paquetes y número de
        /// comprobantes; Rechazada o Expirada si el SAT ya no la atiende.
        /// </summary>
        public void Verificar(CLS_SolicitudInfo Solicitud)
        {
            JObject respuesta = Post("/verificacion", new JObject { ["IdSolicitud"] = Solicitud.IdSolicitud });
            int estado = (int)respuesta["EstadoSolicitud"];
            Solicitud.Mensaje = (string)respuesta["Mensaje"];
            Solicitud.CodEstatus = (string)respuesta["CodigoEstadoSolicitud"];
            switch (estado)
            {
                case 1: Solicitud.Status = SolicitudSAT.Status.Aceptada; break;
                case 2: Solicitud.Status = SolicitudSAT.Status.EnProceso; break;
                case 3:
                    Solicitud.Status = SolicitudSAT.Status.Terminada;
                    Solicitud.NumeroCFDIs = (int)respuesta["NumeroCFDIs"];
                    Solicitud.Paquetes = string.Join(",", respuesta["IdsPaquetes"].Values<string>());
                    break;
                case 6: Solicitud.Status = SolicitudSAT.Status.Expirada; break;
                default: Solicitud.Status = SolicitudSAT.Status.Rechazada; break;
            }
            Solicitud.EstatusAuditaNET = Solicitud.Status;
        }

        /// <summary>
        /// Contenido (ZIP) del paquete.
        /// </summary>
        public byte[] Descargar(string IdPaquete)
        {
            JObject respuesta = Post("/descarga", new JObject { ["IdPaquete"] = IdPaquete });
            if ((string)respuesta["CodEstatus"] != "5000")
                throw new Exception(string.Format("Paquete {0}: {1}", IdPaquete, (string)respuesta["Mensaje"]));
            return Convert.FromBase64String((string)respuesta["Paquete"]);
        }

        /// <summary>
        /// Documento del portal con esa clave (por ejemplo la opinión de cumplimiento) y el nombre de su archivo.
        /// </summary>
        public byte[] DescargarDocumento(string Documento, out string Archivo)
        {
            JObject respuesta = Post("/documento", new JObject { ["Documento"] = Documento });
            if ((string)respuesta["CodEstatus"] != "5000")
                throw new Exception((string)respuesta["Mensaje"]);
            Archivo = (string)respuesta["Archivo"];
            return Convert.FromBase64String((string)respuesta["Contenido"]);
        }

        private JObject Post(string Operacion, JObject Pedido)
        {
            using (WebClient client = new WebClient() { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                if (Token != null)
                    client.Headers[HttpRequestHeader.Authorization] = string.Format("WRAP access_token=\"{0}\"", Token);
                try
                {
                    return JObject.Parse(client.UploadString(Url + Operacion, Pedido.ToString()));
                }
                catch (WebException ex) when (ex.Response != null)
                {
                    string cuerpo = new System.IO.StreamReader(ex.Response.GetResponseStream()).ReadToEnd();
                    string mensaje = cuerpo.StartsWith("{") ? (string)JObject.Parse(cuerpo)["Mensaje"] : ex.Message;
                    throw new Exception(string.Format("Servicio de descarga masiva del SAT: {0}", mensaje));
                }
            }
        }
        #endregion
    }
}
