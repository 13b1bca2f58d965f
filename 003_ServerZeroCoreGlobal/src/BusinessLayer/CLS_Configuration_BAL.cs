using ServerZeroCore.EntityObjects;
using System;
using System.Data;
using System.IO;
using static ServerZeroCore.Global.Enumeradores;

namespace ServerZeroCore.BusinessLayer
{
    /// <summary>
    /// Lee la configuración de tareas de ServerZero desde su archivo XML (DS_Configuration).
    /// </summary>
    public class CLS_Configuration_BAL
    {
        #region Properties
        public DS_Configuration Configuration { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Carga el archivo; si no existe la configuración queda sin tareas.
        /// </summary>
        public CLS_Configuration_BAL(string FilePath)
        {
            this.Configuration = new DS_Configuration();
            if (File.Exists(FilePath))
            {
                this.Configuration.ReadXml(FilePath);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Obtiene la tarea por su clave; null si no está en la configuración. TaskType acepta el
        /// nombre o el número del tipo de tarea.
        /// </summary>
        public CLS_Task_Info GetEntityTask(string Key)
        {
            DataRow[] rows = this.Configuration.Task.Select(string.Format("[Key] = '{0}'", (Key ?? string.Empty).Replace("'", "''")));
            if (rows.Length == 0)
            {
                return null;
            }
            return new CLS_Task_Info()
            {
                Key = rows[0]["Key"].ToString(),
                TaskType = (eTipoTarea)Enum.Parse(typeof(eTipoTarea), rows[0]["TaskType"].ToString())
            };
        }
        #endregion
    }
}
