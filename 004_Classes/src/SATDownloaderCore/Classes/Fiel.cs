using System;
using System.IO;

namespace SATDownloaderCore.Classes
{
    /// <summary>
    /// e.firma de la empresa guardada en la base (tabla SATFiel): certificado, llave privada y contraseña.
    /// </summary>
    public static class Fiel
    {
        public const string CerFileName = "certificado.cer";
        public const string KeyFileName = "llave.key";
        public const string PasswordFileName = "contrasena.txt";

        /// <summary>
        /// Escribe los archivos de la e.firma más reciente en la carpeta, creándola si hace falta.
        /// </summary>
        public static void DownloadLocal(string folder)
        {
            var table = SQLFunctions.ExecuteDataTable("SELECT TOP 1 ArchivoCer, ArchivoKey, ContrasenaFiel FROM SATFiel WHERE NUM_DOC>0 ORDER BY NUM_DOC DESC");
            if (table.Rows.Count == 0)
                throw new Exception("No se encontró la e.firma de la empresa");
            var row = table.Rows[0];
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, CerFileName), (byte[])row["ArchivoCer"]);
            File.WriteAllBytes(Path.Combine(folder, KeyFileName), (byte[])row["ArchivoKey"]);
            if (row["ContrasenaFiel"] != DBNull.Value)
                File.WriteAllText(Path.Combine(folder, PasswordFileName), (string)row["ContrasenaFiel"]);
        }
    }
}
