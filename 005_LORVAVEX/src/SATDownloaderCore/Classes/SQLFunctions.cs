using LORVAVEX.PROCNASA.DataAccess;
using System.Data;

namespace SATDownloaderCore.Classes
{
    /// <summary>
    /// Consultas del descargador sobre la base del proyecto (eBook) de su configuración.
    /// </summary>
    public class SQLFunctions
    {
        public Entities.Global Config { get; private set; }

        public SQLFunctions(Entities.Global Config)
        {
            this.Config = Config;
        }

        public DataTable ExecuteDataTable(string Sql)
        {
            return SqlHelper.ExecuteDatatable(Sql, Config.EbookConnectionString);
        }
    }
}
