/*
 * Builds and sends a notification that summarizes newly found SAT cancellations across the
 * projects the current user can access. The int-only SendCancelledNotification gathers each
 * project's new cancellations and splits them by exercise year and by the company's role as
 * emitter or receiver. It then tries up to three sends and, only after a success, marks every
 * project's cancellations as sent. The two-argument overload reads settings from
 * Temp/WebNotifications.txt in "[Key=value]" form and builds HTML through GetNotificationContent,
 * ProcessSummaries, AddTotalsByType and GenerateHTMLTable. It then posts JSON through SendRequest.
 * The instance field Cantidad is the shared state: ProcessSummaries sets it, and the notification
 * parameters read it afterwards.
 */
using LORVAVEX.PROCNASA;
using SATProcessCore.BusinessLayer.DownloadCenter;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.SATProcess;
using SATProcessCore.DataLayer.SATProcess;
using SATProcessCore.EntityObjects.CLS_Notificacion;
using SATProcessCore.EntityObjects.DownloadCenter;
using SATProcessCore.EntityObjects.SATProcess;
using SATProcessCore.EntityObjects.WebProcesses;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Funciones = SATProcessCore.Global.Funciones;

namespace SATProcessCore.BusinessLayer.WebProcesses
{
    public class CLS_WebNotifications_BAL
    {

        /// <summary>
        /// Sum of the Total of every summary in the last list given to ProcessSummaries. It is
        /// reset on each call, so it always reflects the most recent content built on this
        /// instance.
        /// </summary>
        private decimal Cantidad;
        public CLS_WebNotifications_BAL()
        {
        }

        public async Task<bool> SendCancelledNotification(int scheduledDocumentId)
        {
            var documentService = new CLS_StandardSchedulingDocument(
                     new CLS_SchedulingDocument_BAL(""),
                     new CLS_SchedulingCompanies_BAL(""),
                     "");

            // A missing scheduled document, or one with no companies, ends the method with false
            // before any database is read or anything is sent.
            CLS_SchedulingDocument_Info programación = documentService.GetScheduledDocument(scheduledDocumentId);

            if (programación == null || !programación.Companies.Any())
            {
                return false;
            }

            List<CLS_ResumenCancelados_Info> resume = new List<CLS_ResumenCancelados_Info>();

            // 1. Inicializa el permiso base
            SATProcessCore.DataLayer.Permissions.IPermissions permissionsRepository = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();

            // 2. Obtiene los datos del usuario con permisos sobre db lorvavex y los datos de los ejercicios que tiene permitido ver
            EntityObjects.Permissions.ProjectPermission projectPermissionInfo = permissionsRepository.GetByUserInitials(GLOBAL.gUsuario?.Iniciales ?? "LORVAVEX", "");

            // 3. Repite la operación sobre ese usuario para cada empresa
            foreach (EntityObjects.Permissions.Project project in projectPermissionInfo.Projects)
            {
                // Each project gets its own DAL over its own connection string, so cancellations
                // are read from every project database separately.
                var service = new CLS_BitacoraCanceladosSAT_DAL(project.EbookConnectionString);
                List<CLS_BitacoraCanceladosSAT_Info> newCanceledCFDIs = service.GetNewCancelations(scheduledDocumentId);

                if (newCanceledCFDIs == null || !newCanceledCFDIs.Any())
                {
                    // A project with nothing new still gets a summary with Total "0" and a single
                    // placeholder entry whose third constructor argument is null. ProcessSummaries
                    // later leaves such a summary's rows as they are.
                    CLS_ResumenCancelados_Info resumenSinNovedad = new CLS_ResumenCancelados_Info
                    {
                        Proyecto = project.Name,
                        Total = "0",
                        Datos = new List<CLS_InformacionCancelados_Info>
                {
                        new CLS_InformacionCancelados_Info("No se detectaron nuevas cancelaciones.", "", null)
                }
                    };

                    resume.Add(resumenSinNovedad);
                    continue;
                }

                List<CLS_UUIDCancelado_Info> serviceResults = new List<CLS_UUIDCancelado_Info>();
                // Copies each log row into the cancelled-UUID shape that the summary entries
                // carry.
                foreach (CLS_BitacoraCanceladosSAT_Info item in newCanceledCFDIs)
                {
                    CLS_UUIDCancelado_Info uuidCancelado = new CLS_UUIDCancelado_Info()
                    {
                        UUID = item.UUID,
                        RFCEmisor = item.RFCEmisor,
                        RFCReceptor = item.RFCReceptor,
                        FechaEmision = item.FechaEmision,
                        FechaCancelacion = item.FechaCancelacion,
                        Total = item.Total
                    };
                    serviceResults.Add(uuidCancelado);
                }

                // Procesar resultados
                CLS_ResumenCancelados_Info summary = new CLS_ResumenCancelados_Info
                {
                    Proyecto = project.Name,
                    Total = serviceResults.Count.ToString(),
                    Datos = new List<CLS_InformacionCancelados_Info>()
                };

                // Find returns null when the user can access a project that is not among the
                // scheduled companies. Its RFC is then unknown, so its cancellations show only in
                // the overall row.
                var rfc = programación.Companies.Find(x => x.CompanyId == project.Id)?.Rfc;
                // January 1 of the current year by the local clock marks the current exercise. A
                // CFDI issued in December of last year therefore falls into the previous-exercise
                // groups.
                var exercice = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0);
                // The description texts are matched later. ProcessSummaries looks for "Cancelados
                // encontrados", AddTotalsByType matches "emitidos"/"recibidos" ignoring case, and
                // "actual" picks the label. Editing these strings changes how rows are grouped.
                summary.Datos.Add(new CLS_InformacionCancelados_Info("Cancelados encontrados.", serviceResults.Count.ToString(), serviceResults));

                List<CLS_UUIDCancelado_Info> emitidosActuales = serviceResults.FindAll(x => x.FechaEmision >= exercice && x.RFCEmisor == rfc);
                summary.Datos.Add(new CLS_InformacionCancelados_Info("Cancelados emitidos del ejercicio actual.", emitidosActuales.Count.ToString(), emitidosActuales));

                // Received filters exclude CFDIs where the company is also the emitter, so a
                // self-issued CFDI is counted only once, as emitted.
                List<CLS_UUIDCancelado_Info> recibidosActuales = serviceResults.FindAll(x => x.FechaEmision >= exercice && x.RFCReceptor == rfc && x.RFCEmisor != rfc);
                summary.Datos.Add(new CLS_InformacionCancelados_Info("Cancelados recibidos del ejercicio actual.", recibidosActuales.Count.ToString(), recibidosActuales));

                List<CLS_UUIDCancelado_Info> emitidosAnteriores = serviceResults.FindAll(x => x.FechaEmision < exercice && x.RFCEmisor == rfc);
                summary.Datos.Add(new CLS_InformacionCancelados_Info("Cancelados emitidos de ejercicios anteriores.", emitidosAnteriores.Count.ToString(), emitidosAnteriores));

                List<CLS_UUIDCancelado_Info> recibidosAnteriores = serviceResults.FindAll(x => x.FechaEmision < exercice && x.RFCReceptor == rfc && x.RFCEmisor != rfc);
                summary.Datos.Add(new CLS_InformacionCancelados_Info("Cancelados recibidos de ejercicios anteriores.", recibidosAnteriores.Count.ToString(), recibidosAnteriores));

                resume.Add(summary);
            }

            // Nothing is sent when no summary was built, or when every entry of every summary has
            // a null Cancelados.
            if (!resume.Any() || resume.All(x => x.Datos.All(y => y.Cancelados == null)))
            {
                return false;
            }

            int attempts = 3;
            bool result = false;

            // Up to three attempts. An exception is logged and, unless it was the last attempt,
            // waits 20 seconds first. A plain false result retries at once, and the finally block
            // takes away one attempt either way.
            while (attempts > 0)
            {
                try
                {
                    // False from the overload means notifications are inactive, the content came
                    // out empty, or the service did not answer with a success status. Each of
                    // these is retried without waiting.
                    result = await SendCancelledNotification(scheduledDocumentId, resume);
                    if (result) break;
                }
                catch (Exception ex)
                {
                    Funciones.Log("SendCancelledNotification: " + ex.Message, "CLS_WebNotifications_BAL");
                    if (attempts > 1) await Task.Delay(20000);
                    continue;
                }
                finally
                {
                    attempts--;
                }
            }

            // Marking happens only after a successful send. After three failed attempts the
            // cancellations stay unmarked for a later run. Every accessible project is marked,
            // including those that had nothing new.
            if (result)
            {
                foreach( EntityObjects.Permissions.Project project in projectPermissionInfo.Projects)
                {
                    CLS_BitacoraCanceladosSAT_DAL service = new CLS_BitacoraCanceladosSAT_DAL(project.EbookConnectionString);
                    service.MarkAsSent(scheduledDocumentId);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false without throwing when notifications are off or the content is empty. Any
        /// other failure surfaces as an Exception whose message is prefixed "Notificación: ". The
        /// first overload catches that exception, logs it and retries.
        /// </summary>
        public async Task<bool> SendCancelledNotification(int scheduledDocumentId, List<CLS_ResumenCancelados_Info> canceledinvoices)
        {
            try
            {
                if (!ActiveNotifications())
                {
                    return false;
                }

                // The file is read once here. NotificationProjectID, NotificationID and APIURL
                // come from it, and a missing key yields an empty string.
                string fileContent = ReadFileContent();
                var mexicoCulture = new CultureInfo("es-MX");
                mexicoCulture.DateTimeFormat.AMDesignator = "a.\u202Fm";
                mexicoCulture.DateTimeFormat.PMDesignator = "p.\u202Fm";

                // Must run before the parameter list is built, because it sets Cantidad through
                // ProcessSummaries.
                string html = GetNotificationContent(canceledinvoices);

                if (string.IsNullOrWhiteSpace(html))
                {
                    return false;
                }

                // These codes are placeholders for the notification service to fill. The link is
                // sent empty, and "lista" carries the whole HTML fragment.
                List<NotificationParameter> parameters = new List<NotificationParameter>
                {
                    new NotificationParameter { Code = "fecha", Value = DateTime.Now.ToString("dd/MM/yyyy", mexicoCulture) },
                    new NotificationParameter { Code = "cantidad", Value = Cantidad.ToString() },
                    new NotificationParameter { Code = "linkdetalle", Value = "" },
                    new NotificationParameter { Code = "lista", Value = html },
                };

                // An absent or non-numeric NotificationProjectID makes Convert.ToInt32 throw a
                // FormatException, which the catch below rewraps.
                NotificationRequest request = new NotificationRequest()
                {
                    ProjectId = Convert.ToInt32(GetValue(fileContent, "NotificationProjectID")),
                    Code = GetValue(fileContent, "NotificationID"),
                    Parameters = parameters,
                    Files = new List<FileAttachment>(),
                };

                // Serialized with System.Text.Json default options, so property names go out as
                // declared on NotificationRequest.
                var jsonRequest = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");

                string apiUrl = GetValue(fileContent, "APIURL");

                return await SendRequest(jsonRequest, apiUrl);

            }
            catch (Exception ex)
            {
                throw new Exception($"Notificación: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns an empty string for a null or empty list, and the caller then skips sending.
        /// The summaries are rewritten on copies, so the caller's list stays as it was and a retry
        /// builds the same content.
        /// </summary>
        public string GetNotificationContent(List<CLS_ResumenCancelados_Info> canceledinvoices)
        {
            var builder = new StringBuilder();
            try
            {
                if (canceledinvoices != null && canceledinvoices.Any())
                {
                    var mexicoCulture = new CultureInfo("es-MX");
                    mexicoCulture.DateTimeFormat.AMDesignator = "a.\u202Fm";
                    mexicoCulture.DateTimeFormat.PMDesignator = "p.\u202Fm";

                    canceledinvoices = canceledinvoices.Select(x => new CLS_ResumenCancelados_Info { Proyecto = x.Proyecto, Total = x.Total, Datos = x.Datos }).ToList();
                    ProcessSummaries(canceledinvoices);
                    // The "hh:mm tt" format is a 12-hour clock with the custom designators, so a
                    // quarter past three in the afternoon prints as "03:15 p. m" with a narrow
                    // space.
                    string fecha = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt", mexicoCulture);
                    builder.AppendLine("<p style=\"padding-left: 10px;\"><strong>Fecha de consulta:</strong> " + fecha + "</p>");
                    // The "N0" format groups thousands with the es-MX separator and drops
                    // decimals, so a Cantidad of 1234 prints as "1,234".
                    builder.AppendLine("<p style=\"padding-left: 10px;\"> Estimado usuario, se registraron cambio de estatus en " + Cantidad.ToString("N0", mexicoCulture) + " CFDI(s)</p>");
                    builder.AppendLine(GenerateHTMLTable(canceledinvoices));
                }
                return builder.ToString();
            }
            catch (Exception EX)
            {
                throw new Exception("Error al generar el contenido de notificación.", EX);
            }
        }

        /// <summary>
        /// Resets Cantidad, then for each summary adds its Total and rebuilds Datos in this order:
        /// the all-found row, then an "Emitidos" header with its per-exercise rows, then a
        /// "Recibidos" header with its rows. For example, two summaries with Totals "3" and "0"
        /// give Cantidad 3. A non-numeric Total makes Convert.ToInt32 throw.
        /// </summary>
        public void ProcessSummaries(List<CLS_ResumenCancelados_Info> canceledinvoices)
        {
            this.Cantidad = 0;
            foreach (var item in canceledinvoices)
            {
                var datosAgrupados = new List<CLS_InformacionCancelados_Info>();
                this.Cantidad = this.Cantidad + Convert.ToInt32(item.Total);
                // Finds the row with every cancellation by its text. If it is missing, the grouped
                // list simply starts with the emitted block.
                var cancelados = item.Datos.FirstOrDefault(d => d.Descripcion.Contains("Cancelados encontrados"));
                if (cancelados != null)
                {
                    datosAgrupados.Add(cancelados);
                }

                // With "emitidos del ejercicio actual" = 2 and "emitidos de ejercicios anteriores"
                // = 1, this adds the rows "Emitidos" 3, "Ejercicio actual" 2 and "Ejercicio
                // anteriores" 1.
                AddTotalsByType("Emitidos", item.Datos, datosAgrupados);

                AddTotalsByType("Recibidos", item.Datos, datosAgrupados);

                // Running this twice on the same list would match on "Emitidos" and "Ejercicio"
                // labels and lose rows, so call it only once per list. A summary that matches no
                // group (the no-news placeholder) keeps its own rows.
                item.Datos = datosAgrupados.Any() ? datosAgrupados : item.Datos;
            }
        }

        /// <summary>
        /// Selects source rows whose description contains the type, ignoring case. It adds a header
        /// row whose total is their summed Totals, with unparseable Totals counted as 0, followed
        /// by one relabelled row per match.
        /// </summary>
        private void AddTotalsByType(string tipo, List<CLS_InformacionCancelados_Info> origen, List<CLS_InformacionCancelados_Info> destino)
        {
            var items = origen
                .Where(d => d.Descripcion.IndexOf(tipo, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();

            // When no row matches, nothing is added, not even a zero header, so the type is simply
            // absent from the table.
            if (!items.Any() || items.Count == 0) return;

            int totalGeneral = items
                .Select(d => int.TryParse(d.Totales, out int v) ? v : 0)
                .Sum();

            destino.Add(new CLS_InformacionCancelados_Info
            {
                Descripcion = tipo,
                Totales = totalGeneral.ToString()
            });

            foreach (var d in items)
            {
                // The Contains check is case-sensitive and looks for lowercase "actual". Any row
                // without it is labelled as a previous exercise.
                string etiqueta = d.Descripcion.Contains("actual") ? "Ejercicio actual" : "Ejercicio anteriores";

                destino.Add(new CLS_InformacionCancelados_Info
                {
                    Descripcion = etiqueta,
                    Totales = d.Totales
                });
            }
        }

        /// <summary>
        /// Produces one table. Each project gets a bold row spanning both columns, followed by one
        /// row per entry. The title, project names and totals are HTML-encoded, and the style block
        /// is embedded in the returned fragment.
        /// </summary>
        public string GenerateHTMLTable(List<CLS_ResumenCancelados_Info> resume, string titulo = "")
        {
            var sb = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(titulo))
            {
                sb.AppendLine("<h4 style=\"padding-left: 10px;\">" + WebUtility.HtmlEncode(titulo) + "</h4>");
            }

            string css = @"
                 <style>
                  .tabla-container { overflow-x: auto; margin-bottom: 30px; }
                   table { border-collapse: collapse; width: 100%; min-width: 600px; }
                  th {font-weight: 600; text-align: left; padding: 6px 8px; border-bottom: 2px solid #000; }
                     tbody td { padding: 6px 8px; vertical-align: top; }
                     tr:hover td { background-color: inherit!important; }
                     .num { text-align: left; white-space: nowrap; padding: 6px; }
                  </style>";

            sb.AppendLine(css);
            sb.AppendLine("<div class='tabla-container'><table>");
            sb.AppendLine("<thead><tr>" +
                          "<th>Descripción</th>" +
                          "<th>Totales</th>" +
                          "</tr></thead>");
            sb.AppendLine("<tbody>");

            foreach (var resumen in resume)
            {
                sb.AppendLine("<tr><td colspan='2'><strong>" +
                                    WebUtility.HtmlEncode(resumen.Proyecto) +
                                    "</strong></td></tr>");

                foreach (var info in resumen.Datos)
                {
                    // Descriptions are encoded before any tags are inserted, so the only markup in
                    // the cell is the bold tags added by FormatDescription.
                    string descripcion = FormatDescription(info.Descripcion);
                    string total = WebUtility.HtmlEncode(info.Totales);

                    sb.AppendLine("<tr>");
                    sb.AppendLine("<td>" + descripcion + "</td>");
                    sb.AppendLine("<td class='num'>" + total + "</td>");
                    sb.AppendLine("</tr>");
                }
            }

            sb.AppendLine("</tbody></table></div>");
            return sb.ToString();
        }

        private string FormatDescription(string texto)
        {
            string encoded = WebUtility.HtmlEncode(texto);
            // Word boundaries and the ignore-case option let "Emitidos" and "emitidos" both match,
            // and $1 keeps the original casing. "Ejercicio actual" passes through unchanged.
            return Regex.Replace(encoded, @"\b(emitidos|recibidos)\b", "<strong>$1</strong>", RegexOptions.IgnoreCase);
        }


        /// <summary>
        /// Uses a new HttpClient per call, disposed afterwards. A non-2xx response throws from
        /// EnsureSuccessStatusCode and is rewrapped with a "SendRequest:" prefix. A body that
        /// deserializes to null or to any status other than Success returns false.
        /// </summary>
        private async Task<bool> SendRequest(StringContent request, string apiUrl)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    HttpResponseMessage response = await client.PostAsync(apiUrl, request);

                    response.EnsureSuccessStatusCode(); // Lanza excepción si la respuesta no es exitosa

                    string responseData = await response.Content.ReadAsStringAsync();

                    NotificationImportRespose UploadResponse = JsonSerializer.Deserialize<NotificationImportRespose>(responseData);
                    if (UploadResponse?.Status == PerformStatus.Success)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception EX)
            {
                throw new Exception("SendRequest:" + EX.Message);
            }
        }
        /// <summary>
        /// Captures the text after "[key=" up to the next "]" or the end of the content. For
        /// example, "[Active=true]" with key "Active" yields "true". When nothing matches,
        /// Groups[1].Value is an empty string.
        /// </summary>
        private string GetValue(string content, string key)
        {
            try
            {
                return Regex.Match(content, @"\[" + key + "=([^\\]]*)").Groups[1].Value;
            }
            catch (Exception)
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// A missing settings file means notifications are off. If the file exists, Active must
        /// parse as a boolean such as "true" or "False". An empty or other value makes
        /// Convert.ToBoolean throw, which the overload rewraps.
        /// </summary>
        public bool ActiveNotifications()
        {
            string routeFirstFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", "WebNotifications.txt");
            if (!File.Exists(routeFirstFile))
            {
                return false;
            }

            string content = ReadFileContent(routeFirstFile);
            return Convert.ToBoolean(GetValue(content, "Active"));
        }
        /// <summary>
        /// With no argument, reads the same Temp/WebNotifications.txt under the application base
        /// directory. A missing file returns an empty string instead of throwing.
        /// </summary>
        public string ReadFileContent(string file = "")
        {
            string routeFirstFile = string.IsNullOrWhiteSpace(file) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp", "WebNotifications.txt") : file;
            if (!File.Exists(routeFirstFile))
            {
                return string.Empty;
            }
            return File.ReadAllText(routeFirstFile);
        }


    }
}
