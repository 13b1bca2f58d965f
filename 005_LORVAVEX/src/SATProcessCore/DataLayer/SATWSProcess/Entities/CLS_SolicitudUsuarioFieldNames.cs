namespace SATProcessCore.DataLayer.SATWSProcess.Entities
{
    /// <summary>
    /// Tabla de las solicitudes de descarga de los usuarios (dbSolicitudUsuario). Está en la base corporativa y en
    /// la base del sistema con las mismas columnas, y la capa de datos arma su SQL con estos nombres.
    /// </summary>
    public static class CLS_SolicitudUsuarioFieldNames
    {
        public const string TableName = "dbSolicitudUsuario";

        /// <summary>Llave de la solicitud, la misma en ambas bases.</summary>
        public const string IdInterno = "IdInterno";

        /// <summary>Iniciales del usuario dueño de la solicitud.</summary>
        public const string Usuario = "Usuario";

        /// <summary>Columnas que se leen y se copian, con la llave primero.</summary>
        public static readonly string[] Columns =
        {
            IdInterno, Usuario, "IdProject", "Fecha", "FechaInicial", "FechaFinal", "TipoComprobante", "EstatusSolicitud",
            "EstatusInterno", "Mensaje", "ParentUserRequest", "GlobalPercentage", "PorcentajeDescarga", "TotalComprobantes",
            "IsACheck", "IsScheduled", "IsAHistoric", "ScheduledDocumentID"
        };
    }
}
