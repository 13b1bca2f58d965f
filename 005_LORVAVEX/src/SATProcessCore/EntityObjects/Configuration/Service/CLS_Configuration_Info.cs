using System.Collections.Generic;

namespace SATProcessCore.EntityObjects.Configuration.Service
{
    /// <summary>
    /// Configuración del servicio SATProcessService que escribe el asistente xSPC500010 y lee el servicio:
    /// instalación, usuario, origen de permisos, límites de trabajo en paralelo y tareas automáticas.
    /// </summary>
    public class CLS_Configuration_Info
    {
        #region Properties
        public string InstallationPath { get; set; }
        /// <summary>
        /// Índice de eServiceType.
        /// </summary>
        public int ServiceType { get; set; }
        public string WindowsUser { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Índice de CLS_ProjectPermissionFactory_BAL.eSourceData (0 archivo Permisos.cfg, 1 Minetra Corp).
        /// </summary>
        public int SourceData { get; set; }
        public string MinetraUserInitials { get; set; }
        public string MinetraUserName { get; set; }
        /// <summary>
        /// Horas de vida de una solicitud.
        /// </summary>
        public int ExpirationHours { get; set; }
        public int ParallelDownloads { get; set; }
        public int ParallelExtractions { get; set; }
        public int ParallelImportations { get; set; }
        public List<CLS_Task_Info> Tasks { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Valores de una instalación nueva, los mismos que el monitor (MonitorSAT) toma por omisión.
        /// </summary>
        public CLS_Configuration_Info()
        {
            ExpirationHours = 72;
            ParallelDownloads = 3;
            ParallelExtractions = 3;
            ParallelImportations = 3;
            Port = SATProcessCore.Properties.Settings.Default.AuditaNetServicePort;
            Tasks = new List<CLS_Task_Info>();
        }
        #endregion
    }
}
