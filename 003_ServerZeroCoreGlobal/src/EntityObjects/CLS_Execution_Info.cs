using System;

namespace ServerZeroCore.EntityObjects
{
    /// <summary>
    /// Estado de ejecución de una tarea programada: su clave, la última vez que corrió, si está corriendo y si ya le
    /// toca correr.
    /// </summary>
    public class CLS_Execution_Info
    {
        public string Key { get; set; }
        public DateTime LastExecution { get; set; }
        public bool Executing { get; set; }
        public bool IsTimeToExecute { get; set; }
    }
}
