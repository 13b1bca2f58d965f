using System;
using static ServerZeroCore.Global.Enumeradores;

namespace ServerZeroCore.EntityObjects
{
    /// <summary>
    /// Programación de una tarea: periodicidad, hora, días de la semana o del mes y regla mensual.
    /// </summary>
    public class CLS_ScheduledTask_Info
    {
        #region Properties
        public string Key { get; set; }
        /// <summary>
        /// Clave de la tarea programada.
        /// </summary>
        public string TaskKey { get; set; }
        public ePeriodicidad Periodicity { get; set; }
        /// <summary>
        /// Fecha de ejecución de las tareas de fecha específica.
        /// </summary>
        public DateTime Date { get; set; }
        /// <summary>
        /// Hora de ejecución; sólo cuenta la parte de la hora.
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// Cada cuántos días, semanas o meses se repite.
        /// </summary>
        public int Frequency { get; set; }
        public DayOfWeek[] DaysOfWeek { get; set; }
        public int[] DaysOfMonth { get; set; }
        public eReglasMensuales MonthRule { get; set; }
        /// <summary>
        /// Veces que ocurrirá; 0 sin límite.
        /// </summary>
        public int Ocurrences { get; set; }
        /// <summary>
        /// Minutos entre revisiones de las tareas de monitoreo.
        /// </summary>
        public int MonitorTime { get; set; }
        #endregion
    }
}
