using System;
using System.Data;
using System.IO;

namespace SATDownloaderCore.Classes
{
    /// <summary>
    /// La e.firma del proyecto (tabla SATFiel de su base): la deja en una carpeta como la lee el descargador.
    /// </summary>
    public class Fiel
    {
        public const string CerFileName = "certificado.cer";
        public const string KeyFileName = "llave.key";
        public const string PasswordFileName = "contrasena.txt";

        private readonly SQLFunctions SqlFunctions;
        private readonly int ProjectId;

        public Fiel(SQLFunctions SqlFunctions, int ProjectId)
        {
            this.SqlFunctions = SqlFunctions;
            this.ProjectId = ProjectId;
        }

        public void DownloadLocal(string Folder)
        {
            DataTable table = SqlFunctions.ExecuteDataTable("SELECT TOP 1 ArchivoCer, ArchivoKey, ContrasenaFiel FROM SATFiel WHERE NUM_DOC > 0 ORDER BY NUM_DOC DESC");
            if (table.Rows.Count == 0)
                throw new Exception(string.Format("No se encontró la e.firma del proyecto {0}", ProjectId));
            DataRow row = table.Rows[0];
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, CerFileName), (byte[])row["ArchivoCer"]);
            File.WriteAllBytes(Path.Combine(Folder, KeyFileName), (byte[])row["ArchivoKey"]);
            if (row["ContrasenaFiel"] != DBNull.Value)
                File.WriteAllText(Path.Combine(Folder, PasswordFileName), (string)row["ContrasenaFiel"]);
        }
    }
}
