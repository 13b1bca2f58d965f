using static ServerZeroCore.Global.Enumeradores;

namespace ServerZeroCore.EntityObjects
{
    /// <summary>
    /// Condicional para ejecutar una tarea según el estado de la anterior.
    /// </summary>
    public class CLS_Condition_Info
    {
        #region Properties
        public eTaskStatus Condition { get; set; }
        public string Description { get; set; }
        #endregion
    }
}
