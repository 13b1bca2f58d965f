using LORVAVEX.PROCNASA;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace SATDownloaderCore.Classes
{
    /// <summary>
    /// Marca como cancelados en la base del proyecto los CFDI que el portal reporta cancelados en el archivo de
    /// metadatos del descargador ([METAFILE=nombre] en su salida, relativo a la carpeta del programa; renglones
    /// UUID|RFCEmisor|NombreEmisor|RfcReceptor|NombreReceptor|FechaEmision|FechaCertificacion|Monto|Efecto|Estatus|FechaCancelacion).
    /// </summary>
    public class CancelledVerification
    {
        private readonly Entities.Global Config;
        private readonly SQLFunctions SqlFunctions;
        private readonly string Rfc;
        private readonly string ExecutionPath;

        public CancelledVerification(Entities.Global Config, SQLFunctions SqlFunctions, string Rfc, string ExecutionPath)
        {
            this.Config = Config;
            this.SqlFunctions = SqlFunctions;
            this.Rfc = Rfc;
            this.ExecutionPath = ExecutionPath;
        }

        /// <summary>
        /// Marca CanceladoSAT en gMaestraSAT de cada UUID cancelado que aún no lo estaba; regresa esos UUID.
        /// </summary>
        public List<string> VerifyCancelledByUUID(string Output, bool LockImportation)
        {
            List<string> uuids = new List<string>();
            foreach (string[] line in Cancelled(Output))
            {
                if (Execute(@"UPDATE gMaestraSAT SET CanceladoSAT = 1, FechaCancelacionSAT = @Fecha, ULTIMOUSR = @Usuario, FHA_CAMBIO = @Ahora
    WHERE UUIDSAT = @UUID AND ISNULL(CanceladoSAT, 0) <> 1 AND NUM_DOC > 0", line) > 0)
                    uuids.Add(line[0].ToUpper());
            }
            return uuids;
        }

        /// <summary>
        /// Pone Estatus 0 (cancelado) y la fecha de cancelación a los metadatos guardados de los UUID cancelados.
        /// </summary>
        public void VerifyCancelledMetadata(string Output)
        {
            foreach (string[] line in Cancelled(Output))
            {
                Execute(@"UPDATE gMetadatosSAT SET Estatus = 0, FechaCancelacion = @Fecha, ULTIMOUSR = @Usuario, FHA_CAMBIO = @Ahora
    WHERE UUID = @UUID AND ISNULL(Estatus, 1) <> 0", line);
            }
        }

        private IEnumerable<string[]> Cancelled(string Output)
        {
            string file = Regex.Match(Output ?? string.Empty, @"\[METAFILE=([^\]]*)").Groups[1].Value;
            string path = Path.Combine(ExecutionPath, file);
            if (string.IsNullOrWhiteSpace(file) || !File.Exists(path))
                yield break;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] split = line.Split('|');
                if (split.Length >= 10 && split[9].Equals("Cancelado", StringComparison.OrdinalIgnoreCase))
                    yield return split;
            }
        }

        private int Execute(string Sql, string[] Line)
        {
            using (SqlConnection connection = new SqlConnection(Config.EbookConnectionString))
            using (SqlCommand command = new SqlCommand(Sql, connection))
            {
                command.Parameters.AddWithValue("@UUID", Line[0]);
                command.Parameters.AddWithValue("@Fecha", Line.Length > 10 && !string.IsNullOrWhiteSpace(Line[10])
                    ? (object)DateTime.Parse(Line[10], CultureInfo.InvariantCulture) : DBNull.Value);
                command.Parameters.AddWithValue("@Usuario", GLOBAL.gUsuario?.Iniciales ?? "LORVAVEX");
                command.Parameters.AddWithValue("@Ahora", DateTime.Now);
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }
    }
}
