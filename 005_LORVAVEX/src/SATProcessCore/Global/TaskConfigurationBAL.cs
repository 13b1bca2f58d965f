using SATProcessCore.Properties;
using System;

namespace SATProcessCore.Global
{
    /// <summary>
    /// Trabajos periódicos del monitor de solicitudes.
    /// </summary>
    public enum TaskCode
    {
        RequestMonitor,
        CanceledVerification,
        Integrity,
        ScheduledDocumentStatus
    }

    /// <summary>
    /// Configuración de los trabajos periódicos del monitor (Settings del programa).
    /// </summary>
    public static class TaskConfigurationBAL
    {
        /// <summary>
        /// Milisegundos que el trabajo espera entre dos corridas.
        /// </summary>
        public static int GetSleepTime(TaskCode Code)
        {
            switch (Code)
            {
                case TaskCode.RequestMonitor:
                    return Settings.Default.RequestMonitorSleepTime;
                case TaskCode.CanceledVerification:
                    return Settings.Default.CanceledVerificationSleepTime;
                case TaskCode.Integrity:
                    return Settings.Default.IntegritySleepTime;
                case TaskCode.ScheduledDocumentStatus:
                    return Settings.Default.ScheduledDocumentStatusSleepTime;
                default:
                    throw new ArgumentOutOfRangeException(nameof(Code));
            }
        }
    }
}
