using ServerZeroCore.Global;
using System;

namespace ServerZeroCore.EntityObjects
{
    /// <summary>
    /// Encapsula todos los mensajes que devuelve una petición web service.
    /// </summary>
    internal class CLS_TaskResult_Info
    {
        /// <summary>
        /// Identificador único de este evento.
        /// </summary>
        public Guid Id { get; private set; } = Guid.NewGuid();

        /// <summary>
        /// Estado de la tarea.
        /// </summary>
        public Enumeradores.eTaskStatus Status { get; set; }

        /// <summary>
        /// Mensaje explicativo de la operación o resultado del mismo.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Esta propiedad se utiliza para transportar un resultado entre las ejecuciones de las tareas.
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// Determina si la tarea o subtarea, llegó al tiempo limite de ejecución.
        /// </summary>
        public bool TimeOut { get; set; }

        /// <summary>
        /// Indica si la próxima tarea o el proceso, espera nuevamente para ser ejecutado.
        /// </summary>
        public bool HasScheduled { get; set; }

        /// <summary>
        /// Fecha de ejecución de la tarea. Es útil para los reintentos de tareas, si la tarea requiere un reintento, esta es la hora
        /// que sugiere.
        /// </summary>
        public DateTime ExecutionDate { get; set; }
    }
}
