using SATProcessCore.EntityObjects.Enums;
using System;

namespace SATProcessCore.EntityObjects.Configuration.Service
{
    /// <summary>
    /// Tarea automática del servicio: nombre, hora de ejecución (solo cuenta la hora del día), tipo y, según el
    /// tipo, los días de la semana o del mes en que corre.
    /// </summary>
    public class CLS_Task_Info
    {
        #region Properties
        public string Key { get; set; }
        public string Name { get; set; }
        public DateTime ExecutionTime { get; set; }
        public eProcessType ProcessType { get; set; }
        public DayOfWeek[] DaysOfWeek { get; set; } = new DayOfWeek[0];
        public int[] DaysOfMonth { get; set; } = new int[0];
        public int DaysAgo { get; set; }
        public int Retries { get; set; }
        public int RetryTime { get; set; }
        #endregion

        #region Constructores
        /// <summary>
        /// Para leer la tarea del archivo de configuración.
        /// </summary>
        public CLS_Task_Info()
        {
        }

        public CLS_Task_Info(string name, DateTime executionTime, eProcessType processType)
        {
            Name = name;
            ExecutionTime = executionTime;
            ProcessType = processType;
        }

        public CLS_Task_Info(string name, DateTime executionTime, eProcessType processType, DayOfWeek[] daysOfWeek)
            : this(name, executionTime, processType)
        {
            DaysOfWeek = daysOfWeek;
        }

        public CLS_Task_Info(string name, DateTime executionTime, eProcessType processType, int[] daysOfMonth)
            : this(name, executionTime, processType)
        {
            DaysOfMonth = daysOfMonth;
        }
        #endregion
    }
}
