/*
 * Runs CLS_Execute.ExecuteOption with option "1" and a space-separated argument string, then
 * checks the XML files written to disk and the returned ServerZeroResponse. Each test gets its own
 * working folder from Entorno.NuevaCarpeta and writes the configuration there before the call. The
 * response carries OK and Description, and also a Data XML whose Response table repeats the
 * result. The last numeric argument can override the dates given in the string.
 */
using System;
using System.Data;
using System.IO;
using SATDownloaderCore.Entities;
using Xunit;

namespace SATDownloaderCore.Tests
{
    public class CLS_ExecuteTests
    {
        private readonly string trabajo = Entorno.NuevaCarpeta();

        /// <summary>
        /// Loads the response's Data XML into a DataSet and returns the first row of its Response
        /// table. Rows[0] throws if the table is empty, so every response is expected to carry
        /// exactly this row.
        /// </summary>
        private static DataRow Campos(ServerZeroResponse respuesta)
        {
            var data = new DataSet();
            data.ReadXml(new StringReader(respuesta.Data));
            return data.Tables["Response"].Rows[0];
        }

        [Fact]
        public void OpcionA_DescargaLosXmlDelPeriodo()
        {
            // The false flag writes the configuration unencrypted; in SysFunctionsTests the same
            // flag selects the encrypted form.
            Entorno.LorvavexSys(trabajo, false, "EBOOK", "PASS");
            var salida = Path.Combine(trabajo, "xml");

            // Argument order: letter A, start date, end date, three numbers, output folder, then
            // the e-signature folder. The base folder goes in the third parameter.
            var respuesta = (ServerZeroResponse)new CLS_Execute().ExecuteOption("1", $"A 2024-01-01 2024-01-31 1 2 0 {salida} {Entorno.FielEjemplo}", trabajo);

            Assert.True(respuesta.OK, respuesta.Description);
            Assert.Equal(3, Directory.GetFiles(salida, "*.xml").Length);
            Assert.Contains("TOTAL DOWNLOADED: 3", respuesta.Description);
            // Campo2 holds the success flag as the text "True", and Campo3 repeats the
            // Description.
            Assert.Equal("True", Campos(respuesta)["Campo2"]);
            Assert.Equal(respuesta.Description, Campos(respuesta)["Campo3"]);
        }

        [Fact]
        public void SinCarpetas_UsaLaEfirmaDeLaBaseEImportacionXml()
        {
            // Bases creates the databases and also sets Global.EbookConnectionString, which the
            // next insert relies on.
            var (ebook, password) = Entorno.Bases();
            // Stores the sample certificate, key and password as e-signature row NUM_DOC 1. This
            // lets the run find them without a folder argument.
            Entorno.Ejecutar(SATDownloaderCore.Classes.Global.EbookConnectionString, "INSERT INTO SATFiel (NUM_DOC, ArchivoCer, ArchivoKey, ContrasenaFiel) VALUES (1, @p0, @p1, @p2)",
                File.ReadAllBytes(Path.Combine(Entorno.FielEjemplo, "certificado.cer")), File.ReadAllBytes(Path.Combine(Entorno.FielEjemplo, "llave.key")), "12345678a");
            Entorno.LorvavexSys(trabajo, true, ebook, password);

            // With only path= given, downloads go to "Importacion xml" under that path. The stored
            // password is written to Temp/contrasena.txt there.
            var respuesta = (ServerZeroResponse)new CLS_Execute().ExecuteOption("1", $"A 2024-01-01 2024-01-31 1 0 0 path={trabajo}", "/");

            Assert.True(respuesta.OK, respuesta.Description);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(trabajo, "Importacion xml"), "*.xml").Length);
            Assert.Equal("12345678a", File.ReadAllText(Path.Combine(trabajo, "Temp", "contrasena.txt")));
        }

        [Theory]
        [InlineData("2")]
        [InlineData("1")]
        public void DiasAnteriores_ReemplazanLasFechas(string recibidos)
        {
            Entorno.LorvavexSys(trabajo, false, "EBOOK", "PASS");
            // The portal folder is laid out as <RFC>/recibidos, and SAT_PORTAL_DIR points the
            // download at it.
            var portal = Path.Combine(trabajo, "portal", "EKU9003173C9", "recibidos");
            Directory.CreateDirectory(portal);
            // The two files are dated 1 and 5 days ago. With the trailing 3 only the 1-day file is
            // kept, which shows the year-2000 dates are ignored.
            foreach (var dias in new[] { 1, 5 })
                File.WriteAllText(Path.Combine(portal, $"hace{dias}.xml"), $"<Comprobante Fecha=\"{DateTime.Today.AddDays(-dias):yyyy-MM-dd}T10:00:00\"/>");
            Environment.SetEnvironmentVariable("SAT_PORTAL_DIR", Path.Combine(trabajo, "portal"));
            try
            {
                var salida = Path.Combine(trabajo, "xml");
                var respuesta = (ServerZeroResponse)new CLS_Execute().ExecuteOption("1", $"A 2000-01-01 2000-01-02 0 {recibidos} 3 {salida} {Entorno.FielEjemplo}", trabajo);

                Assert.True(respuesta.OK, respuesta.Description);
                Assert.Equal(new[] { "hace1.xml" }, Array.ConvertAll(Directory.GetFiles(salida), Path.GetFileName));
            }
            finally
            {
                // The variable belongs to the whole process, so it is cleared even when an
                // assertion fails.
                Environment.SetEnvironmentVariable("SAT_PORTAL_DIR", null);
            }
        }

        [Theory]
        [InlineData("X 2024-01-01", true, "La opción especificada [X] no existe")]
        [InlineData("A 2024-01-01 2024-01-31", true, "Hacen falta parámetros")]
        [InlineData("A 2024-01-01 2024-01-31 1 2 0", false, "No se encontró el archivo Lorvavex.sys")]
        [InlineData("A 2024-01-01 2024-01-31 1 2 0 {trabajo}/xml {trabajo}", true, "ERROR: CONNECTION ERROR WHEN TRY TO LOGIN USING FIEL")]
        public void Errores_RegresanOKFalsoConElMensaje(string args, bool conLorvavexSys, string mensaje)
        {
            // Only the missing-file case skips writing the configuration.
            if (conLorvavexSys)
                Entorno.LorvavexSys(trabajo, false, "EBOOK", "PASS");

            // The {trabajo} placeholder becomes the working folder. In the last case the
            // e-signature folder has no certificate, so the login fails.
            var respuesta = (ServerZeroResponse)new CLS_Execute().ExecuteOption("1", args.Replace("{trabajo}", trabajo), trabajo);

            Assert.False(respuesta.OK);
            // StartsWith because the description may carry more text after the message.
            Assert.StartsWith(mensaje, respuesta.Description);
            Assert.Equal("False", Campos(respuesta)["Campo2"]);
        }
    }
}
