using SATProcessCore.DataLayer.Permissions;
using SATProcessCore.Properties;

namespace SATProcessCore.BusinessLayer.Permissions
{
    /// <summary>
    /// Da el origen de permisos elegido: el archivo Permisos.cfg o la base de Minetra Corp.
    /// </summary>
    public static class CLS_ProjectPermissionFactory_BAL
    {
        /// <summary>
        /// Origen de los permisos; el orden es el de los combos de las pantallas de configuración.
        /// </summary>
        public enum eSourceData
        {
            ConfigFile = 0,
            MinetraCorp = 1
        }

        /// <summary>
        /// Origen guardado en la configuración (Settings.SourcePermissionsData).
        /// </summary>
        public static IPermissions GetPermissionsInstance()
        {
            return GetPermissionsInstance((eSourceData)Settings.Default.SourcePermissionsData);
        }

        public static IPermissions GetPermissionsInstance(eSourceData source)
        {
            if (source == eSourceData.MinetraCorp)
            {
                return new CLS_ProjectPermissionCorp_BAL();
            }
            return new CLS_ProjectPermissionFile_BAL();
        }
    }
}
