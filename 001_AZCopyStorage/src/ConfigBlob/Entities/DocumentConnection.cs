using System;

namespace AZCopyStorage.ConfigBlob.Entities
{
    /// <summary>
    /// Storage settings read from the database; defaults give Type LEGACY and null strings.
    /// </summary>
    public class DocumentConnection
    {
        /// <summary>
        /// Enum que especifica el tipo de conexion
        /// </summary>
        public enum ConnectionType
        {
            /// <summary>
            /// LEGACY = tipo de conexión antigua para el almacenamiento de Azure Blob Storage.
            /// </summary>
            LEGACY = 0,

            /// <summary>
            /// DATABASE = Base de datos normal para insertar PDF.
            /// </summary>
            DATABASE = 1,         

            /// <summary>
            /// AZUREBLOB = Nuevo tipo de conexión para el almacenamiento de Azure Blob Storage.
            /// </summary>
            AZUREBLOB = 2,
        }

        /// <summary>
        /// Tipo de conexion
        /// </summary>
        public ConnectionType Type { get; set; }

        /// <summary>
        /// Connection String
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// Container
        /// </summary>
        public string Container { get; set; }

        /// <summary>
        /// Nombre de la tabla de log
        /// </summary>
        public string LogTableName { get; set; }
    }
}
