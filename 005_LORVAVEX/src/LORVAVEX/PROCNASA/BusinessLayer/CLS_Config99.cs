using AZCopyStorage.ConfigBlob.Common;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace LORVAVEX.PROCNASA.BusinessLayer
{
    /// <summary>
    /// Configuración del sistema leída del archivo &lt;nombre&gt;.sys (Lorvavex.sys): elementos
    /// <c>&lt;add key="…" value="…"/&gt;</c> con cada valor cifrado con AESHelper; el archivo completo
    /// puede ser XML plano o XML cifrado en Base64. Es el mismo formato que lee SATDownloaderCore.
    /// </summary>
    public class CLS_Config99
    {
        #region Atributos
        private readonly string _FilePath;
        private DataSet _Config;
        #endregion

        #region Propiedades
        /// <summary>
        /// Base de datos del sistema (llave DbSystem).
        /// </summary>
        public string DbSystem { get; private set; }

        /// <summary>
        /// Servidor de la base de datos (llave Server); en la configuración corporativa, el de Minetra Corp.
        /// </summary>
        public string DbMinetraServer { get; private set; }

        /// <summary>
        /// Clave del proyecto (llave ProjectCode).
        /// </summary>
        public string ProjectCode { get; private set; }

        /// <summary>
        /// Cadena de conexión a la base del sistema (llaves Server, Username, Password y DbSystem).
        /// Se puede cambiar para trabajar sobre la base de otro proyecto.
        /// </summary>
        public string SystemConnectionString { get; set; }

        /// <summary>
        /// Cadena de conexión a la base de contraseñas (llaves ServerPassword, UsernamePassword,
        /// PasswordPassword y DbPassword).
        /// </summary>
        public string PassConnectionString { get; private set; }

        /// <summary>
        /// Cadena de conexión a la base Estuder (llaves ServerEstuder, UsernameEstuder, PasswordEstuder y
        /// DbEstuder); null si el archivo no la trae.
        /// </summary>
        public string EstuderConnectionString { get; private set; }

        /// <summary>
        /// Conexiones con que trabaja el programa (sistema, contraseñas y libros) y clave del sistema; las
        /// asigna quien inicia el programa.
        /// </summary>
        public string CONN_STRING_SIST { get; set; }
        public string CONN_STRING_PASS { get; set; }
        public string CONN_STRING_BOOK { get; set; }
        public string CLAVE_SISTEMA { get; set; }
        #endregion

        #region Constructor
        /// <param name="ConfigName">Nombre del archivo sin extensión, p. ej. "Lorvavex".</param>
        /// <param name="DirectoryPath">Carpeta donde está el archivo.</param>
        public CLS_Config99(string ConfigName, string DirectoryPath)
        {
            this._FilePath = Path.Combine(DirectoryPath ?? string.Empty, ConfigName + ".sys");
        }
        #endregion

        #region Funciones
        /// <summary>
        /// Prepara el esquema de la configuración: la tabla "add" con las columnas key y value.
        /// </summary>
        public void LoadXMLSchema()
        {
            this._Config = new DataSet("configuration");
            DataTable table = this._Config.Tables.Add("add");
            table.Columns.Add("key", typeof(string)).ColumnMapping = MappingType.Attribute;
            table.Columns.Add("value", typeof(string)).ColumnMapping = MappingType.Attribute;
        }

        /// <summary>
        /// Lee el archivo y descifra sus valores. Una llave ausente deja su valor en null.
        /// </summary>
        public void Read()
        {
            try
            {
                if (!File.Exists(this._FilePath))
                {
                    throw new Exception(string.Format("No se encontró el archivo {0}", this._FilePath));
                }

                string xml = File.ReadAllText(this._FilePath).Trim();
                // El XML plano nunca es Base64 válido: así se distingue el archivo cifrado completo.
                if (IsBase64String(xml))
                {
                    xml = AESHelper.Decrypt(xml);
                }

                this.LoadXMLSchema();
                using (StringReader reader = new StringReader(xml))
                {
                    this._Config.ReadXml(reader, XmlReadMode.InferSchema);
                }

                this.DbSystem = GetValue("DbSystem");
                this.DbMinetraServer = GetValue("Server");
                this.ProjectCode = GetValue("ProjectCode");
                this.SystemConnectionString = BuildConnectionString(GetValue("Server"), GetValue("Username"), GetValue("Password"), this.DbSystem);
                this.PassConnectionString = BuildConnectionString(GetValue("ServerPassword"), GetValue("UsernamePassword"), GetValue("PasswordPassword"), GetValue("DbPassword"));
                this.EstuderConnectionString = BuildConnectionString(GetValue("ServerEstuder"), GetValue("UsernameEstuder"), GetValue("PasswordEstuder"), GetValue("DbEstuder"));
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("CLS_Config99.Read: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Valor descifrado de la llave; null si no está.
        /// </summary>
        private string GetValue(string Key)
        {
            DataRow row = this._Config.Tables["add"].Rows.Cast<DataRow>().FirstOrDefault(x => string.Equals(x["key"] as string, Key, StringComparison.OrdinalIgnoreCase));
            string value = row == null ? null : row["value"] as string;
            return string.IsNullOrEmpty(value) ? null : AESHelper.Decrypt(value);
        }

        /// <summary>
        /// Null cuando falta el servidor, de modo que un archivo sin la base de contraseñas sigue
        /// siendo válido.
        /// </summary>
        private static string BuildConnectionString(string Server, string User, string Password, string DataBase)
        {
            if (string.IsNullOrWhiteSpace(Server))
            {
                return null;
            }
            return SqlHelper.BuildSQLConnectionString(Server, User ?? string.Empty, Password ?? string.Empty, DataBase ?? string.Empty);
        }

        private static bool IsBase64String(string str)
        {
            try
            {
                Convert.FromBase64String(str);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
