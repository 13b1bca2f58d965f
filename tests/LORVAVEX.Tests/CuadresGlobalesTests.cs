/*
 * Tests CLS_CuadresGlobales_BAL, which compares metadata rows with stored CFDI rows per company
 * and month. The constructor takes a per-instance suffix and writes a Projects.sys and a
 * Permisos.cfg granting projects 1 and 2. It sets the matching user in GLOBAL.gUsuario, creates
 * one eBook database per company and seeds them through Ejecutar. Norte gets seven metadata rows
 * and five master rows, while Sur gets only one master row.
 */
using LORVAVEX.PROCNASA;
using LORVAVEX.PROCNASA.BackgroundTask;
using LORVAVEX.PROCNASA.Classes;
using LORVAVEX.PROCNASA.DataAccess;
using SATProcessCore.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

namespace LORVAVEX.Tests
{
    /// <summary>
    /// "Metadatos VS CFDI" sobre el sustituto de SQL Server: la empresa Norte con enero completo y febrero a medias,
    /// la empresa Sur sin metadatos; las dos permitidas a JPR en el Permisos.cfg de una carpeta con su Projects.sys.
    /// </summary>
    public class CuadresGlobalesTests
    {
        /// <summary>
        /// Eight hex characters of a GUID keep the folder and database names unique per test
        /// instance.
        /// </summary>
        private readonly string sufijo = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string permisos;

        public CuadresGlobalesTests()
        {
            string carpeta = Path.Combine(Path.GetTempPath(), "cuadres-" + sufijo);
            Directory.CreateDirectory(carpeta);
            // The same suffix goes to EscribirProjectsSys, so the project list it writes and the
            // databases created below agree.
            PermisosTests.EscribirProjectsSys(carpeta, false, sufijo);
            permisos = Path.Combine(carpeta, "Permisos.cfg");
            File.WriteAllText(permisos, "<Permisos><Usuario Iniciales=\"JPR\"><Proyecto Id=\"1\"/><Proyecto Id=\"2\"/></Usuario></Permisos>");
            // Sets the shared global user to the initials that Permisos.cfg grants both projects.
            GLOBAL.gUsuario = new CLS_USUARIO { Iniciales = "JPR" };
            foreach (string empresa in new[] { "Norte", "Sur" })
            {
                foreach (string script in new[] { "dbMAESTRA.sql", "gMaestraSAT.sql", "gMetadatosSAT.sql" })
                {
                    Ejecutar(empresa, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sql", script)));
                }
            }
            // U1 and U2 cover January and both get master rows, so January is complete. Of
            // February's U3 to U6 only U4 has one, giving 1 of 4 = 0.25. U7 belongs to the
            // following year.
            string[,] metadatos = { { "U1", "2024-01-10" }, { "U2", "2024-01-31 23:59:59" }, { "U3", "2024-02-01" }, { "U4", "2024-02-15" },
                                    { "U5", "2024-02-20" }, { "U6", "2024-02-29 12:00:00" }, { "U7", "2025-01-01" } };
            for (int i = 0; i < metadatos.GetLength(0); i++)
            {
                Ejecutar("Norte", "INSERT INTO gMetadatosSAT (UUID, RfcEmisor, FechaEmision, Monto) VALUES (@p0, 'AAA010101AAA', @p1, 100)", metadatos[i, 0], DateTime.Parse(metadatos[i, 1]));
            }
            foreach (string uuid in new[] { "U1", "U2", "U4", "U7", "OTRO" })
            {
                // Every master row carries the same billing date, yet U4 matches in February, so
                // matching is by UUID alone. OTRO has no metadata and is never counted.
                Ejecutar("Norte", string.Format("INSERT INTO gMaestraSAT (UUIDSAT, FechaFacturacionSAT) VALUES ('{0}', '2024-01-01')", uuid));
            }
            Ejecutar("Sur", "INSERT INTO gMaestraSAT (UUIDSAT, FechaFacturacionSAT) VALUES ('S1', '2024-03-01')");
        }

        private void Ejecutar(string empresa, string sql, params object[] valores)
        {
            using (SqlConnection conexion = new SqlConnection(SqlHelper.BuildSQLConnectionString("127.0.0.1,14330", "sa", "sa", "eBook" + empresa + sufijo)))
            using (SqlCommand comando = new SqlCommand(sql, conexion))
            {
                // Values bind in order to @p0, @p1 and so on.
                for (int i = 0; i < valores.Length; i++)
                {
                    comando.Parameters.AddWithValue("@p" + i, valores[i]);
                }
                conexion.Open();
                comando.ExecuteNonQuery();
            }
        }

        [Fact]
        public void Porcentajes_PorEmpresaYMes()
        {
            List<string> pasos = new List<string>();
            CLS_BackgroundCallBack callBack = new CLS_BackgroundCallBack();
            // Records each progress callback as its step plus detail; one SHOWSPLASH step per
            // company is expected, in order.
            callBack.GralCallBack += (s, e) => pasos.Add(e.Response.StepCustom + " " + e.Response.MssgDet);

            // Id 0 asks for every permitted company: 2 companies times 12 months gives 24 rows.
            DataTable tabla = new CLS_CuadresGlobales_BAL(permisos).GetPorcentajesMultiempresa(2024, callBack, 0);

            Assert.Equal(24, tabla.Rows.Count);
            Assert.Equal(new[] { "SHOWSPLASH Empresa Norte", "SHOWSPLASH Empresa Sur" }, pasos);
            string[] norte = tabla.Select("PROYECTO = 'Norte' AND NUMEROMES <= 3", "NUMEROMES").Select(r =>
                string.Format("{0} {1} {2} {3:0.00} {4}", r["ANIO"], r["NUMEROMES"], r["MES"], r["PORCENTAJE"], r["METADATOSCOMPLETOS"])).ToArray();
            // March has no metadata, so it shows 0 and false. February is true at 0.25, so the
            // flag follows whether metadata exists, not the percentage.
            Assert.Equal(new[] { "2024 1 01. Enero 1.00 True", "2024 2 02. Febrero 0.25 True", "2024 3 03. Marzo 0.00 False" }, norte);
            Assert.All(tabla.Select("PROYECTO = 'Sur'"), r => Assert.Equal(new object[] { 0.0, false }, new[] { r["PORCENTAJE"], r["METADATOSCOMPLETOS"] }));
            // Row index 11 holds December, so rows run company by company, months 1 to 12.
            Assert.Equal("12. Diciembre", tabla.Rows[11]["MES"]);

            // Una sola empresa por su Id.
            Assert.Equal(new[] { "Sur" }, new CLS_CuadresGlobales_BAL(permisos).GetPorcentajesMultiempresa(2024, null, 2).Rows.Cast<DataRow>().Select(r => (string)r["PROYECTO"]).Distinct());
        }

        [Fact]
        public void Faltantes_MetadatosDelMesSinCFDI()
        {
            CLS_CuadresGlobales_BAL bal = new CLS_CuadresGlobales_BAL(permisos);

            // The missing list holds the month's metadata UUIDs with no master row, U3, U5 and U6,
            // since U4 has one. U6 at noon on the 29th still falls inside the leap February.
            DataTable febrero = bal.GetDataTableComprobantesFaltantesMultiempresa(2024, 2, "Norte");
            Assert.Equal(new[] { "U3", "U5", "U6" }, febrero.Rows.Cast<DataRow>().Select(r => (string)r["UUID"]));
            Assert.Equal("AAA010101AAA", febrero.Rows[0]["RfcEmisor"]);
            // January has nothing missing and Sur has no metadata, so both are empty. An unknown
            // company raises an exception that names it.
            Assert.Empty(bal.GetDataTableComprobantesFaltantesMultiempresa(2024, 1, "Norte").Rows);
            Assert.Empty(bal.GetDataTableComprobantesFaltantesMultiempresa(2024, 2, "Sur").Rows);
            Exception error = Assert.ThrowsAny<Exception>(() => bal.GetDataTableComprobantesFaltantesMultiempresa(2024, 2, "Oeste"));
            Assert.Contains("Oeste", error.Message);
        }
    }
}
