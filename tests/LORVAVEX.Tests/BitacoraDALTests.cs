/*
 * Tests CLS_Bitacora_DAL and CLS_Config99 against the SQL Server endpoint on port 14330. NuevaBase
 * writes a Lorvavex.sys that names a fresh database and installs it in the shared GLOBAL.CONFIG.
 * It then runs the table scripts and seeds log and master rows. Each DAL is built with no
 * arguments only after that, so NuevaBase must run first in every test. The seeded rows give known
 * per-day totals, one Mas500 range and a cut-off split for the old-record tests.
 */
using AZCopyStorage.ConfigBlob.Common;
using LORVAVEX.MINETRA.Satelites.AuditaNET.Core.DataLayer;
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BusinessLayer;
using LORVAVEX.PROCNASA.DataAccess;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

namespace LORVAVEX.Tests
{
    /// <summary>
    /// Cada prueba crea su base en el sustituto de SQL Server (127.0.0.1,14330) con el esquema de 005_LORVAVEX/sql y la
    /// deja como base del sistema en un Lorvavex.sys, que lee GLOBAL.CONFIG.
    /// </summary>
    public class BitacoraDALTests
    {
        /// <summary>
        /// Every value is AES-encrypted on its own. When Cifrado is true the whole XML is encrypted
        /// again, the case the Config99 test reads back. Each call uses a fresh GUID folder, so
        /// tests never share a file.
        /// </summary>
        private static string EscribirLorvavexSys(string Base, bool Cifrado)
        {
            string dir = Path.Combine(Path.GetTempPath(), "lvx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The password database reuses the server and credentials but appends _pass to the
            // base name, which the Config99 test checks through PassConnectionString.
            string[,] llaves = { { "Server", "127.0.0.1,14330" }, { "Username", "sa" }, { "Password", "clave" }, { "DbSystem", Base },
                                 { "ServerPassword", "127.0.0.1,14330" }, { "UsernamePassword", "sa" }, { "PasswordPassword", "clave" }, { "DbPassword", Base + "_pass" },
                                 { "ProjectCode", "7" } };
            string xml = "<configuration>";
            for (int i = 0; i < llaves.GetLength(0); i++)
            {
                xml += string.Format("<add key=\"{0}\" value=\"{1}\"/>", llaves[i, 0], AESHelper.Encrypt(llaves[i, 1]));
            }
            xml += "</configuration>";
            File.WriteAllText(Path.Combine(dir, "Lorvavex.sys"), Cifrado ? AESHelper.Encrypt(xml) : xml);
            return dir;
        }

        private static void NuevaBase()
        {
            // A GUID-based name gives each test its own database, so seeded rows never mix between
            // tests.
            string nombre = "Bitacora_" + Guid.NewGuid().ToString("N");
            GLOBAL.CONFIG = new CLS_Config99("Lorvavex", EscribirLorvavexSys(nombre, false));
            GLOBAL.CONFIG.Read();
            string cs = GLOBAL.CONFIG.SystemConnectionString;
            foreach (string script in new[] { "dbMAESTRA.sql", "gMaestraSAT.sql", "gBitacoraSAT.sql" })
            {
                // Scripts come from a sql folder beside the test binaries. One of them creates
                // dbCONF_BLOQ, which the last DAL test updates.
                SqlHelper.ExecuteNonQuery(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", script)), cs);
            }
            // Log rows carry their counts as text in MessageSAT (7 and 3 on day 5), and the Mas500
            // row carries a range string. Day 5 ends with Emitidos 2 and Recibidos 1, so Clientes
            // and Recibos de Nómina count as issued and Proveedores as received. Row B at 23:59
            // still counts on day 5.
            SqlHelper.ExecuteNonQuery(@"
INSERT INTO gBitacoraSAT (OrigenSAT, EventoSAT, MessageSAT, FechaDeEventoSAT) VALUES ('EncontradosE', '05/01/2024 10:00', '7', '2024-01-05 10:00:00');
INSERT INTO gBitacoraSAT (OrigenSAT, EventoSAT, MessageSAT, FechaDeEventoSAT) VALUES ('EncontradosR', '05/01/2024 10:05', '3', '2024-01-10 18:00:00');
INSERT INTO gBitacoraSAT (OrigenSAT, EventoSAT, MessageSAT, FechaDeEventoSAT) VALUES ('Mas500', '01/02/2024 09:00', '10/01/2024 - 12/01/2024', '2024-02-01 09:00:00');
INSERT INTO gMaestraSAT (UUIDSAT, FechaFacturacionSAT, OrigenSAT) VALUES ('A', '2024-01-05 08:00:00', 'Clientes');
INSERT INTO gMaestraSAT (UUIDSAT, FechaFacturacionSAT, OrigenSAT) VALUES ('B', '2024-01-05 23:59:00', 'Recibos de Nómina');
INSERT INTO gMaestraSAT (UUIDSAT, FechaFacturacionSAT, OrigenSAT) VALUES ('C', '2024-01-05 12:00:00', 'Proveedores');
INSERT INTO gMaestraSAT (UUIDSAT, FechaFacturacionSAT, OrigenSAT) VALUES ('D', '2024-01-06 12:00:00', 'Clientes');", cs);
        }

        [Fact]
        public void GetBitResults_TotalesPorDiaDelMes()
        {
            NuevaBase();
            // The month is passed as the string 1. The result has one row per calendar day, 31
            // here and 29 for the leap February below, and days without data hold zero totals, as
            // day 6 shows.
            DataTable tabla = new CLS_Bitacora_DAL().GetBitResults("2024", "1");
            Assert.Equal(31, tabla.Rows.Count);
            DataRow dia5 = tabla.Rows.Cast<DataRow>().Single(x => Convert.ToDateTime(x["fecha"]) == new DateTime(2024, 1, 5));
            Assert.Equal(new[] { 7m, 3m, 2m, 1m }, new[] { "EncontradosE", "EncontradosR", "Emitidos", "Recibidos" }.Select(c => Convert.ToDecimal(dia5[c])));
            DataRow dia6 = tabla.Rows.Cast<DataRow>().Single(x => Convert.ToDateTime(x["fecha"]) == new DateTime(2024, 1, 6));
            Assert.Equal(new[] { 0m, 0m, 1m, 0m }, new[] { "EncontradosE", "EncontradosR", "Emitidos", "Recibidos" }.Select(c => Convert.ToDecimal(dia6[c])));
            Assert.Equal(29, new CLS_Bitacora_DAL().GetBitResults("2024", "2").Rows.Count);
        }

        [Fact]
        public void GetMas500_RangosDelMes()
        {
            NuevaBase();
            // The row is found under month 01 although its event falls in month 02, and fecha is
            // the first day of the range. So the month filter works on the range start, read as
            // day/month/year.
            DataTable tabla = new CLS_Bitacora_DAL().GetMas500("2024", "01");
            Assert.Equal("10/01/2024 - 12/01/2024", Assert.Single(tabla.Rows.Cast<DataRow>())["rango"]);
            Assert.Equal(new DateTime(2024, 1, 10), Convert.ToDateTime(tabla.Rows[0]["fecha"]));
            // A month string holding a single quote must give an empty table, not an error.
            Assert.Empty(new CLS_Bitacora_DAL().GetMas500("2024", "0'2").Rows);
        }

        [Fact]
        public void SpaceUsed_ReportaLaTablaFisicaDelLibro()
        {
            NuevaBase();
            // Only the book's physical table is reported. rows is compared as trimmed text and
            // equals the three seeded log rows.
            DataRow fila = Assert.Single(new CLS_Bitacora_DAL().SpaceUsed().Rows.Cast<DataRow>());
            Assert.Equal("gBitacoraSAT", fila["name"]);
            Assert.Equal("3", fila["rows"].ToString().Trim());
        }

        [Fact]
        public void RegistrosAntiguos_SeCuentanYBorranPorDiaCompleto()
        {
            NuevaBase();
            var dal = new CLS_Bitacora_DAL();
            // El día de corte cuenta completo: el registro de las 18:00 del día 10 entra.
            Assert.Equal(2, dal.CountOldRegisters(new DateTime(2024, 1, 10, 8, 0, 0)));
            // CleanOldFromDate removes the same set that CountOldRegisters counts, so counting
            // again at the cut-off gives 0. The Mas500 row of the next month survives and is still
            // counted with a later cut-off.
            dal.CleanOldFromDate(new DateTime(2024, 1, 10));
            Assert.Equal(0, dal.CountOldRegisters(new DateTime(2024, 1, 10)));
            Assert.Equal(1, dal.CountOldRegisters(new DateTime(2024, 2, 1)));
        }

        [Fact]
        public void LibroSinRegistrarOParametrosInvalidos()
        {
            NuevaBase();
            var dal = new CLS_Bitacora_DAL();
            // Assert.Throws demands the exact type, so a non-numeric month must raise a plain
            // Exception.
            Assert.Throws<Exception>(() => dal.GetBitResults("2024", "enero"));
            // Once the book's dbCONF_BLOQ row has ESTATUS B, both queries return null instead of a
            // table.
            SqlHelper.ExecuteNonQuery("UPDATE dbCONF_BLOQ SET ESTATUS = 'B' WHERE DES_BLOQ = 'gBitacoraSAT'", dal.ConnectionString);
            Assert.Null(dal.GetBitResults("2024", "1"));
            Assert.Null(dal.GetMas500("2024", "01"));
        }

        [Fact]
        public void Config99_LeeElArchivoCifradoCompletoYFallaSinArchivo()
        {
            // With Cifrado true, Read has to decrypt the whole document and then each value inside
            // it.
            var config = new CLS_Config99("Lorvavex", EscribirLorvavexSys("Sistema", true));
            config.Read();
            var sistema = new SqlConnectionStringBuilder(config.SystemConnectionString);
            Assert.Equal(new[] { "127.0.0.1,14330", "sa", "clave", "Sistema" }, new[] { sistema.DataSource, sistema.UserID, sistema.Password, sistema.InitialCatalog });
            Assert.Equal("Sistema_pass", new SqlConnectionStringBuilder(config.PassConnectionString).InitialCatalog);
            Assert.Equal(new[] { "Sistema", "7" }, new[] { config.DbSystem, config.ProjectCode });

            // The name Otro with the bare temp folder finds no file, and Read must throw a plain
            // Exception whose message contains the not-found text.
            Assert.Contains("No se encontró el archivo", Assert.Throws<Exception>(() => new CLS_Config99("Otro", Path.GetTempPath()).Read()).Message);
        }
    }
}
