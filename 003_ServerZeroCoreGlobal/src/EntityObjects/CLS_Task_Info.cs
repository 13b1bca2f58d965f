using static ServerZeroCore.Global.Enumeradores;

namespace ServerZeroCore.EntityObjects
{
    /// <summary>
    /// Tarea de ServerZero (fila Task de la configuración).
    /// </summary>
    public class CLS_Task_Info
    {
        #region Properties
        public string Key { get; set; }
        public eTipoTarea TaskType { get; set; }
        #endregion
    }
}
