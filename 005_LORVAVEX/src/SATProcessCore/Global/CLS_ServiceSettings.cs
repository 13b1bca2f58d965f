using SATProcessCore.BusinessLayer.Service;
using System;
using System.Collections.Generic;

namespace SATProcessCore.Global
{
    /// <summary>
    /// Estado del servicio en ejecución; el monitor de solicitudes lo llena al iniciar.
    /// </summary>
    public static class CLS_ServiceSettings
    {
        /// <summary>
        /// Fecha y hora en que inició el monitor.
        /// </summary>
        public static DateTime ServiceStartDate { get; set; }

        /// <summary>
        /// Proyectos del usuario del servicio que el monitor vigila, por su Id.
        /// </summary>
        public static IDictionary<int, ProjectSettings> ProjectsMonitored { get; set; } = new Dictionary<int, ProjectSettings>();
    }
}
