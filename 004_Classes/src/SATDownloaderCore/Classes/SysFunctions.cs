/*
 * Fills the shared Global settings (the Ebook and Password connection strings plus the project id
 * and name) from one of three sources: Projects.sys looked up by project id, a SOAP project web
 * service, or Lorvavex.sys. Both files are read from the current directory as XML that may itself
 * be Base64 AES-encrypted, and each value inside is decrypted again one by one. The project-id
 * overload tries Projects.sys first and then falls back to the web service, while the
 * parameterless overload reads only Lorvavex.sys. GetLORVAVEXPassword depends on the Password
 * connection string these methods set.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using SATDownloaderCore.LicenseService2012;
using Encryption = Global.Encryption;

namespace SATDownloaderCore.Classes
{
    public static class SysFunctions
    {
        private const string _projectSysFileName = "Projects.sys";
        private const string _lorvavexSysFileName = "Lorvavex.sys";

        public static void ConfigureConnectionString(int projectId)
        {
            if (File.Exists(_projectSysFileName))
                ConfigureConnectionsByProjectSys(projectId);
            // The service is asked whenever either string is still empty after the file attempt,
            // for example when Projects.sys is absent or has no row for the id.
            if(string.IsNullOrEmpty(Global.EbookConnectionString) || string.IsNullOrEmpty(Global.PasswordConnectionString))
                ConfigureConnectionByWS(projectId);
        }

        private static void ConfigureConnectionsByProjectSys(int projectId)
        {
            var projects = XmlToTable(GetXmlDataFromSys(_projectSysFileName), "project");
            // The file stores ids encrypted, so the id is encrypted and matched as text. A match
            // needs Encrypt to produce the stored text for that id. When no row matches, Global is
            // left untouched.
            var id = Encryption.Encrypt(projectId.ToString());
            var dataRow = projects.Select("ProjectId='" + id + "'")?.FirstOrDefault();
            if (dataRow == null)
                return;
            // Each column goes through Encryption.Decrypt before it is built into a connection
            // string.
            Global.EbookConnectionString = GenerateConnectionString(GetValueByRow(dataRow, "EbookServer"), GetValueByRow(dataRow, "EbookUser"), GetValueByRow(dataRow, "EbookPassword"), GetValueByRow(dataRow, "EbookDatabase"));
            Global.PasswordConnectionString = GenerateConnectionString(GetValueByRow(dataRow, "PasswordServer"), GetValueByRow(dataRow, "PasswordUser"), GetValueByRow(dataRow, "PasswordPassword"), GetValueByRow(dataRow, "PasswordDatabase"));
            Global.ProjectId = projectId;
            Global.ProjectName = GetValueByRow(dataRow, "ProjectName");
        }

        private static void ConfigureConnectionByWS(int projectId)
        {
            var projectDataResult = GetProjectFromWS(projectId);
            // The service result replaces all four Global values, including any string
            // Projects.sys had already set.
            Global.EbookConnectionString = GenerateConnectionString(projectDataResult.EbookServer, projectDataResult.EbookUser, projectDataResult.EbookPassword, projectDataResult.EbookDatabase);
            Global.PasswordConnectionString = GenerateConnectionString(projectDataResult.PasswordServer, projectDataResult.PasswordUser, projectDataResult.PasswordPassword, projectDataResult.PasswordDatabase);
            Global.ProjectId = projectId; 
            Global.ProjectName = projectDataResult.ConfigurationName;
        }

        private static CLS_ProjectInfo GetProjectFromWS(int projectId)
        {
            var ws = new ServiceSoapClient();
            // The embedded credentials are AES-decrypted and then re-encrypted with Encrypt before
            // going into the SOAP header.
            var header = new AuthSoapHd()
            {
                UserName = Encryption.Encrypt(Encryption.DecryptAES("<ENCRYPTED_SERVICE_USERNAME>")),
                Password = Encryption.Encrypt(Encryption.DecryptAES("<ENCRYPTED_SERVICE_PASSWORD>"))
            };
            var projectDataResult = ws.GetProject(header, projectId);
            return projectDataResult;
        }

        public static string GenerateConnectionString(string server, string user, string pass, string db)
        {
            // Uses SQL authentication with a user and password. The builder quotes values that
            // contain characters such as ';'.
            var connectionBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder
            {
                DataSource = server,
                UserID = user,
                Password = pass,
                InitialCatalog = db
            };
            return connectionBuilder.ConnectionString;
        }

        /// <summary>
        /// Lorvavex.sys is mandatory on this path, and a missing file throws.
        /// </summary>
        public static void ConfigureConnectionString()
        {
            if (File.Exists(_lorvavexSysFileName))
            {
                ConfigureConnectionsByLorvavexSys();
            }
            else
            {
                throw new Exception($"No se encontró el archivo {_lorvavexSysFileName}");
            }
        }

        private static void ConfigureConnectionsByLorvavexSys()
        {
            // Lorvavex.sys is read as key/value "add" elements, and each value is decrypted
            // individually.
            var settings = XmlToTable(GetXmlDataFromSys(_lorvavexSysFileName), "add");
            // The first four keys build the Ebook string, and the next four build the Password
            // string.
            var server = GetValueByTable(settings, "Server");
            var user = GetValueByTable(settings, "Username");
            var pass = GetValueByTable(settings, "Password");
            var db = GetValueByTable(settings, "DbSystem");
            Global.EbookConnectionString = GenerateConnectionString(server, user, pass, db);
            server = GetValueByTable(settings, "ServerPassword");
            user = GetValueByTable(settings, "UsernamePassword");
            pass = GetValueByTable(settings, "PasswordPassword");
            db = GetValueByTable(settings, "DbPassword");
            Global.PasswordConnectionString = GenerateConnectionString(server, user, pass, db);
            var (projectId, projectName) = GetProjectDataByTable(settings);
            Global.ProjectId = projectId;
            Global.ProjectName = projectName;
        }

        private static (int id, string name) GetProjectDataByTable(DataTable table)
        {
            // ProjectCode must decrypt to an integer, or Convert.ToInt32 throws.
            int id = Convert.ToInt32(GetValueByTable(table, "ProjectCode"));
            var name = GetValueByTable(table, "ProjectName");
            return (id, name);
        }

        public static string GetLORVAVEXPassword()
        {
            // Reads through the Password connection, so one of the configuration methods must have
            // run first.
            var password = (string)SQLFunctions.ExecuteScalar("select PASET from dbTABPASS where INICPW='LORVAVEX'", Global.PasswordConnectionString);
            // The format is chosen only by whether the stored text parses as Base64. Base64 text
            // is AES-decrypted, and anything else goes to DecryptReverse.
            if (!IsBase64String(password))
                return Encryption.DecryptReverse(password);
            return Encryption.DecryptAES(password);
        }

        private static string  GetValueByTable(DataTable table, string keyName)
        {
            // Takes the first row whose key equals keyName. A key absent from the file makes the
            // [0] index throw.
            return Encryption.Decrypt(table.Select("key='" + keyName + "'")?[0]?["value"]?.ToString());
        }

        private static string GetValueByRow(DataRow row, string columnName)
        {
            return Encryption.Decrypt(row?[columnName]?.ToString());
        }

        private static DataTable XmlToTable(string xml, string tableName)
        {
            var data = new DataSet();
            var table = new DataTable();
            using (var reader = new StringReader(xml))
            {
                // ReadXml infers the schema, so repeated elements named tableName become rows of
                // that table, with their attributes or child values as its columns. An unknown
                // name makes the indexer return null.
                data.ReadXml(reader);
                table = data.Tables[tableName];
            }
            return table;
        }

        private static string GetXmlDataFromSys(string sysFileName)
        {
            string xml = File.ReadAllText(sysFileName);
            // Plain XML is not valid Base64 because of characters such as '<', so an unencrypted
            // file passes through unchanged.
            if (IsBase64String(xml))
                xml = Encryption.DecryptAES(xml);
            return xml;
        }

        public static bool IsBase64String(string str)
        {
            try
            {
                // Any exception, including one for null input, counts as not Base64.
                Convert.FromBase64String(str);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
