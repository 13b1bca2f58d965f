using LORVAVEX.PROCNASA.DataAccess;
using System;

namespace SATProcessCore.BusinessLayer.WebScraping
{
    /// <summary>
    /// Dónde guarda el proyecto los archivos de sus libros (dbStorageFileConfigurations de la base del proyecto).
    /// </summary>
    public class CLS_StorageFileConfigurations_BAL
    {
        private readonly string ConnectionString;

        public CLS_StorageFileConfigurations_BAL(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// True si los XML de gMaestraSAT van a un contenedor de Azure Blob (hay cadena de conexión para el libro).
        /// </summary>
        public bool IsThereConnectionAzureBlobGMaestraSAT()
        {
            return Convert.ToInt32(SqlHelper.ExecuteScalar("SELECT COUNT(*) FROM dbStorageFileConfigurations WHERE BookName = 'gMaestraSAT' AND ISNULL(ConnectionString, '') <> ''",
                ConnectionString)) > 0;
        }
    }
}
