using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.Classes;
using System;

namespace LORVAVEX.PROCNASA
{
    /// <summary>
    /// Estado global del proceso: la configuración leída del archivo Lorvavex y el usuario en sesión.
    /// Los archivos que la importan usan <c>using static LORVAVEX.PROCNASA.GLOBAL;</c>.
    /// </summary>
    public static class GLOBAL
    {
        /// <summary>
        /// Configuración Lorvavex de la carpeta del programa; sus valores se cargan con Read().
        /// </summary>
        public static CLS_Config99 CONFIG { get; set; } = new CLS_Config99("Lorvavex", AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Configuración de la base corporativa (archivo MinetraCorp.sys), en el mismo formato que la Lorvavex.
        /// </summary>
        public static CLS_Config99 CONFIG_CORP { get; set; } = new CLS_Config99("MinetraCorp", AppDomain.CurrentDomain.BaseDirectory);

        /// <summary>
        /// Usuario en sesión; null hasta que el programa lo carga.
        /// </summary>
        public static CLS_USUARIO gUsuario { get; set; }
    }
}
