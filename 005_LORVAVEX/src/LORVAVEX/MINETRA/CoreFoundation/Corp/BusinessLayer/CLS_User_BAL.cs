using LORVAVEX.PROCNASA.Classes;
using System.Data;
using static LORVAVEX.PROCNASA.GLOBAL;

namespace LORVAVEX.MINETRA.CoreFoundation.Corp.BusinessLayer
{
    /// <summary>
    /// Usuarios de la base corporativa Minetra Corp (configuración MinetraCorp, CONFIG_CORP).
    /// </summary>
    public class CLS_User_BAL
    {
        /// <summary>
        /// Usuario con esas iniciales en la tabla dbTABPASS de la base corporativa; null si no existe. La
        /// configuración corporativa se lee la primera vez que se necesita.
        /// </summary>
        public static CLS_USUARIO GetUserByInitials(string Iniciales)
        {
            if (string.IsNullOrWhiteSpace(CONFIG_CORP.SystemConnectionString))
                CONFIG_CORP.Read();

            return CLS_USUARIO.GetUsuarioByIniciales(Iniciales, CONFIG_CORP.SystemConnectionString);
        }

        /// <summary>
        /// Usuarios de la base corporativa (tabla dbTABPASS): iniciales (INICPW) y nombre (NOMBREPW), por iniciales.
        /// </summary>
        public static DataTable GetAllUsers()
        {
            if (string.IsNullOrWhiteSpace(CONFIG_CORP.SystemConnectionString))
                CONFIG_CORP.Read();

            return CLS_USUARIO.GetAllUsuarios(CONFIG_CORP.SystemConnectionString);
        }
    }
}
