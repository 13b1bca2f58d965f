using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.EntityObjects.SATWSProcess;
using SATProcessCore.BusinessLayer.Permissions;
using SATProcessCore.BusinessLayer.SATWSProcess;
using SATProcessCore.EntityObjects.AutomaticDownloadParams;
using SATProcessCore.Global;
using System;
using System.Collections.Generic;

namespace SATProcessCore.BusinessLayer.Validations
{
    /// <summary>
    /// Rules that read SAT status codes and internal states to decide whether a bulk download
    /// request is retried, split, expired or downloaded.
    /// </summary>
    public static class CLS_RequestValidations_BAL
    {
        // constants
        private static readonly string Error404 = "404";
        private static readonly List<string> CertificateErrorCodes = new List<string> { "300", "301", "302", "303", "304", "305" };
        private static readonly List<string> DivisionErrorCodes = new List<string> { "5002", "5003", "5008", "5009" };
        private static readonly string NoPackagesCode = "5004";
        private static readonly string ValidCode = "5000";
        /// <summary>
        /// Default lifetime of a request in hours, used when the project has no download
        /// parameters.
        /// </summary>
        private const int MetadataLifeHours = 2;
        // methods
        /// <summary>
        /// método que identifica si se debe reintentar la solicitud al S.A.T 
        /// dependiendo del codigo de estatus de la solicitud.
        /// </summary>
        /// <param name="satRequest">objeto que contiene la respuesta del servicio del S.A.T</param>
        /// <returns>true si se debe reintentar envio al S.A.T, false si no se debe reintentar envio</returns>
        public static bool SendSatRequest(CLS_SolicitudInfo satRequest) => string.IsNullOrWhiteSpace(satRequest.CodEstatus);

        /// <summary>
        /// Método para determinar si existen más datos que los que se muestran en la vista de metadatos
        /// </summary>
        public static bool DownloadMetadata(CLS_SolicitudUsuario_Info userRequest)
        {
            try
            {
                // obtener información de la compañia para hacer la consulta del total de cfdi diario
                var projectRepository = CLS_ProjectPermissionFactory_BAL.GetPermissionsInstance();
                var connectionString = projectRepository.GetProjectById(userRequest.IdProject, "")?.EbookConnectionString;

                if (connectionString == null) throw new Exception("No se encontro la informacion del proyecto");

                CLS_SatCfdiDiario_BAL satDailyCfdi = new CLS_SatCfdiDiario_BAL(connectionString);
                var dailyCfdiDicto = satDailyCfdi.GetEntityObjectByRankType(
                    userRequest.FechaInicial,
                    userRequest.FechaFinal,
                    (int)userRequest.TipoComprobante);

                // The range is inclusive, so one second is added before counting days. For
                // example, 1 Jan 00:00 to 3 Jan 23:59:59 gives 3 days.
                int totalDailyCfdi = (userRequest.FechaFinal.AddSeconds(1) - userRequest.FechaInicial).Days;

                // Metadata is complete only when there is one daily record for every day in the
                // range. An empty range, or an empty result, gives false.
                return dailyCfdiDicto.Count > 0 && dailyCfdiDicto.Count == totalDailyCfdi;
            }
            catch (Exception ex)
            {
                throw new Exception("DownloadMetadata: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// método que identifica si se debe reintentar la solicitud al S.A.T 
        /// dependiendo del codigo de estatus de la solicitud.
        /// </summary>
        /// <param name="satRequest">objeto que contiene la respuesta del servicio del S.A.T</param>
        /// <returns>true si se debe reintentar envio al S.A.T, false si no se debe reintentar envio</returns>
        public static bool HasCertificateErrors(CLS_SolicitudInfo satRequest)
            => CertificateErrorCodes.Contains(satRequest.CodEstatus.Trim());

        /// <summary>
        /// Método utilizado para identificar cuando se debe dividir la solicitud por el error por limitación de descarga para 
        /// solicitudes de más de 200,000 cfdi por ejemplo, o cuando se rechaza por error de límite.
        /// </summary>
        /// <param name="verification">objeto con información de la verificación del proceso de descarga</param>
        /// <returns>boolean que determina si se debe dividir la solicitud o no</returns>
        public static bool DivideByLimitErrors(CLS_VerificacionInfo verification)
            => (DivisionErrorCodes.Contains(verification.CodEstatus.Trim()))
            || (verification.CodEstatus.Trim() == ValidCode && verification.EstatusAuditaNET == EntityObjects.Enums.SolicitudSAT.Status.Rechazada);

        /// <summary>
        /// Método que indica que la verificación fue rechazada pero se debe dividir la solicitud 
        /// en partes para obtener los CFDIS de una manera mas especial
        /// divide y venceras.
        /// </summary>
        /// <param name="verification"></param>
        /// <returns>bool que determina si se debe dividire por error</returns>
        public static bool DivideByRejected(CLS_VerificacionInfo verification)
            => verification.CodEstatus.Trim().Equals(NoPackagesCode) && verification.EstatusAuditaNET != EntityObjects.Enums.SolicitudSAT.Status.Rechazada;

        // error validation methods
        /// <summary>
        /// Método que identifica si se debe de continuar con las verificaciones del proceso de descarga de
        /// CFDIS.
        /// </summary>
        /// <param name="verification">objeto con información de la verificacion del proceso de descarga</param>
        /// <returns>boolean que identifica si se debe de continuar con las verificaciones</returns>
        public static bool KeepChecking(CLS_VerificacionInfo verification)
            => verification.EstatusAuditaNET != EntityObjects.Enums.SolicitudSAT.Status.Terminada
            && verification.EstatusAuditaNET != EntityObjects.Enums.SolicitudSAT.Status.Rechazada;

        /// <summary>
        /// Método para identificar cuando se debe de dejar de verificar la solicitud.
        /// </summary>
        /// <param name="satRequest">objeto con inormación de la solicitud</param>
        /// <param name="verification">objeto con información de la verificación</param>
        /// <returns>boolean que identifica cuando se debe de dejar de monitorear la solicitud</returns>
        public static bool StopChecking(CLS_SolicitudInfo satRequest, CLS_VerificacionInfo verification) 
            => verification.EstatusAuditaNET == EntityObjects.Enums.SolicitudSAT.Status.Terminada
            || verification.EstatusAuditaNET == EntityObjects.Enums.SolicitudSAT.Status.Rechazada
            || satRequest.EstatusAuditaNET == EntityObjects.Enums.SolicitudSAT.Status.Detenido;
        #region Errors validation
        /// <summary>
        /// Método que indica si hubo un error 404 al verificar el estatus de la solicitud del S.A.T
        /// </summary>
        /// <param name="verification">objeto con todo el historico de la verificación de la solicitud</param>
        /// <returns>bool que indica si hubo error</returns>
        public static bool Error404InVerification(CLS_VerificacionInfo verification)
            => verification.CodEstatus.Trim().Equals(Error404);

        /// <summary>
        /// Método que hubo un error de 404 al invocar el servicio del S.A.T
        /// </summary>
        /// <param name="message">mensaje generado por el servicio</param>
        /// <returns>bool que determina si hubo error</returns>
        public static bool Error404InDownload(string message)
            => message.Contains(Error404);

        /// <summary>
        /// Método que determina si el S.A.T no generó paquetes de CFDIS, ya que estos no existen.
        /// </summary>
        /// <param name="verification">objeto que contiene la información de la verifición de la solicitud</param>
        /// <returns>bool que determina si se termone el proceso del servicio</returns>
        public static bool DontGeneratePackages(CLS_VerificacionInfo verification)
        => verification.CodEstatus.Trim().Equals(NoPackagesCode);

        /// <summary>
        /// Método que determina si el S.A.T no pudo generar paquetes y se debe de relanzar la solicitud.
        /// Generación de cfdi.
        /// </summary>
        /// <param name="verification">objeto que contiene la información de la verifición de la solicitud</param>
        /// <returns>bool indicando que se relance la solicitud por falla del S.A.T</returns>
        public static bool DontGeneratePackagesDueToWSError(CLS_VerificacionInfo verification)
            => verification.CodEstatus.Trim().Equals(NoPackagesCode) && verification.EstatusAuditaNET == EntityObjects.Enums.SolicitudSAT.Status.Rechazada;

        /// <summary>
        /// Método que determina si una solicitud debe de ser expirada o no.
        /// </summary>
        /// <param name="satRequest">objeto que contiene la información de la ultima verificación de la solicitud</param>
        /// <returns>bool que determina si la solicitud debe de ser expirada</returns>
        public static bool ExpireRequest(CLS_SolicitudInfo satRequest)
        {
            IAutomaticDownloadParamsInfo downloadParameters = CLS_ServiceSettings
                .DownloadParametersByProjectId(satRequest.ProjectId);
            // Age is measured from FechaSolicitud to the current time from
            // Funciones.GetDateTimeNow.
            TimeSpan timeFromRequest = Funciones.GetDateTimeNow() - satRequest.FechaSolicitud;
            int metadataLife = downloadParameters == null ? MetadataLifeHours : downloadParameters.HorasDeVidaMetadatos;
            // The comparison is strictly greater than. With the default of 2 hours, a request
            // exactly 2 hours old is not yet expired.
            bool expired = timeFromRequest.TotalHours > metadataLife;

            if (expired)
            {
                // actualizar el estatus a expirado de la solicitud
                satRequest.EstatusAuditaNET = EntityObjects.Enums.SolicitudSAT.Status.Vencida;
                satRequest.CodEstatus = "1008";
                satRequest.Mensaje = "La solicitud se ha vencido";
                satRequest.NumeroCFDIs = -1;
            }

            return expired;
        }

        /// <summary>
        /// Método que determina si se puede descargar una solicitud
        /// podtiendo verificar multiples solicitues y paquetes.
        /// </summary>
        /// <param name="satRequest">objeto con la información de la solicitud ya verificada</param>
        /// <returns>bool que determina si se puede descargar la solicitud</returns>
        public static bool ReadyForDownload(CLS_SolicitudInfo satRequest, CLS_VerificacionInfo verification)
            => verification.CodEstatus.Trim().Equals(ValidCode)
            && verification.EstatusAuditaNET == EntityObjects.Enums.SolicitudSAT.Status.Terminada
            && satRequest.CodEstatus.Trim().Equals(ValidCode)
            && satRequest.EstatusAuditaNET == EntityObjects.Enums.SolicitudSAT.Status.Terminada;
        #endregion
    }
}
