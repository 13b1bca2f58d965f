/*
 * Checks that SysFunctions.ConfigureConnectionString fills Global's static connection strings,
 * project id and project name. The values come either from the plain or encrypted file written by
 * Entorno, or from the Projects.sys entry for a chosen project id. It also checks that
 * GetLORVAVEXPassword reads the password in both stored formats. The constructor moves the current
 * directory to a fresh folder, because the files are found there.
 */
using System;
using System.IO;
using System.Xml.Linq;
using SATDownloaderCore.Classes;
using Xunit;
using Encryption = Global.Encryption;
using G = SATDownloaderCore.Classes.Global;

namespace SATDownloaderCore.Tests
{
    public class SysFunctionsTests
    {
        private readonly string trabajo = Entorno.NuevaCarpeta();

        public SysFunctionsTests()
        {
            Environment.CurrentDirectory = trabajo;
            // These statics are shared by every test, so they are reset to stop a value from an
            // earlier test from satisfying an assertion.
            G.EbookConnectionString = G.PasswordConnectionString = G.ProjectName = null;
            G.ProjectId = 0;
        }

        /// <summary>
        /// Writes one project element per id, with every value encrypted. Server fields get the
        /// shared test server; the other fields get their own name plus the id, so id 8 gives
        /// EbookUser8 and ProjectName8.
        /// </summary>
        private static void ProjectsSys(params int[] proyectos)
        {
            var raiz = new XElement("projects");
            foreach (var id in proyectos)
            {
                var fila = new XElement("project", new XElement("ProjectId", Encryption.Encrypt(id.ToString())));
                foreach (var campo in new[] { "EbookServer", "EbookUser", "EbookPassword", "EbookDatabase", "PasswordServer", "PasswordUser", "PasswordPassword", "PasswordDatabase", "ProjectName" })
                    fila.Add(new XElement(campo, Encryption.Encrypt(campo.EndsWith("Server") ? Entorno.Servidor : campo + id)));
                raiz.Add(fila);
            }
            File.WriteAllText("Projects.sys", raiz.ToString());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LorvavexSys_DaLasConexionesYElProyecto(bool cifrado)
        {
            // The trailing 12 is the project id. Both file formats must yield user sa/sa and the
            // name "Proyecto 12".
            Entorno.LorvavexSys(trabajo, cifrado, "EBOOK", "PASS", 12);

            SysFunctions.ConfigureConnectionString();

            Assert.Equal(SysFunctions.GenerateConnectionString(Entorno.Servidor, "sa", "sa", "EBOOK"), G.EbookConnectionString);
            Assert.Equal(SysFunctions.GenerateConnectionString(Entorno.Servidor, "sa", "sa", "PASS"), G.PasswordConnectionString);
            Assert.Equal(12, G.ProjectId);
            Assert.Equal("Proyecto 12", G.ProjectName);
        }

        [Fact]
        public void ProjectsSys_DaLasConexionesDelProyectoPedido()
        {
            ProjectsSys(3, 8);

            // With projects 3 and 8 in the file, asking for 8 must pick that element rather than
            // the first one.
            SysFunctions.ConfigureConnectionString(8);

            Assert.Equal(SysFunctions.GenerateConnectionString(Entorno.Servidor, "EbookUser8", "EbookPassword8", "EbookDatabase8"), G.EbookConnectionString);
            Assert.Equal(SysFunctions.GenerateConnectionString(Entorno.Servidor, "PasswordUser8", "PasswordPassword8", "PasswordDatabase8"), G.PasswordConnectionString);
            Assert.Equal(8, G.ProjectId);
            Assert.Equal("ProjectName8", G.ProjectName);
        }

        [Fact]
        public void ProyectoAusente_ElServicioDeLicenciasNoLoDa()
        {
            ProjectsSys(3);

            // An id missing from the file throws, and EbookConnectionString keeps the null the
            // constructor set.
            Assert.ThrowsAny<Exception>(() => SysFunctions.ConfigureConnectionString(9));
            Assert.Null(G.EbookConnectionString);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ContrasenaLORVAVEX_EnSusDosFormatos(bool aes)
        {
            // Bases sets PasswordConnectionString, which the insert uses.
            Entorno.Bases();
            // The same password is stored either AES-encrypted or in the plain-field format, and
            // both must read back as the same value.
            Entorno.Ejecutar(G.PasswordConnectionString, "INSERT INTO dbTABPASS (INICPW, PASET) VALUES ('LORVAVEX', @p0)", aes ? Encryption.Encrypt("Lorvex2024!") : "!4202xevroL");

            Assert.Equal("Lorvex2024!", SysFunctions.GetLORVAVEXPassword());
        }
    }
}
